/*
 * Runs one hero that attacks from range or with magic in a 2D battle. Enemy trigger contacts pick
 * a target and call HeroAttack. HeroAttack turns the hero to face the target and walks it closer
 * when the target is beyond mRange. In range, it may arm a skill and then plays the attack
 * animation. AttackTiming then casts the armed skill through mMainController.mSkillController, or
 * calls HeroNormalAttack, which deals damage directly or spawns a projectile. AttackEnd schedules
 * SettingAttack or AttackEndFindTarget after mAttackSpeed, closing the loop; the flags mIsAttack,
 * mIsSkill and mMoveState plus mSelectEnemy carry state between these steps.
 */
using UnityEngine;
using System.Collections.Generic;

public class csHeroArrowController : csHeroBase {

	// Use this for initialization
	void Start () {
		// Unity's string-based Invoke calls StartUpdate after one second, so the name must match a
		// method on this component exactly; until then the base state decides whether Update does
		// anything.
		Invoke("StartUpdate",1.0f);
	}
	
	// Update is called once per frame
	void Update () {

		// Nothing runs until mIsPlay is set, or while mDie is true. The three movement states are
		// tested independently, so more than one movement method could run in the same frame if
		// several flags are set.
		if(mIsPlay)
		{
			if(!mDie)
			{
				HeroThouch();

				if(mMoveState)
				{
					MoveToTartget();
				}

				if(mRandomMoveState)
				{				
					MoveToRandom();
				}

				if(mWhirlwindState)
				{
					WhirlwindMove();
				}
			}
		}
	}

