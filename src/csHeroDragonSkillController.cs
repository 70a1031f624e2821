/*
 * Carries out hero skills in the dragon battle. Each public Action method picks a branch by skill
 * id string, reads that skill's SkillPer or SkillTime value through csGameInfoController, scales
 * the caller's attack or heal value, plays a sound and spawns an effect prefab through
 * csGameObjectManager. The result is then either applied at once (SubHp, SkillHeal) or handed to
 * the spawned object's controller. Targets come from mDragonController: its hero list for party
 * effects and its dragon object for damage. Timed effects (attack buff, shields, immortality, heal
 * resist) are ended by delayed Invoke calls on private methods named by string, and several of
 * these chain a second delayed call that restores a ready flag on each hero.
 */
using UnityEngine;
using System.Collections.Generic;


public class csHeroDragonSkillController : MonoBehaviour {
	
	/// <summary>
	/// Source of the party hero list and the dragon object; the branches that reach either one use
	/// it without a null check.
	/// </summary>
	public csDragonMapController mDragonController;
	/// <summary>
	/// Overwritten by the Skill_3 and Skill_37 heals with mDragonController.mHeroList itself, the
	/// same list object rather than a copy.
	/// </summary>
	public List<GameObject> mHeroObj = new List<GameObject>();
	/// <summary>
	/// Replaced with a fresh one-element list holding the dragon by ActionSkillHellBoom and
	/// ActionSkillAggro.
	/// </summary>
	public List<GameObject> mEnemyObj = new List<GameObject>();
	/// <summary>
	/// Extra fraction of skill damage, added as Ceil(damage * mSkillAdd): a damage of 200 with
	/// mSkillAdd 0.25 gains 50 and becomes 250. Each use is guarded by a &gt; 0 test, so zero adds
	/// nothing.
	/// </summary>
	public float mSkillAdd = 0;
	/// <summary>
	/// Passed through to the hero skill SubHp calls and skill controllers that take a resist
	/// reduction; the Skill_71 tick passes 0 instead.
	/// </summary>
	public float mResistDown = 0;
	int mShieldTime = 0;
	/// <summary>
	/// Filled by Skill_33; while it is non-empty a new Skill_33 cast is ignored, until
	/// ShieldDestroy empties it.
	/// </summary>
	List<GameObject> mShieldObj = new List<GameObject>(); //광쿡이 보호막
	/// <summary>
	/// True while the Skill_71 damage tick keeps rescheduling itself; HealResistEnd clears it after
	/// SkillTime seconds.
	/// </summary>
	public bool mHealResist;
	/// <summary>
	/// Set together with mHealResist but cleared later, at 1.5 times SkillTime, by
	/// HealResistCoolTime.
	/// </summary>
	public bool mHealResistCoolState;
	/// <summary>
	/// Per-tick Skill_71 damage, already scaled by SkillPer in HealResist.
	/// </summary>
	int mSkill_71_Att = 0;
	/// <summary>
	/// Object passed to SubHp as the source of each Skill_71 tick.
	/// </summary>
	GameObject mSkill_71_Obj;
	
