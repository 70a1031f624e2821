/*
 * Turns a skill id string into its effect on the battlefield, with the hero party on one side and
 * a single "wanted" boss on the other. Each action method picks its branch by the skill id, plays
 * a sound, spawns a prefab through the object manager, and reads a percentage from the skill XML
 * to build a damage or heal value. It then hands that value to a csHeroBase or to an effect
 * controller that carries it out. The flags _wanted and _wantedEnemy choose which side is hit, and
 * the boss side usually skips the mSkillAdd bonus. Timed buffs and shields run as Invoke chains:
 * one method clears the effect and schedules a second method that re-arms the flag a few seconds
 * later.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Every timed step in this class is scheduled with Invoke and a method name given as a string, so
/// renaming any of those private methods stops its timer from firing, and the compiler does not
/// report it.
/// </summary>
public class csHeroEnemySkillController : MonoBehaviour {

    /// <summary>
    /// Supplies the hero list, the boss object (mWantedObj and its csHeroBase mWantedBase) and the
    /// enemy container. Most branches read it at call time, so it must be assigned before any skill
    /// runs.
    /// </summary>
    public csWantedController mWantedController;
    /// <summary>
    /// Skill_3 and Skill_37 assign the controller's list to this field, so after either runs it
    /// refers to the same List object as mWantedController.mHeroObj, not a copy.
    /// </summary>
    public List<GameObject> mHeroObj = new List<GameObject>();
    /// <summary>
    /// Overwritten by ActionSkillHellBoom and ActionSkillAggro with new copies. SkillThunder
    /// assigns the controller's enemy container itself, not a copy.
    /// </summary>
    public List<GameObject> mEnemyObj = new List<GameObject>();

    /// <summary>
    /// Fractional bonus added after the base damage is computed: with 0.25, a computed 200 becomes
    /// 200 + Ceil(50) = 250. Zero or negative values add nothing.
    /// </summary>
    public float mSkillAdd;
    /// <summary>
    /// Passed unchanged to the projectile, shower, meteor and thunder controllers and to the
    /// Skill_66 damage call. It is never computed here.
    /// </summary>
    public float mResistDown;

    /// <summary>
    /// Shield objects from the party cast of Skill_33. While this list is non-empty a new party
    /// cast does nothing, until ShieldDestroy clears it.
    /// </summary>
    List<GameObject> mShieldObj = new List<GameObject>();
    int mShieldTime;
    int mWantedShieldTime;
    /// <summary>
    /// The shield from the boss cast of Skill_33. It holds only the most recent one and is
    /// destroyed by WantedShieldDestroy.
    /// </summary>
    GameObject mWantedShieldObj;

    /// <summary>
    /// Prefab path, strike count, limit, damage and crit flag read by SkillThunder, which runs one
    /// strike per call and reschedules itself.
    /// </summary>
    string mThunderObj = string.Empty;
    int mThunderCount;
    int mThunderMaxCount;
    int mThunderAtt;
    float mThunderResistDown;
    GameObject mThunderHero;
    bool mCri;
    int mAttPlus;

    /// <summary>
    /// True while Skill_71 is active, which keeps HealResistAtt rescheduling itself. The cool-state
    /// flag stays true for one and a half times the skill duration.
    /// </summary>
    public bool mHealResist;
    public bool mHealResistCoolState;
    /// <summary>
    /// Per-tick damage of Skill_71, stored as the caster's attack already scaled by SkillPer.
    /// mSkill_71_Obj is passed to SubHp as the damage source.
    /// </summary>
    int mSkill_71_Att;
    GameObject mSkill_71_Obj;

    /// <summary>
    /// Applies one heal skill chosen by _type. _att is the caster's base value and _healAdd is an
    /// extra fraction on top. _healingObj must be non-null for Skill_4 and Skill_57, which store
    /// the spawned field on it. _wanted sends the multi-target heals to the boss instead of the
    /// party.
    /// </summary>
    public void ActionSkillHeal(string _type, GameObject _target, int _att=0, float _healAdd=0, csHeroBase _healingObj = null, bool _wanted = false)
    {
        // Skill_1 and Skill_2 heal only _target, with a heal effect spawned at its position;
        // _target must carry a csHeroBase.
        if (_type == "Skill_1")
        {
            //회복 스킬 소리 재생
            csBGMManager.PlayEffect("Sound_1_02_skill_hill");
            //회복 스킬
            GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/" + "Skill_Heal", string.Empty);
            obj.transform.position = _target.transform.position;

            //회복량
            float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
            per *= 0.01f;
            // Rounds the fraction up to the next tenth, so a SkillPer of 125 gives 1.25, then 12.5
            // tenths, ceiled to 13, which is about 1.3.
            per = Mathf.Ceil(per / 0.1f) * 0.1f;
            
            // With _att 100 and per about 1.3, the heal is about 130, always rounded up to a whole
            // number.
            _att = (int)Mathf.Ceil(_att * per);

            // The extra is taken from the already scaled heal: 130 with _healAdd 0.2 adds Ceil(26)
            // for a total of 156.
            if (_healAdd > 0)
            {
                float vv1 = _att;
                vv1 *= _healAdd;
                _att += (int)Mathf.Ceil(vv1);
            }

            _target.GetComponent<csHeroBase>().SkillHeal(_att);
        }
        else if (_type == "Skill_2")
        {
            //회복 스킬 소리 재생
            csBGMManager.PlayEffect("Sound_1_02_skill_hill");
            //회복 스킬
            GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/" + "Skill_Heal", string.Empty);
            obj.transform.position = _target.transform.position;

            //회복량
            float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
            per *= 0.01f;
            per = Mathf.Ceil(per / 0.1f) * 0.1f;
            
            _att = (int)Mathf.Ceil(_att * per);

            if (_healAdd > 0)
            {
                float vv1 = _att;
                vv1 *= _healAdd;
                _att += (int)Mathf.Ceil(vv1);
            }

            _target.GetComponent<csHeroBase>().SkillHeal(_att);
        }
        else if (_type == "Skill_3")
        {
            //회복 스킬 소리 재생
            csBGMManager.PlayEffect("Sound_1_02_skill_hill");
            // From here on this field and the controller share one list, so the loop below sees
            // the party as the controller currently holds it.
            mHeroObj = mWantedController.mHeroObj;

            //회복량
            float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
            per *= 0.01f;
            // Unlike Skill_1, the multiplier is rounded up to a whole number: a SkillPer of 50
            // gives 0.5, ceiled to 1, so _att is unchanged, while 150 becomes 2 and doubles it.
            per = Mathf.Ceil(per);
            _att *= (int)per;

            if (_healAdd > 0)
            {
                float vv1 = _att;
                vv1 *= _healAdd;
                _att += (int)Mathf.Ceil(vv1);
            }

            // The party path heals every living hero with its own effect; the boss path heals only
            // the boss and spawns no effect.
            if (!_wanted)
            {
                for (int i = 0; i < mHeroObj.Count; i++)
                {
                    // Empty or destroyed entries in the hero list are skipped.
                    if (mHeroObj.Count > i && mHeroObj[i] != null)
                    {
                        //회복 스킬
                        GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/" + "Skill_Heal", string.Empty);
                        obj.transform.position = mHeroObj[i].transform.position;

                        mHeroObj[i].GetComponent<csHeroBase>().SkillHeal(_att);
                    }
                }
            }
            else
            {
                // If the boss object is gone, the boss heal is silently skipped.
                if (mWantedController.mWantedObj != null)
                    mWantedController.mWantedObj.GetComponent<csHeroBase>().SkillHeal(_att);
            }
        }
        else if (_type == "Skill_4")
        {
            //회복 장판 소리 재생
            csBGMManager.PlayEffect("Sound_1_03_skill_hill_field");

            //회복 장판
            GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/" + "Skill_HealGround", string.Empty);
            // The spawned field is stored on the caster's csHeroBase so other code can reach it
            // through mHealingFieldObj.
            _healingObj.mHealingFieldObj = obj;
            obj.transform.position = _target.transform.position;
            // The field controller receives the controller's hero list itself as its heal targets.
            obj.GetComponent<csHealingFieldController>().mHeroObj = mWantedController.mHeroObj;

            //회복량
            if (_healAdd > 0)
            {
                float vv1 = _att;
                vv1 *= _healAdd;
                _att += (int)Mathf.Ceil(vv1);
            }
            // Skill_4 uses _att directly as the tick heal, with no SkillPer scaling; only _healAdd
            // changes it.
            obj.GetComponent<csHealingFieldController>().mHeal = _att;

            // The heal amount and target list are set before the field starts, so
            // StartHealingField sees them.
            obj.GetComponent<csHealingFieldController>().StartHealingField();
            obj.GetComponent<csHealingFieldController>().mWanted = _wanted;
        }
        else if (_type == "Skill_37")
        {
            //회복 스킬 소리 재생
            csBGMManager.PlayEffect("Sound_1_02_skill_hill");
            mHeroObj = mWantedController.mHeroObj;

            //회복량
            float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
            per *= 0.01f;
            // Rounds up to a whole percent: a SkillPer of 12.3 gives 0.123, then 12.3 hundredths,
            // ceiled to 13, which is about 0.13.
            per = Mathf.Ceil(per/0.01f)*0.01f;
            _att = (int)Mathf.Ceil(_att * per);

            if (_healAdd > 0)
            {
                float vv1 = _att;
                vv1 *= _healAdd;
                _att += (int)Mathf.Ceil(vv1);
            }

            if (!_wanted)
            {
                for (int i = 0; i < mHeroObj.Count; i++)
                {
                    if (mHeroObj.Count > i && mHeroObj[i] != null)
                    {
                        //회복 스킬
                        GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/" + "Skill_Heal", string.Empty);
                        obj.transform.position = mHeroObj[i].transform.position;

                        mHeroObj[i].GetComponent<csHeroBase>().SkillHeal(_att);
                    }
                }
            }
            else
            {
                if (mWantedController.mWantedObj != null)
                    mWantedController.mWantedObj.GetComponent<csHeroBase>().SkillHeal(_att);
            }
        }
        else if (_type == "Skill_57")
        {
            //회복 장판 소리 재생
            csBGMManager.PlayEffect("Sound_1_03_skill_hill_field");

            //회복량
            float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
            per *= 0.01f;
            per = Mathf.Ceil(per / 0.01f) * 0.01f;
            // Skill_57 scales by SkillPer first, then adds _healAdd, and hands the result to the
            // second healing-field controller.
            _att = (int)Mathf.Ceil(_att * per);

            if (_healAdd > 0)
            {
                float vv1 = _att;
                vv1 *= _healAdd;
                _att += (int)Mathf.Ceil(vv1);
            }

            //회복 장판
            GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/" + "Skill_HealGround_2", string.Empty);
            _healingObj.mHealingFieldObj = obj;
            obj.transform.position = _target.transform.position;

            // mWanted is only ever set to true here, never reset to false, so the prefab's own
            // default decides the party case.
            if (_wanted)
            {
                obj.GetComponent<csHealingField_2_Controller>().mWanted = true;
            }
            obj.GetComponent<csHealingField_2_Controller>().mHeal = _att;
            obj.GetComponent<csHealingField_2_Controller>().StartHealingField();
        }
    }

    //공격 스킬
    public void ActionSkillBash(string _type, bool _dir, GameObject _target, GameObject _hero, int _att, bool _cri, int _plus = 0, bool _wantedEnemy = false)
    {
        // Single-target strikes. When _target is null, nothing happens, not even the sound.
        // Skill_5, Skill_6 and Skill_7 share the same math and differ only in the flags passed to
        // SubHp.
        if (_type == "Skill_5")
        {
            //스매쉬 스킬 소리 재생
            if (_target != null)
            {
                csBGMManager.PlayEffect("Sound_1_06_skill_critical");

                Debug.Log("Smash");
                GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/" + "Skill_Smash", string.Empty);
                obj.transform.position = _target.transform.position;
                // The effect faces right at a Y rotation of 0 and is mirrored by 180 degrees when
                // _dir is false.
                if (_dir)
                {
                    obj.transform.rotation = Quaternion.Euler(0, 0, 0);
                }
                else
                {
                    obj.transform.rotation = Quaternion.Euler(0, 180, 0);
                }

                // _target must carry a csHeroBase, since SubHp is called on it without a null
                // check.
                csHeroBase obj1 = _target.GetComponent<csHeroBase>();

                //공격 스킬 데미지 계산식
                float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                per *= 0.01f;
                // The multiplier is rounded up to a whole number: a SkillPer of 250 gives 2.5,
                // ceiled to 3, so _att 100 deals 300.
                per = Mathf.Ceil(per);
                int rand = (int)Mathf.Ceil(_att * per);
                // Damage against the party (_wantedEnemy true) never receives the mSkillAdd bonus.
                if (!_wantedEnemy)
                {
                    if (mSkillAdd > 0)
                    {
                        float vv1 = rand * mSkillAdd;
                        rand += (int)Mathf.Ceil(vv1);
                    }
                }
                
                // The positional flags and the 0.2 value are passed straight to csHeroBase.SubHp,
                // whose meaning is defined there.
                obj1.SubHp(rand, _cri, _hero, false, false, 0.2f, false, 0, 0f);
            }
        }
        else if (_type == "Skill_6")
        {
            //스매쉬 스킬 소리 재생
            if (_target != null)
            {
                csBGMManager.PlayEffect("Sound_1_06_skill_critical");

                GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/" + "Skill_Smash", string.Empty);
                obj.transform.position = _target.transform.position;
                if (_dir)
                {
                    obj.transform.rotation = Quaternion.Euler(0, 0, 0);
                }
                else
                {
                    obj.transform.rotation = Quaternion.Euler(0, 180, 0);
                }

                csHeroBase obj1 = _target.GetComponent<csHeroBase>();

                //기절 스킬
                float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                per *= 0.01f;
                per = Mathf.Ceil(per);
                int rand = (int)Mathf.Ceil(_att * per);

                if (!_wantedEnemy)
                {
                    if (mSkillAdd > 0)
                    {
                        float vv1 = rand * mSkillAdd;
                        rand += (int)Mathf.Ceil(vv1);
                    }
                }

                obj1.SubHp(rand, _cri, _hero, false, false, 0.2f, false, 0 ,0);
                
            }
        }
        else if (_type == "Skill_7")
        {
            //스매쉬 스킬 소리 재생
            if (_target != null)
            {
                csBGMManager.PlayEffect("Sound_1_06_skill_critical");

                GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/" + "Skill_Smash", string.Empty);
                obj.transform.position = _target.transform.position;
                if (_dir)
                {
                    obj.transform.rotation = Quaternion.Euler(0, 0, 0);
                }
                else
                {
                    obj.transform.rotation = Quaternion.Euler(0, 180, 0);
                }

                csHeroBase obj1 = _target.GetComponent<csHeroBase>();

                //공속 감소
                float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                per *= 0.01f;
                per = Mathf.Ceil(per);
                int rand = (int)Mathf.Ceil(_att * per);

                if (!_wantedEnemy)
                {
                    if (mSkillAdd > 0)
                    {
                        float vv1 = rand * mSkillAdd;
                        rand += (int)Mathf.Ceil(vv1);
                    }
                }

                // Skill_7 uses a longer SubHp overload with a different flag set from Skill_5 and
                // Skill_6; the damage value is computed the same way.
                obj1.SubHp(rand, _cri, _hero, true, false, 0.0f, false, 0 ,0, false, false, true, false);
            }
        }
    }

    //소드 오라
    public void ActionSkillSwordAura(string _type, bool _dir, GameObject _hero, int _att, bool _cri, int _plus=0, float _skillUpItem = 0, bool _wantedEnemy = false)
    {
        // Sword-aura projectiles. Nothing is spawned if the caster is missing or already dead.
        // Each branch spawns a projectile, places it just in front of the hero, and fills its
        // controller before setting mIsPlay.
        if (_hero != null && !_hero.GetComponent<csHeroBase>().mDie)
        {
            if (_type == "Skill_8")
            {
                //소드오라01 스킬 소리 재생
                csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");

                GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/" + "Skill_Sword01", string.Empty);

                // The spawn point is the hero's X nudged 0.2 forward, at height 0. mTargetPos is a
                // relative 1.8 in the facing direction, so a hero at x 0.5 facing right fires from
                // 0.7.
                Vector3 vec = Vector3.zero;
                Vector3 pos = _hero.transform.position;
                pos.y = 0;
                if (_dir)
                {
                    pos.x += 0.2f;
                    vec.x = 1.8f;
                    obj.transform.rotation = Quaternion.Euler(0, 0, 0);
                }
                else
                {
                    pos.x -= 0.2f;
                    vec.x = -1.8f;
                    obj.transform.rotation = Quaternion.Euler(0, 180, 0);
                }

                obj.transform.position = pos;

                // The prefab must carry csHeroSwordAuraController; its fields are filled here and
                // the projectile then runs on its own.
                csHeroSwordAuraController obj1 = obj.GetComponent<csHeroSwordAuraController>();

                obj1.mHeroObj = _hero;
                obj1.mTargetPos = vec;
                obj1.mAttPlus = _plus;
                obj1.mResistDown = mResistDown;

                // mWantedState is set to true in every sword-aura and drill branch of this class.
                obj1.mWantedState = true;
                obj1.mWantedEnemy = _wantedEnemy;

                //공격 스킬 데미지 계산식
                float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                per *= 0.01f;
                per = Mathf.Ceil(per);
                int rand = (int)Mathf.Ceil(_att * per);

                if (!_wantedEnemy)
                {
                    if (mSkillAdd > 0)
                    {
                        float vv1 = rand * mSkillAdd;
                        rand += (int)Mathf.Ceil(vv1);
                    }
                }

                obj1.mAtt = rand;
                obj1.mCri = _cri;
                // mIsPlay is set after damage and crit, so the projectile starts with its values
                // already in place.
                obj1.mIsPlay = true;
            }
            else if (_type == "Skill_9")
            {
                //소드오라02 스킬 소리 재생
                csBGMManager.PlayEffect("Sound_1_07_skill_black_aura");

                GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/" + "Skill_Sword02", string.Empty);

                Vector3 vec = Vector3.zero;
                Vector3 pos = _hero.transform.position;
                pos.y = 0;
                if (_dir)
                {
                    pos.x += 0.2f;
                    vec.x = 1.8f;
                    obj.transform.rotation = Quaternion.Euler(0, 0, 0);
                }
                else
                {
                    pos.x -= 0.2f;
                    vec.x = -1.8f;
                    obj.transform.rotation = Quaternion.Euler(0, 180, 0);
                }

                obj.transform.position = pos;

                csHeroSwordAuraController obj1 = obj.GetComponent<csHeroSwordAuraController>();

                obj1.mHeroObj = _hero;
                obj1.mTargetPos = vec;
                obj1.mAttPlus = _plus;
                obj1.mResistDown = mResistDown;

                obj1.mWantedState = true;
                obj1.mWantedEnemy = _wantedEnemy;

                //공격 스킬 데미지 계산식
                float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                per *= 0.01f;
                per = Mathf.Ceil(per);
                int rand = (int)Mathf.Ceil(_att * per);

                if (!_wantedEnemy)
                {
                    // For Skill_9, Skill_10 and Skill_11 the item bonus and mSkillAdd are summed:
                    // 0.2 plus 0.1 gives 0.3, so 300 becomes 390.
                    _skillUpItem += mSkillAdd;
                    if (_skillUpItem > 0)
                    {
                        float vv1 = rand * _skillUpItem;
                        rand += (int)Mathf.Ceil(vv1);
                    }
                }

                obj1.mAtt = rand;
                obj1.mIsPlay = true;
                obj1.mCri = _cri;
            }
            else if (_type == "Skill_10")
            {
                //소드오라01 스킬 소리 재생
                csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");

                //연속공격 세팅
                _hero.GetComponent<csHeroBase>().mIsAgainAttack = true;
                // Skill_10 also puts the caster into repeat-attack mode, with its animator at four
                // times speed and six repeats.
                _hero.GetComponent<csHeroBase>().mAnimation.mAnimator.speed =4;
                _hero.GetComponent<csHeroBase>().mMaxAgainAttack = 6;

                GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/" + "Skill_Sword01", string.Empty);

                Vector3 vec = Vector3.zero;
                Vector3 pos = _hero.transform.position;
                pos.y = 0;
                if (_dir)
                {
                    pos.x += 0.2f;
                    vec.x = 1.8f;
                    obj.transform.rotation = Quaternion.Euler(0, 0, 0);
                }
                else
                {
                    pos.x -= 0.2f;
                    vec.x = -1.8f;
                    obj.transform.rotation = Quaternion.Euler(0, 180, 0);
                }

                obj.transform.position = pos;

                csHeroSwordAuraController obj1 = obj.GetComponent<csHeroSwordAuraController>();

                obj1.mHeroObj = _hero;
                obj1.mTargetPos = vec;
                obj1.mAttPlus = _plus;
                obj1.mResistDown = mResistDown;

                obj1.mWantedState = true;
                obj1.mWantedEnemy = _wantedEnemy;

                //공격 스킬 데미지 계산식
                float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                per *= 0.01f;
                per = Mathf.Ceil(per);
                int rand = (int)Mathf.Ceil(_att * per);

                if (!_wantedEnemy)
                {
                    _skillUpItem += mSkillAdd;
                    if (_skillUpItem > 0)
                    {
                        float vv1 = rand * _skillUpItem;
                        rand += (int)Mathf.Ceil(vv1);
                    }
                }


                obj1.mAtt = rand;
                obj1.mIsPlay = true;
                obj1.mCri = _cri;
            }
            else if (_type == "Skill_11")
            {
                //소드오라02 스킬 소리 재생
                csBGMManager.PlayEffect("Sound_1_08_skill_white_aura");

                GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/" + "Skill_Sword03", string.Empty);

                Vector3 vec = Vector3.zero;
                Vector3 pos = _hero.transform.position;
                pos.y = 0;
                if (_dir)
                {
                    pos.x += 0.2f;
                    vec.x = 1.8f;
                    obj.transform.rotation = Quaternion.Euler(0, 0, 0);
                }
                else
                {
                    pos.x -= 0.2f;
                    vec.x = -1.8f;
                    obj.transform.rotation = Quaternion.Euler(0, 180, 0);
                }

                obj.transform.position = pos;

                csHeroSwordAuraController obj1 = obj.GetComponent<csHeroSwordAuraController>();

                obj1.mHeroObj = _hero;
                obj1.mTargetPos = vec;
                obj1.mAttPlus = _plus;
                obj1.mResistDown = mResistDown;

                obj1.mWantedState = true;
                obj1.mWantedEnemy = _wantedEnemy;

                //공격 스킬 데미지 계산식
                float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                per *= 0.01f;
                per = Mathf.Ceil(per);
                int rand = (int)Mathf.Ceil(_att * per);

                if (!_wantedEnemy)
                {
                    _skillUpItem += mSkillAdd;
                    if (_skillUpItem > 0)
                    {
                        float vv1 = rand * _skillUpItem;
                        rand += (int)Mathf.Ceil(vv1);
                    }
                }

                obj1.mAtt = rand;
                obj1.mIsPlay = true;
                obj1.mCri = _cri;
            }
        }
    }

    public void ActionSkillWhirlwind(string _type)
    {
        if (_type == "Skill_12")
        {
            
        }
        else if (_type == "Skill_13")
        {

        }
    }

        //화살
    public void ActionSkillArrow(string _type, GameObject _target, int _att, GameObject _hero, bool _cri, bool _dir = true , int _plus = 0, float _skillUpItem = 0, bool _wantedEnemy = false)
    {
        // Arrow and ground skills. The caster must be alive, just as for the sword auras.
        if (_hero != null && !_hero.GetComponent<csHeroBase>().mDie)
        {
            if (_type == "Skill_14")
            {
                //공격 스킬 소리 재생
                csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");

                //연속공격 세팅
                _hero.GetComponent<csHeroBase>().mIsAgainAttack = true;
                _hero.GetComponent<csHeroBase>().mAnimation.mAnimator.speed = 4;

                // Here SkillPer is parsed as an integer count of repeat attacks, not as a percent,
                // so a decimal entry would make int.Parse throw.
                int fValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                _hero.GetComponent<csHeroBase>().mMaxAgainAttack = fValue;

                GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/" + "Skil_ArrowBase", string.Empty);
                obj.transform.localScale = new Vector3(1, 1, 1);

                Vector3 vec = Vector3.zero;
                if (_dir)
                {
                    // The arrow base is placed on the axis at Y and Z 0, 0.1 ahead of the hero,
                    // and flies a relative 1.6.
                    obj.transform.position = new Vector3(_hero.transform.position.x+0.1f, 0, 0);
                    obj.transform.rotation = Quaternion.Euler(0, 0, 0);
                    vec = new Vector3(1.6f, 0, 0);
                }
                else
                {
                    obj.transform.position = new Vector3(_hero.transform.position.x-0.1f, 0, 0);
                    obj.transform.rotation = Quaternion.Euler(0, 180, 0);
                    vec = new Vector3(-1.6f, 0, 0);
                }

                // Skill_14 and Skill_15 pass _att without any SkillPer scaling; only mSkillAdd is
                // added.
                int rand = _att;
                if (!_wantedEnemy)
                {
                    if (mSkillAdd > 0)
                    {
                        float vv1 = rand * mSkillAdd;
                        rand += (int)Mathf.Ceil(vv1);
                    }
                }
                // ShowSkill receives the caster, the direction vector, the damage and the
                // pass-through resist value, and moves the arrow itself.
                obj.GetComponent<csSkillArrowController>().ShowSkill(_hero, vec, rand, _cri, false, _plus, mResistDown, true, _wantedEnemy);
            }
            else if (_type == "Skill_15")
            {
                //공격 스킬 소리 재생
                csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");

                //연속공격 세팅
                _hero.GetComponent<csHeroBase>().mIsAgainAttack = true;
                _hero.GetComponent<csHeroBase>().mAnimation.mAnimator.speed = 4;

                int fValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                _hero.GetComponent<csHeroBase>().mMaxAgainAttack = fValue;

                GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/" + "Skil_ArrowBase", string.Empty);
                obj.transform.localScale = new Vector3(1,1,1);

                Vector3 vec = Vector3.zero;
                if (_dir)
                {
                    obj.transform.position = new Vector3(_hero.transform.position.x + 0.1f, 0, 0);
                    obj.transform.rotation = Quaternion.Euler(0, 0, 0);
                    vec = new Vector3(1.6f, 0, 0);
                }
                else
                {
                    obj.transform.position = new Vector3(_hero.transform.position.x - 0.1f, 0, 0);
                    obj.transform.rotation = Quaternion.Euler(0, 180, 0);
                    vec = new Vector3(-1.6f, 0, 0);
                }

                int rand = _att;
                if (!_wantedEnemy)
                {
                    if (mSkillAdd > 0)
                    {
                        float vv1 = rand * mSkillAdd;
                        rand += (int)Mathf.Ceil(vv1);
                    }
                }
                obj.GetComponent<csSkillArrowController>().ShowSkill(_hero, vec, rand, _cri, false, _plus, mResistDown, true, _wantedEnemy);
            }
            else if (_type == "Skill_16")
            {
                //소드오라04 소리 재생
                csBGMManager.PlayEffect("Sound_1_05_skill_arrow_drill");

                GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/" + "Skill_drill", string.Empty);

                obj.transform.localScale = new Vector3(1, 1, 1);

                Vector3 vec = Vector3.zero;
                Vector3 pos = _hero.transform.position;
                pos.y = 0;
                if (_dir)
                {
                    pos.x += 0.2f;
                    vec.x = 1.8f;
                    obj.transform.rotation = Quaternion.Euler(0, 0, 0);
                }
                else
                {
                    pos.x -= 0.2f;
                    vec.x = -1.8f;
                    obj.transform.rotation = Quaternion.Euler(0, 180, 0);
                }

                obj.transform.position = pos;

                csHeroSwordAuraController obj1 = obj.GetComponent<csHeroSwordAuraController>();

                obj1.mHeroObj = _hero;
                obj1.mTargetPos = vec;

                //공격 스킬 데미지 계산식
                float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                per *= 0.01f;
                per = Mathf.Ceil(per);
                int rand = (int)Mathf.Ceil(_att * per);

                if (!_wantedEnemy)
                {
                    if (mSkillAdd > 0)
                    {
                        float vv1 = rand * mSkillAdd;
                        rand += (int)Mathf.Ceil(vv1);
                    }
                }

                obj1.mWantedState = true;
                obj1.mWantedEnemy = _wantedEnemy;
                obj1.mAtt = rand;
                obj1.mIsPlay = true;
                obj1.mCri = _cri;
                // The drill variants reuse csHeroSwordAuraController and add a 0.4 knock value,
                // which the sword-aura branches do not set.
                obj1.mKnockValue = 0.4f;
                obj1.mAttPlus = _plus;
                obj1.mResistDown = mResistDown;
            }
            else if (_type == "Skill_17")
            {
                //소드오라04 소리 재생
                csBGMManager.PlayEffect("Sound_1_05_skill_arrow_drill");

                GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/" + "Skill_drill", string.Empty);

                obj.transform.localScale = new Vector3(1, 1, 1);

                Vector3 vec = Vector3.zero;
                Vector3 pos = _hero.transform.position;
                pos.y = 0;
                if (_dir)
                {
                    pos.x += 0.2f;
                    vec.x = 1.8f;
                    obj.transform.rotation = Quaternion.Euler(0, 0, 0);
                }
                else
                {
                    pos.x -= 0.2f;
                    vec.x = -1.8f;
                    obj.transform.rotation = Quaternion.Euler(0, 180, 0);
                }

                obj.transform.position = pos;

                csHeroSwordAuraController obj1 = obj.GetComponent<csHeroSwordAuraController>();

                obj1.mHeroObj = _hero;
                obj1.mTargetPos = vec;

                //공격 스킬 데미지 계산식
                float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                per *= 0.01f;
                per = Mathf.Ceil(per);
                int rand = (int)Mathf.Ceil(_att * per);
                if (!_wantedEnemy)
                {
                    if (mSkillAdd > 0)
                    {
                        float vv1 = rand * mSkillAdd;
                        rand += (int)Mathf.Ceil(vv1);
                    }
                }

                obj1.mWantedState = true;
                obj1.mWantedEnemy = _wantedEnemy;
                obj1.mAtt = rand;
                obj1.mCri = _cri;
                obj1.mKnockValue = 0.4f;
                obj1.mIsPlay = true;
                obj1.mAttPlus = _plus;
                obj1.mResistDown = mResistDown;
            }
            else if (_type == "Skill_18")
            {
                // Skill_18 and Skill_19 drop the shower on the target's position; without a target
                // nothing happens.
                if (_target != null)
                {
                    //스킬 소리 재생
                    csBGMManager.PlayEffect("Sound_1_10_skill_arrow_rain");

                    GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/" + "Skill_ArrowShawer", string.Empty);
                    obj.transform.position = _target.transform.position;

                    //공격 스킬 데미지 계산식
                    float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                    per *= 0.01f;
                    // Skill_18 rounds the multiplier up to a tenth, while Skill_19 rounds it up to
                    // a hundredth.
                    per = Mathf.Ceil(per / 0.1f) * 0.1f;
                    int rand = (int)Mathf.Ceil(_att * per);

                    if (!_wantedEnemy)
                    {
                        if (mSkillAdd > 0)
                        {
                            float vv1 = rand * mSkillAdd;
                            rand += (int)Mathf.Ceil(vv1);
                        }
                    }
                    
                    // The shower controller applies the damage over its own lifetime, using the
                    // caster as the source.
                    obj.GetComponent<csArrowShawerController>().ShowArrowShawer(rand, _hero, _cri, _plus, mResistDown, true, _wantedEnemy);
                }
            }
            else if (_type == "Skill_19")
            {
                if (_target != null)
                {
                    //스킬 소리 재생
                    csBGMManager.PlayEffect("Sound_1_10_skill_arrow_rain");

                    GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/" + "Skill_ArrowShawer", string.Empty);
                    obj.transform.position = _target.transform.position;

                    //공격 스킬 데미지 계산식
                    float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                    per *= 0.01f;
                    per = Mathf.Ceil(per / 0.01f) * 0.01f;
                    int rand = (int)Mathf.Ceil(_att * per);

                    if (!_wantedEnemy)
                    {
                        if (mSkillAdd > 0)
                        {
                            float vv1 = rand * mSkillAdd;
                            rand += (int)Mathf.Ceil(vv1);
                        }
                    }

                    obj.GetComponent<csArrowShawerController>().ShowArrowShawer(rand, _hero, _cri, _plus, mResistDown, true, _wantedEnemy);
                }
            }
            else if (_type == "Skill_49")
            {
                if (_target != null)
                {
                    //공격 스킬 데미지 계산식
                    float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                    per *= 0.01f;
                    per = Mathf.Ceil(per / 0.01f) * 0.01f;
                    int rand = (int)Mathf.Ceil(_att * per);
                    // Skill_49 spawns nothing and plays no sound. Its mSkillAdd bonus is applied
                    // whether or not _wantedEnemy is set, and the damage goes straight to the
                    // target.
                    if (mSkillAdd > 0)
                    {
                        float vv1 = rand * mSkillAdd;
                        rand += (int)Mathf.Ceil(vv1);
                    }

                    _target.GetComponent<csHeroBase>().SubHp(rand, _cri, _hero, true, false, 0.0f , false, _plus ,0, true, false, false, false);
                }
            }
            else if (_type == "Skill_66")
            {
                //스킬 소리 재생
                csBGMManager.PlayEffect("Sound_1_19_skill_boss5_volcano");

                GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/" + "Skill_HellBoom", string.Empty);
                obj.transform.localScale = new Vector3(1, 1, 1);

                float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                per *= 0.01f;
                per = Mathf.Ceil(per);
                // The integer casts make this a whole-number product: _att 150 with a SkillPer of
                // 250 (ceiled to 3) gives 450.
                int rand = (int)_att * (int)per;
                _skillUpItem += mSkillAdd;
                if (_skillUpItem > 0)
                {
                    float vv1 = rand * _skillUpItem;
                    rand += (int)Mathf.Ceil(vv1);
                }
                
                // Skill_66 always damages the boss object, so mWantedObj must be non-null when
                // this branch runs.
                csHeroBase obj1 = mWantedController.mWantedObj.GetComponent<csHeroBase>();
                obj1.SubHp(rand, _cri, _hero, false, false, 0.0f, false, _plus, mResistDown);
            }
        }
    }

    //매직
    public void ActionSkillMagic(string _type, int _att, GameObject _hero, GameObject _target, bool _cri, bool _dir = true, int _plus =0, float _skillUpItem = 0, bool _wantedEnemy = false)
    {
        // Magic skills. Like the other projectile families, this requires a living caster.
        if (_hero != null && !_hero.GetComponent<csHeroBase>().mDie)
        {
            if (_type == "Skill_20")
            {
                //파이어볼 스킬 소리
                csBGMManager.PlayEffect("Sound_1_11_skill_fire");

                GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/" + "Skill_Fireball", string.Empty);
                obj.transform.localScale = new Vector3(1, 1, 1);

                Vector3 vec = Vector3.zero;
                if (_dir)
                {
                    obj.transform.position = new Vector3(_hero.transform.position.x+0.1f, 0, 0);
                    obj.transform.rotation = Quaternion.Euler(0, 0, 0);
                    vec = new Vector3(1.6f, 0, 0);
                }
                else
                {
                    obj.transform.position = new Vector3(_hero.transform.position.x-0.1f, 0, 0);
                    obj.transform.rotation = Quaternion.Euler(0, 180, 0);
                    vec = new Vector3(-1.6f, 0, 0);
                }
                
                // The fireball's child animator is looked up once and handed to ShowFireBall
                // together with the damage.
                Animator anim = obj.GetComponentInChildren<Animator>();

                // The fireball is given the controller's enemy container itself to pick its
                // targets from.
                obj.GetComponent<csFireBallController>().mSelectEnemy = mWantedController.mEnemyContainer;

                //공격 스킬 데미지 계산식
                float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                per *= 0.01f;
                per = Mathf.Ceil(per);
                int rand = (int)Mathf.Ceil(_att * per);
                if (!_wantedEnemy)
                {
                    if (mSkillAdd > 0)
                    {
                        float vv1 = rand * mSkillAdd;
                        rand += (int)Mathf.Ceil(vv1);
                    }
                }

                obj.GetComponent<csFireBallController>().ShowFireBall(_hero, rand, anim, vec, _cri, _plus, mResistDown, true , _wantedEnemy);
            }
            else if (_type == "Skill_21")
            {
                // The total damage is split evenly over the strikes, so each strike deals a share.
                int count = 6;
                string obj = "skill/" + "Skill_Thunder";
                
                int rand = _att;
                float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                per *= 0.01f;

                // _att 600 with a SkillPer of 300 gives 1800 in total, or 300 for each of 6
                // strikes. The cast truncates, and the bonus is added per strike.
                rand = (int)((rand * per) / count);
                if (!_wantedEnemy)
                {
                    if (mSkillAdd > 0)
                    {
                        float vv1 = rand * mSkillAdd;
                        rand += (int)Mathf.Ceil(vv1);
                    }
                }

                GameObject obj1 = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/" + "Skill_ThunderController", string.Empty);
                
                
                // Against the boss, the thunder targets a new one-element list holding the boss;
                // against the party, it targets the controller's hero list itself.
                if (!_wantedEnemy)
                {
                    List<GameObject> vList = new List<GameObject>();
                    vList.Add(mWantedController.mWantedObj);
                    obj1.GetComponent<csThunderController>().mEnemyObj = vList;
                }
                else
                {
                    obj1.GetComponent<csThunderController>().mEnemyObj = mWantedController.mHeroObj;
                }


                

                obj1.GetComponent<csThunderController>().mWanted = true;
                // The strike count, per-strike damage and prefab path go to the thunder
                // controller, which schedules the strikes.
                obj1.GetComponent<csThunderController>().SettingThunder(count, rand, mResistDown, _hero, _cri, _plus, obj);
            }
            else if (_type == "Skill_22")
            {
               
                int count = 7;
                string obj = "skill/" + "Skill_Thunder";

                int rand = _att;
                float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                per *= 0.01f;

                rand = (int)((rand * per) / count);
                
                if (!_wantedEnemy)
                {
                    if (mSkillAdd > 0)
                    {
                        float vv1 = rand * mSkillAdd;
                        rand += (int)Mathf.Ceil(vv1);
                    }
                }

                GameObject obj1 = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/" + "Skill_ThunderController", string.Empty);


                if (!_wantedEnemy)
                {
                    List<GameObject> vList = new List<GameObject>();
                    vList.Add(mWantedController.mWantedObj);
                    obj1.GetComponent<csThunderController>().mEnemyObj = vList;
                }
                else
                {
                    obj1.GetComponent<csThunderController>().mEnemyObj = mWantedController.mHeroObj;
                }

                


                obj1.GetComponent<csThunderController>().mWanted = true;
                obj1.GetComponent<csThunderController>().SettingThunder(count, rand, mResistDown, _hero, _cri, _plus, obj);
            }
            else if (_type == "Skill_23")
            {
                int count = 8;
                // Skill_23 uses the dark variant of the strike prefab and, unlike Skill_21 and
                // Skill_22, also adds the item bonus to mSkillAdd.
                string oack = "skill/" + "Skill_DarkThunder";

                int rand = _att;
                float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                per *= 0.01f;

                rand = (int)((rand * per) / count);
                if (!_wantedEnemy)
                {
                    _skillUpItem += mSkillAdd;
                    if (_skillUpItem > 0)
                    {
                        float vv1 = rand * _skillUpItem;
                        rand += (int)Mathf.Ceil(vv1);
                    }
                }

                GameObject obj1 = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/" + "Skill_ThunderController", string.Empty);

                if (!_wantedEnemy)
                {
                    List<GameObject> vList = new List<GameObject>();
                    vList.Add(mWantedController.mWantedObj);
                    obj1.GetComponent<csThunderController>().mEnemyObj = vList;
                }
                else
                {
                    obj1.GetComponent<csThunderController>().mEnemyObj = mWantedController.mHeroObj;
                }

                obj1.GetComponent<csThunderController>().mWanted = true;
                obj1.GetComponent<csThunderController>().SettingThunder(count, rand, mResistDown, _hero, _cri, _plus, oack);
            }
            else if (_type == "Skill_24")
            {
                if (_target != null)
                {
                    csBGMManager.PlayEffect("Sound_1_13_skill_meteo");

                    GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/" + "Skill_meteor", string.Empty);
                    Vector3 vec = _target.transform.position;
                    // The meteor spawns one unit above the target's X, and vec is the target's
                    // ground position at height 0, where it lands.
                    obj.transform.position = new Vector3(vec.x, 1, 0);
                    vec.y = 0;
                    //공격 스킬 데미지 계산식
                    float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                    per *= 0.01f;
                    per = Mathf.Ceil(per);
                    // Integer product as in Skill_66: a SkillPer of 120 ceils to 2, so _att 100
                    // gives 200.
                    int rand = (int)_att * (int)per;

                    if (!_wantedEnemy)
                    {
                        _skillUpItem += mSkillAdd;
                        if (_skillUpItem > 0)
                        {
                            float vv1 = rand * _skillUpItem;
                            rand += (int)Mathf.Ceil(vv1);
                        }
                    }

                    obj.GetComponent<csMeteorController>().ShowMeteor(_hero, vec, rand, _cri, true, true, _plus, mResistDown, true, _wantedEnemy);
                }
            }
            else if (_type == "Skill_52")
            {
                if (_target != null)
                {
                    //부적
                    GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/" + "Skill_Charm", string.Empty);
                    obj.transform.localScale = new Vector3(1, 1, 1);
                    // The charm effect appears at the caster's shield anchor, and the paper shower
                    // lands on the target.
                    obj.transform.position = _hero.GetComponent<csHeroBase>().mShieldPosition.position;

                    csBGMManager.PlayEffect("Sound_1_22_Jeon");
                    GameObject obj1 = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/" + "Skill_paperShawer", string.Empty);
                    obj1.transform.position = _target.transform.position;

                    //공격 스킬 데미지 계산식
                    float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                    per *= 0.01f;
                    per = Mathf.Ceil(per / 0.1f) * 0.1f;
                    if (_wantedEnemy)
                    {
                        // When cast on the party, the multiplier is fixed at 16, whatever SkillPer
                        // says.
                        per = 16;
                    }
                    int rand = (int)Mathf.Ceil(_att * per);

                    if (!_wantedEnemy)
                    {
                        if (mSkillAdd > 0)
                        {
                            float vv1 = rand * mSkillAdd;
                            rand += (int)Mathf.Ceil(vv1);
                        }
                    }

                    obj1.GetComponent<csArrowShawerController>().ShowArrowShawer(rand, _hero, _cri, _plus, mResistDown, true, _wantedEnemy);
                    // The shower object is stored on the caster so it can be reached through
                    // mShawerSkillObj later.
                    _hero.GetComponent<csHeroBase>().mShawerSkillObj = obj1;
                }
            }
            else if (_type == "Skill_65")
            {
                //스킬 소리 재생
                csBGMManager.PlayEffect("Sound_1_11_skill_fire");

                GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/" + "Skill_BlueFire", string.Empty);
                obj.transform.localScale = new Vector3(1, 1, 1);

                Vector3 vec = Vector3.zero;
                if (_dir)
                {
                    obj.transform.position = new Vector3(_hero.transform.position.x + 0.1f, 0, 0);
                    obj.transform.rotation = Quaternion.Euler(0, 0, 0);
                    vec = new Vector3(1.6f, 0, 0);
                }
                else
                {
                    obj.transform.position = new Vector3(_hero.transform.position.x - 0.1f, 0, 0);
                    obj.transform.rotation = Quaternion.Euler(0, 180, 0);
                    vec = new Vector3(-1.6f, 0, 0);
                }

                //공격 스킬 데미지 계산식
                float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                per *= 0.01f;
                per = Mathf.Ceil(per);
                int rand = (int)Mathf.Ceil(_att * per);
                if (mSkillAdd > 0)
                {
                    float vv1 = rand * mSkillAdd;
                    rand += (int)Mathf.Ceil(vv1);
                }

                // Skill_65 applies mSkillAdd regardless of _wantedEnemy and does not pass
                // mResistDown to SettingFire.
                obj.GetComponent<csBlueFireController>().SettingFire(_hero, rand, _cri, vec, false);
            }
        }
    }

    //헬 붐
    public void ActionSkillHellBoom(string _type, int _att, bool _cri, GameObject _hero, int _plus = 0, float _skillUpItem = 0 , bool _wantedEnemy = false)
    {
        //스킬 소리 재생
        csBGMManager.PlayEffect("Sound_1_19_skill_boss5_volcano");

        // Area blast: on the party side it hits every living hero, otherwise it hits the boss.
        // Unlike the other casters, this method has no check on _hero, and the sound and effect
        // always play.
        GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/" + "Skill_HellBoom", string.Empty);
        obj.transform.localScale = new Vector3(1, 1, 1);

        float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
        per *= 0.01f;
        per = Mathf.Ceil(per);
        // Integer product of _att and the whole-number multiplier, as in Skill_66 of the arrow
        // family.
        int rand = (int)_att * (int)per;

        

        if (!_wantedEnemy)
        {
            _skillUpItem += mSkillAdd;
            if (_skillUpItem > 0)
            {
                float vv1 = rand * _skillUpItem;
                rand += (int)Mathf.Ceil(vv1);
            }
        }


        if (_wantedEnemy)
        {
            // A copy of the controller's hero list is iterated, so heroes added or removed during
            // SubHp calls do not change this loop.
            mEnemyObj = new List<GameObject>(mWantedController.mHeroObj);

            for (int i = 0; i < mEnemyObj.Count; i++)
            {
                if (mEnemyObj[i] != null)
                {
                    csHeroBase obj1 = mEnemyObj[i].GetComponent<csHeroBase>();

                    // Dead heroes are skipped, so each living hero takes the same rand once.
                    if (!obj1.mDie)
                    {
                        obj1.SubHp(rand, _cri, _hero, false, false, 0f, false, 0, 0f);
                    }
                }
            }
        }
        else
        {
            // mWantedBase is dereferenced directly, so it must be set whenever the boss side is
            // hit.
            csHeroBase obj2 = mWantedController.mWantedBase;

            obj2.SubHp(rand, _cri, _hero, false, false, 0f, false, 0, 0f);
        }
    }
    

    //도발
    public void ActionSkillAggro(string _type, GameObject _hero)
    {
        // Skill_40 points the selected enemy of every living enemy at _hero, then marks _hero with
        // a shield effect and a stat value for SkillTime seconds.
        if (_type == "Skill_40")
        {
            // A copy of the enemy container is taken, so the retargeting loop works on a fixed
            // snapshot.
            mEnemyObj = new List<GameObject>(mWantedController.mEnemyContainer);

            for (int i = 0; i < mEnemyObj.Count; i++)
            {
                if (mEnemyObj[i] != null)
                {
                    csHeroBase obj = mEnemyObj[i].GetComponent<csHeroBase>();

                    if (!obj.mDie)
                    {
                        obj.mSelectEnemy = _hero;
                    }
                }
            }

            csHeroBase obj1 = _hero.GetComponent<csHeroBase>();

            //도발 방어막 표시용
            if (obj1.mAngelShieldObj == null)
            {
                // A new shield effect is spawned only if the hero has none, so a second cast
                // reuses the existing one.
                GameObject BansaObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Shield", string.Empty);
                BansaObj.transform.parent = obj1.mShieldPosition;
                BansaObj.transform.localPosition = Vector3.zero;

                obj1.mAngelShieldObj = BansaObj;
            }

            //도발 능력치 상승
            float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
            per *= 0.01f;
            // Rounded up to a whole percent: a SkillPer of 30 gives 0.3, which is stored as
            // mAngelValue.
            per = Mathf.Ceil(per / 0.01f) * 0.01f;
            obj1.mAngelValue = per;

            int time = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillTime"));
            // Destroy is scheduled on whatever shield the hero holds, including one reused from an
            // earlier cast. mAngelValue itself is not reset here.
            Destroy(obj1.mAngelShieldObj, (float)time);
        }
    }

    //etc
    public void ActionSkillEtc(string _type, int _att, GameObject _hero, bool _cri, GameObject _target, int _plus =0 , bool _wantedEnemy = false)
    {
        // Both the target and the caster must exist, and the caster must be alive, before any of
        // these skills run.
        if (_target != null && _hero != null)
        {
            csHeroBase obj = _target.GetComponent<csHeroBase>();
            csHeroBase obj1 = null;
            if (_hero != null)
            {
                obj1 = _hero.GetComponent<csHeroBase>();
            }

            if (obj1 != null && !obj1.mDie)
            {
                if (_type == "Skill_27")
                {
                    //소드오라03 소리 재생
                    csBGMManager.PlayEffect("Sound_1_14_skill_blood");

                    GameObject bloodFX = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/" + "Skill_blood", string.Empty);
                    // The blood effect is placed at the target's HP bar, so the target needs a
                    // progress controller with an HP bar.
                    bloodFX.transform.position = _target.GetComponent<csHeroBase>().mProgressController.mHpBar.transform.position;

                    if (obj != null)
                    {
                        // The target takes the full _att as damage; the lifesteal amount below is
                        // worked out separately from the same _att.
                        obj.SubHp(_att, _cri, _hero, false, false, 0.2f, false, 0, 0f);
                    }

                    float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                    per *= 0.01f;
                    // Heal for the caster: _att 200 with a SkillPer of 20 gives 40, and an
                    // mSkillAdd of 0.5 adds 20 for 60.
                    int rand = (int)Mathf.Ceil(_att * per);
                    if (!_wantedEnemy)
                    {
                        if (mSkillAdd > 0)
                        {
                            float vv1 = rand * mSkillAdd;
                            rand += (int)Mathf.Ceil(vv1);
                        }
                    }

                    float vv = rand;
                    vv = Mathf.Ceil(vv);
                    if (obj1 != null)
                    {
                        // SkillBlood restores the rounded amount to the caster.
                        obj1.SkillBlood((int)vv, false, false);
                    }
                }
                else if (_type == "Skill_28")
                {
                    //소드오라03 소리 재생
                    csBGMManager.PlayEffect("Sound_1_14_skill_blood");

                    GameObject bloodFX = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/" + "Skill_blood", string.Empty);
                    bloodFX.transform.position = _target.GetComponent<csHeroBase>().mProgressController.mHpBar.transform.position;

                    if (obj != null)
                    {
                        obj.SubHp(_att, _cri, _hero, false, false, 0.2f, false, 0, 0f);
                    }

                    float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                    per *= 0.01f;
                    int rand = (int)Mathf.Ceil(_att * per);
                    if (!_wantedEnemy)
                    {
                        if (mSkillAdd > 0)
                        {
                            float vv1 = rand * mSkillAdd;
                            rand += (int)Mathf.Ceil(vv1);
                        }
                    }

                    float vv = rand;
                    vv = Mathf.Ceil(vv);
                    if (obj1 != null)
                    {
                        obj1.SkillBlood((int)vv, false, false);
                    }
                }
                else if (_type == "Skill_42")
                {
                    csBGMManager.PlayEffect("Sound_1_21_skill_buff1");

                    GameObject doroFX = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/" + "Skill_Doro", string.Empty);
                    // The buff effect is placed at the world origin, not on a hero.
                    doroFX.transform.position = Vector3.zero;

                    if (_wantedEnemy)
                    {
                        //공격력 증가
                        if (mWantedController.mWantedObj != null)
                        {
                            GameObject vObj = mWantedController.mWantedObj;

                            float per1 = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                            per1 *= 0.01f;

                            csHeroBase obj2 = vObj.GetComponent<csHeroBase>();
                            // The bonus is an assignment, not an increase, so recasting sets the
                            // same value again rather than stacking it.
                            obj2.mAttackPlusAdd = per1;

                            int skillTime = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillTime"));
                            // The reset is only scheduled if none is pending, so recasting while
                            // the buff is active does not push back its end time.
                            if(!IsInvoking("WantedAttackAddDown"))
                            Invoke("WantedAttackAddDown", skillTime);
                        }
                    }
                    else
                    {
                        //공격력 증가
                        List<GameObject> list = mWantedController.mHeroObj;
                        for (int i = 0; i < list.Count; i++)
                        {
                            // SkillPer is read and parsed again for each hero, and it is read
                            // before the null check, so it is parsed even for empty slots.
                            float per1 = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                            per1 *= 0.01f;

                            // Empty or destroyed slots are skipped.
                            if (list[i] == null) continue;
                            csHeroBase obj2 = list[i].GetComponent<csHeroBase>();
                            obj2.mAttackPlusAdd = per1;
                        }

                        int skillTime = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillTime"));
                        // The party buff uses its own reset method, so a boss buff and a party
                        // buff keep separate timers.
                        if(!IsInvoking("AttackAddDown"))
                        Invoke("AttackAddDown", skillTime);
                    }
                }
            
            }
        }
    }

    /// <summary>
    /// Clears the attack bonus on all heroes. Empty or destroyed entries are skipped.
    /// </summary>
    void AttackAddDown()
    {
        // The list is read when the timer fires, so heroes that joined after the cast are also
        // reset to zero.
        List<GameObject> list = mWantedController.mHeroObj;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] == null) continue;
            csHeroBase obj = list[i].GetComponent<csHeroBase>();
            obj.mAttackPlusAdd = 0;
        }
    }

    /// <summary>
    /// Clears the boss attack bonus set by Skill_42, if the boss still exists.
    /// </summary>
    void WantedAttackAddDown()
    {
        if (mWantedController.mWantedObj != null)
        {
            GameObject vObj = mWantedController.mWantedObj;
            csHeroBase obj = vObj.GetComponent<csHeroBase>();
            obj.mAttackPlusAdd =  0;
        }
    }


    //방어막 관련

    //쉴드
    public void ActionShield(string _type, List<GameObject> _heroList, GameObject _hero = null, bool _wanted = false)
    {
        // Shield skills. Skill_33 puts a shield on the party or the boss, Skill_55 sets an
        // absolute barrier on one hero, and Skill_62 makes the listed heroes immortal. Each one
        // schedules its own teardown.
        if (_type == "Skill_33")
        {
            // SkillTime is an integer number of seconds; a decimal entry would make int.Parse
            // throw.
            int time = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillTime"));

            if (!_wanted)
            {
                // A party cast only runs when no party shields are left from the previous one.
                if (mShieldObj.Count == 0)
                {
                    for (int i = 0; i < _heroList.Count; i++)
                    {
                        if (_heroList.Count > i && _heroList[i] != null)
                        {
                            csHeroBase obj = _heroList[i].GetComponent<csHeroBase>();

                            //무적일 경우 파괴후 보호막
                            if (obj.mAbsoluteObj != null)
                            {
                                // An existing absolute barrier is removed, so a hero never carries
                                // both a barrier and a shield.
                                Destroy(obj.mAbsoluteObj);
                            }

                            GameObject BansaObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/" + "Shield", string.Empty);
                            BansaObj.transform.parent = obj.mShieldPosition;
                            BansaObj.transform.localPosition = Vector3.zero;

                            // The shield is tracked both in this list, for the timed teardown, and
                            // on the hero through mShieldObj.
                            mShieldObj.Add(BansaObj);
                            obj.mShieldObj = BansaObj;

                            // mTinaShield stays false until TinaShieldState sets it back, one
                            // second after the shields are destroyed.
                            obj.mTinaShield = false;
                        }
                    }
                    // If every entry was null, no shield was made and no teardown is scheduled.
                    if (mShieldObj.Count > 0)
                    {
                        Invoke("ShieldDestroy", (float)time);
                    }
                }
            }
            else
            {
                // Boss branch: only the first list entry is shielded. The object goes into
                // mWantedShieldObj, not mShieldObj.
                csHeroBase obj = _heroList[0].GetComponent<csHeroBase>();

                //무적일 경우 파괴후 보호막
                if (obj.mAbsoluteObj != null)
                {
                    Destroy(obj.mAbsoluteObj);
                }

                // Each boss cast spawns a new shield, and mWantedShieldObj holds only the latest
                // one.
                GameObject BansaObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/" + "Shield", string.Empty);
                BansaObj.transform.parent = obj.mShieldPosition;
                BansaObj.transform.localPosition = Vector3.zero;

                mWantedShieldObj = BansaObj;
                obj.mShieldObj = BansaObj;

                obj.mTinaShield = false;

                if (mWantedShieldObj != null)
                {
                    Invoke("WantedShieldDestroy", (float)time);
                }
            }


        }
        else if (_type == "Skill_55")
        {
            int time = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillTime"));

            csHeroBase obj = _hero.GetComponent<csHeroBase>();

            // Skill_55 uses the bansa prefab on _hero's shield anchor as the absolute barrier.
            // mAbsolute is set false until the re-arm step.
            GameObject BansaObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/" + "bansa", string.Empty);
            BansaObj.transform.parent = obj.mShieldPosition;
            BansaObj.transform.localPosition = Vector3.zero;

            obj.mAbsoluteObj = BansaObj;
            obj.mAbsolute = false;

            //쉴드 제거
            if (obj.mShieldObj != null)
            {
                // Casting the barrier removes any existing shield on the same hero.
                Destroy(obj.mShieldObj);
            }

            // The teardown for the party clears barriers on every hero in the controller list, not
            // only on _hero.
            if (!_wanted)
            {
                Invoke("AbsoluteDestroy", (float)time);
            }
            else
            {
                Invoke("WantedAbsoluteDestroy", (float)time);
            }
        }
        else if (_type == "Skill_62")
        {
            int time = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillTime"));

            csHeroBase obj = _hero.GetComponent<csHeroBase>();

            // Only _hero gets the visual effect, and only if it has none; the immortality flags go
            // to every hero in _heroList.
            if (obj.mImmortalityObj == null)
            {
                GameObject immorTality = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/" + "bansa", string.Empty);
                immorTality.transform.parent = obj.mShieldPosition;
                immorTality.transform.localPosition = Vector3.zero;

                obj.mImmortalityObj = immorTality;
            }

            // mImmortalityOn turns the effect on and mImmortalityState stays false until the
            // re-arm step three seconds after the end.
            for (int i = 0; i < _heroList.Count; i++)
            {
                if (_heroList[i] != null)
                {
                    _heroList[i].GetComponent<csHeroBase>().mImmortalityOn = true;
                    _heroList[i].GetComponent<csHeroBase>().mImmortalityState = false;
                }
            }

            if (!_wanted)
            {
                Invoke("ImmortalityEnd", (float)time);
            }
            else
            {
                Invoke("WantedImmortalityEnd", (float)time);
            }
        }
    }

    /// <summary>
    /// Ends party immortality on every hero in the controller list, destroys their effects, and
    /// schedules the re-arm step.
    /// </summary>
    void ImmortalityEnd()
    {
        List<GameObject> list = mWantedController.mHeroObj;

        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null)
            {
                list[i].GetComponent<csHeroBase>().mImmortalityOn = false;
                
                if (list[i].GetComponent<csHeroBase>().mImmortalityObj != null)
                {
                    Destroy(list[i].GetComponent<csHeroBase>().mImmortalityObj);
                }
            }
        }

        // Three seconds later ImmortalitySetting sets mImmortalityState back to true on every
        // hero.
        Invoke("ImmortalitySetting", 3);
    }

    /// <summary>
    /// Final step of the party immortality chain. It reads the hero list at that moment.
    /// </summary>
    void ImmortalitySetting()
    {
        List<GameObject> list = mWantedController.mHeroObj;

        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null)
            {
                list[i].GetComponent<csHeroBase>().mImmortalityState = true;
            }
        }
    }

    /// <summary>
    /// The re-arm step is scheduled even when the boss object is gone.
    /// </summary>
    void WantedImmortalityEnd()
    {
        if (mWantedController.mWantedObj != null)
        {
            mWantedController.mWantedBase.mImmortalityOn = false;
                
            if (mWantedController.mWantedBase.mImmortalityObj != null)
            {
                Destroy(mWantedController.mWantedBase.mImmortalityObj);
            }
        }
        Invoke("WantedImmortalitySetting", 3);
    }

    /// <summary>
    /// mWantedBase is dereferenced without a check when this step runs.
    /// </summary>
    void WantedImmortalitySetting()
    {

            mWantedController.mWantedBase.mImmortalityState = true;

    }

    /// <summary>
    /// Puts one character into a timed speed-up: the animator runs at eight times speed, and the
    /// character's own invoke ends it after Skill_46's SkillTime.
    /// </summary>
    public void ActionSpeedUp(csHeroBase _base)
    {
        _base.mSkillSpeedUp = true;
        _base.mSkillSpeedUpState = false;

        _base.mAnimation.mAnimator.speed = 8;

        // The duration always comes from the Skill_46 entry, whatever skill triggered the
        // speed-up.
        int skillTime = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_46", "SkillTime"));

        _base.SpeedUpSkillInvoke(skillTime);

        GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_GolemFast", string.Empty);
        Vector3 pos = _base.gameObject.transform.position;
        pos.y = 0;
        obj.transform.position = pos;
        obj.GetComponent<csTargetFollow>().mTargetObj = _base.gameObject.transform;
        // The effect follows the character and is given the same duration, so it disappears when
        // the speed-up ends.
        obj.GetComponent<FTCT02_DeadTime>().deadTime = skillTime;
    }

    /// <summary>
    /// A snapshot of the hero list is used to destroy every hero's barrier; the 'Absolute' flag is
    /// set back two seconds later.
    /// </summary>
    void AbsoluteDestroy()
    {
        List<GameObject> list = new List<GameObject>(mWantedController.mHeroObj);

        for (int i = 0; i < list.Count; i++)
        {
            //방패 파괴
            GameObject obj = list[i] != null ? list[i].GetComponent<csHeroBase>().mAbsoluteObj : null;
            if (list[i] != null && obj != null)
            {
                Destroy(obj);
            }
        }
        // During the two-second gap the barrier is gone but mAbsolute is still false.
        Invoke("AbsoluteState", 2);
    }

    /// <summary>
    /// Sets mAbsolute back to true on every current hero.
    /// </summary>
    void AbsoluteState()
    {
        List<GameObject> list = new List<GameObject>(mWantedController.mHeroObj);

        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null)
            {
                list[i].GetComponent<csHeroBase>().mAbsolute = true;
            }
        }
    }

    /// <summary>
    /// Removes the boss barrier and re-arms mAbsolute two seconds later; mWantedBase must be set.
    /// </summary>
    void WantedAbsoluteDestroy()
    {
        if (mWantedController.mWantedBase.mAbsoluteObj != null)
        {
            Destroy(mWantedController.mWantedBase.mAbsoluteObj);
        }
        Invoke("WantedAbsoluteState", 2);
    }

    void WantedAbsoluteState()
    {
        if (mWantedController.mWantedObj != null)
        {
            mWantedController.mWantedBase.mAbsolute = true;
        }
    }

    /// <summary>
    /// Destroys every party shield from the last Skill_33 cast and empties the list, which allows a
    /// new party cast.
    /// </summary>
    void ShieldDestroy()
    {
        for (int i = 0; i < mShieldObj.Count; i++)
        {
            //방패 파괴
            if (mShieldObj[i] != null)
            {
                Destroy(mShieldObj[i]);
            }
        }
        mShieldObj.Clear();

        // One second after the shields go, mTinaShield is set back to true.
        Invoke("TinaShieldState", 1);
    }

    /// <summary>
    /// Sets mTinaShield to true on every hero in a snapshot of the hero list.
    /// </summary>
    void TinaShieldState()
    {
        List<GameObject> list = new List<GameObject>(mWantedController.mHeroObj);

        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null)
            {
                list[i].GetComponent<csHeroBase>().mTinaShield = true;
            }
        }
    }

    /// <summary>
    /// The one-second re-arm is scheduled whether or not the boss shield still existed.
    /// </summary>
    void WantedShieldDestroy()
    {
        if (mWantedShieldObj != null)
            Destroy(mWantedShieldObj);

            Invoke("WantedTinaShieldState", 1);
    }

    /// <summary>
    /// Sets mTinaShield back to true on the boss, if it still exists.
    /// </summary>
    void WantedTinaShieldState()
    {
        if (mWantedController.mWantedObj != null)
        {
            mWantedController.mWantedBase.mTinaShield = true;
        }
    }

    /// <summary>
    /// One thunder strike: a random enemy is picked, and it is hit only if its X lies strictly
    /// between -1.75 and 1.75. Then the count goes up and the next strike is scheduled half a
    /// second later.
    /// </summary>
    void SkillThunder()
    {
        mEnemyObj = mWantedController.mEnemyContainer;

        if (mEnemyObj.Count > 0)
        {
            csBGMManager.PlayEffect("Sound_1_12_skill_thunder");
            // Random.Range with integers excludes the upper bound, so rand is always a valid index
            // of the current list.
            int rand = Random.Range(0, mEnemyObj.Count);

            if (mEnemyObj.Count > rand)
            {
                if (mEnemyObj[rand] != null)
                {
                    // An enemy outside the band is not hit, but the strike still counts toward the
                    // limit.
                    if (mEnemyObj[rand].transform.position.x > -1.75f)
                    {
                        if (mEnemyObj[rand].transform.position.x < 1.75f)
                        {
                            csHeroBase hero = mEnemyObj[rand].GetComponent<csHeroBase>();

                            GameObject thunderobj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(mThunderObj, string.Empty);
                            thunderobj.transform.position = new Vector3(mEnemyObj[rand].transform.position.x, 0, 0);
                            
                            int rand1 = (int)((float)mThunderAtt);

                            // The strike has no source object and uses the stored damage and crit
                            // flag.
                            hero.SubHp(rand1, mCri, null, false ,false , 0.2f , false, 0, 0f);
                        }
                    }
                }
            }
            
        }
        mThunderCount += 1;
        
        // Strikes repeat every 0.5 seconds until mThunderCount reaches mThunderMaxCount; if the
        // count already exceeds the limit, this one strike is the last.
        if (mThunderCount < mThunderMaxCount)
        {
            Invoke("SkillThunder", 0.5f);
        }
    }

    /// <summary>
    /// Starts Skill_71: it stores the scaled damage and source, deals one tick at once, then one
    /// tick per second until the duration ends. A cool-state flag stays true for 1.5 times the
    /// duration.
    /// </summary>
    public void HealResist(int _att, GameObject _obj)
    {
        mHealResist = true;
        mHealResistCoolState = true;
        mSkill_71_Obj = _obj;
        mSkill_71_Att = _att;
        float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_71", "SkillPer"));
        per *= 0.01f;
        // _att 400 with a SkillPer of 25 gives 100 damage per tick, truncated to an integer.
        mSkill_71_Att = (int)(mSkill_71_Att * per);

        float fValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_71", "SkillTime"));

        Invoke("HealResistEnd", fValue);
        // With a SkillTime of 10, the active flag clears at 10 seconds and the cool-state flag at
        // 15.
        Invoke("HealResistCoolTime", (fValue * 1.5f));
        Debug.Log("CoolTIme == " + (fValue * 1.5f).ToString());
        // The first tick runs immediately; the rest are scheduled from inside HealResistAtt.
        HealResistAtt();

        GameObject fx = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/" + "Skill_GolemFast", string.Empty);
        fx.transform.position = Vector3.zero;
        // The effect is destroyed when the skill's duration ends.
        Destroy(fx, fValue);
    }

    void HealResistEnd()
    {
        mHealResist = false;
    }

    void HealResistCoolTime()
    {
        mHealResistCoolState = false;
    }

    void HealResistAtt()
    {
        for (int i = 0; i < mWantedController.mEnemyContainer.Count; i++)
        {
            // Every entry in the enemy container must carry csCharacterBase, since SubHp is called
            // on each without a null check.
            mWantedController.mEnemyContainer[i].GetComponent<csCharacterBase>().SubHp(mSkill_71_Att, false, mSkill_71_Obj);
        }
        
        // Only reschedules while the skill is active, so the tick after HealResistEnd runs is the
        // last.
        if (mHealResist)
        {
            Invoke("HealResistAtt", 1);
        }
    }
}
