using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The dragon's "G" special: a csMeteorController that lands on heroes, then stays on the ground
/// burning the heroes of mDragonController standing on it once a second, until SkillEndSetting
/// removes it.
/// </summary>
public class csDragon_G_SkillController : csMeteorController
{
	public csDragonMapController mDragonController;

	public void Setting(Vector3 _pos, int _atk)
	{
		ShowMeteor(null, _pos, _atk, false, false, false, 0, 0f, true, true);
	}

	protected override void Landing()
	{
		Invoke("Burn", 1f);
	}

	void Burn()
	{
		List<GameObject> heroList = new List<GameObject>(mDragonController.mHeroList);
		for(int i = 0; i < heroList.Count; i++)
		{
			if(heroList[i] != null && Mathf.Abs(heroList[i].transform.position.x - transform.position.x) <= 0.2f)
			{
				heroList[i].GetComponent<csHeroBase>().SubHp(mAtt, false, null, false, false, 0.2f, false, 0, 0f, false, false, false, false);
			}
		}
		Invoke("Burn", 1f);
	}

	public void SkillEndSetting(float _delay)
	{
		Destroy(gameObject, _delay);
	}
}
