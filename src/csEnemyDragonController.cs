/*
 * Runs a dragon boss that fights a group of heroes. While play is on and mIsState is "Default",
 * Update calls FindTarget, which sets "Attack" and, from a random roll and where the heroes stand,
 * starts a close swipe, a breath or, on a 10 percent roll, the flying skill chosen by mType. Each
 * path is paced by Invoke timers and by public entry points such as Attack_1_Start, Attack_3_Start
 * and Attack_3_Come_End. The shown paths schedule DragonAttackEnd at their end, which restores
 * "Default" so targeting resumes. SubHp turns hits into HP loss, or healing while a shield is up,
 * and refreshes the HP bar and percent label.
 */
using UnityEngine;
using System.Collections.Generic;

public class csEnemyDragonController : csEnemyBase
{
    public csDragonMapController mController;

    /// <summary>
    /// Selects the flying skill in Attack_3_Start: "R", "W", "G" or "B"; any other value starts
    /// none.
    /// </summary>
    public string mType = "";
    public Animator mDragonAnim;
    public UISlider mDragonHpBar;
    public GameObject mBreathObj;
    /// <summary>
    /// mAtk_1 feeds the close swipe in AttackTiming, mAtk_2 the breath ticks and thunder hits,
    /// mAtk_3 the meteor, G and B skill objects.
    /// </summary>
    public int mAtk_1;
    public int mAtk_2;
    public int mAtk_3;

    string mAnimationState = "Default";
    string mAgoAttackType = "";
    string mCurrentAttackType = "";

    /// <summary>
    /// Delays in seconds between an action and its sound, so each sound can be lined up with its
    /// animation.
    /// </summary>
    [SerializeField]
    float mEffectAtkTime = 0.9f;
    [SerializeField]
    float mEffectBrtTime = 0.3f;
    [SerializeField]
    float mEffectIdleTime;
    [SerializeField]
    float mEffectFlyTime;
    [SerializeField]
    float mEffectComeTime;
    [SerializeField]
    float mEffectMeteorTime;
    [SerializeField]
    float mEffectIceTime;
    [SerializeField]
    float mEffectThunderTime;

    /// <summary>
    /// "Default" lets Update call FindTarget every frame; "Attack" blocks it until DragonAttackEnd
    /// restores "Default".
    /// </summary>
    string mIsState = "Default";
    /// <summary>
    /// Safe slot for the R and G skills: the marker at this index, always 0 to 3, stays dark and
    /// gets no strike.
    /// </summary>
    int mTargetSubIndex = 0;
    int mTargetSubIndex_1 = 0;

    /// <summary>
    /// Counts ice strikes in the current B cast; reset to 0 when the cast finishes.
    /// </summary>
    int mDragon_B_SkillCount = 0;
    int mDragon_B_SkillIndex = 0;
    public Vector3 mSkill_B_TargetPos = Vector3.zero;
    /// <summary>
    /// Warning panel for the pending B strike; one field is enough because each panel is destroyed
    /// 1 s after it appears and the next appears 1.7 s after the previous.
    /// </summary>
    GameObject mDragon_B_SkillWaning;

    /// <summary>
    /// Marker index (0 to 5) the W thunder strikes, and the number of strikes made in this cast;
    /// the count is reset in Attack_3_Come.
    /// </summary>
    public int mSkill_W_SelectIndex = 0;
    public int mSkill_W_Count = 0;

    /// <summary>
    /// G skill objects from the latest cast, kept so Attack_3_Come_End can call SkillEndSetting on
    /// each.
    /// </summary>
    List<csDragon_G_SkillController> mSkill_G_Controller = new List<csDragon_G_SkillController>();

    public UILabel mHpPerLabel;

    void Update()
    {
        if (mIsPlay)
        {
            if (mIsState == "Default")
            {
                FindTarget();
            }
        }
    }

