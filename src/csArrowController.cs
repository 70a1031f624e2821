/*
 * Flies a hero projectile across the local XY plane toward a fixed point and, on touching an enemy
 * collider, works out and applies one hit. Update moves it only while mIsPlay is set, and it
 * removes itself once it is within 0.01 of mTargetPos. OnTriggerEnter2D filters the collider,
 * rolls a critical, and stacks bonuses read from the shared csHeroBase. It then adds a random flat
 * extra from AddDamage and resolves the hit by mType: "Long", "Bullet", or, for any other value,
 * an exploding magic shot.
 */
using UnityEngine;
using System.Collections.Generic;

public class csArrowController : MonoBehaviour
{
	public GameObject mHeroObj;
	public Animator mCamAnim;
	public csHeroBase mHeroController;
	public int mAttack;
	public bool mIsPlay;
	public Vector3 mTargetPos = Vector3.zero;
	public string mType = string.Empty;
	/// <summary>
	/// Units per second in local space; it is multiplied by Time.deltaTime, so travel does not
	/// depend on frame rate.
	/// </summary>
	public float mSpeed = 0.8f;
	/// <summary>
	/// Critical chance as a percentage on the 0 to 100 scale, before the hero-wide additions and
	/// the 90 cap are applied.
	/// </summary>
	public float mCri;
	public Animator mMagicAnim;
	public ParticleSystem mMagicParticle;
	/// <summary>
	/// When true, Long and Bullet shots survive a hit and keep flying, so one shot can strike
	/// several targets.
	/// </summary>
	public bool mIsPass;
	/// <summary>
	/// Forwarded to SubHp only by the Bullet branch.
	/// </summary>
	public bool mSilence;
	/// <summary>
	/// Forwarded to SubHp only on magic hits.
	/// </summary>
	public bool mDamageUp;

	void Update ()
	{
		if (mIsPlay == true)
		{
			MoveArrow();
		}
	}

