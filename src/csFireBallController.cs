using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fireball: flies to the given point and bursts on the first target of mSelectEnemy it meets,
/// burning every target of that list within 0.3 of the burst; it vanishes after the burst or on
/// arrival.
/// </summary>
public class csFireBallController : MonoBehaviour
{
	public List<GameObject> mSelectEnemy = new List<GameObject>();
	public float mSpeed = 1.5f;

	GameObject mHeroObj;
	Animator mAnim;
	Vector3 mTargetPos;
	int mAtt;
	int mPlus;
	float mResistDown;
	bool mCri;
	bool mIsPlay;
	string mTargetTag = "enemy";

	public void ShowFireBall(GameObject _hero, int _att, Animator _anim, Vector3 _pos, bool _cri, int _plus, float _down, bool _wanted, bool _wantedEnemy)
	{
		mHeroObj = _hero;
		mAtt = _att;
		mAnim = _anim;
		mTargetPos = _pos;
		mCri = _cri;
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
		if(mIsPlay == true && other.tag == mTargetTag && mSelectEnemy.Contains(other.gameObject))
		{
			// The ball stops where it hit and plays its burst before it is removed.
			mIsPlay = false;
			mAnim.SetTrigger("Boom");

			// A copy is walked, since a target that dies leaves the live list.
			List<GameObject> enemyList = new List<GameObject>(mSelectEnemy);
			for(int i = 0; i < enemyList.Count; i++)
			{
				if(enemyList[i] != null && Vector2.Distance(other.transform.position, enemyList[i].transform.position) <= 0.3f)
				{
					enemyList[i].GetComponent<csCharacterBase>().SubHp(mAtt, mCri, mHeroObj, false, false, 0.2f, false,
					                                                   mPlus, mResistDown, false, false, false, false);
				}
			}
			Destroy(gameObject, 0.5f);
		}
	}
}