    public override void FindTarget()
    {
        // With no heroes in mController.mHeroList no attack starts and the state stays "Default",
        // so Update keeps calling this every frame.
        if (mController.mHeroList.Count > 0)
        {
            List<GameObject> tempTargetList = mController.mHeroList;
            bool tempLeftAttack = false;
            bool tempRightAttack = false;
            for (int i = 0; i < tempTargetList.Count; i++)
            {
                Vector2 tempPosition = tempTargetList[i].transform.position;
                float result = Vector2.Distance(transform.position, tempPosition);
                float tempHeroPosX = tempTargetList[i].transform.position.x;
                // Each hero within 1 unit sets tempLeftAttack and any farther hero
                // tempRightAttack, so with at least one hero a flag is set and one of the branches
                // below always fires.
                if (result <= 1f)
                {
                    tempLeftAttack = true;
                    mIsState = "Attack";
                }
                else
                {
                    tempRightAttack = true;
                    mIsState = "Attack";
                }
            }

            // Occupied side lists force the opposite flags: any mLeftCharacter entry enables the
            // long attack, any mRightCharacter entry the short one.
            if (mDragonMapController.mLeftCharacter.Count > 0)
            {
                tempRightAttack = true;
            }

            if (mDragonMapController.mRightCharacter.Count > 0)
            {
                tempLeftAttack = true;
            }

            // Roll 0 to 99: 90 and above (10 percent) always starts the flying skill and stops
            // hero attacks; with both flags set, below 50 gives the short attack and 50 to 89 the
            // long one, so roll 60 gives "Long" and the Attack_1 trigger.
            int tempValue = Random.Range(0, 100);
            if (tempValue >= 90)
            {
                mCurrentAttackType = "All";
                mAgoAttackType = "All";
                mDragonAnim.SetTrigger("Attack_3");
                Invoke("EffectFly", mEffectFlyTime);
                HeroAttackStop();
            }
            else if (tempLeftAttack && tempRightAttack)
            {
                if (tempValue < 50)
                {
                    mCurrentAttackType = "Short";
                    mAgoAttackType = "Short";
                    mDragonAnim.SetTrigger("Attack_2");
                    Invoke("EffectAtk", mEffectAtkTime);
                }
                else
                {
                    mCurrentAttackType = "Long";
                    mAgoAttackType = "Long";
                    mDragonAnim.SetTrigger("Attack_1");
                    Invoke("EffectBrt", mEffectBrtTime);
                }
            }
            else if (tempLeftAttack)
            {
                mCurrentAttackType = "Short";
                mAgoAttackType = "Short";
                mDragonAnim.SetTrigger("Attack_2");
                Invoke("EffectAtk", mEffectAtkTime);
            }
            else if (tempRightAttack)
            {
                mCurrentAttackType = "Long";
                mAgoAttackType = "Long";
                mDragonAnim.SetTrigger("Attack_1");
                Invoke("EffectBrt", mEffectBrtTime);
            }
        }
        else
        {
            if (mAnimationState != "Default")
            {
                mDragonAnim.SetTrigger("Default");
                mAnimationState = "Default";
            }
        }
    }

    /// <summary>
    /// Parameterless sound helpers so Invoke can call them by name after the serialized delays.
    /// </summary>
    void EffectFly()
    {
        csBGMManager.PlayEffect("Snd_Fly");
    }

    void EffectAtk()
    {
        csBGMManager.PlayEffect("Snd_Atk");
    }

    void EffectBrt()
    {
        csBGMManager.PlayEffect("Snd_Brt");
    }

    void EffectIdle()
    {
        csBGMManager.PlayEffect("Snd_Ide");
    }

    void EffectCome()
    {
        csBGMManager.PlayEffect("Snd_Lnd");
    }

    void EffectMeteor()
    {
        csBGMManager.PlayEffect("Sound_1_13_skill_meteo");
    }

    void EffectIce()
    {
        csBGMManager.PlayEffect("Snd_Fall");
    }

    void EffectThunder()
    {
        csBGMManager.PlayEffect("Sound_1_12_skill_thunder");
    }

    #region #. Attack_1

    /// <summary>
    /// Turns on the breath object and starts a damage tick every 0.3 s that keeps going until
    /// Attack_1_End clears mIsAttack.
    /// </summary>
    public void Attack_1_Start()
    {
        Debug.Log("Dragon Breath Start");
        mIsAttack = true;
        mBreathObj.SetActive(true);
        Invoke("BreathDamage", 0.3f);
    }

