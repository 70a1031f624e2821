using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Thunder: strikes a random living target of mEnemyObj every 0.5 s, _time strikes in all,
/// dropping the given effect prefab on each, then removes itself. mWanted says the list holds
/// heroes (wanted and PvP battles) instead of enemies.
/// </summary>
public class csThunderController : MonoBehaviour
{
	public List<GameObject> mEnemyObj = new List<GameObject>();
	public bool mWanted;

	GameObject mHeroObj;
	string mEffectPath = string.Empty;
	int mMaxCount;
	int mCount;
	int mAtt;
	int mPlus;
	float mResistDown;
	bool mCri;

	public void SettingThunder(int _time, int _att, float _down, GameObject _hero, bool _cri, int _plus, string _effect)
	{
		mMaxCount = _time;
		mAtt = _att;
		mResistDown = _down;
		mHeroObj = _hero;
		mCri = _cri;
		mPlus = _plus;
		mEffectPath = _effect;
		mCount = 0;
		Strike();
	}

	void Strike()
	{
		List<GameObject> liveList = new List<GameObject>();
		for(int i = 0; i < mEnemyObj.Count; i++)
		{
			if(mEnemyObj[i] != null)
			{
				bool die = false;
				if(mWanted == true)
				{
					die = mEnemyObj[i].GetComponent<csHeroBase>().mDie;
				}
				else
				{
					die = mEnemyObj[i].GetComponent<csEnemyBase>().mDieState;
				}
				if(die == false)
				{
					liveList.Add(mEnemyObj[i]);
				}
			}
		}

		// A strike with nobody left still counts toward the total.
		if(liveList.Count > 0)
		{
			csBGMManager.PlayEffect("Sound_1_12_skill_thunder");
			GameObject target = liveList[Random.Range(0, liveList.Count)];
			GameObject effect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(mEffectPath, string.Empty);
			effect.transform.position = new Vector3(target.transform.position.x, 0f, 0f);
			target.GetComponent<csCharacterBase>().SubHp(mAtt, mCri, mHeroObj, false, false, 0.2f, false,
			                                             mPlus, mResistDown, false, false, false, false);
		}

		mCount++;
		if(mCount < mMaxCount)
		{
			Invoke("Strike", 0.5f);
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
