using UnityEngine;

/// <summary>
/// Meteor: falls to the given point and, on landing, hits every target under it. Its own
/// Collider2D is switched off while it falls, so only what it lands on is hit.
/// </summary>
public class csMeteorController : MonoBehaviour
{
	public float mSpeed = 2f;

	protected GameObject mHeroObj;
	protected int mAtt;
	protected string mTargetTag = "enemy";
	Vector3 mTargetPos;
	int mPlus;
	float mResistDown;
	bool mCri;
	bool mKnockBack;
	bool mStun;
	bool mIsPlay;

	public void ShowMeteor(GameObject _hero, Vector3 _pos, int _att, bool _cri, bool _knockback, bool _stun, int _plus, float _down, bool _wanted, bool _wantedEnemy)
	{
		mHeroObj = _hero;
		mTargetPos = _pos;
		mAtt = _att;
		mCri = _cri;
		mKnockBack = _knockback;
		mStun = _stun;
		mPlus = _plus;
		mResistDown = _down;
		if(_wanted == true && _wantedEnemy == true)
		{
			mTargetTag = "hero";
		}
		GetComponent<Collider2D>().enabled = false;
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
				GetComponent<Collider2D>().enabled = true;
				Landing();
			}
		}
	}

	protected virtual void Landing()
	{
		Destroy(gameObject, 0.5f);
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.tag == mTargetTag)
		{
			other.gameObject.GetComponent<csCharacterBase>().SubHp(mAtt, mCri, mHeroObj, false, mKnockBack, 0.2f, mStun,
			                                                       mPlus, mResistDown, false, false, false, false);
		}
	}
}
