/*
 * Moves an enemy projectile toward a fixed local point at 0.8 units per second while mIsPlay is
 * set, and removes it on arrival. On touching a collider tagged "hero", it plays a sound picked by
 * mAttackType, deals mAttack through that hero's csHeroBase.SubHp and destroys itself. Other tags
 * are ignored, and no critical is ever reported.
 */
using UnityEngine;

public class csArrowControllerEnemy : MonoBehaviour
{
	public csEnemyBase mEnemyController;
	public int mAttack;
	public bool mIsPlay;

	public Vector3 mTargetPos = Vector3.zero;
	public string mAttackType = string.Empty;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(mIsPlay == true)
		{
			MoveArrow();
		}
	}

	public void MoveArrow()
	{
		Vector2 newPosition = Vector2.MoveTowards(new Vector3(transform.localPosition.x ,transform.localPosition.y), new Vector2(mTargetPos.x,mTargetPos.y),0.8f * Time.deltaTime);
		
		transform.localPosition = new Vector3(newPosition.x, newPosition.y, 0);

		float dist = Vector2.Distance(transform.localPosition, mTargetPos);
		if (dist < 0.01f)
		{
			Destroy(this.gameObject);
		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		Debug.Log ("OnTriggerEnter2D");
		if(other.tag == "hero")
		{
			if(mAttackType == "Long")
			{
				csBGMManager.PlayEffect("Sound_2_07_attack_seed");
			}
			else if(mAttackType == "Arrow")
			{
				csBGMManager.PlayEffect("Sound_2_02_attack_punch");
			}

			csHeroBase heroController = other.gameObject.GetComponent<csHeroBase>();
			heroController.SubHp(mAttack,false,this.gameObject,false,false,0.2f,false,0,0,false,false,false,false);
			Destroy(this.gameObject);
		}	
	}
}
