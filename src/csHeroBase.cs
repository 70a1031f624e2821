/*
 * Drives one hero on the battlefield: it holds the hero's stats and bonus values, picks and chases
 * targets, fires its active skill, takes and heals damage, collects carried gold, and removes
 * itself on death or withdrawal. Setting prepares sprites, materials and the shared hero count,
 * then StartUpdate hands control to FindTarget, which either attacks, sets a destination that
 * MoveToTartget steps toward, or starts a wander in MoveToRandom. Incoming hits go through SubHp,
 * which shrinks the damage in a fixed chain before it reaches mCurrHp and may end in HeroDie.
 * HeroDie and InBottomSlot both run HeroOutSetting, which undoes this hero's team-wide skill
 * effects on the other heroes and the mode controllers, before the object is destroyed. State is
 * shared through csPlayerSecure string keys such as BattleHeroCount and CurrentHp_ plus the hero
 * key, and many timed steps are scheduled with Invoke by method name, so renaming those methods
 * silently stops them.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;


/// <summary>
/// Base hero behaviour deriving from csCharacterBase; it overrides Listener and SubHp, and leaves
/// HeroAttack, AttackTiming and AttackEnd empty, so any actual attack must come from an override.
/// </summary>
public class csHeroBase : csCharacterBase
{
	/// <summary>
	/// Sprite name shown on the drag icon when the hero is dragged below the y = 0 line in
	/// HeroThouch.
	/// </summary>
	public string mIconName = string.Empty;
   
    //카메라 
    public Camera mUiCam =null;
    /// <summary>
    /// Together with mUiCam, handed to every UIFollowTarget this class spawns (damage, heal and
    /// silence labels, the gold button) so the element tracks mDamagePosition; mUiCam also turns
    /// touch positions into world points.
    /// </summary>
    public Camera mMainCam =null;



	/// <summary>
	/// Names this hero's CurrentHp_ entry in csPlayerSecure and selects the DieTime row of the Hero
	/// XML data in HeroDie.
	/// </summary>
	public string mHeroKey = string.Empty;
    /// <summary>
    /// Gate for Skill_33: Listener only fires that skill while this is true.
    /// </summary>
    public bool mTinaShield = true; //공격반사 보호막.

    /// <summary>
    /// Gate for Skill_55 activation in Listener.
    /// </summary>
    public bool mAbsolute = true;   //절대보호.

    public bool mImmortalityState = true; //불멸 스킬

    public csDragArrowController mDragArrowController =null;
    public csMainGameController mMainController = null;
    public csHeroButtonDragDrop mHeroButton = null;
    
    public string mHeroType = string.Empty;
    /// <summary>
    /// Cleared by AttackStop and set again by AttackPlay and RefreshStun; while false, releasing a
    /// drag above y = 0 without a move order does not restart targeting.
    /// </summary>
    public bool mIsAttackState = true;
    public string mClass = string.Empty;
    /// <summary>
    /// Used as an interval: RefreshSpeedUp divides it to attack faster, and HeroAttSpeedAdd lowers
    /// it with a floor of 0.05.
    /// </summary>
    public float mAttackSpeed = 1f;
    public float mItemAttackSpeed = 1f;
    public string mImageIndex = string.Empty;
    public float mSilence = 50f;
    public float mSilenceRefreshTiem = 8f; //기절 자동 감소 타임
    public string mSkillKey = string.Empty;

    public string mSkillKey_1 = string.Empty;
    public string mSkillKey_2 = string.Empty;

    public string mSkillKey_3 = string.Empty;
    public string mAttackType = string.Empty;

    /// <summary>
    /// Destination of a commanded walk; MoveToTartget overwrites its y with the hero's own y, so
    /// the walk is horizontal.
    /// </summary>
    public Vector3 mMoveTargetPos = Vector3.zero;
    /// <summary>
    /// Vector3.zero means no wander point is chosen yet; MoveToRandom picks a new one when it finds
    /// zero and resets it to zero on arrival.
    /// </summary>
    public Vector3 mMoveRandomPos = Vector3.zero;
    /// <summary>
    /// Whirlwind destination with the same zero-means-unset rule as mMoveRandomPos; the ActionSkill
    /// whirlwind branch clears it before the spin starts.
    /// </summary>
    public Vector3 mWhirldwindPos = Vector3.zero;

    public bool mRefreshHp = true;

    public bool mIsKnockBackState = true;
    /// <summary>
    /// Horizontal distance of one knockback, in world units.
    /// </summary>
    public float mKnockBackValue = 0.2f;
    /// <summary>
    /// Knockback destination; zero means no knockback is under way, which keeps a second hit from
    /// replacing the spot mid-slide.
    /// </summary>
    private Vector3 mKnockBackMove = Vector3.zero;

    /// <summary>
    /// Gate for firing Skill_46; SpeedUpReset sets it back to true three seconds after SpeedUpEnd.
    /// </summary>
    public bool mSkillSpeedUpState = true;
    public float mSkil84Time = 3f;

    public SpriteRenderer mRenderer =null;

    /// <summary>
    /// Material captured by Setting and put back by MaterialChange after the hit flash, so Setting
    /// has to run before the first hit.
    /// </summary>
    private Material mDefaultMaterial = null;
    public Material mHitMaterial=null;
    /// <summary>
    /// True while the hit flash material is on, so overlapping hits do not schedule extra restores.
    /// </summary>
    public bool mMaterialChange = false;

    public Material mFrozenMaterial=null;
    
    public GameObject mSilencePos =null;
    
    public GameObject mHeroImageObj =null;

    #region WHIRLWIND
    public GameObject mWhirlwindObj =null;
    /// <summary>
    /// True while the whirlwind runs; it pauses FindTarget, MoveToTartget and MoveToRandom, and
    /// SubHp cuts incoming damage by 70 percent.
    /// </summary>
    public bool mWhirlwindState = false;
    #endregion
    
    #region ANIMATION
    public csHeroAnimation mAnimation =null;
    /// <summary>
    /// Index of this hero in csPlayerInfoManager's hero info, used for the BattleState,
    /// DieServerTime and death timer entries.
    /// </summary>
    public int mIndex = 0;
    #endregion

    /// <summary>
    /// Icon object that follows the finger while dragging below y = 0.
    /// </summary>
    public GameObject mCharDragObj =null;

    public csHeroProgressBarController mProgressController =null;

    public GameObject mDamagePosition =null;

    public Transform mShieldPosition = null;
    public GameObject mShieldObj = null;
    public GameObject mAbsoluteObj = null;
    public GameObject mImmortalityObj = null;
    /// <summary>
    /// When true, SubHp leaves the hero at 1 HP instead of letting a hit take it to 0 or below.
    /// </summary>
    public bool mImmortalityOn = false;
    public GameObject mAngelShieldObj = null;
    /// <summary>
    /// Fraction of each hit removed while mAngelShieldObj exists.
    /// </summary>
    public float mAngelValue = 0f;

    public bool mIsDragonSkillState = false;

    public GameObject mStunObj =null;
    /// <summary>
    /// True from the touch that grabbed this hero until the touch ends or DragTimeOut fires.
    /// </summary>
    public bool mClickMe = false;

    /// <summary>
    /// Attack reach in world units, compared with the 2D distance to mSelectEnemy.
    /// </summary>
    public float mRange = 0f;
    /// <summary>
    /// Facing: true means facing +x with rotation 0, false means turned 180 degrees about y; every
    /// turn in this class sets mCurrentDir to the same value, and mCurrentDir decides the knockback
    /// direction.
    /// </summary>
    public bool mDirection = false;
    public bool mCurrentDir = false;
    public int mAttack = 0;
    public int mMaxHp = 0;
    /// <summary>
    /// Max HP before percentage bonuses; HeroHpItemAdd and HeroMaxHpAdd rebuild mMaxHp from it.
    /// </summary>
    public int mItemMaxHp = 0;
    public int mCurrHp = 0;
    public int mMoney = 0;
    public int mMaxMoney = 0;
    public int mItemMaxMoney = 0;
    /// <summary>
    /// Set when carried gold reaches the cap in AddMoney and cleared by ResetMoney;
    /// AttackDamageSetting grants the Skill_51 and gold-full attack bonuses only while it is set.
    /// </summary>
    public bool mMoneyState = false;

    public float mMoveSpeed = 0f;
    public float mItemMoveSpeed = 0f;
    /// <summary>
    /// Critical chance in percent; the whirlwind branch of Listener adds the crit bonuses to it and
    /// caps the sum at 90.
    /// </summary>
    public float mCri = 0f;

    public bool mSilenceState = false;

    public float mSkillPer = 0f;

    /// <summary>
    /// Current target; null means none, and most paths fall back to FindTarget when it is null.
    /// </summary>
    public GameObject mSelectEnemy =null;
    public bool mMoveState = false;
    public bool mRandomMoveState = false;
    public bool mIsPlay = false;
    public bool mIsAttack = false;

    public GameObject mMoneyButtonObj = null;
    public GameObject mSkillButtonObj = null;


    public GameObject mSilenceObj = null;

    public bool mDie = false;

    public bool mIsSkill = false;

    public bool mIsAgainAttack = false;
    public int mMaxAgainAttack = 0;
    public int mCurrentAgainAttack = 0;

    //드래그 포인트 처리
    public bool mArrowState = false;
    /// <summary>
    /// True while the hero walks toward an enemy it was sent to; if that enemy disappears mid-walk,
    /// MoveToTartget drops the walk and searches again.
    /// </summary>
    public bool mIsSelectEnemyMove = false;

    public GameObject mHealingFieldObj = null;
    public GameObject mShawerSkillObj = null;

    /// <summary>
    /// When set, the BattleHeroCount bookkeeping is skipped, touch control is blocked, and
    /// WhirlwindMove takes mPvpController.mHeroObj as the enemy list.
    /// </summary>
    public bool mWantedState = false;
    public UILabel mWantedHpLabel =null;

    public bool mPvpState = false;
    public bool mPvPEnemy = false;

    public List<string> mHeroEtcInfo = new List<string>();

    public bool mIsKnockBack = false;

    public bool mSkill_68_State = false;
    public float mSkill_68_Value = 0f;

    //스킬 추가 수치.
    public float mFriendAttAdd = 0f;
    /// <summary>
    /// Bonus values that other code adds into; the ones read in this class are mostly fractions
    /// that multiply a base value and are rounded up, so 0.1 adds ten percent, while mAllCriAdd is
    /// added straight to the percent chance in mCri.
    /// </summary>
    public float mAllAttAdd = 0f;
    public float mAllCriValueAdd = 0f;
    public float mAllCriAdd = 0f;
    public float mAllHpAdd = 0f;
    public float mAllHealAdd = 0f;
    public float mAllSkillPerAdd = 0f;
    public float mAllBossAttAdd = 0f;
    public float mAllSpeedAdd = 0f;
    public float mAllAttSpeedAdd = 0f;
    public float mAllGoldMaxAttAdd = 0f;
    public float mAllHitDamageSub = 0f;
    public float mGetGoldAdd = 0f;
    public float mStunPerAdd = 0f;
    public bool mBluntStiff = false;
    public bool mSwordSplashDamage = false;
    public bool mMagicSplashDamage = false;
    public bool mGoldMaxMoveSpeed = false;
    public float mHealerHealAdd = 0f;
    public float mRichMoneyAdd = 0f;
    public float mLightSwordAuraAdd = 0f;
    public float mAgainSwordAuraAdd = 0f;
    public float mDarkThunderAdd = 0f;
    public float mHellBoomAdd = 0f;
    public float mMeteorAdd = 0f;
    public float mDarkSwordAuraAdd = 0f;
    public float mArrowPassAdd = 0f;
    public bool mAngelSkillOff = false;
    public float mAngelSkillOffValue = 0f;
    public float mDragonAttAdd = 0f;
    public float mDragonAttDown = 0f;
    public float mDragonHpDown = 0f;
    public float mDragonBoxPerAdd = 0f;
    public float mDamageDown = 0f;
    public float mDamageUp = 0f;
    public float mAllDamageDown = 0f;
    public float mAllSkillDamageUp = 0f;
   
    public float mDamageUpSkill = 0f;
    public float mEnemyResistDown = 0f;
    public float mAllCriAddSkill = 0f;
    public float mRefreshHpAdd = 0f;
    public float mAttackPlusAdd = 0f;
    public float mBossDamageAdd = 0f;
    public bool mSkillSpeedUp = false;
    public float mSkillPerAdd = 0f;
    public float mHpMaxAtkAdd = 0f;
    public float mSkillHpAdd = 0f;
    public float mSkill_51_AtkAdd = 0f;
    public float mSkill_50_CriAtkAdd = 0f;
    public bool mSkill45State = false;
    public float mSkill80HealAdd = 0f;
    public bool mSkill82DoubleSkill = false;
    /// <summary>
    /// When true, Listener fires the active skill even if the skill's own gate (shield, healing
    /// field, speed-up state) would refuse.
    /// </summary>
    public bool mSkill82State = false;
    public bool mSkill83SkillCri = false;
    public bool mSkill84AttackUp = false;
    /// <summary>
    /// Flat attack added in AttackDamageSetting before the percentage bonuses, so they scale it
    /// too; it grows with each HeroAttUpSKill and returns to 0 in HeroAttackupSkillOff.
    /// </summary>
    public int mSkill84AttackUpValue = 0;
    public float mSkill72AttAdd = 0f;
    public float mSKill73EnemyDamDown = 0f;

    public float mEnemyDamageDown = 0f;
    public float mMagicDamageDown = 0f;
    public float mEmblemDamageDown = 0f;

    /// <summary>
    /// Mirrors the last RefreshSpeedUp call; MoveToTartget doubles move speed while it is set.
    /// </summary>
    public bool mSpeedUpState = false;

    public bool mDamageUpState = false;

    /// <summary>
    /// HP ratio, current over max, last pushed to the hero button's progress bar.
    /// </summary>
    public float mCurrentHpValue = 0f;
    


    public UISlider mTopHpBar =null;
    public int mTopIndex = 0;
    public UISlider mBottomHpBar = null;

    
    

    
    /// <summary>
    /// Starts the hero once: the first call sets mIsPlay and looks for a target, later calls do
    /// nothing while mIsPlay stays set.
    /// </summary>
    public virtual void StartUpdate()
    {
        if (mIsPlay == false)
        {
            mIsPlay = true;
            FindTarget();
        }
    }
    //체력 증가
    public virtual void RefreshHeroHpAdd()
    {
        // The Skill_68 regeneration re-schedules itself once per second; an outside call while
        // that repeat is still pending does nothing, so only one chain runs.
        if(IsInvoking("RefreshHeroHpAdd")==false)
        {
            if(mSkill_68_State==true)
            {
                // Heals a share of max HP, truncated: 2000 max HP with mSkill_68_Value 0.05 gives
                // 100 per tick.
                int tHeal = (int)((float)mMaxHp*mSkill_68_Value);

                
                string tLabelState = csPlayerSecure.GetInstance().GetString("DamageLabelState");
                // The floating heal label only appears when the DamageLabelState setting is "Y";
                // the heal itself is applied either way.
                if (tLabelState == "Y")
                {
                    GameObject tHealingObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel", string.Empty);
                    tHealingObj.transform.parent = mMainController.mDamagePanel;
                    tHealingObj.transform.localScale = new Vector3(1f, 1f, 1f);
                    tHealingObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
                    tHealingObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
                    tHealingObj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
                    tHealingObj.GetComponent<UIFollowTarget>().mOnecFollow = true;
                    tHealingObj.GetComponentInChildren<UILabel>().text = "+ " + tHeal.ToString();
                }
                
                
                mCurrHp += tHeal;

                // Clamp so the heal never pushes current HP past the maximum.
                if (mCurrHp > mMaxHp)
                {
                    mCurrHp = mMaxHp;
                }


                if (mProgressController != null)
                {
                    mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
                    // Persists the HP as "Hp_" plus the number under CurrentHp_ plus the hero key;
                    // this write and the button update only happen when mProgressController
                    // exists.
                    csPlayerSecure.GetInstance().SetString("CurrentHp_" + mHeroKey, "Hp_" + mCurrHp);
                    
                    //영웅 버튼의 체력.
                    if (mHeroButton != null)
                    {
                        mHeroButton.mInfoHpLabel.text = mCurrHp.ToString();
                        mHeroButton.mInfoMaxHpLabel.text = "/" + mMaxHp.ToString();
                        mCurrentHpValue = (float)mCurrHp / (float)mMaxHp;
                        mHeroButton.mInfoHpProgressbar.value = mCurrentHpValue;
                        mHeroButton.mCurrentHpValue = mCurrentHpValue;
                    }
                }

                if(mSkill_68_State==true)
                {
                    // The chain ends by itself once mSkill_68_State is cleared, as HeroOutSetting
                    // does, because no new call is scheduled.
                    Invoke("RefreshHeroHpAdd",1f);
                }
            }           
        }

    }
    /// <summary>
    /// Turning speed-up on doubles the animator speed and divides both attack intervals, by 1.5
    /// when the stage's mIsDavilStage is set and by 2 otherwise; turning it off multiplies by the
    /// same factor, so 1.0 becomes 0.5 and returns to 1.0.
    /// </summary>
    public void RefreshSpeedUp(bool _state = false)
    {
        if(_state)
        {
            mSpeedUpState = true;

            // The animator runs at double speed whichever divisor is chosen below.
            mAnimation.mAnimator.speed = 2f;
            if (mMainController.mEnemyCreateController != null)
            {
                // The stage check needs the enemy create controller; in other modes the factor is
                // 2.
                if (mMainController.mEnemyCreateController.mIsDavilStage)
                {
                    mAttackSpeed /= 1.5f;
                    mItemAttackSpeed /= 1.5f;
                }
                else
                {
                    mAttackSpeed /= 2f;
                    mItemAttackSpeed /= 2f;
                }
            }
            else
            {
                mAttackSpeed /= 2f;
                mItemAttackSpeed /= 2f;
            }

        }
        else
        {
            // Calls must alternate on and off, or the interval drifts away from its base value.
            mSpeedUpState = false;
            mAnimation.mAnimator.speed = 1f;
            float tRate = 2f;
            if (mMainController.mEnemyCreateController != null && mMainController.mEnemyCreateController.mIsDavilStage)
            {
                tRate = 1.5f;
            }
            mAttackSpeed *= tRate;
            mItemAttackSpeed *= tRate;
        }
    }
    /// <summary>
    /// Zeroes the shared bonus fields from mAllAttAdd through mAngelSkillOffValue; mFriendAttAdd,
    /// the damage up and down fields and the per-skill fields declared after mAngelSkillOffValue
    /// are not touched here.
    /// </summary>
    public void ResetAddValue()
    {
        mAllAttAdd = 0f;
        mAllCriValueAdd = 0;
        mAllCriAdd  = 0;
        mAllHpAdd = 0;
        mAllHealAdd = 0;
        mAllSkillPerAdd = 0;
        mAllBossAttAdd = 0;
        mAllSpeedAdd = 0;
        mAllAttSpeedAdd = 0;
        mAllGoldMaxAttAdd = 0;
        mAllHitDamageSub = 0;
        mGetGoldAdd = 0;
        mStunPerAdd = 0;
        mBluntStiff = false;
        mSwordSplashDamage = false;
        mMagicSplashDamage = false;
        mGoldMaxMoveSpeed = false;
        mHealerHealAdd = 0;
        mRichMoneyAdd =(int)0;
        mLightSwordAuraAdd = 0;
        mAgainSwordAuraAdd = 0;
        mDarkThunderAdd = 0;
        mHellBoomAdd = 0;
        mMeteorAdd = 0;
        mDarkSwordAuraAdd = 0;
        mArrowPassAdd = 0;
        mAngelSkillOff = false;
        mAngelSkillOffValue = 0;
        
    }

    /// <summary>
    /// Drops the target and every movement and attack flag and shows the idle animation; mIsPlay is
    /// cleared too, so FindTarget stays off until something sets it again, as RefreshStun does.
    /// </summary>
    public void ResetInfo()
    {
        mSelectEnemy = null;
        mIsAgainAttack = false;
        mIsAttack = false;
        mMoveState = false;
        mRandomMoveState = false;
        mIsPlay = false;
        mAnimation.PlayIdel();
    }

    /// <summary>
    /// Cap for the CurrentGold item count: the Item_01 base, then percentage boosts from Item_11,
    /// Item_21 and Item_2_01 applied one after another, each on the running total and rounded up.
    /// </summary>
    private int GoldMaxValue()
    {
        int tReValue = 0;

        string tValue = csCashItemInfoManager.GetInstance().GetItemCount("Item_01_Level");
        string tPerValue = csGameInfoController.GetInstance().GetItemXmlInfo("GameItem","Item_01","Value");
        string tPerAddValue = csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_01", "Value_Add");

        int tTotalValue = 0;

        // All values arrive as text from the item managers and are read with int.Parse, which
        // throws on text that is not a whole number.
        int tLevel = int.Parse(tValue);
        int tPer =  int.Parse(tPerValue);
        int tPerAdd = int.Parse(tPerAddValue);

        // Base cap is Value + Value_Add × level, e.g. 100 + 10 × 3 = 130.
        tTotalValue = tPer + (tPerAdd * tLevel);


        string tValue_11 = csCashItemInfoManager.GetInstance().GetItemCount("Item_11_Level");
        // Item_11 counts only once its level is not "0"; level 1 gives Value percent and each
        // further level adds Value_Add.
        if (tValue_11 != "0")
        {
            int tLevel_11 = int.Parse(tValue_11);
            int tPer_11 =  int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem","Item_11","Value"));
            int tPerAdd_11 =  int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem","Item_11","Value_Add"));
            // e.g. Value 5, Value_Add 5 and level 2 give 10 percent.
            tPer_11 = tPer_11 + ((tLevel_11 - 1) * tPerAdd_11);

            float tPerValue_11 = (float)tPer_11;
            tPerValue_11 *= 0.01f;
            // Turns the percent into a fraction rounded up to the next hundredth, so 10 becomes
            // 0.1.
            tPerValue_11 = Mathf.Ceil(tPerValue_11/0.01f)*0.01f;

            float tCalValue_11 = (float)tTotalValue * tPerValue_11;
            // The increase is rounded up: 130 × 0.1 = 13, so the cap becomes 143.
            tCalValue_11 = Mathf.Ceil(tCalValue_11);

            tTotalValue += (int)tCalValue_11;
        }

        int tValue_21 = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_21_Level"));
        // Item_21 works the same way but its level is compared as a number; its boost applies to
        // the total already raised by Item_11, so the boosts compound.
        if (tValue_21 != 0)
        {
            int tLevel_21 = tValue_21;
            int tPer_21 =  int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem","Item_21","Value"));
            int tPerAdd_21 =  int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem","Item_21","Value_Add"));
            tPer_21 = tPer_21 + ((tLevel_21 - 1) * tPerAdd_21);

            float tPerValue_21 = (float)tPer_21;
            tPerValue_21 *= 0.01f;
            tPerValue_21 = Mathf.Ceil(tPerValue_21/0.01f)*0.01f;

            float tCalValue_21 = (float)tTotalValue * tPerValue_21;
            tCalValue_21 = Mathf.Ceil(tCalValue_21);

            tTotalValue += (int)tCalValue_21;
        }

        tValue_21 = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_2_01_Level"));
        // Item_2_01 is read from the GameItem_2 table and applied last, again on the running
        // total.
        if (tValue_21 > 0)
        {
            int tLevel_21 = tValue_21;
             int tPer_21 =  int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2","Item_2_01","Value"));
            int tPerAdd_21 =  int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2","Item_2_01","Value_Add"));
            tPer_21 = tPer_21 + ((tLevel_21 - 1) * tPerAdd_21);

            float tPerValue_21 = (float)tPer_21;
            tPerValue_21 *= 0.01f;
            tPerValue_21 = Mathf.Ceil(tPerValue_21/0.01f)*0.01f;

            float tCalValue_21 = (float)tTotalValue * tPerValue_21;
            tCalValue_21 = Mathf.Ceil(tCalValue_21);

            tTotalValue += (int)tCalValue_21;
        }


        tReValue = tTotalValue;
        return tReValue;
    }
    /// <summary>
    /// Handles tags routed to this hero: "Money" collects the carried gold, which is what
    /// GetMoneyListener sends and the gold button spawned in AddMoney is wired to this object for,
    /// and "ActionSkill" tries to fire the active skill; other tags are ignored.
    /// </summary>
    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        // Works out what one full bag pays: mMaxMoney plus its mGetGoldAdd share, then trimmed so
        // CurrentGold does not pass GoldMaxValue.
        if (_tag == "Money")
        {

            //골드 획득
            int tMaxGold = GoldMaxValue();
            string tCurrentGoldString = csCashItemInfoManager.GetInstance().GetItemCount("CurrentGold");
            int tCurrentGold = int.Parse(tCurrentGoldString);
            int tCalGold = mMaxMoney;

            // e.g. mMaxMoney 50 with mGetGoldAdd 0.1 adds Ceil(5) = 5, so the bag is worth 55.
            if (mGetGoldAdd > 0f)
            {
                float tPerValue = (float)mMaxMoney;
                tPerValue *= mGetGoldAdd;
                tPerValue = Mathf.Ceil(tPerValue);
                tCalGold += (int)tPerValue;
            }


            // Already at or above the cap: only the cap message is shown and nothing is credited,
            // yet the bag is still emptied below.
            if (tMaxGold <= tCurrentGold)
            {
                mMainController.ShowSysMessage(LO.UILabelString("Text_1_313"), 3f);
            }
            else
            {
                // Gold is credited only while the gold button object still exists.
                if (mMoneyButtonObj != null)
                {
                    int tTemp = tCalGold + tCurrentGold;
                    // Pays only up to the cap: with a cap of 500 and 480 held, a 55 bag pays 20.
                    if (tTemp > tMaxGold)
                    {
                        tCalGold = tMaxGold - tCurrentGold;
                    }

                    csCashItemInfoManager.GetInstance().AddItemCount("CurrentGold", tCalGold.ToString(), false);
                    csBGMManager.PlayEffect("Sound_0_17_retro_coin");
                    mMainController.GetGoldInvoke(tCalGold);


                    GameObject tEffectObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/FX_Coin_get", string.Empty);
                    tEffectObj.transform.position = mMoneyButtonObj.transform.position;


                    GameObject tGetMoneyObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/MoneyGetLabel", string.Empty);
                    tGetMoneyObj.transform.parent = mMainController.mAnchor_Center;
                    tGetMoneyObj.transform.localScale = new Vector3(1f, 1f, 1f);
                    tGetMoneyObj.transform.position = mMoneyButtonObj.transform.position;
                    tGetMoneyObj.GetComponentInChildren<UILabel>().text = "+" + tCalGold.ToString();

                }
            }
            // Runs in both branches, so the button goes away and carried gold resets even when the
            // cap blocked the payout.
            Destroy(mMoneyButtonObj);

            ResetMoney();
        }
        else if (_tag == "ActionSkill")
        {
            // While the Boss_Skill_7 flag is "Y", skills are blocked unless the absolute shield
            // object is up.
            string tBossSkillState = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");

            if (tBossSkillState != "Y" || mAbsoluteObj != null)
            {

                // Skill_12 and Skill_13 take the whirlwind branch at the end; every other skill
                // goes through the range and gate checks.
                if (mSkillKey != "Skill_12" && mSkillKey != "Skill_13")
                {
                    if (mSelectEnemy != null)
                    {
                        //범위 내일 경우
                        float tDistance = Vector2.Distance(transform.position, mSelectEnemy.transform.position);
                        // Target within mRange: any skill may fire, subject to its gate below.
                        if (tDistance <= mRange)
                        {
                            //스킬발동.
                            bool tState = false;

                            // Per-skill gates: Skill_4 and Skill_57 need no healing field already
                            // out, Skill_33 needs mTinaShield, Skill_42 needs mAttackPlusAdd at or
                            // below 0, Skill_46 needs mSkillSpeedUpState and Skill_55 needs
                            // mAbsolute; any other key passes.
                            if (mSkillKey == "Skill_4")
                            {
                                if (mHealingFieldObj == null)
                                {
                                    tState = true;
                                }
                            }
                            else if(mSkillKey == "Skill_33")
                            {
                                if(mTinaShield == true)
                                {
                                    tState = true;
                                }
                            }
                            else if(mSkillKey == "Skill_42")
                            {
                                if (mAttackPlusAdd <= 0f)
                                {
                                    tState = true;
                                }
                            }
                            else if(mSkillKey == "Skill_46")
                            {
                                if(mSkillSpeedUpState)
                                {
                                    tState = true;
                                }
                            }
                            else if(mSkillKey == "Skill_55")
                            {
                                if(mAbsolute)
                                {
                                    tState = true;
                                }
                            }
                            else if(mSkillKey == "Skill_57")
                            {
                                if(mHealingFieldObj ==null)
                                {
                                    tState = true;
                                }
                            }
                            else
                            {
                                tState = true;
                            }

                            // mSkill82State overrides whatever the gate decided.
                            if (mSkill82State == true)
                            {
                                tState = true;
                            }

                            if (tState)
                            {
                                // Firing a skill stops any move, marks the attack as a skill,
                                // resets the repeat-attack counter and consumes the skill button.
                                mMoveState = false;
                                mRandomMoveState = false;
                                mIsAttack = true;
                                mIsSkill = true;
                                mCurrentAgainAttack = 0;

                                // These three skills play their attack animation at four times the
                                // normal animator speed.
                                if (mSkillKey == "Skill_14" || mSkillKey == "Skill_15" || mSkillKey == "Skill_10")
                                {
                                    mAnimation.mAnimator.speed = 4f;
                                }

                                mAnimation.PlayAttack();

                                Destroy(mSkillButtonObj);

                            }
                            else
                            {
                                // Shown when a gate refuses; the skill button stays so the skill
                                // can be tried again.
                                mMainController.ShowSysMessage(LO.UILabelString("Text_1_156"), 3f);
                            }
                        }
                        else if (mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3" || mSkillKey == "Skill_4" ||
                        mSkillKey == "Skill_8" || mSkillKey == "Skill_9" || mSkillKey == "Skill_10" || mSkillKey == "Skill_11" ||
                        mSkillKey == "Skill_16" || mSkillKey == "Skill_17" || mSkillKey == "Skill_21" || mSkillKey == "Skill_22" ||
                        mSkillKey == "Skill_23" || mSkillKey == "Skill_32" || mSkillKey == "Skill_33" || mSkillKey == "Skill_37" ||
                        mSkillKey == "Skill_40" || mSkillKey == "Skill_42" || mSkillKey == "Skill_46")
                        {
                            //버프형태의 스킬
                            bool tState = false;

                            // No target in range, but the key is on the buff list, so the skill
                            // can fire without a nearby enemy; the gates are the same as above.
                            if (mSkillKey == "Skill_4")
                            {
                                if (mHealingFieldObj == null)
                                {
                                    tState = true;
                                }
                            }
                            else if (mSkillKey == "Skill_33")
                            {
                                if (mTinaShield == true)
                                {
                                    tState = true;
                                }
                            }
                            else if (mSkillKey == "Skill_42")
                            {
                                if (mAttackPlusAdd <= 0f)
                                {
                                    tState = true;
                                }
                            }
                            else if (mSkillKey == "Skill_46")
                            {
                                if (mSkillSpeedUpState)
                                {
                                    tState = true;
                                }
                            }
                            else if (mSkillKey == "Skill_55")
                            {
                                if (mAbsolute)
                                {
                                    tState = true;
                                }
                            }
                            else if (mSkillKey == "Skill_57")
                            {
                                if (mHealingFieldObj == null)
                                {
                                    tState = true;
                                }
                            }
                            else
                            {
                                tState = true;
                            }

                            if (mSkill82State == true)
                            {
                                tState = true;
                            }

                            if (tState)
                            {
                                mMoveState = false;
                                mRandomMoveState = false;
                                mIsAttack = true;
                                mIsSkill = true;
                                mCurrentAgainAttack = 0;
                                mAnimation.PlayAttack();
                                Destroy(mSkillButtonObj);
                                if (mSkillKey == "Skill_14" || mSkillKey == "Skill_15" || mSkillKey == "Skill_10")
                                {
                                    mAnimation.mAnimator.speed = 4f;
                                }
                            }
                            else
                            {
                                mMainController.ShowSysMessage(LO.UILabelString("Text_1_156"), 3f);
                            }
                        }
                        else
                        {
                            // Target out of range and the skill is not on the buff list: only a
                            // message is shown and the button stays.
                            mMainController.ShowSysMessage(LO.UILabelString("Text_1_118"), 3f);
                        }
                    }
                    else if (mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3" || mSkillKey == "Skill_4" ||
                        mSkillKey == "Skill_8" || mSkillKey == "Skill_9" || mSkillKey == "Skill_10" || mSkillKey == "Skill_11" ||
                        mSkillKey == "Skill_16" || mSkillKey == "Skill_17" || mSkillKey == "Skill_21" || mSkillKey == "Skill_22" ||
                        mSkillKey == "Skill_23" || mSkillKey == "Skill_32" || mSkillKey == "Skill_33" || mSkillKey == "Skill_37" ||
                        mSkillKey == "Skill_40" || mSkillKey == "Skill_42" || mSkillKey == "Skill_46")
                    {
                        //버프형태의 스킬
                        bool tState = false;

                        // No target selected at all: only buff-list skills may fire, with the same
                        // gates.
                        if (mSkillKey == "Skill_4")
                        {
                            if (mHealingFieldObj == null)
                            {
                                tState = true;
                            }
                        }
                        else if (mSkillKey == "Skill_33")
                        {
                            if (mTinaShield == true)
                            {
                                tState = true;
                            }
                        }
                        else if (mSkillKey == "Skill_42")
                        {
                            if (mAttackPlusAdd <= 0f)
                            {
                                tState = true;
                            }
                        }
                        else if (mSkillKey == "Skill_46")
                        {
                            if (mSkillSpeedUpState)
                            {
                                tState = true;
                            }
                        }
                        else if (mSkillKey == "Skill_55")
                        {
                            if (mAbsolute)
                            {
                                tState = true;
                            }
                        }
                        else if (mSkillKey == "Skill_57")
                        {
                            if (mHealingFieldObj == null)
                            {
                                tState = true;
                            }
                        }
                        else
                        {
                            tState = true;
                        }

                        if (mSkill82State == true)
                        {
                            tState = true;
                        }

                        if (tState)
                        {
                            mMoveState = false;
                            mRandomMoveState = false;
                            mIsAttack = true;
                            mIsSkill = true;
                            mCurrentAgainAttack = 0;
                            mAnimation.PlayAttack();
                            Destroy(mSkillButtonObj);

                            if (mSkillKey == "Skill_14" || mSkillKey == "Skill_15" || mSkillKey == "Skill_10")
                            {
                                mAnimation.mAnimator.speed = 4f;
                            }
                        }
                        else
                        {
                            mMainController.ShowSysMessage(LO.UILabelString("Text_1_156"), 3f);
                        }
                    }
                    else
                    {
                        // No target and not a buff skill: message only, the button stays.
                        mMainController.ShowSysMessage(LO.UILabelString("Text_1_118"), 3f);
                    }
                }
                else
                {
                    // Whirlwind: the hero spins through csWhirlwindController instead of playing
                    // its attack animation.
                    csBGMManager.PlayEffect("Sound_1_09_skill_whirlwind");
                    mMainController.mEnemyCreateController.mMapAnim.SetTrigger("Skill");
                    GameObject tEffectObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart", string.Empty);
                    tEffectObj.transform.position = transform.position;


                    //데미지 세팅
                    bool tCriState = false;
                    // Critical roll: a float in [0, 100) is compared with the crit chance, which
                    // is capped at 90 after the skill bonuses are added.
                    float tCriRandom = UnityEngine.Random.Range(0f, 100f);
                    int tTotalAttack = mAttack;
                    float tCriValue = 0.5f;


                    float tPerValue = mCri;
                    if (mAllCriAdd > 0f)
                    {
                        tPerValue += mAllCriAdd;
                    }
                    if(mAllCriAddSkill>0)
                    {
                        tPerValue += mAllCriAddSkill;
                    }

                    if (tPerValue > 90f)
                    {
                        tPerValue = 90f;
                    }

                    int tCalValue = 0;

                    // On a crit the bonus is mAttack × (0.5 + mAllCriValueAdd +
                    // mSkill_50_CriAtkAdd), truncated; with mAttack 100 and no extras that adds
                    // 50.
                    if (tCriRandom < tPerValue)
                    {
                        if (mAllCriValueAdd > 0f)
                        {
                            tCriValue += mAllCriValueAdd;
                        }

                        if(mSkill_50_CriAtkAdd>0f)
                        {
                            tCriValue += mSkill_50_CriAtkAdd;
                        }
                        tCriState = true;

                        tCalValue = (int)((float)tTotalAttack*tCriValue);
                    }


                    // The crit bonus is added after AttackDamageSetting, so buffs scale the base
                    // attack but not the crit part; 100 base plus 50 crit gives 150 with no buffs.
                    tTotalAttack = AttackDamageSetting(mAttack);
                    tTotalAttack += tCalValue;



                    // AddDamage's bonus is handed to the whirlwind as a separate value, not added
                    // into tDamage.
                    int tAddCalValue_2 = AddDamage();

                    float tSkillPerValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mSkillKey, "SkillPer"));
                    tSkillPerValue *= 0.01f;
                    // The SkillPer percent becomes a multiplier rounded up to a whole number: 250
                    // becomes 2.5 and then 3.
                    tSkillPerValue = Mathf.Ceil(tSkillPerValue);




                    // The effect is parented to the hero at a fixed scale and the hero's own
                    // sprite is hidden until EndWhirlwind shows it again.
                    mWhirlwindObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/skill_Whirlwind", string.Empty);
                    mWhirlwindObj.transform.parent = transform;
                    mWhirlwindObj.transform.localScale = new Vector3(3.8f, 3.8f, 1f);
                    mWhirlwindObj.transform.localPosition = Vector3.zero;
                    mHeroImageObj.SetActive(false);

                    // Whirlwind damage is attack total × multiplier, rounded up: 150 × 3 = 450,
                    // and mAllSkillDamageUp 0.2 then adds Ceil(90) for 540.
                    int tDamage = (int)Mathf.Ceil((float)tTotalAttack * tSkillPerValue);
                    if(mAllSkillDamageUp >0f)
                    {
                        float tValue=(float)tDamage*mAllSkillDamageUp;
                        tDamage += (int)Mathf.Ceil(tValue);
                    }


                    mWhirldwindPos = Vector3.zero;
                    // Clearing mWhirldwindPos first makes WhirlwindMove choose a fresh
                    // destination; mWhirlwindState keeps FindTarget and the normal move methods
                    // idle until EndWhirlwind.
                    mWhirlwindObj.GetComponent<csWhirlwindController>().ShowWhirlwind(tDamage, this.gameObject, tCriState, tAddCalValue_2, false, false);
                    mWhirlwindState = true;
                    mIsAttack = false;
                    mRandomMoveState = false;
                    mMoveState = false;

                    Destroy(mSkillButtonObj);
                }
            }
        }
    }

    /// <summary>
    /// Silences the hero: the pending skill button is removed and one silence effect is attached
    /// over mDamagePosition; a second silence while the effect exists cancels the scheduled end so
    /// HeroSilenceEndTimeSet can start a new one.
    /// </summary>
    public void HeroSilence()
    {
        if (mSkillButtonObj != null)
        {
            Destroy(mSkillButtonObj);
        }

        if (mSilenceObj == null)
        {
            GameObject tEffectObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SilenceEffectBase", string.Empty);
            tEffectObj.transform.parent = mMainController.mAnchor_Center;
            tEffectObj.transform.localScale = new Vector3(1f, 1f, 1f);
            mSilenceObj = tEffectObj;
            tEffectObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
            tEffectObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
            tEffectObj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
        }
        else
        {
            // Invoke targets methods by name, so HeroSilenceEnd must keep this exact name.
            if(IsInvoking("HeroSilenceEnd"))
            {
                CancelInvoke("HeroSilenceEnd");
            }
        }



    }

    /// <summary>
    /// Schedules the end of the silence only when the effect exists and no end is pending; a later
    /// call with another time does not replace the first.
    /// </summary>
    public void HeroSilenceEndTimeSet(float _time)
    {
        if (mSilenceObj != null)
        {
            if (!IsInvoking("HeroSilenceEnd"))
            {
                Invoke("HeroSilenceEnd", _time);
            }
        }
    }

    /// <summary>
    /// Once the destroyed effect is gone, mSilenceObj compares equal to null under Unity's object
    /// check, so the next HeroSilence builds a new effect.
    /// </summary>
    public void HeroSilenceEnd()
    {
        if (mSilenceObj != null)
        {
            Destroy(mSilenceObj);
        }
    }
    /// <summary>
    /// Returns attack after buffs: the Skill_84 flat bonus is added first and becomes the base for
    /// every percentage bonus, each percentage bonus is rounded up separately and summed, and the
    /// Pet_2 bonus is applied last to the whole.
    /// </summary>
    private int AttackDamageSetting(int _att)
    {
        int tReValue = _att;

        // e.g. _att 100 with mSkill84AttackUpValue 20 gives a base of 120 for every bonus below.
        if (mSkill84AttackUpValue > 0)
        {
            tReValue = _att + mSkill84AttackUpValue;
            _att = tReValue;
        }

        // The Skill_51 bonus counts only while the gold bag is full, and mAngelSkillOffValue is
        // added to its rate when mAngelSkillOff is set.
        if (mSkill_51_AtkAdd > 0f)
        {
            if (mMoneyState)
            {
                float tPerValue = mSkill_51_AtkAdd;

                if (mAngelSkillOff)
                {
                    tPerValue += mAngelSkillOffValue;
                }

                float tValue = (float)_att * tPerValue;

                tValue = Mathf.Ceil(tValue);

                tReValue += (int)tValue;
            }
        }


        // Also entered when only mAngelSkillOffValue is positive, in which case the rate stays 0
        // unless mAngelSkillOff is set; base 120 with mAllAttAdd 0.1 adds Ceil(12) = 12.
        if (mAllAttAdd > 0f || mAngelSkillOffValue >0f)
        {
            float tPerValue = mAllAttAdd;

            if(mAngelSkillOff)
            {
                tPerValue += mAngelSkillOffValue;
            }

            float tValue = (float)_att * tPerValue;

            tValue = Mathf.Ceil(tValue);

            tReValue += (int)tValue;
        }

        if (mFriendAttAdd > 0f)
        {
            float tValue = (float)_att * mFriendAttAdd;

            tValue = Mathf.Ceil(tValue);

            tReValue += (int)tValue;
        }

        if (mDamageUpSkill > 0f)
        {
            float tValue = (float)_att * mDamageUpSkill;

            tValue = Mathf.Ceil(tValue);

            tReValue += (int)tValue;
        }

        if (mMoneyState)
        {
            if(mAllGoldMaxAttAdd>0f)
            {
                float tValue = (float)_att * mAllGoldMaxAttAdd;

                tValue = Mathf.Ceil(tValue);

                tReValue += (int)tValue;
            }
        }

        if (mDamageUp > 0f)
        {
            float tValue = (float)_att * mDamageUp;

            tValue = Mathf.Ceil(tValue);

            tReValue += (int)tValue;
        }

        // Applies only at exactly full HP.
        if(mMaxHp == mCurrHp)
        {
            if(mHpMaxAtkAdd>0f)
            {
                float tValue = (float)_att * mHpMaxAtkAdd;

                tValue = Mathf.Ceil(tValue);

                tReValue += (int)tValue;
            }
        }

        if(mSkill72AttAdd>0f)
        {
            float tValue = (float)_att * mSkill72AttAdd;

            tValue = Mathf.Ceil(tValue);

            tReValue += (int)tValue;
        }

        // The boss bonus depends on the enemy currently targeted; with no target it does not
        // apply.
        if (mSelectEnemy != null)
        {
            csEnemyBase tEnemy = mSelectEnemy.GetComponent<csEnemyBase>();

            if(tEnemy.mIsBoss || tEnemy.mIsMiddleBoss)
            {
                if(mAllBossAttAdd>0f)
                {
                    float tValue = (float)_att * mAllBossAttAdd;

                    tValue = Mathf.Ceil(tValue);

                    tReValue += (int)tValue;
                }
            }
        }

        string tPet2State = csPlayerSecure.GetInstance().GetString("Pet_2_EquipState");

        if (tPet2State == "Y")
        {
            // Pet_2 adds 15 percent of the total so far, truncated: 132 becomes 132 + 19 = 151.
            tReValue += (int)((float)tReValue * 0.15);

        }

        return tReValue;
    }

    /// <summary>
    /// One-time preparation after spawn; it must run before any hit, since MaterialChange restores
    /// the material cached here.
    /// </summary>
    public void Setting()
    {
        mDefaultMaterial = mRenderer.material;

        mHitMaterial =
        (Material)Resources.Load("Material/HitMaterial_Default", typeof(Material));

        mFrozenMaterial =
        (Material)Resources.Load("Material/Crystal01_add", typeof(Material));


        // BattleHeroCount is stored as "Count_" plus a number, and text that is empty once the
        // prefix is removed counts as 0; HeroDie and InBottomSlot decrement the same entry.
        if (mWantedState == false)
        {
            string tHeroCount = csPlayerSecure.GetInstance().GetString("BattleHeroCount");
            tHeroCount = tHeroCount.Replace("Count_",string.Empty);

            if(tHeroCount == string.Empty)
            {
                tHeroCount = "0";
            }

            int tCount = int.Parse(tHeroCount);

            tCount++;

            csPlayerSecure.GetInstance().SetString("BattleHeroCount","Count_"+tCount);


        }


        string tClass = ClassConverter(mClass);
        // Sprite name prefixes: class "SS" with image index 3 gives chara_ss_move_3_ and
        // chara_ss_attack_3_.
        mAnimation.mMoveString = "chara_" + tClass + "_move_" + mImageIndex + "_";
        mAnimation.mAttackString = "chara_" + tClass + "_attack_" + mImageIndex + "_";
        mAnimation.SpriteSetting();
        mAnimation.mAnimator.SetTrigger("Drop");
        // Shows the first move frame as the starting sprite.
        gameObject.GetComponentInChildren<SpriteRenderer>().sprite = mAnimation.mMoveSprite[0];
        
        


        string tSpeedState=csPlayerSecure.GetInstance().GetString("HeroSpeedUpState");

        // Applies the global speed-up to a hero spawned while it is already on; this
        // RefreshSpeedUp(true) needs a matching false call later.
        if(tSpeedState =="Y")
        {
            RefreshSpeedUp(true);
        }

    }
    /// <summary>
    /// Maps the rank letters to the lowercase tag used in sprite names; any other value, empty
    /// included, falls back to "c".
    /// </summary>
    private string ClassConverter(string _class)
    {
        if (_class == "C")
        {
            return "c";
        }
        else if (_class == "B")
        {
            return "b";
        }
        else if (_class == "A")
        {
            return "a";
        }
        else if (_class == "S")
        {
            return "s";
        }
        else if (_class == "SS")
        {
            return "ss";
        }
        else
            return "c";
    }

    /// <summary>
    /// Consumes the pending skill button and sets mIsSkill; with no button out it does nothing.
    /// </summary>
    public void SkillAutobuttonActive()
    {
        if (mSkillButtonObj != null)
        {
            Destroy(mSkillButtonObj);
            mIsSkill = true;
        }
    }

    /// <summary>
    /// Runs when the whirlwind ends: clears the target and the whirlwind flag, shows the sprite
    /// again and resumes targeting.
    /// </summary>
    public virtual void EndWhirlwind()
    {
        mSelectEnemy = null;
        mWhirlwindState = false;
        mHeroImageObj.SetActive(true);
        mAnimation.IdleAnimation();
        FindTarget();
    }
    /// <summary>
    /// Rebuilds mMaxHp from mItemMaxHp plus its rounded-up mAllHpAdd and mSkillHpAdd shares; with
    /// _charge the added shares also go to current HP. Example: base 1000 with 0.1 and 0.05 gives
    /// 1000 + 100 + 50 = 1150, and current HP rises by 150.
    /// </summary>
    public virtual void HeroHpItemAdd(bool _charge = true)
    {
        bool tEtcState = false;
        float tCalValue = mItemMaxHp;
        if(mAllHpAdd>0f)
        {
            tEtcState = true;

            tCalValue *= mAllHpAdd;
            tCalValue = Mathf.Ceil(tCalValue);
            mMaxHp = mItemMaxHp + (int)tCalValue;
            if (_charge)
            {
                mCurrHp += (int)tCalValue;
            }

            if (mProgressController != null)
            {
                mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
            }
        }

        tCalValue = mItemMaxHp;
        if(mSkillHpAdd>0f)
        {
            tEtcState = true;
            tCalValue *= mSkillHpAdd;
            tCalValue = Mathf.Ceil(tCalValue);

            // When both bonuses apply, the second is added to the total from the first instead of
            // replacing it.
            if (mAllHpAdd > 0f)
            {
                mMaxHp = mMaxHp + (int)tCalValue;
            }
            else
            {
                mMaxHp = mItemMaxHp + (int)tCalValue;
            }

            if (_charge)
            {
                mCurrHp += (int)tCalValue;
            }

            if (mProgressController != null)
            {
                mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
            }
        }

        // No bonus: max HP returns to the base and current HP is clipped to it.
        if(tEtcState==false)
        {
            mMaxHp = mItemMaxHp;

            if(mCurrHp > mMaxHp)
            {
                mCurrHp = mMaxHp;
            }

            if (mProgressController != null)
            {
                mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
            }
        }

        // Final clamp for the charged paths, where adding the bonus could push current HP above
        // the new maximum.
        if (mCurrHp > mMaxHp)
        {
            mCurrHp = mMaxHp;
        }
    }

    /// <summary>
    /// Same rebuild as HeroHpItemAdd without charging: the maximum moves, but current HP only
    /// changes when it has to be clipped.
    /// </summary>
    public virtual void HeroMaxHpAdd()
    {
        //반지
        bool tEtcState = false;
        float tCalValue = mItemMaxHp;
        if (mAllHpAdd > 0f)
        {
            tEtcState = true;

            tCalValue *= mAllHpAdd;
            tCalValue = Mathf.Ceil(tCalValue);
            mMaxHp = mItemMaxHp + (int)tCalValue;

            if (mProgressController != null)
            {
                mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
            }
        }

        //스킬추가.
        tCalValue = mItemMaxHp;
        if (mSkillHpAdd > 0f)
        {
            tEtcState = true;
            tCalValue *= mSkillHpAdd;
            tCalValue = Mathf.Ceil(tCalValue);

            if (mAllHpAdd > 0f)
            {
                mMaxHp = mMaxHp + (int)tCalValue;
            }
            else
            {
                mMaxHp = mItemMaxHp + (int)tCalValue;
            }

            if (mProgressController != null)
            {
                mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
            }
        }

        if (tEtcState == false)
        {
            mMaxHp = mItemMaxHp;

            if (mCurrHp > mMaxHp)
            {
                mCurrHp = mMaxHp;
            }

            if (mProgressController != null)
            {
                mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
            }
        }

        if (mCurrHp > mMaxHp)
        {
            mCurrHp = mMaxHp;
        }
    }

    public virtual void HeroMoveSpeedAdd()
    {
        //이동속도 추가.
        if (mAllSpeedAdd > 0f)
        {
            float tCalValue = mItemMoveSpeed;
            tCalValue *= mAllSpeedAdd;
            // Move speed is base + base × mAllSpeedAdd, not rounded: 0.5 with 0.2 gives 0.6.
            mMoveSpeed = mItemMoveSpeed + tCalValue;
        }
        else
        {
            mMoveSpeed = mItemMoveSpeed;
        }
    }

    public virtual void HeroAttSpeedAdd()
    {
        //공격속도 추가
        if (mAllAttSpeedAdd > 0f)
        {
            float tCalValue = mItemAttackSpeed;
            tCalValue *= mAllAttSpeedAdd;
            // Subtracts base × mAllAttSpeedAdd from the current mAttackSpeed rather than from
            // mItemAttackSpeed, so each call with a positive bonus lowers it again until the 0.05
            // floor; 1.0 with 0.2 goes to 0.8.
            mAttackSpeed = mAttackSpeed - tCalValue;
            if (mAttackSpeed < 0.05f)
            {
                mAttackSpeed = 0.05f;
            }
        }
        else
        {
            // Without a positive bonus the interval is set back to mItemAttackSpeed.
            mAttackSpeed = mItemAttackSpeed;
        }
    }

    /// <summary>
    /// The carried gold cap is the item base raised by the mRichMoneyAdd share of it. It is recomputed
    /// from the base each time. mProgressController must not be null here.
    /// </summary>
    public virtual void HeroMoneyAdd()
    {
        //재물 추가
        if (mRichMoneyAdd > 0f)
        {
            float tCalValue = mItemMaxMoney;
            tCalValue *= mRichMoneyAdd;
            tCalValue = Mathf.Ceil(tCalValue);
            // e.g. item cap 50 with mRichMoneyAdd 0.1 adds Ceil(5) = 5 for a cap of 55; carried
            // gold is not clipped here.
            mMaxMoney = mItemMaxMoney + (int)tCalValue;

            mProgressController.SetGoldProgressBar(mMaxMoney,mMoney);
        }
        else
        {
            mMaxMoney = mItemMaxMoney;
            mProgressController.SetGoldProgressBar(mMaxMoney,mMoney);
        }
    }

    /// <summary>
    /// Runs once per hero, since mDie is set first and later calls do nothing; it records the
    /// death, works out the revive wait, releases team effects, fires the Die trigger and destroys
    /// the object half a second later.
    /// </summary>
    public virtual void HeroDie()
    {
        if (mDie == false)
        {
            mDie = true;
            
            //기절 체크

            if (mStunObj != null)
            {
                // A pending stun is cleared now; RefreshStun leaves targeting off because mDie is
                // already set.
                RefreshStun();
            }

            // Heroes with mWantedState skip all the bookkeeping below and only play the death.
            if (mWantedState == false)
            {
                string tHeroCount = csPlayerSecure.GetInstance().GetString("BattleHeroCount");
                tHeroCount = tHeroCount.Replace("Count_", string.Empty);

                if (tHeroCount == string.Empty)
                {
                    tHeroCount = "0";
                }

                int tCount = int.Parse(tHeroCount);

                tCount--;

                csPlayerSecure.GetInstance().SetString("BattleHeroCount", "Count_" + tCount);

                // The death time is stored only when the timer utility returns a non-zero value.
                int tTimerValue = csTimerCheckedUtill.GetInstance().GetTime();

                if (tTimerValue!=0)
                    csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex, "DieServerTime", tTimerValue.ToString());

                csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex, "BattleState", "Die");


                //부활대기 시간 감소.
                int tAddCount_2_03 = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_2_03_Level"));
                int tCheckCount = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex, "DieTimeAddCount"));

                // The revive wait is only recomputed when the Item_2_03 level differs from the
                // level it was last computed with, which is stored as DieTimeAddCount.
                if (tAddCount_2_03 != tCheckCount)
                {
                    int tDieTime = int.Parse(csPlayerInfoManager.GetInstance().GetXmlData("Hero",mHeroKey,"DieTime"));
                    if (tAddCount_2_03 > 0)
                    {
                        int tPer = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_03", "Value"));
                        int tAddPer = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_03", "Value_Add"));

                        if (tAddCount_2_03 > 1)
                        {
                            // Level 1 gives Value percent, each further level adds Value_Add.
                            tPer = tPer + ((tAddCount_2_03 - 1) * tAddPer);

                        }

                        float tPerF = (float)tPer * 0.01f;

                        float tCalValue = (float)tDieTime * tPerF;
                        tCalValue = Mathf.Ceil(tCalValue);

                        // e.g. DieTime 60 with 20 percent removes Ceil(12) = 12 for a wait of 48;
                        // the wait cannot go below 0.
                        tDieTime -= (int)tCalValue;
                        if (tDieTime < 0)
                            tDieTime = 0;
                    }

                    csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex, "CurrentDieTime", tDieTime.ToString());
                    csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex, "DieTimeAddCount", tAddCount_2_03.ToString());

                }


                // Team effects are undone while this hero's skill fields are still intact.
                HeroOutSetting(false);
            }

           


            mAnimation.mAnimator.SetTrigger("Die");
            // Half a second for the death animation before HeroDestroy runs.
            Invoke("HeroDestroy", 0.5f);
        }
    }

    /// <summary>
    /// Tells the main controller first, then destroys the object; a pending scheduled call is
    /// cancelled so a direct call does not run this twice.
    /// </summary>
    public virtual void HeroDestroy()
    {

        if (IsInvoking("HeroDestroy"))
        {
            CancelInvoke("HeroDestroy");
        }

        mMainController.HeroDie(this.gameObject);
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Empty here; an override decides how to attack, with _direction true when the target lies at
    /// greater x.
    /// </summary>
    public virtual void HeroAttack(bool _direction)
    {

    }
    /// <summary>
    /// Closes the drag state and restores game speed; it is scheduled with Invoke, which counts
    /// scaled time, so with the time scale at 0.01 the 0.05 delay lasts about 5 real seconds.
    /// </summary>
    private void DragTimeOut()
    {
        mClickMe = false; 
        mCharDragObj.SetActive(false);
        mDragArrowController.mTargetObj.SetActive(false);
        mDragArrowController.mInfoObj.SetActive(false);
        mMainController.mDragGrid.gameObject.SetActive(false);
        mMainController.mUnderBlackCover.SetActive(false);
        mDragArrowController.mIsPlay = false;
        mDragArrowController.RefreshList();

        // Game speed goes back to 2 when the SpeedUpState setting is "Y", otherwise to 1.
        string tTimeState = csPlayerSecure.GetInstance().GetString("SpeedUpState");
        if (tTimeState == "Y")
        {
            Time.timeScale = 2f;
        }
        else
        {
            Time.timeScale = 1f;
        }
    }

    /// <summary>
    /// Touch control reading only the first touch: a touch that begins on this hero's collider
    /// opens the drag grid and slows time, moving the finger either aims at an enemy above y = 0 or
    /// drags the hero icon below it, and releasing moves the hero, retargets, or withdraws it
    /// through InBottomSlot.
    /// </summary>
    public virtual void HeroThouch()
    {
        // No control while a popup is open or for a hero with mWantedState.
        if (!mMainController.mPopupState && !mWantedState)
        {
            if (Input.touchCount > 0)
            {
                    
                int tCount = Input.touchCount;
                Touch tTouch = Input.touches[0];
                Vector3 tPos = tTouch.position;
                Vector2 tWorldPos = mUiCam.ScreenToWorldPoint(tPos); ;

                if (!mClickMe)
                {
                    if (tTouch.phase == TouchPhase.Began)
                    {
                        // A zero-direction 2D ray hits the colliders under the touch point; every
                        // hit tagged hero is looked at, but only this hero's own collider opens
                        // the drag.
                        Ray2D ray = new Ray2D(tWorldPos, Vector2.zero);
                        RaycastHit2D[] hits = Physics2D.RaycastAll(ray.origin, ray.direction);

                        for (int i = 0; i < hits.Length; ++i)
                        {
                            if (hits[i].collider.tag == "hero")
                            {
                                if (hits[i].collider.gameObject == this.gameObject)
                                {

                                    // If another hero already opened the grid, this one does not.
                                    if (mMainController.mDragGrid.gameObject.activeSelf == false)
                                    {

                                        mMainController.mDragGrid.transform.position = new Vector3(this.transform.position.x, mMainController.mDragGrid.transform.position.y, mMainController.mDragGrid.transform.position.z);

                                        mMainController.mDragGrid.gameObject.SetActive(true);
                                        mMainController.mUnderBlackCover.SetActive(true);
                                        mDragArrowController.mIsPlay = true;
                                        mDragArrowController.mLastOpenIndex = 0;

                                        mClickMe = true;
                                        mArrowState = true;
                                        // Slows the game to one percent while aiming; DragTimeOut,
                                        // scheduled here, later closes the drag and restores the
                                        // speed.
                                        Time.timeScale = 0.01f;
                                        Invoke("DragTimeOut", 0.05f);
                                    }

                                }
                            }
                        }
                    }
                }

                // On release the time scale is restored before the drop point is acted on.
                if (tTouch.phase == TouchPhase.Ended)
                {
                    if (mClickMe)
                    {
                        mMainController.mUnderBlackCover.SetActive(false);
                            
                        mDragArrowController.mInfoObj.SetActive(false);
                        mClickMe = false;

                        string tTimeState = csPlayerSecure.GetInstance().GetString("SpeedUpState");
                        if (tTimeState == "Y")
                        {
                            Time.timeScale = 2f;
                        }
                        else
                        {
                            Time.timeScale = 1f;
                        }

                        // Dropping above y = 0 keeps the hero on the field; dropping below calls
                        // InBottomSlot.
                        if (tWorldPos.y >= 0)
                        {
                            // The arrow controller's mMoveState decides whether the drop is a move
                            // order; the hero then walks to the drop point, turned to face it.
                            if (mDragArrowController.mMoveState == true)
                            {

                                if (IsInvoking("SettingAttack"))
                                {
                                    CancelInvoke("SettingAttack");
                                }

                                mMoveState = true;
                                mRandomMoveState = false;
                                mMoveTargetPos = tWorldPos;
                                mIsAttack = false;

                                if (mMoveTargetPos.x > transform.position.x)
                                {
                                    mDirection = true;
                                    mCurrentDir = true;
                                    transform.rotation = Quaternion.Euler(0, 0, 0);
                                }
                                else
                                {
                                    mDirection = false;
                                    mCurrentDir = false;
                                    transform.rotation = Quaternion.Euler(0, 180, 0);
                                }


                            }
                            else if (mIsAttackState)
                            {
                                // Otherwise the hero only retargets, and only while attacks are
                                // allowed.
                                mMoveState = false;
                                FindTarget();
                            }
                        }
                        else
                        {
                            InBottomSlot();
                        }

                        mDragArrowController.mTargetObj.SetActive(false);
                        mDragArrowController.mInfoObj.SetActive(false);
                        mMainController.mDragGrid.gameObject.SetActive(false);
                        mCharDragObj.SetActive(false);

                        mDragArrowController.mIsPlay = false;
                        mDragArrowController.RefreshList();
                    }
                }

                // While the finger moves, mDragPos keeps the arrow controller on the finger
                // position.
                if (tTouch.phase == TouchPhase.Moved)
                {
                    if (mClickMe)
                    {
                        mDragArrowController.mDragPos = tWorldPos;

                        if (tWorldPos.y >= 0)
                        {

                            // Coming back above the line from icon mode turns the arrow and grid
                            // back on at the hero's position.
                            if (mArrowState == false)
                            {
                                mCharDragObj.SetActive(false);
                                mArrowState = true;
                                mMainController.mDragGrid.transform.position = transform.position;
                                mMainController.mDragGrid.gameObject.SetActive(true);
                                mDragArrowController.mIsPlay = true;
                                mDragArrowController.mLastOpenIndex = 0;
                            }


                            // An enemy-tagged hit whose mIsOre is false becomes the selected
                            // target, and hovering over anything else clears the selection; an ore
                            // enemy leaves the previous selection as it was.
                            Ray tRay = mUiCam.ScreenPointToRay(tPos);
                            RaycastHit2D hitt = Physics2D.Raycast(tRay.origin, tRay.direction);

                            if (hitt.collider != null)
                            {
                                if (hitt.collider.gameObject.tag == "enemy")
                                {
                                    csEnemyBase tEnemy = hitt.collider.gameObject.GetComponent<csEnemyBase>();

                                    if (!tEnemy.mIsOre)
                                    {
                                        mDragArrowController.ChangeArrow(true);
                                        mSelectEnemy = hitt.collider.gameObject;
                                        mIsSelectEnemyMove = true;
                                    }
                                }
                                else
                                {
                                    mDragArrowController.ChangeArrow(false);
                                    mSelectEnemy = null;
                                    mIsSelectEnemyMove = false;
                                }
                            }
                            else
                            {
                                mDragArrowController.ChangeArrow(false);
                                mSelectEnemy = null;
                                mIsSelectEnemyMove = false;
                            }
                        }
                        else
                        {

                            // Below the line the arrow and grid are hidden and the hero icon
                            // follows the finger.
                            if (mCharDragObj.activeSelf == false)
                            {
                                mCharDragObj.SetActive(true);
                                mCharDragObj.GetComponent<UISprite>().spriteName = mIconName;
                            }




                            mDragArrowController.mTargetObj.SetActive(false);
                            mMainController.mDragGrid.gameObject.SetActive(false);
                            mDragArrowController.mIsPlay = false;
                            mDragArrowController.RefreshList();
                            mArrowState = false;

                            mCharDragObj.transform.position = tWorldPos;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Takes the hero off the field when the current mode allows it; otherwise a message names what
    /// blocks it.
    /// </summary>
    public void InBottomSlot()
    {

        string tState1 = csPlayerSecure.GetInstance().GetString("MapState_6");
        string tState2 = csPlayerSecure.GetInstance().GetString("MapState_7");

        // Blocked while MapState_6 or MapState_7 is "Battle", while a wanted controller exists, or
        // during a dragon fight.
        if (tState1 != "Battle" && tState2 != "Battle" && mMainController.mWantedController == null && mMainController.mIsDragon == false)
        {

            string tHeroCount = csPlayerSecure.GetInstance().GetString("BattleHeroCount");
            tHeroCount = tHeroCount.Replace("Count_", string.Empty);

            if (tHeroCount == string.Empty)
            {
                tHeroCount = "0";
            }

            int tCount = int.Parse(tHeroCount);

            tCount--;

            csPlayerSecure.GetInstance().SetString("BattleHeroCount", "Count_" + tCount);

            // A hurt hero is marked Refresh; a hero at full HP is marked BattleReady and its
            // button gets a ready time of 3.
            if (mCurrHp < mMaxHp)
            {
                csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex, "BattleState", "Refresh");
            }
            else
            {
                csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex, "BattleState", "BattleReady");
                mHeroButton.mBattleReadyTime = 3;
            }

            // Releases team effects, tells the main controller and destroys the hero, the same
            // exit as HeroDie but without the death animation or death timer.
            HeroOutSetting(false);
            mMainController.HeroDie(this.gameObject);
            Destroy(this.gameObject);
        }
        else
        {

            // Text_1_380 holds a [VALUE] placeholder that is filled with a second text chosen by
            // which condition blocked the withdrawal, checked in the same order as above.
            string tText = LO.UILabelString("Text_1_380");

            if (tState1 == "Battle")
            {
                tText = tText.Replace("[VALUE]", LO.UILabelString("Text_1_381"));
            }
            else if (tState2 == "Battle")
            {
                tText = tText.Replace("[VALUE]", LO.UILabelString("Text_1_382"));
            }
            else if(mMainController.mIsDragon)
            {
                tText = tText.Replace("[VALUE]", LO.UILabelString("Text_1_651"));
            }
            else
            {
                tText = tText.Replace("[VALUE]", LO.UILabelString("Text_1_569"));
            }

            mMainController.ShowSysMessage(tText, 3f);
        }
    }

    /// <summary>
    /// Undoes the team-wide effects this hero's skills granted, just before it leaves the field;
    /// _enemy picks the PvP side whose lists and values are updated, and for most shared skills the
    /// effect is kept while another remaining hero still carries the skill.
    /// </summary>
    public void HeroOutSetting(bool _enemy = false)
    {
        List<GameObject> tList = null;

        // The ally list comes from the first mode controller present, in the order stage, wanted,
        // dragon, PvP.
        if (mMainController.mEnemyCreateController!=null)
        {
            tList = mMainController.mEnemyCreateController.mHeroObj;
        }
        else if(mMainController.mWantedController != null)
        {
            tList = mMainController.mWantedController.mHeroObj;
        }
        else if(mMainController.mDragonController!=null)
        {
            tList = mMainController.mDragonController.mHeroList;
        }
        else if(mMainController.mPvpController!=null)
        {
            if (_enemy)
            {
                tList = mMainController.mPvpController.mEnemyObj;
            }
            else
            {
                tList = mMainController.mPvpController.mHeroObj;
            }
        }




        //방어력감소 감소

        if (mSkillKey_1 == "Skill_41"||mSkillKey_2=="Skill_41")
        {
            // The skill percent becomes a fraction rounded up to the hundredth, so 15 becomes
            // 0.15; the same conversion repeats for most skills below.
            float tValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_41", "SkillPer"));
            tValue *= 0.01f;
            tValue = Mathf.Ceil(tValue / 0.01f) * 0.01f;

            // Removes Skill_41's amount from every hero in the list, this one included, and from
            // the active skill controller.
            for (int i = 0; i < tList.Count; i++)
            {
                if (tList[i] != null)
                {
                    tList[i].GetComponent<csHeroBase>().mEnemyResistDown -= tValue;
                }
            }

            if (mMainController.mSkillController != null)
            {
                mMainController.mSkillController.mResistDown -= tValue;
            }
            else if (mMainController.mWantedSkillController != null)
            {
                mMainController.mWantedSkillController.mResistDown -= tValue;
            }
        }

        //부족한 피는 채운다.
        if (mSkillKey_1 == "Skill_25"||mSkillKey_2=="Skill_25")
        {
            float tValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_25", "SkillPer"));
            tValue *= 0.01f;
            tValue = Mathf.Ceil(tValue / 0.01f) * 0.01f;

            // Skill_25 takes its share back out of every hero's mFriendAttAdd.
            for (int i = 0; i < tList.Count; i++)
            {
                if (tList[i] != null)
                {
                    tList[i].GetComponent<csHeroBase>().mFriendAttAdd -= tValue;
                }
            }
        }

        //견고한 감옷 체크
        if (mSkillKey_1 == "Skill_34"||mSkillKey_2=="Skill_34")
        {
            float tValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_34", "SkillPer"));
            tValue *= 0.01f;
            tValue = Mathf.Ceil(tValue / 0.01f) * 0.01f;

            bool tState = false;

            // Skill_34 does not stack: if another hero still carries it, every hero keeps the
            // single value, otherwise everyone's mAllDamageDown goes to 0.
            for (int i = 0; i < tList.Count; i++)
            {
                if (tList[i] != null)
                {
                    if (tList[i] != this.gameObject)
                    {
                        if (tList[i].GetComponent<csHeroBase>().mSkillKey_1 == "Skill_34" || tList[i].GetComponent<csHeroBase>().mSkillKey_2 == "Skill_34")
                        {
                            tState = true;
                        }
                    }
                }
            }

            for (int i = 0; i < tList.Count; i++)
            {
                if (tList[i] != null)
                {
                    if (tState == false)
                    {
                        tList[i].GetComponent<csHeroBase>().mAllDamageDown = 0f;
                    }
                    else
                    {
                        tList[i].GetComponent<csHeroBase>().mAllDamageDown = tValue;
                    }

                }
            }
        }

        //전사 스킬감소
        if (mSkillKey_1 == "Skill_35" || mSkillKey_2 == "Skill_35" || mSkillKey_1 == "Skill_44" || mSkillKey_2 == "Skill_44"||mSkillKey_1=="Skill_53" || mSkillKey_2=="Skill_53")
        {
            float tValue1 = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_35", "SkillPer"));
            tValue1 *= 0.01f;
            tValue1 = Mathf.Ceil(tValue1 / 0.01f) * 0.01f;
            float tValue2 = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_44", "SkillPer"));
            tValue2 *= 0.01f;
            tValue2 = Mathf.Ceil(tValue2 / 0.01f) * 0.01f;
            float tValue3 = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_53", "SkillPer"));
            tValue3 *= 0.01f;
            tValue3 = Mathf.Ceil(tValue3 / 0.01f) * 0.01f;
            

            bool tCheckState1 = false;
            bool tCheckState2 = false;
            bool tCheckState3 = false;

            // The skill controller's mSkillAdd is reset and then rebuilt from the remaining
            // heroes, this one excluded, one share per Skill_35, Skill_44 and Skill_53 carrier;
            // two remaining Skill_35 carriers at 0.1 give 0.2.
            if (mMainController.mSkillController != null)
            {
                mMainController.mSkillController.mSkillAdd = 0f;
            }
            else if (mMainController.mWantedSkillController != null)
            {
                // These flags remember which controller was reset so the rebuild below adds to the
                // same one; the stage skill controller is the fallback.
                tCheckState1 = true;
                mMainController.mWantedSkillController.mSkillAdd = 0f;
            }
            
            else if(mMainController.mDragonSkillController!=null)
            {
                tCheckState2 = true;
                mMainController.mDragonSkillController.mSkillAdd = 0f;
            }
            else if(mMainController.mPvpController!=null)
            {
                tCheckState3 = true;
                if(_enemy)
                {
                    mMainController.mPvpSkillController.mEnemySkillAdd = 0f;
                }
                else
                {
                    mMainController.mPvpSkillController.mSkillAdd = 0f;
                }
            }

            for (int i = 0; i < tList.Count; i++)
            {
                if (tList[i] != null)
                {
                    if (tList[i] != this.gameObject)
                    {
                        if (tList[i].GetComponent<csHeroBase>().mSkillKey_1 == "Skill_35" || tList[i].GetComponent<csHeroBase>().mSkillKey_2 == "Skill_35")
                        {
                            if (tCheckState1)
                            {
                                mMainController.mWantedSkillController.mSkillAdd += tValue1;
                            }
                            else if(tCheckState2)
                            {
                                mMainController.mDragonSkillController.mSkillAdd += tValue1;
                            }
                            else if(tCheckState3)
                            {
                                if(_enemy)
                                {
                                    mMainController.mPvpSkillController.mEnemySkillAdd += tValue1;
                                }
                                else
                                {
                                    mMainController.mPvpSkillController.mSkillAdd += tValue1;
                                }
                            }
                            else
                            {
                                mMainController.mSkillController.mSkillAdd += tValue1;
                            }
                        }

                        if (tList[i].GetComponent<csHeroBase>().mSkillKey_1 == "Skill_44" || tList[i].GetComponent<csHeroBase>().mSkillKey_2 == "Skill_44")
                        {
                            if (tCheckState1)
                            {
                                mMainController.mWantedSkillController.mSkillAdd += tValue2;
                            }
                            else if(tCheckState2)
                            {
                                mMainController.mDragonSkillController.mSkillAdd += tValue2;
                            }
                            else if(tCheckState3)
                            {
                                if(_enemy)
                                {
                                    mMainController.mPvpSkillController.mEnemySkillAdd += tValue2;
                                }
                                else
                                {
                                    mMainController.mPvpSkillController.mSkillAdd += tValue2;
                                }
                            }
                            else
                            {
                                mMainController.mSkillController.mSkillAdd += tValue2;
                            }
                        }

                        if(tList[i].GetComponent<csHeroBase>().mSkillKey_1 == "Skill_53" || tList[i].GetComponent<csHeroBase>().mSkillKey_2 == "Skill_53")
                        {
                            if (tCheckState1)
                            {
                                mMainController.mWantedSkillController.mSkillAdd += tValue3;
                            }
                            else if(tCheckState2)
                            {
                                mMainController.mDragonSkillController.mSkillAdd += tValue3;
                            }
                            else if(tCheckState3)
                            {
                                if(_enemy)
                                {
                                    mMainController.mPvpSkillController.mEnemySkillAdd += tValue3;
                                }
                                else
                                {
                                    mMainController.mPvpSkillController.mSkillAdd += tValue3;
                                }
                            }
                            else
                            {
                                mMainController.mSkillController.mSkillAdd += tValue3;
                            }
                        }
                    }
                }
            }
        }

        //운명의 가호 스킬
        if(mSkillKey_1 =="Skill_45"||mSkillKey_2 == "Skill_45" || mHeroKey == "Hero_69")
        {
            // Skill_45 stays only if both another Skill_45 carrier and another Hero_69 remain in
            // the list; otherwise every hero still marked with mSkill45State loses the bonus and
            // the mark.
            float tValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_45", "SkillPer"));
            tValue *= 0.01f;
            tValue = Mathf.Ceil(tValue / 0.01f) * 0.01f;

            bool tState = false;
            bool tCheckState1 = false;
            bool tCheckState2 = false;


            for (int i = 0; i < tList.Count; i++)
            {
                if (tList[i] == null)
                    continue;
                if (tList[i].GetComponent<csHeroBase>().mSkillKey_1 == "Skill_45" || tList[i].GetComponent<csHeroBase>().mSkillKey_2 == "Skill_45")
                {
                    if (!tList[i].Equals(this.gameObject))
                    {
                        tCheckState1 = true;
                    }

                }
                else if (tList[i].GetComponent<csHeroBase>().mHeroKey == "Hero_69")
                {
                    if (!tList[i].Equals(this.gameObject))
                    {
                        tCheckState2 = true;

                    }
                }

                

                
            }

            if(tCheckState2 && tCheckState1)
            {
                tState = true;
            }

            if (tState == false)
            {
                for (int i = 0; i < tList.Count; i++)
                {
                    if (tList[i] != null)
                    {
                        csHeroBase tObj = tList[i].GetComponent<csHeroBase>();

                        if (tObj.mSkill45State)
                        {
                            tObj.mFriendAttAdd -= tValue;
                            tObj.mSkill45State = false;
                        }
                    }
                }
            }
        }



        //정의의 억제
        if (mSkillKey_1 == "Skill_50"||mSkillKey_2 == "Skill_50")
        {
            // Skill_50's SkillPer is subtracted as read, without the percent conversion used
            // elsewhere.
            float tValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_50", "SkillPer"));

            for (int i = 0; i < tList.Count; i++)
            {
                if (tList[i] != null)
                {
                    csHeroBase tObj = tList[i].GetComponent<csHeroBase>();
                    tObj.mSkill_50_CriAtkAdd -= tValue;
                }
            }
        }


        //전쟁광 휴식
        if(mSkillKey_1 =="Skill_54"||mSkillKey_2=="Skill_54")
        {
            // Skill_54 likewise subtracts the raw SkillPer from every hero's mSkillPerAdd.
            float tPerValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_54", "SkillPer"));

            for (int i = 0; i < tList.Count; i++)
            {
                if (tList[i] != null)
                {
                    csHeroBase tObj = tList[i].GetComponent<csHeroBase>();
                    tObj.mSkillPerAdd -= tPerValue;
                }
            }

        }

        //동맹서약 
        if (mSkillKey_1 == "Skill_59" || mSkillKey_2 == "Skill_59")
        {
            // Skill_59: when no other carrier remains, the mode controller's mHeroRefreshHpTime
            // (or the enemy side's value in PvP) is set back to 6.
            bool tState = false;
            for (int i = 0; i < tList.Count; i++)
            {
                if (tList[i] != null)
                {
                    if (tList[i] != this.gameObject)
                    {
                        if (tList[i].GetComponent<csHeroBase>().mSkillKey_1 == "Skill_59" || tList[i].GetComponent<csHeroBase>().mSkillKey_2 == "Skill_59")
                        {
                            tState = true;
                        }
                    }
                }
            }

            if (tState == false)
            {
                if (mMainController.mEnemyCreateController != null)
                {
                    mMainController.mEnemyCreateController.mHeroRefreshHpTime = 6f;
                }
                else if (mMainController.mWantedController != null)
                {
                    mMainController.mWantedController.mHeroRefreshHpTime = 6f;
                }
                else if(mMainController.mPvpController!=null)
                {
                    if(_enemy)
                    {
                        mMainController.mPvpController.mEnemyRefreshHpTime = 6f;
                    }
                    else
                    {
                        mMainController.mPvpController.mHeroRefreshHpTime = 6f;
                    }
                }
            }
        }


        //책임의 방패
        if (mSkillKey_1 == "Skill_56" || mSkillKey_2 == "Skill_56")
        {
            // Skill_56: when no other carrier remains, its rounded share is taken out of the mode
            // controller's mHeroRefreshHpAdd, or the enemy side's value in PvP.
            float tPerValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_56","SkillPer"));
            tPerValue *= 0.01f;
            tPerValue = Mathf.Ceil(tPerValue/0.01f)*0.01f;

            bool tState = false;
            for (int i = 0; i < tList.Count; i++)
            {
                if (tList[i] != null)
                {
                    if (tList[i] != this.gameObject)
                    {
                        if (tList[i].GetComponent<csHeroBase>().mSkillKey_1 == "Skill_56" || tList[i].GetComponent<csHeroBase>().mSkillKey_2 == "Skill_56")
                        {
                            tState = true;
                        }
                    }
                }
            }

            if (tState == false)
            {
                if (mMainController.mEnemyCreateController != null)
                {
                    mMainController.mEnemyCreateController.mHeroRefreshHpAdd -= tPerValue;
                }
                else if (mMainController.mWantedController != null)
                {
                    mMainController.mWantedController.mHeroRefreshHpAdd -= tPerValue;
                }
                else if(mMainController.mPvpController!=null)
                {
                    if(_enemy)
                    {
                        mMainController.mPvpController.mEnemyRefreshHpAdd -= tPerValue;

                    }
                    else
                    {
                        mMainController.mPvpController.mHeroRefreshHpAdd -= tPerValue;
                    }
                }
            }
        }

        //드래곤 나이트
        if(mSkillKey_1 =="Skill_63"||mSkillKey_2=="Skill_63")
        {
            // Skill_63 doubles mSkillPer on every opposing unit when this hero leaves; on a stage
            // they are read as csEnemyBase, in other modes as csHeroBase, and the wanted mode
            // contributes its single target.
            List<GameObject> tEnemyList = new List<GameObject>();
            if (mMainController.mEnemyCreateController != null)
            {
                tEnemyList = mMainController.mEnemyCreateController.mEnemyContainer;
            }
            else if(mMainController.mWantedController!=null)
            {
                tEnemyList.Add(mMainController.mWantedController.mWantedObj);
            }
            else if(mMainController.mPvpController!=null)
            {
                if(_enemy)
                {
                    tEnemyList = mMainController.mPvpController.mHeroObj;
                }
                else
                {
                    tEnemyList = mMainController.mPvpController.mEnemyObj;
                }
                
            }

            for (int i = 0; i < tEnemyList.Count; i++)
            {
                if (tEnemyList[i] != null)
                {
                    if (mMainController.mEnemyCreateController != null)
                    {
                        tEnemyList[i].GetComponent<csEnemyBase>().mSkillPer *= 2;
                    }
                    else
                    {
                        tEnemyList[i].GetComponent<csHeroBase>().mSkillPer *= 2f;
                    }
                }
            }
        }

        if(mSkillKey_1 == "Skill_68"||mSkillKey_2 =="Skill_68")
        {
            // Skill_68: the regeneration stays while another carrier remains; otherwise it is
            // switched off on the other heroes, which ends their RefreshHeroHpAdd chains.
            bool tCheckState=false;

            for (int j = 0; j < tList.Count; j++)
            {
                if (tList[j] != null)
                {
                    if (tList[j] != this.gameObject)
                    {
                        if (tList[j].GetComponent<csHeroBase>().mSkillKey_1 == "Skill_68" || tList[j].GetComponent<csHeroBase>().mSkillKey_2 == "Skill_68")
                        {
                            tCheckState = true;
                        }
                    }
                }

            }

            if(tCheckState == false)
            {
                for (int j = 0; j < tList.Count; j++)
                {
                    if(tList[j] != null)
                    {
                        if(tList[j] != this.gameObject)
                        {
                            tList[j].GetComponent<csHeroBase>().mSkill_68_State = false;
                            tList[j].GetComponent<csHeroBase>().mSkill_68_Value = 0f;

                        }
                    }
                }
            }
        }

        //5레벨
        //보상의 대가
        if (mSkillKey_3 == "Skill_80")
        {
            // Skill_80 in the third slot is removed as a fraction from every hero's
            // mSkill80HealAdd.
            float tPerValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_80", "SkillPer"));
            tPerValue *= 0.01f;
            tPerValue = Mathf.Ceil(tPerValue/0.01f)*0.01f;


            for (int i = 0; i < tList.Count; i++)
            {
                if (tList[i] != null)
                {
                    csHeroBase tObj = tList[i].GetComponent<csHeroBase>();
                    tObj.mSkill80HealAdd -= tPerValue;
                }
            }
        }

        //호랑이의 눈 
        if(mSkillKey_3 =="Skill_81"||mSkillKey_3 =="Skill_81")
        {
            // Skill_81 in the third slot: when no other carrier remains, the mode controller's
            // EnemyAttSpdDonwSetting(false) is called, or HeroAttSpdDwonSetting(false) for the
            // enemy side in PvP.
            bool tState = false;

            for (int i = 0; i < tList.Count; i++)
            {
                if (tList[i] != null)
                {
                    if (tList[i] != this.gameObject)
                    {
                        if (tList[i].GetComponent<csHeroBase>().mSkillKey_3 == "Skill_81" || tList[i].GetComponent<csHeroBase>().mSkillKey_3 == "Skill_81")
                        {
                            tState = true;
                        }
                    }
                }
            }

            if (!tState)
            {
                if (mMainController.mEnemyCreateController != null)
                {
                    mMainController.mEnemyCreateController.EnemyAttSpdDonwSetting(false);
                }
                else if (mMainController.mWantedController != null)
                {
                    mMainController.mWantedController.EnemyAttSpdDonwSetting(false);
                }
                else if(mMainController.mPvpController!=null)
                {
                    if(_enemy)
                    {
                        mMainController.mPvpController.HeroAttSpdDwonSetting(false);
                    }
                    else
                    {
                        mMainController.mPvpController.EnemyAttSpdDonwSetting(false);
                    }
                }
            }
        }
        //공격력 증가 감소
        if(mSkillKey_1 =="Skill_72"|| mSkillKey_2 =="Skill_72")
        {
            // Skill_72 and Skill_73 are zeroed on the other heroes without checking for other
            // carriers.
            for (int i = 0; i < tList.Count; i++)
            {
                if (tList[i] != null)
                {
                    if (tList[i] != this.gameObject)
                    {
                        tList[i].GetComponent<csHeroBase>().mSkill72AttAdd = 0f;
                    }
                }
            }
        }

        if(mSkillKey_1 =="Skill_73"|| mSkillKey_2 =="Skill_73")
        {
            for (int i = 0; i < tList.Count; i++)
            {
                if (tList[i] != null)
                {
                    if (tList[i] != this.gameObject)
                    {
                        tList[i].GetComponent<csHeroBase>().mSKill73EnemyDamDown = 0f;
                    }
                }
            }
        }

        // These three heroes each clear mDamageUpSkill on the heroes carrying the matching skill,
        // Skill_36, Skill_38 or Skill_39.
        if (mHeroKey == "Hero_71")
        {
           for(int i=0; i<tList.Count;i++)
            {
                if(tList[i] !=null)
                {
                    if(tList[i] != this.gameObject)
                    {
                        if(tList[i].GetComponent<csHeroBase>().mSkillKey_1 == "Skill_36" || tList[i].GetComponent<csHeroBase>().mSkillKey_2 == "Skill_36")
                        {
                            tList[i].GetComponent<csHeroBase>().mDamageUpSkill = 0f;
                        }
                    }
                }
            }
        }
        else if (mHeroKey == "Hero_63")
        {
            for (int i = 0; i < tList.Count; i++)
            {
                if (tList[i] != null)
                {
                    if (tList[i] != this.gameObject)
                    {
                        if (tList[i].GetComponent<csHeroBase>().mSkillKey_1 == "Skill_38" || tList[i].GetComponent<csHeroBase>().mSkillKey_2 == "Skill_38")
                        {
                            tList[i].GetComponent<csHeroBase>().mDamageUpSkill = 0f;
                        }
                    }
                }
            }
        }
        else if (mHeroKey == "Hero_67")
        {
            for (int i = 0; i < tList.Count; i++)
            {
                if (tList[i] != null)
                {
                    if (tList[i] != this.gameObject)
                    {
                        if (tList[i].GetComponent<csHeroBase>().mSkillKey_1 == "Skill_39" || tList[i].GetComponent<csHeroBase>().mSkillKey_2 == "Skill_39")
                        {
                            tList[i].GetComponent<csHeroBase>().mDamageUpSkill = 0f;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Empty hooks filled in by overriding classes.
    /// </summary>
    public virtual void AttackTiming()
    {

    }

    public virtual void AttackEnd()
    {

    }

    /// <summary>
    /// One step of a commanded walk toward mMoveTargetPos, skipped during the whirlwind; arriving
    /// or getting within range switches to attacking, and losing the sent-for target switches back
    /// to searching.
    /// </summary>
    public virtual void MoveToTartget()
    {
        if (mMoveState && mWhirlwindState == false)
        {
            mAnimation.PlayMove();
            mIsAttack = false;

            if (IsInvoking("SettingAttack"))
            {
                CancelInvoke("SettingAttack");
            }

            // Walks are horizontal only.
            mMoveTargetPos.y = transform.position.y;

            if (mMoveTargetPos.x > transform.position.x)
            {
                mDirection = true;
                mCurrentDir = true;
                transform.rotation = Quaternion.Euler(0, 0, 0);
            }
            else
            {
                mDirection = false;
                mCurrentDir = false;
                transform.rotation = Quaternion.Euler(0, 180, 0);
            }
            // Speed doubles with the global speed-up and again with the skill speed-up, so both
            // together give four times the base.
            float tSpeed = mMoveSpeed;

            if (mSpeedUpState)
            {
                tSpeed *= 2f;
            }

            if(mSkillSpeedUp)
            {
                tSpeed *= 2f;
            }

            // A full gold bag sets a fixed speed of 0.3 (0.1 with speed-up) unless
            // mGoldMaxMoveSpeed is set; this replaces the speed rather than scaling it.
            if (mMoney >= mMaxMoney)
            {
                if (!mGoldMaxMoveSpeed)
                {
                    if (mSpeedUpState)
                    {
                        tSpeed = 0.1f;
                    }
                    else
                    {
                        tSpeed = 0.3f;
                    }
                }
            }

            // MoveTowards does not overshoot, so the hero stops on the target; z is pinned to 0.
            Vector2 tTargetPos = Vector2.MoveTowards(new Vector3(transform.position.x, transform.position.y), mMoveTargetPos, Time.deltaTime * tSpeed);
            transform.position = new Vector3(tTargetPos.x, tTargetPos.y, 0f);

            float tDistanceLast = Vector2.Distance(transform.position, mMoveTargetPos);

            // Within 0.01 units counts as arrived.
            if (tDistanceLast < 0.01f)
            {
                mIsSelectEnemyMove = false;
                mMoveState = false;

                if (mSelectEnemy == null)
                {
                    FindTarget();
                }
                else
                {
                    mIsAttack = true;
                    mRandomMoveState = false;
                    mMoveState = false;
                    HeroAttack(mDirection);
                }

            }


            // Range is checked on every step, so the walk ends as soon as the target is reachable,
            // before mMoveTargetPos is reached.
            if (mSelectEnemy != null)
            {
                float tDistance = Vector2.Distance(transform.position, mSelectEnemy.transform.position);

                if (tDistance <= mRange)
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
                if (mIsSelectEnemyMove)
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
    /// Wanders toward a random x in [-1.4, 1.4] at a fixed speed of 0.1 while there is no target,
    /// calling FindTarget on every step so a nearby enemy ends the wander.
    /// </summary>
    public virtual void MoveToRandom()
    {


        if (mRandomMoveState && mWhirlwindState == false && mSelectEnemy == null)
        {
            mIsAttack = false;
            mMoveState = false;

            // Zero marks that no wander point is set yet.
            if (mMoveRandomPos == Vector3.zero)
            {
                mAnimation.PlayMove();
                float tRandomValue = UnityEngine.Random.Range(-1.4f, 1.4f);
                mMoveRandomPos = new Vector3(tRandomValue, transform.position.y, 0f);
            }

            if (mMoveRandomPos.x > transform.position.x)
            {
                mDirection = true;
                mCurrentDir = true;
                transform.rotation = Quaternion.Euler(0, 0, 0);
            }
            else
            {
                mDirection = false;
                mCurrentDir = false;
                transform.rotation = Quaternion.Euler(0, 180, 0);
            }


            Vector2 tTargetPos = Vector2.MoveTowards(new Vector3(transform.position.x, transform.position.y), mMoveRandomPos, Time.deltaTime * 0.1f);
            transform.position = new Vector3(tTargetPos.x, tTargetPos.y, 0f);

            float tDistanceLast = Vector2.Distance(transform.position, mMoveRandomPos);

            // On arrival both the point and mRandomMoveState are cleared, so FindTarget starts the
            // next wander.
            if (tDistanceLast < 0.01f)
            {
                mRandomMoveState = false;
                mMoveRandomPos = Vector3.zero;
            }

            FindTarget();
        }
    }

    /// <summary>
    /// Moves the spinning hero at 0.3 units per second; with a target it hovers within 0.05 of the
    /// target's x, without one it heads for the nearest enemy between x -1.68 and 1.68, or a random
    /// x in [-1.4, 1.4] if none qualifies.
    /// </summary>
    public virtual void WhirlwindMove()
    {
        //타게팅 된 적이 있을 때.
        if (mSelectEnemy != null)
        {
            // A destination is chosen only after the previous one was reached and reset to zero.
            if (mWhirldwindPos == Vector3.zero)
            {
                float tSelectPosX = mSelectEnemy.transform.position.x;


                float tXValue = UnityEngine.Random.Range(tSelectPosX - 0.05f, tSelectPosX + 0.05f);

                mWhirldwindPos = new Vector3(tXValue, transform.position.y, 0f);
            }

            if (mWhirldwindPos.x > transform.position.x)
            {
                mDirection = true;
                mCurrentDir = true;
                transform.rotation = Quaternion.Euler(0, 0, 0);
            }
            else
            {
                mDirection = false;
                mCurrentDir = false;
                transform.rotation = Quaternion.Euler(0, 180, 0);
            }


            Vector2 tTargetPos = Vector2.MoveTowards(new Vector3(transform.position.x, transform.position.y), mWhirldwindPos, Time.deltaTime * 0.3f);
            transform.position = new Vector3(tTargetPos.x, tTargetPos.y, 0f);

            float tDistanceLast = Vector2.Distance(transform.position, mWhirldwindPos);

            if (tDistanceLast < 0.01f)
            {
                mWhirldwindPos = Vector3.zero;
            }
        }
        else //타게팅된 적이 없을 때.
        {
            if (mWhirldwindPos == Vector3.zero)
            {

                // Candidates come from the first mode controller present; in PvP mWantedState
                // decides which side counts as enemies.
                List<GameObject> tEnemyList = new List<GameObject>();

                if (mMainController.mEnemyCreateController != null)
                {
                    //스테이지 영웅일 경우
                    tEnemyList = mMainController.mEnemyCreateController.mEnemyContainer;
                }
                else if (mMainController.mWantedController != null)
                {
                    //지정수배배틀일 경우
                    tEnemyList.Add(mMainController.mWantedController.mWantedObj);
                }
                else if(mMainController.mDragonController!=null)
                {
                    tEnemyList.Add(mMainController.mDragonController.mDragonObj);
                }
                else if(mMainController.mPvpController!=null)
                {
                    if(mWantedState)
                    {
                        tEnemyList = mMainController.mPvpController.mHeroObj;
                    }
                    else
                    {
                        tEnemyList = mMainController.mPvpController.mEnemyObj;
                    }
                }

                if (tEnemyList.Count > 0) //적이 있을 경우.
                {
                    float tValue = 0f;
                    float tCurrentValue = 0f;
                    int tIndex = 0;
                    bool tStateValue = false;

                    // The first entry's distance seeds the running minimum; it is marked usable
                    // only if it lies inside the band.
                    tCurrentValue = Vector2.Distance(transform.position, tEnemyList[tIndex].transform.position);

                    //범위 판별
                    if (tEnemyList[0].transform.position.x > -1.68f)
                    {
                        if (tEnemyList[0].transform.position.x < 1.68f)
                        {
                            tStateValue = true;
                        }
                    }


                    // Later entries inside the band replace the pick when closer.
                    for (int i = 1; i < tEnemyList.Count; i++)
                    {
                        //범위 판별
                        if (tEnemyList[i].transform.position.x > -1.68f)
                        {
                            if (tEnemyList[i].transform.position.x < 1.68f)
                            {
                                tValue = Vector2.Distance(transform.position, tEnemyList[i].transform.position);

                                if (tValue < tCurrentValue)
                                {
                                    tStateValue = true;
                                    tCurrentValue = tValue;
                                    tIndex = i;
                                }
                            }
                        }
                    }

                    //범위 내에 적이 있을 경우
                    if (tStateValue)
                    {
                        // The chosen enemy also becomes mSelectEnemy, so later steps take the
                        // hover branch above.
                        float tTargetValue = tEnemyList[tIndex].transform.position.x;
                        mWhirldwindPos = new Vector3(tTargetValue, transform.position.y, 0f);
                        mSelectEnemy = tEnemyList[tIndex];
                    }
                    else //범위 내에 적이 없을 경우
                    {
                        float tXValue = UnityEngine.Random.Range(-1.4f, 1.4f);
                        mWhirldwindPos = new Vector3(tXValue, transform.position.y, 0f);
                    }
                }
                else //적이 없을 경우.
                {
                    float tXValue = UnityEngine.Random.Range(-1.4f, 1.4f);
                    mWhirldwindPos = new Vector3(tXValue, transform.position.y, 0f);
                }

            }



            if (mWhirldwindPos.x > transform.position.x)
            {
                mDirection = true;
                mCurrentDir = true;
                transform.rotation = Quaternion.Euler(0, 0, 0);
            }
            else
            {
                mDirection = false;
                mCurrentDir = false;
                transform.rotation = Quaternion.Euler(0, 180, 0);
            }


            Vector2 tTargetPos = Vector2.MoveTowards(new Vector3(transform.position.x, transform.position.y), mWhirldwindPos, Time.deltaTime * 0.3f);
            transform.position = new Vector3(tTargetPos.x, tTargetPos.y, 0f);

            float tDistanceLast = Vector2.Distance(transform.position, mWhirldwindPos);

            if (tDistanceLast < 0.01f)
            {
                mWhirldwindPos = Vector3.zero;
            }
        }

    }

    //적을 찾아준다.
    public virtual void FindTarget()
    {

        // Runs only while the hero is playing, alive, not spinning and not walking; candidates are
        // live, non-ore enemies within 2 units with x strictly between -1.7 and 1.7, the nearest
        // is attacked if within mRange or walked to otherwise, and with no candidate the hero
        // starts wandering.
        if (mWhirlwindState == false && mIsPlay && mDie == false && mMoveState == false)
        {

            // A pending SettingAttack is dropped because this search replaces it.
            if (IsInvoking("SettingAttack"))
            {
                CancelInvoke("SettingAttack");
            }
            // The list always comes from the stage enemy create controller.
            List<GameObject> tEnemyList = mMainController.mEnemyCreateController.mEnemyContainer;

            List<int> tIndex = new List<int>();
            List<float> tList = new List<float>();

            if (tEnemyList.Count > 0)
            {
                for (int j = 0; j < tEnemyList.Count; j++)
                {
                    if (tEnemyList[j] != null)
                    {
                        csEnemyBase tEnemy = tEnemyList[j].GetComponent<csEnemyBase>();

                        if (!tEnemy.mDieState && !tEnemy.mIsOre)
                        {
                            float dist = Vector2.Distance(this.transform.position, tEnemyList[j].transform.position);
                            if (dist <= 2f)
                            {
                                //범위제한.
                                if (tEnemyList[j].transform.position.x > -1.7f)
                                {
                                    if (tEnemyList[j].transform.position.x < 1.7f)
                                    {
                                        tIndex.Add(j);
                                        tList.Add(dist);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (tIndex.Count > 0)
            {
                int mTarget = 0;
                // tIndex and tList are filled in step, so the winning position in tList maps back
                // to the enemy's index through tIndex.
                int tResuleIndex = FindEnemy(tList, tIndex, 0);
                mTarget = tIndex[tResuleIndex];

                mSelectEnemy = tEnemyList[mTarget];

                mMoveState = false;
                mRandomMoveState = false;

                float tDistance = Vector2.Distance(transform.position, mSelectEnemy.transform.position);

                // The facing passed to HeroAttack follows which side of the hero the target stands
                // on.
                if (tDistance <= mRange)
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
                    // Out of reach: the target's position becomes the walk destination, and
                    // mIsSelectEnemyMove lets MoveToTartget retarget if that enemy disappears.
                    mIsSelectEnemyMove = true;
                    mMoveTargetPos = mSelectEnemy.transform.position;
                    mMoveState = true;
                    mIsAttack = false;
                }

            }
            else
            {
                // A wander is started only if none is running, so the current wander point is
                // kept.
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
    /// Returns the list position of the smallest distance in _dis, starting from _winIndex; ties
    /// keep the earlier entry, so [1.2, 0.8, 0.8] gives 1, and a list of one entry or none returns
    /// _winIndex.
    /// </summary>
    public int FindEnemy(List<float> _dis, List<int> _index, int _winIndex = 0)
    {
        for (int i = 1; i < _dis.Count; i++)
        {
            if (_dis[_winIndex] > _dis[i])
            {
                _winIndex = i;
            }
        }

        return _winIndex;
    }
    /// <summary>
    /// Rolls for bonus damage: a base of 5 raised by Item_03 and Item_2_02 is paid out with a
    /// chance set by Item_12, or a fixed small chance without it; a failed roll returns 0.
    /// </summary>
    public virtual int AddDamage()
    {
        int tValue = 0;

        string tState = csCashItemInfoManager.GetInstance().GetItemCount("Item_12_Level");
        string tState_2 = csCashItemInfoManager.GetInstance().GetItemCount("Item_03_Level");

        // Item_03 adds Value + Value_Add × (level − 1): with Value 10, Value_Add 3 and level 3 the
        // base becomes 5 + 16 = 21.
        int tDamageValue = 5;

        if (tState_2 != "0")
        {
            int tLevel = int.Parse(tState_2);

            int tPer_2 =  int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_03", "Value"));
            int tPerAdd_2 =  int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_03", "Value_Add"));

            tPer_2 += (tPerAdd_2 * (tLevel - 1));

            tDamageValue += tPer_2;
        }

        //공속 2배 스킬
        int tAddCount_2_02 = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_2_02_Level"));
        // Item_2_02 raises the amount by its percent, rounded up: 21 with 20 percent adds
        // Ceil(4.2) = 5 for 26.
        if (tAddCount_2_02 > 0)
        {
            int tPer = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_02", "Value"));
            int tAddPer = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_02", "Value_Add"));
            if (tAddCount_2_02 > 1)
            {
                tPer = tPer + ((tAddCount_2_02 - 1) * tAddPer);

            }

            float tPerF = (float)tPer * 0.01f;
            tPerF = Mathf.Ceil(tPerF / 0.01f) * 0.01f;


            float tCalValue = (float)tDamageValue * tPerF;

            tDamageValue += (int)Mathf.Ceil(tCalValue);

        }
        //공속 2배


        if (tState != "0")
        {
            int tLevel = int.Parse(tState);

            int tPer =  int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_12", "Value"));
            int tAddPer =  int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_12", "Value_Add"));
            tPer += ((tLevel - 1) * tAddPer);


            // Random.Range on ints excludes 100, so the roll is 0 to 99 and passes for rolls up to
            // tPer + 5; Value 10 at level 1 passes 16 of 100 rolls.
            int tRandom = UnityEngine.Random.Range(0, 100);

            tPer += 5;
            if (tRandom <= tPer)
            {

                tValue = tDamageValue;


            }
        }
        else
        {
            // Without Item_12 the roll passes for 0 to 5, 6 of 100.
            int tRandom = UnityEngine.Random.Range(0, 100);

            if (tRandom <= 5)
            {
                tValue = tDamageValue;
            }
        }

        if (tValue > 0)
        {
            // mAttackPlusAdd multiplies the whole bonus and truncates: 26 × 1.5 gives 39.
            if (mAttackPlusAdd > 0f)
            {
                tValue = (int)((float)tValue * mAttackPlusAdd) ;
            }
        }

        return tValue;
    }


    /// <summary>
    /// Re-checks the target before the next attack: a living target is attacked again facing it,
    /// otherwise the attack is cleared and a new search runs; it is scheduled by name, and
    /// FindTarget, MoveToTartget and HeroThouch cancel it.
    /// </summary>
    public virtual void SettingAttack()
    {
        if (mIsAttack)
        {
            if (mSelectEnemy != null)
            {

                if (!mSelectEnemy.GetComponent<csEnemyBase>().mDieState)
                {
                    if (transform.position.x < mSelectEnemy.transform.position.x)
                    {
                        //방향 변경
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
    /// Invoked 0.1 seconds after a hit to put the normal material back and allow the next flash.
    /// </summary>
    private void MaterialChange()
    {
        mMaterialChange = false;
        mRenderer.material = mDefaultMaterial;
    }

    /// <summary>
    /// Stuns for 3 seconds: one stun effect is placed 0.2 below mDamagePosition, ResetInfo stops
    /// all actions, and a new stun restarts the 3 second timer instead of adding to it.
    /// </summary>
    public virtual void StunSetting()
    {
        if (mStunObj == null)
        {
            mStunObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_Sturn", string.Empty);
            Vector3 tStunPos = mDamagePosition.transform.position;
            tStunPos.y -= 0.2f;
            mStunObj.transform.position = tStunPos;

        }

        ResetInfo();

        if (IsInvoking("RefreshStun"))
        {
            CancelInvoke("RefreshStun");
        }

        Invoke("RefreshStun", 3f);
    }

    /// <summary>
    /// Ends a stun: the effect is removed and targeting resumes only if the hero is alive and the
    /// dragon controller's mIsDragonSkillState is not set.
    /// </summary>
    public virtual void RefreshStun()
    {
        //기절 해제
        bool tDragonState = false;
        if(mMainController.mDragonController!=null)
        {
            tDragonState = mMainController.mDragonController.mIsDragonSkillState;
        }

        // mIsPlay is restored even when targeting does not resume, so a later FindTarget call can
        // proceed.
        mIsPlay = true;
        Destroy(mStunObj);

        if (tDragonState == false && mDie == false)
        {
            mIsAttackState = true;
            FindTarget();
        }
    }

    /// <summary>
    /// Resumes play after the Dragon_B skill pause, retargeting only while attacks are allowed.
    /// </summary>
    private void RefreshDragon_B_Skill()
    {
        mIsPlay = true;

        if (mIsAttackState)
        {
            FindTarget();
        }
    }

    /// <summary>
    /// Play resumes three seconds after this call.
    /// </summary>
    public void Dragon_B_SkillEnd()
    {
        Invoke("RefreshDragon_B_Skill", 3f);
    }

    /// <summary>
    /// Turns on the incoming damage increase for _time seconds; a new call restarts the timer
    /// rather than stacking.
    /// </summary>
    public void DamageUpStateOn(float _time)
    {
        mDamageUpState = true;

        if(IsInvoking("DamageupStateOff"))
        {
            CancelInvoke("DamageupStateOff");
        }
        Invoke("DamageupStateOff", _time);
    }

    public void DamageupStateOff()
    {
        mDamageUpState = false;
    }

    /// <summary>
    /// Applies an incoming hit: side effects (damage-up timer, hit flash, knockback, stun) come
    /// first, then the damage shrinks step by step in a fixed order with each removed part rounded
    /// up and the damage kept at 1 or more, then the damage-up state raises it, and finally a
    /// shield turns it into healing or it comes off HP.
    /// </summary>
    public override void SubHp(int _damage, bool _cri = false, GameObject _obj = null, bool _type = false, bool _knockback = false, float _knockvalue = 0.2f, bool _stun = false, int _plus = 0, float _down = 0f, bool _ignore = false, bool _reflect = false, bool _silence = false, bool _damageUp = false)
    {
        // Hits on a dead hero or one already at 0 HP are ignored.
        if (mDie == false && mCurrHp > 0)
        {
            if (_damageUp)
            {
                //데미지 
                float tUpTime = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_79", "SkillTime"));
                DamageUpStateOn(tUpTime);
            }

            // Only one flash at a time; the first hit schedules the 0.1 second restore.
            if (mMaterialChange==false)
            {
                mMaterialChange = true;
                mRenderer.material = mHitMaterial;
                Invoke("MaterialChange", 0.1f);
            }


            // Knockback happens only when requested, none is under way and mIsKnockBackState
            // allows it; in a dragon fight the push is toward lower x.
            if (_knockback && mIsKnockBack==false && mIsKnockBackState)
            {
                mIsAttack = false;
                mIsKnockBack = true;
                mMoveState = false;
                mRandomMoveState = false;

                if (mMainController.mDragonController != null)
                {
                    KnockBackMove(true);
                }
                else
                {
                    KnockBackMove();
                }
            }

            if(_stun)
            {
                StunSetting();
            }

            if(mSKill73EnemyDamDown>0f)
            {
                float tValue = (float)_damage*mSKill73EnemyDamDown;

                tValue = Mathf.Ceil(tValue);

                _damage -= (int)tValue;

                // Each reduction keeps at least 1 damage; 100 with mSKill73EnemyDamDown 0.2
                // becomes 80.
                if(_damage <= 0)
                {
                    _damage = 1;
                }
            }

            if(mAllHitDamageSub >0f)
            {
                float tValue = (float)_damage * mAllHitDamageSub;

                tValue = Mathf.Ceil(tValue);

                _damage -= (int)tValue;

                if (_damage <= 0)
                {
                    _damage = 1;
                }
            }
            if (mDamageDown > 0f)
            {
                float tPerValue = mDamageDown;

                float tValue = (float)_damage * tPerValue;

                tValue = Mathf.Ceil(tValue);

                _damage -= (int)tValue;

                if (_damage <= 0)
                {
                    _damage = 1;
                }
            }

            if (mAllDamageDown > 0f)
            {
                float tPerValue = mAllDamageDown;

                float tValue = (float)_damage * tPerValue;

                tValue = Mathf.Ceil(tValue);

                _damage -= (int)tValue;

                if (_damage <= 0)
                {
                    _damage = 1;
                }
            }

            if(mAngelShieldObj!=null)
            {
                float tPerValue = mAngelValue;

                float tValue = (float)_damage * tPerValue;

                tValue = Mathf.Ceil(tValue);

                _damage -= (int)tValue;

                if (_damage <= 0)
                {
                    _damage = 1;
                }
            }


            // The whirlwind removes 70 percent rounded up: 80 becomes 80 − 56 = 24.
            if(mWhirlwindState)
            {
                float tPerValue = 0.7f;

                float tValue = (float)_damage * tPerValue;

                tValue = Mathf.Ceil(tValue);

                _damage -= (int)tValue;

                if (_damage <= 0)
                {
                    _damage = 1;
                }
            }

            if (mSkillKey_1 == "Skill_29" || mSkillKey_2 == "Skill_29")
            {
                
                    float tPerValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_29", "SkillPer"));
                tPerValue*=0.01f;

                // Skill_29's percent is rounded up to the tenth, so 15 becomes 0.2, and 24 becomes
                // 24 − 5 = 19.
                tPerValue = Mathf.Ceil(tPerValue / 0.1f) * 0.1f;

                    float tValue = (float)_damage * tPerValue;

                tValue = Mathf.Ceil(tValue);

                    _damage -= (int)tValue;

                    if (_damage <= 0)
                    {
                        _damage = 1;
                    }

            }

            // Absolute shield: unless the hit was itself reflected, about 70 percent (the hit
            // minus 30 percent rounded up) is sent back to the attacker, and this hero keeps only
            // about 30 percent.
            if(mAbsoluteObj !=null)
            {
                if (_reflect == false)
                {
                    if (_obj != null)
                    {
                        int tValue = _damage;
                        float tPer = 0.3f;
                        float tCalValue = (float)tValue*tPer;
                        tCalValue = Mathf.Ceil(tCalValue);
                        tValue -=(int)tCalValue;
                        if (tValue <= 0)
                            tValue = 1;

                        csEnemyBase tEnemy = _obj.GetComponent<csEnemyBase>();
                        // The reflected hit needs a csEnemyBase on _obj and is passed with
                        // _reflect set to true.
                        tEnemy.SubHp(tValue, false, this.gameObject,true,false,0f,false,0,0f,false,true);
                    }
                }

                float tPerValue = 0.7f;

                float tValue2 = (float)_damage * tPerValue;

                tValue2 = Mathf.Ceil(tValue2);

                _damage -= (int)tValue2;

                if (_damage <= 0)
                {
                    _damage = 1;
                }
            }

            // The damage-up state adds Skill_79's percent rounded up to the tenth: 25 becomes 0.3,
            // so 19 rises by Ceil(5.7) = 6 to 25.
            if(mDamageUpState)
            {
                //데미지 증가
                float tPerValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_79", "SkillPer"));

                tPerValue *= 0.01f;
                tPerValue = Mathf.Ceil(tPerValue/0.1f)*0.1f;


                float tValue=(float)_damage * tPerValue;
                tValue = Mathf.Ceil(tValue);

                _damage += (int)tValue;
            }

            // With a shield object up, the whole reduced hit heals the hero instead of hurting it.
            if (mShieldObj != null)
            {
                ShieldHeal(_damage);
            }
            else
            {
                string tLabelState = csPlayerSecure.GetInstance().GetString("DamageLabelState");
                if (tLabelState == "Y")
                {
                    GameObject tDamageObj = null;

                    if (_cri)
                    {
                        tDamageObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/CriDamageLable", string.Empty);
                    }
                    else
                    {
                        tDamageObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/DamageLabel", string.Empty);
                    }

                    tDamageObj.transform.parent = mMainController.mDamagePanel;
                    tDamageObj.transform.localScale = new Vector3(1f, 1f, 1f);
                    tDamageObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
                    tDamageObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
                    tDamageObj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
                    tDamageObj.GetComponent<UIFollowTarget>().mOnecFollow = true;
                    tDamageObj.GetComponentInChildren<UILabel>().text = "[FF0000FF]" + _damage.ToString();
                }


                // HP is clamped at 0, or held at 1 when mImmortalityOn is set.
                mCurrHp -= _damage;

                if (mImmortalityOn && mCurrHp <= 0)
                {
                    mCurrHp = 1;
                }
                if (mCurrHp < 0)
                    mCurrHp = 0;

                if (mProgressController != null)
                {
                    mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
                }

                if(mHeroButton!=null)
                {
                    mHeroButton.mInfoHpLabel.text  = mCurrHp.ToString();
                    mHeroButton.mInfoMaxHpLabel.text =  "/"+mMaxHp.ToString();

                    mCurrentHpValue = (float)mCurrHp / (float)mMaxHp;
                    mHeroButton.mInfoHpProgressbar.value = mCurrentHpValue;
                    mHeroButton.mCurrentHpValue = mCurrentHpValue;
                    // The HP is persisted here only when a hero button exists.
                    csPlayerSecure.GetInstance().SetString("CurrentHp_" + mHeroKey, "Hp_" + mCurrHp);
                }

                // Reaching 0 runs HeroDie; mImmortalityOn keeps this from happening.
                if (mCurrHp <= 0)
                {
                    HeroDie();
                }
            }
        }
    }

    /// <summary>
    /// Picks a spot mKnockBackValue away on the side opposite the facing, or toward lower x when
    /// _dragon, and slides there with iTween, which calls KnockBackMoveEnd on completion; a
    /// knockback already under way keeps its spot.
    /// </summary>
    public virtual void KnockBackMove(bool _dragon = false)
    {
        if (_dragon)
        {
            if (mKnockBackMove == Vector3.zero)
            {
                
                mKnockBackMove = new Vector3(transform.position.x - mKnockBackValue, transform.position.y, transform.position.z);

                if (mAnimation != null)
                {
                    mAnimation.PlayMove();
                }
            }
        }
        else
        {
            if (mCurrentDir)
            {
                if (mKnockBackMove == Vector3.zero)
                {
                    mKnockBackMove = new Vector3(transform.position.x - mKnockBackValue, transform.position.y, transform.position.z);

                    if (mAnimation != null)
                    {
                        mAnimation.PlayMove();
                    }
                }
            }
            else
            {
                if (mKnockBackMove == Vector3.zero)
                {
                    mKnockBackMove = new Vector3(transform.position.x + mKnockBackValue, transform.position.y, transform.position.z);

                    if (mAnimation != null)
                    {
                        mAnimation.PlayMove();
                    }
                }
            }
        }

        

        // Only x is tweened, at move speed plus 0.5.
        iTween.MoveTo(gameObject, iTween.Hash("x", mKnockBackMove.x, "Speed", mMoveSpeed + 0.5f, "easetype", iTween.EaseType.linear, "oncomplete", "KnockBackMoveEnd", "oncompletetarget", this.gameObject));
    }

    /// <summary>
    /// Clears the knockback and resumes: walking again toward a kept target, or searching when
    /// there is none.
    /// </summary>
    private void KnockBackMoveEnd()
    {
        mIsKnockBack = false;
        mKnockBackMove = Vector3.zero;


        if (mSelectEnemy == null)
        {
            FindTarget();
        }
        else
        {
            mMoveState = true;
        }


    }

    
    /// <summary>
    /// Turns the shielded hit into healing of the same amount, clamped to max HP, unless the PvP
    /// skill controller's mEnemyHealResist is set; no CurrentHp_ entry is written here.
    /// </summary>
    public void ShieldHeal(int _damage)
    {
        bool tCheckState = true;
        if(mMainController.mPvpSkillController!=null)
        {
            if(mMainController.mPvpSkillController.mEnemyHealResist)
            {
                tCheckState =false;
            }
        }

        if (tCheckState)
        {
            int tValue = _damage;
            string tLabelState = csPlayerSecure.GetInstance().GetString("DamageLabelState");
            if (tLabelState == "Y")
            {
                GameObject tHealingObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel", string.Empty);
                tHealingObj.transform.parent = mMainController.mDamagePanel;
                tHealingObj.transform.localScale = new Vector3(1f, 1f, 1f);
                tHealingObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
                tHealingObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
                tHealingObj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
                tHealingObj.GetComponent<UIFollowTarget>().mOnecFollow = true;
                tHealingObj.GetComponentInChildren<UILabel>().text = "+ " + tValue.ToString();
            }


            mCurrHp += tValue;

            if (mCurrHp > mMaxHp)
            {
                mCurrHp = mMaxHp;
            }


            if (mProgressController != null)
            {
                mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
                if (mHeroButton != null)
                {
                    mHeroButton.mInfoHpLabel.text  = mCurrHp.ToString();
                    mHeroButton.mInfoMaxHpLabel.text =     "/"+mMaxHp.ToString();

                    mCurrentHpValue = (float)mCurrHp / (float)mMaxHp;
                    mHeroButton.mInfoHpProgressbar.value = mCurrentHpValue;
                    mHeroButton.mCurrentHpValue = mCurrentHpValue;
                }
            }
        }
    }

    /// <summary>
    /// Both mAllHealAdd and mSkill80HealAdd are taken from the original amount and rounded up, so
    /// they add rather than compound: 100 with 0.2 and 0.1 heals 130; blocked by mEnemyHealResist
    /// and ignored after death.
    /// </summary>
    public virtual void SkillHeal(int _heal)
    {
        if (!mDie)
        {
            bool tCheckState = true;

            if(mMainController.mPvpSkillController!=null)
            {
                if(mMainController.mPvpSkillController.mEnemyHealResist)
                {
                    tCheckState = false;
                }
            }
            if (tCheckState)
            {
                //회복량 증가.
                float tCheckValue = (float)_heal;

                if (mAllHealAdd > 0f)
                {
                    float tPer = mAllHealAdd;

                    tPer = tCheckValue * tPer;

                    tPer = Mathf.Ceil(tPer);

                    _heal += (int)tPer;
                }

                if (mSkill80HealAdd > 0f)
                {
                    float tPer = mSkill80HealAdd;

                    tPer = tCheckValue * tPer;

                    tPer = Mathf.Ceil(tPer);

                    _heal += (int)tPer;
                }

                int tValue = _heal;
                string tLabelState = csPlayerSecure.GetInstance().GetString("DamageLabelState");
                if (tLabelState == "Y")
                {
                    GameObject tHealingObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel", string.Empty);
                    tHealingObj.transform.parent = mMainController.mDamagePanel;
                    tHealingObj.transform.localScale = new Vector3(1f, 1f, 1f);
                    tHealingObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
                    tHealingObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
                    tHealingObj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
                    tHealingObj.GetComponent<UIFollowTarget>().mOnecFollow = true;
                    tHealingObj.GetComponentInChildren<UILabel>().text = "+ " + tValue.ToString();
                }

                mCurrHp += tValue;

                if (mCurrHp > mMaxHp)
                {
                    mCurrHp = mMaxHp;
                }


                if (mProgressController != null)
                {
                    mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
                    csPlayerSecure.GetInstance().SetString("CurrentHp_" + mHeroKey, "Hp_" + mCurrHp);
                }

                if (mHeroButton != null)
                {
                    mHeroButton.mInfoHpLabel.text  = mCurrHp.ToString();
                    mHeroButton.mInfoMaxHpLabel.text =  "/"+mMaxHp.ToString();

                    mCurrentHpValue = (float)mCurrHp / (float)mMaxHp;
                    mHeroButton.mInfoHpProgressbar.value = mCurrentHpValue;
                    mHeroButton.mCurrentHpValue = mCurrentHpValue;
                }
            }
        }
    }
    /// <summary>
    /// The final heal is _heal plus the Skill_80 share rounded up plus _heal × mRefreshHpAdd
    /// truncated, both shares taken from the original _heal: 50 with 0.1 and 0.5 heals 50 + 5 + 25
    /// = 80.
    /// </summary>
    public virtual void NaturalHeal(int _heal, bool _wanted = false, bool _enemy = false)
    {
        if (!mDie)
        {
            bool tCheckState = true;

            if(mMainController.mPvpSkillController!=null)
            {
                if(mMainController.mPvpSkillController.mEnemyHealResist)
                {
                    tCheckState = false;
                }
            }

            if (tCheckState)
            {
                int tValue = _heal;
                tValue = (int)(_heal * mRefreshHpAdd);

                if (mSkill80HealAdd > 0f)
                {
                    float tPer = mSkill80HealAdd;

                    tPer = _heal * tPer;
                    tPer = Mathf.Ceil(tPer);
                    _heal += (int)tPer;
                }

                _heal += tValue;
                string tLabelState = csPlayerSecure.GetInstance().GetString("DamageLabelState");
                if (tLabelState == "Y")
                {
                    GameObject tHealingObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel", string.Empty);
                    tHealingObj.transform.parent = mMainController.mDamagePanel;
                    tHealingObj.transform.localScale = new Vector3(1f, 1f, 1f);
                    tHealingObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
                    tHealingObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
                    tHealingObj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
                    tHealingObj.GetComponent<UIFollowTarget>().mOnecFollow = true;
                    tHealingObj.GetComponentInChildren<UILabel>().text = "+ " + _heal.ToString();
                }

                int tResult = mCurrHp;

                mCurrHp += _heal;

                if (mCurrHp > mMaxHp)
                {
                    mCurrHp = mMaxHp;
                }

                tResult = mCurrHp - tResult;

                if (mProgressController != null)
                {
                    csPlayerSecure.GetInstance().SetString("CurrentHp_" + mHeroKey, "Hp_" + mCurrHp);
                    mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);

                    if (mHeroButton != null)
                    {
                        mHeroButton.mInfoHpLabel.text  = mCurrHp.ToString();
                        mHeroButton.mInfoMaxHpLabel.text =  "/"+mMaxHp.ToString();

                        mCurrentHpValue = (float)mCurrHp / (float)mMaxHp;
                        mHeroButton.mInfoHpProgressbar.value = mCurrentHpValue;
                        mHeroButton.mCurrentHpValue = mCurrentHpValue;
                    }
                }
            }
        }

    }



    /// <summary>
    /// Heals by a share of _atk set by Skill_28, plus the Skill_80 share; blocked by
    /// mEnemyHealResist and ignored after death.
    /// </summary>
    public virtual void SkillBloodSucking(int _atk)
    {
        if (!mDie)
        {
            bool tCheckState = true;

            if(mMainController.mPvpSkillController!=null)
            {
                if(mMainController.mPvpSkillController.mEnemyHealResist)
                {
                    tCheckState = false;
                }
            }
            if (tCheckState)
            {
                int tValue = _atk;
                float tPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_28", "SkillPer"));
                tPer *= 0.01f;
                // Skill_28's percent is rounded up to the tenth, so 25 becomes 0.3.
                tPer = Mathf.Ceil(tPer / 0.1f) * 0.1f;

                // Heal is _atk × rate, truncated: 200 × 0.3 = 60, then Skill_80 at 0.1 adds 6 for
                // 66.
                tValue = (int)((float)tValue * tPer);

                //회복량 증가.
                if (mSkill80HealAdd > 0f)
                {
                    float tPer2 = mSkill80HealAdd;

                    tPer2 = tValue * tPer2;

                    tPer2 = Mathf.Ceil(tPer2);

                    tValue += (int)tPer2;
                }

                string tLabelState = csPlayerSecure.GetInstance().GetString("DamageLabelState");
                if (tLabelState == "Y")
                {
                    GameObject tHealingObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel", string.Empty);
                    tHealingObj.transform.parent = mMainController.mDamagePanel;
                    tHealingObj.transform.localScale = new Vector3(1f, 1f, 1f);
                    tHealingObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
                    tHealingObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
                    tHealingObj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
                    tHealingObj.GetComponent<UIFollowTarget>().mOnecFollow = true;
                    tHealingObj.GetComponentInChildren<UILabel>().text = "+ " + tValue.ToString();

                }

                mCurrHp += tValue;

                if (mCurrHp > mMaxHp)
                {
                    mCurrHp = mMaxHp;
                }


                if (mProgressController != null)
                {
                    mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
                    csPlayerSecure.GetInstance().SetString("CurrentHp_" + mHeroKey, "Hp_" + mCurrHp);
                }

                if (mHeroButton != null)
                {
                    mHeroButton.mInfoHpLabel.text  = mCurrHp.ToString();
                    mHeroButton.mInfoMaxHpLabel.text =  "/"+mMaxHp.ToString();

                    mCurrentHpValue = (float)mCurrHp / (float)mMaxHp;
                    mHeroButton.mInfoHpProgressbar.value = mCurrentHpValue;
                    mHeroButton.mCurrentHpValue = mCurrentHpValue;
                }
            }
        }
    }

    /// <summary>
    /// Heals exactly _value with no bonuses and no heal-resist check; ignored after death.
    /// </summary>
    public virtual void SkillBlood(int _value, bool _wanted = false, bool _enemy = false)
    {
        if (!mDie)
        {
            int tValue = _value;


            string tLabelState = csPlayerSecure.GetInstance().GetString("DamageLabelState");
            if (tLabelState == "Y")
            {
                GameObject tHealingObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel", string.Empty);
                tHealingObj.transform.parent = mMainController.mDamagePanel;
                tHealingObj.transform.localScale = new Vector3(1f, 1f, 1f);
                tHealingObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
                tHealingObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
                tHealingObj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
                tHealingObj.GetComponent<UIFollowTarget>().mOnecFollow = true;
                tHealingObj.GetComponentInChildren<UILabel>().text = "+ " + tValue.ToString();
                
            }


            mCurrHp += tValue;

            if (mCurrHp > mMaxHp)
            {
                mCurrHp = mMaxHp;
            }


            if (mProgressController != null)
            {
                mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
                csPlayerSecure.GetInstance().SetString("CurrentHp_" + mHeroKey, "Hp_" + mCurrHp);

                if (mHeroButton != null)
                {
                    mHeroButton.mInfoHpLabel.text  = mCurrHp.ToString();
                    mHeroButton.mInfoMaxHpLabel.text =  "/"+mMaxHp.ToString();

                    mCurrentHpValue = (float)mCurrHp / (float)mMaxHp;
                    mHeroButton.mInfoHpProgressbar.value = mCurrentHpValue;
                    mHeroButton.mCurrentHpValue = mCurrentHpValue;
                }
            }
        }
    }

    /// <summary>
    /// Adds carried gold only while below the cap; reaching the cap clamps the amount, sets
    /// mMoneyState and spawns a gold button whose listener is this hero, so 45 held with a cap of
    /// 50 plus 10 gives 50 and the other 5 are dropped.
    /// </summary>
    public virtual void AddMoney(int _money)
    {
        if (!mDie)
        {
            if (mMoney < mMaxMoney)
            {
                mMoney += _money;

                if (mMoney >= mMaxMoney)
                {
                    mMoneyState = true;
                    Debug.Log("MoneyButton");
                    mMoney = mMaxMoney;
                    GameObject tMoneyButton = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/MoneyButton", string.Empty);
                    tMoneyButton.transform.parent = mMainController.mChestAnchor;
                    tMoneyButton.transform.localScale = new Vector3(1f, 1f, 1f);
                    mMoneyButtonObj = tMoneyButton;
                    tMoneyButton.GetComponent<csDefaultButtonListener>().mListener = this;
                    tMoneyButton.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
                    tMoneyButton.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
                    tMoneyButton.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
                }

                // With Skill_26 as mSkillKey or mSkillKey_1, the full bag is collected by itself
                // 0.3 seconds later.
                if (mMoney >= mMaxMoney)
                {
                    if (mSkillKey == "Skill_26" || mSkillKey_1 == "Skill_26")
                    {
                        Invoke("GetMoneyListener", 0.3f);
                    }


                }

                // Needs mProgressController; the gold bar updates on every accepted deposit.
                mProgressController.SetGoldProgressBar(mMaxMoney, mMoney);
            }
        }
    }

    /// <summary>
    /// Invoke target for the Skill_26 collection.
    /// </summary>
    private void GetMoneyListener()
    {
        Listener("Money");
    }

    /// <summary>
    /// Empties carried gold and refreshes the gold bar; Listener calls it after every collection
    /// attempt.
    /// </summary>
    public virtual void ResetMoney()
    {
        mMoneyState = false;
        mMoney = 0;
        mProgressController.SetGoldProgressBar(mMaxMoney, mMoney);
    }

    /// <summary>
    /// Ends the skill speed-up after _time seconds.
    /// </summary>
    public void SpeedUpSkillInvoke(int _time)
    {
        Invoke("SpeedUpEnd", (float)_time);
    }

    /// <summary>
    /// Drops the skill speed-up and resets the animator, then waits 3 more seconds before Skill_46
    /// can be fired again.
    /// </summary>
    private void SpeedUpEnd()
    {
        mSkillSpeedUp = false;
        mAnimation.mAnimator.speed = 1f;
        Invoke("SpeedUpReset", 3f);
    }

    private void SpeedUpReset()
    {
        mSkillSpeedUpState = true;
    }

    /// <summary>
    /// Stops attacking and idles until AttackPlay; mIsAttackState false also keeps drag releases
    /// from retargeting.
    /// </summary>
    public void AttackStop()
    {
        mIsAttackState = false;
        mIsAttack = false;
        mAnimation.PlayIdel();
    }

    public virtual void AttackPlay()
    {
        mIsAttackState = true;
        FindTarget();
    }

    /// <summary>
    /// Skill_84 cycle: each call adds SkillPer to the flat attack bonus and, if no end is pending,
    /// schedules HeroAttackupSkillOff after SkillTime; the off step clears the bonus and schedules
    /// this again 10 seconds later, so the cycle repeats while mSkill84AttackUp stays set.
    /// </summary>
    public void HeroAttUpSKill()
    {
        if(mSkill84AttackUp)
        {
            int tValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_84", "SkillPer"));

            mSkill84AttackUpValue += tValue;


            float tTime = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_84", "SkillTime"));

            // Calls during an active bonus stack another SkillPer but keep the first end time.
            if(!IsInvoking("HeroAttackupSkillOff"))
            {
                Invoke("HeroAttackupSkillOff",tTime);
            }
        }
    }

    /// <summary>
    /// Clears the whole flat bonus at once, however many calls stacked it.
    /// </summary>
    public void HeroAttackupSkillOff()
    {
        mSkill84AttackUpValue = 0;

        if (!IsInvoking("HeroAttUpSKill"))
        {
            Invoke("HeroAttUpSKill", 10f);
        }
    }
}
