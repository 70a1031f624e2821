/*
 * Runs one enemy-side PvP fighter: Update hands movement to the base class while mMoveState,
 * mRandomMoveState or mWhirlwindState is set, and trigger contacts or FindTarget pick a target
 * from mMainController.mPvpController.mHeroObj. HeroAttack either stores a move toward that target
 * or rolls whether the next swing is a skill, then starts the attack animation. AttackTiming
 * applies the hit, as a normal strike through HeroNormalAttack or a skill routed by mSkillKey to
 * mPvpSkillController, and AttackEnd uses Invoke to schedule SettingAttack or a fresh search.
 * SubHp, SkillHeal, NaturalHeal and RefreshHeroHpAdd change mCurrHp through percentage modifiers
 * and redraw the HP bars, while stun and silence run on Invoke timers.
 */
using System.Collections.Generic;using UnityEngine.UI;
using UnityEngine;

public class csEnemyPvpController : csHeroBase
{
    /// <summary>
    /// StunSetting sets this from its flag and RefreshStun clears it three seconds later; while it
    /// is true, SubHp skips StunSetting, so a second stun cannot stack on an active one.
    /// </summary>
    public bool mIsStun = false;
    /// <summary>
    /// Set together with mIsStun but cleared only by DealyStun, three seconds after RefreshStun; a
    /// stun at t=0 ends at t=3, and SubHp can apply a new stun only from t=6 on.
    /// </summary>
    public bool mStunDelay = false;
    /// <summary>
    /// RefreshStun calls FindTarget only while this is true; StunSetting sets it back to true on
    /// every new stun.
    /// </summary>
    public bool mStunFindTarget = true;

