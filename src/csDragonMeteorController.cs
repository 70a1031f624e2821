using UnityEngine;

/// <summary>
/// The dragon's meteor: a csMeteorController cast by the dragon that lands on heroes.
/// </summary>
public class csDragonMeteorController : csMeteorController
{
	public void ShowMeteor(GameObject _dragon, Vector3 _pos, int _atk)
	{
		ShowMeteor(_dragon, _pos, _atk, false, false, false, 0, 0f, true, true);
	}
}