	/// <summary>
	/// Contacts are ignored while an attack is in progress. When standing still, the first eligible
	/// enemy becomes the target. When moving, only a contact with the already selected target can
	/// stop movement, and only once the hero is within mRange of the move target.
	/// </summary>
	void OnTriggerEnter2D(Collider2D other)
	{
		if(mIsPlay)
		{
			if(!mIsAttack)
			{
				if(other.tag == "enemy")
				{
					if(!mMoveState)
					{
						if(mSelectEnemy == null)
						{
							Vector3 otherPos = other.gameObject.transform.position;
							// Only enemies strictly inside -1.71 < x < 1.71 are taken; an enemy at
							// x = 1.8 or exactly 1.71 is ignored. Enemies flagged mIsOre are never
							// picked in this branch.
							if(otherPos.x > -1.71f && otherPos.x < 1.71f && !other.gameObject.GetComponent<csEnemyBase>().mIsOre)
							{
								mSelectEnemy = other.gameObject;
								
								mMoveState = false;
								mRandomMoveState = false;

								// The hero faces right only when the enemy is strictly to its
								// right; an enemy at the same x gets false and the hero faces
								// left.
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
						if(mSelectEnemy != null)
						{
							Vector3 otherPos = other.gameObject.transform.position;
							if(otherPos.x > -1.71f && otherPos.x < 1.71f)
							{
								if(other.gameObject == mSelectEnemy)
								{
									// The distance is measured to mMoveTargetPos, the point
									// HeroAttack chose, and must be strictly below mRange.
									float dist = Vector2.Distance(transform.localPosition, mMoveTargetPos);

									if(dist < mRange)
									{
										mMoveState = false;
										mRandomMoveState = false;
										// mIsAttack is set before HeroAttack runs; HeroAttack sets
										// it back to false and resumes moving if the target is
										// still out of range.
										mIsAttack = true;

										HeroAttack(mDirection);
									}
								}
							}
						}
					}
				}
				else if(other.tag == "Wall")
				{
					if(!mIsAttack)
					{
						// Touching a wall drops both movement goals to zero and searches again, so
						// the hero never keeps walking into the wall.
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
	
	/// <summary>
	/// HeroAttack has three outcomes. With no target, or a dead one, it retries AttackEndFindTarget
	/// after mAttackSpeed. A target farther than mRange becomes the move goal, and mIsAttack is
	/// cleared. Otherwise it may arm a skill and always starts the attack animation; AttackTiming
	/// does the actual damage later.
	/// </summary>
	public override void HeroAttack(bool _direction)
	{
		if(_direction)
		{
			mDirection = true;
			mCurrentDir = true;
			
			// Facing uses a 180-degree Y rotation. mCurrentDir keeps the side so that
			// HeroNormalAttack and the arrow skills can aim projectiles the same way.
			transform.rotation = Quaternion.Euler(0,0,0);
		}
		else
		{
			mDirection = false;
			mCurrentDir = false;
			
			transform.rotation = Quaternion.Euler(0,180,0);
		}

		if(mSelectEnemy != null)
		{
			if(!mSelectEnemy.GetComponent<csEnemyBase>().mDieState)
			{
				

				Vector2 moveTargetPos = (Vector2)mSelectEnemy.transform.position;
				// Taking y from the hero makes the check purely horizontal. Hero at (0,-1) and
				// enemy at (0.8,0.5) give a target of (0.8,-1) and a distance of 0.8.
				moveTargetPos.y = transform.position.y;
								
				float dist = Vector2.Distance (moveTargetPos, (Vector2)transform.position);
				
				if(mRange < dist)
				{
					mMoveTargetPos = moveTargetPos;
					mMoveState = true;
					mIsAttack = false;	
				}
				else
				{
					// When "Boss_Skill_7" reads "Y" and there is no mAbsoluteObj, the whole skill
					// roll is skipped and only the plain attack animation below plays.
					string angelBoss = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
					
					if(angelBoss == "Y" && mAbsoluteObj == null)
					{

					}
					else
					{
						string skillAutoState = csPlayerSecure.GetInstance().GetString ("SkillAutoState");
						// The integer overload returns 0 to 99, which is then stored as a float.
						float skillRand = Random.Range(0,100);
						
						// Bonus chances only apply when the base mSkillPer is non-zero, and the
						// total is capped at 50. For example, base 20 plus 15 plus 25 gives 60,
						// which is cut to 50, so rolls 0 to 49 succeed: half the time.
						float skillPersetlele = mSkillPer;
						
						if(skillPersetlele != 0)
						{
							if(mAllSkillPerAdd > 0)
							{
								skillPersetlele += mAllSkillPerAdd;
							}
							
							if(mSkillPerAdd > 0)
							{
								skillPersetlele += mSkillPerAdd;
							}
						}
						
						if(skillPersetlele > 50)
						{
							skillPersetlele = 50;
						}
						
						// A pending mSkill82State forces entry regardless of the roll; the
						// double-chance block below then consumes it.
						if(skillRand < skillPersetlele || mSkill82State)
						{
							// In manual mode (any value but "Y") a skill button is offered, but
							// only if none exists yet. In auto mode mIsSkill is set directly, so
							// the next AttackTiming casts the skill.
							if(skillAutoState != "Y")
							{
								if(mSkillButtonObj == null)
								{
									// Per-skill gates. Skill_4 and Skill_57 need no active
									// mHealingFieldObj. Skill_33 needs mTinaShield, Skill_55 needs
									// mAbsolute, and Skill_71 needs the heal-resist cooldown to be
									// off. Any other key is always allowed.
									bool tSkillUseState = false;
									
									if(mSkillKey == "Skill_4")
									{
										if(mHealingFieldObj == null)
										{
											tSkillUseState = true;
										}
									}
									else if(mSkillKey == "Skill_33")
									{
										//용사 
										if(mTinaShield)
										{
											tSkillUseState = true;
										}
									}
									else if(mSkillKey == "Skill_55")
									{
										//마왕
										if(mAbsolute)
										{
											tSkillUseState = true;
										}
									}
									else if(mSkillKey == "Skill_57")
									{
										//해브 
										
										if(mHealingFieldObj == null)
										{
											tSkillUseState = true;
										}
									}
									else if(mSkillKey == "Skill_71")
									{
										if(!mMainController.mSkillController.mHealResistCoolState)
										{
											tSkillUseState = true;
										}
									}
									else
									{
										tSkillUseState = true;
									}
							
									// With no pending double, a roll of 0 to 99 against Skill_82's
									// SkillPer from the item XML can queue one. Because of <=, a
									// SkillPer of 30 succeeds on 31 of the 100 values. A queued
									// double makes the next in-range HeroAttack enter the skill
									// path whatever its roll, and that call clears it.
									if(tSkillUseState && !mSkill82State && mSkill82DoubleSkill)
									{
										//2배 기회
										int probability = int.Parse (csGameInfoController.GetInstance().GetItemXmlInfo("Skill","Skill_82","SkillPer"));
										int rand= Random.Range(0,100);

										if(rand <= probability)
										{		
											mSkill82State = true;
										}
									}
									else if(tSkillUseState && mSkill82State)
									{
										tSkillUseState = true;
										mSkill82State = false;
									}
									
									if(tSkillUseState && !mAngelSkillOff)
									{
										if(mSilenceObj == null)
										{
											// The button is parented under the centre anchor, and
											// its scale is reset to 1 after reparenting. It shows
											// the SkillIcon sprite from the skill XML, reports to
											// this hero, and follows mDamagePosition across the
											// two cameras. Storing it in mSkillButtonObj blocks a
											// second button.
											GameObject addButton = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SkillButton",string.Empty);
											addButton.transform.parent = mMainController.mAnchor_Center;
											addButton.transform.localScale = new Vector3(1,1,1);
											
											mSkillButtonObj = addButton;
											
											string tSkillIconString = csGameInfoController.GetInstance().GetItemXmlInfo("Skill",mSkillKey,"SkillIcon");
											
											addButton.GetComponent<UIButton>().normalSprite = tSkillIconString;
											addButton.GetComponent<csDefaultButtonListener>().mListener = this;
											addButton.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
											addButton.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
											addButton.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
										}
									}
								}
							}
							else
							{
								if(!mAngelSkillOff)
								{
									// A live mSilenceObj blocks auto skills, just as it blocks the
									// manual button above.
									if(mSilenceObj == null)
									{
										if(mSkillKey == "Skill_4")
										{
											if(mHealingFieldObj == null)
											{
												mIsSkill = true;
											}
										}
										else if(mSkillKey == "Skill_33")
										{
											//용사 
											if(mTinaShield)
											{
												mIsSkill = true;
											}
										}
										else if(mSkillKey == "Skill_55")
										{
											//마왕
											if(mAbsolute)
											{
												mIsSkill = true;
											}
										}
										else if(mSkillKey == "Skill_57")
										{
											//해브 
											
											if(mHealingFieldObj == null)
											{
												mIsSkill = true;
											}
										}
										else if(mSkillKey == "Skill_71")
										{
											//프리스트 
											
											if(!mMainController.mSkillController.mHealResistCoolState)
											{
												mIsSkill = true;
											}
										}
										else
										{
											mIsSkill = true;
										}
										
												
										// This double-chance logic matches the manual path but
										// acts on mIsSkill; a queued double forces the skill at
										// the next in-range attack.
										if(mIsSkill && !mSkill82State && mSkill82DoubleSkill)
										{
											//2배 기회
											int probability = int.Parse (csGameInfoController.GetInstance().GetItemXmlInfo("Skill","Skill_82","SkillPer"));
											int rand= Random.Range(0,100);

											if(rand <= probability)
											{		
												mSkill82State = true;
											}
										}
										else if(mIsSkill && mSkill82State)
										{
											mIsSkill = true;
											mSkill82State = false;
										}
										
										// These two skills repeat their attack, so the animation
										// is sped up fourfold; AttackEnd restores speed 1 or 2
										// when the repeats finish.
										if(mSkillKey == "Skill_14" || mSkillKey == "Skill_15")
										{
											mAnimation.mAnimator.speed = 4;
										}
									}	
								}
							}		
						}
					}

					// Every in-range call ends here, whatever the skill outcome: the hero is
					// marked as attacking and the animation starts.
					mIsAttack = true;
					mAnimation.PlayAttack();
				}
			}
			else
			{
				// Rechecking after mAttackSpeed gives the dead enemy time to clear;
				// AttackEndFindTarget then frees the hero and searches again.
				Invoke("AttackEndFindTarget",mAttackSpeed);
			}
		}
		else
		{
			Invoke("AttackEndFindTarget",mAttackSpeed);
		}
	}
	

	
	/// <summary>
	/// With a target, AttackTiming either casts the armed skill or makes a normal attack. Without a
	/// target it still casts an armed skill, but only for the keys handled in that branch. In both
	/// branches the angel-boss condition forces a normal attack instead.
	/// </summary>
	public override void AttackTiming ()
	{
		if(mSelectEnemy != null)
		{
			if(!mIsSkill)
			{
				HeroNormalAttack();
			}
			else
			{
				//안젤보스 스킬
				string angelBoss = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
				
				if(angelBoss == "Y" && mAbsoluteObj == null)
				{
					HeroNormalAttack();
				}
				else
				{
					// mCurrentAgainAttack is 0 only on the first hit of a sequence. The sound, the
					// map "Skill" trigger and the start effect therefore play once, and are not
					// repeated by the Skill_14/15 follow-up hits.
					if(mCurrentAgainAttack == 0)
					{
						csBGMManager.PlayEffect("Sound_1_01_skill_activate");
						mMainController.mEnemyCreateController.mMapAnim.SetTrigger("Skill");
						GameObject safeStartEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart",string.Empty);
						safeStartEffect.transform.position = transform.position;
					}
					
					bool tCriState = false;
					
					// The crit chance is mCri plus the positive bonuses, plus Skill_83's SkillPer
					// in this path only, capped at 90. A crit adds base mAttack times (0.5 plus
					// its bonuses), truncated. With mAttack 100 and a bonus of 0.2 that gives 100
					// × 0.7 = 70.
					float criRand = Random.Range(0f,100f);
					
					int tDamage = mAttack;
					
					float cri = 0.5f;
					
					float allp = mCri;
					
					if(mAllCriAdd > 0)
					{
						allp += mAllCriAdd;
					}

					if(mAllCriAddSkill > 0)
					{
						allp += mAllCriAddSkill;
					}
					
					if(mSkill83SkillCri)
					{
						int probability = int.Parse (csGameInfoController.GetInstance().GetItemXmlInfo("Skill","Skill_83","SkillPer"));
						
						allp += probability;
					}
					
					if(allp > 90)
					{
						allp = 90;
					}
					
					int tCriDamage = 0;
					
					if(criRand < allp)
					{
						//치명타 
						if(mAllCriValueAdd > 0)
						{
							cri += mAllCriValueAdd;
						}
						
						if(mSkill_50_CriAtkAdd > 0)
						{
							cri += mSkill_50_CriAtkAdd;
						}
						
						tCriState = true;
						
						tCriDamage = (int)(tDamage * cri);
					}
					
					// The crit amount comes from raw mAttack, while the main damage is the boosted
					// value, so boosts do not scale crits. A base of 100 boosted to 130, plus a
					// crit of 70, gives 200.
					tDamage = AttackDamageSetting(mAttack);
					tDamage += tCriDamage;
					
					// This rolls a separate flat bonus each time and passes it on to the skill
					// calls unchanged.
					int tAddDamage = AddDamage();
					
					// The flag is cleared before dispatch, so the next AttackTiming is a normal
					// attack unless HeroAttack re-arms it, or AttackEnd re-arms it for
					// Skill_14/15.
					mIsSkill = false;
					
					if(mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3")
					{
						//힐러 
						
						List<GameObject> tHeroCourrentList = mMainController.mEnemyCreateController.mHeroObj;
						
						// The search finds the hero with the lowest current/max HP fraction. It
						// starts from index 0, and ties keep the earlier index. Fractions 0.8, 0.5
						// and 0.5 select index 1.
						int tLowHpHero = 0;
						
						for(int i=1;i<tHeroCourrentList.Count; i++)
						{
							int tHeroMaxHp = tHeroCourrentList[i].GetComponent<csHeroBase>().mMaxHp;
							int tHeroCurrentHp = tHeroCourrentList[i].GetComponent<csHeroBase>().mCurrHp;
							
							int tLowHeroMaxHp = tHeroCourrentList[tLowHpHero].GetComponent<csHeroBase>().mMaxHp;
							int tLowHeroCurrentHp = tHeroCourrentList[tLowHpHero].GetComponent<csHeroBase>().mCurrHp;
							
							float tCurrHpPer = (float)tHeroCurrentHp / (float)tHeroMaxHp;
							
							float tLowHpPer = (float)tLowHeroCurrentHp / (float)tLowHeroMaxHp;
							
							
							if(tCurrHpPer < tLowHpPer)
							{
								tLowHpHero = i;
								
							}
						}
						
						// Heals reuse tDamage as the heal amount. Skill_1 to Skill_3 pass null as
						// the last argument, while Skill_4 and Skill_57 pass this hero.
						mMainController.mSkillController.ActionSkillHeal(mSkillKey,tHeroCourrentList[tLowHpHero],tDamage,mHealerHealAdd,null);
						
						
					}
					else if(mSkillKey == "Skill_4")
					{
						//성직자 
						
						List<GameObject> tHeroCourrentList = mMainController.mEnemyCreateController.mHeroObj;
						
						int tLowHpHero = 0;
						
						for(int i=1;i<tHeroCourrentList.Count; i++)
						{
							int tHeroMaxHp = tHeroCourrentList[i].GetComponent<csHeroBase>().mMaxHp;
							int tHeroCurrentHp = tHeroCourrentList[i].GetComponent<csHeroBase>().mCurrHp;
							
							int tLowHeroMaxHp = tHeroCourrentList[tLowHpHero].GetComponent<csHeroBase>().mMaxHp;
							int tLowHeroCurrentHp = tHeroCourrentList[tLowHpHero].GetComponent<csHeroBase>().mCurrHp;
							
							float tCurrHpPer = (float)tHeroCurrentHp / (float)tHeroMaxHp;
							
							float tLowHpPer = (float)tLowHeroCurrentHp / (float)tLowHeroMaxHp;
							
							
							if(tCurrHpPer < tLowHpPer)
							{
								tLowHpHero = i;
							}
						}
						
						mMainController.mSkillController.ActionSkillHeal(mSkillKey,tHeroCourrentList[tLowHpHero],tDamage,mHealerHealAdd,this);
						
					}
					else if(mSkillKey == "Skill_37")
					{
						//교황 
						mMainController.mSkillController.ActionSkillHeal(mSkillKey,null,tDamage,mHealerHealAdd,null);
					}
					else if(mSkillKey == "Skill_14" || mSkillKey == "Skill_15")
					{
						//전검
						mMainController.mSkillController.ActionSkillArrow(mSkillKey,mSelectEnemy,tDamage,gameObject,tCriState,mCurrentDir,tAddDamage,0);
						
						// Only Skill_14/15 advance the hit counter; AttackEnd compares it with
						// mMaxAgainAttack to decide whether to swing again.
						mCurrentAgainAttack++;
					}
					else if(mSkillKey == "Skill_16" || mSkillKey == "Skill_17")
					{
						//궁수
						mMainController.mSkillController.ActionSkillArrow(mSkillKey,mSelectEnemy,tDamage,gameObject,tCriState,mCurrentDir,tAddDamage,0);
					}
					else if(mSkillKey == "Skill_18" || mSkillKey == "Skill_19")
					{
						//크로스보우, 스나 ,
						mMainController.mSkillController.ActionSkillArrow(mSkillKey,mSelectEnemy,tDamage,gameObject,tCriState,true,tAddDamage,0);
					}
					else if(mSkillKey == "Skill_20")
					{
						//매지션 
						mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
						// Skill_20, Skill_24 and Skill_52 pass the selected enemy to the magic
						// call. The dark-mage keys below pass null.
						mMainController.mSkillController.ActionSkillMagic(mSkillKey,tDamage,gameObject,mSelectEnemy,tCriState,mCurrentDir,tAddDamage,0);
					}
					else if(mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23")
					{
						//다크매지션
						
						//일단 매지션 EFF 재사용 
						
						if(mSkillKey == "Skill_23")
						{
							// Only Skill_23 passes mDarkThunderAdd as the extra value; Skill_21
							// and Skill_22 pass 0.
							mMainController.mSkillController.ActionSkillMagic(mSkillKey,tDamage,gameObject,null,tCriState,true,tAddDamage,mDarkThunderAdd);
						}
						else
						{
							mMainController.mSkillController.ActionSkillMagic(mSkillKey,tDamage,gameObject,null,tCriState,true,tAddDamage,0);
						}
					}
					else if( mSkillKey == "Skill_24")
					{
						//위저드 
						mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
						// The wizard skill adds mMeteorAdd and always passes true as the
						// direction, whatever mCurrentDir is.
						mMainController.mSkillController.ActionSkillMagic(mSkillKey,tDamage,gameObject,mSelectEnemy,tCriState,true,tAddDamage,mMeteorAdd);
					}
					else if(mSkillKey == "Skill_32")
					{
						//닌자
						
						mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
						// The hell-boom call takes no enemy or direction; it is given only the
						// damage, the crit flag, this hero and mHellBoomAdd.
						mMainController.mSkillController.ActionSkillHellBoom(mSkillKey,tDamage,tCriState,gameObject,tAddDamage,mHellBoomAdd);
					}
					else if(mSkillKey == "Skill_33")
					{
						//용사 
						
						mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
						// The shield is applied to the whole hero list rather than to a single
						// target.
						mMainController.mSkillController.ActionShield(mSkillKey,mMainController.mEnemyCreateController.mHeroObj,null);
					}
					else if(mSkillKey == "Skill_52")
					{
						//짐프 
						mMainController.mSkillController.ActionSkillMagic(mSkillKey,tDamage,gameObject,mSelectEnemy,tCriState,true,tAddDamage,0);
					}
					else if(mSkillKey == "Skill_57")
					{
						//해브
						List<GameObject> tHeroCourrentList = mMainController.mEnemyCreateController.mHeroObj;
						
						int tLowHpHero = 0;
						
						for(int i=1;i<tHeroCourrentList.Count; i++)
						{
							int tHeroMaxHp = tHeroCourrentList[i].GetComponent<csHeroBase>().mMaxHp;
							int tHeroCurrentHp = tHeroCourrentList[i].GetComponent<csHeroBase>().mCurrHp;
							
							int tLowHeroMaxHp = tHeroCourrentList[tLowHpHero].GetComponent<csHeroBase>().mMaxHp;
							int tLowHeroCurrentHp = tHeroCourrentList[tLowHpHero].GetComponent<csHeroBase>().mCurrHp;
							
							float tCurrHpPer = (float)tHeroCurrentHp / (float)tHeroMaxHp;
							
							float tLowHpPer = (float)tLowHeroCurrentHp / (float)tLowHeroMaxHp;
							
							
							if(tCurrHpPer < tLowHpPer)
							{
								tLowHpHero = i;
							}
						}
						mMainController.mSkillController.ActionSkillHeal(mSkillKey,tHeroCourrentList[tLowHpHero],tDamage,mHealerHealAdd,this);
						
						
					}
					else if(mSkillKey == "Skill_49")
					{
						//레인저 
						mMainController.mSkillController.ActionSkillArrow(mSkillKey,mSelectEnemy,tDamage,gameObject,tCriState,mCurrentDir,tAddDamage,0);
					}
					else if(mSkillKey == "Skill_66")
					{
						//사무라이 
						mMainController.mSkillController.ActionSkillArrow(mSkillKey,mSelectEnemy,tDamage,gameObject,tCriState,mCurrentDir,tAddDamage,mHellBoomAdd);
					}
					else if(mSkillKey == "Skill_71")
					{
						//프리스트
						mMainController.mSkillController.HealResist(tDamage,gameObject);
					}
				}	
			}
		}
		else
		{
			
			//안젤보스 스킬
			string angelBoss = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
			
			// With no target, a normal attack still runs here. For Hero_69 it only plays a sound,
			// and Hero_84 spawns nothing. Other heroes fire a projectile toward the edge of their
			// facing side.
			if(angelBoss == "Y" && mAbsoluteObj == null)
			{
				HeroNormalAttack();
			}
			else
			{
				// Without a target, an armed skill still fires, with these differences: no
				// activation sound and no Skill_83 crit bonus. Keys not listed in this branch,
				// such as Skill_16 to Skill_20 or Skill_24, only have mIsSkill cleared and do
				// nothing.
				if(mIsSkill)
				{		
					if(mCurrentAgainAttack == 0)
					{
						mMainController.mEnemyCreateController.mMapAnim.SetTrigger("Skill");
						GameObject safeStartEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart",string.Empty);
						safeStartEffect.transform.position = transform.position;
					}
					
					bool tCriState = false;
					
					float criRand = Random.Range(0f,100f);
					
					int tDamage = mAttack;
					
					float cri = 0.5f;
					
					float allp = mCri;
					
					if(mAllCriAdd > 0)
					{
						allp += mAllCriAdd;
					}

					if(mAllCriAddSkill > 0)
					{
						allp += mAllCriAddSkill;
					}
					
					// The crit chance is capped at 90 here too, so at least one roll in ten is
					// never a crit.
					if(allp > 90)
					{
						allp = 90;
					}
					
					int tCriDamage = 0;
					
					if(criRand < allp)
					{
						//치명타 
						if(mAllCriValueAdd > 0)
						{
							cri += mAllCriValueAdd;
						}
						
						if(mSkill_50_CriAtkAdd > 0)
						{
							cri += mSkill_50_CriAtkAdd;
						}
						
						tCriState = true;
						
						tCriDamage = (int)(tDamage * cri);
					}
					
					tDamage = AttackDamageSetting(mAttack);
					tDamage += tCriDamage;
					
					int tAddDamage = AddDamage();
					
					mIsSkill = false;
					
					if(mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3")
					{
						//힐러 
						
						List<GameObject> tHeroCourrentList = mMainController.mEnemyCreateController.mHeroObj;
						
						int tLowHpHero = 0;
						
						for(int i=1;i<tHeroCourrentList.Count; i++)
						{
							int tHeroMaxHp = tHeroCourrentList[i].GetComponent<csHeroBase>().mMaxHp;
							int tHeroCurrentHp = tHeroCourrentList[i].GetComponent<csHeroBase>().mCurrHp;
							
							int tLowHeroMaxHp = tHeroCourrentList[tLowHpHero].GetComponent<csHeroBase>().mMaxHp;
							int tLowHeroCurrentHp = tHeroCourrentList[tLowHpHero].GetComponent<csHeroBase>().mCurrHp;
							
							float tCurrHpPer = (float)tHeroCurrentHp / (float)tHeroMaxHp;
							
							float tLowHpPer = (float)tLowHeroCurrentHp / (float)tLowHeroMaxHp;
							
							
							if(tCurrHpPer < tLowHpPer)
							{
								tLowHpHero = i;
								
							}
						}
						
						mMainController.mSkillController.ActionSkillHeal(mSkillKey,tHeroCourrentList[tLowHpHero],tDamage,mHealerHealAdd,null);
						
						
					}
					else if(mSkillKey == "Skill_4")
					{
						//성직자 
						
						List<GameObject> tHeroCourrentList = mMainController.mEnemyCreateController.mHeroObj;
						
						int tLowHpHero = 0;
						
						for(int i=1;i<tHeroCourrentList.Count; i++)
						{
							int tHeroMaxHp = tHeroCourrentList[i].GetComponent<csHeroBase>().mMaxHp;
							int tHeroCurrentHp = tHeroCourrentList[i].GetComponent<csHeroBase>().mCurrHp;
							
							int tLowHeroMaxHp = tHeroCourrentList[tLowHpHero].GetComponent<csHeroBase>().mMaxHp;
							int tLowHeroCurrentHp = tHeroCourrentList[tLowHpHero].GetComponent<csHeroBase>().mCurrHp;
							
							float tCurrHpPer = (float)tHeroCurrentHp / (float)tHeroMaxHp;
							
							float tLowHpPer = (float)tLowHeroCurrentHp / (float)tLowHeroMaxHp;
							
							
							if(tCurrHpPer < tLowHpPer)
							{
								tLowHpHero = i;
							}
						}
						
						mMainController.mSkillController.ActionSkillHeal(mSkillKey,tHeroCourrentList[tLowHpHero],tDamage,mHealerHealAdd,this);
						
					}
					else if(mSkillKey == "Skill_37")
					{
						//교황 
						mMainController.mSkillController.ActionSkillHeal(mSkillKey,null,tDamage,mHealerHealAdd,null);
					}
					else if(mSkillKey == "Skill_14" || mSkillKey == "Skill_15")
					{
						//전검
						mMainController.mSkillController.ActionSkillArrow(mSkillKey,mSelectEnemy,tDamage,gameObject,tCriState,mCurrentDir,tAddDamage,0);
						
						mCurrentAgainAttack++;
					}
					else if(mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23")
					{
						//다크매지션
						
						//일단 매지션 EFF 재사용 
						
						if(mSkillKey == "Skill_23")
						{
							mMainController.mSkillController.ActionSkillMagic(mSkillKey,tDamage,gameObject,null,tCriState,true,tAddDamage,mDarkThunderAdd);
						}
						else
						{
							mMainController.mSkillController.ActionSkillMagic(mSkillKey,tDamage,gameObject,null,tCriState,true,tAddDamage,0);
						}
					}
					else if(mSkillKey == "Skill_32")
					{
						//닌자
						
						mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
						mMainController.mSkillController.ActionSkillHellBoom(mSkillKey,tDamage,tCriState,gameObject,tAddDamage,mHellBoomAdd);
					}
					else if(mSkillKey == "Skill_33")
					{
						//용사 
						
						mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
						mMainController.mSkillController.ActionShield(mSkillKey,mMainController.mEnemyCreateController.mHeroObj,null);
					}
					else if(mSkillKey == "Skill_52")
					{
						//짐프 
						mMainController.mSkillController.ActionSkillMagic(mSkillKey,tDamage,gameObject,mSelectEnemy,tCriState,true,tAddDamage,0);
					}
					else if(mSkillKey == "Skill_57")
					{
						//해브
						List<GameObject> tHeroCourrentList = mMainController.mEnemyCreateController.mHeroObj;
						
						int tLowHpHero = 0;
						
						for(int i=1;i<tHeroCourrentList.Count; i++)
						{
							int tHeroMaxHp = tHeroCourrentList[i].GetComponent<csHeroBase>().mMaxHp;
							int tHeroCurrentHp = tHeroCourrentList[i].GetComponent<csHeroBase>().mCurrHp;
							
							int tLowHeroMaxHp = tHeroCourrentList[tLowHpHero].GetComponent<csHeroBase>().mMaxHp;
							int tLowHeroCurrentHp = tHeroCourrentList[tLowHpHero].GetComponent<csHeroBase>().mCurrHp;
							
							float tCurrHpPer = (float)tHeroCurrentHp / (float)tHeroMaxHp;
							
							float tLowHpPer = (float)tLowHeroCurrentHp / (float)tLowHeroMaxHp;
							
							
							if(tCurrHpPer < tLowHpPer)
							{
								tLowHpHero = i;
							}
						}
						mMainController.mSkillController.ActionSkillHeal(mSkillKey,tHeroCourrentList[tLowHpHero],tDamage,mHealerHealAdd,this);
						
						
					}
					else if(mSkillKey == "Skill_49")
					{
						//레인저 
						mMainController.mSkillController.ActionSkillArrow(mSkillKey,mSelectEnemy,tDamage,gameObject,tCriState,mCurrentDir,tAddDamage,0);
					}
					else if(mSkillKey == "Skill_66")
					{
						//사무라이 
						mMainController.mSkillController.ActionSkillArrow(mSkillKey,mSelectEnemy,tDamage,gameObject,tCriState,mCurrentDir,tAddDamage,mHellBoomAdd);
					}
					else if(mSkillKey == "Skill_71")
					{
						//프리스트
						mMainController.mSkillController.HealResist(tDamage,gameObject);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// The attack is chosen by mHeroKey. Hero_69 damages enemies directly, optionally with splash.
	/// Hero_84 spawns a root effect that carries the computed damage. Every other hero spawns a
	/// projectile that receives raw mAttack and mCri, so the projectile's own controller works out
	/// its damage.
	/// </summary>
	void HeroNormalAttack()
	{
		if(mHeroKey == "Hero_69")
		{
			//잔상공격 
			bool criState = false;
			
			// The crit works as in the skill path, without the Skill_83 bonus, and the total
			// chance is capped at 90.
			float criRand = Random.Range(0f,100f);
			
			int tDamage = mAttack;
			
			float cri = 0.5f;
			
			float allp = mCri;
			
			if(mAllCriAdd > 0)
			{
				allp += mAllCriAdd;
			}
			
			if(mAllCriAddSkill > 0)
			{
				allp += mAllCriAddSkill;
			}
			
			if(allp > 90)
			{
				allp = 90;
			}
			
			int tCriDamage = 0;
			
			if(criRand < allp)
			{
				//치명타 
				if(mAllCriValueAdd > 0)
				{
					cri += mAllCriValueAdd;
				}

				if(mSkill_50_CriAtkAdd > 0)
				{
					cri += mSkill_50_CriAtkAdd;
				}
				
				criState = true;
				
				tCriDamage = (int)(tDamage * cri);
			}
			
			tDamage = AttackDamageSetting(mAttack);
			tDamage += tCriDamage;
			
			int tAddDamage = AddDamage();
			
			// The sound plays before the target check, so it is heard even when there is nothing
			// to hit.
			csBGMManager.PlayEffect("Sound_2_03_attack_magic");
			
			// AttackTiming can call this method with no selected enemy, and then there is nothing
			// to hit.
			if(mSelectEnemy == null)
			{
				return;
			}
			csEnemyBase tDamEnemy = mSelectEnemy.GetComponent<csEnemyBase>();
			if(criState)
			{
				GameObject attackEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectCri",string.Empty);
				attackEffect.transform.position = transform.position;
				
				mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
			}
			
			
			//스플레쉬 
			if(mMagicSplashDamage)
			{
				// A copy of the container is iterated, so the loop works on a snapshot even if
				// SubHp changes the live list. Every enemy within 0.3 of the target is hit, the
				// target itself included, since its distance is 0.
				List<GameObject> tCourrentArray = new List<GameObject>(mMainController.mEnemyCreateController.mEnemyContainer);
				for(int i=0;i<tCourrentArray.Count;i++)
				{
					if(tCourrentArray[i] != null)
					{
						if(mSelectEnemy != null)
						{
							float dist = Vector2.Distance(mSelectEnemy.transform.position,tCourrentArray[i].transform.position);
						
							if(dist <= 0.3f)
							{
								csEnemyBase enemy = tCourrentArray[i].GetComponent<csEnemyBase>();
								enemy.SubHp(tDamage,criState,gameObject,false,false,0,false,tAddDamage,mEnemyResistDown);
							}
						}
					}
				}
				
				
			}
			else
			{
				// Without splash, only the selected enemy loses HP.
				tDamEnemy.SubHp(tDamage,criState,gameObject,false,false,0,false,tAddDamage,mEnemyResistDown);
			}
			
			if(mSelectEnemy != null)
			{
				GameObject attackBaseEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectBase",string.Empty);
				attackBaseEffect.transform.position = mSelectEnemy.transform.position;
			}
		}
		else if(mHeroKey == "Hero_84")
		{
			//해랭이 

			bool criState = false;
			
			float criRand = Random.Range(0f,100f);
			
			int tDamage = mAttack;
			
			float cri = 0.5f;
			
			float allp = mCri;
			
			if(mAllCriAdd > 0)
			{
				allp += mAllCriAdd;
			}
			
			if(mAllCriAddSkill > 0)
			{
				allp += mAllCriAddSkill;
			}
			
			if(allp > 90)
			{
				allp = 90;
			}
			
			int tCriDamage = 0;
			
			if(criRand < allp)
			{
				//치명타 
				if(mAllCriValueAdd > 0)
				{
					cri += mAllCriValueAdd;
				}
				
				if(mSkill_50_CriAtkAdd > 0)
				{
					cri += mSkill_50_CriAtkAdd;
				}
				
				criState = true;
				
				tCriDamage = (int)(tDamage * cri);
			}
			
			tDamage = AttackDamageSetting(mAttack);
			tDamage += tCriDamage;
			
			int tAddDamage = AddDamage();
			
			csBGMManager.PlayEffect("Sound_2_03_attack_magic");
			
			if(mSelectEnemy != null)
			{
				GameObject attackBaseEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Hellen_Root",string.Empty);
				attackBaseEffect.transform.position = mSelectEnemy.transform.position;
				
				// The root effect receives the damage, bonus, crit flag, this hero and the target,
				// and applies the hit itself.
				attackBaseEffect.GetComponent<csRootController>().Setting(tDamage,tAddDamage,criState,gameObject,mSelectEnemy);
			}
		}
		else
		{
			GameObject tArrowBase = null;
			bool tPassState = false;

			bool tSilenceState = false;
			
			// mAttackType picks the prefab: "Long" spawns an arrow, "Magic" a magic effect, and
			// "Bullet" a bullet. Hero_67, Hero_71 and Hero_85 get their own prefabs.
			if(mAttackType == "Long")
			{
				if(mHeroKey == "Hero_67")
				{
					tArrowBase = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/Saint_ArrowBase",string.Empty);
				}
				else
				{
					tArrowBase = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/ArrowBase",string.Empty);
				}

				// mArrowPassAdd is a percentage: 25 makes the float roll of 0 to 100 succeed about
				// a quarter of the time, and a success lets the arrow pass through.
				if(mArrowPassAdd > 0)
				{
					float rand = Random.Range(0f,100f);

					if(rand <= mArrowPassAdd)
					{
						tPassState = true;
					}
				}
			}
			else if(mAttackType == "Magic")
			{
				if(mHeroKey == "Hero_71")
				{
					tArrowBase = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/WaterMagicEffect",string.Empty);
				}
				else if(mHeroKey == "Hero_85")
				{
					tArrowBase = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/FireMagicEffect",string.Empty);
				}
				else
				{
					tArrowBase = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultMagicEffect",string.Empty);
				}
			}
			else if(mAttackType == "Bullet")
			{
				tArrowBase = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/BulletBase",string.Empty);
				
				// Bullets get a fixed speed of 1.5, set on the projectile's controller.
				tArrowBase.GetComponent<csArrowController>().mSpeed = 1.5f;

				// When the silence roll is armed and the comparison with mSilence passes, this
				// bullet carries silence. Rolling stays disabled until RefreshSilenceState runs
				// after mSilenceRefreshTiem.
				if (mSilenceState) 
				{
					float rand = Random.Range(0f,100f);
					
					if(mSilence <= rand)
					{
						tSilenceState = true;
						mSilenceState = false;
						
						Invoke("RefreshSilenceState",mSilenceRefreshTiem);
					}
				}
			}
			
			// Skill_79 in either slot turns on mDamageUp on the projectile.
			if(mSkillKey_1 == "Skill_79" || mSkillKey_2 == "Skill_79")
			{
				//서폿이 버프 
				tArrowBase.GetComponent<csArrowController>().mDamageUp = true;
			}
			
			// The projectile gets the unboosted mAttack and mCri; none of AttackDamageSetting's
			// bonuses are applied on this path.
			tArrowBase.GetComponent<csArrowController>().mHeroController = this;
			tArrowBase.GetComponent<csArrowController>().mAttack = mAttack;
			tArrowBase.GetComponent<csArrowController>().mHeroObj = gameObject;
			tArrowBase.GetComponent<csArrowController>().mCri = mCri;
			
			tArrowBase.GetComponent<csArrowController>().mCamAnim = mMainCam.gameObject.GetComponent<Animator>();
			tArrowBase.GetComponent<csArrowController>().mType = mAttackType;
			
			tArrowBase.GetComponent<csArrowController>().mSilence = tSilenceState;
			
			// The projectile spawns 0.15 ahead of the hero at y = 0 and flies toward x = 1.6 or x
			// = -1.6, depending on mCurrentDir.
			if(mCurrentDir)
			{
				tArrowBase.transform.rotation = Quaternion.Euler(0,0,0);
				tArrowBase.transform.position = new Vector3(transform.position.x+0.15f,0,0);
				
				tArrowBase.GetComponent<csArrowController>().mTargetPos = new Vector3 (1.6f,0,0);
				
			}
			else
			{
				tArrowBase.transform.rotation = Quaternion.Euler(0,180,0);
				tArrowBase.transform.position = new Vector3(transform.position.x-0.15f,0,0);
				
				tArrowBase.GetComponent<csArrowController>().mTargetPos = new Vector3 (-1.6f,0,0);
			}

			// mIsPlay is set after every field is filled in, so the projectile starts with its
			// full setup.
			tArrowBase.GetComponent<csArrowController>().mIsPlay = true;
			tArrowBase.GetComponent<csArrowController>().mIsPass = tPassState;
		}
	}
	
	/// <summary>
	/// The flat Skill_84 bonus is added first and becomes the new base. Each percentage bonus is
	/// then that base times its factor, rounded up and added separately. The pet adds 15% of the
	/// running total, truncated. Base 100 with Skill_84 20 gives 120; +10% adds 12 and +5% adds 6,
	/// for 138; the pet adds 20, for 158.
	/// </summary>
	int AttackDamageSetting(int _att)
	{
		int returnInt = _att;
		
		if(mSkill84AttackUpValue > 0)
		{
			returnInt = _att + mSkill84AttackUpValue;
			_att = returnInt;
		}
		
		if(mSkill_51_AtkAdd > 0 && mMoneyState)
		{
			float tAddAtk = mSkill_51_AtkAdd;

			// mAngelSkillOffValue adds to this factor, and to the general one below, only while
			// mAngelSkillOff is true.
			if(mAngelSkillOff)
			{
				tAddAtk += mAngelSkillOffValue;
			}

			float tFloatAtt = (float)_att * tAddAtk;
			
			tFloatAtt = Mathf.Ceil(tFloatAtt);
			
			returnInt += (int)tFloatAtt;
		}
		
		// This branch is also entered when only mAngelSkillOffValue is positive. With
		// mAngelSkillOff false and mAllAttAdd 0, the factor is 0 and nothing is added.
		if(mAllAttAdd > 0 || mAngelSkillOffValue > 0)
		{
			float tAddAtk = mAllAttAdd;

			if(mAngelSkillOff)
			{
				tAddAtk += mAngelSkillOffValue;
			}

			float tFloatAtt = (float)_att * tAddAtk;
			
			tFloatAtt = Mathf.Ceil(tFloatAtt);
			
			returnInt += (int)tFloatAtt;
		}
		
		//힐러의 우정
		if(mFriendAttAdd > 0)
		{
			float tFloatAtt = (float)_att * mFriendAttAdd;
			
			tFloatAtt = Mathf.Ceil(tFloatAtt);
			
			returnInt += (int)tFloatAtt;
		}

		//9 반지
		if(mDamageUpSkill > 0)
		{
			float tFloatAtt = (float)_att * mDamageUpSkill;
			
			tFloatAtt = Mathf.Ceil(tFloatAtt);
			
			returnInt += (int)tFloatAtt;
		}
		
		
		if(mMoneyState && mAllGoldMaxAttAdd > 0)
		{
			float tFloatAtt = (float)_att * mAllGoldMaxAttAdd;
			
			tFloatAtt = Mathf.Ceil(tFloatAtt);
			
			returnInt += (int)tFloatAtt;
		}
		
		
		if(mDamageUp > 0)
		{
			float tFloatAtt =  (float)_att * mDamageUp;
			
			tFloatAtt = Mathf.Ceil(tFloatAtt);
			
			returnInt += (int)tFloatAtt;
		}

		if(mSkill72AttAdd > 0)
		{
			float tFloatAtt = (float)_att * mSkill72AttAdd;
			
			tFloatAtt = Mathf.Ceil(tFloatAtt);
			
			returnInt += (int)tFloatAtt;
		}
		
		
		// The bonus needs HP exactly at maximum; one point of missing HP removes it.
		if(mMaxHp == mCurrHp && mHpMaxAtkAdd > 0)
		{
			float tFloatAtt = (float)_att * mHpMaxAtkAdd;
			
			tFloatAtt = Mathf.Ceil(tFloatAtt);
			
			returnInt += (int)tFloatAtt;
		}
		
		//보스 
		if(mSelectEnemy != null)
		{
			csEnemyBase tEnemy = mSelectEnemy.GetComponent<csEnemyBase>();
			
			// The boss bonus applies to both bosses and middle bosses, and only when a target is
			// selected.
			if(tEnemy.mIsBoss || tEnemy.mIsMiddleBoss)
			{
				if(mAllBossAttAdd > 0)
				{
					float tFloatAtt = (float)_att * mAllBossAttAdd;
					
					tFloatAtt = Mathf.Ceil(tFloatAtt);
					
					returnInt += (int)tFloatAtt;
				}
			}	
		}
		
		string petEquipState = csPlayerSecure.GetInstance().GetString("Pet_2_EquipState");
		
		if(petEquipState == "Y")
		{
			// The pet's 15% is the only bonus taken from the accumulated total rather than from
			// the base.
			returnInt += (int)((float)returnInt * 0.15);
		}
		
		return returnInt;
	}
	
	/// <summary>
	/// AttackEnd normally schedules the next cycle after mAttackSpeed: SettingAttack if the target
	/// lives, otherwise AttackEndFindTarget. The IsInvoking guards stop duplicate timers from
	/// stacking. With mIsAgainAttack set and Skill_14 or Skill_15, it swings again until
	/// mMaxAgainAttack hits are reached. With mIsAgainAttack set and any other key, nothing is
	/// scheduled.
	/// </summary>
	public override void AttackEnd ()
	{
		if(!mIsAgainAttack)
		{
			if(mSelectEnemy != null)
			{
				if(!mSelectEnemy.GetComponent<csEnemyBase>().mDieState)
				{
					if(!IsInvoking("SettingAttack"))
					{
						Invoke("SettingAttack",mAttackSpeed);
					}
				}
				else
				{
					if(!IsInvoking("AttackEndFindTarget"))
					{
						Invoke("AttackEndFindTarget",mAttackSpeed);
					}
				}
			}
			else
			{
				if(!IsInvoking("AttackEndFindTarget"))
				{
					Invoke("AttackEndFindTarget",mAttackSpeed);
				}
			}
		}
		else
		{
			if(mSkillKey == "Skill_14" || mSkillKey == "Skill_15")
			{
				if(mCurrentAgainAttack < mMaxAgainAttack)
				{
					csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");
				
					// Re-arming mIsSkill makes the next AttackTiming cast the skill again. The
					// counter is non-zero by now, so the opening effects are skipped.
					mIsSkill = true;
					
					mAnimation.PlayAttack();
				}
				else
				{
					mIsAgainAttack = false; 
					
					if(!mSpeedUpState)
					{
						// This undoes the fourfold speed set in HeroAttack, going back to 2 when
						// mSpeedUpState is on.
						mAnimation.mAnimator.speed = 1;
					}
					else
					{
						mAnimation.mAnimator.speed = 2;
					}
					
					// The counter is reset so the next skill sequence plays its opening effects
					// again.
					mCurrentAgainAttack = 0;
					
					if(mSelectEnemy != null)
					{
						if(!mSelectEnemy.GetComponent<csEnemyBase>().mDieState)
						{
							if(!IsInvoking("SettingAttack"))
							{
								Invoke("SettingAttack",mAttackSpeed);
							}
						}
						else
						{
							if(!IsInvoking("AttackEndFindTarget"))
							{
								Invoke("AttackEndFindTarget",mAttackSpeed);
							}
						}
					}
					else
					{
						if(!IsInvoking("AttackEndFindTarget"))
						{
							Invoke("AttackEndFindTarget",mAttackSpeed);
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// mIsAttack is cleared first so that FindTarget, later trigger contacts and SettingAttack all
	/// treat the hero as free.
	/// </summary>
	void AttackEndFindTarget()
	{
		mIsAttack = false;
		FindTarget();
	}
	
	
	/// <summary>
	/// AddDamage returns a bonus only on a successful roll. The amount starts at 5, grows with the
	/// Item_03 level, and is then raised by an Item_2_02 percentage. The chance is 6 in 100 (rolls
	/// 0 to 5), or higher with Item_12. For Item_03 level 2 with Value 3 and Value_Add 2: 5 + 5 =
	/// 10. Item_2_02 at Value 20 gives 20%, which adds 2, for a result of 12.
	/// </summary>
	int AddDamage()
	{
		int tReturn = 0;
		
		string tHeroWisdomLevel = csCashItemInfoManager.GetInstance().GetItemCount("Item_12_Level");
		
		string tSilverLevel = csCashItemInfoManager.GetInstance().GetItemCount("Item_03_Level");
		
		
		int tSilverPer = 5;
		
		// Levels are read as strings, and "0" skips parsing. A level L adds Value + Value_Add × (L
		// − 1), so level 1 adds just Value.
		if(tSilverLevel != "0")
		{
			int tInt = int.Parse(tSilverLevel);
		
			int tCurrent = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem","Item_03","Value"));
			
			
			int tPlus = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem","Item_03","Value_Add"));
			
			tCurrent = tCurrent + (tPlus * (tInt - 1));
			
			tSilverPer = tSilverPer + tCurrent;
		}
		
		int tGoldDropPer = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_2_02_Level"));
		
		if(tGoldDropPer > 0)
		{
			//기본 %
			int tCurrent = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2","Item_2_02","Value"));

			//중복당 추가
			int tPlus = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2","Item_2_02","Value_Add"));

			if(tGoldDropPer > 1)
			{
				tCurrent = tCurrent + ((tGoldDropPer - 1) * tPlus);
			}

			float pValue = (float)tCurrent * 0.01f;
			// The fraction is rounded up to whole hundredths before it is used; the added amount
			// is then rounded up as well.
			pValue = Mathf.Ceil (pValue / 0.01f) * 0.01f;

			float tDamageFloat = (float)tSilverPer;

			tDamageFloat = tDamageFloat * pValue;

			tSilverPer += (int)Mathf.Ceil(tDamageFloat);

		}
		
		
		
		if(tHeroWisdomLevel != "0")
		{	
			int tInt = int.Parse(tHeroWisdomLevel);
			
			int tCurrent = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem","Item_12","Value"));
			
			int tPlus = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem","Item_12","Value_Add"));
			
			// With Item_12, the threshold is Value + Value_Add × (L − 1) + 5, and a roll of 0 to
			// 99 succeeds when it is at or below the threshold. A threshold of 15 succeeds on 16
			// of the 100 values.
			tCurrent = tCurrent + tPlus * (tInt - 1);
			
			int tRand = Random.Range(0,100);
			
			tCurrent += 5;
			
			if(tRand <= tCurrent)
			{
				tReturn = tSilverPer;
			}
		}
		else
		{
			int tRand = Random.Range(0,100);

			if(tRand <= 5)
			{
				tReturn = tSilverPer;
			}
		}
		
		// This multiplies rather than adds. A bonus of 12 with a factor of 1.5 becomes 18, and a
		// factor below 1 shrinks it.
		if(tReturn > 0 && mAttackPlusAdd > 0)
		{
			tReturn = (int)((float)tReturn * mAttackPlusAdd);
		}
		
		return tReturn;
	}
	
	/// <summary>
	/// SettingAttack is called by the timer from AttackEnd. While attacking a live target, it faces
	/// the target again and calls HeroAttack, which re-checks range. In every other case it frees
	/// the hero and searches for a target.
	/// </summary>
	public override void SettingAttack ()
	{
		if(mIsAttack)
		{
			if(mSelectEnemy != null)
			{											
				if(!mSelectEnemy.GetComponent<csEnemyBase>().mDieState)
				{	
					// The hero faces right only when the enemy's x is strictly greater, the same
					// rule as in OnTriggerEnter2D.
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
	
	/// <summary>
	/// These three overrides only call csHeroBase; Update, the trigger handler and the attack
	/// methods reach the shared movement and search logic through them.
	/// </summary>
	public override void MoveToTartget ()
	{
		base.MoveToTartget ();
	}
	
	public override void MoveToRandom ()
	{
		base.MoveToRandom ();
	}
	
	public override void FindTarget ()
	{
		base.FindTarget ();
	}
	
	/// <summary>
	/// HeroNormalAttack invokes this by name after mSilenceRefreshTiem; it arms the next bullet's
	/// silence roll again.
	/// </summary>
	public void RefreshSilenceState()
	{
		mSilenceState = true;
	}
}
