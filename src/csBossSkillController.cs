using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Boss skill effect (Boss_Skill_Act&lt;map&gt;): hits every hero of the list once with the
/// attack, then removes itself. The attacker handed to the heroes is the caster when one is given
/// (map 8 passes the effect itself first and the boss second), else the boss.
/// </summary>
public class csBossSkillController : MonoBehaviour
{
	public float mTime = 2f;

	public void ShowBossSkill(int _attack, string _mapNumber, List<GameObject> _heroList, GameObject _bossObj, GameObject _casterObj)
	{
		GameObject attacker = _bossObj;
		if(_casterObj != null)
		{
			attacker = _casterObj;
		}

		List<GameObject> heroList = new List<GameObject>(_heroList);
		for(int i = 0; i < heroList.Count; i++)
		{
			if(heroList[i] != null)
			{
				heroList[i].GetComponent<csHeroBase>().SubHp(_attack, false, attacker, false, false, 0.2f, false, 0, 0f, false, false, false, false);
			}
		}
		Destroy(gameObject, mTime);
	}
}
