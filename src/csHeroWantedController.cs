/*
 * Runs one hero's fighting loop against the single enemy object held in
 * mMainController.mWantedController.mWantedObj: moving, choosing a target, attacking and taking
 * damage. Update moves the hero while mIsPlay is set and it is alive, and trigger contacts or
 * FindTarget choose mSelectEnemy. HeroAttack then turns the hero, walks it into range, rolls for a
 * skill and plays the attack animation. AttackTiming applies either a normal hit or the armed
 * skill, and AttackEnd uses Invoke to schedule SettingAttack or AttackEndFindTarget after the
 * attack delay. The flags mIsAttack, mMoveState, mRandomMoveState, mIsSkill and mWhirlwindState
 * link these steps, so changing one method's flag handling changes what the others do.
 */
using UnityEngine;
using System.Collections.Generic;

public class csHeroWantedController : csHeroBase
{
	/// <summary>
	/// Uses Unity's Invoke to run StartUpdate by name on this component one second after Start, not
	/// inside Start itself.
	/// </summary>
	void Start ()
	{
		Invoke ("StartUpdate", 1.0f);
	}
	
	/// <summary>
	/// Does nothing until mIsPlay is set and while the hero is dead. The three movement flags are
	/// checked one by one rather than as alternatives, so each mode that is set runs in the same
	/// frame.
	/// </summary>
	void Update ()
	{
		if (mIsPlay  == true && mDie == false) {
			
			HeroThouch ();
			
			if (mMoveState == true) {
				MoveToTartget ();
			}
			if (mRandomMoveState == true) {
				MoveToRandom ();
			}
			if (mWhirlwindState == true) {
				WhirlwindMove ();
			}
		}
	}
	
	/// <summary>
	/// Only reacts while playing, alive and not already attacking. An idle hero with no target
	/// takes any enemy entering the trigger inside the x band. A hero already walking ignores every
	/// enemy except the one it selected. A wall contact drops both walk targets and searches again.
	/// </summary>
	void OnTriggerEnter2D (Collider2D other)
	{
		if (mIsPlay == true && mIsAttack == false && mDie == false) {
			if (other.tag == "enemy") {
				if (mMoveState == false) {
					if (mSelectEnemy == null) {
						Vector3 Pos = other.gameObject.transform.position;
						// Limits targets to the band strictly between x = -1.71 and x = 1.71, so
						// an enemy at x = 1.8 is skipped even when it touches the trigger.
						if (Pos.x > -1.71f && Pos.x < 1.71f) {
							mSelectEnemy = other.gameObject;
							mMoveState = false;
							mRandomMoveState = false;
							
							if (other.gameObject.transform.position.x > this.transform.position.x) {
								HeroAttack (true);
							} else {
								HeroAttack (false);
							}
						}
					}
				} else {
					if (mSelectEnemy != null) {
						Vector3 Pos = other.gameObject.transform.position;
						if (Pos.x > -1.71f && Pos.x < 1.71f) {
							if (other.gameObject == mSelectEnemy) {
								// Stops walking only when the hero's local position is within
								// mRange of the stored move target. Otherwise the hero keeps
								// walking toward that target even though it is already touching
								// the enemy.
								float RangeDis = Vector2.Distance (this.transform.localPosition, mMoveTargetPos);
								if (RangeDis < mRange) {
									mMoveState = false;
									mRandomMoveState = false;
									mIsAttack = true;
									// Reuses the facing kept from the previous HeroAttack call
									// rather than comparing x positions again.
									HeroAttack (mDirection);
								}
							}
						}
					}
				}
			} else if (other.tag == "Wall" && mIsAttack == false) {
				// Clearing both flags and both positions before FindTarget lets FindTarget pass
				// its mMoveState == false check and pick a fresh walk or random move.
				mMoveState = false;
				mMoveTargetPos = Vector3.zero;

				mRandomMoveState = false;
				mMoveRandomPos = Vector3.zero;
				
				FindTarget ();
			}
		}
	}
	
