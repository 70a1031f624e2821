using UnityEngine;

/// <summary>
/// Blue fire: a flame that flies to the given point and burns the first target of the caster's
/// opposite side on its way (every one when it passes through); it vanishes on the hit or on
/// arrival. Both sides use it, so the side is read from the caster's tag.
/// </summary>
public class csBlueFireController : MonoBehaviour
{
	public float mSpeed = 2f;

	GameObject mHeroObj;
	Vector3 mTargetPos;
	int mAtt;
	bool mCri;
	bool mIsPass;
	bool mIsPlay;
	string mTargetTag = "enemy";

	public void SettingFire(GameObject _hero, int _att, bool _cri, Vector3 _pos, bool _pass)
	{
		mHeroObj = _hero;
		mAtt = _att;
		mCri = _cri;
		mTargetPos = _pos;
		mIsPass = _pass;
		if(_hero.tag == "enemy")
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
			other.gameObject.GetComponent<csCharacterBase>().SubHp(mAtt, mCri, mHeroObj, false, false, 0.2f, false,
			                                                       0, 0f, false, false, false, false);
		}
	}
}
