/*
 * Runs one hero's automatic combat loop. Once mIsPlay is set, Update handles touch input and then
 * whichever movement flags are on: walking to a target, wandering to a random x, or the whirlwind
 * move. FindTarget picks an enemy from the shared enemy container and either calls HeroAttack or
 * sets a walk target, and trigger contacts can also pick or confirm a target. HeroAttack turns the
 * hero, closes the distance, decides whether a skill fires, and starts the attack animation.
 * AttackTiming then applies the hit, and AttackEnd uses Invoke to schedule the next SettingAttack
 * or a new search. All of these share the mMoveState, mRandomMoveState, mWhirlwindState,
 * mIsAttack, mIsSkill and mSelectEnemy flags.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every field used here comes from csHeroBase. The overrides below replace its attack, movement
/// and targeting steps for this hero.
/// </summary>
public class csHeroController : csHeroBase {

    public csHeroController()
    {

    }

    void Start()
    {
        
       // StartUpdate is invoked by its string name one second after Start, so renaming that method
       // also means changing this string.
       Invoke("StartUpdate", 1f);	
    }
    
    // Update is called once per frame
    void Update()
    {
        // Nothing moves or attacks until mIsPlay is true, and nothing runs once mDie is set. The
        // three movement flags are tested one after another, not as alternatives, but
        // MoveToTartget and MoveToRandom both do nothing while mWhirlwindState is true.
        if (mIsPlay && mDie == false) {
            HeroThouch();
            if (mMoveState)
            {
                MoveToTartget();
            }
            if (mRandomMoveState)
            {
                MoveToRandom();
            }
            if (mWhirlwindState)
            {
                WhirlwindMove();
            }
           
        }

    }

    /// <summary>
    /// Contacts only matter while playing, alive and not already in an attack. Enemy contacts pick
    /// or confirm a target, and wall contacts stop movement and start a new search.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (mIsPlay && mIsAttack == false && mDie == false)
        {
          
            if (other.tag == "enemy")
            {
				// There are two cases. A hero standing still with no target takes the enemy it
				// touched. A hero walking toward a target stops and attacks only when the body it
				// touched is that same target.
				if(mMoveState == false)
				{
					if(mSelectEnemy == null)
					{
						Vector3 tmpPos = other.gameObject.transform.position;
						// The x band is exclusive (-1.71 to 1.71), and ore enemies are never taken
						// here. FindTarget uses a slightly narrower band of 1.70.
						if(tmpPos.x > -1.71f && tmpPos.x < 1.71f && other.gameObject.GetComponent<csEnemyBase>().mIsOre == false)
						{
							mSelectEnemy = other.gameObject;
							// Both movement flags are cleared before HeroAttack, so the range
							// check in HeroAttack alone decides whether the hero walks again.
							mMoveState = false;
							mRandomMoveState = false;
							// true means the enemy is to the right of the hero, and HeroAttack
							// turns the hero to face that way.
							if((other.gameObject.transform.position.x) > this.transform.position.x)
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
						Vector3 tmpPos = other.gameObject.transform.position;
						if(tmpPos.x > -1.71f && tmpPos.x < 1.71f && other.gameObject == mSelectEnemy)
						{
							// The distance is measured to the stored walk target mMoveTargetPos,
							// not to the enemy's current position. For example, with mRange 0.5
							// and the walk target 0.3 away, the hero stops and attacks.
							float tmpDis = Vector2.Distance(transform.localPosition, mMoveTargetPos);
							if(tmpDis < mRange)
							{
                                mMoveState = false;
                                mRandomMoveState = false;
                                mIsAttack = true;
                                // This reuses the facing stored when the walk began, not the side
                                // the enemy is on now.
                                HeroAttack(mDirection);
							}
						}
					}
				}
            }
			else if(other.tag == "Wall")
			{
				// Hitting a wall outside an attack resets both walk targets. Vector3.zero in
				// mMoveRandomPos is the "no point chosen" marker, so the next wander picks a fresh
				// point after FindTarget runs.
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

    /// <summary>
    /// Turns the hero to face _direction, then checks the selected enemy. A dead enemy leads to a
    /// delayed search. An out-of-range enemy starts a walk. An enemy in range gets an attack, with
    /// a possible skill. With no selected enemy, the method only turns the hero.
    /// </summary>
    public override void HeroAttack(bool _direction)
    {
        if (mDie == false)
        {
            // Rotation 0 faces right and a y rotation of 180 mirrors the hero to face left.
            // mDirection and mCurrentDir are always kept equal here.
            if (_direction == true)
            {
                mDirection = true;
                mCurrentDir = true;
                this.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
            }
            else if (_direction == false)
            {
                mDirection = false;
                mCurrentDir = false;
                this.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
            }
		
            if (mSelectEnemy != null) {
                
                if (mSelectEnemy.GetComponent<csEnemyBase>().mDieState == false)
                {
                    // Copying the hero's y into the enemy position makes the range check
                    // horizontal only. Example: enemy at (1.0, 2.0), hero at (0.2, 0.5), mRange
                    // 0.6. The distance is 0.8, which is more than 0.6, so the hero walks toward
                    // (1.0, 0.5).
                    Vector2 myPos = mSelectEnemy.transform.position;
                    myPos.y = this.transform.position.y;

                    float mydis = Vector2.Distance(myPos, this.transform.position);
				    if (mydis > mRange) {
					    // Setting mMoveState makes Update call MoveToTartget from the next frame
					    // on. Clearing mIsAttack lets trigger contacts act again during the walk.
					    mMoveTargetPos = myPos;
					    mMoveState = true;
					    mIsAttack = false;					                 
				    } else {                                     

                        // When the stored "Boss_Skill_7" value is "Y" and mAbsoluteObj is null,
                        // the skill roll is skipped completely and the else branch plays a plain
                        // attack.
                        string absoluteSkill7State = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
                        if (absoluteSkill7State != "Y" || mAbsoluteObj != null)
                        {                        
					        string tmpSkillAutoState = csPlayerSecure.GetInstance().GetString("SkillAutoState");
					        // The int overload of Random.Range excludes its upper bound, so the
					        // roll is 0–99.
					        int ranValue = UnityEngine.Random.Range(0, 100);
					        // Bonuses are only added when the base chance mSkillPer is non-zero,
					        // and the total is capped at 50. Example: 30 + 15 + 10 = 55, which is
					        // cut to 50, so rolls 0–49 succeed (50%). A pending mSkill82State
					        // bypasses the roll entirely.
					        float tmpSkillPer = mSkillPer;
					        if(tmpSkillPer != 0)
					        {
						        if(mAllSkillPerAdd > 0)
						        {
						        	tmpSkillPer += mAllSkillPerAdd;
						        }
						        if(mSkillPerAdd > 0)
						        {
						        	tmpSkillPer += mSkillPerAdd;
						        }
					        }
					        if(tmpSkillPer > 50f)
					        {
						        tmpSkillPer = 50f;
					        }

					        if (ranValue < tmpSkillPer || mSkill82State == true)
					        { 	
                                // Unless "SkillAutoState" is "Y", a qualifying skill spawns a
                                // button for the player instead of firing by itself. In auto mode
                                // the else branch sets mIsSkill directly.
                                if(tmpSkillAutoState != "Y")
                                {
						                // Only one skill button can exist at a time, and none is
						                // offered while the whirlwind runs.
						                if(mWhirlwindState == false && mSkillButtonObj == null)
						                {
							                // Skill_4 and Skill_57 are offered only when no
							                // healing field exists. Skill_42 is offered only while
							                // mAttackPlusAdd is 0 or below. Skill_33, Skill_46,
							                // Skill_55 and Skill_62 each need their own state flag
							                // to be true. Every other key is always offered.
							                bool skillOn = false;
							                if(mSkillKey == "Skill_4")
							                {
								                if(mHealingFieldObj == null)
								                {
									                skillOn = true;
								                }
							                }
							                else if(mSkillKey == "Skill_33")
							                {
								                if(mTinaShield == true)
								                {
									                skillOn =  true;
								                }
							                }
                                            else if (mSkillKey == "Skill_42")
                                            {
                                                if (mAttackPlusAdd <= 0)
                                                {
                                                    skillOn = true;
                                                }
                                            }
                                            else if (mSkillKey == "Skill_46")
                                            {
                                                if (mSkillSpeedUpState == true)
                                                {
                                                    skillOn = true;
                                                }
                                            }
                                            else if (mSkillKey == "Skill_55")
                                            {
                                                if (mAbsolute == true)
                                                {
                                                    skillOn = true;
                                                }
                                            }
                                            else if (mSkillKey == "Skill_57")
                                            {
                                                if (mHealingFieldObj == null)
                                                {
                                                    skillOn = true;
                                                }
                                            }
                                            else if (mSkillKey == "Skill_62")
                                            {
                                                if (mImmortalityState == true)
                                                {
                                                    skillOn = true;
                                                }
                                            }
							                else
							                {
								                skillOn = true;
							                }


                                            // This is the double-skill roll. A qualifying skill
                                            // rolls against Skill_82's SkillPer from the skill
                                            // XML, and success sets mSkill82State, which forces
                                            // the skill on the next HeroAttack through the check
                                            // above. With SkillPer 20, rolls 0–20 succeed, which
                                            // is 21 of 100 outcomes. int.Parse throws if the XML
                                            // value is not an integer.
                                            if (skillOn == true && mSkill82State == false && mSkill82DoubleSkill == true)
                                            {
                                                int tmpValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_82", "SkillPer"));          
                                                int ranValue2 = UnityEngine.Random.Range(0, 100);
                                                if (ranValue2 <= tmpValue)
                                                {
                                                    mSkill82State = true;
                                                }
                                            }
                                            else if (skillOn == true && mSkill82State == true)
                                            {
                                                // The pending double skill is used up here, so the
                                                // forced skill happens only once.
                                                skillOn = true;
                                                mSkill82State = false;
                                            }

                                            

                                            // The button is suppressed while mAngelSkillOff is set
                                            // or a silence object exists, even though
                                            // mSkill82State may already have been changed above.
                                            if (skillOn == true && mAngelSkillOff == false && mSilenceObj == null)
							                {
								                // The button sits under the centre anchor and takes
								                // its sprite from the skill's SkillIcon entry. It
								                // reports to this hero and follows mDamagePosition
								                // through the world and UI cameras. Storing it in
								                // mSkillButtonObj blocks further buttons while it
								                // exists.
								                GameObject tmpobj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SkillButton", string.Empty);
								                tmpobj.transform.parent = mMainController.mAnchor_Center;
								                tmpobj.transform.localScale = new Vector3(1f, 1f, 1f);
								                mSkillButtonObj = tmpobj;
								                string tmpValue = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mSkillKey, "SkillIcon");

								                tmpobj.GetComponent<UIButton>().normalSprite = tmpValue;
								                tmpobj.GetComponent<csDefaultButtonListener>().mListener = this;
								                tmpobj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
                                                tmpobj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
                                                tmpobj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
                          
							                }
						                }

					                }
					                else
					                {
						                // The auto path only sets mIsSkill. AttackTiming reads
						                // that flag when the attack lands and dispatches the
						                // skill.
						                if(mAngelSkillOff == false && mSilenceObj == null)
						                {

							
							                // These per-key conditions match the button path
							                // above, so auto and manual modes offer the same
							                // skills.
							                if(mSkillKey == "Skill_4")
							                {
								                if(mHealingFieldObj == null)
								                {
									                mIsSkill = true;
								                }
							                }
							                else if(mSkillKey == "Skill_33")
							                {
								                if(mTinaShield == true)
								                {
									                mIsSkill =  true;
                                                    
								                }
							                }
                                            else if (mSkillKey == "Skill_42")
                                            {
                                                if (mAttackPlusAdd <= 0)
                                                {
                                                    mIsSkill = true;
                                                }
                                            }
                                            else if (mSkillKey == "Skill_46")
                                            {
                                                if (mSkillSpeedUpState == true)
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
                                            else if (mSkillKey == "Skill_62")
                                            {
                                                if (mImmortalityState == true)
                                                {
                                                    mIsSkill = true;
                                                }
                                            }
							                else
							                {
								                mIsSkill = true;
							                }

                                            // This is the same Skill_82 double-skill roll as in
                                            // the button path, applied to mIsSkill.
                                            if (mIsSkill == true && mSkill82State == false && mSkill82DoubleSkill == true)
                                            {
                                                int tmpValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_82", "SkillPer"));
                                                int ranValue2 = UnityEngine.Random.Range(0, 100);
                                                if (ranValue2 <= tmpValue)
                                                {
                                                    mSkill82State = true;
                                                    Debug.Log("Skill82 Ture");
                                                }
                                            }
                                            else if (mIsSkill == true && mSkill82State == true)
                                            {
                                                mIsSkill = true;
                                                mSkill82State = false;
                                                Debug.Log("Skill82 False");
                                            }
                                            
                                            // Skill_10 speeds the animator up to 4 for its
                                            // repeated hits. AttackEnd sets the speed back to 1,
                                            // or 2 under mSpeedUpState, once the repeats are
                                            // finished.
                                            if(mSkillKey == "Skill_10")
											{
                                               
                                                 mAnimation.mAnimator.speed = 4f;
											}

						                }
					                }
						        }
					
					                // The attack animation starts for every in-range case once the
					                // skill decision is made, whether or not a skill was chosen.
					                mIsAttack = true;
					                mAnimation.PlayAttack();
                        }
                        else
                        {
                            mIsAttack = true;
                            mAnimation.PlayAttack();
                        }
				    }
			    }
			    else
			    {
                    // The selected enemy is already dead, so a new search runs half a second
                    // later.
                    Invoke("FindTarget", 0.5f);
			    }
            }
        }
    }

    /// <summary>
    /// Applies the hit of the current attack. With a target, it plays either a normal attack or the
    /// chosen skill. Without a target, only a pending skill runs, unless the Boss_Skill_7 block
    /// forces a normal attack.
    /// </summary>
    public override void AttackTiming()
    {
        if (mDie == false) {
			if(mSelectEnemy != null)
			{
				// 일반 스킬 공격
				if(mIsSkill == false)
				{
					HeroNormalAttack();
				}
				else
				{
					
                    // If the Boss_Skill_7 block applies, the pending skill is dropped, the repeat
                    // counter is cleared, and a normal attack is dealt instead.
                    string absoluteSkill7State = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
                    if (absoluteSkill7State != "Y" || mAbsoluteObj != null)
                    {
						// The start effects play only on the first hit of a chain. Skill_10 raises
						// mCurrentAgainAttack, so its repeated hits skip the map trigger and the
						// effect.
						if(mCurrentAgainAttack == 0)
						{
                            csBGMManager.PlayEffect("Sound_1_01_skill_activate");
							mMainController.mEnemyCreateController.mMapAnim.SetTrigger("Skill");
							GameObject tmpEffectObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart", string.Empty);
							tmpEffectObj.transform.position = this.transform.position;
                           
						}
						// Crit chance is mCri plus the bonuses (and Skill_83's SkillPer when
						// enabled), capped at 90, against a float roll from 0 to 100. The crit
						// bonus is criRate times the raw mAttack. Example: mAttack 100 and criRate
						// 0.5 + 0.2 give +70. If AttackDamageSetting(100) returns 130, heroDamage
						// becomes 200.
						bool criState = false;
						float rate = UnityEngine.Random.Range(0f, 100f);
						int heroDamage = mAttack;
						float criRate = 0.5f;
						float tmpCri = mCri;
						if(mAllCriAdd > 0)
						{
							tmpCri += mAllCriAdd;
						}
						if(mAllCriAddSkill > 0)
						{
							tmpCri += mAllCriAddSkill;
						}
                        if (mSkill83SkillCri == true)
                        {
                            int tmpValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_83", "SkillPer"));
                            tmpCri += tmpValue;
                        }
						if(tmpCri > 90f)
						{
							tmpCri = 90f;
						}
					
						int criDamageValue = 0;
						if(rate < tmpCri)
						{
							if(mAllCriValueAdd > 0f)
							{
								criRate += mAllCriValueAdd;
							}
							if(mSkill_50_CriAtkAdd > 0)
							{
								criRate += mSkill_50_CriAtkAdd;
							}
                            // 크리
							criState = true;
							criDamageValue = (int)((float)heroDamage * criRate);
						}
						
						// The crit bonus was taken from the unmodified mAttack, so attack
						// modifiers scale only the base part of the damage.
						heroDamage = AttackDamageSetting(mAttack);
						heroDamage += criDamageValue;
						// The AddDamage result goes to the skill actions as a separate value and
						// is never added into heroDamage.
						int plusAttackValue = AddDamage();

						//스킬에 따라서 분기
						//heal
                        mIsSkill = false;
						// The heal target is the hero with the lowest current/max HP fraction, and
						// ties keep the earlier index. Example: 80/100, 30/60 and 20/100 give 0.8,
						// 0.5 and 0.2, so index 2 is chosen. The list must hold at least one hero,
						// because index 0 is always read.
						if(mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3")
						{
							List<GameObject> tmpHeroList = mMainController.mEnemyCreateController.mHeroObj;
							int healTarget = 0;
							for(int i = 1 ; i < tmpHeroList.Count ; i++)
							{
								int tmpMaxHp = tmpHeroList[i].GetComponent<csHeroBase>().mMaxHp;
								int tmpCurrHp = tmpHeroList[i].GetComponent<csHeroBase>().mCurrHp;
								int tmpMaxHp2 = tmpHeroList[healTarget].GetComponent<csHeroBase>().mMaxHp;
								int tmpCurrHp2 = tmpHeroList[healTarget].GetComponent<csHeroBase>().mCurrHp;
								
								float tmpValue = (float)tmpCurrHp / (float)tmpMaxHp;
								float tmpValue2 = (float)tmpCurrHp2 / (float)tmpMaxHp2;
								
								if(tmpValue < tmpValue2)
								{
									healTarget = i;
								}
							}
							
							mMainController.mSkillController.ActionSkillHeal(mSkillKey, tmpHeroList[healTarget], heroDamage, mHealerHealAdd, null);
						}
						else if(mSkillKey == "Skill_4")
						{
							List<GameObject> tmpHeroList = mMainController.mEnemyCreateController.mHeroObj;
							int healTarget = 0;
							for(int i = 1 ; i < tmpHeroList.Count ; i++)
							{
								int tmpMaxHp = tmpHeroList[i].GetComponent<csHeroBase>().mMaxHp;
								int tmpCurrHp = tmpHeroList[i].GetComponent<csHeroBase>().mCurrHp;
								int tmpMaxHp2 = tmpHeroList[healTarget].GetComponent<csHeroBase>().mMaxHp;
								int tmpCurrHp2 = tmpHeroList[healTarget].GetComponent<csHeroBase>().mCurrHp;
								
								float tmpValue = (float)tmpCurrHp / (float)tmpMaxHp;
								float tmpValue2 = (float)tmpCurrHp2 / (float)tmpMaxHp2;
								
								if(tmpValue < tmpValue2)
								{
									healTarget = i;
								}
							}
							
							// Uses the same lowest-fraction choice as Skill_1–3, but passes this
							// hero as the last argument, where those pass null.
							mMainController.mSkillController.ActionSkillHeal(mSkillKey, tmpHeroList[healTarget], heroDamage, mHealerHealAdd, this);
						}
                        else if (mSkillKey == "Skill_37")
                        {

                            // Skill_37 is sent to the skill controller with no target hero.
                            mMainController.mSkillController.ActionSkillHeal(mSkillKey, null, heroDamage, mHealerHealAdd, null);
                        }
						//bash
						else if(mSkillKey == "Skill_5" || mSkillKey == "Skill_6" || mSkillKey == "Skill_7")
						{
							// The camera shakes through its Animator "shake" trigger before the
							// bash is applied to the selected enemy.
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							mMainController.mSkillController.ActionSkillBash(mSkillKey, mCurrentDir, mSelectEnemy, this.gameObject, heroDamage, criState, plusAttackValue);
						}
                        //magic
                        else if (mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23")
                        {

                            // Only Skill_23 passes an extra value (mDarkThunderAdd). Skill_21 and
                            // Skill_22 pass 0, and all three pass no enemy.
                            if (mSkillKey == "Skill_23")
                            {
                                mMainController.mSkillController.ActionSkillMagic(mSkillKey, heroDamage, this.gameObject, null, criState, true, plusAttackValue, mDarkThunderAdd);
                            }
                            else
                            {
                                mMainController.mSkillController.ActionSkillMagic(mSkillKey, heroDamage, this.gameObject, null, criState, true, plusAttackValue, 0);
                            }
                        }
						//aura
						else if(mSkillKey == "Skill_8" || mSkillKey == "Skill_9" || mSkillKey == "Skill_10" || mSkillKey == "Skill_11")
						{
							// Each aura key carries its own extra damage value. Skill_8 keeps 0.
							float plusDamageValue = 0;
							if(mSkillKey == "Skill_9")
							{
								plusDamageValue = mDarkSwordAuraAdd;
							}
							else if(mSkillKey == "Skill_10")
							{
								plusDamageValue = mAgainSwordAuraAdd;
							}
							else if(mSkillKey == "Skill_11")
							{
								plusDamageValue = mLightSwordAuraAdd;
							}

							mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							mMainController.mSkillController.ActionSkillSwordAura(mSkillKey, mCurrentDir, this.gameObject, 
							                                                      heroDamage, criState, plusAttackValue, plusDamageValue);

							// Counts Skill_10 hits. AttackEnd compares this count with
							// mMaxAgainAttack to decide whether to swing again.
							if(mSkillKey == "Skill_10")
							{
								mCurrentAgainAttack += 1;
							}
						}
						//etc
						if(mSkillKey == "Skill_27" || mSkillKey == "Skill_28")
						{
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							mMainController.mSkillController.ActionSkillEtc(mSkillKey, heroDamage, this.gameObject , criState, mSelectEnemy, 0);
						}
                        //whirlwind
                        else if (mSkillKey == "Skill_12" || mSkillKey == "Skill_13")
                        {
                            csBGMManager.PlayEffect("Sound_1_09_skill_whirlwind");

                            // The whirlwind multiplier is SkillPer / 100 rounded up. SkillPer 150
                            // gives 2, and 80 gives 1. Example: heroDamage 200 × 2 = 400, and an
                            // mSkillAdd of 0.25 adds 100 more, for 500. float.Parse throws on a
                            // non-numeric value.
                            float tmpPer = float.Parse( csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mSkillKey, "SkillPer"));
                            tmpPer *= 0.01f;
                            tmpPer = Mathf.Ceil(tmpPer);

							// The whirlwind object becomes a child of the hero and the hero image
							// is hidden. Setting mWhirlwindState then blocks FindTarget, both walk
							// methods and skill buttons, and Update switches to WhirlwindMove.
							mWhirlwindObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/skill_Whirlwind", string.Empty);
							mWhirlwindObj.transform.parent = this.transform;
							mWhirlwindObj.transform.localScale = new Vector3(3.8f, 3.8f, 1f);
							mWhirlwindObj.transform.localPosition = Vector3.zero;
							mHeroImageObj.SetActive(false);
                            int tmpWhDamage = (int)Mathf.Ceil(heroDamage * tmpPer);
                            // The skill-wide damage bonus is read through mHeroButton's main
                            // controller here, not through mMainController.
                            mAllSkillDamageUp = mHeroButton.mMainController.mSkillController.mSkillAdd;
                            if (mAllSkillDamageUp > 0)
                            {
                                float tmpValue = tmpWhDamage * mAllSkillDamageUp;
                                tmpWhDamage += (int)Mathf.Ceil(tmpValue);
                            }
                            // The whirlwind position is reset before ShowWhirlwind starts.
                            mWhirldwindPos = Vector3.zero;
                            mWhirlwindObj.GetComponent<csWhirlwindController>().ShowWhirlwind(tmpWhDamage, this.gameObject,
																							  criState, plusAttackValue, false, false);
							mWhirlwindState = true;
							mIsAttack = false;
							mRandomMoveState  = false;
							mMoveState = false;
                        }
						//shield
						else if(mSkillKey == "Skill_33")
						{
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							// Skill_33 passes the whole hero list and no caster. Skill_55 and
							// Skill_62 below pass this hero as the third argument.
							mMainController.mSkillController.ActionShield(mSkillKey, mMainController.mEnemyCreateController.mHeroObj, null);
						}
						//Agro
						else if(mSkillKey == "Skill_40")
						{
							mMainController.mSkillController.ActionSkillAggro(mSkillKey, this.gameObject);
						}
                        else if (mSkillKey == "Skill_42")
                        {
                            mMainController.mSkillController.ActionSkillEtc(mSkillKey, heroDamage, this.gameObject, criState, mSelectEnemy, plusAttackValue);
                        }
                        else if (mSkillKey == "Skill_46")
                        {
                            mMainController.mSkillController.ActionSpeedUp(this);
                        }
                        else if (mSkillKey == "Skill_24")
                        {
                            mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                            // The meteor is sent to the selected enemy and adds mMeteorAdd.
                            mMainController.mSkillController.ActionSkillMagic(mSkillKey, heroDamage, this.gameObject, mSelectEnemy, criState, true, plusAttackValue, mMeteorAdd);
                        }
                        else if (mSkillKey == "Skill_55")
                        {
                            mMainController.mSkillController.ActionShield(mSkillKey, mMainController.mEnemyCreateController.mHeroObj, this.gameObject);
                        }
                        else if (mSkillKey == "Skill_62")
                        {
                            mMainController.mSkillController.ActionShield(mSkillKey, mMainController.mEnemyCreateController.mHeroObj, this.gameObject);
                        }
                        else if (mSkillKey == "Skill_65")
                        {
                            // Skill_65 passes the hero's current facing, where the other magic
                            // calls pass true.
                            mMainController.mSkillController.ActionSkillMagic(mSkillKey, heroDamage, this.gameObject, mSelectEnemy, criState, mCurrentDir, plusAttackValue , 0);
                        }
                    }				
                    else
                    {
                        mIsSkill = false;
                        mCurrentAgainAttack = 0;
                        HeroNormalAttack();
                    }
				}
			}
            else
            {
								// With no target, a pending skill still runs through nearly the
								// same dispatch, with null passed wherever an enemy is used.
								// Compared with the branch above, there is no activation sound and
								// no Skill_83 crit bonus, magic 21–23 also shakes the camera, and
								// Skill_62 and Skill_65 do nothing. When mIsSkill is false,
								// nothing happens here.
								string absoluteSkill7State = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
				if(absoluteSkill7State != "Y" || mAbsoluteObj != null)
				{
	                if (mIsSkill == true)
	                {

	                    if (mCurrentAgainAttack == 0)
	                    {
	                        mMainController.mEnemyCreateController.mMapAnim.SetTrigger("Skill");
	                        GameObject tmpEffectObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart", string.Empty);
	                        tmpEffectObj.transform.position = this.transform.position;
	                    }
	                    bool criState = false;
	                    float rate = UnityEngine.Random.Range(0f, 100f);
	                    int heroDamage = mAttack;
	                    float criRate = 0.5f;
	                    float tmpCri = mCri;
	                    if (mAllCriAdd > 0)
	                    {
	                        tmpCri += mAllCriAdd;
	                    }
	                    if (mAllCriAddSkill > 0)
	                    {
	                        tmpCri += mAllCriAddSkill;
	                    }
	                    
	                    if (tmpCri > 90f)
	                    {
	                        tmpCri = 90f;
	                    }

	                    int criDamageValue = 0;
	                    if (rate < tmpCri)
	                    {
	                        if (mAllCriValueAdd > 0f)
	                        {
	                            criRate += mAllCriValueAdd;
	                        }
	                        if (mSkill_50_CriAtkAdd > 0)
	                        {
	                            criRate += mSkill_50_CriAtkAdd;
	                        }
	                        // 크리
	                        criState = true;
	                        criDamageValue = (int)((float)heroDamage * criRate);
	                    }

	                    heroDamage = AttackDamageSetting(mAttack);
	                    heroDamage += criDamageValue;
	                    int plusAttackValue = AddDamage();

	                    //스킬에 따라서 분기
	                    //heal
	                    mIsSkill = false;
						if (mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3")
						{
							List<GameObject> tmpHeroList = mMainController.mEnemyCreateController.mHeroObj;
							int healTarget = 0;
							for (int i = 1; i < tmpHeroList.Count; i++)
							{
								int tmpMaxHp = tmpHeroList[i].GetComponent<csHeroBase>().mMaxHp;
								int tmpCurrHp = tmpHeroList[i].GetComponent<csHeroBase>().mCurrHp;
								int tmpMaxHp2 = tmpHeroList[healTarget].GetComponent<csHeroBase>().mMaxHp;
								int tmpCurrHp2 = tmpHeroList[healTarget].GetComponent<csHeroBase>().mCurrHp;

								float tmpValue = (float)tmpCurrHp / (float)tmpMaxHp;
								float tmpValue2 = (float)tmpCurrHp2 / (float)tmpMaxHp2;

								if (tmpValue < tmpValue2)
								{
									healTarget = i;
								}
							}

							mMainController.mSkillController.ActionSkillHeal(mSkillKey, tmpHeroList[healTarget], heroDamage, mHealerHealAdd, null);
						}
						else if (mSkillKey == "Skill_4")
						{
							List<GameObject> tmpHeroList = mMainController.mEnemyCreateController.mHeroObj;
							int healTarget = 0;
							for (int i = 1; i < tmpHeroList.Count; i++)
							{
								int tmpMaxHp = tmpHeroList[i].GetComponent<csHeroBase>().mMaxHp;
								int tmpCurrHp = tmpHeroList[i].GetComponent<csHeroBase>().mCurrHp;
								int tmpMaxHp2 = tmpHeroList[healTarget].GetComponent<csHeroBase>().mMaxHp;
								int tmpCurrHp2 = tmpHeroList[healTarget].GetComponent<csHeroBase>().mCurrHp;

								float tmpValue = (float)tmpCurrHp / (float)tmpMaxHp;
								float tmpValue2 = (float)tmpCurrHp2 / (float)tmpMaxHp2;

								if (tmpValue < tmpValue2)
								{
									healTarget = i;
								}
							}

							mMainController.mSkillController.ActionSkillHeal(mSkillKey, tmpHeroList[healTarget], heroDamage, mHealerHealAdd, this);
						}
						else if (mSkillKey == "Skill_37")
						{

							mMainController.mSkillController.ActionSkillHeal(mSkillKey, null, heroDamage, mHealerHealAdd, null);
						}
	                    //bash
	                    else if (mSkillKey == "Skill_5" || mSkillKey == "Skill_6" || mSkillKey == "Skill_7")
	                    {
	                        mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
	                        mMainController.mSkillController.ActionSkillBash(mSkillKey, mCurrentDir, mSelectEnemy, this.gameObject, heroDamage, criState, plusAttackValue);
	                    }
	                    //magic
	                    else if (mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23")
	                    {
	                        mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
	                        if (mSkillKey == "Skill_23")
	                        {
	                            mMainController.mSkillController.ActionSkillMagic(mSkillKey, heroDamage, this.gameObject, null, criState, true, plusAttackValue, mDarkThunderAdd);
	                        }
	                        else
	                        {
	                            mMainController.mSkillController.ActionSkillMagic(mSkillKey, heroDamage, this.gameObject, null, criState, true, plusAttackValue, 0);
	                        }
	                    }
	                    //aura
	                    else if (mSkillKey == "Skill_8" || mSkillKey == "Skill_9" || mSkillKey == "Skill_10" || mSkillKey == "Skill_11")
	                    {
	                        float plusDamageValue = 0;
	                        if (mSkillKey == "Skill_9")
	                        {
	                            plusDamageValue = mDarkSwordAuraAdd;
	                        }
	                        else if (mSkillKey == "Skill_10")
	                        {
	                            plusDamageValue = mAgainSwordAuraAdd;
	                        }
	                        else if (mSkillKey == "Skill_11")
	                        {
	                            plusDamageValue = mLightSwordAuraAdd;
	                        }

	                        mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
	                        mMainController.mSkillController.ActionSkillSwordAura(mSkillKey, mCurrentDir, this.gameObject,
	                                                                              heroDamage, criState, plusAttackValue, plusDamageValue);

	                        if (mSkillKey == "Skill_10")
	                        {
	                            mCurrentAgainAttack += 1;
	                        }
	                    }
	                    //etc
	                    if (mSkillKey == "Skill_27" || mSkillKey == "Skill_28")
	                    {
	                        mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
	                        mMainController.mSkillController.ActionSkillEtc(mSkillKey, heroDamage, this.gameObject, criState, mSelectEnemy, 0);
	                    }
	                    //whirlwind
	                    else if (mSkillKey == "Skill_12" || mSkillKey == "Skill_13")
	                    {
	                        csBGMManager.PlayEffect("Sound_1_09_skill_whirlwind");
	                        float tmpPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mSkillKey, "SkillPer"));
	                        tmpPer *= 0.01f;
	                        tmpPer = Mathf.Ceil(tmpPer);

	                        mWhirlwindObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/skill_Whirlwind", string.Empty);
	                        mWhirlwindObj.transform.parent = this.transform;
	                        mWhirlwindObj.transform.localScale = new Vector3(3.8f, 3.8f, 1f);
	                        mWhirlwindObj.transform.localPosition = Vector3.zero;
	                        mHeroImageObj.SetActive(false);
	                        int tmpWhDamage = (int)Mathf.Ceil(heroDamage * tmpPer);
	                        mAllSkillDamageUp = mHeroButton.mMainController.mSkillController.mSkillAdd;
	                        if (mAllSkillDamageUp > 0)
	                        {
	                            float tmpValue = tmpWhDamage * mAllSkillDamageUp;
	                            tmpWhDamage += (int)Mathf.Ceil(tmpValue);
	                        }
	                        mWhirldwindPos = Vector3.zero;
	                        mWhirlwindObj.GetComponent<csWhirlwindController>().ShowWhirlwind(tmpWhDamage, this.gameObject,
								                                      criState, plusAttackValue, false, false);
	                        mWhirlwindState = true;
	                        mIsAttack = false;
	                        mRandomMoveState = false;
	                        mMoveState = false;
	                    }
	                    //shield
						else if (mSkillKey == "Skill_33")
						{
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							mMainController.mSkillController.ActionShield(mSkillKey, mMainController.mEnemyCreateController.mHeroObj, null);
						}
	                    //Agro
	                    else if (mSkillKey == "Skill_40")
	                    {
	                        mMainController.mSkillController.ActionSkillAggro(mSkillKey, this.gameObject);
	                    }
	                    else if (mSkillKey == "Skill_42")
	                    {
	                        mMainController.mSkillController.ActionSkillEtc(mSkillKey, heroDamage, this.gameObject, criState, mSelectEnemy, plusAttackValue);
	                    }
	                    else if (mSkillKey == "Skill_46")
	                    {
	                        mMainController.mSkillController.ActionSpeedUp(this);
	                    }
	                    else if (mSkillKey == "Skill_24")
	                    {
	                        mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
	                        mMainController.mSkillController.ActionSkillMagic(mSkillKey, heroDamage, this.gameObject, mSelectEnemy, criState, true, plusAttackValue, mMeteorAdd);
	                    }
	                    else if (mSkillKey == "Skill_55")
	                    {
	                        mMainController.mSkillController.ActionShield(mSkillKey, mMainController.mEnemyCreateController.mHeroObj, this.gameObject);
	                    }
	                  
	                    
						
	                }
				}
				else
				{
                    // This forced normal attack has no enemy, so HeroNormalAttack only rolls and
                    // plays its sound.
                    mIsSkill = false;
                    mCurrentAgainAttack = 0;
                    HeroNormalAttack();
				}
            }
        }
    }

    /// <summary>
    /// Deals a plain attack to the selected enemy. It uses the same crit roll and damage setup as
    /// the skills, adds a stun roll, applies the boss multiplier and the blood-sucking call, and
    /// spawns the crit and slash effects.
    /// </summary>
    void HeroNormalAttack()
    {
        bool criState = false;
        float rate = UnityEngine.Random.Range(0f, 100f);
        int heroDamage = mAttack;
        float criRate = 0.5f;
        float tmpCri = mCri;
		if(mAllCriAdd > 0)
		{
			tmpCri += mAllCriAdd;
		}
		if(mAllCriAddSkill > 0)
		{
			tmpCri += mAllCriAddSkill;
		}

		if(tmpCri > 90f)
		{
			tmpCri = 90f;
		}

        int criDamageValue = 0;
        if (rate < tmpCri)
        {
			if(mAllCriValueAdd > 0f)
			{
				criRate += mAllCriValueAdd;
			}
			if(mSkill_50_CriAtkAdd > 0)
			{
				criRate += mSkill_50_CriAtkAdd;
			}
            criState = true;

            criDamageValue = (int)((float)heroDamage * criRate);
        }

        heroDamage = AttackDamageSetting(mAttack);
        heroDamage += criDamageValue;
        
        int plusAttackValue = AddDamage();
        bool plusState = false;
        // The stun roll is a whole number from 0 to 99 stored as a float and compared inclusively.
        // With mStunPerAdd 10, rolls 0–10 stun, which is 11 of 100 outcomes.
        if(mStunPerAdd > 0)
        {
            float ranValue = UnityEngine.Random.Range(0, 100);
            if (ranValue <= mStunPerAdd)
            {
                plusState = true;
            }
        }
       
        // Only the Spear, Sturn and Short attack types play a sound. Any other type attacks
        // silently.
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

		if(mSelectEnemy != null)
		{
			csEnemyBase tmpInfo = mSelectEnemy.GetComponent<csEnemyBase>();

			// Crits spawn their effect at the hero's position and shake the camera.
			if(criState == true)
			{
				GameObject tmpEffectObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectCri", string.Empty);
				tmpEffectObj.transform.position = this.transform.position;
				mMainCam.GetComponent<Animator>().SetTrigger("shake");
			}

	        // Splash damage hits every enemy within 0.3 units of the target, including the target
	        // itself at distance 0. mBossDamageAdd replaces the damage rather than adding to it:
	        // 200 × 1.5 = 300. Blood sucking is called once for each enemy hit.
	        if (mSwordSplashDamage == true)
	        {
				List<GameObject> tmpEnemyList = mMainController.mEnemyCreateController.mEnemyContainer;
				for (int i = 0; i < tmpEnemyList.Count; i++)
				{
					// mSelectEnemy is checked on every pass, so if it becomes null during the
					// loop, the remaining enemies are skipped.
					if(tmpEnemyList[i] != null && mSelectEnemy != null)
					{
						float tmpDis = Vector2.Distance(mSelectEnemy.transform.position, tmpEnemyList[i].transform.position);
						if(tmpDis <= 0.3f)
						{
							csEnemyBase tmpInfo2 = tmpEnemyList[i].GetComponent<csEnemyBase>();
                            int tmpHeroDamage = heroDamage;
                            if (tmpInfo2.mIsBoss == true && mBossDamageAdd > 0)
                            {
                                tmpHeroDamage = (int)(heroDamage * mBossDamageAdd);
                            }                          
                            
                            if (mSkillKey_1 == "Skill_28" || mSkillKey_2 == "Skill_28")
                            {
                                SkillBloodSucking(tmpHeroDamage);
                            }
                            tmpInfo2.SubHp(tmpHeroDamage, criState, this.gameObject, true, false, 0, plusState, plusAttackValue, mEnemyResistDown);
						}
					}
				}
	        }
	        else
	        {
                // Without splash, only the selected enemy takes the hit. The boss multiplier and
                // blood sucking work the same way as in the splash loop.
                int tmpHeroDamage = heroDamage;
                if (tmpInfo.mIsBoss == true && mBossDamageAdd > 0)
                {
                    tmpHeroDamage = (int)(heroDamage * mBossDamageAdd);
                }
                if (mSkillKey_1 == "Skill_28" || mSkillKey_2 == "Skill_28")
                {
                    SkillBloodSucking(tmpHeroDamage);
                }
	            tmpInfo.SubHp(tmpHeroDamage, criState, this.gameObject, true, false, 0, plusState, plusAttackValue, mEnemyResistDown);
	        }
			
			// The target is checked again before the slash effect is placed on it.
			if(mSelectEnemy != null)
			{
                GameObject tmpEffectObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultSlashEffect", string.Empty);
				tmpEffectObj.transform.position = mSelectEnemy.transform.position;
			}
		}
    }

    /// <summary>
    /// Adds the percentage bonuses to an attack value. Skill_84's flat bonus is added first and
    /// becomes the base for every percentage, and each percentage is rounded up before it is added.
    /// Example: 100 + 20 = 120, then +10% gives +12 (132) and +5% gives +6 (138). The pet bonus
    /// then adds 15% of that total, truncated, which is +20, for 158.
    /// </summary>
    int AttackDamageSetting(int _att)
    {
        int returnvalue = _att;

        if(mSkill84AttackUpValue > 0)
        {
            returnvalue = _att + mSkill84AttackUpValue;
            _att = returnvalue;
        }
        
        // Skill_51 only applies while mMoneyState is set. Under mAngelSkillOff,
        // mAngelSkillOffValue is added to its fraction.
        if (mSkill_51_AtkAdd > 0 && mMoneyState == true)
        {
            float tmpValue = mSkill_51_AtkAdd;

            if(mAngelSkillOff == true)
            {
                tmpValue += mAngelSkillOffValue;
            }
            float tmpValue2 = _att * tmpValue;
            tmpValue2 = Mathf.Ceil(tmpValue2);
            returnvalue += (int)tmpValue2;
        }
		// This block is entered when either value is positive. The angel value is only counted
		// while mAngelSkillOff is true, so it adds ceil(0) = 0 when both mAllAttAdd and that flag
		// are off.
		if(mAllAttAdd > 0 || mAngelSkillOffValue>0)
		{
			float tmpAllAttAdd =mAllAttAdd;
            if(mAngelSkillOff == true)
            {
                tmpAllAttAdd += mAngelSkillOffValue;
            }
			float tmpValue = _att * tmpAllAttAdd;
			tmpValue = Mathf.Ceil(tmpValue);
			returnvalue += (int)tmpValue;
		}
		if(mMoneyState == true && mAllGoldMaxAttAdd > 0)
		{
			float tmpValue = _att * mAllGoldMaxAttAdd;
			tmpValue = Mathf.Ceil(tmpValue);
			returnvalue += (int)tmpValue;
		}
        if(mDamageUpSkill > 0)
        {
            float tmpValue = _att * mDamageUpSkill;
            tmpValue = Mathf.Ceil(tmpValue);
            returnvalue += (int)tmpValue;
        }
		if(mFriendAttAdd > 0)
		{
			float tmpValue = _att * mFriendAttAdd;
			tmpValue = Mathf.Ceil(tmpValue);
			returnvalue += (int)tmpValue;
		}
		if(mDamageUp > 0)
		{
			float tmpValue = _att * mDamageUp;
			tmpValue = Mathf.Ceil(tmpValue);
			returnvalue += (int)tmpValue;
		}
        // The full-HP bonus needs current HP to equal max HP exactly.
        if (mMaxHp == mCurrHp && mHpMaxAtkAdd > 0)
        {
            float tmpValue = _att * mHpMaxAtkAdd;
            tmpValue = Mathf.Ceil(tmpValue);
            returnvalue += (int)tmpValue;
        }
        if (mSkill72AttAdd > 0)
        {
            float tmpValue = _att * mSkill72AttAdd;
            tmpValue = Mathf.Ceil(tmpValue);
            returnvalue += (int)tmpValue;
        }
		// The boss bonus applies to both bosses and middle bosses, and only when a target is
		// selected.
		if(mSelectEnemy != null)
		{
			csEnemyBase tmpInfo = mSelectEnemy.GetComponent<csEnemyBase>();
			if(tmpInfo.mIsBoss == true || tmpInfo.mIsMiddleBoss == true)
			{
				if(mAllBossAttAdd > 0)
				{
					float tmpValue = _att * mAllBossAttAdd;
					tmpValue = Mathf.Ceil(tmpValue);
					returnvalue += (int)tmpValue;
                    
				}
			}
		}

        // When "Pet_2_EquipState" is "Y", 15% of everything summed so far is added, truncated to
        // an int.
        string tmpAbsolute = csPlayerSecure.GetInstance().GetString("Pet_2_EquipState");
        if (tmpAbsolute == "Y")
        {
            returnvalue += (int)(returnvalue*0.15);
        }

        return returnvalue;
    }

    /// <summary>
    /// Runs after an attack. Outside a repeat chain, it queues SettingAttack when the target is
    /// alive, or AttackEndFindTarget otherwise, after mAttackSpeed (halved by mSkillSpeedUp: 1.2 s
    /// becomes 0.6 s). The IsInvoking checks stop duplicate calls from piling up.
    /// </summary>
    public override void AttackEnd()
    {
		if(mDie == false)
		{
	        if (mIsAgainAttack == false)
	        {
				float tmpTimeValue = mAttackSpeed;
				if(mSkillSpeedUp == true)
				{
					tmpTimeValue /= 2;
				}
		        if (mSelectEnemy != null)
		        {
					if(mSelectEnemy.GetComponent<csEnemyBase>().mDieState == false)
					{
						if(IsInvoking("SettingAttack") == false)
						{
							Invoke("SettingAttack", tmpTimeValue);
						}
					}
					else
					{
						if(IsInvoking("AttackEndFindTarget") == false)
						{
                            Invoke("AttackEndFindTarget", tmpTimeValue);
						}
					}
		        }
		        else
	            {
	                if (IsInvoking("AttackEndFindTarget") == false)
	                {
                        Invoke("AttackEndFindTarget", tmpTimeValue);
	                }
	            }
	           
            }
			else 
			{
				// In a repeat chain, only Skill_10 does anything. It swings again with mIsSkill
				// set until the count from AttackTiming reaches mMaxAgainAttack. With a maximum of
				// 3, the end is reached after the third hit, and mIsAgainAttack with any other key
				// schedules nothing.
				if(mSkillKey == "Skill_10")
				{
					if(mCurrentAgainAttack < mMaxAgainAttack)
					{
                        csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");
                        mIsSkill = true;
						mAnimation.PlayAttack();
						
					}
					else
					{
						mIsAgainAttack = false;
                        mIsSkill = false;
                        // Undoes the speed of 4 set in HeroAttack for Skill_10, going back to 2 or
                        // 1 depending on mSpeedUpState.
                        if (mSpeedUpState == false)
                        {
                            mAnimation.mAnimator.speed = 1f;
                        }
                        else
                        {
                            mAnimation.mAnimator.speed = 2f;
                        }
						mCurrentAgainAttack = 0;
						if(IsInvoking("AttackEndFindTarget") == false)
						{
							// This delay uses the full mAttackSpeed, without the mSkillSpeedUp
							// halving used above.
							Invoke("AttackEndFindTarget", mAttackSpeed);
						}
					}
				}
			}
		}
    }

	/// <summary>
	/// The search is skipped while the hero is walking, and mIsAttack is cleared first so that
	/// FindTarget's results can start a new attack.
	/// </summary>
	void AttackEndFindTarget()
	{
		if(mMoveState == false && mDie == false)
		{
            mIsAttack = false;
			FindTarget();
		}
	}

	/// <summary>
	/// Continues the attack loop only while mIsAttack is still true. MoveToTartget clears that flag
	/// and cancels this invoke, so a walk that starts during the delay stops the loop.
	/// </summary>
	public override void SettingAttack()
	{
		
		if(mIsAttack == true && mDie == false)
		{
			if(mSelectEnemy != null)
			{
				if(mSelectEnemy.GetComponent<csEnemyBase>().mDieState == false)
				{
					if(this.transform.position.x < mSelectEnemy.transform.position.x)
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
    /// Walks toward mMoveTargetPos each frame. It stops to attack when the target comes within
    /// mRange or the walk point is reached, and searches again when the target is lost.
    /// </summary>
    public override void MoveToTartget()
    {
		if(mMoveState == true && mWhirlwindState == false)
		{
			mAnimation.PlayMove();
			mIsAttack = false;
			// Cancels any queued SettingAttack so that a delayed swing cannot start in the middle
			// of the walk.
			if(IsInvoking("SettingAttack") == true)
            {
                CancelInvoke("SettingAttack");
            }
			// The target's y is set to the hero's y, so walking is horizontal only.
			mMoveTargetPos.y = this.transform.position.y;

			if(mMoveTargetPos.x > this.transform.position.x)
			{
				mDirection = true;
				mCurrentDir = true;
                this.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
			}
			else
			{
				mDirection = false;
				mCurrentDir = false;
                this.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
			}
			
			
            // The speed doublings stack: 0.5 with both flags becomes 2.0. When money is at its cap
            // and mGoldMaxMoveSpeed is off, a fixed speed replaces this: 0.3, or 0.1 under
            // mSpeedUpState.
            float movingSpeed = mMoveSpeed;
			if(mSpeedUpState == true)
			{
                movingSpeed *= 2;
			}
            if (mSkillSpeedUp == true)
            {
                movingSpeed *= 2;
            }
            if (mMoney >= mMaxMoney && mGoldMaxMoveSpeed == false)
            {
                if (mSpeedUpState == true)
                {
                    movingSpeed = 0.1f;
                }
                else
                {
                    movingSpeed = 0.3f;
                }
            }
            // MoveTowards never overshoots the target, and z is forced back to 0.
            Vector2 tmpNextPos = Vector2.MoveTowards(
                    new Vector3(this.transform.position.x, this.transform.position.y),
                    mMoveTargetPos,
                    Time.deltaTime * movingSpeed
                );
            this.transform.position = new Vector3(tmpNextPos.x, tmpNextPos.y, 0f);
			
			
			float tmpDis =  Vector2.Distance(this.transform.position, mMoveTargetPos);
			// Arrival within 0.01 either attacks the current target or, with none, starts a
			// search.
			if (tmpDis < 0.01f)
			{
				mIsSelectEnemyMove = false;
				mMoveState = false;
				if(mSelectEnemy == null)
				{
					FindTarget();
				}
				else
				{
					mIsAttack = true;
					mRandomMoveState  = false;
					mMoveState = false;
					HeroAttack(mDirection);
				}
			}

			// Range is tested against the enemy's actual 2D position every frame, so the hero can
			// stop before reaching mMoveTargetPos. This check and the arrival check can both call
			// HeroAttack in the same frame.
			if(mSelectEnemy != null)
			{
				float tmpValue = Vector2.Distance(this.transform.position, mSelectEnemy.transform.position);
				if(tmpValue <= mRange)
				{
					mIsSelectEnemyMove = false;
					mIsAttack = true;
                    mMoveState = false;
                    mRandomMoveState = false;
					HeroAttack(mCurrentDir);
				}
			}
			else
			{
				// mIsSelectEnemyMove marks a walk that FindTarget started. If that enemy reference
				// becomes null during the walk, the hero searches again.
				if(mIsSelectEnemyMove == true)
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
    /// Wanders while there is no target. A zero mMoveRandomPos means no point has been chosen yet,
    /// so a random x in [-1.4, 1.4] is picked at the hero's y. The hero moves at a fixed 0.1 units
    /// per second, and FindTarget runs every frame so any enemy in reach ends the wander.
    /// </summary>
    public override void MoveToRandom()
    {
        if (mRandomMoveState == true && mWhirlwindState == false && mSelectEnemy == null)
        {
            mIsAttack = false;
            mMoveState = false;
            
            if (mMoveRandomPos == Vector3.zero)
            {
                mAnimation.PlayMove();
                float tmpValue = UnityEngine.Random.Range(-1.4f, 1.4f);
                mMoveRandomPos = new Vector3(tmpValue, this.transform.position.y, 0f);
            }

            if (mMoveRandomPos.x > this.transform.position.x)
            {
                mDirection = true;
                mCurrentDir = true;
                this.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
            }
            else
            {
                mDirection = false;
                mCurrentDir = false;
                this.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
            }

            Vector2 tmpNextPos = Vector2.MoveTowards(
                    new Vector3(this.transform.position.x, this.transform.position.y),
                    mMoveRandomPos,
                    Time.deltaTime * 0.1f
                );
            this.transform.position = new Vector3(tmpNextPos.x, tmpNextPos.y, 0f);

            

            float tmpDis = Vector2.Distance(this.transform.position, mMoveRandomPos);
            // On arrival the wander is cleared. If FindTarget, called right after, still finds
            // nothing, it turns wandering back on with the marker reset, so a new point is chosen.
            if (tmpDis < 0.01f)
            {
                mRandomMoveState = false;
                mMoveRandomPos = Vector3.zero;
            }

            FindTarget();
        }
    }

    /// <summary>
    /// Picks a target from enemies that are present, alive and not ore, within 2 units, and
    /// strictly inside x (-1.70, 1.70). It is skipped during the whirlwind, before play, after
    /// death, or while walking. Any queued SettingAttack is cancelled first.
    /// </summary>
    public override void FindTarget()
    {
        if (mWhirlwindState == false)
        {
			if(mIsPlay == true && mDie == false && mMoveState == false)
			{
				if(IsInvoking("SettingAttack") == true)
	            {
	                CancelInvoke("SettingAttack");
	            }

				List<GameObject> tmpEnemyContainer;

				tmpEnemyContainer = mMainController.mEnemyCreateController.mEnemyContainer;
				// These two lists are parallel: container indices in one and distances in the
				// other. Example: container [dead A, B at 1.2, C at 0.6] gives [1, 2] and [1.2,
				// 0.6].
				List<int>  tmpDistanceList = new List<int>() ;
				List<float> tmpDistance = new List<float>();
				if(tmpEnemyContainer.Count > 0)
				{
					
					for(int i = 0 ; i < tmpEnemyContainer.Count ; i++)
					{
						
						if(tmpEnemyContainer[i] != null)
						{
							csEnemyBase enemyInfo = tmpEnemyContainer[i].GetComponent<csEnemyBase>();
							if(enemyInfo.mDieState == false && enemyInfo.mIsOre == false)
							{
								float tmpValue = Vector2.Distance(this.transform.position, tmpEnemyContainer[i].transform.position);
								if(tmpValue <= 2f)
								{
									if(tmpEnemyContainer[i].transform.position.x > -1.70f)
									{
										if(tmpEnemyContainer[i].transform.position.x < 1.70f)
										{
											tmpDistanceList.Add(i);
											tmpDistance.Add(tmpValue);
										}
									}
								}
							}
						}
					}	
				}
				
				if(tmpDistanceList.Count > 0)
				{
				
					int targetNum = 0;
					// FindEnemy returns a position in the parallel lists, which is mapped back to
					// the container index for the enemy.
					int minIndex = FindEnemy(tmpDistance, tmpDistanceList, 0);
					targetNum = tmpDistanceList[minIndex];
						
					mSelectEnemy = tmpEnemyContainer[targetNum];
					mMoveState = false;
					mRandomMoveState = false;
					float tmpValue = Vector2.Distance(this.transform.position, mSelectEnemy.transform.position);
					// A target in range is attacked at once. Otherwise the hero walks to the
					// enemy's position, with mIsSelectEnemyMove set so that losing the target
					// restarts the search.
					if(tmpValue <= mRange)
					{
						
						if(mSelectEnemy.transform.position.x > this.transform.position.x)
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
						mIsSelectEnemyMove = true;
						mMoveTargetPos = mSelectEnemy.transform.position;
						mMoveState = true;
						mIsAttack = false;
					}
							
				}
				else
				{
					// With no candidates, wandering starts unless it is already on. The zeroed
					// point makes MoveToRandom pick a fresh random x.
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
