/*
 * Runs a hero in the wanted mode on Unity: it picks a target, walks to it, swings, and either
 * deals a normal hit or fires a skill. Update runs touch handling and whichever movement flags are
 * set. OnTriggerEnter2D and FindTarget choose mSelectEnemy. HeroAttack faces the target and then
 * either starts a move or rolls for a skill and plays the attack animation. AttackTiming delivers
 * the hit and AttackEnd schedules the next step by Invoke, so everything depends on the shared
 * flags mIsAttack, mMoveState, mRandomMoveState, mIsSkill and mSkill82State being set and cleared
 * in the right order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// All stats, flags and the movement and animation helpers used here are inherited from csHeroBase;
/// this class only overrides the targeting and attack cycle.
/// </summary>
public class csHeroArrowWantedController : csHeroBase
{
    /// <summary>
    /// StartUpdate is called by name after a one second delay, so renaming that inherited method
    /// breaks the call without a compile error.
    /// </summary>
    void Start()
    {
        Invoke("StartUpdate", 1f);
    }

    /// <summary>
    /// Nothing runs until mIsPlay is set, and nothing runs once the hero is dead. The three
    /// movement flags are checked one after another, so if more than one is set, more than one move
    /// method runs in the same frame.
    /// </summary>
    void Update()
    {

        if (mIsPlay && mDie == false)
        {
            HeroThouch();

            if (mMoveState == true)
            {
                MoveToTartget();
            }

            if (mRandomMoveState == true)
            {
                MoveToRandom();
            }

            if (mWhirlwindState == true)
            {
                WhirlwindMove();
            }
        }
    }

    /// <summary>
    /// Reacts to contacts only while the hero is playing, alive and not already attacking, so a
    /// hero in the middle of a swing ignores new enemies and walls.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (mIsPlay && mIsAttack == false && mDie == false)
        {
            if (other.tag == "enemy")
            {
                // When the hero is not walking to a target, the first enemy it touches inside the
                // horizontal band becomes the target, but only if no target is held yet.
                if (mMoveState == false)
                {
                    if (mSelectEnemy == null)
                    {
                        Vector3 enemyPos = other.gameObject.transform.position;

                        // The band is exclusive on both ends, so an enemy at x = 1.71 or beyond is
                        // ignored even though it touched the hero.
                        if (enemyPos.x > -1.71f && enemyPos.x < 1.71f)
                        {
                            mSelectEnemy = other.gameObject;
                            // Both movement flags are cleared before HeroAttack, so HeroAttack is
                            // free to set mMoveState again if the enemy is still out of range.
                            mMoveState = false;
                            mRandomMoveState = false;

                            // An enemy to the right gives true, which faces the hero right with
                            // rotation 0; otherwise the hero is turned 180 degrees around y.
                            if (other.gameObject.transform.position.x > transform.position.x)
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
                    // While walking, only the enemy already selected can end the walk; contacts
                    // with other enemies are ignored.
                    if (mSelectEnemy != null)
                    {
                        Vector3 enemyPos = other.gameObject.transform.position;

                        if (enemyPos.x > -1.71f && enemyPos.x < 1.71f && other.gameObject == mSelectEnemy)
                        {
                            // The check uses the hero's local position against the stored move
                            // target, not against the enemy. Example: with mRange 0.5, local x 0.3
                            // and target x 0.6, the distance is 0.3, so the walk stops and the
                            // attack begins.
                            float currentDis = Vector2.Distance(transform.localPosition, mMoveTargetPos);

                            if (currentDis < mRange)
                            {
                                mMoveState = false;
                                mRandomMoveState = false;
                                // mDirection is reused from the last HeroAttack call rather than
                                // being worked out again from the enemy's side.
                                mIsAttack = true;
                                HeroAttack(mDirection);
                            }
                        }
                    }
                }
            }
            else if (other.tag == "Wall" && mIsAttack == false)
            {
                // A wall drops both the chosen move target and the random move before searching
                // again; FindTarget does nothing while mMoveState is true, so clearing it first is
                // required.
                mMoveState = false;
                mMoveTargetPos = Vector3.zero;
                mRandomMoveState = false;
                mMoveRandomPos = Vector3.zero;
                FindTarget();
            }
        }
    }



    /// <summary>
    /// Turns toward _direction, then takes one of three paths. With no living target it schedules
    /// AttackEndFindTarget. If the target is out of range it starts a move. If it is in range it
    /// may arm a skill and then plays the attack animation.
    /// </summary>
    public override void HeroAttack(bool _direction)
    {
        if (_direction == true)
        {
            // Both direction fields are set; mCurrentDir is later read by HeroNormalAttack and the
            // skill calls to aim projectiles.
            mDirection = true;
            mCurrentDir = true;
            transform.rotation = Quaternion.Euler(0f, 0f, 0f);
        }
        else
        {
            mDirection = false;
            mCurrentDir = false;
            transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        }

        if (mSelectEnemy != null)
        {
			// The selected enemy is expected to carry a csHeroBase component, and its mDie flag
			// decides whether to attack at all.
			csHeroBase mSelectEnemyBase = mSelectEnemy.GetComponent<csHeroBase>();
			if (mSelectEnemyBase.mDie == false)
			{
				Vector2 enemyPos = mSelectEnemy.transform.position;
				// The enemy's y is replaced by the hero's, so range is measured along x only.
				// Example: hero (0,0), enemy (0.8,0.5), mRange 0.6 gives 0.8 > 0.6, so the hero
				// walks to (0.8,0).
				enemyPos.y = transform.position.y;
				float currentDis = Vector2.Distance(enemyPos, transform.position);

				if (currentDis > mRange)
				{
					// Update then calls MoveToTartget each frame; arrival is detected in
					// OnTriggerEnter2D when the hero touches the selected enemy.
					mMoveTargetPos = enemyPos;
					mMoveState = true;
					mIsAttack = false;
				}
				else
				{
					// When the stored "Boss_Skill_7" value is "Y", skill arming is skipped unless
					// mAbsoluteObj exists. The attack animation below still plays in either case.
					string mStoneSilence = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
					if (mStoneSilence != "Y" || mAbsoluteObj != null)
					{
						string mSkillAutoState = csPlayerSecure.GetInstance().GetString("SkillAutoState");

						// The int overload of Random.Range returns 0 to 99, stored as a float for
						// the comparison below.
						float mRandom = UnityEngine.Random.Range(0, 100);
						float mCurrentSkillPer = mSkillPer;

						// Bonuses are added only when the base chance is non-zero, so a hero with
						// mSkillPer 0 arms a skill only through mSkill82State. Example: 20 + 10 +
						// 5 gives 35; 40 + 10 + 5 gives 55, which is capped to 50.
						if (mCurrentSkillPer != 0f)
						{
							if (mAllSkillPerAdd > 0)
							{
								mCurrentSkillPer += mAllSkillPerAdd;
							}

							if (mSkillPerAdd > 0)
							{
								mCurrentSkillPer += mSkillPerAdd;
							}
						}

						if (mCurrentSkillPer > 50f)
						{
							mCurrentSkillPer = 50f;
						}

						// A pending double-skill (mSkill82State) enters this branch no matter what
						// the roll was.
						if (mRandom < mCurrentSkillPer || mSkill82State == true)
						{
							// When "SkillAutoState" is not "Y", a tap button is spawned for the
							// player. When it is "Y", mIsSkill is set directly, so the next
							// AttackTiming fires the skill without input.
							if (mSkillAutoState != "Y")
							{
								// Only one button can exist at a time; while mSkillButtonObj is
								// set, no new button is created, even on a successful roll.
								if (mSkillButtonObj == null)
								{
									// Some keys have preconditions. Skill_4 and Skill_57 need no
									// active mHealingFieldObj, Skill_33 needs mTinaShield,
									// Skill_55 needs mAbsolute, and Skill_71 needs the heal-resist
									// cooldown to be off. Every other key is always allowed.
									bool mSkillOn = false;

									if (mSkillKey == "Skill_4")
									{
										if (mHealingFieldObj == null)
										{
											mSkillOn = true;
										}
									}
									else if (mSkillKey == "Skill_33")
									{
										if (mTinaShield == true)
										{
											mSkillOn = true;
										}
									}
									else if (mSkillKey == "Skill_55")
									{
										if (mAbsolute == true)
										{
											mSkillOn = true;
										}
									}
									else if (mSkillKey == "Skill_57")
									{
										if (mHealingFieldObj == null)
										{
											mSkillOn = true;
										}
									}
									else if (mSkillKey == "Skill_71")
									{
										if (mMainController.mWantedSkillController.mHealResistCoolState == false)
										{
											mSkillOn = true;
										}
									}
									else
									{
										mSkillOn = true;
									}

									// The double-skill roll compares an int from 0 to 99 with <=
									// against Skill_82's SkillPer from the game info. A value of
									// 30 succeeds on 31 of 100 outcomes, and success forces the
									// next HeroAttack into this branch. int.Parse throws if that
									// value is not numeric.
									if (mSkillOn == true && mSkill82State == false && mSkill82DoubleSkill == true)
									{
										int mDoubleSkillPer = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_82", "SkillPer"));
										int mRandomPer = UnityEngine.Random.Range(0, 100);

										if (mRandomPer <= mDoubleSkillPer)
										{
											mSkill82State = true;
										}
									}
									else if (mSkillOn == true && mSkill82State == true)
									{
										mSkillOn = true;
										mSkill82State = false;
									}

									// The button is not created while mAngelSkillOff is set or
									// mSilenceObj exists, but the double-skill flag above has
									// already been updated by then.
									if (mSkillOn == true && mAngelSkillOff == false && mSilenceObj == null)
									{
										// The button is parented to mAnchor_Center before its
										// scale is reset to 1. It takes its icon from the Skill
										// table, sends its clicks to this hero, and follows
										// mDamagePosition across the main and UI cameras.
										GameObject mSkillBtnObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SkillButton", string.Empty);
										mSkillBtnObj.transform.parent = mMainController.mAnchor_Center;
										mSkillBtnObj.transform.localScale = new Vector3(1f, 1f, 1f);
										mSkillButtonObj = mSkillBtnObj;

										string mSkillIconStr = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mSkillKey, "SkillIcon");
										mSkillBtnObj.GetComponent<UIButton>().normalSprite = mSkillIconStr;
										mSkillBtnObj.GetComponent<csDefaultButtonListener>().mListener = this;
										mSkillBtnObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
										mSkillBtnObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
										mSkillBtnObj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
									}
								}
							}
							else
							{
								// Auto mode uses the same per-key preconditions as the button
								// path, but sets mIsSkill instead of spawning a button.
								if (mAngelSkillOff == false && mSilenceObj == null)
								{
									if (mSkillKey == "Skill_4")
									{
										if (mHealingFieldObj == null)
										{
											mIsSkill = true;
										}
									}
									else if (mSkillKey == "Skill_33")
									{
										if (mTinaShield == true)
										{
											mIsSkill = true;
										}
									}
									else if (mSkillKey == "Skill_55")
									{
										if (mAbsolute == true)
										{
											mIsSkill = true;
										}
									}
									else if (mSkillKey == "Skill_57")
									{
										if (mHealingFieldObj == null)
										{
											mIsSkill = true;
										}
									}
									else if (mSkillKey == "Skill_71")
									{
										if (mMainController.mWantedSkillController.mHealResistCoolState == false)
										{
											mIsSkill = true;
										}
									}
									else
									{
										mIsSkill = true;
									}

									// Same double-skill roll and consumption as in the button
									// path, keyed on mIsSkill instead of mSkillOn.
									if (mIsSkill == true && mSkill82State == false && mSkill82DoubleSkill == true)
									{
										int mDoubleSkillPer = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_82", "SkillPer"));
										int mRandomPer = UnityEngine.Random.Range(0, 100);

										if (mRandomPer <= mDoubleSkillPer)
										{
											mSkill82State = true;
										}
									}
									else if (mIsSkill == true && mSkill82State == true)
									{
										mIsSkill = true;
										mSkill82State = false;
									}

									// Skill_14 and Skill_15 speed the animator up to 4 whenever
									// this auto branch is reached with those keys. AttackEnd sets
									// it back to 1 or 2 once the repeated swings finish.
									if (mSkillKey == "Skill_14")
									{
										mAnimation.mAnimator.speed = 4f;
									}
									else if (mSkillKey == "Skill_15")
									{
										mAnimation.mAnimator.speed = 4f;
									}
								}
							}
						}
					}

					// The swing always starts here once the target is in range; mIsSkill alone
					// tells AttackTiming whether the swing is a skill or a normal hit.
					mIsAttack = true;
					mAnimation.PlayAttack();
				}
			}
			else
			{
				// The target is dead, so after mAttackSpeed seconds AttackEndFindTarget clears
				// mIsAttack and searches again.
				Invoke("AttackEndFindTarget", mAttackSpeed);
			}
        }
        else
        {
            // No target is held, so the same delayed search is scheduled.
            Invoke("AttackEndFindTarget", mAttackSpeed);
        }
    }

    /// <summary>
    /// Delivers the swing started by HeroAttack. With a target and no armed skill it does a normal
    /// hit. With a target and an armed skill it works out the damage and dispatches by mSkillKey to
    /// mWantedSkillController. With no target, only an armed skill fires, as long as the
    /// "Boss_Skill_7" check passes.
    /// </summary>
    public override void AttackTiming()
    {
        if (mSelectEnemy != null)
        {
            if (mIsSkill == false)
            {
                HeroNormalAttack();
            }
            else
            {
				string mStoneSilence = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
				if (mStoneSilence != "Y" || mAbsoluteObj != null)
				{
					// mCurrentAgainAttack is 0 only on the first hit of a sequence; repeat hits of
					// Skill_14 and Skill_15 skip the sound, the map trigger and the start effect.
					if (mCurrentAgainAttack == 0)
					{
						csBGMManager.PlayEffect("Sound_1_01_skill_activate");
						mMainController.mWantedController.mMapAnim.SetTrigger("Skill");

						GameObject mEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart", string.Empty);
						mEffect.transform.position = transform.position;
					}

					bool criState = false;

					float randomNum = UnityEngine.Random.Range(0f, 100f);
					int attValue = mAttack;
					// A critical hit adds criPer times the raw mAttack. Example: mAttack 100 and
					// criPer 0.5 + 0.2 gives a bonus of 70.
					float criPer = 0.5f;

					float mCurrentCri = mCri;

					if (mAllCriAdd > 0f)
					{
						mCurrentCri += mAllCriAdd;
					}

					if (mAllCriAddSkill > 0)
					{
						mCurrentCri += mAllCriAddSkill;
					}

					// Only this targeted branch adds Skill_83's SkillPer to the crit chance; the
					// no-target branch and the normal hit leave it out.
					if (mSkill83SkillCri == true)
					{
						int mPer = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_83", "SkillPer"));
						mCurrentCri += mPer;
					}

					// The crit chance is capped at 90. Example: 30 + 10 + 60 = 100, which becomes
					// 90.
					if (mCurrentCri > 90f)
					{
						mCurrentCri = 90f;
					}

					int plusDamageValue = 0;
					if (randomNum < mCurrentCri)
					{
						if (mAllCriValueAdd > 0f)
						{
							criPer += mAllCriValueAdd;
						}

						if (mSkill_50_CriAtkAdd > 0f)
						{
							criPer += mSkill_50_CriAtkAdd;
						}

						criState = true;
						// The crit bonus is taken from the unboosted mAttack, so the multipliers
						// in AttackDamageSetting do not scale it; it is added on top afterwards.
						plusDamageValue = (int)(attValue * criPer);
					}

					attValue = AttackDamageSetting(mAttack);
					attValue += plusDamageValue;
					int currentDamageAdd = AddDamage();

					// The armed skill is cleared before dispatch, so the next swing is a normal
					// hit unless AttackEnd or HeroAttack arms it again.
					mIsSkill = false;

					// The heal goes to the hero in mHeroObj with the lowest current-to-max HP
					// ratio. Because the comparison is strict, a tie keeps the earlier index:
					// ratios 0.8, 0.5, 0.5 pick index 1. This assumes the list has at least one
					// entry.
					if (mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3")
					{
						List<GameObject> mHeroLists = mMainController.mWantedController.mHeroObj;

						int mSelectHero = 0;

						for (int i = 1; i < mHeroLists.Count; ++i)
						{
							int mHeroMaxHp = mHeroLists[i].GetComponent<csHeroBase>().mMaxHp;
							int mHeroCurHp = mHeroLists[i].GetComponent<csHeroBase>().mCurrHp;

							int mSelectHeroMaxHp = mHeroLists[mSelectHero].GetComponent<csHeroBase>().mMaxHp;
							int mSelectHeroCurHp = mHeroLists[mSelectHero].GetComponent<csHeroBase>().mCurrHp;

							float mCurHpPer = (float)mHeroCurHp / (float)mHeroMaxHp;
							float mSelectCurHpPer = (float)mSelectHeroCurHp / (float)mSelectHeroMaxHp;

							if (mCurHpPer < mSelectCurHpPer)
							{
								mSelectHero = i;
							}
						}

						// Skill_1 to Skill_3 pass null as the last argument, while Skill_4 and
						// Skill_57 pass this hero.
						mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, mHeroLists[mSelectHero], attValue, mHealerHealAdd, null);
					}
					else if (mSkillKey == "Skill_4")
					{
						List<GameObject> mHeroLists = mMainController.mWantedController.mHeroObj;

						int mSelectHero = 0;

						for (int i = 1; i < mHeroLists.Count; ++i)
						{
							int mHeroMaxHp = mHeroLists[i].GetComponent<csHeroBase>().mMaxHp;
							int mHeroCurHp = mHeroLists[i].GetComponent<csHeroBase>().mCurrHp;

							int mSelectHeroMaxHp = mHeroLists[mSelectHero].GetComponent<csHeroBase>().mMaxHp;
							int mSelectHeroCurHp = mHeroLists[mSelectHero].GetComponent<csHeroBase>().mCurrHp;

							float mCurHpPer = (float)mHeroCurHp / (float)mHeroMaxHp;
							float mSelectCurHpPer = (float)mSelectHeroCurHp / (float)mSelectHeroMaxHp;

							if (mCurHpPer < mSelectCurHpPer)
							{
								mSelectHero = i;
							}
						}

						mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, mHeroLists[mSelectHero], attValue, mHealerHealAdd, this);
					}
					else if (mSkillKey == "Skill_37")
					{
						// Skill_37 is given no target hero; choosing a target is left to
						// ActionSkillHeal.
						mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, null, attValue, mHealerHealAdd, null);
					}
					else if (mSkillKey == "Skill_14" || mSkillKey == "Skill_15")
					{
						mMainController.mWantedSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, attValue, gameObject, criState, mCurrentDir, currentDamageAdd);
						// Each Skill_14 or Skill_15 hit is counted; AttackEnd compares the count
						// with mMaxAgainAttack to decide whether to swing again.
						mCurrentAgainAttack += 1;
					}
					else if (mSkillKey == "Skill_16" || mSkillKey == "Skill_17")
					{
						mMainController.mWantedSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, attValue, gameObject, criState, mCurrentDir, currentDamageAdd);
					}
					else if (mSkillKey == "Skill_18" || mSkillKey == "Skill_19")
					{
						// Skill_18 and Skill_19 always pass true for the direction instead of
						// mCurrentDir.
						mMainController.mWantedSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, attValue, gameObject, criState, true, currentDamageAdd);
					}
					else if (mSkillKey == "Skill_20")
					{
						// Some skills fire the "shake" trigger on the main camera's Animator
						// before the effect.
						mMainCam.GetComponent<Animator>().SetTrigger("shake");
						mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, attValue, gameObject, mSelectEnemy, criState, mCurrentDir, currentDamageAdd);
					}
					else if (mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23")
					{
						if (mSkillKey == "Skill_23")
						{
							// Skill_23 passes the extra mDarkThunderAdd; Skill_21 and Skill_22 use
							// the shorter overload.
							mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, attValue, gameObject, null, criState, true, currentDamageAdd, mDarkThunderAdd);
						}
						else
						{
							mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, attValue, gameObject, null, criState, true, currentDamageAdd);
						}
					}
					else if (mSkillKey == "Skill_24")
					{
						mMainCam.GetComponent<Animator>().SetTrigger("shake");
						mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, attValue, gameObject, mSelectEnemy, criState, true, currentDamageAdd, mMeteorAdd);
					}
					else if (mSkillKey == "Skill_32")
					{
						mMainCam.GetComponent<Animator>().SetTrigger("shake");
						// In this branch HellBoom gets mHellBoomAdd; the no-target branch passes 0
						// instead.
						mMainController.mWantedSkillController.ActionSkillHellBoom(mSkillKey, attValue, criState, gameObject, currentDamageAdd, mHellBoomAdd);
					}
					else if (mSkillKey == "Skill_33")
					{
						mMainCam.GetComponent<Animator>().SetTrigger("shake");
						mMainController.mWantedSkillController.ActionShield(mSkillKey, mMainController.mWantedController.mHeroObj, null);
					}
					else if (mSkillKey == "Skill_52")
					{
						mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, attValue, gameObject, mSelectEnemy, criState, true, currentDamageAdd);
					}
					else if (mSkillKey == "Skill_57")
					{
						List<GameObject> mHeroLists = mMainController.mWantedController.mHeroObj;

						int mSelectHero = 0;

						for (int i = 1; i < mHeroLists.Count; ++i)
						{
							int mHeroMaxHp = mHeroLists[i].GetComponent<csHeroBase>().mMaxHp;
							int mHeroCurHp = mHeroLists[i].GetComponent<csHeroBase>().mCurrHp;

							int mSelectHeroMaxHp = mHeroLists[mSelectHero].GetComponent<csHeroBase>().mMaxHp;
							int mSelectHeroCurHp = mHeroLists[mSelectHero].GetComponent<csHeroBase>().mCurrHp;

							float mCurHpPer = (float)mHeroCurHp / (float)mHeroMaxHp;
							float mSelectCurHpPer = (float)mSelectHeroCurHp / (float)mSelectHeroMaxHp;

							if (mCurHpPer < mSelectCurHpPer)
							{
								mSelectHero = i;
							}
						}

						mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, mHeroLists[mSelectHero], attValue, mHealerHealAdd, this);
					}
					else if (mSkillKey == "Skill_49")
					{
						mMainController.mWantedSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, attValue, gameObject, criState, mCurrentDir, currentDamageAdd);
					}
					else if (mSkillKey == "Skill_66")
					{
						mMainController.mWantedSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, attValue, gameObject, criState, mCurrentDir, currentDamageAdd, mHellBoomAdd);
					}
					else if (mSkillKey == "Skill_71")
					{
						mMainController.mWantedSkillController.HealResist(attValue, gameObject);
					}
				}
				else
				{
					// While the "Boss_Skill_7" block applies and no mAbsoluteObj exists, an armed
					// skill falls back to a normal hit.
					HeroNormalAttack();
				}
            }
        }
        else
        {
			// This no-target branch handles fewer keys than the targeted one. It plays no
			// activation sound and adds no Skill_83 crit. Arrow and Skill_52 calls here receive a
			// null mSelectEnemy.
			string mStoneSilence = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
			if (mStoneSilence != "Y" || mAbsoluteObj != null)
			{
				// With no target and no armed skill, nothing happens here, and no hit is dealt.
				if (mIsSkill == true)
				{
					if (mCurrentAgainAttack == 0)
					{
						mMainController.mWantedController.mMapAnim.SetTrigger("Skill");

						GameObject mEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart", string.Empty);
						mEffect.transform.position = transform.position;
					}

					bool criState = false;

					float randomNum = UnityEngine.Random.Range(0f, 100f);
					int attValue = mAttack;
					float criPer = 0.5f;

					float mCurrentCri = mCri;
					if (mAllCriAdd > 0f)
					{
						mCurrentCri += mAllCriAdd;
					}

					if (mAllCriAddSkill > 0)
					{
						mCurrentCri += mAllCriAddSkill;
					}

					if (mCurrentCri > 90f)
					{
						mCurrentCri = 90f;
					}

					int plusDamageValue = 0;
					if (randomNum < mCurrentCri)
					{
						if (mAllCriValueAdd > 0f)
						{
							criPer += mAllCriValueAdd;
						}

						if (mSkill_50_CriAtkAdd > 0f)
						{
							criPer += mSkill_50_CriAtkAdd;
						}

						criState = true;
						plusDamageValue = (int)(attValue * criPer);
					}

					attValue = AttackDamageSetting(mAttack);
					attValue += plusDamageValue;
					int currentDamageAdd = AddDamage();

					mIsSkill = false;

					if (mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3")
					{
						List<GameObject> mHeroLists = mMainController.mWantedController.mHeroObj;

						int mSelectHero = 0;

						for (int i = 1; i < mHeroLists.Count; ++i)
						{
							int mHeroMaxHp = mHeroLists[i].GetComponent<csHeroBase>().mMaxHp;
							int mHeroCurHp = mHeroLists[i].GetComponent<csHeroBase>().mCurrHp;

							int mSelectHeroMaxHp = mHeroLists[mSelectHero].GetComponent<csHeroBase>().mMaxHp;
							int mSelectHeroCurHp = mHeroLists[mSelectHero].GetComponent<csHeroBase>().mCurrHp;

							float mCurHpPer = (float)mHeroCurHp / (float)mHeroMaxHp;
							float mSelectCurHpPer = (float)mSelectHeroCurHp / (float)mSelectHeroMaxHp;

							if (mCurHpPer < mSelectCurHpPer)
							{
								mSelectHero = i;
							}
						}

						mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, mHeroLists[mSelectHero], attValue, mHealerHealAdd, null);
					}
					else if (mSkillKey == "Skill_4")
					{
						List<GameObject> mHeroLists = mMainController.mWantedController.mHeroObj;

						int mSelectHero = 0;

						for (int i = 1; i < mHeroLists.Count; ++i)
						{
							int mHeroMaxHp = mHeroLists[i].GetComponent<csHeroBase>().mMaxHp;
							int mHeroCurHp = mHeroLists[i].GetComponent<csHeroBase>().mCurrHp;

							int mSelectHeroMaxHp = mHeroLists[mSelectHero].GetComponent<csHeroBase>().mMaxHp;
							int mSelectHeroCurHp = mHeroLists[mSelectHero].GetComponent<csHeroBase>().mCurrHp;

							float mCurHpPer = (float)mHeroCurHp / (float)mHeroMaxHp;
							float mSelectCurHpPer = (float)mSelectHeroCurHp / (float)mSelectHeroMaxHp;

							if (mCurHpPer < mSelectCurHpPer)
							{
								mSelectHero = i;
							}
						}

						mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, mHeroLists[mSelectHero], attValue, mHealerHealAdd, this);
					}
					else if (mSkillKey == "Skill_37")
					{
						mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, null, attValue, mHealerHealAdd, null);
					}
					else if (mSkillKey == "Skill_14" || mSkillKey == "Skill_15")
					{
						mMainController.mWantedSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, attValue, gameObject, criState, mCurrentDir, currentDamageAdd);
						mCurrentAgainAttack += 1;
					}
					else if (mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23")
					{
						if (mSkillKey == "Skill_23")
						{
							mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, attValue, gameObject, null, criState, true, currentDamageAdd, mDarkThunderAdd);
						}
						else
						{
							mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, attValue, gameObject, null, criState, true, currentDamageAdd);
						}
					}
					else if (mSkillKey == "Skill_32")
					{
						mMainCam.GetComponent<Animator>().SetTrigger("shake");
						// The extra HellBoom value is 0 here, unlike the targeted branch, which
						// passes mHellBoomAdd.
						mMainController.mWantedSkillController.ActionSkillHellBoom(mSkillKey, attValue, criState, gameObject, currentDamageAdd, 0f);
					}
					else if (mSkillKey == "Skill_33")
					{
						mMainCam.GetComponent<Animator>().SetTrigger("shake");
						mMainController.mWantedSkillController.ActionShield(mSkillKey, mMainController.mWantedController.mHeroObj, null);
					}
					else if (mSkillKey == "Skill_52")
					{
						mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, attValue, gameObject, mSelectEnemy, criState, true, currentDamageAdd);
					}
					else if (mSkillKey == "Skill_57")
					{ 
						List<GameObject> mHeroLists = mMainController.mWantedController.mHeroObj;

						int mSelectHero = 0;

						for (int i = 1; i < mHeroLists.Count; ++i)
						{
							int mHeroMaxHp = mHeroLists[i].GetComponent<csHeroBase>().mMaxHp;
							int mHeroCurHp = mHeroLists[i].GetComponent<csHeroBase>().mCurrHp;

							int mSelectHeroMaxHp = mHeroLists[mSelectHero].GetComponent<csHeroBase>().mMaxHp;
							int mSelectHeroCurHp = mHeroLists[mSelectHero].GetComponent<csHeroBase>().mCurrHp;

							float mCurHpPer = (float)mHeroCurHp / (float)mHeroMaxHp;
							float mSelectCurHpPer = (float)mSelectHeroCurHp / (float)mSelectHeroMaxHp;

							if (mCurHpPer < mSelectCurHpPer)
							{
								mSelectHero = i;
							}
						}

						mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, mHeroLists[mSelectHero], attValue, mHealerHealAdd, this);
					}
					else if (mSkillKey == "Skill_49")
					{
						mMainController.mWantedSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, attValue, gameObject, criState, mCurrentDir, currentDamageAdd);
					}
					else if (mSkillKey == "Skill_66")
					{
						mMainController.mWantedSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, attValue, gameObject, criState, mCurrentDir, currentDamageAdd, mHellBoomAdd);
					}
					else if (mSkillKey == "Skill_71")
					{
						mMainController.mWantedSkillController.HealResist(attValue, gameObject);
					}
				}
            }
            else 
            {
                // When the "Boss_Skill_7" check fails, the normal hit runs even without a target.
                // Hero_69 then returns early, Hero_84 spawns nothing, and other heroes still
                // launch a projectile.
                HeroNormalAttack();
            }
        }
    }

    /// <summary>
    /// Has three paths. Hero_69 damages the target directly and can splash. Hero_84 hands its
    /// damage to a spawned root effect. All other heroes launch a csArrowWantedController
    /// projectile that carries the raw stats and resolves the hit itself.
    /// </summary>
    void HeroNormalAttack()
    {
        if (mHeroKey == "Hero_69")
        {
            bool criState = false;

            // Same crit formula as AttackTiming but without Skill_83: base 0.5 of mAttack, chance
            // capped at 90.
            float randomNum = UnityEngine.Random.Range(0f, 100f);
            int attValue = mAttack;
            float criPer = 0.5f;

            float mCurrentCri = mCri;

            if (mAllCriAdd > 0f)
            {
                mCurrentCri += mAllCriAdd;
            }

            if (mAllCriAddSkill > 0)
            {
                mCurrentCri += mAllCriAddSkill;
            }

            if (mCurrentCri > 90f)
            {
                mCurrentCri = 90f;
            }

            int plusDamageValue = 0;
            if (randomNum < mCurrentCri)
            {
                if (mAllCriValueAdd > 0f)
                {
                    criPer += mAllCriValueAdd;
                }

                if (mSkill_50_CriAtkAdd > 0f)
                {
                    criPer += mSkill_50_CriAtkAdd;
                }

                criState = true;
                plusDamageValue = (int)(attValue * criPer);
            }

            attValue = AttackDamageSetting(mAttack);
            attValue += plusDamageValue;
            int currentDamageAdd = AddDamage();

            // The sound plays before the target check, so it is heard even when no hit lands.
            csBGMManager.PlayEffect("Sound_2_03_attack_magic");

            // AttackTiming can call this method with no selected enemy, and then there is nothing
            // to hit.
            if (mSelectEnemy == null)
            {
                return;
            }
            csHeroBase mSelectBase = mSelectEnemy.GetComponent<csHeroBase>();

            if (criState == true)
            {
                GameObject mEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectCri", string.Empty);
                mEffect.transform.position = transform.position;

                mMainCam.GetComponent<Animator>().SetTrigger("shake");
            }

            // When splash is on, the selected enemy takes no separate hit; it is damaged only as
            // one of the enemies found inside the radius.
            if (mMagicSplashDamage == true)
            {
                // The loop walks a copy of mEnemyContainer, so it is not disturbed if the
                // container changes while damage is dealt.
                List<GameObject> mMainListArrow = new List<GameObject>(mMainController.mWantedController.mEnemyContainer);

                for (int i = 0; i < mMainListArrow.Count; i++)
                {
                    if (mMainListArrow[i] != null)
                    {
                        if (mSelectEnemy != null)
                        {
                            float mCurrentDis = Vector2.Distance(mSelectEnemy.transform.position, mMainListArrow[i].transform.position);

                            // Every enemy within 0.3 units of the selected one, including the
                            // selected one at distance 0, takes the full damage.
                            if (mCurrentDis <= 0.3f)
                            {
                                csHeroBase mSelectBase2 = mMainListArrow[i].GetComponent<csHeroBase>();
                                mSelectBase2.SubHp(attValue, criState, gameObject, true, false, 0f, false, currentDamageAdd);
                            }
                        }
                    }
                }
            }
			else
			{
				mSelectBase.SubHp(attValue, criState, gameObject, true, false, 0f, false, currentDamageAdd);
			}

            if (mSelectEnemy != null)
            {
                // The base hit effect is spawned at the target whether or not the hit was
                // critical; crits also spawn an extra effect at the hero and shake the camera.
                GameObject mEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectBase", string.Empty);
                mEffect.transform.position = mSelectEnemy.transform.position;
            }
        }
        else if (mHeroKey == "Hero_84")
        {
            bool criState = false;

            float randomNum = UnityEngine.Random.Range(0f, 100f);
            int attValue = mAttack;
            float criPer = 0.5f;

            float mCurrentCri = mCri;

            if (mAllCriAdd > 0f)
            {
                mCurrentCri += mAllCriAdd;
            }

            if (mAllCriAddSkill > 0)
            {
                mCurrentCri += mAllCriAddSkill;
            }

            if (mCurrentCri > 90f)
            {
                mCurrentCri = 90f;
            }

            int plusDamageValue = 0;
            if (randomNum < mCurrentCri)
            {
                if (mAllCriValueAdd > 0f)
                {
                    criPer += mAllCriValueAdd;
                }

                if (mSkill_50_CriAtkAdd > 0f)
                {
                    criPer += mSkill_50_CriAtkAdd;
                }

                criState = true;
                plusDamageValue = (int)(attValue * criPer);
            }

            attValue = AttackDamageSetting(mAttack);
            attValue += plusDamageValue;
            int currentDamageAdd = AddDamage();

            csBGMManager.PlayEffect("Sound_2_03_attack_magic");

            if (mSelectEnemy != null)
            {
                GameObject mEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Hellen_Root", string.Empty);
                mEffect.transform.position = mSelectEnemy.transform.position;

                // For Hero_84 the root effect receives the finished damage, the crit flag and both
                // game objects, and deals the damage itself.
                mEffect.GetComponent<csRootController>().Setting(attValue, currentDamageAdd, criState, gameObject, mSelectEnemy);
            }
        }
        else
        {
            // Projectile path: the prefab depends on mAttackType and mHeroKey, and then every
            // setting is copied onto its csArrowWantedController.
            GameObject mAttackEffect = null;

            bool mIsPass = false;
            bool mIsSilence = false;

            if (mAttackType == "Long")
            {
                if (mHeroKey == "Hero_67")
                {
                    mAttackEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/Saint_ArrowWantedBase", string.Empty);
                }
                else
                {
                    mAttackEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/ArrowWantedBase", string.Empty);
                }

                // mArrowPassAdd is a percent chance. With 25, a roll from 0 to 100 that is at most
                // 25 makes the arrow pass through.
                if (mArrowPassAdd > 0f)
                {
                    float mRandomValue = UnityEngine.Random.Range(0f, 100f);

                    if (mRandomValue <= mArrowPassAdd)
                    {
                        mIsPass = true;
                    }
                }
            }
            else if (mAttackType == "Magic")
            {
                if (mHeroKey == "Hero_71")
                {
                    mAttackEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/WantedWaterMagicEffect", string.Empty);
                }
                else if (mHeroKey == "Hero_85")
                {
                    mAttackEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/WantedFireMagicEffect", string.Empty);
                }
                else
                {
                    mAttackEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/WantedDefaultMagicEffect", string.Empty);
                }
            }
            else if (mAttackType == "Bullet")
            {
                mAttackEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/WantedBulletBase", string.Empty);
                // Bullets are given a fixed speed of 1.5; the other types keep their prefab's
                // speed.
                mAttackEffect.GetComponent<csArrowWantedController>().mSpeed = 1.5f;

                // The silence roll succeeds when the roll is at least mSilence. A success turns
                // mSilenceState off until RefreshSilenceState runs mSilenceRefreshTiem seconds
                // later, so only one silencing bullet can be fired per window.
                if (mSilenceState == true)
                {
                    float mRandomValue = UnityEngine.Random.Range(0f, 100f);

                    if (mSilence <= mRandomValue)
                    {
                        mIsSilence = true;
                        mSilenceState = false;
                        Invoke("RefreshSilenceState", mSilenceRefreshTiem);
                    }
                }
            }

            // Skill_79 in either skill slot turns on the projectile's damage boost.
            if (mSkillKey_1 == "Skill_79" || mSkillKey_2 == "Skill_79")
            {
                mAttackEffect.GetComponent<csArrowWantedController>().mDamageUp = true;
            }

            mAttackEffect.GetComponent<csArrowWantedController>().mHeroController = this;
            // The projectile gets raw mAttack and mCri; AttackDamageSetting and AddDamage are not
            // applied on this path here.
            mAttackEffect.GetComponent<csArrowWantedController>().mAttack = mAttack;
            mAttackEffect.GetComponent<csArrowWantedController>().mHeroObj = gameObject;
            mAttackEffect.GetComponent<csArrowWantedController>().mCri = mCri;
			mAttackEffect.GetComponent<csArrowWantedController>().mCamAnim = mMainCam.GetComponent<Animator>();
            mAttackEffect.GetComponent<csArrowWantedController>().mType = mAttackType;
            mAttackEffect.GetComponent<csArrowWantedController>().mSilence = mIsSilence;

            // The projectile spawns 0.15 units in front of the hero at y = 0 and flies toward x =
            // 1.6 or x = -1.6, depending on mCurrentDir.
            if (mCurrentDir == true)
            {
                mAttackEffect.transform.rotation = UnityEngine.Quaternion.Euler(0f, 0f, 0f);
                mAttackEffect.transform.position = new Vector3(transform.position.x + 0.15f, 0f, 0f);
                mAttackEffect.GetComponent<csArrowWantedController>().mTargetPos = new Vector3(1.6f, 0f, 0f);
            }
            else
            {
                mAttackEffect.transform.rotation = UnityEngine.Quaternion.Euler(0f, 180f, 0f);
                mAttackEffect.transform.position = new Vector3(transform.position.x - 0.15f, 0f, 0f);
                mAttackEffect.GetComponent<csArrowWantedController>().mTargetPos = new Vector3(-1.6f, 0f, 0f);
            }

            // mIsPlay is set only after every other field, so the projectile starts with its full
            // setup in place.
            mAttackEffect.GetComponent<csArrowWantedController>().mIsPlay = true;
            mAttackEffect.GetComponent<csArrowWantedController>().mIsPass = mIsPass;
        }
    }

    /// <summary>
    /// Adds each percentage bonus as its own ceiled share of mAttack, then applies 15% for the
    /// "Pet_2_EquipState" key to the total. Example: mAttack 100, mAllAttAdd 0.1 and mFriendAttAdd
    /// 0.05 give 115; with the pet that becomes 115 + 17 = 132.
    /// </summary>
    int AttackDamageSetting(int _att)
    {
        int mResultAtt = _att;

        // The Skill_51 bonus needs mMoneyState as well; when mAngelSkillOff is set,
        // mAngelSkillOffValue is added to its rate.
        if (mSkill_51_AtkAdd > 0f && mMoneyState == true)
        {
            float mSkill51Att = mSkill_51_AtkAdd;

            if (mAngelSkillOff == true)
            {
                mSkill51Att += mAngelSkillOffValue;
            }

            float mOriginalAtt = mAttack * mSkill51Att;
            mOriginalAtt = Mathf.Ceil(mOriginalAtt);
            mResultAtt += (int)mOriginalAtt;
        }

        // This block is entered when mAngelSkillOffValue is positive even if mAllAttAdd is 0, but
        // the angel value is only added while mAngelSkillOff is true. When both apply, the angel
        // value counts here and in the Skill_51 block.
        if (mAllAttAdd > 0f || mAngelSkillOffValue > 0f)
        {
            float mCurrentAllAttAdd = mAllAttAdd;

            if (mAngelSkillOff == true)
            {
                mCurrentAllAttAdd += mAngelSkillOffValue;
            }

            float mOriginalAtt = mAttack * mCurrentAllAttAdd;
            mOriginalAtt = Mathf.Ceil(mOriginalAtt);
            mResultAtt += (int)mOriginalAtt;
        }

        if (mFriendAttAdd > 0f)
        {
            float mOriginalAtt = mAttack * mFriendAttAdd;
            mOriginalAtt = Mathf.Ceil(mOriginalAtt);
            mResultAtt += (int)mOriginalAtt;
        }

        if (mDamageUpSkill > 0f)
        {
            float mOriginalAtt = mAttack * mDamageUpSkill;
            mOriginalAtt = Mathf.Ceil(mOriginalAtt);
            mResultAtt += (int)mOriginalAtt;
        }

        if (mMoneyState == true && mAllGoldMaxAttAdd > 0f)
        {
            float mOriginalAtt = mAttack * mAllGoldMaxAttAdd;
            mOriginalAtt = Mathf.Ceil(mOriginalAtt);
            mResultAtt += (int)mOriginalAtt;
        }

        if (mDamageUp > 0f)
        {
            float mOriginalAtt = mAttack * mDamageUp;
            mOriginalAtt = Mathf.Ceil(mOriginalAtt);
            mResultAtt += (int)mOriginalAtt;
        }

        // This bonus applies only at exactly full HP.
        if (mMaxHp == mCurrHp && mHpMaxAtkAdd > 0f)
        {
            float mOriginalAtt = mAttack * mHpMaxAtkAdd;
            mOriginalAtt = Mathf.Ceil(mOriginalAtt);
            mResultAtt += (int)mOriginalAtt;
        }

        if (mSkill72AttAdd > 0f)
        {
            // Scales _att instead of mAttack; every caller shown passes mAttack, so the result is
            // the same.
            float mOriginalAtt = _att * mSkill72AttAdd;
            mOriginalAtt = Mathf.Ceil(mOriginalAtt);
            mResultAtt += (int)mOriginalAtt;
        }

        string mPetLv2EquipState = csPlayerSecure.GetInstance().GetString("Pet_2_EquipState");

        if (mPetLv2EquipState == "Y")
        {
            // The cast truncates the 15%: 115 gives 17.25, and 17 is added.
            mResultAtt += (int)((float)mResultAtt * 0.15);
        }

        return mResultAtt;
    }

    /// <summary>
    /// Schedules what follows a swing. Normally it queues SettingAttack against a living target, or
    /// AttackEndFindTarget otherwise. The IsInvoking guards stop a second copy from being queued.
    /// When mIsAgainAttack is set, only Skill_14 and Skill_15 are handled; other keys schedule
    /// nothing.
    /// </summary>
    public override void AttackEnd()
    {
		if (mIsAgainAttack == false)
		{
			if (mSelectEnemy != null)
			{
				csHeroBase mSelectBase = mSelectEnemy.GetComponent<csHeroBase>();

				if (mSelectBase.mDie == false)
				{
					if (!IsInvoking("SettingAttack"))
					{
						Invoke("SettingAttack", mAttackSpeed);
					}
				}
				else
				{
					if (!IsInvoking("AttackEndFindTarget"))
					{
						Invoke("AttackEndFindTarget", mAttackSpeed);
					}
				}
			}
			else
			{
				if (!IsInvoking("AttackEndFindTarget"))
				{
					Invoke("AttackEndFindTarget", mAttackSpeed);
				}
			}
		}
		else
		{
			if (mSkillKey == "Skill_14" || mSkillKey == "Skill_15")
			{
				// A repeat swing arms mIsSkill again and replays the attack, and AttackTiming
				// increments the counter. With mMaxAgainAttack 3, the hits are counted 1, 2 and 3,
				// and then the sequence ends.
				if (mCurrentAgainAttack < mMaxAgainAttack)
				{
					csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");
					mIsSkill = true;
					mAnimation.PlayAttack();
				}
				else
				{
					mIsAgainAttack = false;

					// The speed-4 animator set in HeroAttack goes back to 2 if mSpeedUpState is
					// set, and to 1 otherwise.
					if (mSpeedUpState == false)
					{
						mAnimation.mAnimator.speed = 1f;
					}
					else
					{
						mAnimation.mAnimator.speed = 2f;
					}

					// The counter is reset so the next Skill_14 or Skill_15 use plays its start
					// effects again.
					mCurrentAgainAttack = 0;

					if (mSelectEnemy != null)
					{
						csHeroBase mSelectBase = mSelectEnemy.GetComponent<csHeroBase>();

						if (mSelectBase.mDie == false)
						{
							if (!IsInvoking("SettingAttack"))
							{
								Invoke("SettingAttack", mAttackSpeed);
							}
						}
						else
						{
							if (!IsInvoking("AttackEndFindTarget"))
							{
								Invoke("AttackEndFindTarget", mAttackSpeed);
							}
						}
					}
					else
					{
						if (!IsInvoking("AttackEndFindTarget"))
						{
							Invoke("AttackEndFindTarget", mAttackSpeed);
						}
					}
				}
			}
		}
    }

    /// <summary>
    /// mIsAttack is cleared first because OnTriggerEnter2D and the wall handling ignore contacts
    /// while it is true.
    /// </summary>
    void AttackEndFindTarget()
    {
        mIsAttack = false;
        FindTarget();
    }

    /// <summary>
    /// Queued by AttackEnd: it re-faces the same enemy and swings again while the enemy lives.
    /// Otherwise it drops the attack and searches. If mIsAttack was already cleared, it only
    /// searches.
    /// </summary>
    public override void SettingAttack()
    {
        if (mIsAttack == true)
        {
            if (mSelectEnemy != null)
            {
				csHeroBase mSelectBase = mSelectEnemy.GetComponent<csHeroBase>();

				if (mSelectBase.mDie == false)
				{
					if (transform.position.x < mSelectEnemy.transform.position.x)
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
    /// Movement along mMoveTargetPos is left to the base class.
    /// </summary>
    public override void MoveToTartget()
    {
        base.MoveToTartget();
    }

    
    public override void MoveToRandom()
    {
        base.MoveToRandom();
    }

    /// <summary>
    /// Considers only the single mWantedObj: it must be alive, tagged "enemy", within 2 units, and
    /// strictly inside x from -1.7 to 1.7. Runs only when the hero is not whirlwinding, walking or
    /// dead.
    /// </summary>
    public override void FindTarget()
    {
        if (mWhirlwindState == false && mIsPlay == true && mDie == false && mMoveState == false)
        {
            // A queued SettingAttack is cancelled so it cannot start a second swing on top of the
            // one started here.
            if (IsInvoking("SettingAttack"))
            {
                CancelInvoke("SettingAttack");
            }

            GameObject mFindEnemy = mMainController.mWantedController.mWantedObj;
            bool mFind = false;

            if (mFindEnemy != null)
            {
                csHeroBase mFindEnemyBase = mFindEnemy.GetComponent<csHeroBase>();

                if (mFindEnemyBase.mDie == false && mFindEnemyBase.tag == "enemy")
                {
                    float mCurrentDis = Vector2.Distance(transform.position, mFindEnemy.transform.position);

                    if (mCurrentDis <= 2f)
                    {
                        if (mFindEnemy.transform.position.x > -1.7f)
                        {
                            if (mFindEnemy.transform.position.x < 1.7f)
                            {
                                mFind = true;
                            }
                        }
                    }
                }
            }

            if (mFind == true)
            {
                mSelectEnemy = mFindEnemy;
                mMoveState = false;
                mRandomMoveState = false;

                // Unlike HeroAttack, this check uses the full 2D distance. Example: with mRange
                // 0.6, an enemy at (0.5,0.5) is 0.71 away here and the hero walks, even though
                // HeroAttack would count 0.5 as in range.
                float mEnemyDis = Vector2.Distance(transform.position, mSelectEnemy.transform.position);

                if (mEnemyDis <= mRange)
                {
                    if (mSelectEnemy.transform.position.x > transform.position.x)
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
                    // The walk targets the enemy's actual position, y included, and marks that it
                    // is a walk toward a selected enemy.
                    mIsSelectEnemyMove = true;
                    mMoveTargetPos = mSelectEnemy.transform.position;
                    mMoveState = true;
                    mIsAttack = false;
                }
            }
            else
            {
                // With nothing found, a random walk starts only if one is not already running; its
                // position is reset to zero, and picking the point is left to the base class.
                if (mRandomMoveState == false)
                {
                    mMoveRandomPos = Vector3.zero;
                    mRandomMoveState = true;
                    mIsAttack = false;
                }
            }
        }
    }

    /// <summary>
    /// Runs mSilenceRefreshTiem seconds after a silencing bullet, allowing the next one to roll
    /// again.
    /// </summary>
    public void RefreshSilenceState()
    {
        mSilenceState = true;
    }
}
