/*
 * Runs one hero's fight against the dragon object held by the dragon controller. After a
 * one-second start delay, the hero picks the dragon as its target when it is close enough, walks
 * to it each frame, and starts attack animations. HeroAttack decides whether a swing will be a
 * skill: in manual mode it spawns a skill button, and in auto mode it sets mIsSkill directly.
 * AttackTiming then uses that flag to deal a normal hit or pass skill damage to the skill
 * controller, and AttackEnd uses Invoke to schedule the next swing or a new target search. Shared
 * flags such as mIsAttack, mMoveState, mWhirlwindState and mSelectEnemy gate each of these
 * methods, so changing one path usually changes the others.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Every field this class uses is inherited from csHeroBase, since none is declared here; this
/// class only overrides the movement, targeting and attack flow.
/// </summary>
public class csHeroDragonController : csHeroBase
{
	private void Start()
	{
		// StartUpdate is called by name one second after Start, so Update and trigger contacts do
		// nothing before then because mIsPlay stays false until it fires.
		Invoke("StartUpdate", 1f);
	}

	/// <summary>
	/// Unlocks Update and OnTriggerEnter2D through mIsPlay. It searches for a target only if
	/// AttackPlay has already switched on attack state; otherwise the search starts later when
	/// AttackPlay is called.
	/// </summary>
	public override void StartUpdate()
	{
		mIsPlay = true;
		if (mIsAttackState)
		{
			FindTarget();
		}
	}

	private void Update()
	{
		if (mIsPlay && !mDie)
		{
			HeroThouch();
			// MoveToTartget does nothing while mWhirlwindState is set, so in any frame only one of
			// these two actually moves the hero.
			if (mMoveState)
			{
				MoveToTartget();
			}
			if (mWhirlwindState)
			{
				WhirlwindMove();
			}
		}
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		// Contacts are ignored before play starts, while a swing is in progress and after death.
		if (mIsPlay && !mIsAttack && !mDie)
		{
			if (other.tag == "enemy")
			{
				if (mSelectEnemy != null && mIsAttackState)
				{
					Vector3 position = other.gameObject.transform.position;
					// A contact starts an attack only if the touched object is the currently
					// selected enemy and its x lies strictly between -1.71 and 1.71.
					if (position.x > -1.71f && position.x < 1.71f && other.gameObject == mSelectEnemy)
					{
						// The range test measures from the hero's local position to mMoveTargetPos
						// rather than to the enemy, so it depends on the move target last set by
						// FindTarget or HeroAttack.
						float distance = Vector2.Distance((Vector2)base.transform.localPosition, (Vector2)mMoveTargetPos);
						if (distance < mRange)
						{
							mMoveState = false;
							mRandomMoveState = false;
							mIsAttack = true;
							HeroAttack(mDirection);
						}
					}
				}
			}
			else if (other.tag == "Wall" && !mIsAttack)
			{
				// mMoveState must be cleared before FindTarget, because FindTarget returns at once
				// while the hero is still marked as moving; the stored positions are zeroed so no
				// stale walk target remains.
				mMoveState = false;
				mMoveTargetPos = Vector3.zero;
				mRandomMoveState = false;
				mMoveRandomPos = Vector3.zero;
				FindTarget();
			}
		}
	}

	/// <summary>
	/// Turns the hero to face _direction. If the target is out of range, the hero starts walking
	/// instead; otherwise this method decides whether the swing is a skill and starts the attack
	/// animation. Damage is applied later in AttackTiming, which reads the mIsSkill flag set here.
	/// </summary>
	public override void HeroAttack(bool _direction)
	{
		if (mDie)
		{
			return;
		}
		if (_direction)
		{
			mDirection = true;
			mCurrentDir = true;
			// Facing right uses no rotation; facing left mirrors the hero with a 180 degree turn
			// around Y.
			base.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
		}
		else
		{
			mDirection = false;
			mCurrentDir = false;
			base.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		}
		if (mSelectEnemy != null)
		{
			if (!mSelectEnemy.GetComponent<csEnemyBase>().mDieState)
			{
				Vector2 targetPos = mSelectEnemy.transform.position;
				// The enemy's y is replaced with the hero's, so only horizontal distance counts
				// and the hero walks along its own row.
				targetPos.y = base.transform.position.y;
				float distance = Vector2.Distance(targetPos, base.transform.position);
				// Out of range hands control to MoveToTartget through mMoveState. Clearing
				// mIsAttack also makes a pending SettingAttack do nothing, because SettingAttack
				// requires that flag.
				if (distance > mRange)
				{
					mMoveTargetPos = targetPos;
					mMoveState = true;
					mIsAttack = false;
				}
				else
				{
					// When the stored Boss_Skill_7 flag is "Y", the skill roll is skipped unless
					// mAbsoluteObj exists; the swing below still happens as a plain attack.
					string bossSkillState = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
					if (bossSkillState != "Y" || mAbsoluteObj != null)
					{
						string skillAutoState = csPlayerSecure.GetInstance().GetString("SkillAutoState");
						// Random.Range with two ints returns 0 to 99 inclusive; the result is
						// stored as a float.
						float skillRoll = UnityEngine.Random.Range(0, 100);
						float skillChance = mSkillPer;
						// Bonuses are added only when the base chance is not zero, so a hero with
						// mSkillPer 0 gets a skill only through mSkill82State. Example: mSkillPer
						// 20 with mAllSkillPerAdd 15 and mSkillPerAdd 25 gives 60, which the next
						// step caps at 50.
						if (skillChance != 0f)
						{
							if (mAllSkillPerAdd > 0f)
							{
								skillChance += mAllSkillPerAdd;
							}
							if (mSkillPerAdd > 0f)
							{
								skillChance += mSkillPerAdd;
							}
						}
						if (skillChance > 50f)
						{
							skillChance = 50f;
						}
						// When mSkill82State is set, the skill is forced on this swing whatever
						// the roll.
						if (skillRoll < skillChance || mSkill82State)
						{
							// In manual mode (SkillAutoState is not "Y") a button is spawned for
							// the player to press. In auto mode mIsSkill is set directly for
							// AttackTiming.
							if (skillAutoState != "Y")
							{
								// Only one button can exist at a time, and none is offered while
								// the whirlwind is spinning.
								if (!mWhirlwindState && mSkillButtonObj == null)
								{
									// Some skill keys have a precondition on the hero's current
									// state, and any key not listed is always allowed. Skill_4 and
									// Skill_57 need no existing healing field, and Skill_42 needs
									// mAttackPlusAdd at or below zero. Skill_33, Skill_46,
									// Skill_55 and Skill_62 each need their own state flag to be
									// set.
									bool canUseSkill = false;
									if (mSkillKey == "Skill_4")
									{
										if (mHealingFieldObj == null)
										{
											canUseSkill = true;
										}
									}
									else if (mSkillKey == "Skill_33")
									{
										if (mTinaShield)
										{
											canUseSkill = true;
										}
									}
									else if (mSkillKey == "Skill_42")
									{
										if (mAttackPlusAdd <= 0f)
										{
											canUseSkill = true;
										}
									}
									else if (mSkillKey == "Skill_46")
									{
										if (mSkillSpeedUpState)
										{
											canUseSkill = true;
										}
									}
									else if (mSkillKey == "Skill_55")
									{
										if (mAbsolute)
										{
											canUseSkill = true;
										}
									}
									else if (mSkillKey == "Skill_57")
									{
										if (mHealingFieldObj == null)
										{
											canUseSkill = true;
										}
									}
									else if (mSkillKey == "Skill_62")
									{
										if (mImmortalityState)
										{
											canUseSkill = true;
										}
									}
									else
									{
										canUseSkill = true;
									}
									// When a skill is allowed and mSkill82DoubleSkill is on, a
									// second roll against Skill_82's SkillPer can set
									// mSkill82State, which forces a skill on the next HeroAttack.
									// Because the test uses <=, SkillPer 30 succeeds on 31 of the
									// 100 possible rolls.
									if (canUseSkill && !mSkill82State && mSkill82DoubleSkill)
									{
										int doubleSkillPer = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_82", "SkillPer"));
										int doubleSkillRoll = UnityEngine.Random.Range(0, 100);
										if (doubleSkillRoll <= doubleSkillPer)
										{
											mSkill82State = true;
										}
									}
									else if (canUseSkill && mSkill82State)
									{
										canUseSkill = true;
										// Using up the forced skill clears mSkill82State, so a
										// chain ends after one extra skill and the next allowed
										// skill can roll for double again.
										mSkill82State = false;
									}
									// No button is created while mAngelSkillOff is set or a
									// silence object exists, even if the double-skill roll above
									// has already changed mSkill82State.
									if (canUseSkill && !mAngelSkillOff && mSilenceObj == null)
									{
										// The button sits under the UI centre anchor and follows
										// mDamagePosition through the main and UI cameras, and
										// this hero is set as its listener. Storing it in
										// mSkillButtonObj stops the check above from spawning a
										// second button while it exists.
										GameObject skillButton = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SkillButton", string.Empty);
										skillButton.transform.parent = mMainController.mAnchor_Center;
										skillButton.transform.localScale = new Vector3(1f, 1f, 1f);
										mSkillButtonObj = skillButton;
										// The button's sprite name comes from the Skill XML entry
										// for the current key.
										string skillIcon = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mSkillKey, "SkillIcon");
										skillButton.GetComponent<UIButton>().normalSprite = skillIcon;
										skillButton.GetComponent<csDefaultButtonListener>().mListener = this;
										skillButton.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
										skillButton.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
										skillButton.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
									}
								}
							}
							else if (!mAngelSkillOff && mSilenceObj == null)
							{
								// Auto mode uses the same per-key preconditions as the manual
								// branch but writes straight into mIsSkill.
								if (mSkillKey == "Skill_4")
								{
									if (mHealingFieldObj == null)
									{
										mIsSkill = true;
									}
								}
								else if (mSkillKey == "Skill_33")
								{
									if (mTinaShield)
									{
										mIsSkill = true;
									}
								}
								else if (mSkillKey == "Skill_42")
								{
									if (mAttackPlusAdd <= 0f)
									{
										mIsSkill = true;
									}
								}
								else if (mSkillKey == "Skill_46")
								{
									if (mSkillSpeedUpState)
									{
										mIsSkill = true;
									}
								}
								else if (mSkillKey == "Skill_55")
								{
									if (mAbsolute)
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
								else if (mSkillKey == "Skill_62")
								{
									if (mImmortalityState)
									{
										mIsSkill = true;
									}
								}
								else
								{
									mIsSkill = true;
								}
								// This is the same double-skill roll and reset as in the manual
								// branch, applied to mIsSkill.
								if (mIsSkill && !mSkill82State && mSkill82DoubleSkill)
								{
									int doubleSkillPer = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_82", "SkillPer"));
									int doubleSkillRoll = UnityEngine.Random.Range(0, 100);
									if (doubleSkillRoll <= doubleSkillPer)
									{
										mSkill82State = true;
									}
								}
								else if (mIsSkill && mSkill82State)
								{
									mIsSkill = true;
									mSkill82State = false;
								}
								// The Skill_10 chain plays at four times animator speed; AttackEnd
								// sets the speed back to 1 or 2 when the chain ends.
								if (mSkillKey == "Skill_10")
								{
									mAnimation.mAnimator.speed = 4f;
								}
							}
						}
					}
					// Once the hero is in range the swing always starts, skill or not. mIsAttack
					// blocks trigger contacts until AttackEndFindTarget or a move clears it.
					mIsAttack = true;
					mAnimation.PlayAttack();
				}
			}
			else
			{
				// If the target is missing or dead, the search is retried after half a second
				// instead of at once.
				Invoke("FindTarget", 0.5f);
			}
		}
	}

	/// <summary>
	/// Applies the hit for the current swing. With a target selected, it either does a normal
	/// attack when mIsSkill is false, or computes skill damage and sends it by mSkillKey to the
	/// skill controller. With no target, only a pending skill fires, through the branch at the
	/// bottom.
	/// </summary>
	public override void AttackTiming()
	{
		if (mDie)
		{
			return;
		}
		if (mSelectEnemy != null)
		{
			if (!mIsSkill)
			{
				HeroNormalAttack();
				return;
			}
			string bossSkillState = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
			if (bossSkillState != "Y" || mAbsoluteObj != null)
			{
				// The start sound and effect play only on the first swing of a chain. The Skill_10
				// repeats raise mCurrentAgainAttack, so they skip it.
				if (mCurrentAgainAttack == 0)
				{
					csBGMManager.PlayEffect("Sound_1_01_skill_activate");
					GameObject skillStartFx = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart", string.Empty);
					skillStartFx.transform.position = base.transform.position;
				}
				bool isCritical = false;
				// The crit chance is mCri plus the positive bonuses, plus Skill_83's SkillPer when
				// mSkill83SkillCri is set, capped at 90.
				float criRoll = UnityEngine.Random.Range(0f, 100f);
				int damage = mAttack;
				// A crit adds mAttack times a multiplier: 0.5 plus the crit value bonuses.
				// Example: mAttack 100 with no bonuses and AttackDamageSetting returning 130 gives
				// 130 + 50 = 180.
				float criMultiplier = 0.5f;
				float criChance = mCri;
				if (mAllCriAdd > 0f)
				{
					criChance += mAllCriAdd;
				}
				if (mAllCriAddSkill > 0.0)
				{
					criChance += (float)mAllCriAddSkill;
				}
				if (mSkill83SkillCri)
				{
					int skill83Cri = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_83", "SkillPer"));
					criChance += skill83Cri;
				}
				if (criChance > 90f)
				{
					criChance = 90f;
				}
				int criDamage = 0;
				if (criRoll < criChance)
				{
					if (mAllCriValueAdd > 0f)
					{
						criMultiplier += mAllCriValueAdd;
					}
					if (mSkill_50_CriAtkAdd > 0f)
					{
						criMultiplier += mSkill_50_CriAtkAdd;
					}
					isCritical = true;
					criDamage = (int)((float)damage * criMultiplier);
				}
				// The crit part is based on raw mAttack, while the base part goes through every
				// bonus in AttackDamageSetting.
				damage = AttackDamageSetting(mAttack);
				damage += criDamage;
				int multiValue = AddDamage();
				// The flag is cleared before dispatch, so each roll fires one skill; Skill_10
				// repeats set it again in AttackEnd.
				mIsSkill = false;
				if (mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3")
				{
					// Heals go to the hero with the lowest current-to-max HP ratio, and on a tie
					// the earlier hero is kept. Example: ratios 0.8, 0.5, 0.5 select index 1. The
					// list must hold at least one hero, because index 0 is read after the loop.
					List<GameObject> heroList = mMainController.mDragonController.mHeroList;
					int lowestIndex = 0;
					for (int i = 1; i < heroList.Count; i++)
					{
						int maxHp = heroList[i].GetComponent<csHeroBase>().mMaxHp;
						int currHp = heroList[i].GetComponent<csHeroBase>().mCurrHp;
						int lowestMaxHp = heroList[lowestIndex].GetComponent<csHeroBase>().mMaxHp;
						int lowestCurrHp = heroList[lowestIndex].GetComponent<csHeroBase>().mCurrHp;
						float hpRate = (float)currHp / (float)maxHp;
						float lowestHpRate = (float)lowestCurrHp / (float)lowestMaxHp;
						if (hpRate < lowestHpRate)
						{
							lowestIndex = i;
						}
					}
					mMainController.mDragonSkillController.ActionSkillHeal(mSkillKey, heroList[lowestIndex], damage, mHealerHealAdd);
					return;
				}
				if (mSkillKey == "Skill_4")
				{
					List<GameObject> heroList = mMainController.mDragonController.mHeroList;
					int lowestIndex = 0;
					for (int i = 1; i < heroList.Count; i++)
					{
						int maxHp = heroList[i].GetComponent<csHeroBase>().mMaxHp;
						int currHp = heroList[i].GetComponent<csHeroBase>().mCurrHp;
						int lowestMaxHp = heroList[lowestIndex].GetComponent<csHeroBase>().mMaxHp;
						int lowestCurrHp = heroList[lowestIndex].GetComponent<csHeroBase>().mCurrHp;
						float hpRate = (float)currHp / (float)maxHp;
						float lowestHpRate = (float)lowestCurrHp / (float)lowestMaxHp;
						if (hpRate < lowestHpRate)
						{
							lowestIndex = i;
						}
					}
					// Skill_4 uses the same lowest-ratio target but also passes this hero to the
					// heal call.
					mMainController.mDragonSkillController.ActionSkillHeal(mSkillKey, heroList[lowestIndex], damage, mHealerHealAdd, this);
					return;
				}
				if (mSkillKey == "Skill_37")
				{
					// Skill_37 passes no heal target.
					mMainController.mDragonSkillController.ActionSkillHeal(mSkillKey, null, damage, mHealerHealAdd);
					return;
				}
				if (mSkillKey == "Skill_5" || mSkillKey == "Skill_6" || mSkillKey == "Skill_7")
				{
					mMainController.mDragonSkillController.ActionSkillBash(mSkillKey, mCurrentDir, mSelectEnemy, base.gameObject, damage, isCritical, multiValue);
					return;
				}
				if (mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23")
				{
					// Only Skill_23 passes the extra mDarkThunderAdd value to the magic call.
					if (mSkillKey == "Skill_23")
					{
						mMainController.mDragonSkillController.ActionSkillMagic(mSkillKey, damage, base.gameObject, null, isCritical, true, multiValue, mDarkThunderAdd);
					}
					else
					{
						mMainController.mDragonSkillController.ActionSkillMagic(mSkillKey, damage, base.gameObject, null, isCritical, true, multiValue);
					}
					return;
				}
				if (mSkillKey == "Skill_8" || mSkillKey == "Skill_9" || mSkillKey == "Skill_10" || mSkillKey == "Skill_11")
				{
					// The level argument for the sword aura comes from each key's own add value;
					// Skill_8 passes 0.
					float skillSwordLv = 0f;
					if (mSkillKey == "Skill_9")
					{
						skillSwordLv = mDarkSwordAuraAdd;
					}
					else if (mSkillKey == "Skill_10")
					{
						skillSwordLv = mAgainSwordAuraAdd;
					}
					else if (mSkillKey == "Skill_11")
					{
						skillSwordLv = mLightSwordAuraAdd;
					}
					mMainController.mDragonSkillController.ActionSkillSwordAura(mSkillKey, mCurrentDir, base.gameObject, damage, isCritical, multiValue, skillSwordLv);
					if (mSkillKey == "Skill_10")
					{
						// Counts Skill_10 repeats; AttackEnd compares this count with
						// mMaxAgainAttack to decide whether to swing again.
						mCurrentAgainAttack++;
					}
					return;
				}
				if (mSkillKey == "Skill_27" || mSkillKey == "Skill_28")
				{
					// Skill_27 and Skill_28 pass 0 where the other calls pass multiValue.
					mMainController.mDragonSkillController.ActionSkillEtc(mSkillKey, damage, base.gameObject, isCritical, mSelectEnemy, 0);
					return;
				}
				if (mSkillKey == "Skill_12" || mSkillKey == "Skill_13")
				{
					csBGMManager.PlayEffect("Sound_1_09_skill_whirlwind");
					// The multiplier is SkillPer divided by 100 and rounded up to a whole number,
					// so SkillPer 150 gives 2 and SkillPer 80 gives 1.
					float skillPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mSkillKey, "SkillPer"));
					skillPer *= 0.01f;
					skillPer = Mathf.Ceil(skillPer);
					// The whirlwind object is attached to the hero at its centre, and the hero
					// image is hidden while it spins.
					mWhirlwindObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/skill_Whirlwind", string.Empty);
					mWhirlwindObj.transform.parent = base.transform;
					mWhirlwindObj.transform.localScale = new Vector3(3.8f, 3.8f, 1f);
					mWhirlwindObj.transform.localPosition = Vector3.zero;
					mHeroImageObj.SetActive(false);
					int whirlwindDamage = (int)Mathf.Ceil((float)damage * skillPer);
					// The global skill add from the skill controller is applied as a fraction and
					// rounded up. Example: 300 damage with 0.25 becomes 300 + 75 = 375.
					mAllSkillDamageUp = mHeroButton.mMainController.mDragonSkillController.mSkillAdd;
					if (mAllSkillDamageUp > 0f)
					{
						float extraDamage = (float)whirlwindDamage * mAllSkillDamageUp;
						whirlwindDamage += (int)Mathf.Ceil(extraDamage);
					}
					mWhirldwindPos = Vector3.zero;
					mWhirlwindObj.GetComponent<csWhirlwindController>().ShowWhirlwind(whirlwindDamage, base.gameObject, isCritical, multiValue, false, false);
					// mWhirlwindState makes Update call WhirlwindMove and blocks FindTarget and
					// MoveToTartget. The attack and move flags are cleared so nothing else drives
					// the hero during the spin.
					mWhirlwindState = true;
					mIsAttack = false;
					mRandomMoveState = false;
					mMoveState = false;
					return;
				}
				if (mSkillKey == "Skill_33")
				{
					// Skill_33 shields the whole hero list with no source. Skill_55 and Skill_62
					// pass this hero as well.
					mMainController.mDragonSkillController.ActionShield(mSkillKey, mMainController.mDragonController.mHeroList, null);
					return;
				}
				if (mSkillKey == "Skill_40")
				{
					mMainController.mDragonSkillController.ActionSkillAggro(mSkillKey, base.gameObject);
					return;
				}
				if (mSkillKey == "Skill_42")
				{
					mMainController.mDragonSkillController.ActionSkillEtc(mSkillKey, damage, base.gameObject, isCritical, mSelectEnemy, multiValue);
					return;
				}
				if (mSkillKey == "Skill_46")
				{
					mMainController.mDragonSkillController.ActionSpeedUp(this);
					return;
				}
				if (mSkillKey == "Skill_24")
				{
					mMainController.mDragonSkillController.ActionSkillMagic(mSkillKey, damage, base.gameObject, mSelectEnemy, isCritical, true, multiValue, mMeteorAdd);
					return;
				}
				if (mSkillKey == "Skill_55")
				{
					mMainController.mDragonSkillController.ActionShield(mSkillKey, mMainController.mDragonController.mHeroList, base.gameObject);
					return;
				}
				if (mSkillKey == "Skill_62")
				{
					mMainController.mDragonSkillController.ActionShield(mSkillKey, mMainController.mDragonController.mHeroList, base.gameObject);
					return;
				}
				if (mSkillKey == "Skill_65")
				{
					mMainController.mDragonSkillController.ActionSkillMagic(mSkillKey, damage, base.gameObject, mSelectEnemy, isCritical, true, multiValue);
					return;
				}
			}
			else
			{
				// When the boss flag blocks skills, the pending skill is dropped, the chain count
				// is reset, and a plain attack is made instead.
				mIsSkill = false;
				mCurrentAgainAttack = 0;
				HeroNormalAttack();
			}
		}
		else
		{
			// This branch handles having no target: only a pending skill fires. It adds no
			// Skill_83 crit bonus and plays no start sound, and it dispatches through an else-if
			// chain with the same keys and arguments as the branch with a target.
			string bossSkillState = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
			if (bossSkillState != "Y" || mAbsoluteObj != null)
			{
				if (mIsSkill)
				{
					if (mCurrentAgainAttack == 0)
					{
						GameObject skillStartFx = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart", string.Empty);
						skillStartFx.transform.position = base.transform.position;
					}
					bool isCritical = false;
					float criRoll = UnityEngine.Random.Range(0f, 100f);
					int damage = mAttack;
					float criMultiplier = 0.5f;
					float criChance = mCri;
					if (mAllCriAdd > 0f)
					{
						criChance += mAllCriAdd;
					}
					if (mAllCriAddSkill > 0.0)
					{
						criChance += (float)mAllCriAddSkill;
					}
					if (criChance > 90f)
					{
						criChance = 90f;
					}
					int criDamage = 0;
					if (criRoll < criChance)
					{
						if (mAllCriValueAdd > 0f)
						{
							criMultiplier += mAllCriValueAdd;
						}
						if (mSkill_50_CriAtkAdd > 0f)
						{
							criMultiplier += mSkill_50_CriAtkAdd;
						}
						isCritical = true;
						criDamage = (int)((float)damage * criMultiplier);
					}
					damage = AttackDamageSetting(mAttack);
					damage += criDamage;
					int multiValue = AddDamage();
					mIsSkill = false;
					// Heal targeting here is the same lowest-ratio search as in the branch with a
					// target.
					if (mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3")
					{
						List<GameObject> heroList = mMainController.mDragonController.mHeroList;
						int lowestIndex = 0;
						for (int i = 1; i < heroList.Count; i++)
						{
							int maxHp = heroList[i].GetComponent<csHeroBase>().mMaxHp;
							int currHp = heroList[i].GetComponent<csHeroBase>().mCurrHp;
							int lowestMaxHp = heroList[lowestIndex].GetComponent<csHeroBase>().mMaxHp;
							int lowestCurrHp = heroList[lowestIndex].GetComponent<csHeroBase>().mCurrHp;
							float hpRate = (float)currHp / (float)maxHp;
							float lowestHpRate = (float)lowestCurrHp / (float)lowestMaxHp;
							if (hpRate < lowestHpRate)
							{
								lowestIndex = i;
							}
						}
						mMainController.mDragonSkillController.ActionSkillHeal(mSkillKey, heroList[lowestIndex], damage, mHealerHealAdd);
					}
					else if (mSkillKey == "Skill_4")
					{
						List<GameObject> heroList = mMainController.mDragonController.mHeroList;
						int lowestIndex = 0;
						for (int i = 1; i < heroList.Count; i++)
						{
							int maxHp = heroList[i].GetComponent<csHeroBase>().mMaxHp;
							int currHp = heroList[i].GetComponent<csHeroBase>().mCurrHp;
							int lowestMaxHp = heroList[lowestIndex].GetComponent<csHeroBase>().mMaxHp;
							int lowestCurrHp = heroList[lowestIndex].GetComponent<csHeroBase>().mCurrHp;
							float hpRate = (float)currHp / (float)maxHp;
							float lowestHpRate = (float)lowestCurrHp / (float)lowestMaxHp;
							if (hpRate < lowestHpRate)
							{
								lowestIndex = i;
							}
						}
						mMainController.mDragonSkillController.ActionSkillHeal(mSkillKey, heroList[lowestIndex], damage, mHealerHealAdd, this);
					}
					else if (mSkillKey == "Skill_37")
					{
						mMainController.mDragonSkillController.ActionSkillHeal(mSkillKey, null, damage, mHealerHealAdd);
					}
					else if (mSkillKey == "Skill_5" || mSkillKey == "Skill_6" || mSkillKey == "Skill_7")
					{
						mMainController.mDragonSkillController.ActionSkillBash(mSkillKey, mCurrentDir, mSelectEnemy, base.gameObject, damage, isCritical, multiValue);
					}
					else if (mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23")
					{
						if (mSkillKey == "Skill_23")
						{
							mMainController.mDragonSkillController.ActionSkillMagic(mSkillKey, damage, base.gameObject, null, isCritical, true, multiValue, mDarkThunderAdd);
						}
						else
						{
							mMainController.mDragonSkillController.ActionSkillMagic(mSkillKey, damage, base.gameObject, null, isCritical, true, multiValue);
						}
					}
					else if (mSkillKey == "Skill_8" || mSkillKey == "Skill_9" || mSkillKey == "Skill_10" || mSkillKey == "Skill_11")
					{
						float skillSwordLv = 0f;
						if (mSkillKey == "Skill_9")
						{
							skillSwordLv = mDarkSwordAuraAdd;
						}
						else if (mSkillKey == "Skill_10")
						{
							skillSwordLv = mAgainSwordAuraAdd;
						}
						else if (mSkillKey == "Skill_11")
						{
							skillSwordLv = mLightSwordAuraAdd;
						}
						mMainController.mDragonSkillController.ActionSkillSwordAura(mSkillKey, mCurrentDir, base.gameObject, damage, isCritical, multiValue, skillSwordLv);
						if (mSkillKey == "Skill_10")
						{
							mCurrentAgainAttack++;
						}
					}
					else if (mSkillKey == "Skill_27" || mSkillKey == "Skill_28")
					{
						mMainController.mDragonSkillController.ActionSkillEtc(mSkillKey, damage, base.gameObject, isCritical, mSelectEnemy, 0);
					}
					else if (mSkillKey == "Skill_12" || mSkillKey == "Skill_13")
					{
						csBGMManager.PlayEffect("Sound_1_09_skill_whirlwind");
						float skillPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mSkillKey, "SkillPer"));
						skillPer *= 0.01f;
						skillPer = Mathf.Ceil(skillPer);
						mWhirlwindObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/skill_Whirlwind", string.Empty);
						mWhirlwindObj.transform.parent = base.transform;
						mWhirlwindObj.transform.localScale = new Vector3(3.8f, 3.8f, 1f);
						mWhirlwindObj.transform.localPosition = Vector3.zero;
						mHeroImageObj.SetActive(false);
						int whirlwindDamage = (int)Mathf.Ceil((float)damage * skillPer);
						mAllSkillDamageUp = mHeroButton.mMainController.mDragonSkillController.mSkillAdd;
						if (mAllSkillDamageUp > 0f)
						{
							float extraDamage = (float)whirlwindDamage * mAllSkillDamageUp;
							whirlwindDamage += (int)Mathf.Ceil(extraDamage);
						}
						mWhirldwindPos = Vector3.zero;
						mWhirlwindObj.GetComponent<csWhirlwindController>().ShowWhirlwind(whirlwindDamage, base.gameObject, isCritical, multiValue, false, false);
						mWhirlwindState = true;
						mIsAttack = false;
						mRandomMoveState = false;
						mMoveState = false;
					}
					else if (mSkillKey == "Skill_33")
					{
						mMainController.mDragonSkillController.ActionShield(mSkillKey, mMainController.mDragonController.mHeroList, null);
					}
					else if (mSkillKey == "Skill_40")
					{
						mMainController.mDragonSkillController.ActionSkillAggro(mSkillKey, base.gameObject);
					}
					else if (mSkillKey == "Skill_42")
					{
						mMainController.mDragonSkillController.ActionSkillEtc(mSkillKey, damage, base.gameObject, isCritical, mSelectEnemy, multiValue);
					}
					else if (mSkillKey == "Skill_46")
					{
						mMainController.mDragonSkillController.ActionSpeedUp(this);
					}
					else if (mSkillKey == "Skill_24")
					{
						mMainController.mDragonSkillController.ActionSkillMagic(mSkillKey, damage, base.gameObject, mSelectEnemy, isCritical, true, multiValue, mMeteorAdd);
					}
					else if (mSkillKey == "Skill_55")
					{
						mMainController.mDragonSkillController.ActionShield(mSkillKey, mMainController.mDragonController.mHeroList, base.gameObject);
					}
					else if (mSkillKey == "Skill_62")
					{
						mMainController.mDragonSkillController.ActionShield(mSkillKey, mMainController.mDragonController.mHeroList, base.gameObject);
					}
					else if (mSkillKey == "Skill_65")
					{
						mMainController.mDragonSkillController.ActionSkillMagic(mSkillKey, damage, base.gameObject, mSelectEnemy, isCritical, true, multiValue);
					}
				}
			}
			else
			{
				// With no enemy selected, HeroNormalAttack only plays its attack sound and deals
				// no damage.
				mIsSkill = false;
				mCurrentAgainAttack = 0;
				HeroNormalAttack();
			}
		}
	}

	/// <summary>
	/// Rolls a crit the same way as the skill branches, but without the Skill_83 bonus. It then
	/// builds the damage and plays a sound chosen by mAttackType before damaging the selected
	/// enemy.
	/// </summary>
	private void HeroNormalAttack()
	{
		bool isCritical = false;
		float criRoll = UnityEngine.Random.Range(0f, 100f);
		int damage = mAttack;
		float criMultiplier = 0.5f;
		float criChance = mCri;
		if (mAllCriAdd > 0f)
		{
			criChance += mAllCriAdd;
		}
		if (mAllCriAddSkill > 0.0)
		{
			criChance += (float)mAllCriAddSkill;
		}
		if (criChance > 90f)
		{
			criChance = 90f;
		}
		int criDamage = 0;
		if (criRoll < criChance)
		{
			if (mAllCriValueAdd > 0f)
			{
				criMultiplier += mAllCriValueAdd;
			}
			if (mSkill_50_CriAtkAdd > 0f)
			{
				criMultiplier += mSkill_50_CriAtkAdd;
			}
			isCritical = true;
			criDamage = (int)((float)damage * criMultiplier);
		}
		damage = AttackDamageSetting(mAttack);
		damage += criDamage;
		int multiValue = AddDamage();
		bool isKnuckBack = false;
		if (mStunPerAdd > 0f)
		{
			float stunRoll = UnityEngine.Random.Range(0, 100);
			if (stunRoll <= mStunPerAdd)
			{
				isKnuckBack = true;
			}
		}
		// Attack types other than these three play no sound.
		if (mAttackType == "Spear")
		{
			csBGMManager.PlayEffect("Sound_2_06_attack_lance");
		}
		else if (mAttackType == "Sturn")
		{
			csBGMManager.PlayEffect("Sound_2_08_attack_axe");
		}
		else if (mAttackType == "Short")
		{
			csBGMManager.PlayEffect("Sound_2_01_attack_sword");
		}
		if (mSelectEnemy != null)
		{
			csEnemyBase enemy = mSelectEnemy.GetComponent<csEnemyBase>();
			if (isCritical)
			{
				GameObject criEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectCri", string.Empty);
				criEffect.transform.position = base.transform.position;
			}
			// With mSwordSplashDamage on, damage goes to each listed target within 0.3 units of
			// the selected enemy. The list holds only the dragon object.
			if (mSwordSplashDamage)
			{
				List<GameObject> splashTargets = new List<GameObject>();
				splashTargets.Add(mMainController.mDragonController.mDragonObj);
				for (int i = 0; i < splashTargets.Count; i++)
				{
					if (splashTargets[i] != null && mSelectEnemy != null)
					{
						float distance = Vector2.Distance(mSelectEnemy.transform.position, splashTargets[i].transform.position);
						if (distance <= 0.3f)
						{
							csEnemyBase splashEnemy = splashTargets[i].GetComponent<csEnemyBase>();
							int splashDamage = damage;
							// The boss multiplier replaces the damage instead of adding to it: 200
							// damage with mBossDamageAdd 1.5 becomes 300.
							if (splashEnemy.mIsBoss && mBossDamageAdd > 0f)
							{
								splashDamage = (int)((float)damage * mBossDamageAdd);
							}
							// If either skill slot holds Skill_28, SkillBloodSucking receives the
							// final damage before it is applied.
							if (mSkillKey_1 == "Skill_28" || mSkillKey_2 == "Skill_28")
							{
								SkillBloodSucking(splashDamage);
							}
							splashEnemy.SubHp(splashDamage, isCritical, base.gameObject, true, false, 0f, false, multiValue, mEnemyResistDown, false, false, false, false);
						}
					}
				}
			}
			else
			{
				int finalDamage = damage;
				if (enemy.mIsBoss && mBossDamageAdd > 0f)
				{
					finalDamage = (int)((float)damage * mBossDamageAdd);
				}
				if (mSkillKey_1 == "Skill_28" || mSkillKey_2 == "Skill_28")
				{
					SkillBloodSucking(finalDamage);
				}
				enemy.SubHp(finalDamage, isCritical, base.gameObject, true, false, 0f, false, multiValue, mEnemyResistDown, false, false, false, false);
			}
			if (mSelectEnemy != null)
			{
				GameObject slashEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultSlashEffect", string.Empty);
				slashEffect.transform.position = mSelectEnemy.transform.position;
			}
		}
	}

	/// <summary>
	/// Each percentage bonus multiplies the attack after the Skill_84 flat add and is rounded up on
	/// its own before being summed, so the bonuses do not compound; only the pet bonus at the end
	/// scales the running total. Example: _att 100 plus a Skill_84 value of 20 gives 120.
	/// mAllAttAdd 0.1 then adds 12 for 132, and mDamageUp 0.25 adds 30 for 162. An equipped pet
	/// adds 24 (162 × 0.15 = 24.3, truncated), for 186.
	/// </summary>
	private int AttackDamageSetting(int _att)
	{
		int result = _att;
		if (mSkill84AttackUpValue > 0)
		{
			// _att is raised too, so every later bonus is computed from the value that includes
			// the flat add.
			result = (_att += mSkill84AttackUpValue);
		}
		// The Skill_51 bonus applies only while mMoneyState is set. When mAngelSkillOff is set,
		// mAngelSkillOffValue is added to the rate both here and in the next block.
		if (mSkill_51_AtkAdd > 0f && mMoneyState)
		{
			float rate = mSkill_51_AtkAdd;
			if (mAngelSkillOff)
			{
				rate += mAngelSkillOffValue;
			}
			float bonus = (float)_att * rate;
			bonus = Mathf.Ceil(bonus);
			result += (int)bonus;
		}
		// This block runs whenever mAngelSkillOffValue is positive, even if mAllAttAdd is zero,
		// but it adds that value to the rate only while mAngelSkillOff is set.
		if (mAllAttAdd > 0f || mAngelSkillOffValue > 0f)
		{
			float rate = mAllAttAdd;
			if (mAngelSkillOff)
			{
				rate += mAngelSkillOffValue;
			}
			float bonus = (float)_att * rate;
			bonus = Mathf.Ceil(bonus);
			result += (int)bonus;
		}
		if (mMoneyState && mAllGoldMaxAttAdd > 0f)
		{
			float bonus = (float)_att * mAllGoldMaxAttAdd;
			bonus = Mathf.Ceil(bonus);
			result += (int)bonus;
		}
		if (mDamageUpSkill > 0f)
		{
			float bonus = (float)_att * mDamageUpSkill;
			bonus = Mathf.Ceil(bonus);
			result += (int)bonus;
		}
		if (mFriendAttAdd > 0f)
		{
			float bonus = (float)_att * mFriendAttAdd;
			bonus = Mathf.Ceil(bonus);
			result += (int)bonus;
		}
		if (mDamageUp > 0f)
		{
			float bonus = (float)_att * mDamageUp;
			bonus = Mathf.Ceil(bonus);
			result += (int)bonus;
		}
		// The full-HP bonus applies only when current HP exactly equals max HP.
		if (mMaxHp == mCurrHp && mHpMaxAtkAdd > 0f)
		{
			float bonus = (float)_att * mHpMaxAtkAdd;
			bonus = Mathf.Ceil(bonus);
			result += (int)bonus;
		}
		if (mSkill72AttAdd > 0f)
		{
			float bonus = (float)_att * mSkill72AttAdd;
			bonus = Mathf.Ceil(bonus);
			result += (int)bonus;
		}
		if (mSelectEnemy != null)
		{
			csEnemyBase enemy = mSelectEnemy.GetComponent<csEnemyBase>();
			// The boss bonus counts both bosses and middle bosses.
			if (enemy.mIsBoss || enemy.mIsMiddleBoss)
			{
				if (mAllBossAttAdd > 0f)
				{
					float bonus = (float)_att * mAllBossAttAdd;
					bonus = Mathf.Ceil(bonus);
					result += (int)bonus;
				}
			}
		}
		if (mDragonAttAdd > 0f)
		{
			float bonus = (float)_att * mDragonAttAdd;
			bonus = Mathf.Ceil(bonus);
			result += (int)bonus;
		}
		string petEquipState = csPlayerSecure.GetInstance().GetString("Pet_2_EquipState");
		if (petEquipState == "Y")
		{
			// The pet bonus is 15% of the total so far, truncated toward zero.
			result += (int)((float)result * 0.15);
		}
		return result;
	}

	/// <summary>
	/// Outside a Skill_10 chain, it waits mAttackSpeed (halved under mSkillSpeedUp) and then either
	/// swings again at a live target or searches for a new one; the IsInvoking checks stop
	/// duplicate timers. Inside a chain, it replays the attack until mMaxAgainAttack is reached,
	/// then restores animator speed and searches again.
	/// </summary>
	public override void AttackEnd()
	{
		if (mDie)
		{
			return;
		}
		if (!mIsAgainAttack)
		{
			float delay = mAttackSpeed;
			if (mSkillSpeedUp)
			{
				delay /= 2f;
			}
			if (mSelectEnemy != null)
			{
				if (!mSelectEnemy.GetComponent<csEnemyBase>().mDieState)
				{
					if (!IsInvoking("SettingAttack"))
					{
						Invoke("SettingAttack", delay);
					}
				}
				else if (!IsInvoking("AttackEndFindTarget"))
				{
					Invoke("AttackEndFindTarget", delay);
				}
			}
			else if (!IsInvoking("AttackEndFindTarget"))
			{
				Invoke("AttackEndFindTarget", delay);
			}
		}
		else if (mSkillKey == "Skill_10")
		{
			// Each repeat sets mIsSkill again, so AttackTiming fires another sword aura and raises
			// the count. With mMaxAgainAttack 3, the aura fires three times in all: after counts 1
			// and 2 it replays, and at 3 the chain stops.
			if (mCurrentAgainAttack < mMaxAgainAttack)
			{
				csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");
				mIsSkill = true;
				mAnimation.PlayAttack();
			}
			else
			{
				mIsAgainAttack = false;
				mIsSkill = false;
				// The speed returns to 2 under mSpeedUpState and to 1 otherwise, undoing the
				// fourfold speed set in HeroAttack.
				if (!mSpeedUpState)
				{
					mAnimation.mAnimator.speed = 1f;
				}
				else
				{
					mAnimation.mAnimator.speed = 2f;
				}
				mCurrentAgainAttack = 0;
				if (!IsInvoking("AttackEndFindTarget"))
				{
					// This delay uses the plain mAttackSpeed, without the mSkillSpeedUp halving.
					Invoke("AttackEndFindTarget", mAttackSpeed);
				}
			}
		}
	}

	/// <summary>
	/// Skipped while the hero is walking so the walk is not interrupted. Clearing mIsAttack lets
	/// trigger contacts and the attack path work again.
	/// </summary>
	private void AttackEndFindTarget()
	{
		if (!mMoveState && !mDie)
		{
			mIsAttack = false;
			FindTarget();
		}
	}

	/// <summary>
	/// This is the delayed follow-up swing scheduled by AttackEnd. It does nothing if mIsAttack was
	/// cleared meanwhile, for example by MoveToTartget. Before calling HeroAttack it faces the
	/// target by comparing x positions, and a dead or missing target leads to a new search.
	/// </summary>
	public override void SettingAttack()
	{
		if (mIsAttack && !mDie)
		{
			if (mSelectEnemy != null)
			{
				if (!mSelectEnemy.GetComponent<csEnemyBase>().mDieState)
				{
					if (base.transform.position.x < mSelectEnemy.transform.position.x)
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
					FindTarget();
				}
			}
			else
			{
				FindTarget();
			}
		}
	}

	/// <summary>
	/// Called every frame from Update while mMoveState is set. It steps toward mMoveTargetPos on
	/// the hero's own row, keeps the dragon controller's left and right lists up to date, and
	/// switches to attacking once the enemy is in range or the target point is reached.
	/// </summary>
	public override void MoveToTartget()
	{
		if (mMoveState && !mWhirlwindState)
		{
			mAnimation.PlayMove();
			mIsAttack = false;
			// Cancelling a pending SettingAttack stops a queued swing from firing in the middle of
			// a walk.
			if (IsInvoking("SettingAttack"))
			{
				CancelInvoke("SettingAttack");
			}
			mMoveTargetPos.y = base.transform.position.y;
			if (mMoveTargetPos.x > base.transform.position.x)
			{
				mDirection = true;
				mCurrentDir = true;
				base.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
			}
			else
			{
				mDirection = false;
				mCurrentDir = false;
				base.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
			}
			// mSpeedUpState and mSkillSpeedUp each double the speed, for up to four times in all.
			// Reaching mMaxMoney without mGoldMaxMoveSpeed overrides everything with a fixed 0.1
			// under speed-up, or 0.3 otherwise.
			float speed = mMoveSpeed;
			if (mSpeedUpState)
			{
				speed *= 2f;
			}
			if (mSkillSpeedUp)
			{
				speed *= 2f;
			}
			if (mMoney >= mMaxMoney && !mGoldMaxMoveSpeed)
			{
				if (mSpeedUpState)
				{
					speed = 0.1f;
				}
				else
				{
					speed = 0.3f;
				}
			}
			// MoveTowards never overshoots, so the hero lands exactly on the target when the step
			// is longer than the remaining distance; z is forced to 0.
			Vector2 nextPos = Vector2.MoveTowards(new Vector3(base.transform.position.x, base.transform.position.y), mMoveTargetPos, Time.deltaTime * speed);
			base.transform.position = new Vector3(nextPos.x, nextPos.y, 0f);
			// An x above 0.1 counts as the right side. This step puts the hero into one side list
			// and takes it out of the other.
			if (nextPos.x > 0.1f)
			{
				if (mMainController.mDragonController.mLeftCharacter.Contains(this))
				{
					mMainController.mDragonController.mLeftCharacter.Remove(this);
				}
				if (!mMainController.mDragonController.mRightCharacter.Contains(this))
				{
					mMainController.mDragonController.mRightCharacter.Add(this);
				}
			}
			else
			{
				if (mMainController.mDragonController.mRightCharacter.Contains(this))
				{
					mMainController.mDragonController.mRightCharacter.Remove(this);
				}
				if (!mMainController.mDragonController.mLeftCharacter.Contains(this))
				{
					mMainController.mDragonController.mLeftCharacter.Add(this);
				}
			}
			float targetDistance = Vector2.Distance(base.transform.position, mMoveTargetPos);
			// Arriving within 0.01 units ends the walk: the hero attacks if a target exists and
			// otherwise searches again.
			if (targetDistance < 0.01f)
			{
				mIsSelectEnemyMove = false;
				mMoveState = false;
				mAnimation.PlayIdel();
				if (mIsAttackState && mSelectEnemy != null)
				{
					mIsAttack = true;
					mRandomMoveState = false;
					mMoveState = false;
					HeroAttack(mDirection);
				}
				else if (mIsAttackState && mSelectEnemy == null)
				{
					mIsSelectEnemyMove = false;
					mIsAttack = false;
					mMoveState = false;
					mRandomMoveState = false;
					FindTarget();
				}
			}
			// Separately from arrival, each frame checks the full distance to the enemy, including
			// y, so the hero stops as soon as it is within mRange.
			if (mIsAttackState)
			{
				if (mSelectEnemy != null)
				{
					float enemyDistance = Vector2.Distance(base.transform.position, mSelectEnemy.transform.position);
					if (enemyDistance <= mRange)
					{
						mIsSelectEnemyMove = false;
						mIsAttack = true;
						mMoveState = false;
						mRandomMoveState = false;
						HeroAttack(mCurrentDir);
					}
				}
				else if (mIsSelectEnemyMove)
				{
					mIsSelectEnemyMove = false;
					mIsAttack = false;
					mMoveState = false;
					mRandomMoveState = false;
					FindTarget();
				}
			}
		}
	}

	/// <summary>
	/// Considers only the dragon object, and ignores it when dead or flagged mIsOre. Within 4 units
	/// and with x strictly between -1.7 and 1.7, it becomes the target and is attacked or
	/// approached. Beyond 4 units the hero switches to random movement with a zeroed random
	/// position. The method returns early while the hero is spinning, moving, dead or not yet
	/// playing.
	/// </summary>
	public override void FindTarget()
	{
		if (mWhirlwindState || !mIsPlay || mDie || mMoveState)
		{
			return;
		}
		if (IsInvoking("SettingAttack"))
		{
			CancelInvoke("SettingAttack");
		}
		GameObject dragonObj = mMainController.mDragonController.mDragonObj;
		if (dragonObj != null)
		{
			csEnemyBase dragon = dragonObj.GetComponent<csEnemyBase>();
			if (!dragon.mDieState && !dragon.mIsOre)
			{
				float distance = Vector2.Distance(base.transform.position, dragonObj.transform.position);
				// Within 4 units but outside the x band nothing changes, and mSelectEnemy keeps
				// whatever value it had.
				if (distance <= 4f)
				{
					if (dragonObj.transform.position.x > -1.7f && dragonObj.transform.position.x < 1.7f)
					{
						mSelectEnemy = dragonObj;
						mMoveState = false;
						mRandomMoveState = false;
						if (distance <= mRange)
						{
							if (mSelectEnemy.transform.position.x > base.transform.position.x)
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
							// Marks the walk as a chase, so MoveToTartget searches again if the
							// enemy disappears on the way.
							mIsSelectEnemyMove = true;
							mMoveTargetPos = mSelectEnemy.transform.position;
							mMoveState = true;
							mIsAttack = false;
						}
					}
				}
				else if (!mRandomMoveState)
				{
					mMoveRandomPos = Vector3.zero;
					mRandomMoveState = true;
					mIsAttack = false;
				}
			}
		}
	}

	/// <summary>
	/// Turns combat on. If this runs before StartUpdate, FindTarget returns early and StartUpdate
	/// repeats the search once play begins.
	/// </summary>
	public override void AttackPlay()
	{
		mIsAttackState = true;
		FindTarget();
	}
}
