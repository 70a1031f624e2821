using UnityEngine;

/// <summary>
/// Skill arrow: flies to the given point and hits the first target on its way (every one when
/// it passes through); it vanishes on the hit or on arrival.
/// </summary>
public class csSkillArrowController : MonoBehaviour
{
	public float mSpeed = 2f;

	GameObject mHeroObj;
	Vector3 mTargetPos;
	int mAtt;
	int mPlus;
	float mResistDown;
	bool mCri;
	bool mIsPass;
	bool mIsPlay;
	string mTargetTag = "enemy";

	public void ShowSkill(GameObject _hero, Vector3 _pos, int _att, bool _cri, bool _pass, int _plus, float _down, bool _wanted, bool _wantedEnemy)
	{
		mHeroObj = _hero;
		mTargetPos = _pos;
		mAtt = _att;
		mCri = _cri;
		mIsPass = _pass;
		mPlus = _plus;
		mResistDown = _down;
		if(_wanted == true && _wantedEnemy == true)
		{
			mTargetTag = "hero";
		}
		mIsPlay = true;
	}

	void Update ()
	{
		if(mIsPlay == true)
		{
			Vector2 newPosition = Vector2.MoveTowards(transform.position, mTargetPos, mSpeed * Time.deltaTime);
			transform.position = new Vector3(newPosition.x, newPosition.y, 0);

			if(Vector2.Distance(transform.position, mTargetPos) < 0.01f)
			{
				mIsPlay = false;
				Destroy(gameObject);
			}
		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if(mIsPlay == true && other.tag == mTargetTag)
		{
			if(mIsPass == false)
			{
				mIsPlay = false;
				Destroy(gameObject);
			}
			other.gameObject.GetComponent<csCharacterBase>().SubHp(mAtt, mCri, mHeroObj, true, false, 0.2f, false,
			                                                       mPlus, mResistDown, false, false, false, false);
		}
	}
}