	public void MoveArrow()
	{
		// MoveTowards never overshoots, so the shot lands exactly on the target instead of
		// jittering around it; z is dropped here and set to 0 below.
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
		// Both accepted tags read csEnemyBase from the collider, so a Wall object must carry that
		// component as well; ores are skipped.
		if(other.tag == "enemy" || other.tag == "Wall")
		{
			if(other.gameObject.GetComponent<csEnemyBase>().mIsOre == false)
			{
				// A hit counts only while the target's world x lies strictly between -1.7 and 1.7;
				// outside that band the trigger does nothing.
				if(other.transform.position.x > -1.7f)
				{
					if(1.7 > other.transform.position.x)
					{
						bool isCri = false;
						// Float Random.Range includes both ends, 0 and 100, and the result is
						// compared against a percentage below.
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

						// The cap leaves roughly a 10 percent chance of a normal hit; for example,
						// mCri 30 plus hero additions of 50 and 20 gives 100, which is clamped to
						// 90.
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
							// The crit bonus is a separate addend, criValue times the unbuffed
							// mAttack, truncated; at 100 attack with no extras it is 50.
							criPlusAtk = (int)((float)mAttack * criValue);
						}
			
						// Each percentage bonus below multiplies this unbuffed value, not the
						// running baseAtk, and is rounded up, so bonuses add rather than compound:
						// 100 attack with 0.25 and then 0.1 gives 25 plus 10, not 25 plus 13.
						int normalAtk = mAttack;
						if(mHeroController.mSkill84AttackUpValue > 0)
						{
							// A flat addition, not a percentage.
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

						// This block also runs when only mAngelSkillOffValue is positive, but that
						// value counts only while mAngelSkillOff is true.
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


						// This bonus applies only while the hero's current HP equals its maximum.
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
							// The pet adds 15 percent of everything stacked so far, truncated, and
							// does this before the crit addend, so the crit bonus is never scaled.
							baseAtk += (int)((float)baseAtk * (float)0.15);
						}
						
						// Worked trace: mAttack 100, mAllAttAdd 0.25 and a crit with criValue 0.5
						// give 125, then 143 after the pet, then 193.
						baseAtk += criPlusAtk;
						
						if(isCri == true)
						{
							GameObject effectTemp = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectCri","");
							effectTemp.transform.position = this.transform.position;

							// Plays the critical reaction on the map animator held by the enemy
							// creation controller.
							mHeroController.mMainController.mEnemyCreateController.mMapAnim.SetTrigger("Cri");
						}

						// Rolled once per hit; it is 0 unless AddDamage's chance succeeds, and it
						// is passed to SubHp alongside baseAtk.
						int maxDamage = AddDamage();
						if(mType == "Long")
						{
							csBGMManager.PlayEffect("Sound_2_02_attack_punch");

							GameObject reactionEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectBase","");
							reactionEffect.transform.position = other.gameObject.transform.position;
							
							// Unity defers Destroy to the end of the frame, so the SubHp call
							// after it still runs.
							if(mIsPass == false)
							{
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
							                mHeroController.mEnemyResistDown,false,false,mSilence,false);
						}
						else
						{
							csBGMManager.PlayEffect("Sound_2_03_attack_magic");

							mMagicAnim.SetTrigger("Boom");
							// Stops movement so the Boom animation plays where the shot struck.
							mIsPlay = false;
							
							if(mHeroController.mMagicSplashDamage == true)
							{
								// The shared enemy list is only read here, and null entries are
								// skipped.
								List<GameObject> enemyList = mHeroController.mMainController.mEnemyCreateController.mEnemyContainer;
								for(int i = 0; i < enemyList.Count; i++)
								{
									if(enemyList[i] != null)
									{
										float dist = Vector2.Distance(other.transform.position,enemyList[i].transform.position);
										
										// Splash radius is 0.3 world units from the struck
										// collider, so the struck enemy is also hit if it is in
										// the list; every match takes the full baseAtk.
										if(dist <= 0.3f)
										{
											csEnemyBase tempTarget = enemyList[i].GetComponent<csEnemyBase>();
											tempTarget.SubHp(baseAtk,isCri,mHeroObj,false,false,0f,false,maxDamage,
																 mHeroController.mEnemyResistDown,false,false,false,mDamageUp);
										}
									}
								}
								
								// The shot is destroyed even when no listed enemy was in range.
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
	
	/// <summary>
	/// Returns a bonus flat damage, or 0. The base starts at 5, grows with Item_03's level, and is
	/// then raised by Item_2_02's percentage. The chance of paying out depends on Item_12.
	/// </summary>
	int AddDamage()
	{
		int skillDamage = 0;
		
		string itemLevel = csCashItemInfoManager.GetInstance().GetItemCount("Item_12_Level");
		string tempStr = csCashItemInfoManager.GetInstance().GetItemCount("Item_03_Level");
		int defaultValue = 5;
		
		// Item levels arrive as strings, and "0" means the item adds nothing.
		if(tempStr != "0")
		{
			int level = int.Parse(tempStr);
			int value = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem","Item_03","Value"));
			int add_value = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem","Item_03","Value_Add"));
			// Level 1 gives just Value and each further level adds Value_Add; for example, Value
			// 10 and Value_Add 2 at level 3 give 14, making the base 19.
			value += add_value * (level - 1);
			defaultValue += value;
		}
		
		int cashItemLevel = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_2_02_Level"));
		if(cashItemLevel > 0)
		{
			int tempInt = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2","Item_2_02","Value"));
			int tempadd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2","Item_2_02","Value_Add"));
			
			if(cashItemLevel > 1)
			{
				tempInt += (cashItemLevel - 1)*tempadd;
			}
			
			float percent = (float)tempInt*0.01f;
			// Rounds the fraction up to whole hundredths before it is applied.
			percent = Mathf.Ceil(percent/0.01f)*0.01f;
			float addDamageTemp = (float)defaultValue;
			addDamageTemp *= percent;
			// The increase is rounded up: a base of 10 with a total of 50 adds 5, giving 15.
			defaultValue += (int)Mathf.Ceil(addDamageTemp);
		}
		
		if(itemLevel != "0")
		{
			int level = int.Parse(itemLevel);
			int value = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem","Item_12","Value"));
			int add_value = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem","Item_12","Value_Add"));
			value += ((level - 1) * add_value);
			
			// Integer Random.Range excludes the upper bound, giving 0 to 99, so the inclusive
			// check succeeds value+1 times in 100; the +5 puts an item value of 0 level with the
			// 6-in-100 chance of the branch below.
			int randomInt = Random.Range(0,100);
			value += 5;
			if(randomInt <= value)
			{
				skillDamage = defaultValue;
			}
		}
		else
		{
			int randomInt = Random.Range(0,100);
			if(randomInt <= 5)
			{
				skillDamage = defaultValue;
			}
		}
		
		if(skillDamage > 0 && mHeroController.mAttackPlusAdd > 0)
		{
			// The hero's multiplier, truncated, is applied only when a bonus was rolled.
			skillDamage = (int)((float)skillDamage * mHeroController.mAttackPlusAdd);
		}
		
		return skillDamage;
	}
}