    void BreathDamage()
    {
        if (mIsAttack)
        {
            // Each tick hits every non-null hero in mLeftCharacter with mAtk_2 and _type false,
            // then reschedules itself; a breath ended after 1.5 s gets up to five ticks, at 0.3,
            // 0.6, 0.9, 1.2 and 1.5 s.
            List<csHeroBase> tempList = mController.mLeftCharacter;            
            for (int i = 0; i < tempList.Count; i++)
            {
                
                if (tempList[i] != null)
                {
                    tempList[i].SubHp(mAtk_2, false, gameObject, false, false, 0.2f, false, 0, 0, false, false, false, false);
                }
            }
            
            Invoke("BreathDamage", 0.3f);
        }
    }

    public void Attack_1_End()
    {
        Debug.Log("Dragon Breath End");
        // Clearing mIsAttack and cancelling the pending tick both stop the breath, so no tick
        // follows the end; the dragon returns to "Default" three seconds later.
        mBreathObj.SetActive(false);
        mIsAttack = false;
        if (IsInvoking("BreathDamage"))
        {
            CancelInvoke("BreathDamage");
        }
        Invoke("DragonAttackEnd", 3);
        Invoke("EffectIdle", mEffectIdleTime);
    }

    #endregion

    #region #. Default_1

    public override void AttackTiming()
    {
        // Hits every non-null hero in mRightCharacter with mAtk_1, with _type and knockback set;
        // the dragon returns to "Default" 1.5 s later.
        List<csHeroBase> tempList = mController.mRightCharacter;
        for (int i = 0; i < tempList.Count; i++)
        {
            if (tempList[i] != null)
            {
                tempList[i].SubHp(mAtk_1, false, gameObject, true, true, 0.2f, false, 0, 0, false, false, false, false);
            }
        }
        Invoke("DragonAttackEnd", 1.5f);
    }

    public void HeroAttackStop()
    {
        // Stops every hero's attack and marks the map as in a dragon skill; Attack_3_Come_End
        // clears the flag and lets heroes attack again.
        List<GameObject> tempHero = mDragonMapController.mHeroList;
        for (int i = 0; i < tempHero.Count; i++)
        {
            if (tempHero[i] != null)
            {
                tempHero[i].GetComponent<csHeroBase>().AttackStop();
            }
        }
        mDragonMapController.mIsDragonSkillState = true;
    }

    #endregion

    #region #. Skill_3

    public void Attack_3_Start()
    {
        if (mType == "R")
        {
            // Two distinct indices 0 to 3 are drawn; on a clash the second steps up by one and
            // wraps from 3 to 0, so two 3s give 3 and 0. Markers 0 to 5 are lit except the safe
            // slot, and the meteors fall 4 s later.
            mTargetSubIndex = Random.Range(0, 4);
            mTargetSubIndex_1 = Random.Range(0, 4);
            if (mTargetSubIndex_1 == mTargetSubIndex)
            {
                if (mTargetSubIndex_1 < 3)
                {
                    mTargetSubIndex_1++;
                }
                else
                {
                    mTargetSubIndex_1 = 0;
                }
            }
            for (int i = 0; i < 6; i++)
            {
                if (i != mTargetSubIndex)
                {
                    mDragonMapController.mTargetObj[i].SetActive(true);
                }
            }
            Invoke("Attack_3_EffectStart", 4f);
        }
        else if (mType == "W")
        {
            // W lights one random marker of six and strikes it 0.7 s later.
            mSkill_W_SelectIndex = Random.Range(0, 6);
            mDragonMapController.mTargetObj[mSkill_W_SelectIndex].SetActive(true);
            Invoke("DragonWSkill", 0.7f);
        }
        else if (mType == "G")
        {
            // Same safe-slot draw and markers as the R branch; the G strikes follow 3.5 s later.
            mTargetSubIndex = Random.Range(0, 4);
            mTargetSubIndex_1 = Random.Range(0, 4);
            if (mTargetSubIndex_1 == mTargetSubIndex)
            {
                if (mTargetSubIndex_1 < 3)
                {
                    mTargetSubIndex_1++;
                }
                else
                {
                    mTargetSubIndex_1 = 0;
                }
            }
            for (int i = 0; i < 6; i++)
            {
                if (i != mTargetSubIndex)
                {
                    mDragonMapController.mTargetObj[i].SetActive(true);
                }
            }
            Invoke("Skill_G_Start", 3.5f);
        }
        else if (mType == "B")
        {
            DragonBSkill();
        }
    }

