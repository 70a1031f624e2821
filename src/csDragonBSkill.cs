using UnityEngine;

/// <summary>
/// The dragon's ice strike ("B"): a csMeteorController that flies from the dragon to the spot
/// marked a second earlier and lands on the heroes still standing there.
/// </summary>
public class csDragonBSkill : csMeteorController
{
	public void SkillSetting(int _atk, Vector3 _targetPos)
	{
		ShowMeteor(null, _targetPos, _atk, false, false, false, 0, 0f, true, true);
	}
}
