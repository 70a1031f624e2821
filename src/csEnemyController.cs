/*
 * Drives a regular enemy's combat loop. Update moves it while play is on and none of the castle,
 * gold, boss or stun flags hold. A hero entering its trigger inside the central x band either
 * starts an attack or a chase toward that hero. Attacking is a timed cycle: SettingAttack waits
 * mAttackSpeed, then DistanceCheck turns to face the target and either plays the attack animation
 * or goes back to moving. AttackTiming deals the hit and may queue BossSkill, and AttackEnd
 * restarts the cycle or searches for a new target, all through fields inherited from csEnemyBase.
 */
using UnityEngine;

public class csEnemyController : csEnemyBase
{
    /// <summary>
    /// Clears the death flag and hands control back to the enemy-create controller through
    /// HeroRePlay; nothing else about this enemy is reset here.
    /// </summary>
    public void CastleBoomEnd()
    {
        mDieState = false;
        mMainController.mEnemyCreateController.HeroRePlay();
    }
	
	void Update () 
    {
        // Movement runs only while mIsPlay is set and none of the castle, gold, Valentine boss,
        // Quartz boss or stun flags hold; if both mIsMove and mIsTargetMove were set, both
        // movement methods would run in the same frame.
        if (mIsPlay)
        {
            if (!mIsCastle && !mIsGold && !mValentineBoss && !mQuartzBoss && !mIsStun)
            {
                if (mIsMove)
                {
                    MoveToRandom();
                }
                if (mIsTargetMove)
                {
                    TargetToMove();
                }
            }
        }
	}

    void OnTriggerEnter2D(Collider2D other)
    {
        // Castle, gold and ore enemies ignore hero contact entirely.
        if (!mIsCastle && !mIsGold && !mIsOre)
        {
            if (other.tag == "hero")
            {
                // A target is only picked while none is held, so further heroes entering the
                // trigger are ignored until the current target is cleared.
                if (mTargetObj == null)
                {
                    csHeroBase tempHero = other.gameObject.GetComponent<csHeroBase>();
                    // Contact only counts while this enemy's x lies strictly between -1.67 and
                    // 1.67.
                    if (transform.position.x > -1.67f)
                    {
                        if (transform.position.x < 1.67f)
                        {
                            //Attack
                            Vector2 tempPosition = other.gameObject.transform.position;
                            // Copying this enemy's y makes the distance purely horizontal: an
                            // enemy at (0.5, 0.2) and a hero at (0.1, -0.3) are 0.4 apart, so with
                            // mRange 0.5 the enemy attacks instead of chasing.
                            tempPosition.y = transform.position.y;
                            float result = Vector2.Distance(transform.position, tempPosition);
                            if (result <= mRange)
                            {
                                mTargetObj = other.gameObject;
                                mIsAttack = true;
                                mIsMove = false;
                                SettingAttack();
                            }
                            else
                            {
                                //Move
                                mMoveTargetObj = other.gameObject;
                                // Random wandering is switched off and mIsTargetMove makes Update
                                // call TargetToMove toward mMoveTargetObj; the move animation
                                // restarts only if it is not already playing.
                                mIsMove = false;
                                if (mAnimation != null)
                                {
                                    if (mAnimation.mState != "Move")
                                    {
                                        mAnimation.PlayMove();
                                    }
                                }
                                mIsTargetMove = true;
                            }
                        }
                    }
                }
            }
        }
    }

    void SettingAttack()
    {
        // While stunned or not attacking no DistanceCheck is scheduled, so the attack loop stops
        // here until SettingAttack is called again; the mAttackSpeed delay is the wind-up before
        // each swing.
        if (mIsAttack)
        {
            if (!mIsStun)
            {
                Invoke("DistanceCheck", mAttackSpeed);
            }
        }
    }