    #region #. Dragon_B

    void DragonBSkill()
    {
        if (mDragonMapController.mHeroList.Count > 0)
        {
            // Picks a random hero slot each call; a filled slot gets a warning at the hero's
            // current position, and the strike 1 s later goes to that stored position, so a hero
            // that has moved away is missed.
            mDragon_B_SkillIndex = Random.Range(0, mDragonMapController.mHeroList.Count);

            if (mDragonMapController.mHeroList[mDragon_B_SkillIndex] != null)
            {
                mDragon_B_SkillWaning = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/DragonWarningPanel");
                mDragon_B_SkillWaning.transform.parent = mMainController.mAnchor_Center;
                mDragon_B_SkillWaning.transform.localScale = new Vector3(1, 1, 1);
                mDragon_B_SkillWaning.transform.position = mDragonMapController.mHeroList[mDragon_B_SkillIndex].transform.position;
                mSkill_B_TargetPos = mDragonMapController.mHeroList[mDragon_B_SkillIndex].transform.position;

                Invoke("DragonBSkillStart", 1f);

                // Five strikes in all, 1.7 s apart: warnings at 0, 1.7, 3.4, 5.1 and 6.8 s, each
                // strike 1 s after its warning, and the landing at 8.8 s.
                mDragon_B_SkillCount++;
                if (mDragon_B_SkillCount < 5)
                {
                    Invoke("DragonBSkill", 1.7f);
                }
                else
                {
                    mDragon_B_SkillCount = 0;
                    Invoke("Attack_3_Come", 2f);
                }
            }
            else
            {
                // An empty slot is re-rolled at once while any hero remains; if none remain, or
                // the list is empty, the cast ends early and the dragon lands 2 s later, with the
                // count reset for the next cast.
                if (mDragonMapController.mHeroList.Exists(h => h != null))
                {
                    DragonBSkill();
                }
                else
                {
                    mDragon_B_SkillCount = 0;
                    Invoke("Attack_3_Come", 2f);
                }
            }
        }
        else
        {
            mDragon_B_SkillCount = 0;
            Invoke("Attack_3_Come", 2f);
        }
    }

    void DragonBSkillStart()
    {
        // Removes the warning before the strike spawns; the strike base always starts at (1.2,
        // 1.2, 0) and gets mAtk_3 and the stored target position.
        if (mDragon_B_SkillWaning != null)
        {
            Destroy(mDragon_B_SkillWaning);
        }

        Invoke("EffectIce", mEffectIceTime);

        GameObject tempObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("Skill/Dragon_B_Skill_Base");
        tempObj.transform.position = new Vector3(1.2f, 1.2f, 0);
        tempObj.GetComponent<csDragonBSkill>().SkillSetting(mAtk_3, mSkill_B_TargetPos);
    }

    #endregion

    #region #. Dragon_W

    void DragonWSkill()
    {
        // Each strike counts toward the seven-strike cap, spawns the thunder at the marker's x
        // with y 0, hands it this controller and hides the marker.
        mSkill_W_Count++;
        Invoke("EffectThunder", mEffectThunderTime);
        GameObject tempObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_DragonThunder");
        tempObj.transform.position = new Vector3(mDragonMapController.mTargetObj[mSkill_W_SelectIndex].transform.position.x, 0, 0);
        tempObj.GetComponent<csDragonWSkill>().mDragonController = this;
        mDragonMapController.mTargetObj[mSkill_W_SelectIndex].SetActive(false);
    }

