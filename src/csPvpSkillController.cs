/// <summary>
/// Carries out player-versus-player skills chosen by their "Skill_N" string: each Action method
/// matches the name, plays a sound, spawns an effect prefab through csGameObjectManager, reads
/// SkillPer or SkillTime for that skill from csGameInfoController, works out a damage or heal
/// number and hands it to csHeroBase or to the spawned effect's own controller. Where a branch
/// looks at the _wanted or _wantedEnemy flag, true means the caster belongs to
/// mPvpController.mEnemyObj, so ally and target lists swap and mEnemySkillAdd replaces mSkillAdd.
/// Timed effects are undone through Unity's Invoke with method-name strings, often in two stages,
/// so renaming a private callback silently stops its timer. mHeroObj and mEnemyObj are scratch
/// fields that several methods overwrite before use.
/// </summary>
public class csPvpSkillController : UnityEngine.MonoBehaviour {
    /// <summary>
    /// Scratch list for the hero side; Skill_3, Skill_37 and EnemyHealResistAtt point it at
    /// mPvpController.mHeroObj itself rather than a copy, so afterwards it is the same list
    /// instance the controller holds.
    /// </summary>
    public System.Collections.Generic.List<UnityEngine.GameObject> mHeroObj = new System.Collections.Generic.List<UnityEngine.GameObject>();
    /// <summary>
    /// Scratch list for the opposing side; the heal branches and HeroHealResistAtt alias
    /// mPvpController.mEnemyObj, while ActionSkillHellBoom and ActionSkillAggro replace it with a
    /// fresh copy, so what it holds depends on which of those methods ran last.
    /// </summary>
    public System.Collections.Generic.List<UnityEngine.GameObject> mEnemyObj = new System.Collections.Generic.List<UnityEngine.GameObject>();
    /// <summary>
    /// Source of both team lists; every side-based branch reads mHeroObj or mEnemyObj from here at
    /// call time, so this must be assigned before any such skill fires.
    /// </summary>
    public csPvPController mPvpController;
    /// <summary>
    /// Fractional damage bonus for hero-side casts: the bonus is Ceil(damage × mSkillAdd) added on
    /// top, so 124 damage with 0.5 becomes 124 + 62 = 186. In the branches that apply it alone, a
    /// value of zero or less adds nothing.
    /// </summary>
    public float mSkillAdd;
    /// <summary>
    /// The same fractional bonus, used instead of mSkillAdd when a branch's wanted flag is true,
    /// that is for casts by the mEnemyObj side.
    /// </summary>
    public float mEnemySkillAdd;
    /// <summary>
    /// Forwarded unchanged to aura, arrow, shower, thunder, meteor and fireball controllers and to
    /// SubHp in the Skill_66 branch; no formula in this class multiplies by it.
    /// </summary>
    public float mResistDown;
    private int mShieldTime;
    private int mWantedShieldTime;
    /// <summary>
    /// True while Skill_71 damage ticks for the hero side keep rescheduling; mHealResistCoolState
    /// is raised at the same moment but only cleared after 1.5 times SkillTime, so it outlasts
    /// mHealResist by half a duration.
    /// </summary>
    public bool mHealResist;
    public bool mHealResistCoolState;
    public bool mEnemyHealResist;
    public bool mEnemyHealResistCoolState;
    /// <summary>
    /// Per-tick Skill_71 damage, already scaled by SkillPer; kept on the instance because
    /// HeroHealResistAtt re-runs through Invoke, which cannot pass arguments.
    /// </summary>
    private int mSkill_71_Att;
    private int mEnemySkill_71_Att;
    /// <summary>
    /// Unit passed to SubHp as the damage source for every hero-side Skill_71 tick.
    /// </summary>
    private UnityEngine.GameObject mSkill_71_Obj;
    private UnityEngine.GameObject mEnemySkill_71_Obj;
    /// <summary>
    /// Shield effects created by one hero-side Skill_33 cast; while this list is non-empty a new
    /// Skill_33 cast for that side is ignored, and only ShieldDestroy empties it.
    /// </summary>
    private System.Collections.Generic.List<UnityEngine.GameObject> mShieldObj = new System.Collections.Generic.List<UnityEngine.GameObject>();
    /// <summary>
    /// Enemy-side counterpart of mShieldObj, emptied only by WantedShieldDestroy.
    /// </summary>
    private System.Collections.Generic.List<UnityEngine.GameObject> mWantedShieldObj = new System.Collections.Generic.List<UnityEngine.GameObject>();
    private string mThunderObj = string.Empty;
    /// <summary>
    /// Heals by _att after per-skill scaling, then adds Ceil(heal × _healAdd) when _healAdd is
    /// positive. _target must be non-null for Skill_1, Skill_2, Skill_4 and Skill_57, and
    /// _healingObj for Skill_4 and Skill_57, since both are dereferenced directly. An unmatched
    /// _type does nothing.
    /// </summary>
    public void ActionSkillHeal(string _type, UnityEngine.GameObject _target, int _att = 0, float _healAdd = 0, csHeroBase _healingObj = null, bool _wanted = false) {
        if (_type == "Skill_1") {
            csBGMManager.PlayEffect("Sound_1_02_skill_hill");
            UnityEngine.GameObject hillObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Heal");
            hillObj.transform.position = _target.transform.position;
            // SkillPer is read as a percentage string; float.Parse throws on a missing or
            // non-numeric value, and by then the sound has played and the heal effect already
            // exists.
            float skillPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
            skillPer *= .01f;
            // Rounds the multiplier up to the next tenth: SkillPer 123 gives 1.23, Ceil(12.3) is
            // 13, so about 1.3; with _att 95 the heal is Ceil(123.5) = 124.
            skillPer = UnityEngine.Mathf.Ceil(skillPer / .1f) * .1f;
            _att = (int)UnityEngine.Mathf.Ceil(_att * skillPer);
            // The boost is based on the already scaled heal and rounded up: 124 with _healAdd 0.5
            // adds 62 for 186. A _healAdd of zero or less leaves the heal unchanged.
            if(_healAdd > 0){
                float plus = _att;
                plus *= _healAdd;
                _att += (int)UnityEngine.Mathf.Ceil(plus);
            }
            _target.GetComponent<csHeroBase>().SkillHeal(_att);
        }else if (_type == "Skill_2") {
            // Identical to the Skill_1 branch except that SkillPer is read from the Skill_2 row:
            // single target, tenth-rounded multiplier, optional boost.
            csBGMManager.PlayEffect("Sound_1_02_skill_hill");
            UnityEngine.GameObject hillObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Heal");
            hillObj.transform.position = _target.transform.position;
            float skillPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
            skillPer *= .01f;
            skillPer = UnityEngine.Mathf.Ceil(skillPer / .1f) * .1f;
            _att = (int)UnityEngine.Mathf.Ceil(_att * skillPer);
            if(_healAdd > 0){
                float plus = _att;
                plus *= _healAdd;
                _att += (int)UnityEngine.Mathf.Ceil(plus);
            }
            _target.GetComponent<csHeroBase>().SkillHeal(_att);
        }else if (_type == "Skill_3") {
            csBGMManager.PlayEffect("Sound_1_02_skill_hill");
            // Refreshes the scratch fields by reference so the loops below walk the controller's
            // current team lists.
            mHeroObj = mPvpController.mHeroObj;
            mEnemyObj = mPvpController.mEnemyObj;
            float skillPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
            skillPer *= .01f;
            // Here the multiplier is rounded up to a whole number and then cast to int before
            // multiplying, so the heal stays integer: SkillPer 150 gives 1.5, Ceil makes it 2, and
            // _att 80 heals 160 per unit; SkillPer 0 gives a multiplier of 0 and heals nothing.
            skillPer = UnityEngine.Mathf.Ceil(skillPer);
            _att *= (int)skillPer;
            if(_healAdd > 0){
                float plus = _att;
                plus *= _healAdd;
                _att += (int)UnityEngine.Mathf.Ceil(plus);
            }
            // Heals the caster's own side: every non-null slot of mHeroObj without _wanted, every
            // non-null slot of mEnemyObj with it. Each healed unit gets its own effect at its
            // position.
            if(!_wanted){
                for (int x = 0; x < mHeroObj.Count; x++) {
                    if (mHeroObj.Count > x && mHeroObj[x] != null) {
                        UnityEngine.GameObject hillObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Heal");
                        hillObj.transform.position = mHeroObj[x].transform.position;
                        mHeroObj[x].GetComponent<csHeroBase>().SkillHeal(_att);
                    }
                }
            }else{
                for (int x = 0; x < mEnemyObj.Count; x++) {
                    if (mEnemyObj.Count > x && mEnemyObj[x] != null) {
                        UnityEngine.GameObject hillObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Heal");
                        hillObj.transform.position = mEnemyObj[x].transform.position;
                        mEnemyObj[x].GetComponent<csHeroBase>().SkillHeal(_att);
                    }
                }
            }
        }else if (_type == "Skill_4") {
            csBGMManager.PlayEffect("Sound_1_03_skill_hill_field");
            // Spawns a ground field and hands the heal to csHealingFieldController; this method
            // only configures it, and how the field applies mHeal is decided there. The field
            // object is stored on _healingObj.
            UnityEngine.GameObject skillObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_HealGround");
            _healingObj.mHealingFieldObj = skillObj;
            skillObj.transform.position = _target.transform.position;
            // The field's unit list is the caster's side, given as the controller's list instance,
            // so units added to or removed from that list later are visible to the field.
            if(_wanted){
                skillObj.GetComponent<csHealingFieldController>().mHeroObj = mPvpController.mEnemyObj;
            }else{
                skillObj.GetComponent<csHealingFieldController>().mHeroObj = mPvpController.mHeroObj;
            }
            // Unlike the other heal branches, Skill_4 reads no SkillPer; only _healAdd changes the
            // raw _att.
            if(_healAdd > 0){
                float plus = _att;
                plus *= _healAdd;
                _att += (int)UnityEngine.Mathf.Ceil(plus);
            }
            skillObj.GetComponent<csHealingFieldController>().mHeal = _att;
            skillObj.GetComponent<csHealingFieldController>().mWanted = _wanted;
            // StartHealingField comes last, after mHealingFieldObj, position, list, mHeal and
            // mWanted are all set.
            skillObj.GetComponent<csHealingFieldController>().StartHealingField();
        }else if (_type == "Skill_37") {
            csBGMManager.PlayEffect("Sound_1_02_skill_hill");
            mHeroObj = mPvpController.mHeroObj;
            mEnemyObj = mPvpController.mEnemyObj;
            float skillPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
            skillPer *= .01f;
            // Rounds the multiplier up to the next hundredth instead of the next tenth: SkillPer
            // 132.5 gives 1.325, Ceil(132.5) is 133, so 1.33; _att 50 then heals Ceil(66.5) = 67.
            skillPer = UnityEngine.Mathf.Ceil(skillPer / .01f) * .01f;
            _att = (int)UnityEngine.Mathf.Ceil(_att * skillPer);
            if(_healAdd > 0){
                float plus = _att;
                plus *= _healAdd;
                _att += (int)UnityEngine.Mathf.Ceil(plus);
            }
            // Same side choice as Skill_3: the hero list without _wanted, the enemy list with it,
            // skipping null slots.
            if(!_wanted){
                for (int x = 0; x < mHeroObj.Count; x++) {
                    if (mHeroObj.Count > x && mHeroObj[x] != null) {
                        UnityEngine.GameObject hillObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Heal");
                        hillObj.transform.position = mHeroObj[x].transform.position;
                        mHeroObj[x].GetComponent<csHeroBase>().SkillHeal(_att);
                    }
                }
            }else{
                for (int x = 0; x < mEnemyObj.Count; x++) {
                    if (mEnemyObj.Count > x && mEnemyObj[x] != null) {
                        UnityEngine.GameObject hillObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Heal");
                        hillObj.transform.position = mEnemyObj[x].transform.position;
                        mEnemyObj[x].GetComponent<csHeroBase>().SkillHeal(_att);
                    }
                }
            }
        }else if (_type == "Skill_57") {
            // Scales like Skill_37 with hundredth rounding and the optional boost, then passes the
            // amount to csHealingField_2_Controller; unlike Skill_4 it gives the field no unit
            // list, only mWanted and mHeal.
            csBGMManager.PlayEffect("Sound_1_03_skill_hill_field");
            float skillPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
            skillPer *= .01f;
            skillPer = UnityEngine.Mathf.Ceil(skillPer / .01f) * .01f;
            _att = (int)UnityEngine.Mathf.Ceil(_att * skillPer);
            if(_healAdd > 0){
                float plus = _att;
                plus *= _healAdd;
                _att += (int)UnityEngine.Mathf.Ceil(plus);
            }
            UnityEngine.GameObject skillObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_HealGround_2");
            // The field object is stored on _healingObj, which must therefore be non-null.
            _healingObj.mHealingFieldObj = skillObj;
            skillObj.transform.position = _target.transform.position;
            skillObj.GetComponent<csHealingField_2_Controller>().mWanted = _wanted;
            skillObj.GetComponent<csHealingField_2_Controller>().mHeal = _att;
            skillObj.GetComponent<csHealingField_2_Controller>().StartHealingField();
        }
    }
    /// <summary>
    /// Single-target hits for Skill_5, Skill_6 and Skill_7: a smash effect on _target facing _dir,
    /// damage from a whole-number multiplier plus the caster side's bonus, applied through SubHp
    /// with _hero as source. A null _target makes every branch do nothing.
    /// </summary>
    public void ActionSkillBash(string _type, bool _dir, UnityEngine.GameObject _target, UnityEngine.GameObject _hero, int _att, bool _cri, int _plus = 0, bool _wantedEnemy = false) {
        if (_type == "Skill_5") {
            if (_target != null) {
                csBGMManager.PlayEffect("Sound_1_06_skill_critical");
                UnityEngine.Debug.Log("Smash");
                UnityEngine.GameObject smash = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Smash");
                smash.transform.position = _target.transform.position;
                // _dir true leaves the effect unrotated; false turns it 180 degrees about Y so it
                // faces the other way.
                if (_dir) {
                    smash.transform.rotation = UnityEngine.Quaternion.Euler(0, 0, 0);
                } else {
                    smash.transform.rotation = UnityEngine.Quaternion.Euler(0, 180, 0);
                }
                csHeroBase targetScript = _target.GetComponent<csHeroBase>();
                float skillPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                skillPer *= .01f;
                // Whole-number multiplier: SkillPer 150 rounds up to 2, so _att 80 deals 160
                // before the bonus; SkillPer 40 rounds up to 1 and SkillPer 0 gives 0 damage.
                skillPer = UnityEngine.Mathf.Ceil(skillPer);
                int calAtt = (int)UnityEngine.Mathf.Ceil(_att * skillPer);
                // _wantedEnemy here only chooses which side's bonus is added; the target is
                // whatever the caller passed.
                if (_wantedEnemy) {
                    if(mEnemySkillAdd > 0){
                        float calMgc = calAtt;
                        calMgc *= mEnemySkillAdd;
                        calAtt += (int)UnityEngine.Mathf.Ceil(calMgc);
                    }
                }else{
                    if(mSkillAdd > 0){
                        float calMgc = calAtt;
                        calMgc *= mSkillAdd;
                        calAtt += (int)UnityEngine.Mathf.Ceil(calMgc);
                    }
                }
                targetScript.SubHp(calAtt, _cri, _hero, false, false, .2f, false, 0);
            }
        } else if (_type == "Skill_6") {
            // Same computation as Skill_5, read from the Skill_6 row, with the same SubHp
            // arguments.
            if (_target != null) {
                csBGMManager.PlayEffect("Sound_1_06_skill_critical");
                UnityEngine.GameObject smash = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Smash");
                smash.transform.position = _target.transform.position;
                if (_dir) {
                    smash.transform.rotation = UnityEngine.Quaternion.Euler(0, 0, 0);
                } else {
                    smash.transform.rotation = UnityEngine.Quaternion.Euler(0, 180, 0);
                }
                csHeroBase targetScript = _target.GetComponent<csHeroBase>();
                float skillPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                skillPer *= .01f;
                skillPer = UnityEngine.Mathf.Ceil(skillPer);
                int calAtt = (int)UnityEngine.Mathf.Ceil(_att * skillPer);
                if (_wantedEnemy) {
                    if(mEnemySkillAdd > 0){
                        float calMgc = calAtt;
                        calMgc *= mEnemySkillAdd;
                        calAtt += (int)UnityEngine.Mathf.Ceil(calMgc);
                    }
                }else{
                    if(mSkillAdd > 0){
                        float calMgc = calAtt;
                        calMgc *= mSkillAdd;
                        calAtt += (int)UnityEngine.Mathf.Ceil(calMgc);
                    }
                }
                targetScript.SubHp(calAtt, _cri, _hero, false, false, .2f, false, 0);
            }
        } else if (_type == "Skill_7") {
            if (_target != null) {
                csBGMManager.PlayEffect("Sound_1_06_skill_critical");
                UnityEngine.GameObject smash = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Smash");
                smash.transform.position = _target.transform.position;
                if (_dir) {
                    smash.transform.rotation = UnityEngine.Quaternion.Euler(0, 0, 0);
                } else {
                    smash.transform.rotation = UnityEngine.Quaternion.Euler(0, 180, 0);
                }
                csHeroBase targetScript = _target.GetComponent<csHeroBase>();
                float skillPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                skillPer *= .01f;
                skillPer = UnityEngine.Mathf.Ceil(skillPer);
                int calAtt = (int)UnityEngine.Mathf.Ceil(_att * skillPer);
                if (_wantedEnemy) {
                    if(mEnemySkillAdd > 0){
                        float calMgc = calAtt;
                        calMgc *= mEnemySkillAdd;
                        calAtt += (int)UnityEngine.Mathf.Ceil(calMgc);
                    }
                }else{
                    if(mSkillAdd > 0){
                        float calMgc = calAtt;
                        calMgc *= mSkillAdd;
                        calAtt += (int)UnityEngine.Mathf.Ceil(calMgc);
                    }
                }
                // Skill_7 matches Skill_5 and Skill_6 in its damage math and differs only in the
                // argument set it passes to SubHp.
                targetScript.SubHp(calAtt, _cri, _hero, true, false, 0, false, 0, 0, false, false, true);
            }
        }
    }
    /// <summary>
    /// Launches an aura effect from the caster and configures its csHeroSwordAuraController with
    /// the source, target offset, side flags and final damage; this method applies no damage
    /// itself. Nothing happens when _hero is null or its csHeroBase reports mDie.
    /// </summary>
    public void ActionSkillSwordAura(string _type, bool _dir, UnityEngine.GameObject _hero, int _att, bool _cri, int _plus = 0, float _skillUpItem = 0, bool _wantedEnemy = false) {
        if (_hero != null && !_hero.GetComponent<csHeroBase>().mDie) {
            if (_type == "Skill_8") {
                csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");
                UnityEngine.GameObject skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Sword01");
                UnityEngine.Vector3 targetPoition = UnityEngine.Vector3.zero;
                UnityEngine.Vector3 heroPosition = _hero.transform.position;
                // The aura starts at ground height, 0.2 units ahead of the caster on x in the
                // facing direction, and gets a target offset of +1.8 or -1.8 on x.
                heroPosition.y = 0;
                if (_dir) {
                    heroPosition.x += .2f;
                    targetPoition.x = 1.8f;
                    skill.transform.rotation = UnityEngine.Quaternion.Euler(0, 0, 0);
                } else {
                    heroPosition.x -= .2f;
                    targetPoition.x = -1.8f;
                    skill.transform.rotation = UnityEngine.Quaternion.Euler(0, 180, 0);
                }
                skill.transform.position = heroPosition;
                csHeroSwordAuraController scr = skill.GetComponent<csHeroSwordAuraController>();
                scr.mHeroObj = _hero;
                scr.mTargetPos = targetPoition;
                scr.mAttPlus = _plus;
                scr.mResistDown = mResistDown;
                // mWantedState is set true in every aura and drill branch; only mWantedEnemy
                // carries which side cast it.
                scr.mWantedState = true;
                scr.mWantedEnemy = _wantedEnemy;
                float skillPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                skillPer *= .01f;
                skillPer = UnityEngine.Mathf.Ceil(skillPer);
                int calAtt = (int)UnityEngine.Mathf.Ceil(_att * skillPer);
                if (_wantedEnemy) {
                    if(mEnemySkillAdd > 0){
                        float calMgc = calAtt;
                        calMgc *= mEnemySkillAdd;
                        calAtt += (int)UnityEngine.Mathf.Ceil(calMgc);
                    }
                }else{
                    if(mSkillAdd > 0){
                        float calMgc = calAtt;
                        calMgc *= mSkillAdd;
                        calAtt += (int)UnityEngine.Mathf.Ceil(calMgc);
                    }
                }
                scr.mCri = _cri;
                scr.mAtt = calAtt;
                scr.mIsPlay = true;
            } else if (_type == "Skill_9") {
                csBGMManager.PlayEffect("Sound_1_07_skill_black_aura");
                UnityEngine.GameObject skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Sword02");
                UnityEngine.Vector3 targetPoition = UnityEngine.Vector3.zero;
                UnityEngine.Vector3 heroPosition = _hero.transform.position;
                heroPosition.y = 0;
                if (_dir) {
                    heroPosition.x += .2f;
                    targetPoition.x = 1.8f;
                    skill.transform.rotation = UnityEngine.Quaternion.Euler(0, 0, 0);
                } else {
                    heroPosition.x -= .2f;
                    targetPoition.x = -1.8f;
                    skill.transform.rotation = UnityEngine.Quaternion.Euler(0, 180, 0);
                }
                skill.transform.position = heroPosition;
                csHeroSwordAuraController scr = skill.GetComponent<csHeroSwordAuraController>();
                scr.mHeroObj = _hero;
                scr.mTargetPos = targetPoition;
                scr.mAttPlus = _plus;
                scr.mResistDown = mResistDown;
                scr.mWantedState = true;
                scr.mWantedEnemy = _wantedEnemy;
                float skillPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                skillPer *= .01f;
                skillPer = UnityEngine.Mathf.Ceil(skillPer);
                int calAtt = (int)UnityEngine.Mathf.Ceil(_att * skillPer);
                // From Skill_9 on, the side bonus is added to the caller's _skillUpItem and the
                // sum is applied once: _skillUpItem 0.25 plus mSkillAdd 0.25 gives 0.5, so 124
                // becomes 186. A negative side bonus can cancel a positive item value here.
                if (_wantedEnemy) {
                    _skillUpItem += mEnemySkillAdd;
                }else{
                    _skillUpItem += mSkillAdd;
                }
                if(_skillUpItem > 0){
                    float calMgc = calAtt;
                    calMgc *= _skillUpItem;
                    calAtt += (int)UnityEngine.Mathf.Ceil(calMgc);
                }
                scr.mAtt = calAtt;
                scr.mIsPlay = true;
                scr.mCri = _cri;
            }else if (_type == "Skill_10") {
                csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");
                // Skill_10 also marks the caster for repeated attacks: mIsAgainAttack on, animator
                // speed 4 and a fixed cap of 6 in mMaxAgainAttack; how those fields are consumed
                // is left to csHeroBase.
                _hero.GetComponent<csHeroBase>().mIsAgainAttack = true;
                _hero.GetComponent<csHeroBase>().mAnimation.mAnimator.speed = 4;
                _hero.GetComponent<csHeroBase>().mMaxAgainAttack = 6;
                UnityEngine.GameObject skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Sword01");
                UnityEngine.Vector3 targetPoition = UnityEngine.Vector3.zero;
                UnityEngine.Vector3 heroPosition = _hero.transform.position;
                heroPosition.y = 0;
                if (_dir) {
                    heroPosition.x += .2f;
                    targetPoition.x = 1.8f;
                    skill.transform.rotation = UnityEngine.Quaternion.Euler(0, 0, 0);
                } else {
                    heroPosition.x -= .2f;
                    targetPoition.x = -1.8f;
                    skill.transform.rotation = UnityEngine.Quaternion.Euler(0, 180, 0);
                }
                skill.transform.position = heroPosition;
                csHeroSwordAuraController scr = skill.GetComponent<csHeroSwordAuraController>();
                scr.mHeroObj = _hero;
                scr.mTargetPos = targetPoition;
                scr.mAttPlus = _plus;
                scr.mResistDown = mResistDown;
                scr.mWantedState = true;
                scr.mWantedEnemy = _wantedEnemy;
                float skillPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                skillPer *= .01f;
                skillPer = UnityEngine.Mathf.Ceil(skillPer);
                int calAtt = (int)UnityEngine.Mathf.Ceil(_att * skillPer);
                if (_wantedEnemy) {
                    _skillUpItem += mEnemySkillAdd;
                }else{
                    _skillUpItem += mSkillAdd;
                }
                if(_skillUpItem > 0){
                    float calMgc = calAtt;
                    calMgc *= _skillUpItem;
                    calAtt += (int)UnityEngine.Mathf.Ceil(calMgc);
                }
                scr.mAtt = calAtt;
                scr.mIsPlay = true;
                scr.mCri = _cri;
            }else if (_type == "Skill_11") {
                // Same as Skill_9 apart from the sound and the Skill_Sword03 prefab.
                csBGMManager.PlayEffect("Sound_1_08_skill_white_aura");
                UnityEngine.GameObject skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Sword03");
                UnityEngine.Vector3 targetPoition = UnityEngine.Vector3.zero;
                UnityEngine.Vector3 heroPosition = _hero.transform.position;
                heroPosition.y = 0;
                if (_dir) {
                    heroPosition.x += .2f;
                    targetPoition.x = 1.8f;
                    skill.transform.rotation = UnityEngine.Quaternion.Euler(0, 0, 0);
                } else {
                    heroPosition.x -= .2f;
                    targetPoition.x = -1.8f;
                    skill.transform.rotation = UnityEngine.Quaternion.Euler(0, 180, 0);
                }
                skill.transform.position = heroPosition;
                csHeroSwordAuraController scr = skill.GetComponent<csHeroSwordAuraController>();
                scr.mHeroObj = _hero;
                scr.mTargetPos = targetPoition;
                scr.mAttPlus = _plus;
                scr.mResistDown = mResistDown;
                scr.mWantedState = true;
                scr.mWantedEnemy = _wantedEnemy;
                float skillPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                skillPer *= .01f;
                skillPer = UnityEngine.Mathf.Ceil(skillPer);
                int calAtt = (int)UnityEngine.Mathf.Ceil(_att * skillPer);
                if (_wantedEnemy) {
                    _skillUpItem += mEnemySkillAdd;
                }else{
                    _skillUpItem += mSkillAdd;
                }
                if(_skillUpItem > 0){
                    float calMgc = calAtt;
                    calMgc *= _skillUpItem;
                    calAtt += (int)UnityEngine.Mathf.Ceil(calMgc);
                }
                scr.mAtt = calAtt;
                scr.mIsPlay = true;
                scr.mCri = _cri;
            }
        }
    }
    public void ActionSkillWhirlwind(string _type) {
        if (_type == "Skill_12") { 
        } else if (_type == "Skill_13") { 
        }
    }
    /// <summary>
    /// Arrow-type skills: projectiles, drills, arrow showers, a direct hit and a side-wide blast,
    /// each scaled by its own rounding rule and the caster side's bonus. Nothing happens when _hero
    /// is null or dead; the shower and direct-hit branches also need a non-null _target.
    /// </summary>
    public void ActionSkillArrow(string _type, UnityEngine.GameObject _target, int _att, UnityEngine.GameObject _hero, bool _cri, bool _dir = true, int _plus = 0, float _skillUpItem = 0, bool _wantedEnemy = false) {
        if (_hero != null && !_hero.GetComponent<csHeroBase>().mDie) {
            if (_type == "Skill_14") {
                csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");
                _hero.GetComponent<csHeroBase>().mIsAgainAttack = true;
                _hero.GetComponent<csHeroBase>().mAnimation.mAnimator.speed = 4;
                // For Skill_14 and Skill_15 the SkillPer column is used as the repeat-attack count
                // and parsed with int.Parse, so that row must hold a whole number; a decimal value
                // throws.
                int againAttack = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                _hero.GetComponent<csHeroBase>().mMaxAgainAttack = againAttack;
                UnityEngine.GameObject arrow = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skil_ArrowBase");
                arrow.transform.localScale = new UnityEngine.Vector3(1, 1, 1);
                UnityEngine.Vector3 heroVec = UnityEngine.Vector3.zero;
                if (_dir) {
                    // The arrow starts 0.1 ahead of the caster on x with y and z forced to 0;
                    // heroVec of +1.6 or -1.6 on x goes to ShowSkill together with the damage.
                    arrow.transform.position = new UnityEngine.Vector3(_hero.transform.position.x + .1f, 0, 0);
                    arrow.transform.rotation = UnityEngine.Quaternion.Euler(0, 0, 0);
                    heroVec = new UnityEngine.Vector3(1.6f, 0, 0);
                } else {
                    arrow.transform.position = new UnityEngine.Vector3(_hero.transform.position.x - .1f, 0, 0);
                    arrow.transform.rotation = UnityEngine.Quaternion.Euler(0, 180, 0);
                    heroVec = new UnityEngine.Vector3(-1.6f, 0, 0);
                }
                // Skill_14 and Skill_15 apply no SkillPer scaling to damage: _att goes in raw and
                // only the side bonus is added.
                int calAtt = _att;
                if (_wantedEnemy) {
                    if(mEnemySkillAdd > 0){
                        float calMgc = calAtt;
                        calMgc *= mEnemySkillAdd;
                        calAtt += (int)UnityEngine.Mathf.Ceil(calMgc);
                    }
                }else{
                    if(mSkillAdd > 0){
                        float calMgc = calAtt;
                        calMgc *= mSkillAdd;
                        calAtt += (int)UnityEngine.Mathf.Ceil(calMgc);
                    }
                }
                arrow.GetComponent<csSkillArrowController>().ShowSkill(_hero, heroVec, calAtt, _cri, false, _plus, mResistDown, true, _wantedEnemy);
            }
            // This is a separate if rather than else-if, so after a Skill_14 cast the rest of the
            // chain is still tested; since the names differ, at most one branch runs.
            if (_type == "Skill_15") {
                csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");
                _hero.GetComponent<csHeroBase>().mIsAgainAttack = true;
                _hero.GetComponent<csHeroBase>().mAnimation.mAnimator.speed = 4;
                int againAttack = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                _hero.GetComponent<csHeroBase>().mMaxAgainAttack = againAttack;
                UnityEngine.GameObject arrow = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skil_ArrowBase");
                arrow.transform.localScale = new UnityEngine.Vector3(1, 1, 1);
                UnityEngine.Vector3 heroVec = UnityEngine.Vector3.zero;
                if (_dir) {
                    arrow.transform.position = new UnityEngine.Vector3(_hero.transform.position.x + .1f, 0, 0);
                    arrow.transform.rotation = UnityEngine.Quaternion.Euler(0, 0, 0);
                    heroVec = new UnityEngine.Vector3(1.6f, 0, 0);
                } else {
                    arrow.transform.position = new UnityEngine.Vector3(_hero.transform.position.x - .1f, 0, 0);
                    arrow.transform.rotation = UnityEngine.Quaternion.Euler(0, 180, 0);
                    heroVec = new UnityEngine.Vector3(-1.6f, 0, 0);
                }
                int calAtt = _att;
                if (_wantedEnemy) {
                    if(mEnemySkillAdd > 0){
                        float calMgc = calAtt;
                        calMgc *= mEnemySkillAdd;
                        calAtt += (int)UnityEngine.Mathf.Ceil(calMgc);
                    }
                }else{
                    if(mSkillAdd > 0){
                        float calMgc = calAtt;
                        calMgc *= mSkillAdd;
                        calAtt += (int)UnityEngine.Mathf.Ceil(calMgc);
                    }
                }
                arrow.GetComponent<csSkillArrowController>().ShowSkill(_hero, heroVec, calAtt, _cri, false, _plus, mResistDown, true, _wantedEnemy);
            } else if (_type == "Skill_16") {
                csBGMManager.PlayEffect("Sound_1_05_skill_arrow_drill");
                UnityEngine.GameObject skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_drill");
                skill.transform.localScale = new UnityEngine.Vector3(1, 1, 1);
                UnityEngine.Vector3 targetPoition = UnityEngine.Vector3.zero;
                UnityEngine.Vector3 heroPosition = _hero.transform.position;
                heroPosition.y = 0;
                if (_dir) {
                    heroPosition.x += .2f;
                    targetPoition.x = 1.8f;
                    skill.transform.rotation = UnityEngine.Quaternion.Euler(0, 0, 0);
                } else {
                    heroPosition.x -= .2f;
                    targetPoition.x = -1.8f;
                    skill.transform.rotation = UnityEngine.Quaternion.Euler(0, 180, 0);
                }
                skill.transform.position = heroPosition;
                // The drill reuses csHeroSwordAuraController and is placed exactly like an aura;
                // what sets it apart is the knock value below.
                csHeroSwordAuraController scr = skill.GetComponent<csHeroSwordAuraController>();
                scr.mHeroObj = _hero;
                scr.mTargetPos = targetPoition;
                float skillPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                skillPer *= .01f;
                skillPer = UnityEngine.Mathf.Ceil(skillPer);
                int calAtt = (int)UnityEngine.Mathf.Ceil(_att * skillPer);
                if (_wantedEnemy) {
                    if(mEnemySkillAdd > 0){
                        float calMgc = calAtt;
                        calMgc *= mEnemySkillAdd;
                        calAtt += (int)UnityEngine.Mathf.Ceil(calMgc);
                    }
                }else{
                    if(mSkillAdd > 0){
                        float calMgc = calAtt;
                        calMgc *= mSkillAdd;
                        calAtt += (int)UnityEngine.Mathf.Ceil(calMgc);
                    }
                }
                scr.mWantedState = true;
                scr.mWantedEnemy = _wantedEnemy;
                scr.mAtt = calAtt;
                scr.mIsPlay = true;
                scr.mCri = _cri;
                // mKnockValue 0.4 is set only by the two drill branches; the aura branches leave
                // it at whatever the prefab holds.
                scr.mKnockValue = .4f;
                scr.mAttPlus = _plus;
                scr.mResistDown = mResistDown;
            } else if (_type == "Skill_17") {
                csBGMManager.PlayEffect("Sound_1_05_skill_arrow_drill");
                UnityEngine.GameObject skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_drill");
                skill.transform.localScale = new UnityEngine.Vector3(1, 1, 1);
                UnityEngine.Vector3 targetPoition = UnityEngine.Vector3.zero;
                UnityEngine.Vector3 heroPosition = _hero.transform.position;
                heroPosition.y = 0;
                if (_dir) {
                    heroPosition.x += .2f;
                    targetPoition.x = 1.8f;
                    skill.transform.rotation = UnityEngine.Quaternion.Euler(0, 0, 0);
                } else {
                    heroPosition.x -= .2f;
                    targetPoition.x = -1.8f;
                    skill.transform.rotation = UnityEngine.Quaternion.Euler(0, 180, 0);
                }
                skill.transform.position = heroPosition;
                csHeroSwordAuraController scr = skill.GetComponent<csHeroSwordAuraController>();
                scr.mHeroObj = _hero;
                scr.mTargetPos = targetPoition;
                float skillPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                skillPer *= .01f;
                skillPer = UnityEngine.Mathf.Ceil(skillPer);
                int calAtt = (int)UnityEngine.Mathf.Ceil(_att * skillPer);
                if (_wantedEnemy) {
                    if(mEnemySkillAdd > 0){
                        float calMgc = calAtt;
                        calMgc *= mEnemySkillAdd;
                        calAtt += (int)UnityEngine.Mathf.Ceil(calMgc);
                    }
                }else{
                    if(mSkillAdd > 0){
                        float calMgc = calAtt;
                        calMgc *= mSkillAdd;
                        calAtt += (int)UnityEngine.Mathf.Ceil(calMgc);
                    }
                }
                scr.mWantedState = true;
                scr.mWantedEnemy = _wantedEnemy;
                scr.mAtt = calAtt;
                scr.mCri = _cri;
                scr.mKnockValue = .4f;
                scr.mIsPlay = true;
                scr.mAttPlus = _plus;
                scr.mResistDown = mResistDown;
            } else if (_type == "Skill_18") {
                if (_target != null) {
                    csBGMManager.PlayEffect("Sound_1_10_skill_arrow_rain");
                    UnityEngine.GameObject shawer = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_ArrowShawer");
                    shawer.transform.position = _target.transform.position;
                    float skillPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                    skillPer *= .01f;
                    // Skill_18 rounds the multiplier up to the next tenth, like Skill_1; the
                    // shower is placed on the target and receives the damage through
                    // ShowArrowShawer.
                    skillPer = UnityEngine.Mathf.Ceil(skillPer / .1f) * .1f;
                    int calAtt = (int)UnityEngine.Mathf.Ceil(_att * skillPer);
                    if (_wantedEnemy) {
                        if(mEnemySkillAdd > 0){
                            float calMgc = calAtt;
                            calMgc *= mEnemySkillAdd;
                            calAtt += (int)UnityEngine.Mathf.Ceil(calMgc);
                        }
                    }else{
                        if(mSkillAdd > 0){
                            float calMgc = calAtt;
                            calMgc *= mSkillAdd;
                            calAtt += (int)UnityEngine.Mathf.Ceil(calMgc);
                        }
                    }
                    shawer.GetComponent<csArrowShawerController>().ShowArrowShawer(calAtt, _hero, _cri , _plus, mResistDown, true, _wantedEnemy);
                }
            } else if (_type == "Skill_19") {
                if (_target != null) {
                    csBGMManager.PlayEffect("Sound_1_10_skill_arrow_rain");
                    UnityEngine.GameObject shawer = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_ArrowShawer");
                    shawer.transform.position = _target.transform.position;
                    float skillPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                    skillPer *= .01f;
                    // Skill_19 is Skill_18 with hundredth rounding, so SkillPer 132.5 gives 1.33
                    // instead of 1.4.
                    skillPer = UnityEngine.Mathf.Ceil(skillPer / .01f) * .01f;
                    int calAtt = (int)UnityEngine.Mathf.Ceil(_att * skillPer);
                    if (_wantedEnemy) {
                        if(mEnemySkillAdd > 0){
                            float calMgc = calAtt;
                            calMgc *= mEnemySkillAdd;
                            calAtt += (int)UnityEngine.Mathf.Ceil(calMgc);
                        }
                    }else{
                        if(mSkillAdd > 0){
                            float calMgc = calAtt;
                            calMgc *= mSkillAdd;
                            calAtt += (int)UnityEngine.Mathf.Ceil(calMgc);
                        }
                    }
                    shawer.GetComponent<csArrowShawerController>().ShowArrowShawer(calAtt, _hero, _cri , _plus, mResistDown, true, _wantedEnemy);
                }
            }else if (_type == "Skill_49") {
                if (_target != null) {
                    // Skill_49 spawns no effect and plays no sound; the hundredth-rounded damage
                    // is dealt straight to _target through SubHp.
                    float skillPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                    skillPer *= .01f;
                    skillPer = UnityEngine.Mathf.Ceil(skillPer / .01f) * .01f;
                    int calAtt = (int)UnityEngine.Mathf.Ceil(_att * skillPer);
                    if (_wantedEnemy) {
                        if(mEnemySkillAdd > 0){
                            float calMgc = calAtt;
                            calMgc *= mEnemySkillAdd;
                            calAtt += (int)UnityEngine.Mathf.Ceil(calMgc);
                        }
                    }else{
                        if(mSkillAdd > 0){
                            float calMgc = calAtt;
                            calMgc *= mSkillAdd;
                            calAtt += (int)UnityEngine.Mathf.Ceil(calMgc);
                        }
                    }
                    _target.GetComponent<csHeroBase>().SubHp(calAtt, _cri, _hero, true, false, 0, false , _plus, 0, true);
                }
            } else if (_type == "Skill_66") {
                csBGMManager.PlayEffect("Sound_1_19_skill_boss5_volcano");
                UnityEngine.GameObject arrow = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_HellBoom");
                arrow.transform.localScale = new UnityEngine.Vector3(1, 1, 1);
                float skillPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                skillPer *= .01f;
                skillPer = UnityEngine.Mathf.Ceil(skillPer);
                // (int)skillPer truncates the already ceiled multiplier, so the product stays
                // integer: SkillPer 250 gives 3, and _att 40 deals 120 before bonuses.
                int calAtt = _att * (int)skillPer;
                if (_wantedEnemy) {
                    _skillUpItem += mEnemySkillAdd;
                }else{
                    _skillUpItem += mSkillAdd;
                }
                if(_skillUpItem > 0){
                    float calMgc = calAtt;
                    calMgc *= _skillUpItem;
                    calAtt += (int)UnityEngine.Mathf.Ceil(calMgc);
                }
                System.Collections.Generic.List<UnityEngine.GameObject> enemyObj = new System.Collections.Generic.List<UnityEngine.GameObject>();
                if(_wantedEnemy){
                    // enemyObj ends up as the controller's own list, not a copy, and the loop
                    // calls GetComponent on each slot without a null check, so every slot must
                    // hold a live unit for all of them to be hit.
                    enemyObj = mPvpController.mHeroObj;
                }else{
                    enemyObj = mPvpController.mEnemyObj;
                }
                for (int i = 0; i < enemyObj.Count; i++) {
                    csHeroBase targetScript = enemyObj[i].GetComponent<csHeroBase>();
                    targetScript.SubHp(calAtt, _cri, _hero, false, false, 0, false, _plus, mResistDown);
                }
            }
        }
    }
    /// <summary>
    /// Magic skills: fireballs, chained thunder, a meteor, a paper shower and a side-specific blue
    /// fire. Nothing happens when _hero is null or dead; Skill_24 and Skill_52 additionally need a
    /// non-null _target.
    /// </summary>
    public void ActionSkillMagic(string _type, int _att, UnityEngine.GameObject _hero, UnityEngine.GameObject _target, bool _cri, bool _dir = true, int _plus = 0, float _skillUpItem = 0, bool _wantedEnemy = false) {
        if (_hero != null && !_hero.GetComponent<csHeroBase>().mDie) {
            if (_type == "Skill_20") {
                csBGMManager.PlayEffect("Sound_1_11_skill_fire");
                UnityEngine.GameObject fireBall = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Fireball");
                fireBall.transform.localScale = new UnityEngine.Vector3(1, 1, 1);
                UnityEngine.Vector3 heroVec = UnityEngine.Vector3.zero;
                if (_dir) {
                    fireBall.transform.position = new UnityEngine.Vector3(_hero.transform.position.x + .1f, 0, 0);
                    fireBall.transform.rotation = UnityEngine.Quaternion.Euler(0, 0, 0);
                    heroVec = new UnityEngine.Vector3(1.6f, 0, 0);
                } else {
                    fireBall.transform.position = new UnityEngine.Vector3(_hero.transform.position.x - .1f, 0, 0);
                    fireBall.transform.rotation = UnityEngine.Quaternion.Euler(0, 180, 0);
                    heroVec = new UnityEngine.Vector3(-1.6f, 0, 0);
                }
                // The fireball's Animator is looked up in its children and handed to ShowFireBall.
                UnityEngine.Animator anim = fireBall.GetComponentInChildren<UnityEngine.Animator>();
                // mSelectEnemy gets the opposing team's list instance: the hero list for a wanted
                // cast, the enemy list otherwise.
                if(_wantedEnemy){
                    fireBall.GetComponent<csFireBallController>().mSelectEnemy = mPvpController.mHeroObj;
                }else{
                    fireBall.GetComponent<csFireBallController>().mSelectEnemy = mPvpController.mEnemyObj;
                }
                float skillPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                skillPer *= .01f;
                skillPer = UnityEngine.Mathf.Ceil(skillPer);
                int calAtt = (int)UnityEngine.Mathf.Ceil(_att * skillPer);
                if (_wantedEnemy) {
                    if(mEnemySkillAdd > 0){
                        float calMgc = calAtt;
                        calMgc *= mEnemySkillAdd;
                        calAtt += (int)UnityEngine.Mathf.Ceil(calMgc);
                    }
                }else{
                    if(mSkillAdd > 0){
                        float calMgc = calAtt;
                        calMgc *= mSkillAdd;
                        calAtt += (int)UnityEngine.Mathf.Ceil(calMgc);
                    }
                }
                fireBall.GetComponent<csFireBallController>().ShowFireBall(_hero,  calAtt, anim , heroVec, _cri, _plus, mResistDown, true, _wantedEnemy);
            } else if (_type == "Skill_21") {
                // Skill_21 to Skill_23 split the total across a fixed strike count of 6, 7 or 8,
                // truncating rather than rounding: _att 500 with SkillPer 250 gives 1250 / 6 =
                // 208.33, so 208 per strike before the bonus.
                int skillTargetCount = 6;
                string thunderObj = "skill/Skill_Thunder";
                int calDamge = _att;
                float skillPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                skillPer *= .01f;
                calDamge = (int)(calDamge * skillPer / skillTargetCount);
                if (_wantedEnemy) {
                    if(mEnemySkillAdd > 0){
                        float calMgc = calDamge;
                        calMgc *= mEnemySkillAdd;
                        calDamge += (int)UnityEngine.Mathf.Ceil(calMgc);
                    }
                }else{
                    if(mSkillAdd > 0){
                        float calMgc = calDamge;
                        calMgc *= mSkillAdd;
                        calDamge += (int)UnityEngine.Mathf.Ceil(calMgc);
                    }
                }
                UnityEngine.GameObject skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_ThunderController");
                if (!_wantedEnemy) {
                    skill.GetComponent<csThunderController>().mEnemyObj = mPvpController.mEnemyObj;
                } else {
                    skill.GetComponent<csThunderController>().mEnemyObj = mPvpController.mHeroObj;
                }
                skill.GetComponent<csThunderController>().mWanted = true;
                // The list and mWanted are set on csThunderController before SettingThunder, which
                // receives the strike count, per-strike damage, resist value, source and effect
                // prefab path.
                skill.GetComponent<csThunderController>().SettingThunder(skillTargetCount, calDamge, mResistDown , _hero, _cri, _plus, thunderObj);
            } else if (_type == "Skill_22") {
                int skillTargetCount = 7;
                string thunderObj = "skill/Skill_Thunder";
                int calDamge = _att;
                float skillPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                skillPer *= .01f;
                calDamge = (int)(calDamge * skillPer / skillTargetCount);
                if (_wantedEnemy) {
                    if(mEnemySkillAdd > 0){
                        float calMgc = calDamge;
                        calMgc *= mEnemySkillAdd;
                        calDamge += (int)UnityEngine.Mathf.Ceil(calMgc);
                    }
                }else{
                    if(mSkillAdd > 0){
                        float calMgc = calDamge;
                        calMgc *= mSkillAdd;
                        calDamge += (int)UnityEngine.Mathf.Ceil(calMgc);
                    }
                }
                UnityEngine.GameObject skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_ThunderController");
                if (!_wantedEnemy) {
                    skill.GetComponent<csThunderController>().mEnemyObj = mPvpController.mEnemyObj;
                } else {
                    skill.GetComponent<csThunderController>().mEnemyObj = mPvpController.mHeroObj;
                }
                skill.GetComponent<csThunderController>().mWanted = true;
                skill.GetComponent<csThunderController>().SettingThunder(skillTargetCount, calDamge, mResistDown , _hero, _cri, _plus, thunderObj);
            } else if (_type == "Skill_23") {
                int skillTargetCount = 8;
                // Skill_23 swaps in the dark thunder prefab and, like Skill_9, sums _skillUpItem
                // with the side bonus before applying it.
                string thunderObj = "skill/Skill_DarkThunder";
                int calDamge = _att;
                float skillPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                skillPer *= .01f;
                calDamge = (int)(calDamge * skillPer / skillTargetCount);
                if (_wantedEnemy) {
                    _skillUpItem += mEnemySkillAdd;
                }else{
                    _skillUpItem += mSkillAdd;
                }
                if(_skillUpItem > 0){
                    float calMgc = calDamge;
                    calMgc *= _skillUpItem;
                    calDamge += (int)UnityEngine.Mathf.Ceil(calMgc);
                }
                UnityEngine.GameObject skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_ThunderController");
                if (!_wantedEnemy) {
                    skill.GetComponent<csThunderController>().mEnemyObj = mPvpController.mEnemyObj;
                } else {
                    skill.GetComponent<csThunderController>().mEnemyObj = mPvpController.mHeroObj;
                }
                skill.GetComponent<csThunderController>().mWanted = true;
                skill.GetComponent<csThunderController>().SettingThunder(skillTargetCount, calDamge, mResistDown , _hero, _cri, _plus, thunderObj);
            } else if (_type == "Skill_24") {
                if (_target != null) {
                    csBGMManager.PlayEffect("Sound_1_13_skill_meteo");
                    UnityEngine.GameObject skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_meteor");
                    UnityEngine.Vector3 newVec = _target.transform.position;
                    // The meteor spawns at the target's x with y 1; newVec keeps the target's x
                    // and z, drops y to 0, and is passed to ShowMeteor.
                    skill.transform.position = new UnityEngine.Vector3(newVec.x, 1f, 0);
                    newVec.y = 0;
                    float skillPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                    skillPer *= .01f;
                    skillPer = UnityEngine.Mathf.Ceil(skillPer);
                    // Integer multiplier as in Skill_66: the ceiled SkillPer is cast to int, so
                    // SkillPer 150 doubles _att.
                    int calAtt = _att * (int)skillPer;
                    if (_wantedEnemy) {
                        _skillUpItem += mEnemySkillAdd;
                    }else{
                        _skillUpItem += mSkillAdd;
                    }
                    if(_skillUpItem > 0){
                        float calMgc = calAtt;
                        calMgc *= _skillUpItem;
                        calAtt += (int)UnityEngine.Mathf.Ceil(calMgc);
                    }
                    skill.GetComponent<csMeteorController>().ShowMeteor(_hero, newVec, calAtt, _cri, true, true  , _plus, mResistDown, true, _wantedEnemy);
                }
            } else if (_type == "Skill_52") {
                if(_target != null){
                    // Skill_52 spawns two effects: a charm at the caster's mShieldPosition and a
                    // paper shower on the target, which receives the tenth-rounded damage.
                    UnityEngine.GameObject charmObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Charm");
                    charmObj.transform.localScale = new UnityEngine.Vector3(1,1,1);
                    charmObj.transform.position = _hero.GetComponent<csHeroBase>().mShieldPosition.position;
                    csBGMManager.PlayEffect("Sound_1_22_Jeon");
                    UnityEngine.GameObject shawer = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_paperShawer");
                    shawer.transform.position = _target.transform.position;
                    float skillPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                    skillPer *= .01f;
                    skillPer = UnityEngine.Mathf.Ceil(skillPer / .1f) * .1f;
                    int calAtt = (int)UnityEngine.Mathf.Ceil(_att * skillPer);
                    if (_wantedEnemy) {
                        if(mEnemySkillAdd > 0){
                            float calMgc = calAtt;
                            calMgc *= mEnemySkillAdd;
                            calAtt += (int)UnityEngine.Mathf.Ceil(calMgc);
                        }
                    }else{
                        if(mSkillAdd > 0){
                            float calMgc = calAtt;
                            calMgc *= mSkillAdd;
                            calAtt += (int)UnityEngine.Mathf.Ceil(calMgc);
                        }
                    }
                    shawer.GetComponent<csArrowShawerController>().ShowArrowShawer(calAtt, _hero, _cri , _plus, mResistDown, true, _wantedEnemy);
                    // The shower object is also stored in the caster's mShawerSkillObj.
                    _hero.GetComponent<csHeroBase>().mShawerSkillObj = shawer;
                }
            } else if (_type == "Skill_65") {
                csBGMManager.PlayEffect("Sound_1_11_skill_fire");
                UnityEngine.GameObject fireBall = null;
                // The side is chosen by prefab here: a wanted cast uses the enemy variant,
                // otherwise the hero variant.
                if(_wantedEnemy){
                    fireBall = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_EnemyBlueFire");
                }else{
                    fireBall = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_BlueFire");
                }
                fireBall.transform.localScale = new UnityEngine.Vector3(1, 1, 1);
                UnityEngine.Vector3 heroVec = UnityEngine.Vector3.zero;
                if (_dir) {
                    fireBall.transform.position = new UnityEngine.Vector3(_hero.transform.position.x + .1f, 0, 0);
                    fireBall.transform.rotation = UnityEngine.Quaternion.Euler(0, 0, 0);
                    heroVec = new UnityEngine.Vector3(1.6f, 0, 0);
                } else {
                    fireBall.transform.position = new UnityEngine.Vector3(_hero.transform.position.x - .1f, 0, 0);
                    fireBall.transform.rotation = UnityEngine.Quaternion.Euler(0, 180, 0);
                    heroVec = new UnityEngine.Vector3(-1.6f, 0, 0);
                }
                float skillPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                skillPer *= .01f;
                skillPer = UnityEngine.Mathf.Ceil(skillPer);
                int calAtt = (int)UnityEngine.Mathf.Ceil(_att * skillPer);
                if (_wantedEnemy) {
                    if(mEnemySkillAdd > 0){
                        float calMgc = calAtt;
                        calMgc *= mEnemySkillAdd;
                        calAtt += (int)UnityEngine.Mathf.Ceil(calMgc);
                    }
                }else{
                    if(mSkillAdd > 0){
                        float calMgc = calAtt;
                        calMgc *= mSkillAdd;
                        calAtt += (int)UnityEngine.Mathf.Ceil(calMgc);
                    }
                }
                // SettingFire gets neither a side flag nor mResistDown; which side the fire
                // belongs to is carried only by the prefab picked above.
                fireBall.GetComponent<csBlueFireController>().SettingFire(_hero,  calAtt, _cri , heroVec, false);
            }
        }
    }
    /// <summary>
    /// Blast that hits every living unit of the opposing side, using the integer multiplier and the
    /// summed _skillUpItem bonus. It has no caster null or death check, and it passes 0 where the
    /// Skill_66 branch passes _plus and mResistDown.
    /// </summary>
    public void ActionSkillHellBoom(string _type, int _att, bool _cri, UnityEngine.GameObject _hero, int _plus = 0, float _skillUpItem = 0, bool _wantedEnemy = false) {
        csBGMManager.PlayEffect ("Sound_1_19_skill_boss5_volcano");
        UnityEngine.GameObject arrow = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_HellBoom");
        arrow.transform.localScale = new UnityEngine.Vector3(1, 1, 1);
        float skillPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
        skillPer *= .01f;
        skillPer = UnityEngine.Mathf.Ceil(skillPer);
        int calAtt = _att * (int)skillPer;
        if (_wantedEnemy) {
            _skillUpItem += mEnemySkillAdd;
        }else{
            _skillUpItem += mSkillAdd;
        }
        if(_skillUpItem > 0){
            float calMgc = calAtt;
            calMgc *= _skillUpItem;
            calAtt += (int)UnityEngine.Mathf.Ceil(calMgc);
        }
        if(_wantedEnemy){
            // A fresh copy of the opposing list is taken, so removing a unit from the controller's
            // list during SubHp cannot shift this loop's indices.
            mEnemyObj = new System.Collections.Generic.List<UnityEngine.GameObject>(mPvpController.mHeroObj);
        }else{
            mEnemyObj = new System.Collections.Generic.List<UnityEngine.GameObject>(mPvpController.mEnemyObj);
        }
        for (int i = 0; i < mEnemyObj.Count; i++) {
            if (mEnemyObj[i] != null) {
                csHeroBase targetScript = mEnemyObj[i].GetComponent<csHeroBase>();
                if (!targetScript.mDie) {
                    targetScript.SubHp(calAtt, _cri, _hero, false, false, 0, false, 0 , 0);
                }
            }
        }
    }
    /// <summary>
    /// Skill_40 taunts the opposing side onto the caster and gives the caster a timed shield; any
    /// other _type does nothing. _hero must be non-null.
    /// </summary>
    public void ActionSkillAggro(string _type, UnityEngine.GameObject _hero, bool _wanted = false) {
        if (_type == "Skill_40") {
            if(!_wanted){
                mEnemyObj = new System.Collections.Generic.List<UnityEngine.GameObject>(mPvpController.mEnemyObj);
            }else{
                mEnemyObj = new System.Collections.Generic.List<UnityEngine.GameObject>(mPvpController.mHeroObj);
            }
            // Sets mSelectEnemy of every living, non-null opposing unit to the caster.
            for (int i = 0; i < mEnemyObj.Count; i++) {
                if (mEnemyObj[i] != null) {
                    csHeroBase targetScript = mEnemyObj[i].GetComponent<csHeroBase>();
                    if (!targetScript.mDie) {
                        targetScript.mSelectEnemy = _hero;
                    }
                }
            }
            csHeroBase heroScript = _hero.GetComponent<csHeroBase>();
            // One shield object per caster: a recast while one exists reuses it instead of
            // stacking another.
            if (heroScript.mAngelShieldObj == null) {
                UnityEngine.GameObject angelShield = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Shield");
                angelShield.transform.parent = heroScript.mShieldPosition;
                angelShield.transform.localPosition = UnityEngine.Vector3.zero;
                heroScript.mAngelShieldObj = angelShield;
            }
            float skillPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
            skillPer *= .01f;
            skillPer = UnityEngine.Mathf.Ceil(skillPer / .01f) * .01f;
            // mAngelValue is the SkillPer fraction rounded up to the next hundredth: SkillPer 32.5
            // gives 0.325, which becomes 0.33.
            heroScript.mAngelValue = skillPer;
            int skillTime = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillTime"));
            // Each cast schedules a destroy of the current shield after SkillTime seconds, so the
            // first pending destroy removes it even if a later cast reused it.
            UnityEngine.Object.Destroy(heroScript.mAngelShieldObj, skillTime);
        }
    }
    /// <summary>
    /// Drain and buff skills. Requires non-null _target and _hero and a caster whose csHeroBase
    /// exists and is not dead; otherwise nothing happens.
    /// </summary>
    public void ActionSkillEtc(string _type, int _att, UnityEngine.GameObject _hero, bool _cri, UnityEngine.GameObject _target, int _plus = 0, bool _wantedEnemy = false) {
        if (_target != null && _hero != null) {
            csHeroBase targetSctipt = _target.GetComponent<csHeroBase>();
            csHeroBase heroScript = null;
            if (_hero != null) {
                heroScript = _hero.GetComponent<csHeroBase>();
            }
            if (heroScript != null && !heroScript.mDie) {
                if (_type == "Skill_27") {
                    csBGMManager.PlayEffect("Sound_1_14_skill_blood");
                    UnityEngine.GameObject blood = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_blood");
                    blood.transform.position = _target.GetComponent<csHeroBase>().mProgressController.mHpBar.transform.position;
                    if (targetSctipt != null) {
                        // The raw _att is dealt first; the drain below is computed from _att, not
                        // from what SubHp actually removed.
                        targetSctipt.SubHp(_att, _cri, _hero, false, false, .2f, false , 0, 0, false, false, false);
                    }
                    // The drain percentage is not pre-rounded: _att 305 with SkillPer 10 gives
                    // Ceil(30.5) = 31, then the side bonus is added and SkillBlood heals the
                    // caster by that amount.
                    float skillPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                    skillPer *= .01f;
                    int calAtt = (int)UnityEngine.Mathf.Ceil(_att * skillPer);
                    if (_wantedEnemy) {
                        if(mEnemySkillAdd > 0){
                            float calMgc = calAtt;
                            calMgc *= mEnemySkillAdd;
                            calAtt += (int)UnityEngine.Mathf.Ceil(calMgc);
                        }
                    }else{
                        if(mSkillAdd > 0){
                            float calMgc = calAtt;
                            calMgc *= mSkillAdd;
                            calAtt += (int)UnityEngine.Mathf.Ceil(calMgc);
                        }
                    }
                    float calHp = calAtt;
                    calHp = UnityEngine.Mathf.Ceil(calHp);
                    if (heroScript != null) {
                        heroScript.SkillBlood((int)calHp, true, _wantedEnemy);
                    }
                }
                // Same as Skill_27 with values from the Skill_28 row.
                if (_type == "Skill_28") {
                    csBGMManager.PlayEffect("Sound_1_14_skill_blood");
                    UnityEngine.GameObject blood = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_blood");
                    blood.transform.position = _target.GetComponent<csHeroBase>().mProgressController.mHpBar.transform.position;
                    if (targetSctipt != null) {
                        targetSctipt.SubHp(_att, _cri, _hero, false, false, .2f, false, 0, 0, false, false, false);
                    }
                    float skillPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                    skillPer *= .01f;
                    int calAtt = (int)UnityEngine.Mathf.Ceil(_att * skillPer);
                    if (_wantedEnemy) {
                        if(mEnemySkillAdd > 0){
                            float calMgc = calAtt;
                            calMgc *= mEnemySkillAdd;
                            calAtt += (int)UnityEngine.Mathf.Ceil(calMgc);
                        }
                    }else{
                        if(mSkillAdd > 0){
                            float calMgc = calAtt;
                            calMgc *= mSkillAdd;
                            calAtt += (int)UnityEngine.Mathf.Ceil(calMgc);
                        }
                    }
                    float calHp = calAtt;
                    calHp = UnityEngine.Mathf.Ceil(calHp);
                    if (heroScript != null) {
                        heroScript.SkillBlood((int)calHp, true, _wantedEnemy);
                    }
                }
                // Skill_42 sets mAttackPlusAdd on every non-null unit of the caster's side to
                // SkillPer / 100, overwriting rather than adding; the effect is placed at the
                // world origin.
                if (_type == "Skill_42") {
                    csBGMManager.PlayEffect("Sound_1_21_skill_buff1");
                    UnityEngine.GameObject doro = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Doro");
                    doro.transform.position = UnityEngine.Vector3.zero;
                    if(_wantedEnemy){
                        // For a wanted cast the caster's side is mEnemyObj, and the matching reset
                        // is WantedAttackAddDown.
                        System.Collections.Generic.List<UnityEngine.GameObject> targetOjb = mPvpController.mEnemyObj;
                        for (int i = 0; i < targetOjb.Count; i++) {
                            // SkillPer is parsed inside the loop, once per slot, yielding the same
                            // value each time.
                            float addAttack = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                            addAttack *= .01f;
                            if (targetOjb[i] == null) continue;
                            csHeroBase targetScript = targetOjb[i].GetComponent<csHeroBase>();
                            targetScript.mAttackPlusAdd = addAttack;
                        }
                        int skillTime = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillTime"));
                        // IsInvoking guard: a recast while a reset is pending reapplies the bonus
                        // but does not push the reset back, so the bonus ends at the first cast's
                        // time.
                        if(!IsInvoking("WantedAttackAddDown")){
                            Invoke("WantedAttackAddDown", skillTime);
                        }
                    }else{
                        System.Collections.Generic.List<UnityEngine.GameObject> targetOjb = mPvpController.mHeroObj;
                        for (int i = 0; i < targetOjb.Count; i++) {
                            float addAttack = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                            addAttack *= .01f;
                            if (targetOjb[i] == null) continue;
                            csHeroBase targetScript = targetOjb[i].GetComponent<csHeroBase>();
                            targetScript.mAttackPlusAdd = addAttack;
                        }
                        int skillTime = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillTime"));
                        if(!IsInvoking("AttackAddDown")){
                            Invoke("AttackAddDown", skillTime);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Clears the Skill_42 bonus on every non-null hero-side unit in the list at the time it runs,
    /// including units added after the cast.
    /// </summary>
    private void AttackAddDown() {
        System.Collections.Generic.List<UnityEngine.GameObject> targetOjb = mPvpController.mHeroObj;
        for (int i = 0; i < targetOjb.Count; i++) {
            if (targetOjb[i] == null) continue;
            csHeroBase targetScript = targetOjb[i].GetComponent<csHeroBase>();
            targetScript.mAttackPlusAdd = 0f;
        }
    }
    /// <summary>
    /// Enemy-side reset for Skill_42, reading mPvpController.mEnemyObj at call time.
    /// </summary>
    private void WantedAttackAddDown() {
        for (int i = 0; i < mPvpController.mEnemyObj.Count; i++) {
            UnityEngine.GameObject targetOjb = mPvpController.mEnemyObj[i];
            if (targetOjb == null) continue;
            csHeroBase targetScript = targetOjb.GetComponent<csHeroBase>();
            targetScript.mAttackPlusAdd = 0f;
        }
    }
    /// <summary>
    /// Defensive skills: Skill_33 shields a whole side, Skill_55 shields one unit, Skill_62 makes a
    /// side immortal. Each ends through an Invoke chain that clears the effect and, a little later,
    /// sets a state flag back to true.
    /// </summary>
    public void ActionShield(string _type, System.Collections.Generic.List<UnityEngine.GameObject> _heroList, UnityEngine.GameObject _hero = null, bool _wanted = false) {
        if (_type == "Skill_33") {
            int hillTime = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillTime"));
            if(!_wanted){
                // A cast while this side's earlier shields are still tracked does nothing at all;
                // the list empties only when ShieldDestroy runs.
                if (mShieldObj.Count == 0) {
                    for (int i = 0; i < _heroList.Count; i++) {
                        if (_heroList.Count > i && _heroList[i] != null) {
                            csHeroBase buffTarget = _heroList[i].GetComponent<csHeroBase>();
                            // Any mAbsoluteObj on the unit is destroyed first, so a Skill_33
                            // shield replaces a Skill_55 one on that unit.
                            if(buffTarget.mAbsoluteObj != null){
                                UnityEngine.Object.Destroy(buffTarget.mAbsoluteObj);
                            }
                            UnityEngine.GameObject shield = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Shield");
                            shield.transform.parent = buffTarget.mShieldPosition;
                            shield.transform.localPosition = UnityEngine.Vector3.zero;
                            mShieldObj.Add(shield);
                            buffTarget.mShieldObj = shield;
                            // mTinaShield goes false now and returns to true one second after the
                            // shields are removed, through ShieldDestroy and then TinaShieldState.
                            buffTarget.mTinaShield = false;
                        }
                    }
                    // The timer is armed only when at least one shield was made, so an empty or
                    // all-null _heroList leaves nothing pending and the next cast is accepted.
                    if (mShieldObj.Count > 0) {
                        Invoke("ShieldDestroy", hillTime);
                    }
                }
            }else{
                // Enemy-side copy of the branch above, tracked in mWantedShieldObj and ended by
                // WantedShieldDestroy.
                if (mWantedShieldObj.Count == 0) {
                    for (int i = 0; i < _heroList.Count; i++) {
                        if (_heroList.Count > i && _heroList[i] != null) {
                            csHeroBase buffTarget = _heroList[i].GetComponent<csHeroBase>();
                            if(buffTarget.mAbsoluteObj != null){
                                UnityEngine.Object.Destroy(buffTarget.mAbsoluteObj);
                            }
                            UnityEngine.GameObject shield = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Shield");
                            shield.transform.parent = buffTarget.mShieldPosition;
                            shield.transform.localPosition = UnityEngine.Vector3.zero;
                            mWantedShieldObj.Add(shield);
                            buffTarget.mShieldObj = shield;
                            buffTarget.mTinaShield = false;
                        }
                    }
                    if (mWantedShieldObj.Count > 0) {
                        Invoke("WantedShieldDestroy", hillTime);
                    }
                }
            }
        } else if (_type == "Skill_55") {
            int hillTime = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillTime"));
            // Skill_55 works on _hero alone, which must be non-null; its effect goes in
            // mAbsoluteObj and any Skill_33 shield on the unit is destroyed.
            csHeroBase buffTarget = _hero.GetComponent<csHeroBase>();
            UnityEngine.GameObject shield = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/bansa");
            shield.transform.parent = buffTarget.mShieldPosition;
            shield.transform.localPosition = UnityEngine.Vector3.zero;
            buffTarget.mAbsoluteObj = shield;
            // mAbsolute stays false until AbsoluteState or WantedAbsoluteState runs two seconds
            // after the effect is removed.
            buffTarget.mAbsolute = false;
            if (buffTarget.mShieldObj != null) {
                UnityEngine.Object.Destroy(buffTarget.mShieldObj);
            }
            // The timer clears mAbsoluteObj on every unit of the side, not only this caster, and
            // each cast queues its own timer, so the earliest one ends all of them.
            if(!_wanted){
                Invoke("AbsoluteDestroy", hillTime);
            }else{
                Invoke("WantedAbsoluteDestroy", hillTime);
            }
        }else if (_type == "Skill_62") {
            int skillTime = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillTime"));
            csHeroBase heroScript = _hero.GetComponent<csHeroBase>();
            // Only one effect object per caster, kept in mImmortalityObj; the immortality flags
            // themselves are set on every non-null unit of the side.
            if (heroScript.mImmortalityObj == null) {
                UnityEngine.GameObject angelShield = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/bansa");
                angelShield.transform.parent = heroScript.mShieldPosition;
                angelShield.transform.localPosition = UnityEngine.Vector3.zero;
                heroScript.mImmortalityObj = angelShield;
            }
            // Skill_62 replaces the _heroList argument with the side's list from mPvpController.
            if(!_wanted){
                _heroList = mPvpController.mHeroObj;
            }else{
                _heroList = mPvpController.mEnemyObj;
            }
            for (int i = 0; i < _heroList.Count; i++) {
                if (_heroList[i] != null) {
                    _heroList[i].GetComponent<csHeroBase>().mImmortalityOn = true;
                    _heroList[i].GetComponent<csHeroBase>().mImmortalityState = false;
                }
            }
            // Ends after SkillTime seconds through ImmortalityEnd or WantedImmortalityEnd; each
            // cast queues its own end.
            if(!_wanted){
                Invoke("ImmortalityEnd", skillTime);
            }else{
                Invoke("WantedImmortalityEnd", skillTime);
            }
        }
    }
    /// <summary>
    /// First stage of ending Skill_62 for the hero side: turns mImmortalityOn off and destroys each
    /// unit's mImmortalityObj. mImmortalityState stays false until ImmortalitySetting runs three
    /// seconds later.
    /// </summary>
    private void ImmortalityEnd() {
        System.Collections.Generic.List<UnityEngine.GameObject> _heroList = mPvpController.mHeroObj;
        for (int i = 0; i < _heroList.Count; i++) {
            if (_heroList[i] != null) {
                _heroList[i].GetComponent<csHeroBase>().mImmortalityOn = false;
                if(_heroList[i].GetComponent<csHeroBase>().mImmortalityObj != null){
                    UnityEngine.Object.Destroy(_heroList[i].GetComponent<csHeroBase>().mImmortalityObj);
                }
            }
        }
        // The three-second gap is the only time between the effect ending and mImmortalityState
        // becoming true again.
        Invoke("ImmortalitySetting", 3);
    }
    /// <summary>
    /// Second stage: sets mImmortalityState true on every non-null hero-side unit listed when it
    /// runs.
    /// </summary>
    private void ImmortalitySetting() {
        System.Collections.Generic.List<UnityEngine.GameObject> _heroList = mPvpController.mHeroObj;
        for (int i = 0; i < _heroList.Count; i++) {
            if (_heroList[i] != null) {
                _heroList[i].GetComponent<csHeroBase>().mImmortalityState = true;
            }
        }
    }
    /// <summary>
    /// Enemy-side counterpart of ImmortalityEnd, followed three seconds later by
    /// WantedImmortalitySetting.
    /// </summary>
    private void WantedImmortalityEnd() {
        System.Collections.Generic.List<UnityEngine.GameObject> _heroList = mPvpController.mEnemyObj;
        for (int i = 0; i < _heroList.Count; i++) {
            if (_heroList[i] != null) {
                _heroList[i].GetComponent<csHeroBase>().mImmortalityOn = false;
                if(_heroList[i].GetComponent<csHeroBase>().mImmortalityObj != null){
                    UnityEngine.Object.Destroy(_heroList[i].GetComponent<csHeroBase>().mImmortalityObj);
                }
            }
        }
        Invoke("WantedImmortalitySetting", 3);
    }
    private void WantedImmortalitySetting() {
        System.Collections.Generic.List<UnityEngine.GameObject> _heroList = mPvpController.mEnemyObj;
        for (int i = 0; i < _heroList.Count; i++) {
            if (_heroList[i] != null) {
                _heroList[i].GetComponent<csHeroBase>().mImmortalityState = true;
            }
        }
    }
    /// <summary>
    /// Speeds up one unit: mSkillSpeedUp on, mSkillSpeedUpState off and animator speed 8. Restoring
    /// them is left to csHeroBase.SpeedUpSkillInvoke; this method does not reset anything itself.
    /// </summary>
    public void ActionSpeedUp(csHeroBase _base) {
        _base.mSkillSpeedUp = true;
        _base.mSkillSpeedUpState = false;
        _base.mAnimation.mAnimator.speed = 8;
        // The duration always comes from the Skill_46 row, whatever skill led to this call.
        int skillTime = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_46", "SkillTime"));
        _base.SpeedUpSkillInvoke(skillTime);
        UnityEngine.GameObject fastObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_GolemFast");
        UnityEngine.Vector3 heroPos = _base.gameObject.transform.position;
        // The effect starts at the unit's ground position, follows it through csTargetFollow, and
        // its deadTime is set to the same duration as the speed-up.
        heroPos.y = 0;
        fastObj.transform.position = heroPos;
        fastObj.GetComponent<csTargetFollow>().mTargetObj = _base.gameObject.transform;
        fastObj.GetComponent<FTCT02_DeadTime>().deadTime = skillTime;
    }
    /// <summary>
    /// Ends Skill_55 for the hero side by destroying every unit's mAbsoluteObj, working on a copy
    /// of the list; mAbsolute is restored two seconds later by AbsoluteState.
    /// </summary>
    private void AbsoluteDestroy() {
        System.Collections.Generic.List<UnityEngine.GameObject> _heroList = new System.Collections.Generic.List<UnityEngine.GameObject>(mPvpController.mHeroObj);
        for (int i = 0; i < _heroList.Count; i++) {
            if (_heroList[i] == null) continue;
            UnityEngine.GameObject absoluteObj = _heroList[i].GetComponent<csHeroBase>().mAbsoluteObj;
            if (absoluteObj != null) {
                UnityEngine.Object.Destroy(absoluteObj);
            }
        }
        Invoke("AbsoluteState", 2);
    }
    /// <summary>
    /// Second stage: sets mAbsolute true on every non-null hero-side unit listed when it runs.
    /// </summary>
    private void AbsoluteState() {
        System.Collections.Generic.List<UnityEngine.GameObject> _heroList = new System.Collections.Generic.List<UnityEngine.GameObject>(mPvpController.mHeroObj);
        for (int i = 0; i < _heroList.Count; i++) {
            if (_heroList[i] != null) {
                _heroList[i].GetComponent<csHeroBase>().mAbsolute = true;
            }
        }
    }
    /// <summary>
    /// Enemy-side counterpart of AbsoluteDestroy, followed two seconds later by
    /// WantedAbsoluteState.
    /// </summary>
    private void WantedAbsoluteDestroy() {
        System.Collections.Generic.List<UnityEngine.GameObject> _heroList = new System.Collections.Generic.List<UnityEngine.GameObject>(mPvpController.mEnemyObj);
        for (int i = 0; i < _heroList.Count; i++) {
            if (_heroList[i] == null) continue;
            UnityEngine.GameObject absoluteObj = _heroList[i].GetComponent<csHeroBase>().mAbsoluteObj;
            if (absoluteObj != null) {
                UnityEngine.Object.Destroy(absoluteObj);
            }
        }
        Invoke("WantedAbsoluteState", 2);
    }
    private void WantedAbsoluteState() {
        System.Collections.Generic.List<UnityEngine.GameObject> _heroList = new System.Collections.Generic.List<UnityEngine.GameObject>(mPvpController.mEnemyObj);
        for (int i = 0; i < _heroList.Count; i++) {
            if (_heroList[i] != null) {
                _heroList[i].GetComponent<csHeroBase>().mAbsolute = true;
            }
        }
    }
    /// <summary>
    /// Destroys every tracked hero-side Skill_33 shield, skipping entries Unity has already
    /// destroyed.
    /// </summary>
    private void ShieldDestroy() {
        for (int i = 0; i < mShieldObj.Count; i++) {
            if (mShieldObj[i] != null) {
                UnityEngine.Object.Destroy(mShieldObj[i]);
            }
        }
        // Emptying the list is what lets the next Skill_33 cast for this side through.
        mShieldObj.Clear();
        Invoke("TinaShieldState", 1);
    }
    /// <summary>
    /// Sets mTinaShield true on every non-null hero-side unit, one second after the shields were
    /// removed.
    /// </summary>
    private void TinaShieldState() {
        System.Collections.Generic.List<UnityEngine.GameObject> _heroList = new System.Collections.Generic.List<UnityEngine.GameObject>(mPvpController.mHeroObj);
        for (int i = 0; i < _heroList.Count; i++) {
            if (_heroList[i] != null) {
                _heroList[i].GetComponent<csHeroBase>().mTinaShield = true;
            }
        }
    }
    /// <summary>
    /// Enemy-side counterpart of ShieldDestroy: destroys, empties mWantedShieldObj, then restores
    /// mTinaShield a second later.
    /// </summary>
    private void WantedShieldDestroy() {
        for (int i = 0; i < mWantedShieldObj.Count; i++) {
            if (mWantedShieldObj[i] != null) {
                UnityEngine.Object.Destroy(mWantedShieldObj[i]);
            }
        }
        mWantedShieldObj.Clear();
        Invoke("WantedTinaShieldState", 1);
    }
    private void WantedTinaShieldState() {
        System.Collections.Generic.List<UnityEngine.GameObject> _heroList = new System.Collections.Generic.List<UnityEngine.GameObject>(mPvpController.mEnemyObj);
        for (int i = 0; i < _heroList.Count; i++) {
            if (_heroList[i] != null) {
                _heroList[i].GetComponent<csHeroBase>().mTinaShield = true;
            }
        }
    }
    /// <summary>
    /// Starts Skill_71 for one side: stores the per-tick damage and its source, arms the end and
    /// cooldown timers, and fires the first tick right away. A call while the same side's ticks are
    /// still running starts a second self-repeating chain next to the first.
    /// </summary>
    public void HealResist(int _att, UnityEngine.GameObject _obj, bool _wanted) {
        // SkillTime is parsed as float here, so unlike other rows it may hold fractional seconds.
        float skillTime = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_71", "SkillTime"));
        if(!_wanted){
            mHealResist = true;
            mHealResistCoolState = true;
            mSkill_71_Obj = _obj;
            mSkill_71_Att = _att;
            float skillPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_71", "SkillPer"));
            skillPer *= .01f;
            // The per-tick damage is truncated: _att 410 with SkillPer 25 gives 102.5, stored as
            // 102.
            mSkill_71_Att = (int)(mSkill_71_Att * skillPer);
            // With SkillTime 4, mHealResist clears at 4 seconds and mHealResistCoolState at 6.
            Invoke("HealResistEnd", skillTime);
            Invoke("HealResistCoolTime", skillTime * 1.5f);
            HeroHealResistAtt();
            // The effect is placed at the world origin and removed after SkillTime seconds through
            // the inherited Object.Destroy.
            UnityEngine.GameObject golemFast = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_GolemFast");
            golemFast.transform.position = UnityEngine.Vector3.zero;
            Destroy(golemFast, skillTime);
        }else{
            mEnemyHealResist = true;
            mEnemyHealResistCoolState = true;
            mEnemySkill_71_Obj = _obj;
            mEnemySkill_71_Att = _att;
            float skillPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_71", "SkillPer"));
            skillPer *= .01f;
            mEnemySkill_71_Att = (int)(mEnemySkill_71_Att * skillPer);
            Invoke("EnemyHealResistEnd", skillTime);
            Invoke("EnemyHealResistCoolTime", skillTime * 1.5f);
            EnemyHealResistAtt();
            UnityEngine.GameObject golemFast = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_GolemFast");
            golemFast.transform.position = UnityEngine.Vector3.zero;
            Destroy(golemFast, skillTime);
        }
    }
    /// <summary>
    /// Lowers mHealResist; the tick chain stops at the first tick that runs after this.
    /// </summary>
    private void HealResistEnd() {
        mHealResist = false;
    }
    /// <summary>
    /// Lowers the cooldown flag, half a duration after the ticks stopped being rescheduled.
    /// </summary>
    private void HealResistCoolTime() {
        mHealResistCoolState = false;
    }
    private void EnemyHealResistEnd() {
        mEnemyHealResist = false;
    }
    private void EnemyHealResistCoolTime() {
        mEnemyHealResistCoolState = false;
    }
    /// <summary>
    /// One hero-side Skill_71 tick: damages each unit of the opposing list through
    /// csCharacterBase.SubHp, then reschedules itself one second later while mHealResist is still
    /// true. Every slot must hold an object with csCharacterBase.
    /// </summary>
    private void HeroHealResistAtt() {
        mEnemyObj = mPvpController.mEnemyObj;
        for (int i = 0; i < mEnemyObj.Count; i++) {
            if (mEnemyObj.Count > i) {
                mEnemyObj[i].GetComponent<csCharacterBase>().SubHp(mSkill_71_Att, false, mSkill_71_Obj, false, false, 0.2f, false, 0, 0, false , false, false);
            }
        }
        // The flag is checked after the damage, so the last tick still lands before the chain
        // stops.
        if (mHealResist) {
            Invoke("HeroHealResistAtt", 1);
        }
    }
    /// <summary>
    /// Enemy-side tick, hitting every unit of the hero list and repeating each second while
    /// mEnemyHealResist is true.
    /// </summary>
    private void EnemyHealResistAtt() {
        mHeroObj = mPvpController.mHeroObj;
        for (int i = 0; i < mHeroObj.Count; i++) {
            if (mHeroObj.Count > i) {
                mHeroObj[i].GetComponent<csCharacterBase>().SubHp(mEnemySkill_71_Att, false, mEnemySkill_71_Obj, false, false, 0.2f, false, 0, 0, false , false, false);
            }
        }
        if (mEnemyHealResist) {
            Invoke("EnemyHealResistAtt", 1);
        }
    }
}