	/// <summary>
	/// Sets the facing first, then decides between walking and attacking. With a living target out
	/// of range it only arms movement. In range it may arm a skill, then always marks the hero as
	/// attacking and plays the attack animation. A dead target makes it search again after half a
	/// second. With no target it only turns.
	/// </summary>
	public override void HeroAttack (bool _direction)
	{
		if (mDie == false) {
			if (_direction == true) {
				mDirection = true;
				mCurrentDir = true;
				this.transform.rotation = Quaternion.Euler (0f, 0f, 0f);
			} else {
				mDirection = false;
				mCurrentDir = false;
				this.transform.rotation = Quaternion.Euler (0f, 180f, 0f);
			}
			
			if (mSelectEnemy != null) {
				if (mSelectEnemy.GetComponent<csHeroBase> ().mDie == false) {
					// Measures range along the horizontal only. Hero at (0, 0), enemy at (1.2,
					// 0.8) and mRange 1 give _targetPos (1.2, 0) and a distance of 1.2, so the
					// hero walks to (1.2, 0) at its own height.
					Vector2 _targetPos = mSelectEnemy.transform.position;
					_targetPos.y = this.transform.position.y;
					float RangeDis = Vector2.Distance (_targetPos, this.transform.position);
					
					if (RangeDis > mRange) {
						mMoveTargetPos = _targetPos;
						mMoveState = true;
						mIsAttack = false;
					} else {
						string Boss_Skill_7 = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
						// When the stored Boss_Skill_7 value is "Y" and mAbsoluteObj is null, the
						// whole skill roll is skipped. The normal attack below still starts.
						if(Boss_Skill_7 == "Y" && mAbsoluteObj == null){
						}else{
							string skillState = csPlayerSecure.GetInstance().GetString("SkillAutoState");
							// With int arguments Random.Range uses its integer overload, so
							// skillRd is a whole number from 0 to 99.
							float skillRd = UnityEngine.Random.Range(0, 100);
							float _SkillPer = mSkillPer;
							
							// Bonuses are added only when the hero has a nonzero base chance, and
							// the total is then capped at 50. For example, mSkillPer 30 plus
							// mAllSkillPerAdd 15 plus mSkillPerAdd 10 gives 55, which is capped to
							// 50, so 50 of the 100 possible rolls pass.
							if(_SkillPer  != 0){
								if(mAllSkillPerAdd > 0){
									_SkillPer += mAllSkillPerAdd;
								}
								if(mSkillPerAdd > 0){
									_SkillPer += mSkillPerAdd;
								}
							}
							
							if(_SkillPer > 50){
								_SkillPer = 50;
							}
							
							// An armed mSkill82State passes this check without the roll, so the
							// follow-up skill does not depend on the percentage.
							if(skillRd < _SkillPer || mSkill82State){
								// Two paths. When SkillAutoState is not "Y" and mWantedState is
								// false, a tappable skill button is spawned. Otherwise the else
								// branch arms mIsSkill directly, and the next AttackTiming call
								// reads it.
								if(skillState != "Y" && mWantedState == false){
									// Blocks a second button while one exists (mSkillButtonObj)
									// and while a whirlwind is running.
									if(mWhirlwindState == false && mSkillButtonObj == null){
										// Per-skill preconditions. Skill_4 and Skill_57 need no
										// healing field, Skill_42 needs no attack bonus, and
										// Skill_33, 46, 55 and 62 need their own state flags. Any
										// other key passes.
										bool _skillCheckState = false;
										if(mSkillKey == "Skill_4"){
											if(mHealingFieldObj == null){
												_skillCheckState = true;
											}
										}else if(mSkillKey == "Skill_33"){
											if(mTinaShield == true){
												_skillCheckState = true;
											}
										}else if(mSkillKey == "Skill_42"){
											if(mAttackPlusAdd <= 0){
												_skillCheckState = true;
											}
										}else if(mSkillKey == "Skill_46"){
											if(mSkillSpeedUpState == true){
												_skillCheckState = true;
											}
										}else if(mSkillKey == "Skill_55"){
											if(mAbsolute == true){
												_skillCheckState = true;
											}
										}else if(mSkillKey == "Skill_57"){
											if(mHealingFieldObj == null){
												_skillCheckState = true;
											}
										}else if(mSkillKey == "Skill_62"){
											if(mImmortalityState == true){
												_skillCheckState = true;
											}
										}else{
											_skillCheckState = true;
										}
										
										// Arms the Skill_82 follow-up with a chance read from the
										// game data. The roll is 0 to 99 compared with <=, so a
										// SkillPer of 30 passes on 31 of 100 values. Once armed,
										// the next successful check at 121 disarms it in the else
										// branch, so each arming is used once.
										if(_skillCheckState && mSkill82State == false && mSkill82DoubleSkill == true){
											int _tmpSkillPer = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_82", "SkillPer"));
											int _ranTmp = UnityEngine.Random.Range(0, 100);
											if(_ranTmp <= _tmpSkillPer){
												mSkill82State = true;
											}
										}else if(_skillCheckState && mSkill82State == true){
											_skillCheckState = true;
											mSkill82State = false;
										}
										
										if(_skillCheckState && mAngelSkillOff == false && mSilenceObj == null){
											// The button is placed under the center anchor at unit
											// scale. It reports presses to this hero and follows
											// mDamagePosition by projecting through the main and
											// UI cameras. Storing it in mSkillButtonObj is what
											// the check at 123 relies on.
											GameObject _skillObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SkillButton", "");
											_skillObj.transform.parent = mMainController.mAnchor_Center;
											_skillObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
											
											mSkillButtonObj = _skillObj;
											
											string _skillIcon = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mSkillKey, "SkillIcon");
											_skillObj.GetComponent<UIButton>().normalSprite = _skillIcon;
											
											_skillObj.GetComponent<csDefaultButtonListener>().mListener = this;
											
											_skillObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
											_skillObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
											_skillObj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
										}
									}
								}else{
									// Same preconditions and Skill_82 handling as the button path,
									// but the result goes straight into mIsSkill.
									if(mAngelSkillOff == false && mSilenceObj == null){
										if(mSkillKey == "Skill_4"){
											if(mHealingFieldObj == null){
												mIsSkill = true;
											}
										}else if(mSkillKey == "Skill_33"){
											if(mTinaShield == true){
												mIsSkill = true;
											}
										}else if(mSkillKey == "Skill_42"){
											if(mAttackPlusAdd <= 0){
												mIsSkill = true;
											}
										}else if(mSkillKey == "Skill_46"){
											if(mSkillSpeedUpState == true){
												mIsSkill = true;
											}
										}else if(mSkillKey == "Skill_55"){
											if(mAbsolute == true){
												mIsSkill = true;
											}
										}else if(mSkillKey == "Skill_57"){
											if(mHealingFieldObj == null){
												mIsSkill = true;
											}
										}else if(mSkillKey == "Skill_62"){
											if(mImmortalityState == true){
												mIsSkill = true;
											}
										}else{
											mIsSkill = true;
										}
										
										if(mIsSkill && mSkill82State == false && mSkill82DoubleSkill == true){
											int _tmpSkillPer = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_82", "SkillPer"));
											int _ranTmp = UnityEngine.Random.Range(0, 100);
											if(_ranTmp <= _tmpSkillPer){
												mSkill82State = true;
											}
										}else if(mIsSkill && mSkill82State == true){
											mIsSkill = true;
											mSkill82State = false;
										}
										
										// Skill_10 speeds the animator to 4 here, whether or not
										// the preconditions above armed mIsSkill. AttackEnd sets
										// it back to 1 or 2 when the repeat chain ends.
										if(mSkillKey == "Skill_10"){
											mAnimation.mAnimator.speed = 4f;
										}
									}
								}
							}
						}
					
						// Runs for every in-range attack, skill or not. The animation then leads
						// to AttackTiming and AttackEnd.
						mIsAttack = true;
						mAnimation.PlayAttack();
					}
				} else {
					// The target is dead, so a new search is delayed by half a second instead of
					// running in this call.
					Invoke ("FindTarget", 0.5f);
				}	
			}
		}
	}
	
	/// <summary>
	/// With a target, resolves either a normal hit or the armed skill. If the Boss_Skill_7 check
	/// blocks skills, the armed skill is dropped and the Skill_10 counter is reset, and a normal
	/// hit lands instead. Without a target, only a smaller set of skills can still fire and no
	/// normal hit is made.
	/// </summary>
	public override void AttackTiming ()
	{
		if (mDie == false) {
			if (mSelectEnemy != null) {
				if (mIsSkill == false) {
					HeroNormalAttack ();
				} else {
					string Boss_Skill_7 = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
					if(Boss_Skill_7 != "Y" || mAbsoluteObj != null){
						// Plays the start sound, the map "Skill" trigger and the start effect only
						// on the first hit of a Skill_10 repeat chain, when the counter is still
						// 0.
						if (mCurrentAgainAttack == 0) {
							csBGMManager.PlayEffect ("Sound_1_01_skill_activate");
							
							mMainController.mWantedController.mMapAnim.SetTrigger ("Skill");
							GameObject _fxSkill = csGameObjectManager.GetInstance ().GetGameObjectFromPrefabString ("etc/Fx_SkillStart", "");
							_fxSkill.transform.position = this.transform.position;
						}
						
						// Same critical-hit roll as HeroNormalAttack, plus the Skill_83 bonus. The
						// crit bonus is based on raw mAttack, not the boosted damage. With mAttack
						// 100 and mAllCriValueAdd 0.2, the multiplier 0.7 adds 70 on top of
						// AttackDamageSetting(100).
						bool _criState = false;
						float _ran = UnityEngine.Random.Range (0.0f, 100.0f);
						int _damage = mAttack;
						float _criMx = 0.5f;
						float _cri = mCri;
						int _addCriDamage = 0;
						
						if (mAllCriAdd > 0) {
							_cri += mAllCriAdd;
						}

						if(mAllCriAddSkill > 0){
							_cri += (float)mAllCriAddSkill;
						}

						// Only this with-target skill path adds the Skill_83 chance. The total
						// chance is still capped at 90 just below.
						if (mSkill83SkillCri == true) {
							int _pluss = int.Parse (csGameInfoController.GetInstance ().GetItemXmlInfo ("Skill", "Skill_83", "SkillPer"));
							
							_cri += _pluss;
						}
						
						if (_cri > 90) {
							_cri = 90;
						}
						
						if (_ran < _cri) {
							if (mAllCriValueAdd > 0) {
								_criMx += mAllCriValueAdd;
							}
							
							if (mSkill_50_CriAtkAdd > 0) {
								_criMx += mSkill_50_CriAtkAdd;
							}
							
							_criState = true;
							_addCriDamage = (int)((float)_damage * _criMx);
						}
						
						//CalAttackDamage
						_damage = AttackDamageSetting (mAttack);
						_damage += _addCriDamage;
						
						int _fixedPoint = AddDamage ();
						// Clears the armed skill before dispatching it, so the next AttackTiming
						// call makes a normal hit unless HeroAttack or AttackEnd arms it again.
						mIsSkill = false;
						
						// Heals the hero with the lowest current-to-max HP ratio in mHeroObj. Ties
						// keep the earlier index, so ratios 0.8, 0.5 and 0.5 pick index 1. Index 0
						// is read without a check, so the list must hold at least one hero.
						if (mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3") {
							List<GameObject> _allHero = mMainController.mWantedController.mHeroObj;
							int _targetInt = 0;
							for (int i = 1; i < _allHero.Count; i ++) {
								int _tmpMaxHpOne = _allHero [i].GetComponent<csHeroBase> ().mMaxHp;
								int _tmpCurHpOne = _allHero [i].GetComponent<csHeroBase> ().mCurrHp;
								
								int _tmpMaxHpTwo = _allHero [_targetInt].GetComponent<csHeroBase> ().mMaxHp;
								int _tmpCurHpTwo = _allHero [_targetInt].GetComponent<csHeroBase> ().mCurrHp;
								
								float _tmpRateOne = (float)_tmpCurHpOne / (float)_tmpMaxHpOne;
								float _tmpRateTwo = (float)_tmpCurHpTwo / (float)_tmpMaxHpTwo;
								
								if (_tmpRateOne < _tmpRateTwo) {
									_targetInt = i;
								}
							}
							
							mMainController.mWantedSkillController.ActionSkillHeal (mSkillKey, _allHero [_targetInt], _damage, mHealerHealAdd, null, false);
						} else if (mSkillKey == "Skill_4") {
							List<GameObject> _allHero = mMainController.mWantedController.mHeroObj;
							int _targetInt = 0;
							for (int i = 1; i < _allHero.Count; i ++) {
								int _tmpMaxHpOne = _allHero [i].GetComponent<csHeroBase> ().mMaxHp;
								int _tmpCurHpOne = _allHero [i].GetComponent<csHeroBase> ().mCurrHp;
								
								int _tmpMaxHpTwo = _allHero [_targetInt].GetComponent<csHeroBase> ().mMaxHp;
								int _tmpCurHpTwo = _allHero [_targetInt].GetComponent<csHeroBase> ().mCurrHp;
								
								float _tmpRateOne = (float)_tmpCurHpOne / (float)_tmpMaxHpOne;
								float _tmpRateTwo = (float)_tmpCurHpTwo / (float)_tmpMaxHpTwo;
								
								if (_tmpRateOne < _tmpRateTwo) {
									_targetInt = i;
								}
							}
							
							// Same lowest-ratio choice as above. Skill_4 is the only heal that
							// passes this hero as the extra argument, while the others pass null.
							mMainController.mWantedSkillController.ActionSkillHeal (mSkillKey, _allHero [_targetInt], _damage, mHealerHealAdd, this, false);
						}else if(mSkillKey == "Skill_37"){
							mMainController.mWantedSkillController.ActionSkillHeal (mSkillKey, null, _damage, mHealerHealAdd, null, false);
						} else if (mSkillKey == "Skill_5" || mSkillKey == "Skill_6" || mSkillKey == "Skill_7") {
							mMainCam.gameObject.GetComponent<Animator> ().SetTrigger ("shake");
							mMainController.mWantedSkillController.ActionSkillBash (mSkillKey, mCurrentDir, mSelectEnemy, this.gameObject, _damage, _criState, _fixedPoint, false);
						}else if(mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23"){
							// Only Skill_23 carries an extra bonus (mDarkThunderAdd) into
							// ActionSkillMagic. Skill_21 and Skill_22 pass 0.
							if(mSkillKey == "Skill_23"){
								mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, _damage, this.gameObject, null, _criState, true, _fixedPoint, mDarkThunderAdd, false);
							}else{
								mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, _damage, this.gameObject, null, _criState, true, _fixedPoint, 0, false);
							}
						}else if(mSkillKey == "Skill_8" || mSkillKey == "Skill_9" || mSkillKey == "Skill_10" || mSkillKey == "Skill_11"){
							// Chooses the sword-aura bonus per key. Skill_8 keeps 0.
							float _skillIncrease = 0;
							
							if(mSkillKey == "Skill_9"){
								_skillIncrease = mDarkSwordAuraAdd;
							}else if(mSkillKey == "Skill_10"){
								_skillIncrease = mAgainSwordAuraAdd;
							}else if(mSkillKey == "Skill_11"){
								_skillIncrease = mLightSwordAuraAdd;
							}
							
							mMainCam.gameObject.GetComponent<Animator> ().SetTrigger ("shake");
							mMainController.mWantedSkillController.ActionSkillSwordAura(mSkillKey, mCurrentDir, this.gameObject, _damage, _criState, _fixedPoint, _skillIncrease, false);
							if(mSkillKey == "Skill_10"){
								// Counts Skill_10 hits. AttackEnd compares this count with
								// mMaxAgainAttack to decide whether to replay the attack.
								mCurrentAgainAttack += 1;
							}
						}else if(mSkillKey == "Skill_27" || mSkillKey == "Skill_28"){
							mMainCam.gameObject.GetComponent<Animator> ().SetTrigger ("shake");
							mMainController.mWantedSkillController.ActionSkillEtc(mSkillKey, _damage, this.gameObject, _criState, mSelectEnemy, 0, false);
						}else if(mSkillKey == "Skill_12" || mSkillKey == "Skill_13"){
							csBGMManager.PlayEffect("Sound_1_09_skill_whirlwind");
							
							// The percentage is scaled and then rounded up to a whole multiplier,
							// so any SkillPer from 1 to 100 gives 1, and 150 gives 2. Damage 120
							// with multiplier 2 is 240. An mSkillAdd of 0.25 then adds ceil(60),
							// giving 300.
							float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mSkillKey, "SkillPer"));
							_per *= 0.01f;
							_per = Mathf.Ceil(_per);
							
							// The whirlwind object is attached to the hero at 3.8 scale and the
							// hero image is hidden. Setting mWhirlwindState lets Update call
							// WhirlwindMove, makes FindTarget return early and cuts incoming
							// damage by 70% in SubHp. The attack and walk flags are cleared so
							// they do not run alongside it.
							mWhirlwindObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/skill_Whirlwind", "");
							mWhirlwindObj.transform.parent = this.transform;
							mWhirlwindObj.transform.localScale = new Vector3(3.8f, 3.8f, 1.0f);
							mWhirlwindObj.transform.localPosition = Vector3.zero;
							mHeroImageObj.SetActive(false);
							
							int _whirlDamage = (int)Mathf.Ceil(_damage * _per);
							mAllSkillDamageUp = mHeroButton.mMainController.mWantedSkillController.mSkillAdd;
							
							if(mAllSkillDamageUp > 0){
								float _plu = _whirlDamage * mAllSkillDamageUp;
								_whirlDamage += (int)Mathf.Ceil(_plu);
							}
							
							
							mWhirldwindPos = Vector3.zero;
							
							mWhirlwindObj.GetComponent<csWhirlwindController>().ShowWhirlwind(_whirlDamage, this.gameObject, _criState, _fixedPoint, true, false);
							mWhirlwindState = true;
							
							mIsAttack = false;
							mRandomMoveState = false;
							mMoveState = false;
						}else if(mSkillKey == "Skill_33"){
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							// Skill_33 shields the whole hero list with no caster object. Skill_55
							// and Skill_62 below pass this hero as well.
							mMainController.mWantedSkillController.ActionShield(mSkillKey, mMainController.mWantedController.mHeroObj, null, false);
						}else if(mSkillKey == "Skill_40"){
							mMainController.mWantedSkillController.ActionSkillAggro(mSkillKey, this.gameObject);
						}else if(mSkillKey == "Skill_42"){
							mMainController.mWantedSkillController.ActionSkillEtc(mSkillKey, _damage, this.gameObject, _criState, mSelectEnemy, _fixedPoint, false);
						}else if(mSkillKey == "Skill_46"){
							mMainController.mWantedSkillController.ActionSpeedUp(this);
						}else if(mSkillKey == "Skill_24"){
							mMainCam.gameObject.GetComponent<Animator> ().SetTrigger ("shake");
							mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, _damage, this.gameObject, mSelectEnemy, _criState, true, _fixedPoint, mMeteorAdd, false);
						}else if(mSkillKey == "Skill_55"){
							mMainController.mWantedSkillController.ActionShield(mSkillKey, mMainController.mWantedController.mHeroObj, this.gameObject, false);
						}else if(mSkillKey == "Skill_62"){
							mMainController.mWantedSkillController.ActionShield(mSkillKey, mMainController.mWantedController.mHeroObj, this.gameObject, false);
						}else if(mSkillKey == "Skill_65"){
							mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, _damage, this.gameObject, mSelectEnemy, _criState, mCurrentDir, _fixedPoint, 0, false);
						}
					}else{
						mIsSkill = false;
						mCurrentAgainAttack = 0;
						HeroNormalAttack();
					}
				}
			}else{
				// With no target, only the listed skills can fire. This path plays no start sound,
				// skips the Skill_83 crit bonus and passes 0 as the extra bonus for Skill_21–23
				// and the sword auras. If mIsSkill is false, nothing happens.
				string Boss_Skill_7 = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
				if(Boss_Skill_7 != "Y" || mAbsoluteObj != null){
					if(mIsSkill == true){
						if (mCurrentAgainAttack == 0) {
							mMainController.mWantedController.mMapAnim.SetTrigger ("Skill");
							GameObject _fxSkill = csGameObjectManager.GetInstance ().GetGameObjectFromPrefabString ("etc/Fx_SkillStart", "");
							_fxSkill.transform.position = this.transform.position;
						}
						
						bool _criState = false;
						float _ran = UnityEngine.Random.Range (0.0f, 100.0f);
						int _damage = mAttack;
						float _criMx = 0.5f;
						float _cri = mCri;
						int _addCriDamage = 0;
						
						if (mAllCriAdd > 0) {
							_cri += mAllCriAdd;
						}

						if(mAllCriAddSkill > 0){
							_cri += (float)mAllCriAddSkill;
						}
						
						if (_cri > 90) {
							_cri = 90;
						}
						
						if (_ran < _cri) {
							if (mAllCriValueAdd > 0) {
								_criMx += mAllCriValueAdd;
							}
							
							if (mSkill_50_CriAtkAdd > 0) {
								_criMx += mSkill_50_CriAtkAdd;
							}
							
							_criState = true;
							_addCriDamage = (int)((float)_damage * _criMx);
						}
						
						//CalAttackDamage
						_damage = AttackDamageSetting (mAttack);
						_damage += _addCriDamage;
						
						int _fixedPoint = AddDamage ();
						mIsSkill = false;
						
						if (mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3") {
							List<GameObject> _allHero = mMainController.mWantedController.mHeroObj;
							int _targetInt = 0;
							for (int i = 1; i < _allHero.Count; i ++) {
								int _tmpMaxHpOne = _allHero [i].GetComponent<csHeroBase> ().mMaxHp;
								int _tmpCurHpOne = _allHero [i].GetComponent<csHeroBase> ().mCurrHp;
								
								int _tmpMaxHpTwo = _allHero [_targetInt].GetComponent<csHeroBase> ().mMaxHp;
								int _tmpCurHpTwo = _allHero [_targetInt].GetComponent<csHeroBase> ().mCurrHp;
								
								float _tmpRateOne = (float)_tmpCurHpOne / (float)_tmpMaxHpOne;
								float _tmpRateTwo = (float)_tmpCurHpTwo / (float)_tmpMaxHpTwo;
								
								if (_tmpRateOne < _tmpRateTwo) {
									_targetInt = i;
								}
							}
							
							mMainController.mWantedSkillController.ActionSkillHeal (mSkillKey, _allHero [_targetInt], _damage, mHealerHealAdd, null, false);
						} else if (mSkillKey == "Skill_4") {
							List<GameObject> _allHero = mMainController.mWantedController.mHeroObj;
							int _targetInt = 0;
							for (int i = 1; i < _allHero.Count; i ++) {
								int _tmpMaxHpOne = _allHero [i].GetComponent<csHeroBase> ().mMaxHp;
								int _tmpCurHpOne = _allHero [i].GetComponent<csHeroBase> ().mCurrHp;
								
								int _tmpMaxHpTwo = _allHero [_targetInt].GetComponent<csHeroBase> ().mMaxHp;
								int _tmpCurHpTwo = _allHero [_targetInt].GetComponent<csHeroBase> ().mCurrHp;
								
								float _tmpRateOne = (float)_tmpCurHpOne / (float)_tmpMaxHpOne;
								float _tmpRateTwo = (float)_tmpCurHpTwo / (float)_tmpMaxHpTwo;
								
								if (_tmpRateOne < _tmpRateTwo) {
									_targetInt = i;
								}
							}
							
							mMainController.mWantedSkillController.ActionSkillHeal (mSkillKey, _allHero [_targetInt], _damage, mHealerHealAdd, this, false);
						}else if(mSkillKey == "Skill_37"){
							mMainController.mWantedSkillController.ActionSkillHeal (mSkillKey, null, _damage, mHealerHealAdd, null, false);
						} else if (mSkillKey == "Skill_5" || mSkillKey == "Skill_6" || mSkillKey == "Skill_7") {
							mMainCam.gameObject.GetComponent<Animator> ().SetTrigger ("shake");
							mMainController.mWantedSkillController.ActionSkillBash (mSkillKey, mCurrentDir, mSelectEnemy, this.gameObject, _damage, _criState, _fixedPoint, false);
						}else if(mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23"){
							mMainCam.gameObject.GetComponent<Animator> ().SetTrigger ("shake");
							mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, _damage, this.gameObject, null, _criState, true, _fixedPoint, 0, false);
						}else if(mSkillKey == "Skill_8" || mSkillKey == "Skill_9" || mSkillKey == "Skill_10" || mSkillKey == "Skill_11"){
							mMainCam.gameObject.GetComponent<Animator> ().SetTrigger ("shake");
							mMainController.mWantedSkillController.ActionSkillSwordAura(mSkillKey, mCurrentDir, this.gameObject, _damage, _criState, _fixedPoint, 0f, false);
							if(mSkillKey == "Skill_10"){
								mCurrentAgainAttack += 1;
							}
						}else if(mSkillKey == "Skill_27" || mSkillKey == "Skill_28"){
							mMainCam.gameObject.GetComponent<Animator> ().SetTrigger ("shake");
							mMainController.mWantedSkillController.ActionSkillEtc(mSkillKey, _damage, this.gameObject, _criState, mSelectEnemy, 0, false);
						}else if(mSkillKey == "Skill_12" || mSkillKey == "Skill_13"){
							csBGMManager.PlayEffect("Sound_1_09_skill_whirlwind");
							
							float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mSkillKey, "SkillPer"));
							_per *= 0.01f;
							_per = Mathf.Ceil(_per);
							
							mWhirlwindObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/skill_Whirlwind", "");
							mWhirlwindObj.transform.parent = this.transform;
							mWhirlwindObj.transform.localScale = new Vector3(3.8f, 3.8f, 1.0f);
							mWhirlwindObj.transform.localPosition = Vector3.zero;
							mHeroImageObj.SetActive(false);
							
							int _whirlDamage = (int)Mathf.Ceil(_damage * _per);
							mAllSkillDamageUp = mHeroButton.mMainController.mWantedSkillController.mSkillAdd;
							
							if(mAllSkillDamageUp > 0){
								float _plu = _whirlDamage * mAllSkillDamageUp;
								_whirlDamage += (int)Mathf.Ceil(_plu);
							}
							
							mWhirldwindPos = Vector3.zero;
							
							mWhirlwindObj.GetComponent<csWhirlwindController>().ShowWhirlwind(_whirlDamage, this.gameObject, _criState, _fixedPoint, true, false);
							mWhirlwindState = true;
							
							mIsAttack = false;
							mRandomMoveState = false;
							mMoveState = false;
						}else if(mSkillKey == "Skill_33"){
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							mMainController.mWantedSkillController.ActionShield(mSkillKey, mMainController.mWantedController.mHeroObj, null, false);
						}else if(mSkillKey == "Skill_40"){
							mMainController.mWantedSkillController.ActionSkillAggro(mSkillKey, this.gameObject);
						}
					}
				}else{
					mIsSkill = false;
					mCurrentAgainAttack = 0;
					HeroNormalAttack();
				}
			}
		}
	}
	
	/// <summary>
	/// Rolls a crit, builds the damage, rolls a stun, plays the weapon sound for mAttackType and
	/// applies the hit to mSelectEnemy's SubHp. The crit chance is capped at 90 and the crit bonus
	/// is 50% of raw mAttack plus any added multipliers.
	/// </summary>
	void HeroNormalAttack ()
	{
		bool _criState = false;
		float _ran = UnityEngine.Random.Range (0.0f, 100.0f);
		int _damage = mAttack;
		float _criMx = 0.5f;
		float _cri = mCri;
		int _addCriDamage = 0;
		
		if (mAllCriAdd > 0) {
			_cri += mAllCriAdd;
		}

		if(mAllCriAddSkill > 0){
			_cri += (float)mAllCriAddSkill;
		}
		
		if (_cri > 90) {
			_cri = 90;
		}
		
		if (_ran < _cri) {
			if (mAllCriValueAdd > 0) {
				_criMx += mAllCriValueAdd;
			}
			
			if (mSkill_50_CriAtkAdd > 0) {
				_criMx += mSkill_50_CriAtkAdd;
			}
			
			_criState = true;
			_addCriDamage = (int)((float)_damage * _criMx);
		}
		
		//CalAttackDamage
		_damage = AttackDamageSetting (mAttack);

	
		_damage += _addCriDamage;
		int _fixedPoint = AddDamage ();
		
		// Integer roll from 0 to 99 compared with <=, so mStunPerAdd 10 stuns on 11 of 100 values.
		// The roll is made only when the bonus is positive.
		bool _stunState = false;
		if (mStunPerAdd > 0) {
			float _ranStun = UnityEngine.Random.Range (0, 100);
			if (_ranStun <= mStunPerAdd) {
				_stunState = true;
			}
		}
		
		if (mAttackType == "Spear") {
			csBGMManager.PlayEffect ("Sound_2_06_attack_lance");
		} else if (mAttackType == "Sturn") {
			csBGMManager.PlayEffect ("Sound_2_08_attack_axe");
		} else if (mAttackType == "Short") {
			csBGMManager.PlayEffect ("Sound_2_01_attack_sword");
		}

		if (mSelectEnemy != null) {
			csHeroBase _obj = mSelectEnemy.GetComponent<csHeroBase> ();
	

			if (_criState) {
				GameObject _criEffect = csGameObjectManager.GetInstance ().GetGameObjectFromPrefabString ("etc/DefaultAttackEffectCri", "");
				_criEffect.transform.position = this.transform.position;
				mMainCam.gameObject.GetComponent<Animator> ().SetTrigger ("shake");
			}
			
			int _despoitDamage = _damage;
			
			// A Skill_28 in either skill slot passes the full hit damage to SkillBloodSucking
			// before the enemy takes it.
			if(mSkillKey_1 == "Skill_28" || mSkillKey_2 == "Skill_28"){
				SkillBloodSucking(_despoitDamage);
			}
			
			_obj.SubHp (_despoitDamage, _criState, this.gameObject, true, false, 0f, _stunState, _fixedPoint, mEnemyResistDown);
			
			if (mSelectEnemy != null) {
				GameObject _hitEffect = csGameObjectManager.GetInstance ().GetGameObjectFromPrefabString ("etc/DefaultSlashEffect", "");
				_hitEffect.transform.position = mSelectEnemy.transform.position;	
			}
		}
	}
	
	/// <summary>
	/// Adds each percentage bonus as a separate amount based on mAttack, rounds each one up, then
	/// adds 15% of the running total, truncated, when the Pet_2_EquipState value is "Y". Example:
	/// mAttack 100, mAllAttAdd 0.1 and mDamageUp 0.2 give 100 + 10 + 20 = 130. The pet then adds 19
	/// (130 × 0.15 = 19.5, truncated), giving 149.
	/// </summary>
	int AttackDamageSetting (int _att)
	{
		int _returnDamage = _att;
		
		// While mAngelSkillOff is set, mAngelSkillOffValue is added both to this money bonus and
		// to the general attack bonus below.
		if (mSkill_51_AtkAdd > 0 && mMoneyState == true) {
			float tmpMoneyUp = mSkill_51_AtkAdd;
			if(mAngelSkillOff == true){
				tmpMoneyUp += mAngelSkillOffValue;
			}
			float _moneyUp = mAttack * tmpMoneyUp;
			_moneyUp = Mathf.Ceil (_moneyUp);
			_returnDamage += (int)_moneyUp;
		}
		
		if (mAllAttAdd > 0 || mAngelSkillOffValue > 0) {
			float tmpAttUp = mAllAttAdd;
			if(mAngelSkillOff == true){
				tmpAttUp += mAngelSkillOffValue;
			}
			float _attUp = mAttack * tmpAttUp;
			_attUp = Mathf.Ceil (_attUp);
			_returnDamage += (int)_attUp;
		}
		
		if (mMoneyState == true && mAllGoldMaxAttAdd > 0) {
			float _attUP = mAttack * mAllGoldMaxAttAdd;
			_attUP = Mathf.Ceil (_attUP);
			_returnDamage += (int)_attUP;
		}
		
		if(mDamageUpSkill > 0){
			float _attUP = mAttack * mDamageUpSkill;
			_attUP = Mathf.Ceil (_attUP);
			_returnDamage += (int)_attUP;
		}
		
		if (mFriendAttAdd > 0) {
			float _attUP = mAttack * mFriendAttAdd;
			_attUP = Mathf.Ceil (_attUP);
			_returnDamage += (int)_attUP;
		}
		
		if(mDamageUp > 0){
			float _attUP = mAttack * mDamageUp;
			_attUP = Mathf.Ceil (_attUP);
			_returnDamage += (int)_attUP;
		}
		
		// This bonus applies only while the hero is at exactly full HP.
		if (mMaxHp == mCurrHp && mHpMaxAtkAdd > 0) {
			float _attUP = mAttack * mHpMaxAtkAdd;
			_attUP = Mathf.Ceil (_attUP);
			_returnDamage += (int)_attUP;
		}
		
		// Unlike the other bonuses this one uses the _att parameter. Every call shown passes
		// mAttack, so the result is the same.
		if(mSkill72AttAdd > 0){
			float _attUp = _att * mSkill72AttAdd;
			_attUp = Mathf.Ceil(_attUp);
			_returnDamage += (int)_attUp;	
		}
		
		string PetSkillState = csPlayerSecure.GetInstance().GetString("Pet_2_EquipState");
		if(PetSkillState == "Y"){
			// This percentage uses the total so far, so it also increases every bonus above. The
			// cast truncates rather than rounding up.
			_returnDamage += ((int)((float)_returnDamage * 0.15));
		}
		
		return _returnDamage;
	}
	
	/// <summary>
	/// Outside a repeat chain, waits the attack delay, halved while mSkillSpeedUp is set (1.2 s
	/// becomes 0.6 s), then attacks again or searches. The IsInvoking guards keep one call of each
	/// kind queued at a time. In a Skill_10 chain it replays the attack until the count reaches
	/// mMaxAgainAttack, then resets the animator speed and counter. If mIsAgainAttack is set with
	/// any other key, nothing is scheduled.
	/// </summary>
	public override void AttackEnd ()
	{
		if (mDie == false) {
			if (mIsAgainAttack == false) {
				float _atkSpeed = mAttackSpeed;
				
				if (mSkillSpeedUp == true) {
					_atkSpeed = _atkSpeed / 2.0f;
				}
				
				if (mSelectEnemy != null) {
					if (mSelectEnemy.GetComponent<csHeroBase> ().mDie == false) {
						if (IsInvoking ("SettingAttack") == false) {
							Invoke ("SettingAttack", _atkSpeed);
						}
					} else {
						if (IsInvoking ("AttackEndFindTarget") == false) {
							Invoke ("AttackEndFindTarget", _atkSpeed);
						}
					}
				} else {
					if (IsInvoking ("AttackEndFindTarget") == false) {
						Invoke ("AttackEndFindTarget", _atkSpeed);
					}
				}
			} else {
				if (mSkillKey == "Skill_10") {
					if (mCurrentAgainAttack < mMaxAgainAttack) {
						csBGMManager.PlayEffect ("Sound_1_04_skill_sword_aura");
						mIsSkill = true;
						mAnimation.PlayAttack ();
					} else {
						mIsAgainAttack = false;
						mIsSkill = false;
						
						if (mSpeedUpState == false) {
							mAnimation.mAnimator.speed = 1f;
						} else {
							mAnimation.mAnimator.speed = 2f;
						}
						
						mCurrentAgainAttack = 0;
						
						if (IsInvoking ("AttackEndFindTarget") == false) {
							// After a chain ends, the search waits the full mAttackSpeed, with no
							// halving for mSkillSpeedUp.
							Invoke ("AttackEndFindTarget", mAttackSpeed);
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Skips the search while the hero is walking. Clearing mIsAttack first also lets
	/// OnTriggerEnter2D react to enemies again.
	/// </summary>
	void AttackEndFindTarget ()
	{
		if (mMoveState == false && mDie == false) {
			mIsAttack = false;
			FindTarget ();
		}
	}
	
	/// <summary>
	/// Runs only while still attacking. It turns toward a living target and calls HeroAttack again,
	/// which rechecks range and may switch the hero back to walking. With a dead or missing target
	/// it searches instead.
	/// </summary>
	public override void SettingAttack ()
	{
		if (mIsAttack == true && mDie == false) {
			if (mSelectEnemy != null) {
				if (mSelectEnemy.GetComponent<csHeroBase> ().mDie == false) {
					if (transform.position.x < mSelectEnemy.transform.position.x) {
						HeroAttack (true);
					} else {
						HeroAttack (false);
					}
				} else {
					FindTarget ();
				}
			} else {
				FindTarget ();
			}
		}
	}

	public override void MoveToTartget ()
	{
		base.MoveToTartget ();
	}
	
	public override void MoveToRandom ()
	{
		base.MoveToRandom ();
	}
	
	/// <summary>
	/// Considers only mWantedObj. It accepts it when alive, tagged "enemy", within 2 units and
	/// strictly between x = -1.7 and 1.7. Hero (0, 0) and enemy (1.5, 1.0) are 1.80 apart, so it is
	/// selected. With mRange 1 the hero then walks to the enemy's full position, y included. With
	/// no valid enemy, random movement starts once.
	/// </summary>
	public override void FindTarget ()
	{
		if (mWhirlwindState == false) {
			if (mIsPlay == true && mDie == false && mMoveState == false) {
				
				// Cancels a queued SettingAttack so it cannot fire against a target that is about
				// to be replaced.
				if (IsInvoking ("SettingAttack") == true) {
					CancelInvoke ("SettingAttack");
				}
				
				GameObject _enemyObj = mMainController.mWantedController.mWantedObj;
				bool _state = false;
				
				if (_enemyObj != null) {
					
					csHeroBase _enemyHero = _enemyObj.GetComponent<csHeroBase> ();
					
					if (_enemyHero.mDie == false && _enemyHero.tag == "enemy") {
						float _dist = Vector2.Distance (this.transform.position, _enemyObj.transform.position);
						
						if (_dist <= 2.0f) {
							if (_enemyObj.transform.position.x > -1.7f) {
								if (_enemyObj.transform.position.x < 1.7f) {
									_state = true;
								}
							}
						}
					}
				}
				
				if (_state == true) {
					mSelectEnemy = _enemyObj;
					mMoveState = false;
					mRandomMoveState = false;
					
					float _rangeDist = Vector2.Distance (this.transform.position, mSelectEnemy.transform.position);
					
					if (_rangeDist <= mRange) {
						if (mSelectEnemy.transform.position.x > this.transform.position.x) {
							HeroAttack (true);
						} else {
							HeroAttack (false);
						}
					} else {
						mIsSelectEnemyMove = true;
						
						mMoveTargetPos = mSelectEnemy.transform.position;
						mMoveState = true;
						mIsAttack = false;
					}
				} else {
					if (mRandomMoveState == false) {
						// Resetting mMoveRandomPos to zero before setting the flag is the state
						// MoveToRandom starts from. Nothing changes if random movement is already
						// running.
						mMoveRandomPos = Vector3.zero;
						mRandomMoveState = true;
						mIsAttack = false;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Runs only for a living hero with HP above zero. Reductions apply in order, each rounded up
	/// and each leaving at least 1 damage. A shield then absorbs the result before HP changes.
	/// Example: 100 damage with mAllHitDamageSub 0.1 becomes 90. In a whirlwind it loses ceil(63),
	/// leaving 27.
	/// </summary>
	public override void SubHp (int _damage, bool _cri = false, GameObject _obj = null, bool _type = false, bool _knockback = false, float _knockvalue = 0.2f, bool _stun = false, int _plus = 0, float _down = 0, bool _ignore = false, bool _reflect = false, bool _silence = false, bool _damageUp = false)
	{
		if (mDie == false && mCurrHp > 0) {
			
			// Starts the damage-up state for the Skill_79 SkillTime read from the game data before
			// this hit is reduced.
			if(_damageUp == true){
				string _value = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_79", "SkillTime");
				float _skillTime = float.Parse(_value);
				DamageUpStateOn(_skillTime);
			}
			
			// The hit flash swaps the material and restores it through MaterialChange after 0.1 s.
			// The mMaterialChange flag stops repeated hits from queuing more restores.
			if (mMaterialChange == false) {
				mMaterialChange = true;
				mRenderer.material = mHitMaterial;
				Invoke ("MaterialChange", 0.1f);
			}

			if(mSKill73EnemyDamDown > 0){
				float _enemyDamDown = _damage * mSKill73EnemyDamDown;
				_enemyDamDown = Mathf.Ceil(_enemyDamDown);
				_damage -= (int)_enemyDamDown;
				if(_damage <= 0){
					_damage = 1;
				}
			}


			
			if (mAllHitDamageSub > 0) {
				float _downValue = _damage * mAllHitDamageSub;
				_downValue = Mathf.Ceil (_downValue);
				_damage -= (int)_downValue;
				if (_damage <= 0) {
					_damage = 1;
				}
			}
			
			if (mDamageDown > 0) {
				float _mxDown = mDamageDown;
				float _downValue = _damage * _mxDown;
				_downValue = Mathf.Ceil (_downValue);
				_damage -= (int)_downValue;
				
				if (_damage <= 0) {
					_damage = 1;
				}
			}
			
			if (mAllDamageDown > 0) {
				float _mxDown = mAllDamageDown;
				float _downValue = _damage * _mxDown;
				_downValue = Mathf.Ceil (_downValue);
				_damage -= (int)_downValue;
				
				if (_damage <= 0) {
					_damage = 1;
				}
			}
			
			if (mAngelShieldObj != null) {
				float _mxDown = mAngelValue;
				float _downValue = _damage * _mxDown;
				_downValue = Mathf.Ceil (_downValue);
				_damage -= (int)_downValue;
				
				if (_damage <= 0) {
					_damage = 1;
				}
			}

			if (mWhirlwindState == true) {
				float _mxDown = 0.7f;
				float _downValue = _damage * _mxDown;
				_downValue = Mathf.Ceil (_downValue);
				_damage -= (int)_downValue;
				
				if (_damage <= 0) {
					_damage = 1;
				}
			}
			
			// With mAbsoluteObj, 30% of the current damage goes back to the attacker, and the hero
			// also keeps only 30%. The returned hit is sent with _reflect true, so the attacker's
			// SubHp does not bounce it back again. Example: 100 returns 30 to _obj and leaves 30
			// here.
			if (mAbsoluteObj != null) {
				if (_reflect == false) {
					int _damage2 = _damage;
					float _mxDown = 0.7f;
					float _downValue = _damage2 * _mxDown;
					_downValue = Mathf.Ceil (_downValue);
					_damage2 -= (int)_downValue;
					
					if (_damage2 <= 0) {
						_damage2 = 1;
					}
					
					csHeroBase _enemyObj = _obj.GetComponent<csHeroBase>();
					_enemyObj.SubHp (_damage2, false, this.gameObject, true, false, 0f, false, 0, 0f, false, true, false, false);
				}
				
				float _mxDown2 = 0.7f;
				float _down2 = _damage * _mxDown2;
				_down2 = Mathf.Ceil (_down2);
				_damage -= (int)_down2;
				
				if (_damage <= 0) {
					_damage = 1;
				}
			}
			
			if(mDamageUpState == true){
				string _stringV = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_79", "SkillPer");
				float _valueV = float.Parse(_stringV);
				
				_valueV *= 0.01f;
				// Rounds the Skill_79 percentage up to a tenth. A SkillPer of 25 gives 0.25, then
				// ceil(2.5) × 0.1 = 0.3, so 50 damage gains 15.
				_valueV = Mathf.Ceil( _valueV/0.1f ) * 0.1f;
				
				float _plusV = _damage * _valueV;
				_plusV = Mathf.Ceil(_plusV);
				_damage += (int)_plusV;
			}
			
			// Any active shield takes the whole remaining damage through ShieldHeal and returns
			// early. No label is shown, HP is unchanged and no death check runs.
			if (mShieldObj != null) {
				ShieldHeal (_damage);
				return;
			}
			

			
			string _labelState = csPlayerSecure.GetInstance ().GetString ("DamageLabelState");

			
			if (_labelState == "Y") {
				GameObject _label = null;
				
				if (_cri) {
					_label = csGameObjectManager.GetInstance ().GetGameObjectFromPrefabString ("ui/CriDamageLable", "");	
				} else {
					_label = csGameObjectManager.GetInstance ().GetGameObjectFromPrefabString ("ui/DamageLabel", "");
				}
				
				_label.transform.parent = mMainController.mDamagePanel;
				_label.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f); 
				
				_label.GetComponent<UIFollowTarget> ().uiCamera = mUiCam;
				_label.GetComponent<UIFollowTarget> ().gameCamera = mMainCam;
				_label.GetComponent<UIFollowTarget> ().target = mDamagePosition.transform;
				_label.GetComponent<UIFollowTarget> ().mOnecFollow = true;
				
				_label.GetComponentInChildren<UILabel> ().text = "[FF0000FF]" + _damage.ToString ();
			}

			
			// mImmortalityOn holds HP at 1 rather than letting it reach 0, so HeroDie below is not
			// reached for this hit.
			mCurrHp -= _damage;
			
			if (mImmortalityOn == true) {
				if (mCurrHp <= 0) {
					mCurrHp = 1;
				}
			}
			
			mProgressController.SetHpProgressBar (mMaxHp, mCurrHp);
			// Only heroes with a button update its HP display and store their HP under
			// "CurrentHp_" plus mHeroKey. For 250 HP the stored value is "Hp_250".
			if (mHeroButton != null) {
				mHeroButton.mInfoHpLabel.text = mCurrHp.ToString ();
				mHeroButton.mInfoMaxHpLabel.text = "/" + mMaxHp.ToString ();
				
				mCurrentHpValue = (float)mCurrHp / (float)mMaxHp;
				mHeroButton.mInfoHpProgressbar.value = mCurrentHpValue;
				mHeroButton.mCurrentHpValue = mCurrentHpValue;
				
				csPlayerSecure.GetInstance ().SetString ("CurrentHp_" + mHeroKey, "Hp_" + mCurrHp);
			}
			
			if (mCurrHp <= 0) {
				HeroDie ();	
			}	
		}
	}
}
