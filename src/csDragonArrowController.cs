/*
 * Flies a hero projectile toward a fixed local point and, on touching an enemy collider, runs the
 * crit roll and additive bonus stack, boss bonus included, before damaging a csEnemyBase. Both the
 * critical map reaction and the splash target come from the dragon controller reached through the
 * hero's main controller. Bonus flat damage comes from the hero's AddDamage. Because splash checks
 * a one-element list holding the dragon object, it damages at most that object.
 */
using UnityEngine;
using System.Collections.Generic;

public class csDragonArrowController : MonoBehaviour
{
	public GameObject mHeroObj;
	public Animator mCamAnim;
	public csHeroBase mHeroController;
	public int mAttack;
	public bool mIsPlay;
	public Vector3 mTargetPos = Vector3.zero;
	public string mType = string.Empty;
	/// <summary>
	/// Units per second, scaled by Time.deltaTime.
	/// </summary>
	public float mSpeed = 0.8f;
	public float mCri;
	public Animator mMagicAnim;
	public ParticleSystem mMagicParticle;
	/// <summary>
	/// Keeps Long and Bullet shots alive after a hit.
	/// </summary>
	public bool mIsPass;
	public bool mSilence;
	/// <summary>
	/// Forwarded to SubHp only on magic hits.
	/// </summary>
	public bool mDamageUp;

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (mIsPlay == true)
		{
			MoveArrow();
		}
	}
	
	public void MoveArrow()
	{
		// MoveTowards never overshoots the target; z is reset to 0 below.
		Vector2 newPosition = Vector2.MoveTowards(new Vector3(transform.localPosition.x ,transform.localPosition.y), new Vector2(mTargetPos.x,mTargetPos.y),mSpeed * Time.deltaTime);
		
		transform.localPosition = new Vector3(newPosition.x, newPosition.y, 0);
		
		float dist = Vector2.Distance(transform.localPosition, mTargetPos);
		if (dist < 0.01f)
		{
			Destroy(this.gameObject);
		}
	}
	
	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.tag == "enemy" || other.tag == "Wall")
		{
			// Both accepted tags read csEnemyBase, so a Wall needs that component too; ores are
			// skipped.
			if(other.gameObject.GetComponent<csEnemyBase>().mIsOre == false)
			{
				// Only targets whose world x lies strictly between -1.7 and 1.7 are processed.
				if(other.transform.position.x > -1.7f)
				{
					if(1.7 > other.transform.position.x)
					{
						bool isCri = false;
						float val = Random.Range(0f,100f);
						
						int baseAtk = mAttack;
						float criValue = 0.5f;
						
						float criPer = mCri;
						if(mHeroController.mAllCriAdd > 0)
						{
							criPer += mHeroController.mAllCriAdd;
						}
						
						if(mHeroController.mAllCriAddSkill > 0)
						{
							criPer += (float)mHeroController.mAllCriAddSkill;
						}
						
						// Capped at 90, leaving roughly a 10 percent chance of a normal hit.
						if(criPer > 90)
						{
							criPer = 90f;
						}
						
						int criPlusAtk = 0;
						if(val < criPer)
						{
							if(mHeroController.mAllCriValueAdd > 0)
							{
								criValue += mHeroController.mAllCriValueAdd;
							}
							if(mHeroController.mSkill_50_CriAtkAdd > 0f)
							{
								criValue += mHeroController.mSkill_50_CriAtkAdd;
							}
							
							isCri = true;
							// The crit bonus is the unbuffed mAttack times criValue, truncated,
							// and it is added after the pet step, so the pet never scales it.
							criPlusAtk = (int)((float)mAttack * criValue);
						}
						
						// Bonuses below multiply this unbuffed value and each is rounded up, so
						// they add rather than compound: 100 attack with 0.25 and 0.1 gives 135.
						int normalAtk = mAttack;
						if(mHeroController.mSkill84AttackUpValue > 0)
						{
							baseAtk += mHeroController.mSkill84AttackUpValue;
						}
						
						if(mHeroController.mSkill_51_AtkAdd > 0 && mHeroController.mMoneyState == true)
						{
							float skillValue = 	mHeroController.mSkill_51_AtkAdd;
							
							if(mHeroController.mAngelSkillOff == true)
							{
								skillValue += mHeroController.mAngelSkillOffValue;
							}
							
							float addAtk = (float)normalAtk * skillValue;
							
							
							addAtk = Mathf.Ceil(addAtk);
							baseAtk += (int)addAtk;
						}
						
						if(mHeroController.mAllAttAdd > 0f || mHeroController.mAngelSkillOffValue > 0f)
						{
							float valueTemp = mHeroController.mAllAttAdd;
							if(mHeroController.mAngelSkillOff == true)
							{
								valueTemp += mHeroController.mAngelSkillOffValue;
							}
							float addAtk = (float)normalAtk * valueTemp;
							addAtk = Mathf.Ceil(addAtk);
							baseAtk += (int)addAtk;
						}
						
						if(mHeroController.mDamageUpSkill > 0)
						{
							float addAtk = (float)normalAtk * mHeroController.mDamageUpSkill;
							
							addAtk = Mathf.Ceil(addAtk);
							baseAtk += (int)addAtk;
						}
						
						if(mHeroController.mMoneyState == true && mHeroController.mAllGoldMaxAttAdd > 0)
						{
							float addAtk = (float)normalAtk * mHeroController.mAllGoldMaxAttAdd;
							
							addAtk = Mathf.Ceil(addAtk);
							baseAtk += (int)addAtk;
						}
						
						if(mHeroController.mDamageUp > 0)
						{
							float addAtk = (float)normalAtk * mHeroController.mDamageUp;
							
							addAtk = Mathf.Ceil(addAtk);
							baseAtk += (int)addAtk;
						}
						
						csEnemyBase enemyTemp = other.gameObject.GetComponent<csEnemyBase>();
						// This bonus applies only to bosses and middle bosses.
						if(enemyTemp.mIsBoss == true || enemyTemp.mIsMiddleBoss == true)
						{
							if(mHeroController.mAllBossAttAdd > 0)
							{
								float addAtk = (float)normalAtk * mHeroController.mAllBossAttAdd;
								
								addAtk = Mathf.Ceil(addAtk);
								baseAtk += (int)addAtk;
							}
						}
						
						if(mHeroController.mFriendAttAdd > 0)
						{
							float addAtk = (float)normalAtk * mHeroController.mFriendAttAdd;
							
							addAtk = Mathf.Ceil(addAtk);
							baseAtk += (int)addAtk;
						}
						
						
						// This bonus applies only at exactly full HP.
						if(mHeroController.mMaxHp == mHeroController.mCurrHp)
						{
							if(mHeroController.mHpMaxAtkAdd > 0)
							{
								float addAtk = (float)normalAtk * mHeroController.mHpMaxAtkAdd;
								
								addAtk = Mathf.Ceil(addAtk);
								baseAtk += (int)addAtk;
							}
						}
						
						if(mHeroController.mSkill72AttAdd > 0f)
						{
							float addAtk = (float)normalAtk * mHeroController.mSkill72AttAdd;
							
							addAtk = Mathf.Ceil(addAtk);
							baseAtk += (int)addAtk;
						}
						
						string petEquipState = csPlayerSecure.GetInstance().GetString("Pet_2_EquipState");
						if(petEquipState == "Y")
						{
							// Adds 15 percent of the running total, truncated: 135 becomes 155.
							baseAtk += (int)((float)baseAtk * (float)0.15);
						}
						
						baseAtk += criPlusAtk;

						if(isCri == true)
						{
							GameObject effectTemp = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectCri","");
							effectTemp.transform.position = this.transform.position;

							// The crit reaction plays on the dragon controller's map animator.
							mHeroController.mMainController.mDragonController.mMapAnim.SetTrigger("Cri");
						}
						
						// Uses the hero's own AddDamage for the random flat bonus.
						int maxDamage = mHeroController.AddDamage();
						
						if(mType == "Long")
						{
							csBGMManager.PlayEffect("Sound_2_02_attack_punch");
							
							GameObject reactionEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectBase","");
							reactionEffect.transform.position = other.gameObject.transform.position;
							
							if(mIsPass == false)
							{
								// Destroy is deferred to the end of the frame, so the SubHp call
								// below still runs.
								Destroy(this.gameObject);
							}
							
							enemyTemp.SubHp(baseAtk,isCri,mHeroObj,true,false,0f,false,maxDamage
							                ,mHeroController.mEnemyResistDown,false,false,false,false);
						}
						else if(mType == "Bullet")
						{
							csBGMManager.PlayEffect("Sound_2_02_attack_punch");
							
							GameObject reactionEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectBase","");
							reactionEffect.transform.position = other.gameObject.transform.position;
							
							if(mIsPass == false)
							{
								Destroy(this.gameObject);
							}
							
							enemyTemp.SubHp(baseAtk,isCri,mHeroObj,true,false,0f,false,maxDamage,
							                mHeroController.mEnemyResistDown,false,false,false,false);
						}
						else
						{
							csBGMManager.PlayEffect("Sound_2_03_attack_magic");
							
							mMagicAnim.SetTrigger("Boom");
							mIsPlay = false;
							
							if(mHeroController.mMagicSplashDamage == true)
							{
								// A fresh one-element list holding the dragon object, so splash
								// reaches it only when it is within 0.3 world units of the struck
								// collider.
								List<GameObject> enemyList = new List<GameObject>();
								enemyList.Add(mHeroController.mMainController.mDragonController.mDragonObj);

								for(int i = 0; i < enemyList.Count; i++)
								{
									if(enemyList[i] != null)
									{
										float dist = Vector2.Distance(other.transform.position,enemyList[i].transform.position);
										
										if(dist <= 0.3f)
										{
											csEnemyBase tempTarget = enemyList[i].GetComponent<csEnemyBase>();
											tempTarget.SubHp(baseAtk,isCri,mHeroObj,false,false,0f,false,maxDamage,
											                 mHeroController.mEnemyResistDown,false,false,false,mDamageUp);
										}
									}
								}
								
								// The shot is destroyed even when the dragon was out of range.
								Destroy(this.gameObject);
							}
							else
							{
								GameObject reactionEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectBase","");
								reactionEffect.transform.position = other.gameObject.transform.position;
								
								enemyTemp.SubHp(baseAtk,isCri,mHeroObj,false,false,0f,false,maxDamage,
								                mHeroController.mEnemyResistDown,false,false,false,mDamageUp);
								Destroy(this.gameObject);
							}
						}
					}
				}
			}
		}	
	}
}
