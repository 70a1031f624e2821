using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Healing field: once a second, five times, heals by mHeal every hero of mHeroObj standing on
/// it (within 0.4 in x), then removes itself. mWanted marks a field of the wanted or PvP enemy
/// side.
/// </summary>
public class csHealingFieldController : MonoBehaviour
{
	public List<GameObject> mHeroObj = new List<GameObject>();
	public int mHeal;
	public bool mWanted;

	int mCount;

	public void StartHealingField()
	{
		mCount = 0;
		Invoke("Healing", 1f);
	}

	void Healing()
	{
		List<GameObject> heroList = new List<GameObject>(mHeroObj);
		for(int i = 0; i < heroList.Count; i++)
		{
			if(heroList[i] != null && Mathf.Abs(heroList[i].transform.position.x - transform.position.x) <= 0.4f)
			{
				heroList[i].GetComponent<csHeroBase>().SkillHeal(mHeal);
			}
		}

		mCount++;
		if(mCount < 5)
		{
			Invoke("Healing", 1f);
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