    void DistanceCheck()
    {
        if (mTargetObj != null)
        {
            // Same horizontal-only distance as the trigger check; facing is also refreshed here,
            // with a 180 degree turn on y to face left.
            Vector2 tempPosition = mTargetObj.transform.position;
            tempPosition.y = transform.position.y;
            float result = Vector2.Distance(transform.position, tempPosition);
            if (tempPosition.x > transform.position.x)
            {
                mDirection = true;
                mCurrDir = true;
                transform.rotation = Quaternion.Euler(0, 0, 0);
            }
            else
            {
                mDirection = false;
                mCurrDir = false;
                transform.rotation = Quaternion.Euler(0, 180, 0);
            }
            // A distance exactly equal to mRange counts as out of range here, while the trigger
            // check counted it as in range.
            if (result >= mRange)
            {
                // Enemies flagged mIsNotMove drop the target and return to wandering with
                // mMoveRandomPos zeroed; others keep the target and chase it through TargetToMove.
                if (mIsNotMove)
                {
                    mIsMove = true;
                    mIsAttack = false;
                    mTargetObj = null;
                    mMoveRandomPos = Vector3.zero;
                }
                else
                {
                    mMoveTargetObj = mTargetObj;
                    if (mAnimation != null)
                    {
                        if (mAnimation.mState != "Move")
                        {
                            mAnimation.PlayMove();
                        }
                    }
                    mIsTargetMove = true;
                }
            }
            else
            {
                // Range(0, 100) yields 0 to 99, so mSkillPer works as a percent chance: mSkillPer
                // 30 fires on rolls 0 to 29. A held mSilenceObj blocks the skill, but the normal
                // attack still plays.
                int tempPercent = UnityEngine.Random.Range(0, 100);
                if (mSkillPer > tempPercent)
                {
                    if (mSilenceObj == null)
                    {
                        mIsSkill = true;
                    }
                }
                if (mAnimation != null)
                {
                    mAnimation.PlayAttack(mAttackCount);
                }
            }
        }
        else
        {
            // The target was lost during the wind-up, so the enemy searches again at once.
            mIsAttack = false;
            FindTarget();
        }
    }

    public override void AttackTiming()
    {
        // The hit lands only if the target still exists and its hero is not dead; otherwise
        // neither damage nor the skill follows.
        if (mTargetObj != null)
        {
            if (!mTargetObj.GetComponent<csHeroBase>().mDie)
            {
                // Arrow, Long and Ent enemies play no hit sound here.
                if (mEnemyType != "Arrow" && mEnemyType != "Long" && mEnemyType != "Ent")
                {
                    csBGMManager.PlayEffect(mAttackType);
                }
                csHeroBase tempHero = mTargetObj.GetComponent<csHeroBase>();
                // The Halloween boss scales damage by hero class: SS takes 0, S ten times mAttack,
                // A five times, B and C once, and any other class takes no hit. With mAttack 20 an
                // A hero loses 100.
                if (mHalloweenBoss)
                {
                    string tempClass = tempHero.mClass;
                    if (tempClass == "SS")
                    {
                        tempHero.SubHp(0, false, gameObject, false, false, 0.2f, false, 0, 0, false, false, false, false);
                    }
                    else if (tempClass == "S")
                    {
                        tempHero.SubHp(mAttack * 10, false, gameObject, false, false, 0.2f, false, 0, 0, false, false, false, false);
                    }
                    else if (tempClass == "A")
                    {
                        tempHero.SubHp(mAttack * 5, false, gameObject, false, false, 0.2f, false, 0, 0, false, false, false, false);
                    }
                    else if (tempClass == "B" || tempClass == "C")
                    {
                        tempHero.SubHp(mAttack, false, gameObject, false, false, 0.2f, false, 0, 0, false, false, false, false);
                    }
                }
                else
                {
                    tempHero.SubHp(mAttack, false, gameObject, false, false, 0.2f, false, 0, 0, false, false, false, false);
                }
                // The skill shows the boss banner with an icon picked from MapNumber minus its
                // "Number_" prefix: an empty value maps to 1 and "11" to 6, so "Number_4" gives
                // "Icon_Boss(4)". BossSkill then runs three seconds later.
                if (mIsSkill)
                {
                    GameObject tempObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/BossSkillEffect");
                    tempObj.transform.parent = mMainController.mAnchor_Center;
                    tempObj.transform.localScale = new Vector3(1, 1, 1);
                    tempObj.transform.position = Vector3.zero;
                    string tempString = csPlayerSecure.GetInstance().GetString("MapNumber");
                    tempString = tempString.Replace("Number_", "");
                    if (tempString == "")
                    {
                        tempString = "1";
                    }
                    else if (tempString == "11")
                    {
                        tempString = "6";
                    }
                    tempObj.GetComponent<csBossSkillEffect>().mBossSprite.spriteName = "Icon_Boss(" + tempString + ")";
                    tempObj.GetComponent<csBossSkillEffect>().mBossSprite_1.spriteName = "Icon_Boss(" + tempString + ")";
                    Invoke("BossSkill", 3);
                }
            }
        }
    }

