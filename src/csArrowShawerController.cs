using UnityEngine;

/// <summary>
/// Arrow shower (also the paper shower): a rain over the spot it is placed on that hits every
/// target standing in it or walking into it, once each, and ends after mTime seconds.
/// </summary>
public class csArrowShawerController : MonoBehaviour
{
	public float mTime = 2f;

	GameObject mHeroObj;
	int mAtt;
	int mPlus;
	float mResistDown;
	bool mCri;
	string mTargetTag = "enemy";

	public void ShowArrowShawer(int _att, GameObject _hero, bool _cri, int _plus, float _down, bool _wanted, bool _wantedEnemy)
	{
		mAtt = _att;
		mHeroObj = _hero;
		mCri = _cri;
		mPlus = _plus;
		mResistDown = _down;
		if(_wanted == true && _wantedEnemy == true)
		{
			mTargetTag = "hero";
		}
		Destroy(gameObject, mTime);
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.tag == mTargetTag)
		{
			other.gameObject.GetComponent<csCharacterBase>().SubHp(mAtt, mCri, mHeroObj, true, false, 0.2f, false,
			                                                       mPlus, mResistDown, false, false, false, false);
		}
	}
}
