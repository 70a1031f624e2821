using UnityEngine;

/// <summary>
/// Whirlwind: spins on its caster (the caster moves it) for mTime seconds, hitting every target
/// it touches, then gives the caster back its normal state (EndWhirlwind) and removes itself.
/// </summary>
public class csWhirlwindController : MonoBehaviour
{
	public float mTime = 3f;

	GameObject mHeroObj;
	int mAtt;
	int mPlus;
	bool mCri;
	string mTargetTag = "enemy";

	public void ShowWhirlwind(int _att, GameObject _hero, bool _cri, int _plus, bool _wanted, bool _wantedEnemy = false)
	{
		mAtt = _att;
		mHeroObj = _hero;
		mCri = _cri;
		mPlus = _plus;
		if(_wanted == true && _wantedEnemy == true)
		{
			mTargetTag = "hero";
		}
		Invoke("EndWhirlwind", mTime);
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.tag == mTargetTag)
		{
			other.gameObject.GetComponent<csCharacterBase>().SubHp(mAtt, mCri, mHeroObj, true, false, 0.2f, false,
			                                                       mPlus, 0f, false, false, false, false);
		}
	}

	void EndWhirlwind()
	{
		mHeroObj.GetComponent<csHeroBase>().EndWhirlwind();
		Destroy(gameObject);
	}
}