    public override void BossSkill()
    {
        // The map number is read again and, unlike the banner, "11" is not remapped here, so maps
        // 11 and 12 only get the map animation trigger and the cleared skill flag.
        mMainController.mEnemyCreateController.mMapAnim.SetTrigger("Skill");
        mIsSkill = false;
        string tempString = csPlayerSecure.GetInstance().GetString("MapNumber");
        tempString = tempString.Replace("Number_", "");
        if (tempString == "")
        {
            tempString = "1";
        }
        // Maps other than 6, 7, 8, 11 and 12 spawn the matching Boss_Skill_Act prefab with six
        // times mAttack; only maps 1 to 5 play a sound first.
        if (tempString != "11" && tempString != "12" && tempString != "6" && tempString != "7" && tempString != "8")
        {
            if (tempString == "1")
            {
                // Maps 1 and 5 reset the sound counters before starting a repeated sound, with 6
                // and 5 as the maximum counts.
                mSoundMaxCount = 6;
                mSoundCount = 0;
                BossSKillSound_1();
            }
            else if (tempString == "2")
            {
                csBGMManager.PlayEffect("Sound_1_16_skill_boss2_bomb_explosion");            
            }
            else if (tempString == "3")
            {
                csBGMManager.PlayEffect("Sound_1_17_skill_boss3_lightning_bolt");            
            }
            else if (tempString == "4")
            {
                csBGMManager.PlayEffect("Sound_1_18_skill_boss4_ice_bolt");
            }
            else if (tempString == "5")
            {
                mSoundMaxCount = 5;
                mSoundCount = 0;
                BossSKillSound_2();
            }
            GameObject tempObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Boss_Skill_Act" + tempString);
            tempObj.transform.position = Vector3.zero;
            tempObj.GetComponent<csBossSkillController>().ShowBossSkill(mAttack * 6, tempString, mMainController.mEnemyCreateController.mHeroObj, gameObject, null);
        }
        else if (tempString == "6")
        {
            mThunderCount = 0;
            SkillThunder();
        }
        else if (tempString == "7")
        {
            // Map 7 picks silence or thunder with equal odds, Range(0, 2) giving 0 or 1. Silence
            // sets the Boss_Skill_7 flag and restarts the five-second end timer, so a repeat cast
            // extends the silence instead of ending it early.
            int tempValue = Random.Range(0, 2);
            if (tempValue == 0)
            {
                GameObject tempObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Boss_Skill_Act" + tempString);
                tempObj.transform.position = Vector3.zero;
                csPlayerSecure.GetInstance().SetString("Boss_Skill_7", "Y");
                mMainController.mEnemyCreateController.BossSkillSilence();
                if (IsInvoking("BossSkil_7_End"))
                {
                    CancelInvoke("BossSkil_7_End");
                }
                Invoke("BossSkil_7_End", 5);
            }
            else
            {
                mThunderCount = 0;
                SkillThunder();
            }
        }
        else if (tempString == "8")
        {
            // Map 8 raises a shield or attacks with equal odds, but always attacks while a shield
            // is still up. The shield sits under mShieldPos and is removed after six seconds; the
            // attack uses plain mAttack, not six times it.
            int tempValue = Random.Range(0, 2);
            if (mShieldObj != null)
            {
                tempValue = 1;
            }
            if (tempValue == 0)
            {
                GameObject tempObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Boss_Skill_Act" + tempString + "_01");
                tempObj.transform.parent = mShieldPos.transform;
                tempObj.transform.localPosition = Vector3.zero;
                mShieldObj = tempObj;
                Invoke("ShieldOff", 6f);
            }
            else
            {
                GameObject tempObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Boss_Skill_Act" + tempString);
                tempObj.transform.position = Vector3.zero;
                tempObj.GetComponent<csBossSkillController>().ShowBossSkill(mAttack, tempString, mMainController.mEnemyCreateController.mHeroObj, tempObj, gameObject);
            }
        }
    }

    void ShieldOff()
    {
        // Destroys the shield if it still exists; the field keeps its reference, which Unity's
        // null comparison reports as null once the object is destroyed.
        if (mShieldObj != null)
        {
            Destroy(mShieldObj);
        }
    }

    public override void AttackEnd()
    {
        // With a target still held, this waits mAttackSpeed and SettingAttack waits mAttackSpeed
        // again, so with mAttackSpeed 1 the next DistanceCheck comes two seconds after AttackEnd;
        // without a target the search follows a single delay.
        if (mTargetObj != null)
        {
            Invoke("SettingAttack", mAttackSpeed);
        }
        else
        {
            mIsAttack = false;
            Invoke("FindTarget", mAttackSpeed);
        }
    }
}