    public void DragonWSkillEnd(List<GameObject> _hero)
    {
        // Every listed hero still alive takes mAtk_2 with the stun flag and zero knockback; when
        // nobody was hit a new marker is drawn, otherwise the same marker is struck again.
        if (_hero.Count > 0)
        {
            for (int i = 0; i < _hero.Count; i++)
            {
                if (i < _hero.Count)
                {
                    if (_hero[i] != null)
                    {
                        csHeroBase tempHero = _hero[i].GetComponent<csHeroBase>();
                        if (!tempHero.mDie)
                        {
                            tempHero.SubHp(mAtk_2, false, gameObject, false, false, 0f, true, 0, 0, false, false, false, false);
                        }
                    }
                }                
            }
        }
        else
        {
            mSkill_W_SelectIndex = Random.Range(0, 6);
        }
        // Strikes repeat until seven are made: ReWarning relights the marker 0.7 s later and the
        // strike follows 0.7 s after that; after the seventh the dragon lands 2 s later.
        if (mSkill_W_Count < 7)
        {
            Invoke("ReWarning", 0.7f);                                 
        }
        else
        {            
            Invoke("Attack_3_Come", 2f); 
        }
    }

    public void ReWarning()
    {
        mDragonMapController.mTargetObj[mSkill_W_SelectIndex].SetActive(true);
        Invoke("DragonWSkill", 0.7f);
    }

    #endregion

    void Attack_3_EffectStart()
    {
        // Each of the five unsafe slots gets a meteor and its own sound; with a camera
        // orthographicSize above 1.3 the marker's x is replaced by fixed columns from -1.4 to 1.4.
        // Meteors spawn at y 1 and aim at y 0.
        for (int i = 0; i < 6; i++)
        {
            if (i != mTargetSubIndex)
            {
                Invoke("EffectMeteor", mEffectMeteorTime);
                GameObject tempObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Dragon");
                Vector3 tempPos = mDragonMapController.mTargetObj[i].transform.position;
                if (mMainCam.orthographicSize > 1.3f)
                {
                    if (i == 0)
                    {
                        tempPos.x = -1.4f;
                    }
                    else if (i == 1)
                    {
                        tempPos.x = -0.8f;
                    }
                    else if (i == 2)
                    {
                        tempPos.x = -0.3f;
                    }
                    else if (i == 3)
                    {
                        tempPos.x = 0.3f;
                    }
                    else if (i == 4)
                    {
                        tempPos.x = 0.8f;
                    }
                    else if (i == 5)
                    {
                        tempPos.x = 1.4f;
                    }
                }
                tempObj.transform.position = new Vector3(tempPos.x, 1, 0);
                tempPos.y = 0;
                tempObj.GetComponent<csDragonMeteorController>().ShowMeteor(gameObject, tempPos, mAtk_3);
            }
        }
        // All six markers are hidden afterwards, including the safe one that was never lit.
        for (int i = 0; i < 6; i++)
        {
            mDragonMapController.mTargetObj[i].SetActive(false);
        }
        Invoke("Attack_3_Come", 2f);
    }

    public void Attack_3_Come()
    {
        // Resetting the W count here lets the next W cast start again from zero.
        mSkill_W_Count = 0;
        mDragonAnim.SetTrigger("Attack_3_End");
        Invoke("EffectCome", mEffectComeTime);        
    }

    public void Attack_3_Come_End()
    {
        if (mType == "R")
        {
            mDragonMapController.mIsDragonSkillState = false;
        }
        else if (mType == "G")
        {
            // G casts give each tracked object a 3 s end setting before the heroes resume.
            for (int i = 0; i < mSkill_G_Controller.Count; i++)
            {
                mSkill_G_Controller[i].SkillEndSetting(3f);
            }
        }
        mDragonMapController.mIsDragonSkillState = false;
        // Every hero has its dragon skill flag cleared and resumes attacking unless it carries a
        // stun object; the dragon returns to "Default" 3 s later.
        List<GameObject> tempObj = mDragonMapController.mHeroList;
        for (int i = 0; i < tempObj.Count; i++)
        {
            tempObj[i].GetComponent<csHeroBase>().mIsDragonSkillState = false;
            if (tempObj[i].GetComponent<csHeroBase>().mStunObj == null)
            {
                tempObj[i].GetComponent<csHeroBase>().AttackPlay();
            }            
        }
        Invoke("DragonAttackEnd", 3);
    }

