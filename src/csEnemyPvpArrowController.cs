/*
 * Drives one opponent-side PvP unit: it chooses targets from
 * mMainController.mPvpController.mHeroObj, closes distance, attacks, and takes damage and healing.
 * Control runs in a loop: FindTarget selects a hero and either moves toward it or calls
 * HeroAttack. HeroAttack either moves, or rolls for a skill and starts the attack animation.
 * AttackTiming applies a skill or HeroNormalAttack, and AttackEnd schedules SettingAttack or
 * AttackEndFindTarget after mAttackSpeed. The flags inherited from csHeroBase (mMoveState,
 * mRandomMoveState, mIsAttack, mIsSkill, mSelectEnemy) are shared by all of these steps. Delays
 * are scheduled with MonoBehaviour Invoke by method name, so renaming any invoked method silently
 * breaks its timer.
 */
using UnityEngine;
using System.Collections.Generic;
public class csEnemyPvpArrowController : csHeroBase
{
	/// <summary>
	/// True while a stun is active. StunSetting sets it, RefreshStun clears it, and while it is
	/// true SubHp does not call StunSetting.
	/// </summary>
	public bool mIsStun = false;
	/// <summary>
	/// Becomes true together with a stun and is cleared by DealyStun 3 seconds after the stun ends,
	/// so SubHp cannot stun again during that window.
	/// </summary>
	public bool mStunDelay = false;
	/// <summary>
	/// Read by RefreshStun to decide whether to retarget when a stun ends. StunSetting sets it to
	/// true, and this file never clears it.
	/// </summary>
	public bool mStunFindTarget = true;
	/// <summary>
	/// Runs each movement mode whose flag is set, but only while the match is playing and the unit
	/// is alive. Stun clears the move flags, which halts movement here.
	/// </summary>
	void Update()
	{
		if(mIsPlay == true && mDie == false)
		{
			if(mMoveState == true)
			{
				MoveToTartget();
			}
			if(mRandomMoveState == true)
			{
				MoveToRandom();
			}
			if(mWhirlwindState == true)
			{
				WhirlwindMove();
			}
		}
	}
	
