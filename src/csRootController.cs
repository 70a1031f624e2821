using UnityEngine;

/// <summary>
/// Root that grows under the target of a basic attack (Hero_84) and deals the attack 0.3 s
/// later, then withers.
/// </summary>
public class csRootController : MonoBehaviour
{
	GameObject mHeroObj;
	GameObject mTargetObj;
	int mDamage;
	int mAddDamage;
	bool mCri;

	public void Setting(int _damage, int _addDamage, bool _cri, GameObject _hero, GameObject _target)
	{
		mDamage = _damage;
		mAddDamage = _addDamage;
		mCri = _cri;
		mHeroObj = _hero;
		mTargetObj = _target;
		Invoke("RootAttack", 0.3f);
		Destroy(gameObject, 1f);
	}

	void RootAttack()
	{
		if(mTargetObj != null)
		{
			mTargetObj.GetComponent<csCharacterBase>().SubHp(mDamage, mCri, mHeroObj, false, false, 0.2f, false,
			                                                 mAddDamage, 0f, false, false, false, false);
		}
	}
}
