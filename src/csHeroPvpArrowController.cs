/*
 * Controls one ranged PvP hero on top of csHeroBase: it picks an enemy inside the arena band,
 * walks into range, rolls whether the next attack is a skill, and resolves the hit in
 * AttackTiming. Control runs in a cycle: FindTarget, then HeroAttack, then AttackTiming, then
 * AttackEnd, which comes back through SettingAttack or AttackEndFindTarget on string-named Invoke
 * timers. Renaming those methods breaks the cycle without any compile error. Incoming damage goes
 * through SubHp, which stacks percentage reductions, may reflect part of the damage, starts stuns
 * with a later immunity window and calls HeroDie. The flags mIsAttack, mMoveState,
 * mRandomMoveState, mIsSkill and mSelectEnemy are shared by all of these methods and by the
 * per-frame movement in Update.
 */
using UnityEngine;
using System.Collections.Generic;

public class csHeroPvpArrowController : csHeroBase {

    /*!
	\brief 히어로 스턴 여부
	*/
    public bool mIsStun;

    /*!
	\brief 히어로 스턴 딜레이
	*/
    public bool mStunDelay;

    /*!
	\brief 스턴 상태에서 타겟이 잡힌 여부
	*/
    public bool mStunFindTarget = true;

    // Update is called once per frame
	void Update () {
        // Movement runs only while the match is playing and the hero is alive. Several move modes
        // can be active in the same frame, because the flags are checked independently rather than
        // as else-if branches.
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
                WhirlwindMove();
        }
	}

    /*!
	\brief 상태 이상 설정
	\param[in] 상태 이상
	*/
    public virtual void StunSetting(bool _stun)
    {
        // mStunDelay follows mIsStun, so a new stun also starts the immunity window. SubHp only
        // calls StunSetting while mIsStun and mStunDelay are both false. When the argument is
        // false, the call just writes false into flags that are already false.
        mIsStun = _stun;
        mStunDelay = mIsStun;

        // A stun stops the attack and both movement modes at once. Update and OnTriggerEnter2D
        // therefore do nothing for this hero until RefreshStun runs FindTarget again.
        if (mIsStun)
        {
            mIsAttack = false;
            mMoveState = false;
            mRandomMoveState = false;

            // The stun effect is created only once. A repeated stun reuses the existing object,
            // and RefreshStun destroys it when the stun ends.
            if (mStunObj == null)
            {
                mStunObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_Sturn", string.Empty);

                Vector3 pos = this.transform.position;
                Sprite sprite = mAnimation.mMoveSprite[0];

                // The effect's height comes from the pixel height of the first move sprite. For
                // example, a 150 px sprite gives 150 * 0.01 / 3 = 0.5, and then 0.5 - 0.25 = 0.25
                // world units. The x coordinate stays at the hero's own x.
                float height = sprite.rect.height;
                height = height * 0.01f / 3f;
                height -= 0.25f;

                pos.y = height;
                mStunObj.transform.position = pos;
            }

            // FindTarget runs again after the stun by default. HeroDie sets mDie before it calls
            // RefreshStun, so that later FindTarget call returns without doing anything.
            mStunFindTarget = true;

            // Any pending RefreshStun is cancelled first, so a new stun restarts the full 3 second
            // timer instead of ending early on the old schedule.
            if (IsInvoking("RefreshStun"))
                CancelInvoke("RefreshStun");

            Invoke("RefreshStun", 3f);
        }
    }

    /*!
	\brief 상태 이상 초기화
	*/
    public override void RefreshStun()
    {
        // The stun ends here, but mStunDelay stays true until DealyStun runs 3 seconds later. In
        // total a hero can be stunned at most once per 6 seconds, counting 3 seconds stunned and 3
        // seconds of immunity.
        mIsStun = false;
        // The IsInvoking guard stops repeated RefreshStun calls from stacking several DealyStun
        // timers.
        if (!IsInvoking("DealyStun"))
        {
            Invoke("DealyStun", 3f);
        }
        // mStunObj becomes null once Destroy takes effect, which lets the next StunSetting create
        // a new effect. HeroDie uses the non-null value to tell whether a stun is still showing.
        Destroy(mStunObj);
        if(mStunFindTarget)
            FindTarget();

    }
    /*!
	\brief 상태 이상 딜레이 초기화
	*/
    public void DealyStun()
    {
        // This clears the post-stun immunity, so the next hit that carries a stun flag can stun
        // again.
        mStunDelay = false;
    }

    /// <summary>
    /// A trigger contact can start an attack in two ways. An idle hero with no target takes the
    /// enemy it touches. A moving hero attacks when it reaches its chosen target. A wall contact
    /// cancels all movement and picks a new target.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        // Contacts are ignored while an attack is in progress, so a swing already under way is
        // never replaced by a new target.
        if (mIsPlay && !mIsAttack && !mDie)
        {
            if (other.tag == "enemy")
            {
                // This branch is for a hero standing still. It takes the enemy only when no enemy
                // is selected yet, so an existing choice made by FindTarget is kept.
                if (!mMoveState)
                {
                    if (mSelectEnemy == null)
                    {
                        Vector3 pos = other.gameObject.transform.position;

                        // The enemy must be strictly inside x = -1.71 to 1.71. FindTarget uses the
                        // slightly narrower ±1.7 band, so an enemy at x = 1.705 can be taken here
                        // but not there.
                        if (pos.x > -1.71f && pos.x < 1.71f)
                        {
                            mSelectEnemy = other.gameObject;

                            mMoveState = false;
                            mRandomMoveState = false;

                            // Attack direction comes from the world x of both objects: true faces
                            // right, toward larger x. An enemy at exactly the hero's x counts as
                            // left.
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
                    // This branch is for a moving hero. Only contact with the enemy it is walking
                    // toward counts, and other enemies brushed along the way are ignored.
                    if (mSelectEnemy != null)
                    {
                        Vector3 pos = other.gameObject.transform.position;

                        if (pos.x > -1.71f && pos.x < 1.71f && other.gameObject == mSelectEnemy)
                        {
                            // Distance is measured from the hero's localPosition to
                            // mMoveTargetPos, the point stored when the move began, not to the
                            // enemy's current position. The attack starts only when that distance
                            // is below mRange.
                            float returnDistance = Vector2.Distance(this.transform.localPosition, mMoveTargetPos);

                            if (returnDistance < mRange)
                            {
                                mMoveState = false;
                                mRandomMoveState = false;

                                mIsAttack = true;
                                HeroAttack(mDirection);
                            }
                        }
                    }
                }
            }
            else if (other.tag == "Wall" && !mIsAttack)
            {
                // Both target points are set back to zero along with the move flags. The random
                // move then picks a fresh destination, and a stale point is not reused.
                mMoveState = false;
                mMoveTargetPos = Vector3.zero;

                mRandomMoveState = false;
                mMoveRandomPos = Vector3.zero;

                // FindTarget either attacks an enemy already in range, walks toward one, or starts
                // random movement.
                FindTarget();
            }
        }
    }

    /*!
	\brief 공격 로직
    \param[in] 방항
	*/
    public override void HeroAttack(bool _direction)
    {
        // 왼쪽, 오른쪽
        if (_direction)
        {
            // mDirection and mCurrentDir are kept in step. The stun-free contact path reuses
            // mDirection, and the projectile code reads mCurrentDir.
            mDirection = true;
            mCurrentDir = true;
            this.transform.rotation = Quaternion.Euler(0, 0, 0);
        }
        else
        {
            mDirection = false;
            mCurrentDir = false;
            // Facing left is a 180 degree turn around Y, which mirrors the sprite and its child
            // objects instead of flipping the scale.
            this.transform.rotation = Quaternion.Euler(0, 180, 0);
        }

        // Enemy와 거리 및 ㅎ히어로가 이동 상태인지 체크 이동 상태가 아니고 거리가 멀 경우는 공격을 못하고 그 자리에서 대기
        if (mSelectEnemy != null)
        {
            // A dead selected enemy, like a missing one, falls through to the retarget timer below
            // instead of being attacked.
            if (!mSelectEnemy.GetComponent<csHeroBase>().mDie)
            {
                // The enemy's y is replaced by the hero's own y, so only horizontal distance
                // decides whether the enemy is in range. The same point becomes the move target
                // when the enemy is too far.
                Vector2 enemyPos = (Vector2)mSelectEnemy.transform.position;
                enemyPos.y = this.transform.position.y;

                float distance = Vector2.Distance(enemyPos, this.transform.position);

                // Out of range: the hero walks toward the flattened enemy point and does not
                // swing. OnTriggerEnter2D or FindTarget starts the attack again on arrival.
                if (distance > mRange)
                {
                    mMoveTargetPos = enemyPos;
                    mMoveState = true;
                    mIsAttack = false;
                }
                else
                {
                    // Skill rolls happen only when this setting is not "Y", or when mAbsoluteObj
                    // exists. AttackTiming repeats the same check before using a skill.
                    string result = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");

                    // 보스전에서 사용중 빙결 상태가 아니면
                    if (result != "Y" || mAbsoluteObj != null)
                    {
                        // 스킬
                        // Skill_82 대비하여 퍼센티지 값을 받아와서 스킬 발동 체크
                        float per = UnityEngine.Random.Range(0, 100);
                        // Bonuses are added only when the base chance is non-zero. With mSkillPer
                        // 0 the chance stays 0, and only a pending Skill_82 repeat can start a
                        // skill. For example, base 20 plus 10 plus 5 gives 35 percent.
                        float skillPer = mSkillPer;

                        if (skillPer != 0)
                        {
                            if (mAllSkillPerAdd > 0)
                            {
                                skillPer += mAllSkillPerAdd;
                            }

                            if (mSkillPerAdd > 0)
                            {
                                skillPer += mSkillPerAdd;
                            }
                        }

                        // The total skill chance is capped at 50 percent. For example, base 40
                        // with bonuses of 15 and 10 gives 65, which is lowered to 50.
                        if (skillPer > 50)
                            skillPer = 50;

                        // per is a whole number from 0 to 99, so a chance of 35 matches 35 of the
                        // 100 values. A pending Skill_82 repeat forces this branch whatever the
                        // roll.
                        if (per < skillPer || mSkill82State)
                        {
                            // Skills are blocked while mAngelSkillOff is set or a silence effect
                            // exists. EnemySilence sets that effect for 5 seconds.
                            if (!mAngelSkillOff && mSilenceObj == null)
                            {
                                // Some skill keys need their own condition before they count.
                                // Healing fields are not stacked, the shield and Absolute skills
                                // need their flag, and Skill_71 waits for the shared cooldown.
                                // Every other key always counts.
                                if (mSkillKey == "Skill_4")
                                {
                                    if (mHealingFieldObj == null)
                                        mIsSkill = true;
                                }
                                else if (mSkillKey == "Skill_33")
                                {
                                    if (mTinaShield)
                                        mIsSkill = true;
                                }
                                else if (mSkillKey == "Skill_55")
                                {
                                    if (mAbsolute)
                                        mIsSkill = true;
                                }
                                else if (mSkillKey == "Skill_57")
                                {
                                    if (mHealingFieldObj == null)
                                        mIsSkill = true;
                                }
                                // Skill_71 우르드 힐 발동 체크
                                else if (mSkillKey == "Skill_71")
                                {
                                    // 천계 스킬 쿨이 돌아가고 있지 않을 경우
                                    if (mMainController.mPvpSkillController.mHealResistCoolState == false)
                                        mIsSkill = true;
                                }
                                else
                                {
                                    mIsSkill = true;
                                }

                                // Skill_82 체크 및 초기화
                                if (mIsSkill && mSkill82State == false && mSkill82DoubleSkill ) // 지니&릴리, 천사&악마
                                {
                                    // A first skill use by a hero with mSkill82DoubleSkill rolls
                                    // for a repeat. For example, if the table gives 30, rolls 0 to
                                    // 30 (31 of the 100 values) set mSkill82State, and the next
                                    // HeroAttack then starts a skill without rolling the chance.
                                    int GameInfoSkillPer;

                                    // Skill_82에 대한 스킬 데이터를 받아와서 int 값 변환.
                                    GameInfoSkillPer = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_82", "SkillPer"));

                                    // Random.Range with int arguments excludes the maximum, so
                                    // this roll is 0 to 99.
                                    int skill82SkillProbability = UnityEngine.Random.Range(0,100);

                                    // 만약 Skill_82 확률에 들어간다면
                                    if (skill82SkillProbability <= GameInfoSkillPer)
                                    {
                                        // Skill_82 스킬 랜덤 체크 및 초기화
                                        mSkill82State = true;
                                    }
                                }
                                else// 첫 번째 스킬이 아니라 Skill_82로 인해 두번 발동됬다면
                                    if (mIsSkill && mSkill82State)
                                    {
                                        // This is the forced repeat: the skill fires and the flag
                                        // is cleared, so one success gives exactly one extra
                                        // skill.
                                        mIsSkill = true;
                                        mSkill82State = false;
                                    }

                                // 연속 발사 스킬은 애니메이션을 변경해 준다.
                                if (mSkillKey == "Skill_14" || mSkillKey == "Skill_15")
                                {
                                    // Skill_14 and Skill_15 run the attack animation at 4x speed
                                    // for their repeated shots. AttackEnd sets the speed back to 1
                                    // or 2 when the series ends.
                                    mAnimation.mAnimator.speed = 4f;
                                }
                            }
                        }
                    }

                    // mIsAttack is set whether or not a skill was chosen. AttackTiming then reads
                    // mIsSkill to decide between a skill and a normal attack.
                    mIsAttack = true;
                    mAnimation.PlayAttack();
                }
            }
            else
            {
                // The target is dead: after one attack interval, AttackEndFindTarget clears
                // mIsAttack and picks a new target.
                Invoke("AttackEndFindTarget", mAttackSpeed);
            }
        }
        else
        {
            Invoke("AttackEndFindTarget", mAttackSpeed);
        }
    }

    /*!
    \brief 타격 시점
    */
    public override void AttackTiming()
    {
        // Enemy가 있을 경우에만 공격
        if (mSelectEnemy != null)
        {
            // AttackTiming resolves the current swing: a normal attack unless HeroAttack set
            // mIsSkill. mIsSkill is cleared once the skill is used, so each roll produces at most
            // one skill hit.
            if (!mIsSkill)
            {
                HeroNormalAttack(); 
            }
            else
            {
                // 보스전이고 사용중 빙결 상태가 아닐때
                string result = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
                // With the boss check active and no Absolute object, a pending skill is downgraded
                // to a normal attack.
                if (result != "Y" || mAbsoluteObj != null)
                {
                    #region 스킬 사용
                    // 연사 스킬을 제외한 나머지 스킬은 스킬 마법진 생성
                    if (mCurrentAgainAttack == 0)
                    {
                        // The activation sound and the start effect play only for the first shot
                        // of a series. Later Skill_14/15 repeats have mCurrentAgainAttack above
                        // zero.
                        csBGMManager.PlayEffect("Sound_1_01_skill_activate");

                        GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart", string.Empty);

                        obj.transform.position = this.transform.position;
                    }

                    // 크리티컬에 대한 처리.
                    bool cri = false;
                    // Crit roll: criPer is a float from 0 to 100, and a crit happens when it is
                    // below the total crit chance. Each listed bonus is added to mCri.
                    float criPer = UnityEngine.Random.Range(0f, 100f);
                    int attack = mAttack;
                    float criValue = 0.5f;  // 크리티컬 데미지 배율은 1.5배
                    // cri_Add starts from mCri and the bonuses are added in the lines below. For
                    // example, mCri 30 plus 20 plus 10 plus a Skill_83 value of 40 gives 100.
                    float cri_Add = mCri;



                    if (mAllCriAdd > 0) //닌자 밤의 악조건
                    {
                        cri_Add += mAllCriAdd;
                    }

                    if (mAllCriAddSkill > 0) // 링크 스킬 - 공조
                    {
                        cri_Add += (float)mAllCriAddSkill;
                    }

					if (mSkill83SkillCri) // Skill_83 - 에니아
					{
						int value = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_83", "SkillPer"));
						cri_Add += value;
					}

                    // The crit chance is capped at 90, so at least 10 percent of attacks never
                    // crit. For example, a total of 100 becomes 90.
                    if (cri_Add > 90f)
                        cri_Add = 90f;

                    int add = 0;
                    if (criPer < cri_Add)
                    {
                        if (mAllCriValueAdd > 0) // 카자드 - 오남매 대신 보스에만 적용
                        {
                            criValue += mAllCriValueAdd;
                        }

                        if (mSkill_50_CriAtkAdd > 0) // 드라고닉의 수인 - 성장
                        {
                            criValue += mSkill_50_CriAtkAdd;
                        }

                        cri = true;
                        // The crit bonus is taken from the raw mAttack, not from the buffed value.
                        // For example, mAttack 100 with criValue 0.5 plus an extra 0.2 gives add =
                        // 70.
                        add = (int)(attack * criValue);
                    }

                    // attack is replaced by the buffed value, and the crit bonus is added
                    // afterwards. For example, 151 buffed plus 70 gives 221.
                    attack = AttackDamageSetting(mAttack);
                    attack += add;
                    // plus is a separate bonus that the skill calls receive next to the attack
                    // value. SubHp adds it to the HP loss and shows it on the damage label.
                    int plus = AddDamage();

                    // mIsSkill is cleared before dispatching, so every key uses the skill at most
                    // once per roll, including keys that match none of the branches below.
                    mIsSkill = false;


                    if (mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3")
                    {
                        List<GameObject> hero = mMainController.mPvpController.mHeroObj;

                        int heal = 0;

                        // This finds the ally with the lowest HP fraction. It starts at index 0
                        // and keeps the first one on ties. For example, [50/100, 30/100, 80/200]
                        // gives 0.5, 0.3 and 0.4, so index 1 is healed. The list must not be
                        // empty, because hero[0] is read.
                        for (int i = 1; i < hero.Count; i++)
                        {
                            int maxHp = hero[i].GetComponent<csHeroBase>().mMaxHp;
                            int hp = hero[i].GetComponent<csHeroBase>().mCurrHp;

                            int bestMaxHp = hero[heal].GetComponent<csHeroBase>().mMaxHp;
                            int bestHp = hero[heal].GetComponent<csHeroBase>().mCurrHp;

                            float fPer = (float)(hp) / (float)(maxHp);
                            float bestPer = (float)(bestHp) / (float)(bestMaxHp);

                            if (fPer < bestPer)
                            {
                                heal = i;
                            }
                        }

                        // 스킬이 힐이면 힐로 처리
                        mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, hero[heal], attack, mHealerHealAdd, null, false);
                    }

                    // 스킬 명이 Healing Field면
                    else if (mSkillKey == "Skill_4")
                    {
                        List<GameObject> hero = mMainController.mPvpController.mHeroObj;

                        int heal = 0;

                        for (int i = 1; i < hero.Count; i++)
                        {
                            int maxHp = hero[i].GetComponent<csHeroBase>().mMaxHp;
                            int hp = hero[i].GetComponent<csHeroBase>().mCurrHp;

                            int bestMaxHp = hero[heal].GetComponent<csHeroBase>().mMaxHp;
                            int bestHp = hero[heal].GetComponent<csHeroBase>().mCurrHp;

                            float fPer = (float)(hp) / (float)(maxHp);
                            float bestPer = (float)(bestHp) / (float)(bestMaxHp);

                            if (fPer < bestPer)
                            {
                                heal = i;
                            }
                        }

                        // Unlike Skill_1 to Skill_3, the Skill_4 heal passes this controller as
                        // the caster argument.
                        mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, hero[heal], attack, mHealerHealAdd, this, false);
                    }
                    else if (mSkillKey == "Skill_37")
                    {
                        // Skill_37 passes no target, so the skill controller chooses its own
                        // recipients.
                        mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, null, attack, mHealerHealAdd, null, false);
                    }
                    // 연속 조준 사격
                    else if (mSkillKey == "Skill_14" || mSkillKey == "Skill_15")
                    {
                        mMainController.mPvpSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, attack, this.gameObject, cri, mCurrentDir, plus, 0f, false);
                        mCurrentAgainAttack++;
                    }
                    // 단일 조준 사격
                    else if (mSkillKey == "Skill_16" || mSkillKey == "Skill_17")
                    {
                        mMainController.mPvpSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, attack, this.gameObject, cri, mCurrentDir, plus, 0f, false);
                    }
                    // 다연장 조준 사격
                    else if (mSkillKey == "Skill_18" || mSkillKey == "Skill_19")
                    {
                        // Multi-shot always passes true as the direction, whatever way the hero
                        // faces.
                        mMainController.mPvpSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, attack, this.gameObject, cri, true, plus, 0f, false);
                    }
                    // 메테오
                    else if (mSkillKey == "Skill_20")
                    {
                        // 연출 흔들림
                        mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                        // The camera shake is triggered through the main camera's Animator "shake"
                        // trigger before the skill is cast.
                        mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, attack, this.gameObject, mSelectEnemy, cri, mCurrentDir, plus, 0f, false);
                    }
                    // 익스플로전 게일, 윈드 커터, 폭풍 소환.
                    else if (mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23") 
                    {
                        if (mSkillKey == "Skill_23")
                        {
                            mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, attack, this.gameObject, null, cri, true, plus, mDarkThunderAdd, false);
                        }
                        else
                        {
                            mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, attack, this.gameObject, null, cri, true, plus, 0f, false);
                        }
                    }
                    // 뎁스 필퍼
                    else if (mSkillKey == "Skill_24")
                    {
                        // 연출 흔들림
                        mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                        mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, attack, this.gameObject, mSelectEnemy, cri, true, plus, mMeteorAdd, false);
                    }
                    // 헬 붐
                    else if (mSkillKey == "Skill_32")
                    {
                        // 연출 흔들림
                        mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                        mMainController.mPvpSkillController.ActionSkillHellBoom(mSkillKey, attack, cri, this.gameObject, plus, mHellBoomAdd, false);
                    }
                    //  티나실드
                    else if (mSkillKey == "Skill_33")
                    {
                        // 연출 흔들림
                        mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                        mMainController.mPvpSkillController.ActionShield(mSkillKey, mMainController.mPvpController.mHeroObj, null, false);
                    }
                    // 썬더 스피어
                    else if (mSkillKey == "Skill_52")
                    {
                        mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, attack, this.gameObject, mSelectEnemy, cri, true, plus, 0f, false);
                    }
                    // 힐링 필드
                    else if (mSkillKey == "Skill_57")
                    {
                        List<GameObject> hero = mMainController.mPvpController.mHeroObj;

                        int heal = 0;

                        for (int i = 1; i < hero.Count; i++)
                        {
                            int maxHp = hero[i].GetComponent<csHeroBase>().mMaxHp;
                            int hp = hero[i].GetComponent<csHeroBase>().mCurrHp;

                            int bestMaxHp = hero[heal].GetComponent<csHeroBase>().mMaxHp;
                            int bestHp = hero[heal].GetComponent<csHeroBase>().mCurrHp;

                            float fPer = (float)(hp) / (float)(maxHp);
                            float bestPer = (float)(bestHp) / (float)(bestMaxHp);

                            if (fPer < bestPer)
                            {
                                heal = i;
                            }
                        }

                        // Only Skill_57 checks the bounds and null of the chosen ally before
                        // healing.
                        if(hero.Count > heal)
                            if(hero[heal] != null)
                                mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, hero[heal], attack, mHealerHealAdd, this, false);
                    }
                    // 캔슬 조준 사격
                    else if (mSkillKey == "Skill_49")
                    {
                        mMainController.mPvpSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, attack, this.gameObject, cri, mCurrentDir, plus, 0, false);
                    }
                    // 핑거 오브 딜리트
                    else if (mSkillKey == "Skill_66")
                    {
                        mMainController.mPvpSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, attack, this.gameObject, cri, mCurrentDir, plus, mHellBoomAdd, false);
                    }
                    // 우르드의 혜안
                    else if (mSkillKey == "Skill_71")
                    {
                        mMainController.mPvpSkillController.HealResist(attack, this.gameObject, false);
                    }
                    #endregion
                }
                else
                {
                    // 기본 제자리 공격 - 특수 능력
                    HeroNormalAttack();
                }
            }
        }
        else
        {
            // 보스전이고 사용중 빙결 상태가 아닐때
            string result = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
            // With no selected enemy, this branch still uses a pending skill, as long as the skill
            // is not targeted at a single enemy.
            if (result != "Y" || mAbsoluteObj != null)
            {
                // 스킬
                if (mIsSkill)
                {
                    // Fewer keys are handled here than in the branch above. Skill_16 to Skill_20
                    // and Skill_24 do nothing except clear mIsSkill, no Skill_83 crit bonus is
                    // added, and no activation sound plays.
                    if (mCurrentAgainAttack == 0)
                    {
                        GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart", string.Empty);

                        obj.transform.position = this.transform.position;
                    }
                    
                    // 크리티컬에 대한 처리.
                    bool cri = false;
                    // The crit math is the same as in the branch with a target, but without the
                    // Skill_83 bonus.
                    float criPer = UnityEngine.Random.Range(0f, 100f);
                    int attack = mAttack;
                    float criValue = 0.5f;  // 크리티컬 데미지 배율은 1.5배

                    float cri_Add = mCri;


                    if (mAllCriAdd > 0) // 닌자 밤의 악조건
                        cri_Add += mAllCriAdd;

                    if(mAllCriAddSkill > 0) // 링크 스킬 - 공조
                        cri_Add += (float)mAllCriAddSkill;

                    if (cri_Add > 90f)
                        cri_Add = 90f;

                    int add = 0;

                    if (criPer < cri_Add)
                    {
                        if(mAllCriValueAdd > 0) // 카자드 - 오남매 대신 보스에만 적용
                            criValue += mAllCriValueAdd;

                        if(mSkill_50_CriAtkAdd > 0) // 드라고닉의 수인 - 성장
                            criValue += mSkill_50_CriAtkAdd;

                        cri = true;
                        add = (int)(attack * criValue);
                    }

                    attack = AttackDamageSetting(mAttack);
                    attack += add;

                    int plus = AddDamage();
                    mIsSkill = false;

                    // 힐 스킬 
                    if (mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3")
                    {
                        List<GameObject> hero = mMainController.mPvpController.mHeroObj;

                        int heal = 0;

                        for (int i = 1; i < hero.Count; i++)
                        {
                            int maxHp = hero[i].GetComponent<csHeroBase>().mMaxHp;
                            int hp = hero[i].GetComponent<csHeroBase>().mCurrHp;

                            int bestMaxHp = hero[heal].GetComponent<csHeroBase>().mMaxHp;
                            int bestHp = hero[heal].GetComponent<csHeroBase>().mCurrHp;

                            float fPer = (float)(hp) / (float)(maxHp);
                            float bestPer = (float)(bestHp) / (float)(bestMaxHp);

                            if (fPer < bestPer)
                            {
                                heal = i;
                            }
                        }

                        // 스킬이 힐이면 힐로 처리
                        mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, hero[heal], attack, mHealerHealAdd, null, false);
                    }

                    // 스킬 명이 Healing Field면
                    else if (mSkillKey == "Skill_4")
                    {
                        List<GameObject> hero = mMainController.mPvpController.mHeroObj;

                        int heal = 0;

                        for (int i = 1; i < hero.Count; i++)
                        {
                            int maxHp = hero[i].GetComponent<csHeroBase>().mMaxHp;
                            int hp = hero[i].GetComponent<csHeroBase>().mCurrHp;

                            int bestMaxHp = hero[heal].GetComponent<csHeroBase>().mMaxHp;
                            int bestHp = hero[heal].GetComponent<csHeroBase>().mCurrHp;

                            float fPer = (float)(hp) / (float)(maxHp);
                            float bestPer = (float)(bestHp) / (float)(bestMaxHp);

                            if (fPer < bestPer)
                            {
                                heal = i;
                            }
                        }

                        mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, hero[heal], attack, mHealerHealAdd, this, false);
                    }
                    else if (mSkillKey == "Skill_37")
                    {
                        mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, null, attack, mHealerHealAdd, null, false);
                    }
                    // 연속 조준 사격
                    else if (mSkillKey == "Skill_14" || mSkillKey == "Skill_15")
                    {                        
                        mMainController.mPvpSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, attack, this.gameObject, cri, mCurrentDir, plus, 0f, false);
                        mCurrentAgainAttack++;
                    }
                    // 익스플로전 게일, 윈드 커터, 폭풍 소환.
                    else if (mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23") 
                    {                        
                        if (mSkillKey == "Skill_23")
                        {
                            mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, attack, this.gameObject, null, cri, true, plus, mDarkThunderAdd, false);
                        }
                        else
                        {
                            mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, attack, this.gameObject, null, cri, true, plus, 0, false);
                        }
                    }
                    // 헬 붐
                    else if (mSkillKey == "Skill_32")
                    {
                        // 연출 흔들림
                        mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                        // The no-target Hell Boom passes 0 where the branch with a target passes
                        // mHellBoomAdd.
                        mMainController.mPvpSkillController.ActionSkillHellBoom(mSkillKey, attack, cri, this.gameObject, plus, 0f, false);
                    }
                    //  티나실드
                    else if (mSkillKey == "Skill_33")
                    {                        
                        // 연출 흔들림
                        mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                        mMainController.mPvpSkillController.ActionShield(mSkillKey, mMainController.mPvpController.mHeroObj, null, false);
                    }
                    // 썬더 스피어
                    else if (mSkillKey == "Skill_52")
                    {
                        mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, attack, this.gameObject, mSelectEnemy, cri, true, plus, 0f, false);
                    }
                    // 힐링 필드
                    else if (mSkillKey == "Skill_57")
                    {
                        List<GameObject> hero = mMainController.mPvpController.mHeroObj;

                        int heal = 0;

                        for (int i = 1; i < hero.Count; i++)
                        {
                            int maxHp = hero[i].GetComponent<csHeroBase>().mMaxHp;
                            int hp = hero[i].GetComponent<csHeroBase>().mCurrHp;

                            int bestMaxHp = hero[heal].GetComponent<csHeroBase>().mMaxHp;
                            int bestHp = hero[heal].GetComponent<csHeroBase>().mCurrHp;

                            float fPer = (float)(hp) / (float)(maxHp);
                            float bestPer = (float)(bestHp) / (float)(bestMaxHp);

                            if (fPer < bestPer)
                            {
                                heal = i;
                            }
                        }

                        mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, hero[heal], attack, mHealerHealAdd, this, false);
                    }
                    // 캔슬 조준 사격
                    else if (mSkillKey == "Skill_49")
                    {
                        mMainController.mPvpSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, attack, this.gameObject, cri, mCurrentDir, plus, 0, false);
                    }
                    // 핑거 오브 딜리트
                    else if (mSkillKey == "Skill_66")
                    {
                        mMainController.mPvpSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, attack, this.gameObject, cri, mCurrentDir, plus, mHellBoomAdd, false);
                    }
                    // 우르드의 혜안
                    else if (mSkillKey == "Skill_71")
                    {
                        mMainController.mPvpSkillController.HealResist(attack, this.gameObject, false);
                    }

                }
            }
            else
            {
                // When there is no target and the boss freeze applies, HeroNormalAttack runs. The
                // Hero_69 path then has nothing to hit.
                HeroNormalAttack();
            }
        }
    }

    /*!
	\brief 기본 히어로 공격 - Enemy의 Attack과 다름.
	
	*/
    void HeroNormalAttack()
    {
        // 에니아 - 고대무술의 뜻
        if (mHeroKey == "Hero_69")
        {
            // Hero_69 deals damage immediately instead of firing a projectile. The crit and buff
            // math matches the skill path, and plus comes from AddDamage.
            bool cri = false;
            float criPer = UnityEngine.Random.Range(0f, 100f);
            int attack = mAttack;
            float criValue = 0.5f;  // 크리티컬 데미지 배율은 1.5배

            float cri_Add = mCri;


            if (mAllCriAdd > 0) // 닌자 밤의 악조건
                cri_Add += mAllCriAdd;

            if(mAllCriAddSkill > 0) // 링크 스킬 - 공조
                cri_Add += (float)mAllCriAddSkill;

            if (cri_Add > 90f)
                cri_Add = 90f;

            int add = 0;

            if (criPer < cri_Add)
            {
                if(mAllCriValueAdd > 0) // 카자드 - 오남매 대신 보스에만 적용
                    criValue += mAllCriValueAdd;

                if(mSkill_50_CriAtkAdd > 0) // 드라고닉의 수인 - 성장
                    criValue += mSkill_50_CriAtkAdd;

                cri = true;
                // For example, mAttack 200 with criValue 0.5 adds 100 on a crit, on top of the
                // buffed attack.
                add = (int)(attack * criValue);
            }

            attack = AttackDamageSetting(mAttack);
            attack += add;

            int damagePlus = AddDamage();

            // 사운드
            csBGMManager.PlayEffect("Sound_2_03_attack_magic");

            // Rolls and the sound have already happened when there is no target, so the function
            // returns without dealing damage.
            if (mSelectEnemy == null)
            {
                return;
            }
            csHeroBase heroBase = mSelectEnemy.GetComponent<csHeroBase>();

            if (cri)
            {
                GameObject obj1 = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectCri", string.Empty);
                obj1.transform.position = this.transform.position;
                mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
            }                

            // Splash damage hits every enemy within 0.3 units of the selected one. The selected
            // enemy is at distance 0, so it is hit as well.
            if (mMagicSplashDamage)
            {
                // The enemy list is copied before iterating, so the loop is not affected if SubHp
                // causes a death that changes the original list.
                List<GameObject> objList = new List<GameObject>(mMainController.mPvpController.mEnemyObj);
                for (int i = 0; i < objList.Count; i++)
                {
                    if (objList[i] != null && mSelectEnemy != null)
                    {
                        float dis = Vector2.Distance(mSelectEnemy.transform.position, objList[i].transform.position);
                        if (dis <= 0.3f)
                        {
                            csHeroBase target = objList[i].GetComponent<csHeroBase>();
                            target.SubHp(attack, cri, this.gameObject, true, false, 0f, false, damagePlus, 0f, false, false, false, false);

                        }
                    }
                }
            }
            else
            {
                // Without splash, only the selected enemy takes the hit. The trailing false
                // arguments mean no knockback, stun, reflect, silence or damage-up.
                heroBase.SubHp(attack, cri, this.gameObject, true, false, 0f, false, damagePlus, 0f, false, false, false, false);
            }

            if (mSelectEnemy != null)
            {
                GameObject eff = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectBase", string.Empty);

                eff.transform.position = mSelectEnemy.transform.position;
            }
        }
        // 에미리나 - 헬른의 이름으로 처단할 는 전기
        else if (mHeroKey == "Hero_84")
        {
            bool cri = false;
            float criPer = UnityEngine.Random.Range(0f, 100f);
            int attack = mAttack;
            float criValue = 0.5f;  // 크리티컬 데미지 배율은 1.5배

            float cri_Add = mCri;


            if (mAllCriAdd > 0) // 닌자 밤의 악조건
                cri_Add += mAllCriAdd;

            if(mAllCriAddSkill > 0) // 링크 스킬 - 공조
                cri_Add += (float)mAllCriAddSkill;

            if (cri_Add > 90f)
                cri_Add = 90f;

            int add = 0;

            if (criPer < cri_Add)
            {
                if(mAllCriValueAdd > 0) // 카자드 - 오남매 대신 보스에만 적용
                    criValue += mAllCriValueAdd;

                if(mSkill_50_CriAtkAdd > 0) // 드라고닉의 수인 - 성장
                    criValue += mSkill_50_CriAtkAdd;

                cri = true;
                add = (int)(attack * criValue);
            }

            attack = AttackDamageSetting(mAttack);
            attack += add;

            int damagePlus = AddDamage();

            // 사운드
            csBGMManager.PlayEffect("Sound_2_03_attack_magic");

            if (mSelectEnemy != null)
            {
                GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Hellen_Root", string.Empty);
                obj.transform.position = mSelectEnemy.transform.position;
                // The root effect receives the buffed attack, the extra damage, the crit flag and
                // both objects, and handles the hit itself.
                obj.GetComponent<csRootController>().Setting(attack, damagePlus, cri, this.gameObject, mSelectEnemy);
            }

        }
        else
        {
            // Every other hero fires a projectile chosen by mAttackType. Any other attack type
            // leaves obj null, and the GetComponent calls below need a spawned projectile.
            GameObject obj = null;
            bool arrowPass = false;
            bool silence = false;

            if (mAttackType == "Long")
            {
				if (mHeroKey == "Hero_67")
				{
					obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/Saint_ArrowWantedBase", string.Empty);
				}
				else
				{
					obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/ArrowWantedBase", string.Empty);
				}

                // The pass-through chance is a percentage: rolls from 0 to mArrowPassAdd make the
                // arrow pass through. For example, with 20 about 20 percent of arrows pass.
                if (mArrowPassAdd > 0)
                {
                    float per = UnityEngine.Random.Range(0f, 100f);
                    if (per <= mArrowPassAdd)
                    {
                        arrowPass = true;

                    }
                }
            }
            else if (mAttackType == "Magic")
            {
                if (mHeroKey == "Hero_71")
                { 
                    obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/WantedWaterMagicEffect", string.Empty);
                }
                else if (mHeroKey == "Hero_85")
                {
                    obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/WantedFireMagicEffect", string.Empty); 
                }
                else
                {
                    obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/WantedDefaultMagicEffect", string.Empty);
                }
            }
            else if (mAttackType == "Bullet")
            {
                // Bullets are set to 1.5 speed, and only bullets can carry silence.
                obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/WantedBulletBase", string.Empty);

                // 스피드를 1.5로 설정
                obj.GetComponent<csArrowWantedController>().mSpeed = 1.5f;               
                if (mSilenceState)
                {
                    float cciPer = UnityEngine.Random.Range(0f, 100f);
                    // Once silence has been applied, mSilenceState stays off until
                    // RefreshSilenceState runs mSilenceRefreshTiem seconds later, so silence procs
                    // are spaced at least that far apart.
                    if(mSilence <= cciPer)
                    {
                        silence = true;
                        mSilenceState = false;
                        Invoke("RefreshSilenceState", mSilenceRefreshTiem);
                    }
                }

            }

            // A Skill_79 key in either slot marks the projectile, and a marked hit reaches SubHp
            // with the damage-up flag.
            if (mSkillKey_1 == "Skill_79" || mSkillKey_2 == "Skill_79")
            {
                obj.GetComponent<csArrowWantedController>().mDamageUp = true;
            }



            // The projectile receives the raw mAttack and mCri. The buffs from AttackDamageSetting
            // and AddDamage are not applied on this path.
            obj.GetComponent<csArrowWantedController>().mHeroController = this;
            obj.GetComponent<csArrowWantedController>().mAttack = mAttack;
            obj.GetComponent<csArrowWantedController>().mHeroObj = this.gameObject;
            obj.GetComponent<csArrowWantedController>().mCri = mCri;
            obj.GetComponent<csArrowWantedController>().mCamAnim = mMainCam.gameObject.GetComponent<Animator>();
            obj.GetComponent<csArrowWantedController>().mType = mAttackType;
            obj.GetComponent<csArrowWantedController>().mSilence = silence;

            // The projectile starts 0.15 units in front of the hero at y = 0 and flies toward x =
            // ±1.6 in the facing direction, not toward the enemy's position.
            if (mCurrentDir)
            {
                obj.transform.rotation = Quaternion.Euler(0, 0, 0);
                obj.transform.position = new Vector3(this.transform.position.x + 0.15f, 0, 0);
                obj.GetComponent<csArrowWantedController>().mTargetPos = new Vector3(1.6f, 0, 0);
            }
            else
            {
                obj.transform.rotation = Quaternion.Euler(0, 180, 0);
                obj.transform.position = new Vector3(this.transform.position.x - 0.15f, 0, 0);
                obj.GetComponent<csArrowWantedController>().mTargetPos = new Vector3(-1.6f, 0, 0);
            }
            // The play flag is set last, after all fields on the projectile have been filled.
            obj.GetComponent<csArrowWantedController>().mIsPlay = true;
            obj.GetComponent<csArrowWantedController>().mIsPass = arrowPass;
        }
    }

    /*!
    \brief 공격력 셋팅 - 각종 버프 공격력 추가 등
    */
    int AttackDamageSetting(int _att)
    {
        // Flat and percentage attack bonuses are combined. For example, _att 100 with
        // mSkill84AttackUpValue 20 gives 120, and that becomes the base for every percentage step.
        int result = _att;

        // 에미리나 - 아타칼리 체크
        if (mSkill84AttackUpValue > 0)
        {
            // _att is overwritten so that the later percentages include the flat bonus, while each
            // one still uses the same base and does not compound.
            result = _att + mSkill84AttackUpValue;
            _att = result;
        }

        // 돈놀이
        if (mSkill_51_AtkAdd > 0 && mMoneyState)
        {
            float value = mSkill_51_AtkAdd;

            if (mAngelSkillOff)
                value += mAngelSkillOffValue;

            // Each percentage bonus is rounded up before it is added. For example, 120 * 0.15 = 18
            // and 120 * 0.125 = 15, while 120 * 0.13 = 15.6 becomes 16.
            float add = _att * value;

            add = Mathf.Ceil(add);
            result += (int)(add);
        }

        // Skill_21 미렐라
        if (mAllAttAdd > 0 || mAngelSkillOffValue > 0)
        {
            // This block also runs when only mAngelSkillOffValue is positive. The angel value is
            // then counted only while mAngelSkillOff is set, and otherwise the value is 0 and adds
            // nothing.
            float value = mAllAttAdd;

            if(mAngelSkillOff)
            {
                value += mAngelSkillOffValue;
            }

            float attAdd = _att * value;

            attAdd = Mathf.Ceil(attAdd);
            result += (int)attAdd;
        }

        // 해즈베인 - 끈끈한 우정
        if (mFriendAttAdd > 0)
        {
            float attAdd = _att * mFriendAttAdd;

            attAdd = Mathf.Ceil(attAdd);
            result += (int)attAdd;
        }

        // 에이라미드 - Damage Up
        if (mDamageUpSkill > 0)
        {
            float attAdd = _att * mDamageUpSkill;

            attAdd = Mathf.Ceil(attAdd);
            result += (int)attAdd;
        }

        // 아스탈 체크
        if (mMoneyState && mAllGoldMaxAttAdd > 0)
        {
            float attAdd = _att * mAllGoldMaxAttAdd;

            attAdd = Mathf.Ceil(attAdd);
            result += (int)attAdd;
        }

        // 우르드 힐 체크
        if (mDamageUp > 0)
        {
            float attAdd = _att * mDamageUp;

            attAdd = Mathf.Ceil(attAdd);
            result += (int)attAdd;
        }

        // 단죠 체크
        if (mMaxHp == mCurrHp && mHpMaxAtkAdd > 0)
        {
            float attAdd = _att * mHpMaxAtkAdd;

            attAdd = Mathf.Ceil(attAdd);
            result += (int)attAdd;
        }

        // 에로사 각성
        if(mSkill72AttAdd > 0)
        {
            float attAdd = _att * mSkill72AttAdd;

            attAdd = Mathf.Ceil(attAdd);
            result += (int)attAdd;
        }

        // 펫효과 추가
        string petState = csPlayerSecure.GetInstance().GetString("Pet_2_EquipState");
        if (petState == "Y")
        {
            // The pet bonus multiplies the running total, not the base, and truncates. For
            // example, 132 becomes 132 + 19 = 151.
            result += (int)((float)result * 0.15);
        }

        return result;
    }

    /*!
	\brief 공격 끝 - x초 후 재실행
	*/
    public override void AttackEnd()
    {
        // 연사 공격이 아닐 경우 - 연사 무기 말고 다른 무기들 실행
        if (!mIsAgainAttack)
        {
            // A normal attack ends by scheduling the next swing after mAttackSpeed if the target
            // is alive, and otherwise a retarget after the same interval. IsInvoking keeps the
            // timers from stacking.
            if (mSelectEnemy != null)
            {
                if (!mSelectEnemy.GetComponent<csHeroBase>().mDie)
                {
                    if (!IsInvoking("SettingAttack"))
                        Invoke("SettingAttack", mAttackSpeed);
                }
                else
                {
                    if (!IsInvoking("AttackEndFindTarget"))
                        Invoke("AttackEndFindTarget", mAttackSpeed);
                }
            }
            else
            {
                if (!IsInvoking("AttackEndFindTarget"))
                    Invoke("AttackEndFindTarget", mAttackSpeed);
            }
        }
        else
        {
            // 연사, 속사 무기 실행
            if (mSkillKey == "Skill_14" || mSkillKey == "Skill_15")
            {
                // While mIsAgainAttack is set, Skill_14/15 repeat the attack until mMaxAgainAttack
                // shots have been fired. AttackTiming counts each shot in mCurrentAgainAttack.
                if (mCurrentAgainAttack < mMaxAgainAttack)
                {
                    csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");

                    // mIsSkill is set directly for each repeat, so the repeats skip the chance
                    // roll in HeroAttack.
                    mIsSkill = true;

                    mAnimation.PlayAttack();
                }
                else
                {
                    // 속을 1로 고치고 카운트를 초기화
                    mIsAgainAttack = false;

                    // 속사 무기일 경우
                    if (!mSpeedUpState)
                    {
                        // The animator speed is set back from the series' 4x to 2 for heroes with
                        // mSpeedUpState and to 1 for all others.
                        mAnimation.mAnimator.speed = 1f;
                    }
                    else
                    {
                        // 기본 공격 속도가 빠른 무기일 경우
                        mAnimation.mAnimator.speed = 2f;
                    }

                    // The counter is reset so that the next Skill_14/15 series again shows the
                    // start effect on its first shot.
                    mCurrentAgainAttack = 0;

                    if (mSelectEnemy != null)
                    {
                        if (!mSelectEnemy.GetComponent<csHeroBase>().mDie)
                        {
                            if (!IsInvoking("SettingAttack"))
                                Invoke("SettingAttack", mAttackSpeed);
                        }
                        else
                        {
                            if (!IsInvoking("AttackEndFindTarget"))
                                Invoke("AttackEndFindTarget", mAttackSpeed);
                        }
                    }
                    else
                    {
                        if (!IsInvoking("AttackEndFindTarget"))
                            Invoke("AttackEndFindTarget", mAttackSpeed);
                    }
                }
            }
        }
    }

    /*!
    \brief 공격 끝에 다시 타겟을 잡아줌.
    */
    private void AttackEndFindTarget()
    {
        // mIsAttack is cleared first because FindTarget's attack path checks it, and so does
        // OnTriggerEnter2D.
        mIsAttack = false;

        FindTarget();
    }

    /*!
    \brief 이동후 다시 공격하는 로직
    */
    public override void SettingAttack()
    {
        // After the attack interval, a hero still attacking a live target swings again, re-facing
        // it by world x. Every other case falls back to FindTarget.
        if(mIsAttack)
        {
            if (mSelectEnemy != null)
            {
                if (!mSelectEnemy.GetComponent<csHeroBase>().mDie)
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
            // FindTarget also returns early while mMoveState is set, so a hero that is walking
            // keeps walking.
            FindTarget();
        }
    }

    /*!
	\brief Do Move To Hero Point -> Local 사용
	*/
    public override void MoveToTartget()
    {
        // Movement is left unchanged from csHeroBase.
        base.MoveToTartget();
    }

    /*!
	\brief 원형 중앙으로 모임
	*/
    public override void MoveToRandom()
    {
        base.MoveToRandom();   
    }

    /*!
	\brief 스킬 힐
	\param[in] _heal 회복량
	*/
    public override void SkillHeal(int _heal)
    {
        if (!mDie)
        {
            // Each bonus is computed from the original heal, so the bonuses add up instead of
            // compounding. For example, 100 with 0.2 and 0.1 gives 100 + 20 + 10 = 130.
            float baseHeal = _heal;

            if (mAllHealAdd > 0)
            {
                float value = mAllHealAdd;
                value = baseHeal * value;
                value = Mathf.Ceil(value);
                _heal += (int)value;
            }

            if (mSkill80HealAdd > 0)
            {
                float value = mSkill80HealAdd;
                value = baseHeal * value;
                value = Mathf.Ceil(value);
                _heal += (int)value;
            }

            int heal = _heal;

            string result = csPlayerSecure.GetInstance().GetString("DamageLabelState");
            // A floating heal label is shown only when the damage label setting is "Y"; HP changes
            // either way.
            if (result == "Y")
            {
                GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel", string.Empty);
                obj.transform.parent = mMainController.mDamagePanel;
                obj.transform.localScale = new Vector3(1f, 1f, 1f);

                obj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
                obj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
                obj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
                obj.GetComponent<UIFollowTarget>().mOnecFollow = true;

                obj.GetComponentInChildren<UILabel>().text = "+ " + heal.ToString();
            }

            mCurrHp += heal;

            // HP is clamped to mMaxHp after healing. The label still shows the full heal amount,
            // even if part of it was cut off.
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

    /*!
	\brief 자연 회복
	\param[in] _heal 회복량
	*/
    public override void NaturalHeal(int _heal, bool _wanted = false, bool _enemy = false)
    {
        if (!mDie)
        {
            int add = _heal;
            // add is taken from the original _heal. For example, _heal 10, mRefreshHpAdd 0.5 and
            // mSkill80HealAdd 0.1 give add = 5 and Skill_80 = 1, so 10 + 1 + 5 = 16.
            add = (int)(_heal * mRefreshHpAdd);

            if (mSkill80HealAdd > 0)
            {
                float value = mSkill80HealAdd;
                value = _heal * value;
                value = Mathf.Ceil(value);
                _heal += (int)value;
            }

            _heal += add;

            string result = csPlayerSecure.GetInstance().GetString("DamageLabelState");
            if (result == "Y")
            {
                GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel", string.Empty);
                obj.transform.parent = mMainController.mDamagePanel;
                obj.transform.localScale = new Vector3(1f, 1f, 1f);

                obj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
                obj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
                obj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
                obj.GetComponent<UIFollowTarget>().mOnecFollow = true;

                obj.GetComponentInChildren<UILabel>().text = "+ " + _heal.ToString();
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
        }
    }

    /*
	\brief 적 실명 설정
	*/
    public void EnemySilence()
    {
        // Only one silence effect exists at a time. HeroAttack's check for mSilenceObj blocks
        // skill rolls while it exists, and the HeroSilenceEnd call is scheduled 5 seconds later.
        if (mSilenceObj == null)
        {
            GameObject sObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SilenceEffectBase", string.Empty);
            sObj.transform.parent = mMainController.mAnchor_Center;
            sObj.transform.localScale = new Vector3(1f, 1f, 1f);
            mSilenceObj = sObj;

            sObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
            sObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
            sObj.GetComponent<UIFollowTarget>().target = mSilencePos.transform;

            Invoke("HeroSilenceEnd", 5f);
        }
    }

    /*!
	\brief 대미지 설정
	\brief _damage 대미지
	*/
    public override void SubHp(int _damage, bool _cri = false, GameObject _obj = null, bool _type = false, bool _knockback = false, float _knockvalue = 0.2f, bool _stun = false, int _plus = 0, float _down = 0f, bool _ignore = false, bool _reflect = false, bool _silence = false, bool _damageUp = false)
    {
        // SubHp does nothing once the hero is dead or at zero HP. The order of steps is flash,
        // stun, silence, percentage reductions, Absolute reflect, Skill_79 increase, and then
        // either the shield or HP loss.
        if (!mDie)
        {
            if (mCurrHp > 0)
            {
                // 대미지 업 익스트림 총기
                if (_damageUp)
                {
                    // The damage-up duration is read from the Skill_79 table entry, so that entry
                    // must parse as a float.
                    float time = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_79", "SkillTime"));

                    DamageUpStateOn(time);
                }
                // The hit flash switches to mHitMaterial for 0.1 seconds. mMaterialChange stops
                // overlapping hits from scheduling several restores.
                if (!mMaterialChange)
                {
                    mMaterialChange = true;
                    mRenderer.material = mHitMaterial;
                    Invoke("MaterialChange", 0.1f);
                }

                // A stun is ignored while already stunned, while mAbsoluteObj exists, or during
                // the immunity window after a stun.
                if (mIsStun == false && mAbsoluteObj == null && mStunDelay == false)
                {
                    StunSetting(_stun);
                }

                if (_silence)
                {
                    // 적 실명 설정
                    EnemySilence();
                }

                #region Global Value 계산
                // Skill_73 - 꽁떼 갑옷 - 체크 - 스왑
                if (mSKill73EnemyDamDown > 0)
                {
                    // Each reduction is rounded up and applied to the already reduced damage, so
                    // they compound. The floor of 1 means a hit never drops to 0. For example, 100
                    // with 0.25 and then 0.1 gives 75 and then 67.
                    float add = _damage * mSKill73EnemyDamDown;

                    add = Mathf.Ceil(add);
                    _damage -= (int)add;

                    if (_damage <= 0)
                        _damage = 1;
                }

                // 엠블렘 썬더 미티어 총기 수정본
                if (mEmblemDamageDown > 0)
                {
                    float add = _damage * mEmblemDamageDown;

                    add = Mathf.Ceil(add);
                    _damage -= (int)add;

                    if (_damage <= 0)
                        _damage = 1;
                }


                // 라르사 체크
                if (mAllHitDamageSub > 0)
                {
                    float add = _damage * mAllHitDamageSub;

                    add = Mathf.Ceil(add);
                    _damage -= (int)add;

                    if (_damage <= 0)
                        _damage = 1;
                }

                // 예티 체크
                if (mDamageDown > 0)
                {
                    float value = mDamageDown;

                    float add = _damage * value;

                    add = Mathf.Ceil(add);
                    _damage -= (int)add;

                    if (_damage <= 0)
                        _damage = 1;
                }

                // 타이탄풀 체크
                if (mAllDamageDown > 0)
                {
                    float value = mAllDamageDown;

                    float add = _damage * value;

                    add = Mathf.Ceil(add);
                    _damage -= (int)add;

                    if (_damage <= 0)
                        _damage = 1;
                }

                // 천계 - Angel Shield
                if (mAngelShieldObj != null)
                {
                    float value = mAngelValue;

                    float add = _damage * value;
                    add = Mathf.Ceil(add);
                    _damage -= (int)add;
                    if (_damage <= 0)
                        _damage = 1;
                }
                #endregion

                #region Hero Sub Hp = Global Value

                // 걸어다니는 태풍
                if (mWhirlwindState)
                {
                    // While whirlwind is active, damage is cut by 70 percent, rounded up. For
                    // example, 75 becomes 75 - 53 = 22.
                    float value = 0.7f;

                    float add = _damage * value;

                    add = Mathf.Ceil(add);
                    _damage -= (int)add;

                    if (_damage <= 0)
                        _damage = 1;
                }

                // 오래된 석상
                if (mSkillKey_1 == "Skill_29" || mSkillKey_2 == "Skill_29")
                {
                    float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_29", "SkillPer"));
                    skillValue *= 0.01f;
                    // The table percent is rounded up to the next tenth. For example, 25 becomes
                    // 0.25 and then 0.3, so 100 damage becomes 70.
                    skillValue = Mathf.Ceil(skillValue / 0.1f) * 0.1f;

                    float add = _damage * skillValue;

                    add = Mathf.Ceil(add);
                    _damage -= (int)add;

                    if (_damage <= 0)
                        _damage = 1;
                }
                #endregion
                #region Skill Value 값 계산
                // 실드 있을 경우 리플렉트 옵션이 없으면
                if (mAbsoluteObj != null)
                {
                    // An Absolute shield sends 70 percent of the hit back to the attacker with the
                    // reflect flag set. That flag stops the attacker's own Absolute from sending
                    // it back again. For example, 100 is returned as 70.
                    if (!_reflect)
                    {
                        if (_obj != null)
                        {
                            int damage = _damage;

                            float add = 0.3f;

                            float reflectAdd = damage * add;

                            reflectAdd = Mathf.Ceil(reflectAdd);
                            damage -= (int)reflectAdd;

                            if (damage <= 0)
                                damage = 1;

                            csHeroBase heroBase = _obj.GetComponent<csHeroBase>();

                            heroBase.SubHp(damage, false, this.gameObject, true, false, 0f, false, 0, 0, false, true, false, false);
                        }
                    }

                    // The defender then takes only 30 percent. For example, 100 becomes 100 - 70 =
                    // 30.
                    float value = 0.7f;

                    float add1 = _damage * value;
                    add1 = Mathf.Ceil(add1);
                    _damage -= (int)add1;

                    if (_damage <= 0)
                        _damage = 1;
                }

                // Skill_79 데미지 업 체크
                if (mDamageUpState)
                {
                    // Skill_79 raises the damage by its table percent rounded up to a tenth. For
                    // example, 15 gives 0.2, so 30 becomes 36.
                    float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_79", "SkillPer"));
                    skillValue *= 0.01f;
                    skillValue = Mathf.Ceil(skillValue / 0.1f) * 0.1f;

                    float add = _damage * skillValue;
                    add = Mathf.Ceil(add);
                    _damage += (int)add;
                }
                #endregion
                #region Do Heal
                // 대미지 표시
                if (mShieldObj != null)
                {
                    // A shield takes the damage through ShieldHeal, and HP, the extra damage and
                    // the death check are all skipped here.
                    ShieldHeal(_damage);
                    HpBarSetting();
                }
                else
                {
                    string result = csPlayerSecure.GetInstance().GetString("DamageLabelState");
                    if (result == "Y")
                    {
                        GameObject obj = null;

                        if (_cri)
                            obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/CriDamageLable", string.Empty);
                        else
                            obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/DamageLabel", string.Empty);

                        obj.transform.parent = mMainController.mDamagePanel;
                        obj.transform.localScale = new Vector3(1f, 1f, 1f);

                        obj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
                        obj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
                        obj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
                        obj.GetComponent<UIFollowTarget>().mOnecFollow = true;

                        obj.GetComponentInChildren<UILabel>().text = "[FF0000FF]" + _damage.ToString();
                        if (_plus > 0)
                        {
                            obj.GetComponentInChildren<UILabel>().text = _damage.ToString() + "[FF0000FF] +" + _plus.ToString();
                        }
                        else
                        {
                            obj.GetComponentInChildren<UILabel>().text = _damage.ToString();
                        }
                    }

                    // HP loses the reduced damage plus the unreduced extra damage. For example, 36
                    // plus 2 takes 38 HP.
                    mCurrHp -= (_damage + _plus);

                    // Immortality keeps the hero at 1 HP, so the death check below cannot pass.
                    if (mImmortalityOn && mCurrHp <= 0)
                    {
                        mCurrHp = 1;
                    }

                    if (mProgressController != null)
                    {
                        mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
                    }
                    HpBarSetting();

                    // DIe
                    if (mCurrHp <= 0)
                    {
                        // HeroDie guards with mDie, so a second lethal hit in the same frame does
                        // nothing.
                        HeroDie();
                    }
                }
                #endregion
            }
        }
    }

    /*!
	\brief 히어로 다이
	*/
    public override void HeroDie()
    {
        if (!mDie)
        {
            // mDie is set before the stun cleanup, so RefreshStun's FindTarget and later attack
            // timers see a dead hero and stop.
            mDie = true;

            // 다시 스턴
            if(mStunObj != null)
                RefreshStun();

            // The PvP controller is told about the death before the exit setup and the death
            // animation run.
            mMainController.mPvpController.HeroDie(this.gameObject);

            HeroOutSetting(false);

            mAnimation.mAnimator.SetTrigger("Die");

            // The object is removed 0.5 seconds later, which leaves time for the death animation
            // trigger.
            Invoke("HeroDestroy", 0.5f);
        }
    }

    /*!
    \brief 타겟을 잡아줌.
    */
    public override void FindTarget()
    {
        // Targeting is skipped while whirlwind, moving, dead or not playing. A pending
        // SettingAttack is cancelled so that it cannot start a second swing.
        if (!mWhirlwindState)
        {
            if (mIsPlay && !mDie && !mMoveState)
            {
                if (IsInvoking("SettingAttack"))
                    CancelInvoke("SettingAttack");

                List<GameObject> EnemyObj = mMainController.mPvpController.mEnemyObj;

                List<int> addInetger = new List<int>();
                List<float> addfloat = new List<float>();

                // The candidates are enemies within 5 units whose x is strictly between -1.7 and
                // 1.7. addInetger holds their list indices and addfloat holds their distances, at
                // the same positions.
                if (EnemyObj.Count > 0)
                {
                    // 범위 안의 히어로에 대한 리스트 추가.
                    for (int i = 0; i < EnemyObj.Count; i++)
                    {
                        if (EnemyObj[i] != null)
                        {
                            csHeroBase heroBase = EnemyObj[i].GetComponent<csHeroBase>();

                            float distance = Vector2.Distance(this.transform.position, EnemyObj[i].transform.position);

                            if (distance <= 5f)
                            {

                                if (EnemyObj[i].transform.position.x > -1.7f)
                                {
                                    if (EnemyObj[i].transform.position.x < 1.7f)
                                    {
                                        addInetger.Add(i);
                                        addfloat.Add(distance);
                                    }
                                }
                            }
                        }
                    }
                }

                // 리스트에 히어로가 1명이라도 있다면.
                if (addInetger.Count > 0)
                {
                    int first = 0;
                    // FindEnemy returns a position in the two parallel candidate lists, and that
                    // position is mapped back to the enemy list through addInetger.
                    int returnFirstValue = FindEnemy(addfloat, addInetger, 0);
                    
                    first = addInetger[returnFirstValue];

                    mSelectEnemy = EnemyObj[first];

                    mMoveState = false;
                    mRandomMoveState = false;

                    // The range check uses the full 2D distance here, while HeroAttack flattens y.
                    // An enemy in range here can still cause a move in HeroAttack.
                    float dis = Vector2.Distance(this.transform.position, mSelectEnemy.transform.position);

                    // 타겟이 되는 히어로와의 거리가 가깝다면
                    if (dis <= mRange)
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
                        // Out of range, the hero stores the enemy's current position as the move
                        // target and walks there. OnTriggerEnter2D then starts the attack on
                        // contact.
                        mIsSelectEnemyMove = true;

                        mMoveTargetPos = mSelectEnemy.transform.position;

                        mMoveState = true;

                        mIsAttack = false;
                    }
                }
                // 대상 히어로가 없다면.
                else
                {
                    // With no candidates, random movement starts only if it is not already
                    // running, so an existing random destination is kept.
                    if (!mRandomMoveState)
                    {
                        mMoveRandomPos = Vector3.zero;

                        mRandomMoveState = true;

                        mIsAttack = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Called by Invoke after a silence proc to allow the next one.
    /// </summary>
    public void RefreshSilenceState()
    {
        mSilenceState = true;
    }

    /*!
    \brief 각종 버프로 인한 히어로의 체력 회복을 초당 회복시킨다.
    */
    public override void RefreshHeroHpAdd()
    {
        // The guard stops duplicate timers. While mSkill_68_State is set, the method heals once
        // and schedules itself again for one second later.
        if (!IsInvoking("RefreshHeroHpAdd"))
        {

            if (mSkill_68_State)
            {
                // The heal is a truncated fraction of max HP. For example, 1000 * 0.025 = 25 HP
                // per second.
                int attack = (int)(mMaxHp * mSkill_68_Value);

                string result = csPlayerSecure.GetInstance().GetString("DamageLabelState");
                if (result == "Y")
                {
                    GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel", string.Empty);
                    obj.transform.parent = mMainController.mDamagePanel;
                    obj.transform.localScale = new Vector3(1f, 1f, 1f);

                    obj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
                    obj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
                    obj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
                    obj.GetComponent<UIFollowTarget>().mOnecFollow = true;

                    obj.GetComponentInChildren<UILabel>().text = "+ " + attack.ToString();
                }

                mCurrHp += attack;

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

            if (mSkill_68_State)
                Invoke("RefreshHeroHpAdd", 1f);
        }        
    }

    /*!
    \brief HP 바세팅
    */
    void HpBarSetting()
	{
		// Both bars show HP as a fraction of max. For example, 250/1000 gives 0.25, and zero or
		// negative HP shows as an empty bar.
		float per = (float)(mCurrHp ) / (float)(mMaxHp );

        if ( mCurrHp <= 0 )
        {
            per = 0f;
        }
        if(mTopHpBar != null)
            mTopHpBar.value = per;
        if(mBottomHpBar != null)
            mBottomHpBar.value = per;
	}

    /*!
	\brief 추가 대미지 계산
	*/
    public override int AddDamage()
    {
        // mHeroEtcInfo must hold integer strings at indices 0 to 2. The result is a chance-based
        // extra damage worth a tenth of sPer, truncated.
        int damage = 0;

        string wInfo = mHeroEtcInfo[0];

        string sInfo = mHeroEtcInfo[1];
        // sPer starts at 5 and grows by the table Value plus Value_Add per level above 1. For
        // example, Value 10, Value_Add 2 and level 3 give 5 + 14 = 19.
        int sPer = 5;

        if (sInfo != "0")
        {
            int sInfoInt = int.Parse(sInfo);
            int sxmlPer = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_03", "Value"));
            int sxml = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_03", "Value_Add"));

            sxmlPer += sxml * (sInfoInt - 1);
            sPer += sxmlPer;
        }

        // 엠블렘 공방 1
        int AttInt = int.Parse(mHeroEtcInfo[2]);
        // A level above 0 adds a percentage of sPer, rounded up. For example, attValue 10 gives
        // 0.1, and 19 * 0.1 = 1.9 becomes 2, so sPer = 21.
        if (AttInt > 0)
        {
            int attValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_02", "Value"));
            int attvalueAdd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_02", "Value_Add"));

            if (AttInt > 1)
            {
                attValue += ((AttInt - 1) * attvalueAdd);
            }

            // 엠블렘 공격력
            float plusAttVlau = attValue * 0.01f;
            // The percentage is rounded up to whole hundredths before it multiplies sPer.
            plusAttVlau = Mathf.Ceil(plusAttVlau / 0.01f) * 0.01f;

            float result = sPer;
            result *= plusAttVlau;

            sPer += (int)Mathf.Ceil(result);
        }

        if (wInfo != "0")
        {
            int wInfoInt = int.Parse(wInfo);
            int wxmlPer = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_12", "Value"));
            int wxml = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_12", "Value_Add"));

            // The trigger chance is the table value plus Value_Add per level above 1, plus 5.
            // ranIndex runs from 0 to 99 and the comparison includes the limit, so a limit of 20
            // matches 21 values.
            wxmlPer += ((wInfoInt - 1) * wxml);
            int ranIndex = UnityEngine.Random.Range(0, 100);

            wxmlPer += 5;

            if (ranIndex <= wxmlPer)
            {
                damage = sPer;
            }
        }
        else
        {
            // Without this item, the chance is the six values 0 to 5 out of 100.
            int ranIndex = UnityEngine.Random.Range(0, 100);

            if (ranIndex <= 5)
            {
                damage = sPer;
            }
        }

        if(damage > 0 )
        {
            if(mAttackPlusAdd > 0) // 메채팔라 - 대붐
            {
                // mAttackPlusAdd works as a multiplier on a triggered bonus. For example, 21 * 1.5
                // = 31.5, which becomes 31.
                damage = (int)(damage * mAttackPlusAdd);
            }
        }

        // The final value is a tenth of the bonus, truncated, so bonuses under 10 give 0. For
        // example, 31 gives 3 and the base 5 gives 0.
        damage = (int)((float)damage * 0.1f);

        return damage;
     }
}