    #region #. Dragon_G

    void Skill_G_Start()
    {
        // Clearing the list first keeps only this cast's objects for Attack_3_Come_End; the layout
        // matches the meteors, each object also gets the map controller, and the landing follows 1
        // s later.
        mSkill_G_Controller.Clear();
        for (int i = 0; i < 6; i++)
        {
            if (i != mTargetSubIndex)
            {
                Invoke("EffectMeteor", mEffectMeteorTime);
                GameObject tempObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Dragon_G_Skill_Base");
                Vector3 tempPos = mDragonMapController.mTargetObj[i].transform.position;
                if (mMainCam.orthographicSize > 1.3f)
                {
                    if (i == 0)
                    {
                        tempPos.x = -1.4f;
                    }
                    else if (i == 1)
                    {
                        tempPos.x = -0.8f;
                    }
                    else if (i == 2)
                    {
                        tempPos.x = -0.3f;
                    }
                    else if (i == 3)
                    {
                        tempPos.x = 0.3f;
                    }
                    else if (i == 4)
                    {
                        tempPos.x = 0.8f;
                    }
                    else if (i == 5)
                    {
                        tempPos.x = 1.4f;
                    }
                }
                tempObj.transform.position = new Vector3(tempPos.x, 1, 0);
                tempPos.y = 0;
                tempObj.GetComponent<csDragon_G_SkillController>().Setting(tempPos, mAtk_3);
                tempObj.GetComponent<csDragon_G_SkillController>().mDragonController = mDragonMapController;
                mSkill_G_Controller.Add(tempObj.GetComponent<csDragon_G_SkillController>());
            }
        }
        for (int i = 0; i < 6; i++)
        {
            mDragonMapController.mTargetObj[i].SetActive(false);
        }
        Invoke("Attack_3_Come", 1f);
    }

    #endregion

    #endregion

    void DragonAttackEnd()
    {
        // Restoring "Default" lets Update call FindTarget again on the next frame.
        mIsState = "Default";
    }

    void DamageUpStateOn(float _time)
    {
        // Restarting the off timer makes the latest call set the end: a call with 5 s followed 1 s
        // later by one with 3 s ends the buff at 4 s.
        mDamageUpState = true;
        if (IsInvoking("DamageupStateOff"))
        {
            CancelInvoke("DamageupStateOff");
        }
        Invoke("DamageupStateOff", _time);
    }

    void DamageupStateOff()
    {
        mDamageUpState = false;
    }