	/// <summary>
	/// _att is the base heal. Most types scale it by SkillPer and then raise it by the _healAdd
	/// fraction, so a heal of 100 with _healAdd 0.5 gains Ceil(50) and becomes 150. Skill_1,
	/// Skill_2 and Skill_57 act at _target. Skill_3 and Skill_37 heal every non-null hero in the
	/// controller's list. Skill_4 and Skill_57 spawn a healing field and need a non-null
	/// _healingObj to record it on.
	/// </summary>
	public void ActionSkillHeal(string _type, GameObject _target, int _att = 0, float _healAdd = 0, csHeroBase _healingObj = null) {
		
		if(_type == "Skill_1")	{//	그린 이펙트
			csBGMManager.PlayEffect("Sound_1_02_skill_hill");
			GameObject fieldObj =  csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Heal", "");
			fieldObj.transform.position = _target.transform.position;
			
			// SkillPer is a percent turned into a multiplier rounded up to the next 0.1 step: 125
			// becomes 1.25, then Ceil(12.5) = 13, giving about 1.3.
			float temPlus = float.Parse( csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer") );
			temPlus *= 0.01f;
			temPlus = Mathf.Ceil(temPlus/0.1f) * 0.1f;
			
			_att = (int)Mathf.Ceil(_att*temPlus);
			
			if(_healAdd > 0) {
				float plus = _att;
				plus *= _healAdd;
				_att += (int)Mathf.Ceil(plus);
			}
			
			_target.GetComponent<csHeroBase>().SkillHeal(_att);
			
		}
		// This test starts a new if chain, so the branches below are still tested after Skill_1
		// runs; none of them match Skill_1, so one branch runs per call.
		if(_type == "Skill_2")	{//	노랑 이펙트
			csBGMManager.PlayEffect("Sound_1_02_skill_hill");
			GameObject fieldObj =  csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Heal", "");
			fieldObj.transform.position = _target.transform.position;
			
			float temPlus = float.Parse( csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer") );
			temPlus *= 0.01f;
			temPlus = Mathf.Ceil(temPlus/0.1f) * 0.1f;
			
			_att = (int)Mathf.Ceil(_att*temPlus);
			
			if(_healAdd > 0) {
				float plus = _att;
				plus *= _healAdd;
				_att += (int)Mathf.Ceil(plus);
			}
			
			_target.GetComponent<csHeroBase>().SkillHeal(_att);
		}
		else if(_type == "Skill_3") {//	파랑 이펙트 - 동시 8명 적용
			csBGMManager.PlayEffect("Sound_1_02_skill_hill");
			mHeroObj = mDragonController.mHeroList;
			
			float temPlus = float.Parse( csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
			temPlus *= 0.01f;
			// Here the multiplier is rounded up to a whole number: SkillPer 150 gives 1.5, Ceil
			// gives 2, and a heal of 100 becomes 200.
			temPlus = Mathf.Ceil(temPlus);
			
			_att *= (int)temPlus;
			
			if(_healAdd > 0) {
				float plus = _att;
				plus *= _healAdd;
				_att += (int)Mathf.Ceil(plus);
			}
			
			// Null entries are skipped; the repeated Count test only matters if the list shrinks
			// while the loop is running.
			for(int i=0; i<mHeroObj.Count; ++i) {
				if(mHeroObj.Count > i && mHeroObj[i] != null) {
					GameObject fieldObj =  csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Heal", "");
					fieldObj.transform.position = mHeroObj[i].transform.position;
					mHeroObj[i].GetComponent<csHeroBase>().SkillHeal(_att);
				}
			}
		}
		else if(_type == "Skill_4") {//	회복 장판
			csBGMManager.PlayEffect("Sound_1_03_skill_hill_field");
			GameObject fieldObj =  csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_HealGround", "");
			// For this type _healingObj must be set, or the assignment throws; the field object is
			// stored on it.
			_healingObj.mHealingFieldObj = fieldObj;
			fieldObj.transform.position = _target.transform.position;
			// The field receives the controller's live hero list object, not a copy.
			fieldObj.GetComponent<csHealingFieldController>().mHeroObj = mDragonController.mHeroList;
			// Skill_4 does no SkillPer scaling: the incoming heal plus the _healAdd bonus goes
			// straight to the field.
			if(_healAdd > 0) {
				float plus = _att;
				plus *= _healAdd;
				_att += (int)Mathf.Ceil(plus);
			}
			fieldObj.GetComponent<csHealingFieldController>().mHeal = _att;
			fieldObj.GetComponent<csHealingFieldController>().StartHealingField();
		}
		else if(_type == "Skill_37") { //	8명이상 광역회복(파랑)
			csBGMManager.PlayEffect("Sound_1_02_skill_hill");
			mHeroObj = mDragonController.mHeroList;
			
			float temPlus = float.Parse( csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
			temPlus *= 0.01f;
			// Uses a finer rounding than Skill_1: the multiplier is rounded up to 0.01 steps
			// instead of 0.1 steps.
			temPlus = Mathf.Ceil(temPlus/0.01f) * 0.01f;
			
			_att = (int)Mathf.Ceil(_att*temPlus);
			
			if(_healAdd > 0) {
				float plus = _att;
				plus *= _healAdd;
				_att += (int)Mathf.Ceil(plus);
			}
			
			for(int i=0; i<mHeroObj.Count; ++i) {
				if(mHeroObj.Count > i && mHeroObj[i] != null) {
					GameObject fieldObj =  csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Heal", "");
					fieldObj.transform.position = mHeroObj[i].transform.position;
					mHeroObj[i].GetComponent<csHeroBase>().SkillHeal(_att);
				}
			}	
		}
		else if(_type == "Skill_57") {	//	회복이펙트
			csBGMManager.PlayEffect("Sound_1_03_skill_hill_field");
			float temPlus = float.Parse( csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
			temPlus *= 0.01f;
			temPlus = Mathf.Ceil(temPlus/0.01f) * 0.01f;
			
			_att = (int)Mathf.Ceil(_att*temPlus);
			
			if(_healAdd > 0) {
				float plus = _att;
				plus *= _healAdd;
				_att += (int)Mathf.Ceil(plus);
			}
			
			// Unlike Skill_4, this field gets no hero list; it receives only the scaled heal
			// before StartHealingField.
			GameObject fieldObj =  csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_HealGround_2", "");
			_healingObj.mHealingFieldObj = fieldObj;
			fieldObj.transform.position = _target.transform.position;
			fieldObj.GetComponent<csHealingField_2_Controller>().mHeal = _att;
			fieldObj.GetComponent<csHealingField_2_Controller>().StartHealingField();
		}
		
	}
	
	/// <summary>
	/// Single-target smash on _target. The three types share one path. The effect faces the default
	/// way when _dir is true and is turned 180 degrees about Y otherwise. Damage is _att times the
	/// whole-number SkillPer multiplier plus the mSkillAdd bonus, applied at once through SubHp. A
	/// null _target does nothing.
	/// </summary>
	public void ActionSkillBash(string _type, bool _dir, GameObject _target, GameObject _hero,int _att, bool _cri, int _plus = 0) {
		if(_type == "Skill_5") {
			if(_target != null) {
				csBGMManager.PlayEffect("Sound_1_06_skill_critical");
				Debug.Log("Smash");
				GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Smash", "");
				obj.transform.position = _target.transform.position;
				if(_dir) {
					obj.transform.rotation = Quaternion.Euler(0, 0, 0);
				}
				else {
					obj.transform.rotation = Quaternion.Euler(0, 180, 0);
				}
				// enemy is used without a null check, so _target must carry csEnemyBase.
				csEnemyBase enemy = _target.GetComponent<csEnemyBase>();
				
				float temPlus = float.Parse( csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer") );
				temPlus *= 0.01f;
				temPlus = Mathf.Ceil(temPlus);
				
				// Example: _att 300 with SkillPer 250 gives 2.5, Ceil 3, so 900 before the
				// mSkillAdd bonus.
				int temAtt = (int)Mathf.Ceil(_att*temPlus);
				
				if(mSkillAdd > 0) {
					float plus = temAtt* mSkillAdd;
					temAtt += (int)Mathf.Ceil(plus);
				}
				enemy.SubHp(temAtt, _cri, _hero, true, false, 0f, false,  _plus, mResistDown, false, false, false, false);
			}
		}
		if(_type == "Skill_6") {
			if(_target != null) {
					csBGMManager.PlayEffect("Sound_1_06_skill_critical");
				GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Smash", "");
				obj.transform.position = _target.transform.position;
				if(_dir) {
					obj.transform.rotation = Quaternion.Euler(0, 0, 0);
				}
				else {
					obj.transform.rotation = Quaternion.Euler(0, 180, 0);
				}
				csEnemyBase enemy = _target.GetComponent<csEnemyBase>();
				
				float temPlus = float.Parse( csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer") );
				temPlus *= 0.01f;
				temPlus = Mathf.Ceil(temPlus);
				
				int temAtt = (int)Mathf.Ceil(_att*temPlus);
				
				if(mSkillAdd > 0) {
					float plus = temAtt* mSkillAdd;
					temAtt += (int)Mathf.Ceil(plus);
				}
				
				enemy.SubHp(temAtt, _cri, _hero, true, false, 0f, false,  _plus, mResistDown, false, false, false, false);
			}
		}
		if(_type == "Skill_7") {
			if(_target != null) {
				csBGMManager.PlayEffect("Sound_1_06_skill_critical");
				GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Smash", "");
				obj.transform.position = _target.transform.position;
				if(_dir) {
					obj.transform.rotation = Quaternion.Euler(0, 0, 0);
				}
				else {
					obj.transform.rotation = Quaternion.Euler(0, 180, 0);
				}
				csEnemyBase enemy = _target.GetComponent<csEnemyBase>();
				
				float temPlus = float.Parse( csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer") );
				temPlus *= 0.01f;
				temPlus = Mathf.Ceil(temPlus);
				
				int temAtt = (int)Mathf.Ceil(_att*temPlus);
				
				if(mSkillAdd > 0) {
					float plus = temAtt* mSkillAdd;
					temAtt += (int)Mathf.Ceil(plus);
				}
				
				// Matches Skill_5 and Skill_6 except that the twelfth SubHp argument is true.
				enemy.SubHp(temAtt, _cri, _hero, true, false, 0f, false,  _plus, mResistDown, false, false, true, false);
			}
		}
		
	}
	
	/// <summary>
	/// Launches a travelling wave from a living hero. Each type spawns its prefab 0.2 in front of
	/// the hero at height -0.09, aims it at x 1.8 or -1.8 and fills csHeroSwordAuraController with
	/// the hero, the scaled damage, the crit flag and the modifiers, then sets mIsPlay. Damage
	/// reaches enemies through that controller, not here.
	/// </summary>
	public void ActionSkillSwordAura(string _type, bool _dir, GameObject _hero, int _att, bool _cri, int _plus = 0, float _skillUpItem = 0) {
		
		// A null or dead hero does nothing; the hero must carry csHeroBase or GetComponent fails
		// here.
		if(_hero != null && !_hero.GetComponent<csHeroBase>().mDie) {
			
			if(_type == "Skill_8") {
				csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");
				GameObject fieldObj =  csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Sword01", "");
				
				// temTarget starts at zero and only x and y are set, so the aim point is a fixed
				// spot, not an offset from the hero.
				Vector3 temTarget = Vector3.zero;
				temTarget.y = -0.09f;
				Vector3 pos = _hero.transform.position;
				pos.y = -0.09f;
				if(_dir) {
					pos.x += 0.2f;
					temTarget.x = 1.8f;
					fieldObj.transform.rotation = Quaternion.Euler(0,0,0);
				}
				else {
					pos.x -= 0.2f;
					temTarget.x = -1.8f;
					fieldObj.transform.rotation = Quaternion.Euler(0,180,0);
				}
				fieldObj.transform.position = pos;
				csHeroSwordAuraController heroSkillCtrl = fieldObj.GetComponent<csHeroSwordAuraController>();
				heroSkillCtrl.mHeroObj = _hero;
				heroSkillCtrl.mTargetPos = temTarget;
				
				heroSkillCtrl.mAttPlus = _plus;
				heroSkillCtrl.mResistDown = mResistDown;
				
				heroSkillCtrl.mWantedState = false;
				heroSkillCtrl.mWantedEnemy = false;
				
				float temPlus = float.Parse( csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer") );
				temPlus *= 0.01f;
				temPlus = Mathf.Ceil(temPlus);
				
				int temAtt = (int)Mathf.Ceil(_att*temPlus);
				
				if(mSkillAdd > 0) {
					float plus = temAtt* mSkillAdd;
					temAtt += (int)Mathf.Ceil(plus);
				}
				
				heroSkillCtrl.mAtt = temAtt;
				
				heroSkillCtrl.mCri = _cri;
				
				heroSkillCtrl.mIsPlay = true;
			}
			else if(_type == "Skill_9") {
				
				csBGMManager.PlayEffect("Sound_1_07_skill_black_aura");
				GameObject fieldObj =  csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Sword02", "");
				
				Vector3 temTarget = Vector3.zero;
				temTarget.y = -0.09f;
				Vector3 pos = _hero.transform.position;
				pos.y = -0.09f;
				if(_dir) {
					pos.x += 0.2f;
					temTarget.x = 1.8f;
					fieldObj.transform.rotation = Quaternion.Euler(0,0,0);
				}
				else {
					pos.x -= 0.2f;
					temTarget.x = -1.8f;
					fieldObj.transform.rotation = Quaternion.Euler(0,180,0);
				}
				fieldObj.transform.position = pos;
				csHeroSwordAuraController heroSkillCtrl = fieldObj.GetComponent<csHeroSwordAuraController>();
				heroSkillCtrl.mHeroObj = _hero;
				heroSkillCtrl.mTargetPos = temTarget;
				
				heroSkillCtrl.mAttPlus = _plus;
				heroSkillCtrl.mResistDown = mResistDown;
				
				heroSkillCtrl.mWantedState = false;
				heroSkillCtrl.mWantedEnemy = false;
				
				float temPlus = float.Parse( csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer") );
				temPlus *= 0.01f;
				temPlus = Mathf.Ceil(temPlus);
				
				int temAtt = (int)Mathf.Ceil(_att*temPlus);
				
				// Skill_9 to Skill_11 add the caller's _skillUpItem to mSkillAdd: with 0.25 each,
				// a damage of 400 gains Ceil(200) and becomes 600.
				_skillUpItem += mSkillAdd;
				if(_skillUpItem > 0) {
					float plus = temAtt* _skillUpItem;
					temAtt += (int)Mathf.Ceil(plus);
				}
				
				heroSkillCtrl.mAtt = temAtt;
				
				heroSkillCtrl.mIsPlay = true;
				
				heroSkillCtrl.mCri = _cri;
				
			}
			else if(_type == "Skill_10") {
				csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");
				// Besides the wave, Skill_10 puts the hero into repeated attacks: the flag is set,
				// the animator runs at speed 4, and the cap is a fixed 6 instead of a table value.
				_hero.GetComponent<csHeroBase>().mIsAgainAttack = true;
				_hero.GetComponent<csHeroBase>().mAnimation.mAnimator.speed = 4;
				_hero.GetComponent<csHeroBase>().mMaxAgainAttack = 6;
				GameObject fieldObj =  csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Sword01", "");
				
				Vector3 temTarget = Vector3.zero;
				temTarget.y = -0.09f;
				Vector3 pos = _hero.transform.position;
				pos.y = -0.09f;
				if(_dir) {
					pos.x += 0.2f;
					temTarget.x = 1.8f;
					fieldObj.transform.rotation = Quaternion.Euler(0,0,0);
				}
				else {
					pos.x -= 0.2f;
					temTarget.x = -1.8f;
					fieldObj.transform.rotation = Quaternion.Euler(0,180,0);
				}
				fieldObj.transform.position = pos;
				csHeroSwordAuraController heroSkillCtrl = fieldObj.GetComponent<csHeroSwordAuraController>();
				heroSkillCtrl.mHeroObj = _hero;
				heroSkillCtrl.mTargetPos = temTarget;
				
				heroSkillCtrl.mAttPlus = _plus;
				heroSkillCtrl.mResistDown = mResistDown;
				
				heroSkillCtrl.mWantedState = false;
				heroSkillCtrl.mWantedEnemy = false;
				
				float temPlus = float.Parse( csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer") );
				temPlus *= 0.01f;
				temPlus = Mathf.Ceil(temPlus);
				
				int temAtt = (int)Mathf.Ceil(_att*temPlus);
				
				_skillUpItem += mSkillAdd;
				if(_skillUpItem > 0) {
					float plus = temAtt* _skillUpItem;
					temAtt += (int)Mathf.Ceil(plus);
				}
				
				heroSkillCtrl.mAtt = temAtt;
				heroSkillCtrl.mIsPlay = true;
				heroSkillCtrl.mCri = _cri;
			}
			else if(_type == "Skill_11") {
				csBGMManager.PlayEffect("Sound_1_08_skill_white_aura");
				GameObject fieldObj =  csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Sword03", "");
				
				Vector3 temTarget = Vector3.zero;
				temTarget.y = -0.09f;
				Vector3 pos = _hero.transform.position;
				pos.y = -0.09f;
				if(_dir) {
					pos.x += 0.2f;
					temTarget.x = 1.8f;
					fieldObj.transform.rotation = Quaternion.Euler(0,0,0);
				}
				else {
					pos.x -= 0.2f;
					temTarget.x = -1.8f;
					fieldObj.transform.rotation = Quaternion.Euler(0,180,0);
				}
				fieldObj.transform.position = pos;
				csHeroSwordAuraController heroSkillCtrl = fieldObj.GetComponent<csHeroSwordAuraController>();
				heroSkillCtrl.mHeroObj = _hero;
				heroSkillCtrl.mTargetPos = temTarget;
				
				heroSkillCtrl.mAttPlus = _plus;
				heroSkillCtrl.mResistDown = mResistDown;
				
				heroSkillCtrl.mWantedState = false;
				heroSkillCtrl.mWantedEnemy = false;
				
				float temPlus = float.Parse( csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer") );
				temPlus *= 0.01f;
				temPlus = Mathf.Ceil(temPlus);
				
				int temAtt = (int)Mathf.Ceil(_att*temPlus);
				
				_skillUpItem += mSkillAdd;
				if(_skillUpItem > 0) {
					float plus = temAtt* _skillUpItem;
					temAtt += (int)Mathf.Ceil(plus);
				}
				
				heroSkillCtrl.mAtt = temAtt;
				
				heroSkillCtrl.mIsPlay = true;
				
				heroSkillCtrl.mCri = _cri;
			}
			
			
		}
	}
	
	/// <summary>
	/// Both types are accepted and do nothing.
	/// </summary>
	public void ActionSkillWhirlwind(string _type) {
		if(_type == "Skill_12") {//	검기 - 도적
			
		}
		else if(_type == "Skill_13") {//	전광석화 소드판타지
			
		}
	}
	
	/// <summary>
	/// Ranged skills for a living hero. Skill_14 and Skill_15 fire an arrow and start repeated
	/// attacks. Skill_16 and Skill_17 launch a drill through the sword-aura controller with
	/// knockback 0.4. Skill_18 and Skill_19 drop a shower on _target, Skill_49 damages _target
	/// directly, and Skill_66 hits the dragon. The types that need _target skip silently when it is
	/// null.
	/// </summary>
	public void ActionSkillArrow(string _type, GameObject _target, int _att, GameObject _hero, bool _cri, bool _dir = true, int _plus = 0,float _skillUpItem = 0) {
		
		if(_hero != null && !_hero.GetComponent<csHeroBase>().mDie) {
			if(_type == "Skill_14") {
				csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");
				_hero.GetComponent<csHeroBase>().mIsAgainAttack = true;
				_hero.GetComponent<csHeroBase>().mAnimation.mAnimator.speed = 4;
				// Here SkillPer is read as a whole attack count, not as a percent; int.Parse
				// throws if the table value is not an integer.
				int num = int.Parse( csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer") );
				_hero.GetComponent<csHeroBase>().mMaxAgainAttack = num;
				
				GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skil_ArrowBase", "");
				obj.transform.localScale = new Vector3(1,1,1);
				Vector3 temPos = Vector3.zero;
				if(_dir) {
					obj.transform.position = new Vector3(_hero.transform.position.x + 0.1f, 0 ,0);
					obj.transform.rotation = Quaternion.Euler(0,0,0);
					temPos = new Vector3(1.6f, 0 ,0);
				}
				else {
					obj.transform.position = new Vector3(_hero.transform.position.x - 0.1f, 0 ,0);
					obj.transform.rotation = Quaternion.Euler(0,180,0);
					temPos = new Vector3(-1.6f, 0 ,0);
				}
				
				// Arrow damage is not scaled by SkillPer; only the mSkillAdd bonus applies.
				int temAtt = _att;
				if(mSkillAdd > 0) {
					float plus = temAtt* mSkillAdd;
					temAtt += (int)Mathf.Ceil(plus);
				}
				
				obj.GetComponent<csSkillArrowController>().ShowSkill(_hero, temPos, temAtt, _cri, false,_plus, mResistDown, false, false);
			}
			else if(_type == "Skill_15") {

				csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");
				_hero.GetComponent<csHeroBase>().mIsAgainAttack = true;
				_hero.GetComponent<csHeroBase>().mAnimation.mAnimator.speed = 4;
				int num = int.Parse( csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer") );
				_hero.GetComponent<csHeroBase>().mMaxAgainAttack = num;
				
				GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skil_ArrowBase", "");
				obj.transform.localScale = new Vector3(1,1,1);
				Vector3 temPos = Vector3.zero;
				if(_dir) {
					obj.transform.position = new Vector3(_hero.transform.position.x + 0.1f, 0 ,0);
					obj.transform.rotation = Quaternion.Euler(0,0,0);
					temPos = new Vector3(1.6f, 0 ,0);
				}
				else {
					obj.transform.position = new Vector3(_hero.transform.position.x - 0.1f, 0 ,0);
					obj.transform.rotation = Quaternion.Euler(0,180,0);
					temPos = new Vector3(-1.6f, 0 ,0);
				}
				int temAtt = _att;
				if(mSkillAdd > 0) {
					float plus = temAtt* mSkillAdd;
					temAtt += (int)Mathf.Ceil(plus);
				}
				
				obj.GetComponent<csSkillArrowController>().ShowSkill(_hero, temPos, temAtt, _cri, false,_plus, mResistDown, false, false);
			}
			else if(_type == "Skill_16") {
				csBGMManager.PlayEffect("Sound_1_05_skill_arrow_drill");
				GameObject fieldObj =  csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_drill", "");
				fieldObj.transform.localScale = new Vector3(1,1,1);
				Vector3 pos = _hero.transform.position;
				pos.y = 0;
				Vector3 temTarget = Vector3.zero;
				if(_dir) {
					pos.x += 0.2f;
					temTarget.x = 1.8f;
					fieldObj.transform.rotation = Quaternion.Euler(0,0,0);
				}
				else {
					pos.x -= 0.2f;
					temTarget.x = -1.8f;
					fieldObj.transform.rotation = Quaternion.Euler(0,180,0);
				}
				fieldObj.transform.position = pos;
				csHeroSwordAuraController heroSkillCtrl = fieldObj.GetComponent<csHeroSwordAuraController>();
				heroSkillCtrl.mHeroObj = _hero;
				heroSkillCtrl.mTargetPos = temTarget;
				
				float temPlus = float.Parse( csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
				temPlus *= 0.01f;
				temPlus = Mathf.Ceil(temPlus);
				
				int temAtt = (int)Mathf.Ceil(_att*temPlus);
				
				if(mSkillAdd > 0) {
					float plus = temAtt* mSkillAdd;
					temAtt += (int)Mathf.Ceil(plus);
				}
				
				heroSkillCtrl.mWantedState = false;
				heroSkillCtrl.mWantedEnemy = false;
				
				heroSkillCtrl.mAtt = temAtt;
				
				heroSkillCtrl.mIsPlay = true;
				
				heroSkillCtrl.mCri = _cri;
				// Only the drill types set a knockback value on the controller.
				heroSkillCtrl.mKnockValue = 0.4f;
				
				heroSkillCtrl.mAttPlus = _plus;
				heroSkillCtrl.mResistDown = mResistDown;
				
			}
			else if(_type == "Skill_17") {
				csBGMManager.PlayEffect("Sound_1_05_skill_arrow_drill");
				GameObject fieldObj =  csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_drill", "");
				fieldObj.transform.localScale = new Vector3(1,1,1);
				Vector3 pos = _hero.transform.position;
				pos.y = 0;
				Vector3 temTarget = Vector3.zero;
				if(_dir) {
					pos.x += 0.2f;
					temTarget.x = 1.8f;
					fieldObj.transform.rotation = Quaternion.Euler(0,0,0);
				}
				else {
					pos.x -= 0.2f;
					temTarget.x = -1.8f;
					fieldObj.transform.rotation = Quaternion.Euler(0,180,0);
				}
				fieldObj.transform.position = pos;
				csHeroSwordAuraController heroSkillCtrl = fieldObj.GetComponent<csHeroSwordAuraController>();
				heroSkillCtrl.mHeroObj = _hero;
				heroSkillCtrl.mTargetPos = temTarget;
				
				float temPlus = float.Parse( csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
				temPlus *= 0.01f;
				temPlus = Mathf.Ceil(temPlus);
				
				int temAtt = (int)Mathf.Ceil(_att*temPlus);
				
				if(mSkillAdd > 0) {
					float plus = temAtt* mSkillAdd;
					temAtt += (int)Mathf.Ceil(plus);
				}
				
				heroSkillCtrl.mWantedState = false;
				heroSkillCtrl.mWantedEnemy = false;
				
				heroSkillCtrl.mAtt = temAtt;
				
				heroSkillCtrl.mCri = _cri;
				heroSkillCtrl.mKnockValue = 0.4f;
				
				heroSkillCtrl.mIsPlay = true;
				
				heroSkillCtrl.mAttPlus = _plus;
				heroSkillCtrl.mResistDown = mResistDown;
				
			}
			else if(_type == "Skill_18") {
				if(_target != null) {
					csBGMManager.PlayEffect("Sound_1_10_skill_arrow_rain");
					GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_ArrowShawer", "");
					obj.transform.position = _target.transform.position;
					
					float temPlus = float.Parse( csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer") );
					temPlus *= 0.01f;
					// Skill_18 rounds the multiplier up to 0.1 steps; Skill_19 below rounds it up
					// to 0.01 steps.
					temPlus = Mathf.Ceil(temPlus/0.1f) * 0.1f;
					
					int temAtt = (int)Mathf.Ceil(_att*temPlus);
					
					if(mSkillAdd > 0) {
						float plus = temAtt* mSkillAdd;
						temAtt += (int)Mathf.Ceil(plus);
					}
					
					obj.GetComponent<csArrowShawerController>().ShowArrowShawer(temAtt, _hero, _cri,_plus, mResistDown, false, false);
					// Stores the shower on the hero, replacing any earlier reference.
					_hero.GetComponent<csHeroBase>().mShawerSkillObj = obj;
				}
			}
			else if(_type == "Skill_19") {
				if(_target != null) {
					csBGMManager.PlayEffect("Sound_1_10_skill_arrow_rain");
					GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_ArrowShawer", "");
					obj.transform.position = _target.transform.position;
					
					float temPlus = float.Parse( csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer") );
					temPlus *= 0.01f;
					temPlus = Mathf.Ceil(temPlus/0.01f) * 0.01f;
					
					int temAtt = (int)Mathf.Ceil(_att*temPlus);
					
					if(mSkillAdd > 0) {
						float plus = temAtt* mSkillAdd;
						temAtt += (int)Mathf.Ceil(plus);
					}
					
					obj.GetComponent<csArrowShawerController>().ShowArrowShawer(temAtt, _hero, _cri,_plus, mResistDown, false, false);
					_hero.GetComponent<csHeroBase>().mShawerSkillObj = obj;
				}
			}
			else if(_type == "Skill_49") {//	사신 배치(벽력일섬)
				if(_target != null) {
					float temPlus = float.Parse( csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer") );
					temPlus *= 0.01f;
					temPlus = Mathf.Ceil(temPlus/0.01f) * 0.01f;
					
					int temAtt = (int)Mathf.Ceil(_att*temPlus);
					if(mSkillAdd > 0) {
						float plus = temAtt* mSkillAdd;
						temAtt += (int)Mathf.Ceil(plus);
					}
					
					// Spawns no effect; among the arrow damage calls, only this one passes true as
					// the tenth SubHp argument.
					_target.GetComponent<csEnemyBase>().SubHp(temAtt, _cri, _hero, true, false, 0f, false,  _plus, mResistDown, true, false, false, false);
				}
			}
			
			else if(_type == "Skill_66") {
				csBGMManager.PlayEffect("Sound_1_19_skill_boss5_volcano");
				GameObject fieldObj =  csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_HellBoom", "");
				fieldObj.transform.localScale = new Vector3(1,1,1);
				float temPlus = float.Parse( csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
				temPlus *= 0.01f;
				temPlus = Mathf.Ceil(temPlus);
				
				// The rounded multiplier is cast to int before an integer multiply: _att 500 with
				// SkillPer 180 gives Ceil(1.8) = 2, so 1000.
				int temAtt = _att*(int)temPlus;
				
				_skillUpItem += mSkillAdd;
				if(_skillUpItem > 0) {
					float plus = temAtt* _skillUpItem;
					temAtt += (int)Mathf.Ceil(plus);
				}
				
				// Hits the dragon rather than _target, skips it once mDieState is set, and passes
				// false as the fourth SubHp argument, unlike the bash and Skill_49 calls.
				csEnemyBase enemy = mDragonController.mDragonObj.GetComponent<csEnemyBase>();
				if(!enemy.mDieState) {
					enemy.SubHp(temAtt, _cri, _hero, false, false, 0f, false,  _plus, mResistDown, false, false, false, false);
				}
			}
			
		}
	}
	
	
	
	/// <summary>
	/// Magic skills for a living hero, all aimed at the dragon. Fireball and blue fire fly from the
	/// hero. The thunder types hand a one-element dragon list and a strike count to
	/// csThunderController. Meteor and paper shower land at _target, which they need to be
	/// non-null.
	/// </summary>
	public void ActionSkillMagic(string _type, int _att, GameObject _hero , GameObject _target, bool _cri, bool _dir = true, int _plus = 0, float _skillUpItem = 0) {
		
		if(_hero != null && !_hero.GetComponent<csHeroBase>().mDie) {
			if(_type == "Skill_20") {//	파이어볼
				csBGMManager.PlayEffect("Sound_1_11_skill_fire");
				GameObject fieldObj =  csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Fireball", "");
				fieldObj.transform.localScale = new Vector3(1,1,1);
				Vector3 temPos = Vector3.zero;
				if(_dir) {
					fieldObj.transform.position = new Vector3(_hero.transform.position.x + 0.1f, 0 ,0);
					fieldObj.transform.rotation = Quaternion.Euler(0,0,0);
					temPos = new Vector3(1.6f, 0 ,0);
				}
				else {
					fieldObj.transform.position = new Vector3(_hero.transform.position.x - 0.1f, 0 ,0);
					fieldObj.transform.rotation = Quaternion.Euler(0,180,0);
					temPos = new Vector3(-1.6f, 0 ,0);
				}
				
				// The fireball's child Animator is passed on to ShowFireBall.
				Animator anim = fieldObj.GetComponentInChildren<Animator>();
				
				// The dragon is the only selectable enemy.
				List<GameObject> selectE = new List<GameObject>();
				selectE.Add(mDragonController.mDragonObj);
				fieldObj.GetComponent<csFireBallController>().mSelectEnemy = selectE;
				
				float temPlus = float.Parse( csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer") );
				temPlus *= 0.01f;
				temPlus = Mathf.Ceil(temPlus);
				
				int temAtt = (int)Mathf.Ceil(_att*temPlus);
				
				if(mSkillAdd > 0) {
					float plus = temAtt* mSkillAdd;
					temAtt += (int)Mathf.Ceil(plus);
				}
				
				fieldObj.GetComponent<csFireBallController>().ShowFireBall(_hero, temAtt, anim, temPos, _cri,_plus, mResistDown, false, false);
				
				
			}
			else if(_type == "Skill_21") {//	뇌전			
				// time goes to SettingThunder and also divides the damage: _att 600 with SkillPer
				// 300 gives 600 * 3 / 6 = 300, and the int cast truncates any fraction.
				int time = 6;
				string path = "skill/Skill_Thunder";
				int temAtt = _att;
				float temPlus = float.Parse( csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
				temPlus *= 0.01f;
				temAtt = (int)(temAtt*temPlus/time);
				
				if(mSkillAdd > 0) {
					float plus = temAtt* mSkillAdd;
					temAtt += (int)Mathf.Ceil(plus);
				}
				
				GameObject thunderCtrl = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_ThunderController", "");
				List<GameObject> selectE = new List<GameObject>();
				selectE.Add(mDragonController.mDragonObj);
				thunderCtrl.GetComponent<csThunderController>().mEnemyObj = selectE;
				thunderCtrl.GetComponent<csThunderController>().SettingThunder(time, temAtt, mResistDown, _hero, _cri, _plus, path);
			}
			else if(_type == "Skill_22") {//	폭뇌
				// Same as Skill_21, but with a count of 7.
				int time = 7;
				string path = "skill/Skill_Thunder";
				int temAtt = _att;
				
				float temPlus = float.Parse( csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
				temPlus *= 0.01f;
				temAtt = (int)(temAtt*temPlus/time);
				
				if(mSkillAdd > 0) {
					float plus = temAtt* mSkillAdd;
					temAtt += (int)Mathf.Ceil(plus);
				}
				
				GameObject thunderCtrl = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_ThunderController", "");
				List<GameObject> selectE = new List<GameObject>();
				selectE.Add(mDragonController.mDragonObj);
				thunderCtrl.GetComponent<csThunderController>().mEnemyObj = selectE;
				thunderCtrl.GetComponent<csThunderController>().SettingThunder(time, temAtt, mResistDown, _hero, _cri, _plus, path);	//	폭뇌
				
			}
			else if(_type == "Skill_23") {//	흑뢰
				// Uses a count of 8 and the dark thunder prefab, and adds the _skillUpItem bonus
				// on top of mSkillAdd.
				int time = 8;
				string path = "skill/Skill_DarkThunder";
				int temAtt = _att;
				
				float temPlus = float.Parse( csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
				temPlus *= 0.01f;
				temAtt = (int)(temAtt*temPlus/time);
				
				_skillUpItem += mSkillAdd;
				if(_skillUpItem > 0) {
					float plus = temAtt* _skillUpItem;
					temAtt += (int)Mathf.Ceil(plus);
				}
				
				GameObject thunderCtrl = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_ThunderController", "");
				List<GameObject> selectE = new List<GameObject>();
				selectE.Add(mDragonController.mDragonObj);
				thunderCtrl.GetComponent<csThunderController>().mEnemyObj = selectE;
				thunderCtrl.GetComponent<csThunderController>().SettingThunder(time, temAtt, mResistDown, _hero, _cri, _plus, path);	//	흑뢰
			}
			else if(_type == "Skill_24") {//	메테오
				if(_target != null) {
					csBGMManager.PlayEffect("Sound_1_13_skill_meteo");
					GameObject fieldObj =  csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_meteor", "");
					Vector3 pos = _target.transform.position;
					// The effect starts at height 1 above the target's x, while ShowMeteor gets
					// the target position with y forced to 0.
					fieldObj.transform.position = new Vector3(pos.x, 1, 0);
					
					pos.y = 0;
					
					float temPlus = float.Parse( csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
					temPlus *= 0.01f;
					temPlus = Mathf.Ceil(temPlus);
					
					// As in Skill_66, the multiplier is truncated to int before an integer
					// multiply.
					int temAtt = (_att*(int)temPlus);
					_skillUpItem += mSkillAdd;
					if(_skillUpItem > 0) {
						float plus = temAtt* _skillUpItem;
						temAtt += (int)Mathf.Ceil(plus);
					}
					
					fieldObj.GetComponent<csMeteorController>().ShowMeteor(_hero, pos, temAtt, _cri, true, true,_plus, mResistDown, false, false);
				}
			}
			else if(_type == "Skill_52") {//	도술폭탄
				if(_target != null) {
					// Places a charm effect at the hero's shield point, then a paper shower at
					// _target that reuses the arrow-shower controller.
					GameObject shield = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Charm", "");
					shield.transform.localScale = new Vector3(1,1,1);
					shield.transform.position = _hero.GetComponent<csHeroBase>().mShieldPosition.position;
					csBGMManager.PlayEffect("Sound_1_22_Jeon");
					GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_paperShawer", "");
					obj.transform.position = _target.transform.position;
					
					float temPlus = float.Parse( csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer") );
					temPlus *= 0.01f;
					temPlus = Mathf.Ceil(temPlus/0.1f) * 0.1f;
					
					int temAtt = (int)Mathf.Ceil(_att*temPlus);
					
					if(mSkillAdd > 0) {
						float plus = temAtt* mSkillAdd;
						temAtt += (int)Mathf.Ceil(plus);
					}
					
					obj.GetComponent<csArrowShawerController>().ShowArrowShawer(temAtt, _hero, _cri,_plus, mResistDown, false, false);
					_hero.GetComponent<csHeroBase>().mShawerSkillObj = obj;
				}
			}
			else if(_type == "Skill_65") {
				csBGMManager.PlayEffect("Sound_1_11_skill_fire");
				GameObject fieldObj =  csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_BlueFire", "");
				fieldObj.transform.localScale = new Vector3(1,1,1);
				Vector3 temPos = Vector3.zero;
				if(_dir) {
					fieldObj.transform.position = new Vector3(_hero.transform.position.x + 0.1f, 0 ,0);
					fieldObj.transform.rotation = Quaternion.Euler(0,0,0);
					temPos = new Vector3(1.6f, 0 ,0);
				}
				else {
					fieldObj.transform.position = new Vector3(_hero.transform.position.x - 0.1f, 0 ,0);
					fieldObj.transform.rotation = Quaternion.Euler(0,180,0);
					temPos = new Vector3(-1.6f, 0 ,0);
				}
				
				float temPlus = float.Parse( csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer") );
				temPlus *= 0.01f;
				temPlus = Mathf.Ceil(temPlus);
				
				int temAtt = (int)Mathf.Ceil(_att*temPlus);
				
				if(mSkillAdd > 0) {
					float plus = temAtt* mSkillAdd;
					temAtt += (int)Mathf.Ceil(plus);
				}
				
				// Blue fire is given neither _plus nor mResistDown.
				fieldObj.GetComponent<csBlueFireController>().SettingFire(_hero, temAtt, _cri, temPos, false);
			}
			
			
		}
	}
	
	
	/// <summary>
	/// Hits the dragon directly with _att times the whole-number SkillPer multiplier, plus the
	/// combined _skillUpItem and mSkillAdd bonus. Unlike the other Action methods, it does not
	/// check _hero for null or death. mEnemyObj becomes a one-element list, so the loop runs once
	/// and skips a destroyed or dead dragon.
	/// </summary>
	public void ActionSkillHellBoom(string _type, int _att, bool _cri, GameObject _hero, int _plus = 0, float _skillUpItem = 0) {
		csBGMManager.PlayEffect("Sound_1_19_skill_boss5_volcano");
		GameObject fieldObj =  csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_HellBoom", "");
		fieldObj.transform.localScale = new Vector3(1,1,1);
		float temPlus = float.Parse( csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
		temPlus *= 0.01f;
		temPlus = Mathf.Ceil(temPlus);
		
		int temAtt = _att*(int)temPlus;
		
		_skillUpItem += mSkillAdd;
		if(_skillUpItem > 0) {
			float plus = temAtt* _skillUpItem;
			temAtt += (int)Mathf.Ceil(plus);
		}
		
		List<GameObject> enemy = new List<GameObject>();
		enemy.Add(mDragonController.mDragonObj);
		mEnemyObj = enemy;
		
		for(int i=0; i<mEnemyObj.Count; ++i) {
			if(mEnemyObj[i] != null) {
				csEnemyBase enemyCtrl = mEnemyObj[i].GetComponent<csEnemyBase>();
				if(!enemyCtrl.mDieState) {
					enemyCtrl.SubHp(temAtt, _cri, _hero, false, false, 0f, false, _plus,mResistDown, false, false, false, false);
				}
			}
		}
	}
	
	
	public void ActionSkillAggro(string _type, GameObject _hero) {
		// Points the living dragon's mTargetObj at _hero, gives the hero a shield object if it has
		// none, stores the rounded SkillPer fraction in mAngelValue, and schedules the shield's
		// removal after SkillTime seconds.
		if(_type == "Skill_40") {//	어그로
			List<GameObject> enemy = new List<GameObject>();
			enemy.Add(mDragonController.mDragonObj);
			mEnemyObj = enemy;
			for(int i=0; i<mEnemyObj.Count; ++i) {
				if(mEnemyObj[i] != null) {

					csEnemyBase enemy_2 = mEnemyObj[i].GetComponent<csEnemyBase>();
					if(!enemy_2.mDieState) {
						enemy_2.mTargetObj = _hero;
					}
				}
				
			}
			
			csHeroBase heroCtrl = _hero.GetComponent<csHeroBase>();
			if(heroCtrl.mAngelShieldObj == null) {
				GameObject shield =  csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Shield", "");
				shield.transform.parent = heroCtrl.mShieldPosition;
				shield.transform.localPosition = Vector3.zero;
				heroCtrl.mAngelShieldObj = shield;
			}
			
			float temPlus = float.Parse( csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer") );
			temPlus *= 0.01f;
			// Kept as a fraction rounded up to 0.01 steps; SkillPer 30 gives about 0.3.
			temPlus = Mathf.Ceil(temPlus/0.01f) * 0.01f;
			
			heroCtrl.mAngelValue = temPlus;
			
			int time = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillTime") );
			// On a recast the existing shield is reused, and another delayed Destroy is queued on
			// it without cancelling the first.
			Destroy(heroCtrl.mAngelShieldObj, time);
		}
	}
	

	/// <summary>
	/// Needs a non-null _target and a living hero. The drain types deal the raw _att to _target and
	/// then heal the hero by _att times the SkillPer percent, plus the mSkillAdd bonus. Skill_42
	/// raises every hero's mAttackPlusAdd for SkillTime seconds; it never uses _target but still
	/// requires it.
	/// </summary>
	public void ActionSkillEtc(string _type, int _att, GameObject _hero,bool _cri, GameObject _target, int _plus =0) {
		if(_target != null && _hero != null) {
			csEnemyBase enemy = _target.GetComponent<csEnemyBase>();
			csHeroBase hero = null;
			if(_hero != null) {
				hero = _hero.GetComponent<csHeroBase>();
			}
			if(hero != null && !hero.mDie) {
				if(_type == "Skill_27") {//	드레인 - 사제
					csBGMManager.PlayEffect("Sound_1_14_skill_blood");
					GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_blood", "");
					// mHpBarPos is read before the enemy null check, so _target must carry
					// csEnemyBase.
					obj.transform.position = _target.GetComponent<csEnemyBase>().mHpBarPos.transform.position;
					if(enemy != null) {
						enemy.SubHp(_att,_cri, _hero, true, false, 0f, false, _plus,mResistDown, false, false, false, false);
					}
					
					// Only the heal is scaled: _att 400 with SkillPer 30 heals roughly 120, since
					// Ceil can push a float remainder up by one.
					float temPlus = float.Parse( csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer") );
					temPlus *= 0.01f;
					int temAtt = (int)Mathf.Ceil(_att*temPlus);
					
					if(mSkillAdd > 0) {
						float plus = temAtt* mSkillAdd;
						temAtt += (int)Mathf.Ceil(plus);
					}
					
					float tem = temAtt;
					
					tem = Mathf.Ceil(tem);

					if(hero != null) {
						hero.SkillBlood((int)tem, false, false);
					}
				}
				else if(_type == "Skill_28") {//	드레인 - 신관
					csBGMManager.PlayEffect("Sound_1_14_skill_blood");
					GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_blood", "");
					obj.transform.position = _target.GetComponent<csEnemyBase>().mHpBarPos.transform.position;
					if(enemy != null) {
						enemy.SubHp(_att,_cri, _hero, true, false, 0f, false, _plus, mResistDown,false, false, false, false);
					}
					
					float temPlus = float.Parse( csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer") );
					temPlus *= 0.01f;
					int temAtt = (int)Mathf.Ceil(_att*temPlus);
					
					if(mSkillAdd > 0) {
						float plus = temAtt* mSkillAdd;
						temAtt += (int)Mathf.Ceil(plus);
					}
					
					float tem = temAtt;
					
					tem = Mathf.Ceil(tem);

					if(hero != null) {
						hero.SkillBlood((int)tem, false, false);
					}
				}
				else if(_type == "Skill_42") {
					csBGMManager.PlayEffect("Sound_1_21_skill_buff1");
					GameObject doro = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Doro", "");
					doro.transform.position = Vector3.zero;
					
					List<GameObject> heroList = mDragonController.mHeroList;
					for(int i=0; i<heroList.Count; ++i) {
						// SkillPer is reread for each hero and stored as a fraction, so 20 becomes
						// about 0.2; null entries are skipped after the read.
						float addAtt = float.Parse( csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer") );
						addAtt *= 0.01f;
						
						if(heroList[i] == null) continue;
						csHeroBase heroCtrl = heroList[i].GetComponent<csHeroBase>();
						heroCtrl.mAttackPlusAdd = addAtt;
					}
					int time = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillTime") );
					// While a reset is pending, a recast does not restart the timer, so the bonus
					// ends at the first cast's timer. The method must keep this exact name for
					// Invoke to find it.
					if(!IsInvoking("AttackAddDonw")) {
						Invoke("AttackAddDonw", time);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Clears the Skill_42 bonus on whichever heroes are in the list now, which can differ from the
	/// heroes that were buffed.
	/// </summary>
	private void AttackAddDonw() {
		List<GameObject> _heroList = mDragonController.mHeroList;
		for(int i=0; i<_heroList.Count; ++i) {
			if(_heroList[i] == null) continue;
			csHeroBase hero = _heroList[i].GetComponent<csHeroBase>();
			hero.mAttackPlusAdd = 0f;
		}
	}
	
	/// <summary>
	/// Timed protections. Skill_33 shields each listed hero for SkillTime seconds. Skill_55 gives
	/// _hero an absolute object. Skill_62 marks every listed hero immortal, while only _hero
	/// carries the visual object. Each type schedules a private end method by name, and that method
	/// chains a second delayed call that sets a per-hero flag back to true. Skill_55 and Skill_62
	/// need a non-null _hero.
	/// </summary>
	public void ActionShield(string _type, List<GameObject> _heroList, GameObject _hero = null) {
		if(_type == "Skill_33") {
			int time = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillTime") );
			// A cast while shields from an earlier cast are still listed is ignored entirely.
			if(mShieldObj.Count == 0) {
				for(int i=0; i<_heroList.Count; ++i) {
					if(_heroList.Count > i && _heroList[i] != null) {
						csHeroBase heroCtrl = _heroList[i].GetComponent<csHeroBase>();
						// A party shield destroys a hero's absolute object, and Skill_55 destroys
						// a hero's shield, so each removes the other's object.
						if(heroCtrl.mAbsoluteObj != null) {
							Destroy(heroCtrl.mAbsoluteObj);
						}
						GameObject shield =  
							csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Shield", "");
						shield.transform.parent = heroCtrl.mShieldPosition;
						shield.transform.localPosition = Vector3.zero;
						mShieldObj.Add(shield);
						heroCtrl.mShieldObj = shield;
						// mTinaShield is set false here and set back to true one second after the
						// shields are destroyed.
						heroCtrl.mTinaShield = false;
					}
				}
				// When no hero was shielded, nothing is scheduled and the list stays empty for the
				// next cast.
				if(mShieldObj.Count > 0) {
					Invoke("ShieldDestroy", time);
				}
			}
		}
		else if(_type == "Skill_55") {	//	절대방어막 - 소드
			int time = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillTime") );
			csHeroBase _heroCtrl = _hero.GetComponent<csHeroBase>();
			if(_heroCtrl.mShieldObj != null) {
				Destroy(_heroCtrl.mShieldObj);
			}
			GameObject shield =  csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/bansa", "");
			shield.transform.parent = _heroCtrl.mShieldPosition;
			shield.transform.localPosition = Vector3.zero;
			_heroCtrl.mAbsoluteObj = shield;
			// mAbsolute stays false until AbsoluteState runs, two seconds after the absolute
			// objects are destroyed. An AbsoluteDestroy already pending from an earlier cast
			// removes every hero's absolute object, including this one.
			_heroCtrl.mAbsolute = false;
			
			Invoke("AbsoluteDestroy", time);
			
		}
		else if(_type == "Skill_62") {//	불사(법사)
			int time = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillTime") );
			csHeroBase _heroCtrl = _hero.GetComponent<csHeroBase>();
			GameObject shield =  csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/bansa", "");
			shield.transform.parent = _heroCtrl.mShieldPosition;
			shield.transform.localPosition = Vector3.zero;
			
			_heroCtrl.mImmortalityObj = shield;
			
			// The flags are set on the heroes in _heroList, but ImmortalityEnd clears them across
			// mDragonController.mHeroList.
			for(int i=0; i<_heroList.Count; ++i) {
				if(_heroList[i] != null) {
					_heroList[i].GetComponent<csHeroBase>().mImmortalityOn = true;
					_heroList[i].GetComponent<csHeroBase>().mImmortalityState = false;
				}
			}
			
			Invoke("ImmortalityEnd", time);
		}
	}
	
	
	
	/// <summary>
	/// Ends Skill_62: turns immortality off, destroys any immortality object, and three seconds
	/// later sets mImmortalityState on each hero.
	/// </summary>
	private void ImmortalityEnd() {
		List<GameObject> heroList = mDragonController.mHeroList;
		for(int i=0; i<heroList.Count; ++i) {
			if(heroList[i] != null) {
				heroList[i].GetComponent<csHeroBase>().mImmortalityOn = false;
				if(heroList[i].GetComponent<csHeroBase>().mImmortalityObj != null) {
					Destroy(heroList[i].GetComponent<csHeroBase>().mImmortalityObj);
				}
			}
		}
		Invoke("immortalitySetting", 3f);
	}
	
	/// <summary>
	/// Last step of the Skill_62 chain; runs three seconds after ImmortalityEnd.
	/// </summary>
	private void immortalitySetting() {
		List<GameObject> heroList = mDragonController.mHeroList;
		for(int i=0; i<heroList.Count; ++i) {
			if(heroList[i] != null) {
				heroList[i].GetComponent<csHeroBase>().mImmortalityState = true;
				
			}
		}
	}
	
	
	/// <summary>
	/// Sets the hero's speed-up flags and runs its animator at speed 8.
	/// </summary>
	public void ActionSpeedUp(csHeroBase _base) {//	신속
		
		_base.mSkillSpeedUp = true;
		_base.mSkillSpeedUpState = false;
		_base.mAnimation.mAnimator.speed = 8f;
		
		// The duration always comes from Skill_46, whatever the caller; it goes both to the hero's
		// SpeedUpSkillInvoke and to the effect's deadTime.
		int time = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_46", "SkillTime") );
		
		_base.SpeedUpSkillInvoke(time);
		
		GameObject obj =  csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_GolemFast", "");
		Vector3 target = _base.gameObject.transform.position;
		target.y = 0;
		obj.transform.position = target;
		// The effect is placed at the hero's x at ground height and then follows the hero's
		// transform.
		obj.GetComponent<csTargetFollow>().mTargetObj = _base.gameObject.transform;
		obj.GetComponent<FTCT02_DeadTime>().deadTime = time;
	}
	
	private void AbsoluteDestroy() {
		// Works on a copy of the hero list, so the loop is unaffected if the list changes during
		// the loop.
		List<GameObject> heroList = new List<GameObject>(mDragonController.mHeroList);
		for(int i=0; i<heroList.Count; ++i) {
			if(heroList[i] != null) {
				if(heroList[i].GetComponent<csHeroBase>().mAbsoluteObj != null) {
					Destroy(heroList[i].GetComponent<csHeroBase>().mAbsoluteObj);
				}
			}
		}
		// Schedules AbsoluteState by name; renaming that method breaks the call without a compile
		// error.
		Invoke("AbsoluteState", 2f);
	}
	
	private void AbsoluteState() {
		List<GameObject> heroList = new List<GameObject>(mDragonController.mHeroList);
		for(int i=0; i<heroList.Count; ++i) {
			if(heroList[i] != null) {
				heroList[i].GetComponent<csHeroBase>().mAbsolute = true;
				
			}
		}
	}
	
	/// <summary>
	/// Destroys every Skill_33 shield, empties the list so Skill_33 can be cast again, and restores
	/// mTinaShield one second later.
	/// </summary>
	private void ShieldDestroy() {
		for(int i=0; i<mShieldObj.Count; ++i) {
			if(mShieldObj[i] != null) {
				Destroy(mShieldObj[i]);
			}
		}
		mShieldObj.Clear();
		Invoke("TinaShieldState", 1f);
	}
	
	private void TinaShieldState() {
		List<GameObject> heroList = new List<GameObject>(mDragonController.mHeroList);
		for(int i=0; i<heroList.Count; ++i) {
			if(heroList[i] != null) {
				heroList[i].GetComponent<csHeroBase>().mTinaShield = true;
				
			}
		}
	}
	
	/// <summary>
	/// Starts Skill_71: the per-tick damage is _att times the SkillPer percent, truncated, and hits
	/// the dragon base once at once and then every second while mHealResist holds. With SkillTime
	/// 10, the ticks stop and the effect object is destroyed after 10 seconds, and the cooldown
	/// flag clears at 15 seconds.
	/// </summary>
	public void HealResist(int _att, GameObject _obj) {
		
		mHealResist = true;
		mHealResistCoolState = true;
		mSkill_71_Obj = _obj;
		mSkill_71_Att = _att;
		
		float temPlus = float.Parse( csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_71", "SkillPer") );
		temPlus *= 0.01f;
		
		// The int cast truncates: _att 1000 with SkillPer 5 gives about 50.
		mSkill_71_Att = (int)(mSkill_71_Att*temPlus);
		
		float temPlus2 = float.Parse( csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_71", "SkillTime") );
		
		Invoke("HealResistEnd", temPlus2);
		Invoke("HealResistCoolTime", temPlus2 * 1.5f);
		
		// Runs the first tick at once; because mHealResist is already true, the tick keeps
		// rescheduling itself.
		HealResistAtt();
		
		GameObject resistSkillObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_GolemFast", "");
		resistSkillObj.transform.position = Vector3.zero;
		Destroy(resistSkillObj, temPlus2);
	}
	
	private void HealResistEnd() {
		mHealResist = false;
	}
	
	private void HealResistCoolTime() {
		mHealResistCoolState = false;
	}
	
	private void HealResistAtt() {
		
		// No resist reduction here: the SubHp call passes 0 in that argument and 0.2 as the sixth
		// argument.
		mDragonController.mDragonBase.SubHp(mSkill_71_Att, false, mSkill_71_Obj, false, false, .2f, false,0, 0f, false, false, false, false);
		// Rescheduling stops once HealResistEnd has cleared the flag.
		if(mHealResist) {
			Invoke("HealResistAtt", 1f);
		}
	}
}