    // Update is called once per frame
    void Update()
    {
        // The three movement checks are independent, so if more than one flag were set, more than
        // one routine would run in the same frame; dead or paused heroes do not move.
        if (mIsPlay && !mDie)
        {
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
    /// Reacts only while in play, alive and not already attacking; "hero" contacts select or
    /// confirm a target, and "Wall" contacts reset movement.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (mIsPlay && !mIsAttack && !mDie)
        {
            if (other.tag == "hero")
            {
                // When the hero is standing still with no target, the first "hero" collider inside
                // the arena x window becomes the target, and the hero attacks facing whichever
                // side it is on.
                if (!mMoveState)
                {
                    if (mSelectEnemy == null)
                    {
                        Vector3 temPos = other.gameObject.transform.position;

                        // Same horizontal window (about ±1.7) that FindTarget uses, so heroes
                        // outside it are never chosen by either path.
                        if (temPos.x > -1.71f && temPos.x < 1.71f)
                        {
                            mSelectEnemy = other.gameObject;

                            mMoveState = false;
                            mRandomMoveState = false;

                            if (other.gameObject.transform.position.x > this.transform.position.x)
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
                    // While moving, only contact with the current target counts; the hero stops
                    // and attacks in its current mDirection once its local position is within
                    // mRange of the stored mMoveTargetPos.
                    if (mSelectEnemy != null)
                    {
                        Vector3 temPos = other.gameObject.transform.position;

                        if (temPos.x > -1.71f && temPos.x < 1.71f)
                        {
                            if (other.gameObject == mSelectEnemy)
                            {
                                float tDist = Vector2.Distance(this.transform.localPosition, mMoveTargetPos);

                                if (tDist < mRange)
                                {
                                    mMoveState = false;
                                    mRandomMoveState = false;

                                    // mIsAttack is set before HeroAttack, so later trigger
                                    // contacts are ignored until AttackEndFindTarget clears it.
                                    mIsAttack = true;
                                    HeroAttack(mDirection);
                                }

                            }
                        }
                    }
                }

            }
            else if (other.tag == "Wall" && !mIsAttack)
            {
                // Both move states are cleared first because FindTarget does nothing while
                // mMoveState is true; zeroed positions drop any old destination.
                mMoveState = false;
                mMoveTargetPos = Vector3.zero;
                mRandomMoveState = false;
                mMoveRandomPos = Vector3.zero;

                FindTarget();
            }
        }
    }

    /// <summary>
    /// Faces the hero (true gives rotation 0 and false flips it 180° on y, and callers pass true
    /// when the target has the greater x), then either moves toward the target or starts an attack.
    /// Only the facing changes when mSelectEnemy is null.
    /// </summary>
    public override void HeroAttack(bool _direction)
    {
        if (!mDie)
        {
            if (_direction)
            {
                this.mDirection = true;
                this.mCurrentDir = true;
                transform.rotation = Quaternion.Euler(0, 0f, 0);
            }
            else
            {
                this.mDirection = false;
                this.mCurrentDir = false;
                transform.rotation = Quaternion.Euler(0, 180f, 0);
            }

            if (mSelectEnemy != null)
            {
                if (!mSelectEnemy.GetComponent<csHeroBase>().mDie)
                {
                    // Range is checked horizontally only, because the target's y is replaced with
                    // the hero's own. A target at (2,5) seen from (0,1) becomes (2,1), a distance
                    // of 2.
                    Vector2 mVec = mSelectEnemy.transform.position;
                    mVec.y = this.transform.position.y;

                    float mDist = Vector2.Distance(mVec, this.transform.position);

                    // Out of range: the flattened point becomes the move destination and Update
                    // walks there; mIsAttack is dropped so a trigger contact with the target can
                    // start the attack.
                    if (mDist > mRange)
                    {
                        this.mMoveTargetPos = mVec;
                        mMoveState = true;
                        mIsAttack = false;
                    }
                    else
                    {
                        // With int arguments, Random.Range returns 0 to 99; with mSkillPer 30, the
                        // 30 values 0 to 29 pass. An active mSkill82State forces the skill branch
                        // whatever the roll.
                        float tRandom = UnityEngine.Random.Range(0, 100);
                        float tSKillPer = mSkillPer;
                        if (tRandom < tSKillPer || mSkill82State)
                        {
                            // No skill is chosen while mAngelSkillOff is set or a silence object
                            // exists; the swing is then a normal attack.
                            if (!mAngelSkillOff && mSilenceObj == null)
                            {
                                // Some keys fire only when their condition holds: Skill_4 and
                                // Skill_57 need mHealingFieldObj to be null, Skill_42 needs
                                // mAttackPlusAdd at or below zero, and Skill_33, Skill_46,
                                // Skill_55 and Skill_62 need their flag true. Every other key
                                // fires whenever the roll passes.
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
                                    if (mAttackPlusAdd <= 0)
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

                                // Chained skill: after a normal skill pick, heroes with
                                // mSkill82DoubleSkill roll against Skill_82's SkillPer from the
                                // XML data (int.Parse throws if that text is not an integer). With
                                // SkillPer 20, the 21 values 0 to 20 pass. Success forces the next
                                // HeroAttack into a skill, and that call's else branch clears the
                                // state, so each success gives one extra forced skill at most.
                                if (mIsSkill && !mSkill82State && mSkill82DoubleSkill)
                                {
                                    int tSkillPer82 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_82", "SkillPer"));
                                    int tSkillRandom82 = UnityEngine.Random.Range(0, 100);
                                    if (tSkillRandom82 <= tSkillPer82)
                                    {
                                        mSkill82State = true;
                                    }
                                }
                                else if (mIsSkill && mSkill82State)
                                {
                                    mIsSkill = true;
                                    mSkill82State = false;
                                }

                                // Skill_10 swings play at four times animator speed; AttackEnd
                                // sets the speed back to 1 or 2 when the repeat chain ends.
                                if (mSkillKey == "Skill_10")
                                {
                                    mAnimation.mAnimator.speed = 4.0f;
                                }
                            }
                        }

                        // In range, an attack always starts; damage is dealt later in
                        // AttackTiming, which reads the mIsSkill chosen here.
                        mIsAttack = true;
                        mAnimation.PlayAttack();
                    }
                }
                else
                {
                    // A dead target causes a new search after half a second instead of an attack.
                    Invoke("FindTarget", 0.5f);
                }
            }
        }
    }

    /// <summary>
    /// Applies the current swing. With a live reference in mSelectEnemy it does a normal strike or
    /// the chosen skill; with no target, only the skill path can act.
    /// </summary>
    public override void AttackTiming()
    {
        if (!mDie)
        {
            if (mSelectEnemy != null)
            {
                if (!mIsSkill)
                {
                    HeroNormalAttack();
                }
                else
                {
                    // When the player-data key "Boss_Skill_7" equals "Y" and no mAbsoluteObj
                    // exists, the chosen skill is dropped, and the else branch resets mIsSkill and
                    // the repeat counter and does a normal strike.
                    string mBossEffect = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");

                    if (mBossEffect != "Y" || mAbsoluteObj != null)
                    {
                        // The start sound and effect play only on the first swing of a chain;
                        // Skill_10 raises mCurrentAgainAttack, so its repeats skip them.
                        if (mCurrentAgainAttack == 0)
                        {
                            csBGMManager.PlayEffect("Sound_1_01_skill_activate");
                            GameObject _obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart", string.Empty);
                            _obj.transform.position = this.transform.position;
                        }


                        bool _chanta = false;

                        // Crit chance is mCri plus mAllCriAdd, mAllCriAddSkill and, when
                        // mSkill83SkillCri is set, Skill_83's SkillPer, capped at 90. A 0 to 100
                        // float roll below that value is a crit.
                        float criRandom = UnityEngine.Random.Range(0f, 100f);
                        int tAtt = this.mAttack;
                        float criValue = 0.5f;

                        float tCri = this.mCri;

                        if (mAllCriAdd > 0)
                        {
                            tCri += mAllCriAdd;
                        }

                        if (mAllCriAddSkill > 0)
                        {
                            tCri += (float)mAllCriAddSkill;
                        }

                        if (mSkill83SkillCri)
                        {
                            int tSkill83SkillCriValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_83", "SkillPer"));
                            tCri += (float)tSkill83SkillCriValue;
                        }

                        if (tCri > 90.0f)
                        {
                            tCri = 90.0f;
                        }

                        int criDamage = 0;
                        
                        if (criRandom < tCri)
                        {
                            if (mAllCriValueAdd > 0)
                            {
                                criValue += mAllCriValueAdd;
                            }

                            if (mSkill_50_CriAtkAdd > 0f)
                            {
                                criValue += mSkill_50_CriAtkAdd;
                            }
                            
                            _chanta = true;
                            // Crit damage uses the raw mAttack, not the boosted value: with
                            // mAttack 200 and no crit adds, 200 × 0.5 = 100, which is then added
                            // to AttackDamageSetting(200).
                            criDamage = (int)(tAtt * criValue);
                        }

                        tAtt = AttackDamageSetting(mAttack);

                        tAtt += criDamage;
                        // The bonus from AddDamage is not added to tAtt; it is passed on
                        // separately, and SubHp shows it as "+N" and subtracts it with the damage.
                        int plusDamage = AddDamage();

                        // Cleared before dispatch, so the next AttackTiming does a normal strike
                        // unless HeroAttack or the Skill_10 branch of AttackEnd sets it again.
                        mIsSkill = false;

                        // Heal target: the entry of mPvpController.mEnemyObj with the lowest
                        // current/max HP ratio. The scan starts at index 1 against a best guess of
                        // 0, and ties keep the earlier entry, so ratios [0.8, 0.5, 0.5] pick index
                        // 1. Entries are not checked for null or death.
                        if (mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3")
                        {
                            List<GameObject> pvpListRenak = mMainController.mPvpController.mEnemyObj;

                            int tTargetID = 0;

                            for (int i = 1; i < pvpListRenak.Count; i++)
                            {
                                int tMaxHp = pvpListRenak[i].GetComponent<csHeroBase>().mMaxHp;
                                int tCurrHp = pvpListRenak[i].GetComponent<csHeroBase>().mCurrHp;

                                int tMaxHp_1 = pvpListRenak[tTargetID].GetComponent<csHeroBase>().mMaxHp;
                                int tCurrHp_1 = pvpListRenak[tTargetID].GetComponent<csHeroBase>().mCurrHp;

                                float temp1 = (float)tCurrHp / (float)tMaxHp;
                                float temp2 = (float)tCurrHp_1 / (float)tMaxHp_1;

                                if (temp1 < temp2)
                                {
                                    tTargetID = i;
                                }
                            }
                            // Skill_1 to Skill_3 pass null as the fifth argument, where Skill_4
                            // passes this hero.
                            mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, pvpListRenak[tTargetID], tAtt, mHealerHealAdd, null, mWantedState);
                        }
                        else if (mSkillKey == "Skill_4")
                        {
                            List<GameObject> pvpListRenak = mMainController.mPvpController.mEnemyObj;

                            int lowestHpIndex = 0;

                            for (int i = 1; i < pvpListRenak.Count; i++)
                            {
                                int tMaxHp = pvpListRenak[i].GetComponent<csHeroBase>().mMaxHp;
                                int tCurrHp = pvpListRenak[i].GetComponent<csHeroBase>().mCurrHp;

                                int tMaxHp_1 = pvpListRenak[lowestHpIndex].GetComponent<csHeroBase>().mMaxHp;
                                int tCurrHp_1 = pvpListRenak[lowestHpIndex].GetComponent<csHeroBase>().mCurrHp;

                                float temp1 = (float)tCurrHp / (float)tMaxHp;
                                float temp2 = (float)tCurrHp_1 / (float)tMaxHp_1;

                                if (temp1 < temp2)
                                {
                                    lowestHpIndex = i;
                                }
                            }

                            mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, pvpListRenak[lowestHpIndex], tAtt, mHealerHealAdd, this, mWantedState);
                        }
                        else if (mSkillKey == "Skill_37")
                        {
                            // Skill_37 gets no chosen target, so ActionSkillHeal must pick its own
                            // recipients.
                            mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, null, tAtt, mHealerHealAdd, null, mWantedState);
                        }
                        else if (mSkillKey == "Skill_5" || mSkillKey == "Skill_6" || mSkillKey == "Skill_7")
                        {
                            // Screen shake is done by firing the "shake" trigger on the main
                            // camera's Animator.
                            mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                            mMainController.mPvpSkillController.ActionSkillBash(mSkillKey, mCurrentDir, mSelectEnemy, this.gameObject, tAtt, _chanta, plusDamage, true);
                        }
                        else if (mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23")
                        {
                            // Only Skill_23 passes its extra value (mDarkThunderAdd); Skill_21 and
                            // Skill_22 pass 0.
                            if (mSkillKey == "Skill_23")
                            {
                                mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, tAtt, this.gameObject, null, _chanta, true, plusDamage, mDarkThunderAdd, true);
                            }
                            else
                            {
                                mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, tAtt, this.gameObject, null, _chanta, true, plusDamage, 0f, true);
                            }
                        }
                        else if (mSkillKey == "Skill_8" || mSkillKey == "Skill_9" || mSkillKey == "Skill_10" || mSkillKey == "Skill_11")
                        {
                            // Per-key bonus for the sword aura call: Skill_9, Skill_10 and
                            // Skill_11 each use their own field, and Skill_8 keeps 0.
                            float tAdd = 0f;
                            if (mSkillKey == "Skill_9")
                            {
                                tAdd = mDarkSwordAuraAdd;
                            }
                            else if (mSkillKey == "Skill_10")
                            {
                                tAdd = mAgainSwordAuraAdd;
                            }
                            else if (mSkillKey == "Skill_11")
                            {
                                tAdd = mLightSwordAuraAdd;
                            }
                            mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                            mMainController.mPvpSkillController.ActionSkillSwordAura(mSkillKey, mCurrentDir, this.gameObject, tAtt, _chanta, plusDamage, tAdd, mWantedState);

                            // Counts Skill_10 swings; AttackEnd compares this count with
                            // mMaxAgainAttack to decide whether to swing again.
                            if (mSkillKey == "Skill_10")
                            {
                                mCurrentAgainAttack++;
                            }
                        }
                        else if (mSkillKey == "Skill_27" || mSkillKey == "Skill_28")
                        {
                            mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                            mMainController.mPvpSkillController.ActionSkillEtc(mSkillKey, tAtt, this.gameObject, _chanta, mSelectEnemy, 0, mWantedState);
                        }
                        else if (mSkillKey == "Skill_12" || mSkillKey == "Skill_13")
                        {
                            csBGMManager.PlayEffect("Sound_1_09_skill_whirlwind");
                            // SkillPer is a percentage scaled to a multiplier and then rounded up
                            // to a whole number: 150 becomes 1.5 and then 2, and any value from 1
                            // to 100 becomes 1. Whirlwind damage is ceil(tAtt × that).
                            float tSkillPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mSkillKey, "SkillPer"));
                            tSkillPer *= 0.01f;
                            tSkillPer = Mathf.Ceil(tSkillPer);
                            mWhirlwindObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/skill_Whirlwind", string.Empty);
                            // The whirlwind effect is parented to the hero at local zero and
                            // scaled 3.8, and the hero's sprite is hidden while it runs.
                            mWhirlwindObj.transform.parent = this.transform;
                            mWhirlwindObj.transform.localScale = new Vector3(3.8f, 3.8f, 1.0f);
                            mWhirlwindObj.transform.localPosition = Vector3.zero;

                            mHeroImageObj.SetActive(false);
                            int tWhirlDamage = (int)Mathf.Ceil(tAtt * tSkillPer);
                            mWhirldwindPos = Vector3.zero;
                            mWhirlwindObj.GetComponent<csWhirlwindController>().ShowWhirlwind(tWhirlDamage, this.gameObject, _chanta, plusDamage, true, true);
                            // While mWhirlwindState is set, Update runs only WhirlwindMove because
                            // the other move flags are cleared, FindTarget returns at once, and
                            // SubHp cuts incoming damage by 70%.
                            mWhirlwindState = true;
                            mIsAttack = false;
                            mRandomMoveState = false;
                            mMoveState = false;
                        }
                        else if (mSkillKey == "Skill_33")
                        {
                            // Skill_33, Skill_55 and Skill_62 each pass ActionShield a one-item
                            // list holding only this hero.
                            mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                            List<GameObject> mTempList = new List<GameObject>();
                            mTempList.Add(this.gameObject);
                            mMainController.mPvpSkillController.ActionShield(mSkillKey, mTempList, this.gameObject, mWantedState);
                        }
                        else if (mSkillKey == "Skill_40")
                        {
                            mMainController.mPvpSkillController.ActionSkillAggro(mSkillKey, this.gameObject, mWantedState);
                        }
                        else if (mSkillKey == "Skill_42")
                        {
                            mMainController.mPvpSkillController.ActionSkillEtc(mSkillKey, tAtt, this.gameObject, _chanta, mSelectEnemy, plusDamage, mWantedState);
                        }
                        else if (mSkillKey == "Skill_46")
                        {
                            mMainController.mPvpSkillController.ActionSpeedUp(this);
                        }
                        else if (mSkillKey == "Skill_24")
                        {
                            mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                            mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, tAtt, this.gameObject, mSelectEnemy, _chanta, true, plusDamage, mMeteorAdd, mWantedState);
                        }
                        else if (mSkillKey == "Skill_55")
                        {
                            List<GameObject> mTempList = new List<GameObject>();
                            mTempList.Add(this.gameObject);
                            mMainController.mPvpSkillController.ActionShield(mSkillKey, mTempList, this.gameObject, mWantedState);
                        }
                        else if (mSkillKey == "Skill_62")
                        {
                            List<GameObject> mTempList = new List<GameObject>();
                            mTempList.Add(this.gameObject);
                            mMainController.mPvpSkillController.ActionShield(mSkillKey, mTempList, this.gameObject, mWantedState);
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
                // No-target path: the same calculation, but without the Skill_83 crit bonus and
                // the Skill_24/55/62 branches. Several calls pass true where the targeted path
                // passes mWantedState, and the whirlwind adds mSkillAdd.
                string mBossEffect = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");

                if (mBossEffect != "Y" || mAbsoluteObj != null)
                {
                    if (mIsSkill)
                    {
                        if (mCurrentAgainAttack == 0)
                        {
                            GameObject _obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart", string.Empty);
                            _obj.transform.position = this.transform.position;
                        }

                        bool _chanta = false;

                        float criRandom = UnityEngine.Random.Range(0f, 100f);
                        int tAtt = this.mAttack;
                        float criValue = 0.5f;

                        float tCri = this.mCri;
                        if (mAllCriAdd > 0)
                        {
                            tCri += this.mAllCriAdd;
                        }

                        if (mAllCriAddSkill > 0)
                        {
                            tCri += (float)mAllCriAddSkill;
                        }

                        if (tCri > 90.0f)
                        {
                            tCri = 90.0f;
                        }

                        int criDamage = 0;

                        if (criRandom < tCri)
                        {
                            if (mAllCriValueAdd > 0)
                            {
                                criValue += mAllCriValueAdd;
                            }

                            if (mSkill_50_CriAtkAdd > 0f)
                            {
                                criValue += mSkill_50_CriAtkAdd;
                            }

                            _chanta = true;

                            criDamage = (int)(tAtt * criValue);
                        }

                        tAtt = AttackDamageSetting(mAttack);

                        tAtt += criDamage;
                        int plusDamage = AddDamage();

                        mIsSkill = false;

                        if (mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3")
                        {
                            List<GameObject> pvpListRenak = mMainController.mPvpController.mEnemyObj;

                            int tTargetID = 0;

                            for (int i = 1; i < pvpListRenak.Count; i++)
                            {
                                int tMaxHp = pvpListRenak[i].GetComponent<csHeroBase>().mMaxHp;
                                int tCurrHp = pvpListRenak[i].GetComponent<csHeroBase>().mCurrHp;

                                int tMaxHp_1 = pvpListRenak[tTargetID].GetComponent<csHeroBase>().mMaxHp;
                                int tCurrHp_1 = pvpListRenak[tTargetID].GetComponent<csHeroBase>().mCurrHp;

                                float temp1 = (float)tCurrHp / (float)tMaxHp;
                                float temp2 = (float)tCurrHp_1 / (float)tMaxHp_1;

                                if (temp1 < temp2)
                                {
                                    tTargetID = i;
                                }
                            }

                            mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, pvpListRenak[tTargetID], tAtt, mHealerHealAdd, null, mWantedState);
                        }
                        else if (mSkillKey == "Skill_4")
                        {
                            List<GameObject> pvpListRenak = mMainController.mPvpController.mEnemyObj;

                            int lowestHpIndex = 0;

                            for (int i = 1; i < pvpListRenak.Count; i++)
                            {
                                int tMaxHp = pvpListRenak[i].GetComponent<csHeroBase>().mMaxHp;
                                int tCurrHp = pvpListRenak[i].GetComponent<csHeroBase>().mCurrHp;

                                int tMaxHp_1 = pvpListRenak[lowestHpIndex].GetComponent<csHeroBase>().mMaxHp;
                                int tCurrHp_1 = pvpListRenak[lowestHpIndex].GetComponent<csHeroBase>().mCurrHp;

                                float temp1 = (float)tCurrHp / (float)tMaxHp;
                                float temp2 = (float)tCurrHp_1 / (float)tMaxHp_1;

                                if (temp1 < temp2)
                                {
                                    lowestHpIndex = i;
                                }
                            }

                            mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, pvpListRenak[lowestHpIndex], tAtt, mHealerHealAdd, this, mWantedState);
                        }
                        else if (mSkillKey == "Skill_37")
                        {
                            mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, null, tAtt, mHealerHealAdd, null, mWantedState);
                        }
                        else if (mSkillKey == "Skill_5" || mSkillKey == "Skill_6" || mSkillKey == "Skill_7")
                        {
                            mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                            mMainController.mPvpSkillController.ActionSkillBash(mSkillKey, mCurrentDir, mSelectEnemy, this.gameObject, tAtt, _chanta, plusDamage, true);
                        }
                        else if (mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23")
                        {
                            mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                            if (mSkillKey == "Skill_23")
                            {
                                mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, tAtt, this.gameObject, null, _chanta, true, plusDamage, mDarkThunderAdd, true);
                            }
                            else
                            {
                                mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, tAtt, this.gameObject, null, _chanta, true, plusDamage, 0f, true);
                            }
                        }
                        else if (mSkillKey == "Skill_8" || mSkillKey == "Skill_9" || mSkillKey == "Skill_10" || mSkillKey == "Skill_11")
                        {
                            float tAdd = 0f;
                            if (mSkillKey == "Skill_9")
                            {
                                tAdd = mDarkSwordAuraAdd;
                            }
                            else if (mSkillKey == "Skill_10")
                            {
                                tAdd = mAgainSwordAuraAdd;
                            }
                            else if (mSkillKey == "Skill_11")
                            {
                                tAdd = mLightSwordAuraAdd;
                            }
                            mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                            mMainController.mPvpSkillController.ActionSkillSwordAura(mSkillKey, mCurrentDir, this.gameObject, tAtt, _chanta, plusDamage, tAdd, true);

                            if (mSkillKey == "Skill_10")
                            {
                                mCurrentAgainAttack++;
                            }
                        }
                        else if (mSkillKey == "Skill_27" || mSkillKey == "Skill_28")
                        {
                            mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                            mMainController.mPvpSkillController.ActionSkillEtc(mSkillKey, tAtt, this.gameObject, _chanta, mSelectEnemy, 0, true);
                        }
                        else if (mSkillKey == "Skill_12" || mSkillKey == "Skill_13")
                        {
                            csBGMManager.PlayEffect("Sound_1_09_skill_whirlwind");
                            csBGMManager.PlayEffect("Sound_1_09_skill_whirlwind");
                            float tSkillPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mSkillKey, "SkillPer"));
                            tSkillPer *= 0.01f;
                            tSkillPer = Mathf.Ceil(tSkillPer);
                            mWhirlwindObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/skill_Whirlwind", string.Empty);
                            mWhirlwindObj.transform.parent = this.transform;
                            mWhirlwindObj.transform.localScale = new Vector3(3.8f, 3.8f, 1.0f);
                            mWhirlwindObj.transform.localPosition = Vector3.zero;

                            mHeroImageObj.SetActive(false);
                            int tWhirlDamage = (int)Mathf.Ceil(tAtt * tSkillPer);

                            // Whirlwind bonus from the skill controller: 300 damage with mSkillAdd
                            // 0.2 adds ceil(60), giving 360.
                            mAllSkillDamageUp = mMainController.mPvpSkillController.mSkillAdd;
                            if (mAllSkillDamageUp > 0f)
                            {
                                float add = tWhirlDamage * mAllSkillDamageUp;
                                tWhirlDamage += (int)Mathf.Ceil(add);
                            }

                            mWhirldwindPos = Vector3.zero;
                            mWhirlwindObj.GetComponent<csWhirlwindController>().ShowWhirlwind(tWhirlDamage, this.gameObject, _chanta, plusDamage, true, true);
                            mWhirlwindState = true;
                            mIsAttack = false;
                            mRandomMoveState = false;
                            mMoveState = false;
                        }
                        else if (mSkillKey == "Skill_33")
                        {
                            mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                            List<GameObject> mTempList = new List<GameObject>();
                            mTempList.Add(this.gameObject);
                            mMainController.mPvpSkillController.ActionShield(mSkillKey, mTempList, this.gameObject, mWantedState);
                        }
                        else if (mSkillKey == "Skill_40")
                        {
                            mMainController.mPvpSkillController.ActionSkillAggro(mSkillKey, this.gameObject, mWantedState);
                        }
                        else if (mSkillKey == "Skill_42")
                        {
                            mMainController.mPvpSkillController.ActionSkillEtc(mSkillKey, tAtt, this.gameObject, _chanta, mSelectEnemy, plusDamage, true);
                        }
                        else if (mSkillKey == "Skill_46")
                        {
                            mMainController.mPvpSkillController.ActionSpeedUp(this);
                        }
                    }
                }
                else
                {
                    // With no target, HeroNormalAttack still rolls and plays its sound, but its
                    // damage block needs mSelectEnemy, so no one is hit.
                    mIsSkill = false;
                    mCurrentAgainAttack = 0;
                    HeroNormalAttack();
                }

            }
        }
    }

    /// <summary>
    /// Normal strike: crit and boosted attack are worked out as in the skill path, then damage goes
    /// to the target, or to every hero near it when mSwordSplashDamage is set.
    /// </summary>
    void HeroNormalAttack()
    {
        bool _chanta = false;

        float criRandom = UnityEngine.Random.Range(0f, 100f);
        int tAtt = this.mAttack;
        float criValue = 0.5f;

        float tCri = this.mCri;

        if (mAllCriAdd > 0)
        {
            tCri += mAllCriAdd;
        }

        if (mAllCriAddSkill > 0)
        {
            tCri += (float)mAllCriAddSkill;
        }

        if (tCri > 90.0f)
        {
            tCri = 90.0f;
        }

        int criDamage = 0;
        
        if (criRandom < tCri)
        {
            if(mAllCriValueAdd > 0)
            {
                criValue += mAllCriValueAdd;
            }

            if(mSkill_50_CriAtkAdd > 0f)
            {
                criValue += mSkill_50_CriAtkAdd;
            }
            
            _chanta = true;

            criDamage = (int)(tAtt * criValue);
        }

        tAtt = AttackDamageSetting(mAttack);

        tAtt += criDamage;
        int plusDamage = AddDamage();

        // Stun chance: an int roll of 0 to 99 against mStunPerAdd, inclusive, so a value of 10
        // passes on 11 of 100 rolls; the result is handed to SubHp.
        bool mSkill32Stun = false;

        if (mStunPerAdd > 0f)
        {
            float tRandom32 = UnityEngine.Random.Range(0, 100);

            if (tRandom32 <= mStunPerAdd)
            {
                mSkill32Stun = true;
            }
        }

        // The swing sound depends on mAttackType; types other than these three play nothing.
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
            csHeroBase enemyHero = mSelectEnemy.GetComponent<csHeroBase>();

            if (_chanta)
            {
                GameObject _obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectCri", string.Empty);
                _obj.transform.position = this.transform.position;
                mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
            }

            // Splash hits every non-null entry of mHeroObj within 0.3 units of the target, the
            // target included at distance 0, and each hit gets the full tAtt and its own
            // blood-sucking call.
            if (mSwordSplashDamage)
            {
                List<GameObject> pvpListRenak = mMainController.mPvpController.mHeroObj;

                for (int i = 0; i < pvpListRenak.Count; i++)
                {
                    if (pvpListRenak[i] != null && mSelectEnemy != null)
                    {
                        float tDist = Vector2.Distance(mSelectEnemy.transform.position, pvpListRenak[i].transform.position);

                        if (tDist <= 0.3f)
                        {
                            csHeroBase plusSaltHero = pvpListRenak[i].GetComponent<csHeroBase>();

                            int tPlusDamage = tAtt;

                            // With Skill_28 in either skill slot, SkillBloodSucking is called with
                            // the damage about to be dealt, before that damage is reduced.
                            if (mSkillKey_1 == "Skill_28" || mSkillKey_2 == "Skill_28")
                            {
                                SkillBloodSucking(tPlusDamage);
                            }

                            plusSaltHero.SubHp(tPlusDamage, _chanta, this.gameObject, true, false, 0f, mSkill32Stun, plusDamage, mEnemyResistDown);
                        }
                    }
                }
            }
            else
            {
                int tDmage = tAtt;

                if (mSkillKey_1 == "Skill_28" || mSkillKey_2 == "Skill_28")
                {
                    SkillBloodSucking(tDmage);
                }

                // SubHp arguments: attack type true, no knockback and zero knockback value, the
                // stun roll, the bonus damage and mEnemyResistDown.
                enemyHero.SubHp(tDmage, _chanta, this.gameObject, true, false, 0f, mSkill32Stun, plusDamage, mEnemyResistDown);
            }

            if (mSelectEnemy != null)
            {
                GameObject _obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultSlashEffect", string.Empty);
                _obj.transform.position = mSelectEnemy.transform.position;
            }
        }
    }

    /// <summary>
    /// Boosts attack: the Skill_84 flat bonus is added first and becomes the base for each
    /// percentage, and every percentage is taken from that base, not the running total, and rounded
    /// up. Example: 100 + 20 = 120; mAllAttAdd 0.1 adds 12, giving 132; mDamageUp 0.05 adds 6,
    /// giving 138; Skill_87 "Y" adds (int)20.7, giving 158.
    /// </summary>
    int AttackDamageSetting(int _att)
    {
        int plusAttack = _att;

        if (mSkill84AttackUpValue > 0)
        {
            plusAttack = _att + mSkill84AttackUpValue;
            _att = plusAttack;
        }
        
        // With mAngelSkillOff set, mAngelSkillOffValue is added to the Skill_51 rate here and
        // again to mAllAttAdd below.
        if (mSkill_51_AtkAdd > 0f && mMoneyState)
        {
            float _add = mSkill_51_AtkAdd;

            if (mAngelSkillOff)
            {
                _add += mAngelSkillOffValue;
            }

            float tSkillDamageUp = _att * _add;
            tSkillDamageUp = Mathf.Ceil(tSkillDamageUp);

            plusAttack += (int)tSkillDamageUp;
        }

        // This block also runs when only mAngelSkillOffValue is positive, but that value is added
        // only while mAngelSkillOff is true.
        if (mAllAttAdd > 0 || mAngelSkillOffValue > 0)
        {
            float _add = mAllAttAdd;

            if (mAngelSkillOff)
            {
                _add += mAngelSkillOffValue;
            }

            float tAllDamageUp = _att * _add;
            tAllDamageUp = Mathf.Ceil(tAllDamageUp);

            plusAttack += (int)tAllDamageUp;
        }

        if (mMoneyState && mAllGoldMaxAttAdd > 0)
        {
            float tAllDamageUp = _att * mAllGoldMaxAttAdd;
            tAllDamageUp = Mathf.Ceil(tAllDamageUp);

            plusAttack += (int)tAllDamageUp;
        }

        if (mDamageUpSkill > 0)
        {
            float tDamageUp = _att * mDamageUpSkill;
            tDamageUp = Mathf.Ceil(tDamageUp);

            plusAttack += (int)tDamageUp;
        }

        if (mFriendAttAdd > 0f)
        {
            float friendAdd = _att * mFriendAttAdd;
            friendAdd = Mathf.Ceil(friendAdd);
            plusAttack += (int)friendAdd;
        }

        if (mDamageUp > 0f)
        {
            float tDamageUp = _att * mDamageUp;
            tDamageUp = Mathf.Ceil(tDamageUp);

            plusAttack += (int)tDamageUp;
        }

        // Applies only while the hero is at exactly full HP.
        if (mMaxHp == mCurrHp && mHpMaxAtkAdd > 0f)
        {
            float tDamageUp = _att * mHpMaxAtkAdd;
            tDamageUp = Mathf.Ceil(tDamageUp);

            plusAttack += (int)tDamageUp;
        }

        if (mSkill72AttAdd > 0)
        {
            float tSkill72AttAdd = _att * mSkill72AttAdd;
            tSkill72AttAdd = Mathf.Ceil(tSkill72AttAdd);

            plusAttack += (int)tSkill72AttAdd;
        }
        
        // Slot 3 of mHeroEtcInfo holds the Skill_87 flag; its 15% is taken from the summed total
        // and truncated, not rounded up.
        string tSkill87 = mHeroEtcInfo[3];

        if (tSkill87 == "Y")
        {
            plusAttack += (int)((float)plusAttack * 0.15);
        }

        return plusAttack;
    }

    // 공격 끝
    public override void AttackEnd()
    {
        // Normal end: waits mAttackSpeed seconds (half as long with mSkillSpeedUp) before
        // SettingAttack, or before a new search if the target is gone or dead; the IsInvoking
        // checks keep one call of each kind pending.
        if (!mDie)
        {
            if (!mIsAgainAttack)
            {
                float SpeedValue = mAttackSpeed;
                if (mSkillSpeedUp)
                {
                    SpeedValue = SpeedValue / 2.0f;
                }
                if (mSelectEnemy != null)
                {
                    if (!mSelectEnemy.GetComponent<csHeroBase>().mDie)
                    {
                        if (!IsInvoking("SettingAttack"))
                        {
                            Invoke("SettingAttack", SpeedValue);
                        }
                    }
                    else
                    {
                        if (!IsInvoking("AttackEndFindTarget"))
                        {
                            Invoke("AttackEndFindTarget", SpeedValue);
                        }
                    }

                }
                else
                {
                    if (!IsInvoking("AttackEndFindTarget"))
                    {
                        Invoke("AttackEndFindTarget", SpeedValue);
                    }
                }
            }
            else
            {
                // Repeat chain for Skill_10: each end replays the skill until the counter reaches
                // mMaxAgainAttack. With a maximum of 3, the counts 1 and 2 replay and 3 resets, so
                // there are three swings in all. The reset restores animator speed and searches
                // after the unhalved mAttackSpeed.
                if (mSkillKey == "Skill_10")
                {
                    if (mCurrentAgainAttack < mMaxAgainAttack)
                    {
                        csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");
                        mIsSkill = true;
                        mAnimation.PlayAttack();
                    }
                    else
                    {
                        // 초기화
                        mIsAgainAttack = false;
                        mIsSkill = false;

                        if (!mSpeedUpState)
                        {
                            mAnimation.mAnimator.speed = 1.0f;
                        }
                        else
                        {
                            mAnimation.mAnimator.speed = 2.0f;
                        }
                        mCurrentAgainAttack = 0;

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
    /// Clears mIsAttack, which OnTriggerEnter2D needs to be false, then searches; it does nothing
    /// while a move is in progress.
    /// </summary>
    void AttackEndFindTarget()
    {
        if (!mMoveState && !mDie)
        {
            this.mIsAttack = false;
            FindTarget();
        }
    }

    /// <summary>
    /// Runs after the attack delay and goes back through HeroAttack, which checks range again, so a
    /// target that stepped away is chased instead of hit.
    /// </summary>
    public override void SettingAttack()
    {
        if (mIsAttack && !mDie)
        {
            if (mSelectEnemy != null)
            {
                if (!mSelectEnemy.GetComponent<csHeroBase>().mDie)
                {
                    if (this.transform.position.x < mSelectEnemy.transform.position.x)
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

    public override void MoveToTartget()
    {
        base.MoveToTartget();
    }

    public override void MoveToRandom()
    {
        base.MoveToRandom();
    }

    /// <summary>
    /// Searches only while idle: whirlwinding, dead, paused or moving heroes return at once. Any
    /// pending SettingAttack is cancelled so an old swing cannot fire after retargeting.
    /// </summary>
    public override void FindTarget()
    {
        if (!mWhirlwindState && mIsPlay && !mDie && !mMoveState)
        {
            if (this.IsInvoking("SettingAttack"))
            {
                this.CancelInvoke("SettingAttack");
            }

            List<GameObject> pvpListRenak = mMainController.mPvpController.mHeroObj;

            List<int> capTarget = new List<int>();
            List<float> selectDis = new List<float>();

            if (pvpListRenak.Count > 0)
            {
                // Candidates are non-null, alive, "hero"-tagged objects within 6 units whose x
                // lies strictly inside (-1.7, 1.7); capTarget and selectDis are filled together,
                // so the same position in each list refers to the same hero.
                for (int i = 0; i < pvpListRenak.Count; i++)
                {
                    if (pvpListRenak[i] != null)
                    {
                        csHeroBase capHero = pvpListRenak[i].GetComponent<csHeroBase>();

                        if (!capHero.mDie && capHero.tag == "hero")
                        {
                            float tCapValue = Vector2.Distance(this.transform.position, pvpListRenak[i].transform.position);


                            if (tCapValue <= 6f)
                            {
                                if (pvpListRenak[i].transform.position.x > -1.7f)
                                {
                                    if (pvpListRenak[i].transform.position.x < 1.7f)
                                    {
                                        capTarget.Add(i);
                                        selectDis.Add(tCapValue);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (capTarget.Count > 0)
            {
                int targetIndex = 0;

                // FindEnemy returns a position in the candidate lists, which capTarget maps back
                // to an index in mHeroObj.
                int selectID = FindEnemy(selectDis, capTarget, 0);
                targetIndex = capTarget[selectID];

                mSelectEnemy = pvpListRenak[targetIndex];
                mMoveState = false;
                mRandomMoveState = false;

                float tDist = Vector2.Distance(this.transform.position, mSelectEnemy.transform.position);

                // Here range is full 2D distance, whereas HeroAttack measures it horizontally; out
                // of range, the hero walks to the target's current position with
                // mIsSelectEnemyMove set.
                if (tDist <= mRange)
                {
                    if (mSelectEnemy.transform.position.x > this.transform.position.x)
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
                // With no candidate, random wandering starts once; the zeroed mMoveRandomPos is
                // left for MoveToRandom to handle.
                if (!mRandomMoveState)
                {
                    mMoveRandomPos = Vector3.zero;
                    mRandomMoveState = true;
                    mIsAttack = false;
                }
            }
        }
    }

    /// <summary>
    /// Takes a hit. Side effects (damage-up timer, hit flash, stun, silence) come first, then
    /// reductions in order, each subtracting a rounded-up share and keeping the damage at 1 or
    /// more. A Skill_79 increase follows, and finally either the shield absorbs the hit or HP
    /// drops. Example: 100 with mDamageDown 0.1 gives 90, mAllDamageDown 0.2 gives 72, and
    /// whirlwind gives 72 − 51 = 21.
    /// </summary>
    public override void SubHp(int _damage, bool _cri = false, GameObject _obj = null, bool _type = false, bool _knockback = false, float _knockvalue = 0.2f, bool _stun = false, int _plus = 0, float _down = 0, bool _ignore = false, bool _reflect = false, bool _silence = false, bool _damageUp = false)
    {
        if (!mDie)
        {
            if (_damageUp)
            {
                // Skill_79's SkillTime from the XML data is the length of the damage-up state
                // started by this hit.
                float mDamageUpTime = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_79", "SkillTime"));
                DamageUpStateOn(mDamageUpTime);
            }

            // Swaps in mHitMaterial and schedules MaterialChange 0.1 s later; mMaterialChange
            // keeps rapid hits from stacking further swaps while one is pending.
            if (!mMaterialChange)
            {
                mMaterialChange = true;
                mRenderer.material = mHitMaterial;
                Invoke("MaterialChange", 0.1f);
            }

            // Also runs for hits without a stun; with false it only writes false to mIsStun and
            // mStunDelay, which are already false on this path.
            if (!mIsStun && mAbsoluteObj == null && !mStunDelay)
            {
                StunSetting(_stun);
            }

            if (_silence)
            {
                EnemySilence();
            }

            if (mSKill73EnemyDamDown > 0f)
            {
                float tDamageDown = _damage * mSKill73EnemyDamDown;
                tDamageDown = Mathf.Ceil(tDamageDown);

                _damage -= (int)tDamageDown;

                if (_damage <= 0)
                {
                    _damage = 1;
                }
            }

            if (mAllHitDamageSub > 0f)
            {
                float tHitDamageSub = mAllHitDamageSub;
                float tHitDamage = _damage * tHitDamageSub;
                tHitDamage = Mathf.Ceil(tHitDamage);

                _damage -= (int)tHitDamage;

                if (_damage <= 0)
                {
                    _damage = 1;
                }
            }

            if (mDamageDown > 0)
            {
                float tDamageValue = mDamageDown;
                

                float tDamage = _damage * tDamageValue;
                tDamage = Mathf.Ceil(tDamage);

                _damage -= (int)tDamage;

                if (_damage <= 0)
                {
                    _damage = 1;
                }
            }

            if (mAllDamageDown > 0)
            {
                float tDamageValue = mAllDamageDown;


                float tDamage = _damage * tDamageValue;
                tDamage = Mathf.Ceil(tDamage);

                _damage -= (int)tDamage;

                if (_damage <= 0)
                {
                    _damage = 1;
                }
            }

            if (mAngelShieldObj != null)
            {
                float tAngelValue = mAngelValue;
                float tAngelDamage = _damage * tAngelValue;

                tAngelDamage = Mathf.Ceil(tAngelDamage);

                _damage -= (int)tAngelDamage;

                if (_damage <= 0)
                {
                    _damage = 1;
                }
            }

            if (mSkillKey_1 == "Skill_29" || mSkillKey_2 == "Skill_29")
            {
                float tSkillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_29", "SkillPer"));
                tSkillValue *= 0.01f;
                // Skill_29's percentage is rounded up to the next tenth: 25 becomes 0.25 and then
                // 0.3, so 100 damage loses 30.
                tSkillValue = Mathf.Ceil(tSkillValue / 0.1f) * 0.1f;
                float tAngelDamage = _damage * tSkillValue;

                tAngelDamage = Mathf.Ceil(tAngelDamage);

                _damage -= (int)tAngelDamage;

                if (_damage <= 0)
                {
                    _damage = 1;
                }
            }

            // With an absolute object, a non-reflected hit sends the attacker the damage minus
            // ceil(30%), so 100 sends 70. It is flagged as reflected so it cannot bounce back
            // again, and this hero then keeps only the damage minus ceil(70%), so 100 becomes 30.
            if (mAbsoluteObj != null)
            {
                if (!_reflect)
                {
                    if (_obj != null)
                    {
                        int tReflectDamage = _damage;
                        float tReflectValue = 0.3f;
                        float tReflect = tReflectDamage * tReflectValue;
                        tReflect = Mathf.Ceil(tReflect);

                        tReflectDamage -= (int)tReflect;

                        if (tReflectDamage <= 0)
                        {
                            tReflectDamage = 1;
                        }
                        csHeroBase tHero = _obj.GetComponent<csHeroBase>();
                        tHero.SubHp(tReflectDamage, false, this.gameObject, true, false, 0f, false, 0, 0, false, true);
                    }
                }

                float tSkill55Value = 0.7f;
                float tSkill55Damage = _damage * tSkill55Value;
                tSkill55Damage = Mathf.Ceil(tSkill55Damage);

                _damage -= (int)tSkill55Damage;

                if (_damage <= 0)
                {
                    _damage = 1;
                }
            }

            if (mWhirlwindState)
            {
                float tWhirlWindValue = 0.7f;
                float tWhirlWindDamage = _damage * tWhirlWindValue;
                tWhirlWindDamage = Mathf.Ceil(tWhirlWindDamage);

                _damage -= (int)tWhirlWindDamage;

                if (_damage <= 0)
                {
                    _damage = 1;
                }
            }

            if (mDamageUpState)
            {
                // Skill_79's SkillPer is rounded up to a tenth like Skill_29's, but here it raises
                // the damage, after all reductions.
                float tDamageUpValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_79", "SkillPer"));
                tDamageUpValue *= 0.01f;
                tDamageUpValue = Mathf.Ceil(tDamageUpValue / 0.1f) * 0.1f;
                float tDamageUpDamage = _damage * tDamageUpValue;
                tDamageUpDamage = Mathf.Ceil(tDamageUpDamage);

                _damage += (int)tDamageUpDamage;
            }

            // While a shield object exists, ShieldHeal gets the reduced damage; HP is not lowered
            // here, no label appears, _plus is ignored and no death check runs.
            if (mShieldObj != null)
            {
                ShieldHeal(_damage);
                if (mProgressController != null)
                {
                    mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
                }
                HpBarSetting();
            }
            else
            {
                // Labels appear only when the "DamageLabelState" setting is "Y"; the first text
                // assignment is always replaced by one of the two branches below.
                string mDmageLabel = csPlayerSecure.GetInstance().GetString("DamageLabelState");
                if (mDmageLabel == "Y")
                {
                    GameObject labelObj = null;
                    if (_cri)
                    {
                        labelObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/CriDamageLable", string.Empty);
                    }
                    else
                    {
                        labelObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/DamageLabel", string.Empty);
                    }
                    labelObj.transform.parent = mMainController.mDamagePanel;
                    labelObj.transform.localScale = new Vector3(1, 1, 1);
                    labelObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
                    labelObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
                    labelObj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
                    labelObj.GetComponent<UIFollowTarget>().mOnecFollow = true;
                    labelObj.GetComponentInChildren<UILabel>().text = "[FF0000FF]" + _damage.ToString();
                    if (_plus > 0)
                    {
                        labelObj.GetComponentInChildren<UILabel>().text = _damage.ToString() + "[FF0000FF] +" + _plus.ToString();
                    }
                    else
                    {
                        labelObj.GetComponentInChildren<UILabel>().text = _damage.ToString();
                    }
                }

                // The bonus _plus is subtracted in full, untouched by any reduction; with
                // immortality on, HP stops at 1 instead of reaching zero.
                mCurrHp -= _damage + _plus;

                if (mImmortalityOn && mCurrHp <= 0)
                {
                    mCurrHp = 1;
                }

                if (mProgressController != null)
                {
                    mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
                }
                HpBarSetting();
                if (mCurrHp <= 0)
                {
                    HeroDie();
                }
            }
        }
    }

    /// <summary>
    /// Ends a stun three seconds after the latest StunSetting: it clears mIsStun, starts the
    /// three-second delay before stuns can land again, removes the effect and optionally searches
    /// again.
    /// </summary>
    public override void RefreshStun()
    {
        mIsStun = false;

        if (!IsInvoking("DealyStun"))
        {
            Invoke("DealyStun", 3f);
        }

        Destroy(mStunObj);

        if(mStunFindTarget)
        {
            FindTarget();
        }
        
    }

    public void DealyStun()
    {
        mStunDelay = false;
    }

    /// <summary>
    /// With true, stops all attack and movement, shows one stun effect and moves the single
    /// RefreshStun call to three seconds after this hit. The effect's world y is set from the first
    /// move sprite's height, not added to the hero's y: 150 px gives 0.5 − 0.25 = 0.25.
    /// </summary>
    public virtual void StunSetting(bool _stun)
    {
        mIsStun = _stun;
        mStunDelay = mIsStun;

        if (mIsStun)
        {
            mIsAttack = false;
            mMoveState = false;
            mRandomMoveState = false;

            if(mStunObj == null)
            {
                mStunObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_Sturn", string.Empty);
                Vector3 tFxPos = this.transform.position;
                Sprite p = mAnimation.mMoveSprite[0];
                float height = p.rect.height;
                height = height * 0.01f / 3;
                height -= 0.25f;
                tFxPos.y = height;
                mStunObj.transform.position = tFxPos;
            }

            mStunFindTarget = true;

            if(IsInvoking("RefreshStun"))
            {
                CancelInvoke("RefreshStun");
            }

            Invoke("RefreshStun", 3.0f);
        }
    }

    /// <summary>
    /// Guarded by mDie so the death trigger, the HeroDestroy call scheduled for 0.5 s later and the
    /// EnemyDie report happen only once.
    /// </summary>
    public override void HeroDie()
    {
        if (!mDie)
        {
            mDie = true;
            mAnimation.mAnimator.SetTrigger("Die");
            Invoke("HeroDestroy", 0.5f);
            HeroOutSetting(true);
            mMainController.mPvpController.EnemyDie(this.gameObject);
        }
    }

    /// <summary>
    /// Heals by skill unless the skill controller's mHealResist is set. Both bonuses are taken from
    /// the original amount and rounded up: 100 with mAllHealAdd 0.2 and Skill_80 0.1 heals 130,
    /// capped at mMaxHp.
    /// </summary>
    public override void SkillHeal(int _heal)
    {
        if (!mDie && !mMainController.mPvpSkillController.mHealResist)
        {
            float tHeal = _heal;
            if (mAllHealAdd > 0f)
            {
                float tAllHealAdd = mAllHealAdd;

                tAllHealAdd = tHeal * tAllHealAdd;
                tAllHealAdd = Mathf.Ceil(tAllHealAdd);

                _heal += (int)tAllHealAdd;
            }

            if (mSkill80HealAdd > 0f)
            {
                float mSkill80HealAddSkill = mSkill80HealAdd;

                mSkill80HealAddSkill = tHeal * mSkill80HealAddSkill;
                mSkill80HealAddSkill = Mathf.Ceil(mSkill80HealAddSkill);

                _heal += (int)mSkill80HealAddSkill;
            }


            int tPlus = _heal;
            string mDmageLabel = csPlayerSecure.GetInstance().GetString("DamageLabelState");
            if (mDmageLabel == "Y")
            {
                GameObject labelObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel", string.Empty);
                labelObj.transform.parent = mMainController.mDamagePanel;
                labelObj.transform.localScale = new Vector3(1, 1, 1);
                labelObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
                labelObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
                labelObj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
                labelObj.GetComponent<UIFollowTarget>().mOnecFollow = true;
                labelObj.GetComponentInChildren<UILabel>().text = "+ " + tPlus.ToString();
            }

            mCurrHp += tPlus;
            if (mCurrHp > mMaxHp)
            {
                mCurrHp = mMaxHp;
            }

            if (mProgressController != null)
            {
                mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
            }
            HpBarSetting();
        }
    }

    /// <summary>
    /// The shown number includes mRefreshHpAdd's share and the Skill_80 bonus.
    /// </summary>
    public override void NaturalHeal(int _heal, bool _wanted = false, bool _enemy = false)
    {
        if (!mDie && !mMainController.mPvpSkillController.mHealResist)
        {
            // The mRefreshHpAdd share is truncated, while the Skill_80 share is rounded up, both
            // from the original amount: 50 with 0.5 and 0.1 gives 50 + 5 + 25 = 80.
            int _plus = _heal;
            _plus = (int)(_heal * mRefreshHpAdd);
            if (mSkill80HealAdd > 0f)
            {
                float mSkill80HealAddSkill = mSkill80HealAdd;

                mSkill80HealAddSkill = _heal * mSkill80HealAddSkill;
                mSkill80HealAddSkill = Mathf.Ceil(mSkill80HealAddSkill);

                _heal += (int)mSkill80HealAddSkill;
            }

            
            _heal += _plus;

            string mDmageLabel = csPlayerSecure.GetInstance().GetString("DamageLabelState");
            if (mDmageLabel == "Y")
            {
                GameObject labelObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel", string.Empty);
                labelObj.transform.parent = mMainController.mDamagePanel;
                labelObj.transform.localScale = new Vector3(1, 1, 1);
                labelObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
                labelObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
                labelObj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
                labelObj.GetComponent<UIFollowTarget>().mOnecFollow = true;
                labelObj.GetComponentInChildren<UILabel>().text = "+ " + _heal.ToString();
            }

            mCurrHp = mCurrHp + _heal;

            if (mCurrHp > mMaxHp)
            {
                mCurrHp = mMaxHp;
            }

            if (mProgressController != null)
            {
                mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
            }
            HpBarSetting();
        }
    }

    /// <summary>
    /// Only one silence at a time; its UI marker follows mSilencePos, and while it exists
    /// HeroAttack picks no skills. Unity treats the destroyed object as null, so after
    /// HeroSilenceEnd a later silence can start again.
    /// </summary>
    public void EnemySilence()
    {
        if (mSilenceObj == null)
        {
            GameObject tPosObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SilenceEffectBase", string.Empty);
            tPosObj.transform.parent = mMainController.mAnchor_Center;
            tPosObj.transform.localScale = new Vector3(1, 1, 1);
            mSilenceObj = tPosObj;

            tPosObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
            tPosObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
            tPosObj.GetComponent<UIFollowTarget>().target = mSilencePos.transform;
            Invoke("HeroSilenceEnd", 5f);
        }
    }

    public void HeroSilenceEnd()
    {
        if (mSilenceObj != null)
        {
            Destroy(mSilenceObj);
        }
    }

    /// <summary>
    /// Heals (int)(mMaxHp × mSkill_68_Value) and reschedules itself every second while
    /// mSkill_68_State stays set, so 1000 HP at 0.02 gives 20 per second; the IsInvoking check
    /// stops an outside call from starting a second loop.
    /// </summary>
    public override void RefreshHeroHpAdd()
    {
        if (!IsInvoking("RefreshHeroHpAdd"))
        {
            if (mSkill_68_State)
            {
                int _heal = (int)(mMaxHp * mSkill_68_Value);
                string mDmageLabel = csPlayerSecure.GetInstance().GetString("DamageLabelState");
                if (mDmageLabel == "Y")
                {
                    GameObject labelObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel", string.Empty);
                    labelObj.transform.parent = mMainController.mDamagePanel;
                    labelObj.transform.localScale = new Vector3(1, 1, 1);
                    labelObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
                    labelObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
                    labelObj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
                    labelObj.GetComponent<UIFollowTarget>().mOnecFollow = true;
                    labelObj.GetComponentInChildren<UILabel>().text = "+ " + _heal.ToString();
                }

                mCurrHp += _heal;
                if (mCurrHp > mMaxHp)
                {
                    mCurrHp = mMaxHp;
                }

                if (mProgressController != null)
                {
                    mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
                }
                HpBarSetting();

                if (mSkill_68_State)
                {
                    Invoke("RefreshHeroHpAdd", 1.0f);
                }
            }
        }
    }

    /// <summary>
    /// Sets both HP bars to the current/max ratio, forced to 0 at or below zero HP; either bar may
    /// be missing.
    /// </summary>
    void HpBarSetting()
    {
        float tValue = (float)mCurrHp / (float)mMaxHp;
        if (mCurrHp <= 0)
        {
            tValue = 0f;
        }

        if (mTopHpBar != null)
        {
            mTopHpBar.value = tValue;
        }

        if (mBottomHpBar != null)
        {
            mBottomHpBar.value = tValue;
        }
    }

    /// <summary>
    /// Works out the bonus damage shown as "+N". The base is 5, plus Item_03's Value + Value_Add ×
    /// (level − 1), then an Item_2_02 percentage of that. The chance is 5% plus the Item_12 value,
    /// and the result is scaled by mAttackPlusAdd and then by 0.1, truncated. A level 3 with Value
    /// 10 and Value_Add 2 gives 19, which becomes 1.
    /// </summary>
    public override int AddDamage()
    {
        int plusDamage = 0;

        // mHeroEtcInfo slots 0 to 2 hold Item_12, Item_03 and Item_2_02 levels as text, with "0"
        // meaning none; slot 2 is parsed even when it is "0".
        string mItem12Value = mHeroEtcInfo[0];
        string mItem03Value = mHeroEtcInfo[1];
        int tDamageBase = 5;
        if (mItem03Value != "0")
        {
            int tItem03Value = int.Parse(mItem03Value);
            int Item03InfoValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_03", "Value"));
            int Item03InfoValueAdd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_03", "Value_Add"));

            Item03InfoValue = Item03InfoValue + (Item03InfoValueAdd * (tItem03Value - 1));

            tDamageBase += Item03InfoValue;
        }
        string mItem2_02Value = mHeroEtcInfo[2];
        int tItem2_02Value = int.Parse(mItem2_02Value);
        if (tItem2_02Value > 0)
        {
            int _value = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_02", "Value"));
            int _valueAdd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_02", "Value_Add"));

            if (tItem2_02Value > 1)
            {
                _value += (tItem2_02Value - 1) * _valueAdd;
            }

            float tPacValue = _value * 0.01f;
            // The Item_2_02 rate is rounded up to a hundredth and applied to the base so far, and
            // the result is rounded up too.
            tPacValue = Mathf.Ceil(tPacValue / 0.01f) * 0.01f;
            float tAddDamageOver = tDamageBase;
            tAddDamageOver = tAddDamageOver * tPacValue;
            tDamageBase += (int)Mathf.Ceil(tAddDamageOver);
        }
        if (mItem12Value != "0")
        {
            int tItem12Value = int.Parse(mItem12Value);
            int Item12InfoValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_12", "Value"));
            int Item12InfoValueAdd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_12", "Value_Add"));

            Item12InfoValue = Item12InfoValue + ((tItem12Value - 1) * Item12InfoValueAdd);
            int tRandom = UnityEngine.Random.Range(0, 100);
            Item12InfoValue += 5;
            // The int roll is compared inclusively, so without Item_12 the six values 0 to 5 pass;
            // with Item_12, the chance is its table value plus 5.
            if (tRandom <= Item12InfoValue)
            {
                plusDamage = tDamageBase;
            }
        }
        else
        {
            int tRandom = UnityEngine.Random.Range(0, 100);
            if (tRandom <= 5)
            {
                plusDamage = tDamageBase;
            }
        }
        if (plusDamage > 0 && mAttackPlusAdd > 0)
        {
            plusDamage = (int)(plusDamage * mAttackPlusAdd);
        }

        // The 0.1 scale comes last, so a bonus of 9 or less truncates to 0.
        plusDamage = (int)(plusDamage * 0.1f);
        return plusDamage;
    }
}