    public override void SubHp(int _damage, bool _cri = false, GameObject _obj = null, bool _type = false, bool _knockback = false, float _knockvalue = 0.2f, bool _stun = false, int _plus = 0, float _down = 0, bool _ignore = false, bool _reflect = false, bool _silence = false, bool _damageUp = false)
    {
        // A dead dragon ignores every hit.
        if (!mDieState)
        {
            // The stun flag is passed on only when the dragon is not already stunned, has no
            // shield and is not in stun delay.
            if (!mIsStun)
            {
                if (mShieldObj == null)
                {
                    if (!mStunDelay)
                    {
                        StunSetting(_stun);
                    }
                }
            }
            if (_silence)
            {
                EnemySilence();
            }
            // Unless _ignore is set, damage is cut by mDamageDown when _type is set and by
            // mMagicDamageDown otherwise, each lowered by _down and floored at 0, with the cut
            // rounded up; 100 damage with mDamageDown 0.3 and _down 0.1 loses 20 and leaves 80. A
            // zero reduction value cuts nothing.
            if (!_ignore)
            {
                float tempFloat = _damage;
                if (_type)
                {
                    if (mDamageDown != 0)
                    {
                        float tempDamageDown = mDamageDown;
                        if (_down > 0)
                        {
                            tempDamageDown -= _down;
                        }
                        if (tempDamageDown < 0)
                        {
                            tempDamageDown = 0;
                        }
                        tempFloat = tempFloat * tempDamageDown;
                        tempFloat = Mathf.Ceil(tempFloat);
                    }
                    else
                    {
                        tempFloat = 0;
                    }
                }
                else
                {
                    if (mMagicDamageDown != 0)
                    {
                        float tempDamageDown = mMagicDamageDown;
                        if (_down > 0)
                        {
                            tempDamageDown -= _down;
                        }
                        if (tempDamageDown < 0)
                        {
                            tempDamageDown = 0;
                        }
                        tempFloat = tempFloat * tempDamageDown;
                        tempFloat = Mathf.Ceil(tempFloat);
                    }
                    else
                    {
                        tempFloat = 0;
                    }
                }
                _damage -= (int)tempFloat;
            }
            // The damage-up buff adds the Skill_79 SkillPer percent rounded up to the next tenth:
            // 25 becomes 0.3, so 80 damage gains 24 and becomes 104.
            if (mDamageUpState)
            {
                float tempPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_79", "SkillPer"));
                tempPer *= 0.01f;
                tempPer = Mathf.Ceil(tempPer / 0.1f) * 0.1f;
                float tempFloat = _damage * tempPer;
                tempFloat = Mathf.Ceil(tempFloat);
                _damage += (int)tempFloat;
            }
            // Negative results clamp to zero.
            if (_damage < 0)
            {
                _damage = 0;
            }

            // Labels appear only while the dragon's x lies strictly between -1.65 and 1.65 and
            // DamageLabelState is "Y"; a shield swaps in the heal label, and _plus is appended in
            // red.
            if (transform.position.x > -1.65f)
            {
                if (transform.position.x < 1.65f)
                {
                    string tempString = csPlayerSecure.GetInstance().GetString("DamageLabelState");
                    if (tempString == "Y")
                    {
                        GameObject tempDamageLabel = null;
                        if (mShieldObj == null)
                        {
                            if (_cri)
                            {
                                tempDamageLabel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/CriDamageLable");
                            }
                            else
                            {
                                tempDamageLabel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/DamageLabel");
                            }
                        }
                        else
                        {
                            tempDamageLabel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel");
                        }
                        tempDamageLabel.transform.parent = mMainController.mDamagePanel;
                        tempDamageLabel.transform.localScale = new Vector3(1, 1, 1);
                        tempDamageLabel.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
                        tempDamageLabel.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
                        tempDamageLabel.GetComponent<UIFollowTarget>().target = mDamagePos.transform;
                        tempDamageLabel.GetComponent<UIFollowTarget>().mOnecFollow = true;
                        if (_plus > 0)
                        {
                            tempDamageLabel.GetComponentInChildren<UILabel>().text = _damage + "[FF0000FF] +" + _plus;
                        }
                        else
                        {
                            tempDamageLabel.GetComponentInChildren<UILabel>().text = _damage.ToString();
                        }
                    }
                }                
            }
            // While the shield is up the same amount heals instead; HP is capped at mMaxHp but can
            // drop below zero until the death check.
            if (mShieldObj == null)
            {
                mCurrHp -= (_damage + _plus);
            }
            else
            {
                mCurrHp += (_damage + _plus);
            }
            if (mCurrHp > mMaxHp)
            {
                mCurrHp = mMaxHp;
            }
            mDragonHpBar.value = (float)mCurrHp / (float)mMaxHp;
            // The percent label truncates: 333 of 1000 HP shows 33%.
            int tempInt = (int)(mDragonHpBar.value * 100);
            mHpPerLabel.text = tempInt + "%";
            if (mCurrHp <= 0)
            {
                // A boss death clears the Boss_Skill_7 flag, ends the silence and cancels any
                // pending silence end or boss skill, so none of them run after death.
                if (mIsBoss)
                {
                    csPlayerSecure.GetInstance().SetString("Boss_Skill_7", "N");
                    mMainController.mEnemyCreateController.BossSkillSilenceEnd();
                    if (IsInvoking("BossSkil_7_End"))
                    {
                        CancelInvoke("BossSkil_7_End");
                    }
                    if (IsInvoking("BossSkill"))
                    {
                        CancelInvoke("BossSkill");
                    }
                }
                mCurrHp = 0;
                EnemyDie(false);
            }
        }
    }
}
