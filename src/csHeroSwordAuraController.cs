using UnityEngine;

/// <summary>
/// Sword aura (also the drill): once the spawner sets mIsPlay it flies to mTargetPos and cuts
/// every target it passes, then vanishes on arrival. In the tutorial it only tells
/// mTutorialListener that the enemy died.
/// </summary>
public class csHeroSwordAuraController : MonoBehaviour
{
	public GameObject mHeroObj;
	public csTutorialController mTutorialListener;
	public Vector3 mTargetPos = Vector3.zero;
	public int mAtt;
	public int mAttPlus;
	public float mResistDown;
	public float mKnockValue;
	public bool mCri;
	public bool mIsPlay;
	public bool mWantedState;
	public bool mWantedEnemy;
	public float mSpeed = 2f;

	void Update ()
	{
		if(mIsPlay == true)
		{
			Vector2 newPosition = Vector2.MoveTowards(transform.position, mTargetPos, mSpeed * Time.deltaTime);
			transform.position = new Vector3(newPosition.x, newPosition.y, 0);

			if(Vector2.Distance(transform.position, mTargetPos) < 0.01f)
			{
				mIsPlay = false;
				if(mTutorialListener != null)
				{
					mTutorialListener.Listener("EnemyDie");
				}
				Destroy(gameObject);
			}
		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		// In wanted and PvP battles the enemy side's aura cuts heroes instead of enemies.
		string targetTag = "enemy";
		if(mWantedState == true && mWantedEnemy == true)
		{
			targetTag = "hero";
		}

		if(mIsPlay == true && mTutorialListener == null && other.tag == targetTag)
		{
			other.gameObject.GetComponent<csCharacterBase>().SubHp(mAtt, mCri, mHeroObj, true, mKnockValue > 0f, mKnockValue, false,
			                                                       mAttPlus, mResistDown, false, false, false, false);
		}
	}
}