	/// <summary>
	/// Handles contact in two cases. An idle unit adopts a "hero" it touches, and a unit that is
	/// moving stops at its chosen target once it is in range. Touching a "Wall" cancels movement
	/// and retargets.
	/// </summary>
	void OnTriggerEnter2D(Collider2D other)
	{
		if(mIsPlay == true)
		{
			if(mIsAttack == false)
			{
				if(mDie == false)
				{
					if(other.tag == "hero")
					{
						if(mMoveState == false)
						{
							if(mSelectEnemy == null)
							{
								Vector3 temporaryVector = other.gameObject.transform.position;
							
								// Only heroes whose x lies strictly between -1.71 and 1.71 can be
								// adopted by contact. FindTarget uses a similar bound of ±1.7.
								if(temporaryVector.x > -1.71f && temporaryVector.x < 1.71f)
								{
									mSelectEnemy = other.gameObject;
									mMoveState = false;
									mRandomMoveState = false;
								
									// Faces right (true) when the target's x is greater than this
									// unit's x.
									if(other.gameObject.transform.position.x > transform.position.x)
									{
										HeroAttack(true);
									}
									else
									{
										HeroAttack(false);
									}
								}
							}
						}
						else
						{
							// This is the moving case. Contact stops the unit only when the
							// touched object is the target it is already walking to.
							if(mSelectEnemy != null)
							{
								Vector3 temporaryVector = other.gameObject.transform.position;
							
								if(temporaryVector.x > -1.71f && temporaryVector.x < 1.71f)
								{
									if(other.gameObject == mSelectEnemy)
									{
										// Measures from this unit's localPosition to the stored
										// move goal, not to the touched object.
										float distance = Vector2.Distance(transform.localPosition, mMoveTargetPos);
									
										if(distance < mRange)
										{
											mMoveState = false;
											mRandomMoveState = false;
											mIsAttack = true;
											// Attacks in mDirection, the facing stored by the last
											// HeroAttack call.
											HeroAttack(mDirection);
										}
									}
								}
							}
						}
					}
					else if(other.tag == "Wall")
					{
						// Resets both move goals to zero so the next move starts fresh, then lets
						// FindTarget choose a target again.
						if(mIsAttack == false)
						{
							mMoveState = false;
							mMoveTargetPos = Vector3.zero;
							mRandomMoveState = false;
							mMoveRandomPos = Vector3.zero;
							FindTarget();
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Faces the requested direction, then acts on mSelectEnemy. A target that is out of range
	/// starts movement toward it; a target in range rolls for a skill and starts the attack
	/// animation. A missing or dead target schedules AttackEndFindTarget after mAttackSpeed.
	/// </summary>
	public override void HeroAttack(bool _direction)
	{
		if(_direction == true)
		{
			mDirection = true;
			mCurrentDir = true;
			// Yaw 0 faces right and yaw 180 mirrors the sprite to face left. HeroNormalAttack
			// spawns projectiles with the same convention.
			transform.rotation = Quaternion.Euler(0f,0f,0f);
		}
		else
		{
			mDirection = false;
			mCurrentDir = false;
			transform.rotation = Quaternion.Euler(0f,180f,0f);
		}
		
		

		if(mSelectEnemy != null)
		{
			if(mSelectEnemy.GetComponent<csHeroBase>().mDie == false)
			{		
				// The target's y is replaced with this unit's y, so the range check measures
				// horizontal distance only. For example, a target at (1.0, 3.0) seen from (0.4, 0)
				// gives 0.6.
				Vector2 targetVec = mSelectEnemy.transform.position;
				targetVec.y = transform.position.y;
				
				float distance = Vector2.Distance(targetVec, transform.position);
			
				if(distance > mRange)
				{
					// Stores the level point as the move goal and clears mIsAttack, so the Update
					// loop walks toward the target.
					mMoveTargetPos = targetVec;
					mMoveState = true;
					mIsAttack = false;
				}
				else 
				{
					// The int overload of Random.Range gives 0 to 99, so an mSkillPer of 30
					// succeeds on 30 of the 100 values.
					float skillRandom = Random.Range(0,100);
					
					float heroSkillCriPer = mSkillPer;
					
					// A pending Skill_82 double-skill forces the roll to pass. The silence and
					// mAngelSkillOff checks below still apply.
					if(skillRandom < heroSkillCriPer || mSkill82State == true)
					{
						// No skill is chosen while mSilenceObj exists, which EnemySilence creates
						// for 5 seconds, or while mAngelSkillOff is true.
						if(mAngelSkillOff == false && mSilenceObj == null)
						{
							if(mSkillKey == "Skill_4")
							{
								// Skill_4 and Skill_57 are allowed only while no mHealingFieldObj
								// exists. Skill_33 needs mTinaShield, Skill_55 needs mAbsolute,
								// and Skill_71 needs the enemy heal-resist cooldown to be off.
								if(mHealingFieldObj == null)
								{
									mIsSkill = true;
								}
							}
							else if(mSkillKey == "Skill_33")
							{
								if(mTinaShield == true)
								{
									mIsSkill = true;
								}
							}
							else if(mSkillKey == "Skill_55")
							{
								if(mAbsolute == true)
								{
									mIsSkill = true;
								}
							}
							else if(mSkillKey == "Skill_57")
							{
								if(mHealingFieldObj == null)
								{
									mIsSkill = true;
								}
							}
							else if(mSkillKey == "Skill_71")
							{
								if(mMainController.mPvpSkillController.mEnemyHealResistCoolState == false)
								{
									mIsSkill = true;
								}
							}
							else
							{
								mIsSkill = true;
							}
							
							// After a skill is chosen, a Skill_82 roll can arm mSkill82State. The
							// comparison is <=, so a SkillPer of 20 passes on 21 of the 100
							// values. The armed state makes the next HeroAttack choose a skill as
							// well.
							if(mIsSkill == true && mSkill82State == false && mSkill82DoubleSkill == true)
							{
								int skillPer = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill","Skill_82","SkillPer"));
								int randomPer = Random.Range(0,100);
								if(randomPer <= skillPer)
								{
									mSkill82State = true;
								}
							}
							else if(mIsSkill == true && mSkill82State == true)
							{
								// This is the forced second skill, so the armed state is consumed
								// and the following attack rolls normally again.
								mIsSkill = true;
								mSkill82State = false;
							}
							
							if(mSkillKey == "Skill_14" || mSkillKey == "Skill_15")
							{
								// Skill_14 and Skill_15 speed the animator up to 4 for their
								// repeated hits. AttackEnd later sets it back to 1 or 2.
								mAnimation.mAnimator.speed = 4f;
							}
						}
					}
					
					// mIsSkill, set above when a skill is chosen, is read and cleared in
					// AttackTiming. mIsAttack marks this unit as engaged, which stops contact
					// handling in OnTriggerEnter2D.
					mIsAttack = true;
					mAnimation.PlayAttack();
				}
			}
			else
			{
				Invoke("AttackEndFindTarget",mAttackSpeed);
			}
		}
		else
		{
			Invoke("AttackEndFindTarget",mAttackSpeed);
		}
	}
	
	/// <summary>
	/// Applies the hit for the current attack. With a target it either performs a normal attack or
	/// resolves mSkillKey into a call on mPvpSkillController. Without a target it resolves the
	/// skill with self-centred fallbacks, or performs a normal attack.
	/// </summary>
	public override void AttackTiming()
	{
		if(mSelectEnemy != null)
		{
			if(mIsSkill == false)
			{
				HeroNormalAttack();
			}
			else
			{
				// When the stored "Boss_Skill_7" string is "Y" and this unit has no mAbsoluteObj,
				// a normal attack replaces the chosen skill.
				string mPvpAbsoluteState = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
				
				if(mPvpAbsoluteState == "Y" && mAbsoluteObj == null)
				{
					HeroNormalAttack();
				}
				else
				{
				
					// The sound and start effect play only on the first hit. Repeat hits of
					// Skill_14 and Skill_15 raise mCurrentAgainAttack and skip them.
					if(mCurrentAgainAttack == 0)
					{
						csBGMManager.PlayEffect("Sound_1_01_skill_activate");
					
						GameObject skillStartEffectObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart",string.Empty);
						skillStartEffectObj.transform.position = transform.position;
					}
				
					bool criLabelState = false;
					// Crit chance is mCri plus the bonuses above, capped at 90. For example, mCri
					// 70 with mAllCriAdd 15 and a Skill_83 SkillPer of 20 gives 105, which is
					// capped to 90.
					float criRandom = Random.Range(0f, 100f);
					
					int heroAtkDamage = mAttack;
					float criValue = 0.5f;
					
					float heroCriPer = mCri; 
					
					if(mAllCriAdd > 0f)
					{
						heroCriPer += mAllCriAdd;
					}
					
					if(mAllCriAddSkill > (float)0)
					{
						heroCriPer += mAllCriAddSkill;
					}
					
					if(mSkill83SkillCri == true)
					{
						int skillPer = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill","Skill_83","SkillPer"));
						
						heroCriPer += skillPer;
					}
					
					if(heroCriPer > 90f)
					{
						heroCriPer = 90f;
					}
					
					int criAddDamageValue = 0;
					
					if(criRandom < heroCriPer)
					{
						if(mAllCriValueAdd > 0f)
						{
							criValue += mAllCriValueAdd;
						}
						
						if(mSkill_50_CriAtkAdd > 0f)
						{
							criValue += mSkill_50_CriAtkAdd;
						}
						
						criLabelState = true;
						// The crit bonus is taken from raw mAttack at a multiplier of 0.5 plus any
						// additions. For example, mAttack 200 with mAllCriValueAdd 0.25 adds 150,
						// on top of the boosted value from AttackDamageSetting.
						criAddDamageValue = (int)((float)heroAtkDamage * criValue);
					}
					
					heroAtkDamage = AttackDamageSetting(mAttack);
					heroAtkDamage += criAddDamageValue;
					
					// AddDamage is a separate random bonus. It is passed along as its own value
					// and not added to heroAtkDamage.
					int heroPlusDamageValue = AddDamage();
					
					
					// Cleared before dispatch, so the next attack is normal unless HeroAttack
					// chooses a skill again.
					mIsSkill = false;
					
					if(mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3")
					{
						// Heal skills pick from mEnemyObj, while attack targets come from
						// mHeroObj.
						List<GameObject> rangeObjList = mMainController.mPvpController.mEnemyObj;
						int lowHpHeroNumber = 0;
						
						// Chooses the entry with the lowest mCurrHp / mMaxHp ratio, and ties keep
						// the earlier entry. For example, entries at 50/100 and 30/100 give 0.5
						// and 0.3, so index 1 is chosen.
						for(int i = 1; i < rangeObjList.Count; i ++)
						{
							int compareCurrHp = rangeObjList[i].GetComponent<csHeroBase>().mMaxHp;
							int compareMaxHp = rangeObjList[i].GetComponent<csHeroBase>().mCurrHp;
							
							int targetCurrHp = rangeObjList[lowHpHeroNumber].GetComponent<csHeroBase>().mMaxHp;
							int targetMaxHp = rangeObjList[lowHpHeroNumber].GetComponent<csHeroBase>().mCurrHp;
							
							float compareHpPer = (float)compareMaxHp / (float)compareCurrHp;
							float targetHpPer = (float)targetMaxHp / (float)targetCurrHp;
							
							if(compareHpPer < targetHpPer)
							{
								lowHpHeroNumber = i;
							}
						}
						
						// lowHpHeroNumber is always a valid index into the same list, so this
						// check passes whenever the list is non-empty.
						if(rangeObjList.Count > lowHpHeroNumber)
						{
							mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, rangeObjList[lowHpHeroNumber], heroAtkDamage, mHealerHealAdd,null,mWantedState);
						}
						
						
					}
					else if(mSkillKey == "Skill_4")
					{
						List<GameObject> rangeObjList = mMainController.mPvpController.mEnemyObj;
						int lowHpHeroNumber = 0;
						
						for(int i = 1; i < rangeObjList.Count; i ++)
						{
							int compareCurrHp = rangeObjList[i].GetComponent<csHeroBase>().mMaxHp;
							int compareMaxHp = rangeObjList[i].GetComponent<csHeroBase>().mCurrHp;
							
							int targetCurrHp = rangeObjList[lowHpHeroNumber].GetComponent<csHeroBase>().mMaxHp;
							int targetMaxHp = rangeObjList[lowHpHeroNumber].GetComponent<csHeroBase>().mCurrHp;
							
							float compareHpPer = (float)compareMaxHp / (float)compareCurrHp;
							float targetHpPer = (float)targetMaxHp / (float)targetCurrHp;
							
							if(compareHpPer < targetHpPer)
							{
								lowHpHeroNumber = i;
							}
						}
						
						mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, rangeObjList[lowHpHeroNumber], heroAtkDamage, mHealerHealAdd,this,mWantedState);
					}
					else if(mSkillKey == "Skill_37")
					{
						mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey,null , heroAtkDamage, mHealerHealAdd,null,mWantedState);
					}
					else if(mSkillKey == "Skill_14" || mSkillKey == "Skill_15")
					{
						mMainController.mPvpSkillController.ActionSkillArrow(mSkillKey,mSelectEnemy,heroAtkDamage,gameObject,criLabelState,mCurrentDir,heroPlusDamageValue,0f,mWantedState);
						
						// Counts the hits of this repeating skill. AttackEnd compares the count
						// with mMaxAgainAttack to decide whether to replay the attack.
						mCurrentAgainAttack ++;
					}
					else if(mSkillKey == "Skill_16" || mSkillKey == "Skill_17")
					{
						mMainController.mPvpSkillController.ActionSkillArrow(mSkillKey,mSelectEnemy,heroAtkDamage,gameObject,criLabelState,mCurrentDir,heroPlusDamageValue,0f,mWantedState);
					}
					else if(mSkillKey == "Skill_18" || mSkillKey == "Skill_19")
					{
						// Skill_18 and Skill_19 always pass true for direction instead of
						// mCurrentDir.
						mMainController.mPvpSkillController.ActionSkillArrow(mSkillKey,mSelectEnemy,heroAtkDamage,gameObject,criLabelState,true,heroPlusDamageValue,0f,mWantedState);
					}
					else if(mSkillKey == "Skill_20")
					{	
						mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
						
						mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey,heroAtkDamage,gameObject,mSelectEnemy,criLabelState,mCurrentDir,heroPlusDamageValue,0f,mWantedState);
					}
					else if( mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23")
					{
						if(mSkillKey == "Skill_23")
						{
							// Skill_23 passes mDarkThunderAdd as its extra value. Skill_24 passes
							// mMeteorAdd, and Skill_32 and Skill_66 pass mHellBoomAdd.
							mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey,heroAtkDamage,gameObject,null,criLabelState,true,heroPlusDamageValue,mDarkThunderAdd,mWantedState);
						}
						else
						{
							mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey,heroAtkDamage,gameObject,null,criLabelState,true,heroPlusDamageValue,0f,mWantedState);
						}
					}
					else if(mSkillKey == "Skill_24")
					{
						mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
						
						mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey,heroAtkDamage,gameObject,mSelectEnemy,criLabelState,true,heroPlusDamageValue,mMeteorAdd,mWantedState);
					}
					else if(mSkillKey == "Skill_32")
					{
						mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
						mMainController.mPvpSkillController.ActionSkillHellBoom(mSkillKey,heroAtkDamage,criLabelState,gameObject,heroPlusDamageValue,mHellBoomAdd,mWantedState);
					}
	
					else if(mSkillKey == "Skill_33")
					{
						mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
						
						// The shield skill receives the whole mEnemyObj list rather than a single
						// unit.
						List<GameObject> enemyHeroObjList = mMainController.mPvpController.mEnemyObj;
						
						mMainController.mPvpSkillController.ActionShield(mSkillKey,enemyHeroObjList,gameObject,mWantedState);
					}
					else if(mSkillKey == "Skill_52")
					{
						mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey,heroAtkDamage,gameObject,mSelectEnemy,criLabelState,true,heroPlusDamageValue,0f,mWantedState);
					}
					else if(mSkillKey == "Skill_57")
					{
						List<GameObject> rangeObjList = mMainController.mPvpController.mEnemyObj;
						int lowHpHeroNumber = 0;
						
						for(int i = 1; i < rangeObjList.Count; i ++)
						{
							int compareCurrHp = rangeObjList[i].GetComponent<csHeroBase>().mMaxHp;
							int compareMaxHp = rangeObjList[i].GetComponent<csHeroBase>().mCurrHp;
							
							int targetCurrHp = rangeObjList[lowHpHeroNumber].GetComponent<csHeroBase>().mMaxHp;
							int targetMaxHp = rangeObjList[lowHpHeroNumber].GetComponent<csHeroBase>().mCurrHp;
							
							float compareHpPer = (float)compareMaxHp / (float)compareCurrHp;
							float targetHpPer = (float)targetMaxHp / (float)targetCurrHp;
							
							if(compareHpPer < targetHpPer)
							{
								lowHpHeroNumber = i;
							}
						}
						
						if(rangeObjList.Count > lowHpHeroNumber)
						{
							if(rangeObjList[lowHpHeroNumber] != null)
							{
								mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, rangeObjList[lowHpHeroNumber], heroAtkDamage, mHealerHealAdd,this,mWantedState);
							}
						}
						
					}
					
					else if(mSkillKey == "Skill_49")
					{
						mMainController.mPvpSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, heroAtkDamage,gameObject,criLabelState,mCurrentDir,heroPlusDamageValue,0f,mWantedState);
					}
					else if(mSkillKey == "Skill_66")
					{
						mMainController.mPvpSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, heroAtkDamage,gameObject,criLabelState,mCurrentDir,heroPlusDamageValue,mHellBoomAdd,mWantedState);
					}
					else if(mSkillKey == "Skill_71")
					{
						mMainController.mPvpSkillController.HealResist(heroAtkDamage,gameObject,mWantedState);
					}
				}
			}
		}
		else
		{
			// There is no target here. Heals fall back to this unit, and skill keys without a
			// branch below (for example Skill_16 to Skill_20 and Skill_24) cast nothing, though
			// mIsSkill is still cleared.
			if(mIsSkill == true)
			{
				if(mCurrentAgainAttack == 0)
				{	
					GameObject skillStartEffectObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart",string.Empty);
					skillStartEffectObj.transform.position = transform.position;
				}
				
				bool criLabelState = false;
				// The same crit math as the targeted branch, without the Skill_83 bonus.
				float criRandom = Random.Range(0f, 100f);
				
				int heroAtkDamage = mAttack;
				float criValue = 0.5f;
				
				float heroCriPer = mCri; 
				
				if(mAllCriAdd > 0f)
				{
					heroCriPer += mAllCriAdd;
				}
				
				if(mAllCriAddSkill > (float)0)
				{
					heroCriPer += mAllCriAddSkill;
				}
				
				if(heroCriPer > 90f)
				{
					heroCriPer = 90f;
				}
				
				int criAddDamageValue = 0;
				
				if(criRandom < heroCriPer)
				{
					if(mAllCriValueAdd > 0f)
					{
						criValue += mAllCriValueAdd;
					}
					
					if(mSkill_50_CriAtkAdd > 0f)
					{
						criValue += mSkill_50_CriAtkAdd;
					}
					
					criLabelState = true;
					criAddDamageValue = (int)((float)heroAtkDamage * criValue);
				}
				
				heroAtkDamage = AttackDamageSetting(mAttack);
				heroAtkDamage += criAddDamageValue;
				
				int heroPlusDamageValue = AddDamage();
				
				
				mIsSkill = false;
				
				if(mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3")
				{
					mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, gameObject, heroAtkDamage, mHealerHealAdd,this,mWantedState);
				}
				else if(mSkillKey == "Skill_4")
				{
					mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, gameObject, heroAtkDamage, mHealerHealAdd,this,mWantedState);
				}
				else if(mSkillKey == "Skill_37")
				{
					mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey,null , heroAtkDamage, mHealerHealAdd,this,mWantedState);
				}
				else if(mSkillKey == "Skill_14" || mSkillKey == "Skill_15")
				{
					mMainController.mPvpSkillController.ActionSkillArrow(mSkillKey,mSelectEnemy,heroAtkDamage,gameObject,criLabelState,mCurrentDir,heroPlusDamageValue,0f,mWantedState);

					mCurrentAgainAttack ++;
				}
				else if( mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23")
				{
					if(mSkillKey == "Skill_23")
					{
						mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey,heroAtkDamage,gameObject,null,criLabelState,true,heroPlusDamageValue,mDarkThunderAdd,mWantedState);
					}
					else
					{
						mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey,heroAtkDamage,gameObject,null,criLabelState,true,heroPlusDamageValue,0f,mWantedState);
					}
				}
				else if(mSkillKey == "Skill_32")
				{
					mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
					// In this branch the Hell Boom extra value is 0 rather than mHellBoomAdd.
					mMainController.mPvpSkillController.ActionSkillHellBoom(mSkillKey,heroAtkDamage,criLabelState,gameObject,heroPlusDamageValue,0f,mWantedState);					
				}

				else if(mSkillKey == "Skill_33")
				{
					mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
					
					List<GameObject> enemyHeroObjList = mMainController.mPvpController.mEnemyObj;
					
					mMainController.mPvpSkillController.ActionShield(mSkillKey,enemyHeroObjList,gameObject,mWantedState);
				}
				else if(mSkillKey == "Skill_52")
				{
					mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey,heroAtkDamage,gameObject,mSelectEnemy,criLabelState,true,heroPlusDamageValue,0f,mWantedState);
				}
				else if(mSkillKey == "Skill_57")
				{
					// Heals the first entry of mEnemyObj rather than searching for the lowest HP.
					// The new list is replaced at once by the shared list reference.
					List<GameObject> enemyHeroObjList = new List<GameObject>();
					enemyHeroObjList = mMainController.mPvpController.mEnemyObj;
					

					mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, enemyHeroObjList[0], heroAtkDamage, mHealerHealAdd,this,mWantedState);
					
				}
				else if(mSkillKey == "Skill_49")
				{
					mMainController.mPvpSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, heroAtkDamage,gameObject,criLabelState,mCurrentDir,heroPlusDamageValue,0f,mWantedState);
				}
				else if(mSkillKey == "Skill_66")
				{
					mMainController.mPvpSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, heroAtkDamage,gameObject,criLabelState,mCurrentDir,heroPlusDamageValue,mHellBoomAdd,mWantedState);
				}
				else if(mSkillKey == "Skill_71")
				{
					mMainController.mPvpSkillController.HealResist(heroAtkDamage,gameObject,mWantedState);
				}
			}
			else
			{
				HeroNormalAttack();
			}
			
		}
		
	}
	
	/// <summary>
	/// Fires one normal attack. Every hero except Hero_69 spawns a projectile chosen by mAttackType
	/// and hands it this unit's stats. Hero_69 instead deals damage at once, either to the target
	/// or as a splash around it.
	/// </summary>
	void HeroNormalAttack()
	{
		if(mHeroKey != "Hero_69")
		{
			GameObject arrowObj = null;
			
			bool arrowPassState = false;
			
			bool mSilenceValueState = false;
		
		
			// "Long" spawns an arrow, "Magic" a magic effect and "Bullet" a bullet. Some prefabs
			// depend on mHeroKey. arrowObj is filled only by these three branches.
			if(mAttackType == "Long")
			{
				if(mHeroKey == "Hero_67")
				{
					arrowObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/Saint_ArrowWantedBase",string.Empty);
				}
				else
				{
					arrowObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/ArrowWantedBase",string.Empty);
				}
				
				if(mArrowPassAdd > 0f)
				{
					// The arrow gets pass-through when the 0 to 100 float roll is at most
					// mArrowPassAdd.
					float passPer = Random.Range(0f,100f);
					
					if(passPer <= mArrowPassAdd)
					{
						arrowPassState = true;
						
					}
					
				}
				
			}
			else if(mAttackType == "Magic")
			{
				
				if(mHeroKey == "Hero_71")
				{
					arrowObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/WantedWaterMagicEffect",string.Empty);
				}
				else if(mHeroKey == "Hero_85")
				{
					arrowObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/WantedFireMagicEffect",string.Empty);
				}
				else
				{
					arrowObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/WantedDefaultMagicEffect",string.Empty);
				}
			}
			else if(mAttackType == "Bullet")
			{
				arrowObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/WantedBulletBase",string.Empty);
				arrowObj.GetComponent<csArrowWantedController>().mSpeed = 1.5f;
				
				// While mSilenceState is on, a roll of at least mSilence gives this bullet the
				// silence flag. mSilenceState then turns off until RefreshSilenceState runs after
				// mSilenceRefreshTiem.
				if(mSilenceState == true)
				{
					float silencePer = Random.Range(0f,100f);
					
					if(mSilence <= silencePer)
					{
						mSilenceValueState = true;
						mSilenceState = false;
						Invoke("RefreshSilenceState",mSilenceRefreshTiem);
					}
				}
				
			}
			
			// Skill_79 in either skill slot makes the projectile carry the damage-up flag, which
			// SubHp receives as _damageUp.
			if(mSkillKey_1 == "Skill_79" || mSkillKey_2 == "Skill_79")
			{
				arrowObj.GetComponent<csArrowWantedController>().mDamageUp = true;
			}
			
			// The projectile receives mAttack and mCri as base values. Crit and damage bonuses for
			// this path are not computed here.
			arrowObj.GetComponent<csArrowWantedController>().mHeroController = this;
			arrowObj.GetComponent<csArrowWantedController>().mAttack = mAttack;
			arrowObj.GetComponent<csArrowWantedController>().mHeroObj = gameObject;
			arrowObj.GetComponent<csArrowWantedController>().mCri = mCri;
			arrowObj.GetComponent<csArrowWantedController>().mCamAnim = mMainCam.gameObject.GetComponent<Animator>();
			arrowObj.GetComponent<csArrowWantedController>().mType = mAttackType;
			arrowObj.GetComponent<csArrowWantedController>().mSilence = mSilenceValueState;
			
			if(mCurrentDir == true)
			{
				arrowObj.transform.rotation = Quaternion.Euler(0f,0f,0f);
				// Spawns 0.15 ahead of this unit at y 0 and sets the projectile's goal to x = ±1.6
				// in the facing direction.
				arrowObj.transform.position = new Vector3(transform.position.x + 0.15f,0f,0f);
				arrowObj.GetComponent<csArrowWantedController>().mTargetPos = new Vector3(1.6f,0f,0f);
			}
			else
			{
				arrowObj.transform.rotation = Quaternion.Euler(0f,180f,0f);
				arrowObj.transform.position = new Vector3(transform.position.x - 0.15f,0f,0f);;
				arrowObj.GetComponent<csArrowWantedController>().mTargetPos = new Vector3(-1.6f,0f,0f);
			}
			
			arrowObj.GetComponent<csArrowWantedController>().mIsPlay = true;
			
			arrowObj.GetComponent<csArrowWantedController>().mIsPass = arrowPassState;
			
		}
		else
		{
			// The Hero_69 path computes crit and damage exactly as skill hits do, then applies
			// them immediately.
			bool criState = false;
			
			float criRandom = Random.Range(0f, 100f);
			
			int heroAtkDamage = mAttack;
			
			float criValue = 0.5f;
			
			float heroCriPer = mCri; 
			
			if(mAllCriAdd > 0f)
			{
				heroCriPer += mAllCriAdd;
			}
			
			if(mAllCriAddSkill > (float)0)
			{
				heroCriPer += mAllCriAddSkill;
			}
			
			if(heroCriPer > 90f)
			{
				heroCriPer = 90f;
			}
			
			int criAddDamageValue = 0;
			
			if(criRandom < heroCriPer)
			{
				if(mAllCriValueAdd > 0f)
				{
					criValue += mAllCriValueAdd;
				}
				
				if(mSkill_50_CriAtkAdd > 0f)
				{
					criValue += mSkill_50_CriAtkAdd;
				}
				
				criState = true;
				
				criAddDamageValue = (int)((float)heroAtkDamage * criValue);
				
			}
			
			
			heroAtkDamage = AttackDamageSetting(mAttack);
			heroAtkDamage += criAddDamageValue;
			
			int heroPlusDamageValue = AddDamage();
			
			csBGMManager.PlayEffect("Sound_2_03_attack_magic");
			
			// mSelectEnemy can be null here, in which case there is no single target to hit.
			csHeroBase enemyHeroController = mSelectEnemy != null ? mSelectEnemy.GetComponent<csHeroBase>() : null;
			
			if(criState == true)
			{
				GameObject criEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectCri",string.Empty);
				criEffect.transform.position = transform.position;
				mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
			}
			
			// With mMagicSplashDamage, every hero within 0.3 of the target is hit, and that
			// includes the target itself at distance 0. The list is copied first, in case the
			// shared list changes while it is being looped over.
			if(mMagicSplashDamage == true)
			{
				List<GameObject> heroIndexList = new List<GameObject>(mMainController.mPvpController.mHeroObj);
				
				for(int i = 0; i < heroIndexList.Count; i ++)
				{
					if(heroIndexList[i] != null)
					{
						if(mSelectEnemy != null)
						{
							float distance = Vector2.Distance(mSelectEnemy.transform.position, heroIndexList[i].transform.position);
						
							if(distance <= 0.3f)
							{
								csHeroBase heroIndexController = heroIndexList[i].GetComponent<csHeroBase>();
							
								// Arguments are damage, crit flag, source, _type true, no
								// knockback, knock value 0, no stun, and the plus bonus.
								heroIndexController.SubHp(heroAtkDamage,criState,gameObject,true,false,0f,false,heroPlusDamageValue);
							}
						}
					}
				}
			}
			else if(enemyHeroController != null)
			{
				enemyHeroController.SubHp(heroAtkDamage,criState,gameObject,true,false,0f,false,heroPlusDamageValue);
			}
			
			if(mSelectEnemy != null)
			{
				GameObject arrowHit = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectBase",string.Empty);
				arrowHit.transform.position = mSelectEnemy.transform.position;
			}
		}
	}
	
	/// <summary>
	/// Builds attack power from _att. A flat Skill_84 bonus comes first and raises the base for
	/// every later percentage. Each percentage adds Ceil(base × factor). A final 15% on the running
	/// total applies when mHeroEtcInfo[3] is "Y".
	/// </summary>
	int AttackDamageSetting(int _att)
	{
		int attResult = _att;
		
		if(mSkill84AttackUpValue > 0)
		{
			// Updating _att makes the flat bonus part of the base. For example, 100 plus 10 gives
			// a base of 110.
			int damValue = (int)_att + mSkill84AttackUpValue;
			
			attResult = damValue;
			
			_att = attResult;
		}
		
		if(mSkill_51_AtkAdd > 0)
		{
			if(mMoneyState == true)
			{
				// When mAngelSkillOff is on, mAngelSkillOffValue is added to this factor and again
				// in the mAllAttAdd block, so it counts twice when both apply.
				float skillAddValue = mSkill_51_AtkAdd;
				
				if(mAngelSkillOff == true)
				{
					skillAddValue += mAngelSkillOffValue;
				}
				
				float addAtt = _att * skillAddValue;
				addAtt = Mathf.Ceil(addAtt);
				attResult += (int)addAtt;
			}
		}
		
		
		if(mAllAttAdd > 0f || mAngelSkillOffValue > 0f)
		{
			float skillAddValue = mAllAttAdd;
			
			
			if(mAngelSkillOff == true)
			{
				skillAddValue += mAngelSkillOffValue;
			}

			// For example, a base of 110 with a factor of 0.5 adds Ceil(55) = 55, which brings
			// attResult to 165.
			float addAtt = _att * skillAddValue;
			
			addAtt = Mathf.Ceil(addAtt);
			
			attResult = attResult + (int)addAtt;
		}
		
		
		if(mFriendAttAdd > 0f)
		{
			float addAtt = _att * mFriendAttAdd;
			addAtt = Mathf.Ceil(addAtt);
			attResult = attResult + (int)addAtt;
		}
		
		if(mDamageUpSkill > 0f)
		{
			float addAtt = _att * mDamageUpSkill;
			addAtt = Mathf.Ceil(addAtt);
			attResult = attResult + (int)addAtt;
		}

		if(mMoneyState == true && mAllGoldMaxAttAdd > 0f)
		{
			float addAtt = _att * mAllGoldMaxAttAdd;
			addAtt = Mathf.Ceil(addAtt);
			attResult = attResult + (int)addAtt;
		}
		
		if(mDamageUp > 0f)
		{
			float addAtt = _att * mDamageUp;
			addAtt = Mathf.Ceil(addAtt);
			attResult = attResult + (int)addAtt;
		}
		
		// This bonus applies only while HP is exactly full.
		if(mMaxHp == mCurrHp)
		{
			if(mHpMaxAtkAdd > 0f)
			{
				float addAtt = _att * mHpMaxAtkAdd;
				addAtt = Mathf.Ceil(addAtt);
				attResult = attResult + (int)addAtt;
			}
		}
		
		
		if(mSkill72AttAdd > 0f)
		{
			float addAtt = _att * mSkill72AttAdd;
			addAtt = Mathf.Ceil(addAtt);
			attResult = attResult + (int)addAtt;
		}
		
		string goldState = mHeroEtcInfo[3];
		
		if(goldState == "Y")
		{
			// The gold bonus is truncated to an int from the total so far. For example, 165 × 0.15
			// = 24.75 adds 24, which gives 189.
			attResult += (int)((float)attResult * 0.15);
		}
		
		return attResult;
	}
	
	/// <summary>
	/// Runs when an attack finishes. A normal attack schedules SettingAttack against a living
	/// target, or AttackEndFindTarget otherwise, after mAttackSpeed. IsInvoking guards keep these
	/// timers from stacking.
	/// </summary>
	public override void AttackEnd()
	{
		if(mIsAgainAttack == false)
		{
			if(mSelectEnemy != null)
			{
				if(mSelectEnemy.GetComponent<csHeroBase>().mDie == false)
				{
					if(IsInvoking("SettingAttack") == false)
					{
						Invoke("SettingAttack",mAttackSpeed);
					}
				}
				else
				{
					if(IsInvoking("AttackEndFindTarget") == false)
					{
						Invoke("AttackEndFindTarget",mAttackSpeed);
					}
				}
			}
			else
			{
				if(IsInvoking("AttackEndFindTarget") == false)
				{
					Invoke("AttackEndFindTarget",mAttackSpeed);
				}
			}
		}
		else
		{
			// With mIsAgainAttack set, only Skill_14 and Skill_15 are handled. Each replays the
			// skill animation until mCurrentAgainAttack reaches mMaxAgainAttack.
			if(mSkillKey == "Skill_14" || mSkillKey == "Skill_15")
			{
				if(mCurrentAgainAttack < mMaxAgainAttack)
				{
					csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");
					
					mIsSkill = true;
					mAnimation.PlayAttack();
				}
				else
				{
					
					// Ends the burst. The animator speed is reset to 2 if a speed-up is active and
					// 1 otherwise, the hit counter goes back to 0, and the usual next step is
					// scheduled.
					mIsAgainAttack = false;
					
					if(mSpeedUpState == false)
					{
						mAnimation.mAnimator.speed = 1f;
					}
					else
					{
						mAnimation.mAnimator.speed = 2f;
					}
					
					mCurrentAgainAttack = 0;
					
					if(mSelectEnemy != null)
					{
						if(mSelectEnemy.GetComponent<csHeroBase>().mDie == false)
						{
							if(IsInvoking("SettingAttack") == false)
							{
								Invoke("SettingAttack",mAttackSpeed);
							}
						}
						else
						{
							if(IsInvoking("AttackEndFindTarget") == false)
							{
								Invoke("AttackEndFindTarget",mAttackSpeed);
							}
						}
					}
					else
					{
						if(IsInvoking("AttackEndFindTarget") == false)
						{
							Invoke("AttackEndFindTarget",mAttackSpeed);
						}
					}
					
				}
			}
		}
	}
	
	/// <summary>
	/// Clears the engaged flag before retargeting, so contact handling and the next attack start
	/// from an idle state.
	/// </summary>
	void AttackEndFindTarget()
	{
		mIsAttack = false;
		FindTarget();
	}
	
	/// <summary>
	/// Runs after the attack delay. It re-faces and attacks a target that is still alive, and
	/// otherwise drops engagement and searches again.
	/// </summary>
	public override void SettingAttack()
	{
		if(mIsAttack == true)
		{
			if(mSelectEnemy != null)
			{
				if(mSelectEnemy.GetComponent<csHeroBase>().mDie == false)
				{
					if(transform.position.x < mSelectEnemy.transform.position.x)
					{
						HeroAttack(true);
					}
					else
					{
						HeroAttack(false);
					}
				}
				else
				{
					mIsAttack = false;
					FindTarget();
				}
			}
			else
			{
				mIsAttack = false;
				FindTarget();
			}
		}
		else
		{
			FindTarget();
		}
	}
	
	public override void MoveToTartget()
	{
		base.MoveToTartget();
	}
	
	public override void MoveToRandom()
	{
		base.MoveToRandom();
	}
	
	/// <summary>
	/// Searches only when the unit is not whirling, the match is playing, the unit is alive, and it
	/// is not already moving. Candidates are non-null, living, "hero"-tagged entries of mHeroObj
	/// within 5 units whose x lies between -1.7 and 1.7.
	/// </summary>
	public override void FindTarget()
	{
		if(mWhirlwindState == false)
		{
			if(mIsPlay == true)
			{
				if(mDie == false)
				{
					if(mMoveState == false)
					{
						// Cancels any queued follow-up attack, so an old target does not trigger
						// an attack after a new one is chosen.
						if(IsInvoking("SettingAttack") == true)
						{
							CancelInvoke("SettingAttack");
						}
						
						List<GameObject> targetObj = mMainController.mPvpController.mHeroObj;
						// index and dist are parallel lists: entry k holds a candidate's position
						// in targetObj and its distance.
						List<int> index = new List<int>();
						List<float> dist = new List<float>();
						
						if(targetObj.Count > 0)
						{
							for(int i = 0; i < targetObj.Count; i ++)
							{
								if(targetObj[i] != null)
								{
									csHeroBase enemyController = targetObj[i].GetComponent<csHeroBase>();
									
									if(enemyController.mDie == false)
									{
										if(enemyController.tag == "hero")
										{
											
										
											float distance = Vector2.Distance(transform.position, targetObj[i].transform.position);
											
											if(distance <= 5f)
											{											
												if(targetObj[i].transform.position.x > -1.7f)
												{
													if(targetObj[i].transform.position.x < 1.7f)
													{
														index.Add(i);
														
														dist.Add(distance);
													}
												}
											}
										}
									}
								}
							}
						}
						
						if(index.Count > 0)
						{
							int selectEnemyIndex = 0;
							
							// FindEnemy returns a position in these parallel lists, which index
							// maps back to targetObj.
							int findEnemyIndex = FindEnemy(dist,index,0);
							
							selectEnemyIndex = index[findEnemyIndex];
							
							mSelectEnemy = targetObj[selectEnemyIndex];
							mMoveState = false;
							mRandomMoveState = false;
							
							float targetDist =  Vector2.Distance(transform.position, mSelectEnemy.transform.position);
							
							// Unlike HeroAttack, this check uses full 2D distance.
							if(targetDist <= mRange)
							{
								if(mSelectEnemy.transform.position.x > transform.position.x)
								{
									HeroAttack(true);
								}
								else
								{
									HeroAttack(false);
								}
							}
							else
							{
								// Out of range, so the unit moves toward the target's current
								// position and stays disengaged until it arrives.
								mIsSelectEnemyMove = true;
								mMoveTargetPos = mSelectEnemy.transform.position;
								mMoveState = true;
								mIsAttack = false;
								
								
							}
						}
						else
						{
							// With no candidate the unit starts wandering. The goal is zeroed so
							// the movement code picks a new random point, and the wander is not
							// restarted if one is already running.
							if(mRandomMoveState == false)
							{
								mMoveRandomPos = Vector3.zero;
								
								mRandomMoveState = true;
								
								mIsAttack = false;
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Applies a hit. It flashes the hit material, may stun or silence, then reduces _damage
	/// through each active defence in turn. Every reduction subtracts Ceil(damage × factor) and
	/// keeps at least 1. Damage goes to the shield when one exists, and otherwise to HP.
	/// </summary>
	public override void SubHp(int _damage, bool _cri = false,  GameObject _obj = null, bool _type = false, bool _knockback = false, float _knockvalue = 0.2f, bool _stun = false, int _plus = 0, float _down = (float)0, bool _ignore = false,bool _reflect = false,bool _silence = false,bool _damageUp = false)
	{
		if(mDie == false)
		{
			if(_damageUp == true)
			{
				// Skill_79 damage-up: this unit enters DamageUpStateOn for SkillTime, and further
				// hits then take the increase at the end of this method.
				float skillTime =  float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill","Skill_79","SkillTime"));
				
				DamageUpStateOn(skillTime);
			}
			
			// mMaterialChange prevents overlapping flashes. Invoke restores the material after 0.1
			// seconds.
			if(mMaterialChange == false)
			{
				mMaterialChange = true;
				mRenderer.material = mHitMaterial;
				Invoke("MaterialChange", 0.1f);
			}
			
			// A stun is tried only when not already stunned, with no mAbsoluteObj, and outside the
			// delay window. StunSetting(false) leaves both stun flags false.
			if(mIsStun == false )
			{
				if(mAbsoluteObj == null )
				{
					if(mStunDelay == false)
					{
						StunSetting(_stun);
					}
				}
			}
		
			if(_silence == true)
			{
				EnemySilence();
			}
			
			if(mSKill73EnemyDamDown > 0f)
			{
				// For example, 100 damage with a factor of 0.2 becomes 100 − Ceil(20) = 80. The
				// later reductions apply to that 80, not to 100.
				float downPer = (float)_damage * mSKill73EnemyDamDown;
				downPer = Mathf.Ceil(downPer);
				_damage = _damage - (int)downPer;
				
				if(_damage <= 0)
				{
					_damage = 1;
				}
			}
			
			if(mAllHitDamageSub > 0f)
			{
				float hitDamage = (float)_damage * mAllHitDamageSub;
				hitDamage = Mathf.Ceil(hitDamage);
				_damage = _damage - (int)hitDamage;
				
				if(_damage <= 0)
				{
					_damage = 1;
				}
			}
			
			if(mDamageDown > 0f)
			{
				
				float subPer = mDamageDown;
				float hitDamage = (float)_damage * subPer;
				hitDamage = Mathf.Ceil(hitDamage);
				_damage = _damage - (int)hitDamage;
				if(_damage <= 0)
				{
					_damage = 1;
				}
			}

			if(mAllDamageDown > (float)0)
			{
				float subPer = mAllDamageDown;
				float hitDamage = (float)_damage * subPer;
				
				hitDamage = Mathf.Ceil(hitDamage);
				
				_damage = _damage - (int)hitDamage;
				
				if(_damage <= 0)
				{
					_damage = 1;
				}
			}
			
			if(mAngelShieldObj != null)
			{
				float angelDownValue = mAngelValue;
				
				float angelDownDamage = (float)_damage * angelDownValue;
				angelDownDamage = Mathf.Ceil(angelDownDamage);
				_damage = _damage - (int)angelDownDamage;
				
				if(_damage <= 0)
				{
					_damage = 1;
				}
			}
			
			if(mWhirlwindState == true)
			{
				// While whirling, 70% is removed. For example, 80 becomes 80 − Ceil(56) = 24.
				float whirlwindValue = 0.7f;
				
				float whirlwindDamage = (float)_damage * whirlwindValue;
				whirlwindDamage = Mathf.Ceil(whirlwindDamage);
				_damage = _damage - (int)whirlwindDamage;
				
				if(_damage <= 0)
				{
					_damage = 1;
				}
			}
			
			if(mSkillKey_1 == "Skill_29" || mSkillKey_2 == "Skill_29")
			{
				// SkillPer is a percentage. It is scaled by 0.01 and then rounded up to a multiple
				// of 0.1, so 25 becomes 0.25 and then 0.3.
				float defensePer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill","Skill_29","SkillPer"));
				
				defensePer = defensePer * 0.01f;
				
				defensePer = Mathf.Ceil(defensePer / 0.1f) * 0.1f;
				
				float angelDownDamage = (float)_damage * defensePer;
				angelDownDamage = Mathf.Ceil(angelDownDamage);
				_damage = _damage - (int)angelDownDamage;
				
				if(_damage <= 0)
				{
					_damage = 1;
				}
			}
			
			// With mAbsoluteObj, the attacker receives 70% of the current damage back, and this
			// unit takes 30%. For example, 100 reflects 100 − Ceil(30) = 70 and leaves 100 −
			// Ceil(70) = 30 here.
			if(mAbsoluteObj != null)
			{
				if(_reflect == false)
				{
					if(_obj != null)
					{
						int reflectHit = _damage;
						
						float reflectHitValue = 0.3f;
						
						float reflectDamage = (float)reflectHit * reflectHitValue;
						reflectDamage = Mathf.Ceil(reflectDamage);
						reflectHit = reflectHit - (int)reflectDamage;
						
						if(reflectHit <= 0)
						{
							reflectHit = 1;
						}
						
						csHeroBase reflectEnemyController = _obj.GetComponent<csHeroBase>();
						
						// The reflected hit passes _reflect = true, so an attacker that also has
						// mAbsoluteObj does not reflect it back again.
						reflectEnemyController.SubHp(reflectHit,false,gameObject,true,false,0f,false,0,0f,false,true);
					}
				}
				
			
				
				float absoluteDownValue = 0.7f;
				
				float absoluteDownDamage = (float)_damage * absoluteDownValue;
				absoluteDownDamage = Mathf.Ceil(absoluteDownDamage);
				_damage = _damage - (int)absoluteDownDamage;
				
				if(_damage <= 0)
				{
					_damage = 1;
				}
			}
			
			if(mDamageUpState == true)
			{
				// While the damage-up state is on, damage rises by the Skill_79 percentage,
				// rounded up to 0.1 in the same way as Skill_29.
				float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill","Skill_79","SkillPer"));
				
				skillValue = skillValue * 0.01f;
				
				skillValue =  Mathf.Ceil(skillValue / 0.1f) * 0.1f;
				float skillUpDamage = (float)_damage * skillValue;
				skillUpDamage = Mathf.Ceil(skillUpDamage);
				
				_damage = _damage + (int)skillUpDamage;
			}
			
			// With a shield, all damage goes to ShieldHeal, and no label or HP loss happens here.
			if(mShieldObj != null)
			{	
				
				ShieldHeal(_damage);
				
				if(mProgressController != null)
				{
					mProgressController.SetHpProgressBar(mMaxHp,mCurrHp);
				}
				HpBarSetting();
				
			}
			else
			{
				// The label is shown only when the stored "DamageLabelState" is "Y". The text set
				// first is replaced by one of the two texts below.
				string damLabelState = csPlayerSecure.GetInstance().GetString("DamageLabelState");
			
				if(damLabelState == "Y")
				{
					GameObject damObj = null;
					
					if(_cri == true)
					{
				    	damObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/CriDamageLable",string.Empty);
					}
					else
					{
						damObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/DamageLabel",string.Empty);
					}
					
					damObj.transform.parent = mMainController.mDamagePanel;
					damObj.transform.localScale = new Vector3(1f,1f,1f);
					damObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
					damObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
					damObj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
					damObj.GetComponent<UIFollowTarget>().mOnecFollow = true;
					damObj.GetComponentInChildren<UILabel>().text = "[FF0000FF]" + _damage.ToString();
					
					if(_plus > 0)
					{
						damObj.GetComponentInChildren<UILabel>().text = _damage.ToString() + "[FF0000FF] +" + _plus.ToString();
					}
					else
					{
						damObj.GetComponentInChildren<UILabel>().text = _damage.ToString();
					}
				}
				
				// The plus bonus adds to HP loss after all reductions and is never reduced itself.
				mCurrHp = mCurrHp - (_damage + _plus);
				
				// Immortality keeps HP at 1 or more, so HeroDie below is not reached.
				if(mImmortalityOn == true)
				{
					if(mCurrHp <= 0)
					{
						mCurrHp = 1;
					}
				}
				
				if(mProgressController != null)
				{
					mProgressController.SetHpProgressBar(mMaxHp,mCurrHp);
				}
				HpBarSetting();

				if(mCurrHp <= 0)
				{
					HeroDie();
				}
			}
		}
		
	}
	
	/// <summary>
	/// Ends a stun, starts the 3-second window before DealyStun allows a new stun, removes the stun
	/// effect, and retargets if mStunFindTarget is set.
	/// </summary>
	public override void RefreshStun()
	{
		mIsStun = false;
		
		if(IsInvoking("DealyStun") == false)
		{
			Invoke("DealyStun",3f);
		}
		
		Destroy(mStunObj);
		
		if(mStunFindTarget == true)
		{
			FindTarget();
		}
	}
	
	public void DealyStun()
	{
		
		mStunDelay = false;
	}
	
	/// <summary>
	/// Copies _stun into both mIsStun and mStunDelay. A stun halts attack and movement, shows the
	/// stun effect, and schedules RefreshStun after 3 seconds.
	/// </summary>
	public virtual void StunSetting(bool _stun)
	{
		
		mIsStun = _stun;
		
		mStunDelay = mIsStun;
		if( mIsStun == true)
		{					
			mIsAttack = false;
			
			mMoveState = false;
			
			mRandomMoveState = false;
			
			if(mStunObj == null)
			{
				mStunObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_Sturn",string.Empty);
				
				
				Vector3 stunObjPos = transform.position;
				
				// The effect height comes from the first move sprite's pixel height. For example,
				// 120 px gives 1.2, then 0.4, then 0.15, which is set as an absolute world y.
				Sprite stunSprite = mAnimation.mMoveSprite[0];
				
				float spriteValue = stunSprite.rect.height;
				
				spriteValue = spriteValue * 0.01f;
				
				spriteValue = spriteValue / 3f;
				
				spriteValue = spriteValue - 0.25f;
				
				stunObjPos.y = spriteValue;
				
				mStunObj.transform.position = stunObjPos;
			}
			
			mStunFindTarget = true;
			
			// A pending RefreshStun is cancelled first, so a new stun lasts the full 3 seconds
			// from now.
			if(IsInvoking("RefreshStun") == true)
			{
				CancelInvoke("RefreshStun");
			}
			Invoke("RefreshStun",3f);
		}
		
		
	}
	
	/// <summary>
	/// mDie guards against running twice. The method plays the Die trigger, calls HeroDestroy after
	/// 0.5 seconds, and reports the death to the PvP controller.
	/// </summary>
	public override void HeroDie()
	{
		if(mDie == false)
		{
			mDie = true;
			
			mAnimation.mAnimator.SetTrigger("Die");
			
			
			
			Invoke("HeroDestroy",0.5f);
			
			HeroOutSetting(true);
			
			mMainController.mPvpController.EnemyDie(gameObject);
		}
	}
	
	/// <summary>
	/// Skill healing is blocked entirely while mPvpSkillController.mHealResist is on.
	/// </summary>
	public override void SkillHeal(int _heal)
	{
		

			if(mDie == false)
			{
			    if(mMainController.mPvpSkillController.mHealResist == false)
				{
					
					// Both bonuses use the original heal, so they do not compound. For example,
					// 100 with mAllHealAdd 0.2 and mSkill80HealAdd 0.1 gives 100 + 20 + 10 = 130,
					// and HP is then capped at mMaxHp.
					float healAdd = (float)_heal;
					
					if(mAllHealAdd > 0f)
					{
						float healFloatVlue = mAllHealAdd;
						
						healFloatVlue = healAdd * healFloatVlue;
						healFloatVlue = Mathf.Ceil(healFloatVlue);
						_heal += (int)healFloatVlue;
					}
					
					if(mSkill80HealAdd > 0f)
					{
						float healFloatVlue = mSkill80HealAdd;
						
						healFloatVlue = healAdd * healFloatVlue;
						healFloatVlue = Mathf.Ceil(healFloatVlue);
						_heal += (int)healFloatVlue;
					}
					
					int healValue = _heal;
					
					string damLabelState = csPlayerSecure.GetInstance().GetString("DamageLabelState");
			
					if(damLabelState == "Y")
					{
			    		GameObject damObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel",string.Empty);
						
						damObj.transform.parent = mMainController.mDamagePanel;
						damObj.transform.localScale = new Vector3(1f,1f,1f);
						damObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
						damObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
						damObj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
						damObj.GetComponent<UIFollowTarget>().mOnecFollow = true;
						damObj.GetComponentInChildren<UILabel>().text = "+ " + healValue.ToString();
					}
					
					mCurrHp = mCurrHp + healValue;
				
					if(mCurrHp > mMaxHp)
					{
						mCurrHp = mMaxHp;
					}
					
					if(mProgressController != null)
					{
						mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
					}
					HpBarSetting();
				}
			}
	}
	
	 
	public override void NaturalHeal(int _heal,bool _wanted = false,bool _enemy = false)
	{
		
		if(mDie == false)
		{
			if(mMainController.mPvpSkillController.mHealResist == false)
			{
				// healPer is truncated from the original heal before the Skill_80 bonus is added.
				// For example, 10 with mRefreshHpAdd 0.5 and mSkill80HealAdd 0.2 gives 10 +
				// Ceil(2) + 5 = 17.
				int healPer = (int)((float)_heal * mRefreshHpAdd);
			
				if(mSkill80HealAdd > 0f)
				{
					float healFloatVlue = mSkill80HealAdd;
					
					healFloatVlue = _heal * healFloatVlue;
					healFloatVlue = Mathf.Ceil(healFloatVlue);
					_heal += (int)healFloatVlue;
				}
				_heal = _heal + healPer;
				
				string damLabelState = csPlayerSecure.GetInstance().GetString("DamageLabelState");
			
				if(damLabelState == "Y")
				{
					GameObject damObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel",string.Empty);
					
					damObj.transform.parent = mMainController.mDamagePanel;
					damObj.transform.localScale = new Vector3(1f,1f,1f);
					damObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
					damObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
					damObj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
					damObj.GetComponent<UIFollowTarget>().mOnecFollow = true;
					damObj.GetComponentInChildren<UILabel>().text = "+ " + _heal.ToString();
				}
				
				mCurrHp = mCurrHp + _heal;
			
				if(mCurrHp > mMaxHp)
				{
					mCurrHp = mMaxHp;
				}
			
				if(mProgressController != null)
				{
					mProgressController.SetHpProgressBar(mMaxHp,mCurrHp);
				}
				HpBarSetting();
			}
		}
	}
	
	/// <summary>
	/// Silences this unit for 5 seconds. mSilenceObj blocks skill rolls in HeroAttack while it
	/// exists. The effect follows mSilencePos on the UI camera.
	/// </summary>
	public void EnemySilence()
	{
		// A second silence during an active one is ignored and does not extend it.
		if(mSilenceObj == null)
		{
			
			GameObject sliceEffectObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SilenceEffectBase",string.Empty);
			
			sliceEffectObj.transform.parent = mMainController.mAnchor_Center;
			
			sliceEffectObj.transform.localScale = new Vector3(1f,1f,1f);
			
			mSilenceObj = sliceEffectObj;
			
			sliceEffectObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
			sliceEffectObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
			sliceEffectObj.GetComponent<UIFollowTarget>().target = mSilencePos.transform;
			
			Invoke("HeroSilenceEnd",5f);
		}
	}
	
	public void HeroSilenceEnd()
	{
		if(mSilenceObj != null)
		{
			Destroy(mSilenceObj);
		}
	}
	
	/// <summary>
	/// A regeneration tick for Skill_68. Each call heals a truncated mMaxHp × mSkill_68_Value and
	/// reschedules itself every second while the state is on. The IsInvoking check stops a second
	/// timer chain from starting.
	/// </summary>
	public override void RefreshHeroHpAdd()
	{
		
		if(IsInvoking("RefreshHeroHpAdd") == false)
		{
			
			if(mSkill_68_State == true)
			{
				// For example, mMaxHp 1000 with a value of 0.02 heals 20 each second, capped at
				// mMaxHp.
				int healPer = (int)((float)mMaxHp * mSkill_68_Value);
				
				string damLabelState = csPlayerSecure.GetInstance().GetString("DamageLabelState");
			
				if(damLabelState == "Y")
				{
					GameObject damObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel",string.Empty);
					
					damObj.transform.parent = mMainController.mDamagePanel;
					damObj.transform.localScale = new Vector3(1f,1f,1f);
					damObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
					damObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
					damObj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
					damObj.GetComponent<UIFollowTarget>().mOnecFollow = true;
					damObj.GetComponentInChildren<UILabel>().text = "+ " + healPer.ToString();
				}
				
				mCurrHp = mCurrHp + healPer;
			
				if(mCurrHp > mMaxHp)
				{
					mCurrHp = mMaxHp;
				}
				
				if(mProgressController != null)
				{
					mProgressController.SetHpProgressBar(mMaxHp,mCurrHp);
				}
				HpBarSetting();
				
				if(mSkill_68_State == true)
				{
					float refValue = 1f;
				
					Invoke("RefreshHeroHpAdd",refValue);
				}
			}
	 	}
	}
	
	/// <summary>
	/// Sets both HP bars to mCurrHp / mMaxHp and shows 0 once HP has dropped to 0 or below.
	/// </summary>
	void HpBarSetting()
	{
		float hpValue = (float)mCurrHp / (float)mMaxHp;
		if(mCurrHp <= 0)
		{
			hpValue = 0f;
		}
		
		if(mTopHpBar != null)
		{
			mTopHpBar.value = hpValue;
		}
		
		if(mBottomHpBar != null)
		{
			mBottomHpBar.value = hpValue;
		}
	}
	
	/// <summary>
	/// Rolls an extra damage bonus from mHeroEtcInfo, where [0] is the deco level, [1] the rank and
	/// [2] the border level, each "0" when absent. The base bonus of 5 grows with rank and border,
	/// and a deco-based chance decides whether any bonus is granted. The result is scaled down to a
	/// tenth.
	/// </summary>
	public override int AddDamage()
	{
		int addValue = 0;
		
		string heroDecoKey = mHeroEtcInfo[0];
		
		string rankState = mHeroEtcInfo[1];
		
		int plusDamage = 5;
		
		if(rankState != "0")
		{
			int rank = int.Parse(rankState);
			
			int itemValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem","Item_03","Value"));
			int itemAdd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem","Item_03","Value_Add"));
			
			// Rank r adds the Item_03 Value plus (r − 1) × Value_Add.
			itemValue = itemValue + ((rank - 1) * itemAdd);
			
			plusDamage += itemValue;
		}
		
		string characterBorder = mHeroEtcInfo[2];
		
		int borderValue = int.Parse(characterBorder);
		
		if(borderValue > 0)
		{
			int addDamageValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2","Item_2_02","Value"));
			int itemAdd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2","Item_2_02","Value_Add"));
			if(borderValue > 1)
			{
				addDamageValue = addDamageValue + ((borderValue - 1) * itemAdd);
			}
			
			// The border bonus is a percentage of plusDamage, rounded up to a hundredth and then
			// to a whole number.
			float borderDamage = addDamageValue * 0.01f;
				
			borderDamage = Mathf.Ceil(borderDamage / 0.01f) * 0.01f;
			
			float borderValues = (float)plusDamage;
			
			borderValues *= borderDamage;
			
			plusDamage += (int)Mathf.Ceil(borderValues);
		}
		
		if(heroDecoKey != "0")
		{
			int deco  = int.Parse(heroDecoKey);
			
			int itemValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem","Item_12","Value"));
			int itemAdd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem","Item_12","Value_Add"));
			
			itemValue = itemValue + ((deco - 1) * itemAdd);
			
			// The int roll gives 0 to 99 and passes when it is at most the chance. The chance is
			// the Item_12 value for the deco level plus 5. Without deco, the roll is at most 5,
			// which is 6 of the 100 values.
			int random = Random.Range(0,100);
			 
			itemValue = itemValue + 5;
			
			if(random <= itemValue)
			{
				addValue = plusDamage;
			}
		}
		else
		{
			int random = Random.Range(0,100);
			
			if(random <= 5)
			{
				addValue = plusDamage;
			}
		}
		
		if(addValue > 0)
		{
			if(mAttackPlusAdd > 0f)
			{
				// mAttackPlusAdd replaces addValue with addValue × factor, truncated, rather than
				// adding to it.
				float resultAdd = (float)addValue * mAttackPlusAdd;
				addValue = (int)resultAdd;
			}
		}

		// For example, 25 × 2 = 50 becomes 5 here. A bonus below 10 truncates to 0.
		addValue = (int)((float)addValue * 0.1f);
		
		return addValue;
	}
}
