/*
 * Runs one hero in a PvP battle through per-frame movement and a chain of timed callbacks. Update
 * steps whichever movement mode is flagged. FindTarget picks an enemy inside a detection box and
 * either calls HeroAttack or sets a walk that MoveToTartget follows. HeroAttack faces the enemy,
 * rolls whether this swing is a skill and starts the attack animation. AttackTiming then applies a
 * normal hit or sends the skill to the PvP skill controller, and AttackEnd schedules the next
 * SettingAttack or a new search after the attack-speed delay. Flags inherited from csHeroBase,
 * such as mMoveState, mIsAttack, mIsSkill and mDie, are shared by every step of that loop and by
 * SubHp, the heal methods and the stun methods.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Cs hero pvp controller.
/// </summary>
public class csHeroPvpController : csHeroBase
{
	/// <summary>
	/// True while a stun is active. StunSetting sets it and RefreshStun clears it three seconds
	/// later. SubHp applies a new stun only while this is false.
	/// </summary>
	public bool mIsStun = false;
	/// <summary>
	/// StunSetting copies mIsStun into this flag, and DealyStun clears it three seconds after
	/// RefreshStun runs. That adds a stun-free window after each stun, because SubHp also checks
	/// this flag.
	/// </summary>
	public bool mStunDelay = false; // 바로 스턴이 풀려도 3초동안 스턴되지 않도록
	/// <summary>
	/// When true, RefreshStun calls FindTarget as the stun ends so the hero resumes fighting.
	/// StunSetting sets it back to true on every stun.
	/// </summary>
	public bool mStunFindTarget = true;
		
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		// Acts only while the match is running and the hero is alive. The three movement flags are
		// checked independently, so every flag that is set gets stepped in the same frame.
		if(mIsPlay && mDie == false)
		{
			if(mMoveState == true)
			{
				MoveToTartget();
			}
			
			if(mRandomMoveState == true)
			{
				MoveToRandom();
			}
			
			if(mWhirlwindState == true)
			{
				WhirlwindMove();
			}
		}
	}
	
	/// <summary>
	/// Heroes the attack.
	/// </summary>
	/// <param name="_direction">If set to <c>true</c> direction.</param>
	public override void HeroAttack(bool _direction)
	{
		if(mDie == false)
		{
			// Rotation 0 on Y faces right and 180 mirrors the hero to face left. Both mDirection
			// and mCurrentDir are updated because the skill calls in AttackTiming read
			// mCurrentDir.
			if(_direction == true)
			{
				mDirection = true;
				mCurrentDir = true;
				this.transform.rotation = Quaternion.Euler(0f,0f,0f);
			}
			else
			{
				mDirection = false;
				mCurrentDir = false;
				this.transform.rotation = Quaternion.Euler(0f,180f,0f);
			}
			
			// With no selected enemy nothing happens here. FindTarget and SettingAttack assign or
			// check mSelectEnemy before calling in.
			if(mSelectEnemy != null)
			{
				if(mSelectEnemy.GetComponent<csHeroBase>().mDie == false)
				{
					Vector2 _enemyVector = mSelectEnemy.transform.position;
					
					// The enemy's y is replaced with this hero's y, so only horizontal separation
					// is compared with mRange. For example, enemy (1.2, 0.4) and hero (0.2, 0)
					// measure 1.0 apart.
					_enemyVector.y = this.transform.position.y;
					
					float _dist = Vector2.Distance(_enemyVector,this.transform.position);
					
					if(_dist > mRange) // 적과 거리가 멀다.
					{
						// Out of range, so MoveToTartget takes over. It walks toward this
						// flattened point and calls HeroAttack again on arrival or once the enemy
						// is within range.
						mMoveTargetPos = _enemyVector;
						mMoveState = true;
						mIsAttack = false;
					}
					else // 적과 거리가 가깝다.
					{
						// 스킬 사용할지 체크 스킬 사용 애니메이션은 기본 애니메이션과 똑같다.
						
						int _skillRandom = Random.Range(0,100);
						
						// Skill chance is in percent against an int roll of 0 to 99. Bonuses are
						// added only when the base mSkillPer is non-zero, so a hero with no base
						// chance gets no skill from bonuses alone. Example: mSkillPer 20,
						// mAllSkillPerAdd 10 and mSkillPerAdd 5 give 35, so rolls 0 to 34 cast.
						float _skillPercent = mSkillPer;
						
						if(_skillPercent != 0)
						{
							if(mAllSkillPerAdd > 0f)
							{
								_skillPercent += mAllSkillPerAdd;
							}
							
							if(mSkillPerAdd > 0f)
							{
								_skillPercent += mSkillPerAdd;
							}
						}
						
						// Capped at 50, so a roll alone triggers a skill on at most half of the
						// swings.
						if(_skillPercent > 50f)
						{
							_skillPercent = 50f;
						}
						
						
						// mSkill82State forces a cast regardless of the roll. It is set further
						// down when the double-cast roll succeeded on an earlier skill swing.
						if(_skillRandom < _skillPercent || mSkill82State) // 스킬발동
						{
							// While mAngelSkillOff is set or a silence object exists, no skill is
							// chosen. The swing still plays the attack animation and AttackTiming
							// applies a normal hit.
							if(mAngelSkillOff == false && mSilenceObj == null)
							{
								// 힐링필드는 중첩이 안된다. 그러므로 힐링필드가 없을때만 발동하게 한다.
								if(mSkillKey == "Skill_4")
								{
									if(mHealingFieldObj == null)
									{
										mIsSkill = true;
									}
								}
								else if(mSkillKey == "Skill_33") // 보호막의 인장 : 보호막이 이미 껴져있으면 스킬발동이 되지않는다.
								{
									// mTinaShield stays true while no shield is up, so the seal fires
									// only then.
									if(mTinaShield == true)
									{
										mIsSkill = true;
									}
								}
								else if(mSkillKey == "Skill_42") // 영웅공격력 축복버튼 : 영웅공격력 축복효과가 중첩이 안되게 하기위해 일부러 기존 영웅 축복 ui와 공실변수를 놔뒀음
								{
									// Casts only when no attack bonus is currently applied. The
									// same mAttackPlusAdd field also scales the stun bonus in
									// AddDamage.
									if(mAttackPlusAdd <= 0f)
									{
										mIsSkill = true;
									}
								}
								else if(mSkillKey == "Skill_46") // 이속버튼
								{
									if(mSkillSpeedUpState == true) // 이속이 버티고 있을때
									{
										mIsSkill = true;
									}
								}
								else if(mSkillKey == "Skill_55") // 절대영역 극대화
								{
									if(mAbsolute == true) // 절대영역이 버티고 있을때
									{
										mIsSkill = true;
									}
								}
								else if(mSkillKey == "Skill_57") // 치유의 바람 : 스킬지속시간이 끝나기 전 사용하면 발동 안됨
								{
									if(mHealingFieldObj == null)
									{
										mIsSkill = true;
									}
								}
								else if(mSkillKey == "Skill_62") // 불멸 강화 : 스킬지속시간이 끝나기 전 사용하면 발동 안됨
								{
									if(mImmortalityState == true) 
									{
										mIsSkill = true;
									}
								}
								else
								{
									// Keys without a listed precondition cast whenever the roll or
									// the pending repeat lets them through.
									mIsSkill = true;
								}
								
								// 2회 사용
								if(mIsSkill == true && mSkill82State == false && mSkill82DoubleSkill == true)
								{
									int _skill82Random = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill","Skill_82","SkillPer"));
									
									int _double = Random.Range(0,100);
									
									if(_double <= _skill82Random)
									{
										mSkill82State = true;
									}
								}
								else if(mIsSkill == true && mSkill82State == true)
								{
									mIsSkill = true;
									mSkill82State = false;
								}
								
								// Skill_10 runs the animator at speed 4 for its repeated hits.
								// AttackEnd sets the speed back to 1, or 2 under mSpeedUpState,
								// when the repeats finish.
								if(mSkillKey == "Skill_10")
								{
									mAnimation.mAnimator.speed = 4f;
								}
							}
						}
						
						// Both plain and skill swings set mIsAttack and start the animation. The
						// damage itself is applied later in AttackTiming according to mIsSkill.
						mIsAttack = true;
						mAnimation.PlayAttack();
					}
				}
				else
				{
					// The selected enemy is dead, so the target search is retried after half a
					// second instead of attacking.
					Invoke("FindTarget",0.5f);
				}
			}
		}
	}
	
	/// <summary>
	/// Attacks the timing.
	/// 공격키로 맞는 태이밍을 알림
	/// </summary>
	public override void AttackTiming()
	{
		if(mDie == false)
		{
			if(mSelectEnemy != null)
			{
				// mIsSkill was decided in HeroAttack. It chooses between a plain hit and a skill,
				// and it is cleared below before the skill is sent, so the next swing starts as a
				// normal one.
				if(mIsSkill == false)
				{
					HeroNormalAttack();
				}
				else
				{
					// mCurrentAgainAttack counts Skill_10 repeats. The sound, the map Skill
					// trigger and the start effect play only on the first hit of a chain, while
					// the counter is still 0.
					if(mCurrentAgainAttack == 0)
					{
						// 검광 다단히트 스킬은 한번만 실행되도록
						
						csBGMManager.PlayEffect("Sound_1_01_skill_activate");
						
						mMainController.mPvpController.mMapAnim.SetTrigger("Skill");
						
						GameObject _skillStart = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart",string.Empty);
						
						_skillStart.transform.position = this.transform.position;
					}
					
					bool _cri = false;
					
					// The crit roll is a float from 0 to 100, compared with the summed crit
					// chance. Crit bonus damage comes from the raw mAttack times _criAdd and is
					// added on top of the buffed value from AttackDamageSetting. Example: mAttack
					// 100 with mAllCriValueAdd 0.25 gives 75 extra, so if AttackDamageSetting
					// returns 120 the skill carries 195.
					float _criPer = Random.Range(0f,100f);
					
					int _att = mAttack;
					
					float _criAdd = 0.5f; // 기본 크틸값 50%
					
					float _criPoint = mCri;
					
					if(mAllCriAdd > 0)
					{
						_criPoint += mAllCriAdd;
					}
					
					if(mAllCriAddSkill > 0)
					{
						_criPoint += mAllCriAddSkill;
					}
					
					// The Skill_83 XML percentage adds to crit chance only in this targeted
					// branch. The no-target branch below does not read it.
					if(mSkill83SkillCri == true) // 치유사 : 스킬 크리확률 증가
					{
						int _skill83criadd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill","Skill_83","SkillPer"));
						
						_criPoint += _skill83criadd;
					}
					
					// Crit chance is capped at 90, so rolls from 90 up to 100 never crit.
					if(_criPoint > 90)
					{
						_criPoint = 90;
					}
					
					int _criValue = 0;
					
					if(_criPer < _criPoint)
					{
						if(mAllCriValueAdd > 0)
						{
							_criAdd += mAllCriValueAdd;
						}
						
						if(mSkill_50_CriAtkAdd > 0)
						{
							_criAdd += mSkill_50_CriAtkAdd;
						}
						
						_cri = true;
						
						_criValue = (int)(_att * _criAdd);
					}
					
					_att = AttackDamageSetting(mAttack);
					
					_att += _criValue;
					
					// AddDamage returns a separate stun bonus amount. It is passed to the skill
					// controller calls and, for normal hits, to the target's SubHp, which
					// subtracts it after all reductions.
					int _stunPlus = AddDamage();
					
					mIsSkill = false; // 적타겟이 있을때만 발동되게 하기위해서 반드시 위치를 고정시켜 놔야함
					
					if(mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3") // 너클핸드
					{
						List<GameObject> _skillHealObj = mMainController.mPvpController.mHeroObj;
						
						int _guildMemIndex = 0;
						
						// Chooses the entry in mHeroObj with the lowest current-to-max HP ratio,
						// starting from index 0. Only a strictly lower ratio replaces the pick, so
						// ratios 0.8, 0.5, 0.5 select index 1.
						for(int i =1; i < _skillHealObj.Count;i++)
						{
							int _guildMemMaxHp = _skillHealObj[i].GetComponent<csHeroBase>().mMaxHp;
							
							int _guildMemCurrHp = _skillHealObj[i].GetComponent<csHeroBase>().mCurrHp;
							
							int _guildMemMaxHp2 = _skillHealObj[_guildMemIndex].GetComponent<csHeroBase>().mMaxHp;
							
							int _guildMemCurrHp2 = _skillHealObj[_guildMemIndex].GetComponent<csHeroBase>().mCurrHp;
							
							float _point = (float)_guildMemCurrHp / (float)_guildMemMaxHp;
							
							float _point2 = (float)_guildMemCurrHp2 / (float)_guildMemMaxHp2;
							
							if(_point < _point2)
							{
								_guildMemIndex = i;
							}
						}
						
						mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey,_skillHealObj[_guildMemIndex],_att,mHealerHealAdd,this, false);
					}
					else if(mSkillKey == "Skill_4") // 힐링필드
					{
						List<GameObject> _skillHealObj = mMainController.mPvpController.mHeroObj;
						
						int _guildMemIndex = 0;
						
						// Same lowest-ratio choice as the Skill_1 to Skill_3 branch; only the key
						// passed to ActionSkillHeal differs.
						for(int i =1; i < _skillHealObj.Count;i++)
						{
							int _guildMemMaxHp = _skillHealObj[i].GetComponent<csHeroBase>().mMaxHp;
							
							int _guildMemCurrHp = _skillHealObj[i].GetComponent<csHeroBase>().mCurrHp;
							
							int _guildMemMaxHp2 = _skillHealObj[_guildMemIndex].GetComponent<csHeroBase>().mMaxHp;
							
							int _guildMemCurrHp2 = _skillHealObj[_guildMemIndex].GetComponent<csHeroBase>().mCurrHp;
							
							float _point = (float)_guildMemCurrHp / (float)_guildMemMaxHp;
							
							float _point2 = (float)_guildMemCurrHp2 / (float)_guildMemMaxHp2;
							
							if(_point < _point2)
							{
								_guildMemIndex = i;
							}
						}
						
						mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey,_skillHealObj[_guildMemIndex],_att,mHealerHealAdd,this, false);
					}
					else if(mSkillKey == "Skill_37") // 치유의 빛
					{
						// Passes null as the heal target rather than a chosen hero, with the same
						// attack and heal bonus arguments.
						mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey,null,_att,mHealerHealAdd,this, false);
					}
					else if(mSkillKey == "Skill_5" || mSkillKey == "Skill_6" || mSkillKey == "Skill_7") // 이중 타격
					{
						// Camera shake fires through the main camera's Animator trigger before the
						// skill controller receives the bash.
						mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
						mMainController.mPvpSkillController.ActionSkillBash(mSkillKey,mCurrentDir,mSelectEnemy,this.gameObject,_att,_cri,_stunPlus);
					}
					else if(mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23" ) // 각종 마법스킬
					{
						// Only Skill_23 adds mDarkThunderAdd as an extra argument; the other two
						// magic keys use the shorter call.
						if(mSkillKey == "Skill_23") // 악한 천둥
						{
							mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey,_att,this.gameObject,null,_cri,true,_stunPlus,mDarkThunderAdd);
						}
						else
						{
							mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey,_att,this.gameObject,null,_cri,true,_stunPlus);
						}
					}
					else if(mSkillKey == "Skill_8" || mSkillKey == "Skill_9" || mSkillKey == "Skill_10" || mSkillKey == "Skill_11") //검광 파동
					{
						// _upDam stays 0 for Skill_8. For the other three keys it carries that
						// key's sword aura bonus field into ActionSkillSwordAura.
						float _upDam = 0f;

						if(mSkillKey == "Skill_9")
						{
							_upDam = mDarkSwordAuraAdd;
						}
						else if(mSkillKey == "Skill_10")
						{
							_upDam = mAgainSwordAuraAdd;
						}
						else if(mSkillKey == "Skill_11")
						{
							_upDam = mLightSwordAuraAdd;
						}

						mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
						
						mMainController.mPvpSkillController.ActionSkillSwordAura(mSkillKey,mCurrentDir,this.gameObject,_att,_cri,_stunPlus, _upDam);
						
						if(mSkillKey == "Skill_10")
						{
							// Each Skill_10 cast raises the repeat counter that AttackEnd compares
							// with mMaxAgainAttack.
							mCurrentAgainAttack += 1;
						}
					}
					else if(mSkillKey == "Skill_27" || mSkillKey == "Skill_28") // 피의질주, 피의 흡혈계약
					{
						mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
						mMainController.mPvpSkillController.ActionSkillEtc(mSkillKey,_att,this.gameObject,_cri,mSelectEnemy);
					}
					else if(mSkillKey == "Skill_12" || mSkillKey == "Skill_13") // 회오리돌진
					{
						csBGMManager.PlayEffect("Sound_1_09_skill_whirlwind");
						
						float _damagePer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",mSkillKey,"SkillPer"));
						
						_damagePer = _damagePer *0.01f;
						
						// The XML SkillPer percentage becomes a multiplier and is rounded up to a
						// whole number. For example, 150 becomes 1.5 and then 2, and 80 becomes
						// 0.8 and then 1, so the whirlwind damage is a whole multiple of _att.
						_damagePer = Mathf.Ceil(_damagePer);
						
						mWhirlwindObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/skill_Whirlwind",string.Empty);
						
						mWhirlwindObj.transform.parent = this.transform;
						
						mWhirlwindObj.transform.localScale = new Vector3 (3.8f,3.8f,1f);
						
						mWhirlwindObj.transform.localPosition = Vector3.zero;
						
						// The whirlwind effect is parented to the hero at 3.8 scale and the hero
						// image is hidden, so only the effect shows while Update drives
						// WhirlwindMove.
						mHeroImageObj.SetActive(false);
						
						int _wirlwindDamage = (int)Mathf.Ceil(_att * _damagePer);
						
						// The skill controller's global skill bonus is read on every cast, stored,
						// and added as a rounded-up fraction. For example, 200 damage with 0.25
						// gains 50.
						mAllSkillDamageUp = mMainController.mPvpSkillController.mSkillAdd;
						
						if(mAllSkillDamageUp > 0f)
						{
							float _val = _wirlwindDamage * mAllSkillDamageUp;
							
							_wirlwindDamage += (int)Mathf.Ceil(_val);
						}
						
						mWhirldwindPos = Vector3.zero;
						
						mWhirlwindObj.GetComponent<csWhirlwindController>().ShowWhirlwind(_wirlwindDamage,this.gameObject,_cri,_stunPlus,true);
						
						// Whirlwind state halts the other movement modes. FindTarget and
						// MoveToTartget do nothing while it is set, and SubHp reduces incoming
						// damage during it.
						mWhirlwindState = true;
						mIsAttack = false;	// 희오리가 날아 갈 때에는 공격을 할 수 없도록
						mRandomMoveState = false;
						mMoveState = false;
					}
					else if(mSkillKey == "Skill_33") // 보호막의 인장
					{
						mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
						// The shield skills Skill_33, Skill_55 and Skill_62 pass the whole
						// mHeroObj list and this hero to ActionShield.
						mMainController.mPvpSkillController.ActionShield(mSkillKey,mMainController.mPvpController.mHeroObj,this.gameObject);
					}
					else if(mSkillKey == "Skill_40") // 어그로
					{
						mMainController.mPvpSkillController.ActionSkillAggro(mSkillKey,this.gameObject);
					}
					else if(mSkillKey == "Skill_42") // 영웅 공격력 축복
					{
						mMainController.mPvpSkillController.ActionSkillEtc(mSkillKey,_att,this.gameObject,_cri,mSelectEnemy,_stunPlus);						
					}
					else if(mSkillKey == "Skill_46") // 이속
					{
						mMainController.mPvpSkillController.ActionSpeedUp(this);
					}
					else if(mSkillKey == "Skill_24") // 메테오
					{
						mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
						mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey,_att,this.gameObject,mSelectEnemy,_cri,true,_stunPlus,mMeteorAdd);
					}
					else if(mSkillKey == "Skill_55") // 절대영역 강화
					{
						mMainController.mPvpSkillController.ActionShield(mSkillKey,mMainController.mPvpController.mHeroObj,this.gameObject);
					}
					else if(mSkillKey == "Skill_62") // 불멸
					{
						mMainController.mPvpSkillController.ActionShield(mSkillKey,mMainController.mPvpController.mHeroObj,this.gameObject);
					}
					else if(mSkillKey == "Skill_65") // 관통의 장막
					{
						mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey,_att,this.gameObject,mSelectEnemy,_cri,mCurrentDir,_stunPlus);
					}
				}
			}
			else // 공격할 적이 없더라도 스킬을 작동시키는 것들
			{
				if(mIsSkill == true) // 모든 관련 조건은 이미 검사 했기 때문에 mIsSkill은 관련 스킬들이 작동 되도록 해준다.
				{
					// This branch runs when no enemy is selected and handles only the keys listed
					// below. For other keys, mIsSkill is still cleared but no skill call is made.
					if(mCurrentAgainAttack == 0)
					{
						// 검광 다단히트 스킬은 한번만 실행되도록
												
						mMainController.mPvpController.mMapAnim.SetTrigger("Skill");
						
						GameObject _skillStart = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart",string.Empty);
						
						_skillStart.transform.position = this.transform.position;
					}

					// Same crit and damage calculation as the targeted branch, without the
					// Skill_83 crit bonus.
					bool _cri = false;
					
					float _criPer = UnityEngine.Random.Range(0f,100f);
					
					int _att = mAttack;
					
					float _criAdd = 0.5f; // 기본 크틸값 50%
					
					float _criPoint = mCri;
					
					if(mAllCriAdd > 0)
					{
						_criPoint += mAllCriAdd;
					}
					
					if(mAllCriAddSkill > 0)
					{
						_criPoint += mAllCriAddSkill;
					}
					
					if(_criPoint > 90)
					{
						_criPoint = 90;
					}
					
					int _criValue = 0;
					
					if(_criPer < _criPoint)
					{
						if(mAllCriValueAdd > 0)
						{
							_criAdd += mAllCriValueAdd;
						}
						
						if(mSkill_50_CriAtkAdd > 0)
						{
							_criAdd += mSkill_50_CriAtkAdd;
						}
						
						_cri = true;
						
						_criValue = (int)(_att * _criAdd);
					}
					
					_att = AttackDamageSetting(mAttack);
					
					_att += _criValue;
					
					int _stunPlus = AddDamage();

					mIsSkill = false;
					
					if(mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3") // 너클핸드
					{
						List<GameObject> _skillHealObj = mMainController.mPvpController.mHeroObj;
						
						int _guildMemIndex = 0;
												
						// Same lowest HP ratio choice over mHeroObj as in the targeted branch.
						for(int i =1; i < _skillHealObj.Count;i++)
						{
							int _guildMemMaxHp = _skillHealObj[i].GetComponent<csHeroBase>().mMaxHp;
							
							int _guildMemCurrHp = _skillHealObj[i].GetComponent<csHeroBase>().mCurrHp;
							
							int _guildMemMaxHp2 = _skillHealObj[_guildMemIndex].GetComponent<csHeroBase>().mMaxHp;
							
							int _guildMemCurrHp2 = _skillHealObj[_guildMemIndex].GetComponent<csHeroBase>().mCurrHp;
							
							float _point = (float)_guildMemCurrHp / (float)_guildMemMaxHp;
							
							float _point2 = (float)_guildMemCurrHp2 / (float)_guildMemMaxHp2;
							
							if(_point < _point2)
							{
								_guildMemIndex = i;
							}
						}
						
						mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey,_skillHealObj[_guildMemIndex],_att,mHealerHealAdd,this, false);
					}
					else if(mSkillKey == "Skill_4") // 힐링필드
					{
						List<GameObject> _skillHealObj = mMainController.mPvpController.mHeroObj;
						
						int _guildMemIndex = 0;
						
						for(int i =1; i < _skillHealObj.Count;i++)
						{
							int _guildMemMaxHp = _skillHealObj[i].GetComponent<csHeroBase>().mMaxHp;
							
							int _guildMemCurrHp = _skillHealObj[i].GetComponent<csHeroBase>().mCurrHp;
							
							int _guildMemMaxHp2 = _skillHealObj[_guildMemIndex].GetComponent<csHeroBase>().mMaxHp;
							
							int _guildMemCurrHp2 = _skillHealObj[_guildMemIndex].GetComponent<csHeroBase>().mCurrHp;
							
							float _point = (float)_guildMemCurrHp / (float)_guildMemMaxHp;
							
							float _point2 = (float)_guildMemCurrHp2 / (float)_guildMemMaxHp2;
							
							if(_point < _point2)
							{
								_guildMemIndex = i;
							}
						}
						
						mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey,_skillHealObj[_guildMemIndex],_att,mHealerHealAdd,this, false);
					}
					else if(mSkillKey == "Skill_37") // 치유의 빛
					{
						mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey,null,_att,mHealerHealAdd,this, false);
					}
					else if(mSkillKey == "Skill_5" || mSkillKey == "Skill_6" || mSkillKey == "Skill_7") // 이중 타격
					{
						mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
						mMainController.mPvpSkillController.ActionSkillBash(mSkillKey,mCurrentDir,mSelectEnemy,this.gameObject,_att,_cri,_stunPlus);
					}
					else if(mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23" ) // 각종 마법스킬
					{
						mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
						// In this branch all three magic keys, Skill_23 included, shake the camera
						// and use the same call without the thunder bonus.
						mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey,_att,this.gameObject,null,_cri,true,_stunPlus);
					}
					else if(mSkillKey == "Skill_8" || mSkillKey == "Skill_9" || mSkillKey == "Skill_10" || mSkillKey == "Skill_11") //검광 파동
					{
						mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
						
						// Called without the _upDam argument, so no per-key sword aura bonus is
						// passed here.
						mMainController.mPvpSkillController.ActionSkillSwordAura(mSkillKey,mCurrentDir,this.gameObject,_att,_cri,_stunPlus);
						
						if(mSkillKey == "Skill_10")
						{
							mCurrentAgainAttack += 1;
						}
					}
					else if(mSkillKey == "Skill_27" || mSkillKey == "Skill_28") // 피의질주, 피의 흡혈계약
					{
						mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
						mMainController.mPvpSkillController.ActionSkillEtc(mSkillKey,_att,this.gameObject,_cri,mSelectEnemy);
					}
					else if(mSkillKey == "Skill_12" || mSkillKey == "Skill_13") // 회오리돌진
					{
						csBGMManager.PlayEffect("Sound_1_09_skill_whirlwind");
						
						float _damagePer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",mSkillKey,"SkillPer"));
						
						_damagePer = _damagePer *0.01f;
						
						_damagePer = Mathf.Ceil(_damagePer);
						
						mWhirlwindObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/skill_Whirlwind",string.Empty);
						
						mWhirlwindObj.transform.parent = this.transform;
						
						mWhirlwindObj.transform.localScale = new Vector3 (3.8f,3.8f,1f);
						
						mWhirlwindObj.transform.localPosition = Vector3.zero;
						
						mHeroImageObj.SetActive(false);
						
						int _wirlwindDamage = (int)Mathf.Ceil(_att * _damagePer);
						
						mAllSkillDamageUp = mMainController.mPvpSkillController.mSkillAdd;
						
						if(mAllSkillDamageUp > 0f)
						{
							float _val = _wirlwindDamage * mAllSkillDamageUp;
							
							_wirlwindDamage += (int)Mathf.Ceil(_val);
						}
						
						mWhirldwindPos = Vector3.zero;
						
						mWhirlwindObj.GetComponent<csWhirlwindController>().ShowWhirlwind(_wirlwindDamage,this.gameObject,_cri,_stunPlus,true);
						
						mWhirlwindState = true;
						mIsAttack = false;	// 희오리가 날아 갈 때에는 공격을 할 수 없도록
						mRandomMoveState = false;
						mMoveState = false;
					}
					else if(mSkillKey == "Skill_33") // 보호막의 인장
					{
						mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
						mMainController.mPvpSkillController.ActionShield(mSkillKey,mMainController.mPvpController.mHeroObj,this.gameObject);
					}
					else if(mSkillKey == "Skill_40") // 어그로
					{
						mMainController.mPvpSkillController.ActionSkillAggro(mSkillKey,this.gameObject);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Heros the normal attack.
	/// </summary>
	void HeroNormalAttack()
	{
		// A normal hit uses the same crit and damage calculation as the skill path. It then adds
		// an optional stun roll and a weapon sound, and damages the selected enemy or, with
		// splash, every enemy close to it.
		bool _cri = false;
		
		float _criPer = Random.Range(0f,100f);
		
		int _att = mAttack;
		
		float _criAdd = 0.5f; // 기본 크틸값 50%
		
		float _criPoint = mCri;
		
		if(mAllCriAdd > 0)
		{
			_criPoint += mAllCriAdd;
		}
		
		if(mAllCriAddSkill > 0)
		{
			_criPoint += mAllCriAddSkill;
		}
		
		if(_criPoint > 90)
		{
			_criPoint = 90;
		}
		
		int _criValue = 0;
		
		if(_criPer < _criPoint)
		{
			if(mAllCriValueAdd > 0)
			{
				_criAdd += mAllCriValueAdd;
			}
			
			if(mSkill_50_CriAtkAdd > 0)
			{
				_criAdd += mSkill_50_CriAtkAdd;
			}
			
			_cri = true;
			
			_criValue = (int)(_att * _criAdd);
		}
		
		_att = AttackDamageSetting(mAttack);
		
		_att += _criValue;
		
		int _stunPlus = AddDamage();
		
		bool _stun = false;
		
		if(mStunPerAdd > 0f)
		{
			// A stun is rolled only when mStunPerAdd is positive. The roll is 0 to 99 and the test
			// is <=, so 20 succeeds on 21 values.
			int _stunRandom = Random.Range(0,100);
			
			if(_stunRandom <= mStunPerAdd)
			{
				_stun = true;
			}
		}
		
		// mAttackType chooses the hit sound; any other type plays no sound here.
		if(mAttackType == "Spear")
		{
			csBGMManager.PlayEffect("Sound_2_06_attack_lance");
		}
		else if(mAttackType == "Sturn")
		{
			csBGMManager.PlayEffect("Sound_2_08_attack_axe");
		}
		else if(mAttackType == "Short")
		{
			csBGMManager.PlayEffect("Sound_2_01_attack_sword");
		}
		
		if(mSelectEnemy != null)
		{
			csHeroBase _enemy = mSelectEnemy.GetComponent<csHeroBase>();
			
			if(_cri == true) // 크리티컬에 일반공격도 처리되도록한다.
			{
				GameObject _attackCri = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectCri",string.Empty);
				
				_attackCri.transform.position = this.transform.position;
				
				mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
			}
			
			if(mSwordSplashDamage == true) // 검 범위
			{
				List<GameObject> _enemyList = mMainController.mPvpController.mEnemyObj;
				
				// Splash hits every enemy within 0.3 units of the selected one, including the
				// selected enemy itself at distance 0. Each takes the full _att, and the Skill_28
				// life steal runs once per enemy hit.
				for(int i = 0; i < _enemyList.Count; i++)
				{
					if(_enemyList[i] != null && mSelectEnemy != null)
					{
						float _dam = Vector2.Distance(mSelectEnemy.transform.position, _enemyList[i].transform.position);
						
						if(_dam <= 0.3f)
						{
							csHeroBase _etc = _enemyList[i].GetComponent<csHeroBase>();
							
							int _damage = _att;
							
							if(mSkillKey_1 == "Skill_28" || mSkillKey_2 == "Skill_28")
							{
								SkillBloodSucking(_damage);
							}
							
							// Passes the hit as type true with no knockback, along with the stun
							// roll result, the stun bonus and mEnemyResistDown for the target's
							// SubHp to use.
							_etc.SubHp(_damage,_cri,gameObject,true,false,0f,_stun,_stunPlus,mEnemyResistDown);
						}
					}
				}
			}
			else
			{
				int _damage = _att;
				
				if(mSkillKey_1 == "Skill_28" || mSkillKey_2 == "Skill_28")
				{
					SkillBloodSucking(_damage);
				}
				
				_enemy.SubHp(_damage,_cri,gameObject,true,false,0f,_stun,_stunPlus,mEnemyResistDown);
			}
			
			if(mSelectEnemy != null)
			{
				GameObject _attackEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultSlashEffect",string.Empty);
				
				_attackEffect.transform.position = mSelectEnemy.transform.position;
			}
		}
	}
	
	/// <summary>
	/// Attacks the damage setting.
	/// </summary>
	/// <returns>The damage setting.</returns>
	/// <param name="_att">Att.</param>
	int AttackDamageSetting(int _att)
	{
		// Starts from the base attack and adds independent bonuses, each computed from _att and
		// rounded up. Only Skill_84's flat value is folded into _att first, and the pet bonus at
		// the end scales the running total. Example: 100 plus 20 gives 120; mAllAttAdd 0.25 adds
		// 30 and mDamageUp 0.5 adds 60, for 210; the pet then adds 31, giving 241.
		int _attack = _att;
		
		if(mSkill84AttackUpValue > 0)
		{
			_attack = _att + mSkill84AttackUpValue;
			
			_att = _attack;
		}
		
		// Applies only while mMoneyState is true. When mAngelSkillOff is set, mAngelSkillOffValue
		// raises this rate and also the mAllAttAdd rate below.
		if(mSkill_51_AtkAdd > 0 && mMoneyState == true) // 치명자의 인내
		{
			float _val = mSkill_51_AtkAdd;
			
			if(mAngelSkillOff == true)
			{
				_val += mAngelSkillOffValue;
			}
			
			float _addVal = _att * _val;
			
			_addVal = Mathf.Ceil(_addVal);
			
			_attack += (int)_addVal;
		}
		
		// Entered when either value is positive. The angel value is added only while
		// mAngelSkillOff is true, so with mAllAttAdd 0 and the angel flag off this adds 0.
		if(mAllAttAdd > 0 || mAngelSkillOffValue > 0) // 보스 영웅 스킬
		{
			float _val = mAllAttAdd;
			
			if(mAngelSkillOff == true)
			{
				_val += mAngelSkillOffValue;
			}
			
			float _addVal = _att * _val;
			
			_addVal = Mathf.Ceil(_addVal);
			
			_attack += (int)_addVal;
		}
		
		if(mMoneyState == true && mAllGoldMaxAttAdd > 0) // 망치
		{
			float _addVal = _att * mAllGoldMaxAttAdd;
			
			_addVal = Mathf.Ceil(_addVal);
			
			_attack += (int)_addVal;
		}
		
		if(mDamageUpSkill > 0) // 공격력 증가 스킬
		{
			float _addVal = _att * mDamageUpSkill;
			
			_addVal = Mathf.Ceil(_addVal);
			
			_attack += (int)_addVal;
		}

		if(mFriendAttAdd > 0) // 레전드 장비 아이템 - 동료의 힘
		{
			float _addVal = _att * mFriendAttAdd;
			
			_addVal = Mathf.Ceil(_addVal);
			
			_attack += (int)_addVal;
		}

		if(mDamageUp > 0) // UI효과로 올릴수있는 버프/디버프
		{
			float _addVal = _att * mDamageUp;
			
			_addVal = Mathf.Ceil(_addVal);
			
			_attack += (int)_addVal;
		}
		
		// This bonus needs current HP to equal max HP exactly.
		if(mMaxHp == mCurrHp && (mHpMaxAtkAdd > 0)) // HP MAX 일때 데미지 증가
		{
			float _addVal = _att * mHpMaxAtkAdd;
			
			_addVal = Mathf.Ceil(_addVal);
			
			_attack += (int)_addVal;
		}
		
		if(mSkill72AttAdd > 0) // 공격받을때 강화 : 데미지 증가
		{
			float _addVal = _att * mSkill72AttAdd;
			
			_addVal = Mathf.Ceil(_addVal);
			
			_attack += (int)_addVal;
		}
		
		string _state = csPlayerSecure.GetInstance().GetString("Pet_2_EquipState");
		
		// When the player setting Pet_2_EquipState is Y, the total gains 15 percent with the
		// fraction dropped. For example, 210 gains 31.
		if(_state == "Y")
		{
			_attack += (int)(_attack * 0.15);
		}
		
		return _attack;
	}
	
	/// <summary>
	/// Attacks the end.
	/// </summary>
	public override void AttackEnd()
	{
		if(mDie == false)
		{
			// The usual path schedules the next swing after the attack-speed delay. The delay is
			// halved while mSkillSpeedUp is on, so 1.2 seconds becomes 0.6.
			if(mIsAgainAttack == false)
			{
				float _speed = mAttackSpeed;
				
				if(mSkillSpeedUp)
				{
					_speed = _speed / 2f;
				}
				
				if(mSelectEnemy != null)
				{
					if(mSelectEnemy.GetComponent<csHeroBase>().mDie == false)
					{
						// The IsInvoking checks stop repeated AttackEnd calls from queuing a
						// second pending SettingAttack or AttackEndFindTarget.
						if(IsInvoking("SettingAttack") == false)
						{
							Invoke("SettingAttack",_speed);
						}
					}
					else
					{
						if(IsInvoking ("AttackEndFindTarget") == false)
						{
							Invoke("AttackEndFindTarget",_speed);
						}
					}
				}
				else
				{
					if(IsInvoking ("AttackEndFindTarget") == false)
					{
						Invoke("AttackEndFindTarget",_speed);
					}
				}
			}
			else
			{
				// Repeat mode acts only for Skill_10. It replays the attack as a skill until
				// mCurrentAgainAttack, raised in AttackTiming, reaches mMaxAgainAttack. It then
				// restores the animator speed, resets the counter and schedules a search using the
				// unhalved mAttackSpeed.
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
						
						if(mSpeedUpState == false)
						{
							mAnimation.mAnimator.speed = 1f;
						}
						else
						{
							mAnimation.mAnimator.speed = 2f;
						}
						
						mCurrentAgainAttack = 0;
						
						if(IsInvoking ("AttackEndFindTarget") == false)
						{
							Invoke("AttackEndFindTarget",mAttackSpeed);
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Attacks the end find target.
	/// </summary>	
	void AttackEndFindTarget()
	{
		// Skips the search if the hero started walking or died during the delay.
		if(mMoveState == false && mDie == false)
		{
			mIsAttack = false;
			
			FindTarget();
		}
	}
	
	/// <summary>
	/// Settings the attack.
	/// </summary>
	public override void SettingAttack()
	{
		// Runs after the attack delay. If mIsAttack is false, walking, wandering or a stun has
		// broken the loop, so nothing restarts. Otherwise it faces the enemy by comparing x and
		// re-enters HeroAttack.
		if(mIsAttack == true)
		{
			if(mDie == false)
			{
				if(mSelectEnemy != null)
				{
					if(mSelectEnemy.GetComponent<csHeroBase>().mDie == false)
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
	}
	
	/// <summary>
	/// Moves to tartget.
	/// </summary>
	public override void MoveToTartget()
	{
		if(mMoveState == true)
		{
			if(mWhirlwindState == false)
			{	
				mAnimation.PlayMove();
				
				mIsAttack = false;
				
				// Starting a walk cancels any queued SettingAttack so an earlier swing does not
				// fire mid-walk.
				if(IsInvoking ("SettingAttack") == true)
				{
					CancelInvoke("SettingAttack");
				}
				
				// The target's y is pinned to the hero's y, so the walk is purely horizontal.
				mMoveTargetPos.y = this.transform.position.y; 
				
				#region [이동 방향 처리]
				
				if(mMoveTargetPos.x > this.transform.position.x)
				{
					mDirection = true;
					mCurrentDir = true;
					this.transform.rotation = Quaternion.Euler(0f,0f,0f);
				}
				else
				{
					mDirection = false;
					mCurrentDir = false;
					this.transform.rotation = Quaternion.Euler(0f,180f,0f);
				}
				
				#endregion
				
				// Speed doubles for mSpeedUpState and doubles again for mSkillSpeedUp, so with
				// both set the hero moves at four times mMoveSpeed.
				float _speed = mMoveSpeed;
				
				if(mSpeedUpState == true) // 소형스킬
				{
					_speed = _speed *2;
				}
				
				if(mSkillSpeedUp) // 이속스킬
				{
					_speed = _speed * 2;
				}
					
				// At full money without mGoldMaxMoveSpeed, the computed speed is replaced by a
				// fixed 0.3, or 0.1 while mSpeedUpState is set.
				if(mMoney >= mMaxMoney && mGoldMaxMoveSpeed == false)
				{
					if(mSpeedUpState == true)
					{
						_speed = 0.1f;
					}
					else
					{
						_speed = 0.3f;
					}
				}
				
				// MoveTowards advances at most deltaTime times speed per frame and stops exactly
				// at the target. The z coordinate is forced to 0.
				Vector2 _targetPos = Vector2.MoveTowards(new Vector3(this.transform.position.x,this.transform.position.y), mMoveTargetPos, Time.deltaTime * _speed);
				
				this.transform.position = new Vector3(_targetPos.x,_targetPos.y,0f);
				
				float _dist = Vector2.Distance(this.transform.position,mMoveTargetPos);
				
				// On arrival within 0.01 units, the hero attacks if an enemy is still selected and
				// otherwise searches again.
				if(_dist < 0.01f)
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
						mRandomMoveState = false;
						mMoveState = false;
						HeroAttack(mDirection);
					}
				}
				
				if(mSelectEnemy != null)
				{
					// Checked every frame of the walk. Once the selected enemy is within mRange by
					// full 2D distance, the walk ends and the attack starts, even before
					// mMoveTargetPos is reached.
					float _dist2 = Vector2.Distance(this.transform.position,mSelectEnemy.transform.position);
					
					if(_dist2 <= mRange)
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
					// mIsSelectEnemyMove marks a walk that FindTarget started toward an enemy. If
					// that enemy reference reads as null mid-walk, the hero stops and searches
					// again.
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
	}
	
	/// <summary>
	/// Moves to random.
	/// </summary>
	public override void MoveToRandom ()
	{
		base.MoveToRandom ();
	}
	
	/// <summary>
	/// Refreshs the stun.
	/// </summary>
	public override void RefreshStun()
	{
		// Ending a stun clears mIsStun and starts the three-second DealyStun timer that keeps
		// mStunDelay set. It also removes the stun effect and optionally resumes by searching for
		// a target.
		mIsStun = false;
		
		if(IsInvoking ("DealyStun") == false)
		{
			Invoke("DealyStun",3f);
		}
		
		Destroy(mStunObj);
		
		if(mStunFindTarget == true)
		{
			FindTarget();
		}
	}
	
	/// <summary>
	/// Ends the post-stun immunity window that RefreshStun scheduled.
	/// </summary>
	public void DealyStun()
	{
		mStunDelay = false;
	}
	
	/// <summary>
	/// Stuns the setting.
	/// </summary>
	public virtual void StunSetting(bool _stun)
	{
		// SubHp calls this with the hit's stun flag only while no stun or immunity is active. A
		// false argument leaves both flags false and does nothing else.
		mIsStun = _stun;
		
		mStunDelay = mIsStun;
		
		if(mIsStun == true)
		{
			mIsAttack = false;
			mMoveState = false;
			mRandomMoveState = false;
			
			if(mStunObj == null)
			{
				mStunObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_Sturn",string.Empty);
				
				Vector3 _parentPos = transform.position;

				Sprite _defaultMoveSprite = mAnimation.mMoveSprite[0];
				
				float _height = _defaultMoveSprite.rect.height;
				
				// The effect's y comes from the first move sprite: pixel height times 0.01,
				// divided by 3, minus 0.25, set as an absolute y rather than an offset. For
				// example, a 150-pixel sprite gives 1.5 / 3 - 0.25 = 0.25.
				float _moveSpritHeight = _height * 0.01f; //0.01f는 스프라이트 scale 1.5
				
				_moveSpritHeight = _moveSpritHeight / 3f;
				
				_moveSpritHeight = _moveSpritHeight - 0.25f;
				
				_parentPos.y = _moveSpritHeight;
				
				mStunObj.transform.position = _parentPos;
			}
			
			mStunFindTarget = true;
			
			// Restarting the timer makes the stun last three seconds from this call.
			if(IsInvoking ("RefreshStun") == true)
			{
				CancelInvoke("RefreshStun");
			}
			
			Invoke("RefreshStun",3f);
		}
	}
	
	/// <summary>
	/// Heroes the die.
	/// </summary>
	public override void HeroDie()
	{
		if(mDie == false)
		{
			// mDie is set first so Update, attacks and SubHp stop acting on this hero. An active
			// stun is ended through RefreshStun, whose FindTarget call returns at once because
			// mDie is now true.
			mDie = true;
			
			if(mStunObj != null)
			{
				RefreshStun();
			}
			
			// The PvP controller is told of the death at once, while the object itself is
			// destroyed 0.5 seconds later.
			mMainController.mPvpController.HeroDie(this.gameObject);
			
			HeroOutSetting(false);
			
			mAnimation.mAnimator.SetTrigger("Die");
			Invoke("HeroDestroy",0.5f);	// 바로 사라지지 않고 출력 FX가 돌고 난 뒤에 처리하도록
		}
	}
	
	/// <summary>
	/// Heroes the destroy.
	/// </summary>
	public virtual void HeroDestroy()
	{
		// Cancelling a pending HeroDestroy stops the scheduled call from running after a direct
		// call has already destroyed the object.
		if(IsInvoking("HeroDestroy"))
		{
			CancelInvoke("HeroDestroy");
		}
		
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Subs the hp.
	/// </summary>
	/// <param name="_damage">Damage.</param>
	/// <param name="_cri">If set to <c>true</c> cri.</param>
	/// <param name="_knockback">If set to <c>true</c> knockback.</param>
	public override void SubHp(
		int _damage, 
		bool _cri = false, 
		GameObject _obj = null, 
		bool _type = false, 
		bool _knockback = false, 
		float _knockvalue = 0.2f, 
		bool _stun = false,
		int _plus = 0,
		float _down = 0f,
		bool _ignore = false,
		bool _reflect = false,
		bool _silence = false,
		bool _damageUp = false)
	{
		// Damage pipeline: stun and silence first, then a series of percentage reductions, each
		// rounded up and floored at 1. After that comes an optional increase, and finally the
		// damage goes either to the shield or to HP minus the _plus bonus. Each reduction works on
		// the already reduced value, so 100 with mDamageDown 0.25 and mAllDamageDown 0.5 becomes
		// 75 and then 37.
		if(mDie == false && mCurrHp > 0)
		{
			if(_damageUp == true)
			{
				// The attacker's _damageUp flag starts the Skill_79 damage-taken buff for that
				// skill's XML SkillTime.
				float _damageUpTime = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill","Skill_79","SkillTime"));
				
				DamageUpStateOn(_damageUpTime);
			}
			
			#region [Material Change Portion]
			// The hit material shows for 0.1 seconds. mMaterialChange stops rapid hits from
			// restarting the flash until MaterialChange runs.
			if(mMaterialChange == false)
			{
				mMaterialChange = true;
				mRenderer.material = mHitMaterial;
				Invoke("MaterialChange",0.1f);
			}
			#endregion

			// An absolute-defense object blocks new stuns as well as cutting damage further down.
			if(mIsStun == false && mAbsoluteObj == null)
			{
				if(mStunDelay == false)
				{
					StunSetting(_stun);
				}
			}
			
			if(_silence == true)
			{
				EnemySilence();
			}
			
			if(mSKill73EnemyDamDown > 0)
			{
				float _sub = _damage * mSKill73EnemyDamDown;
				
				_sub = Mathf.Ceil(_sub);
				
				_damage -= (int)_sub;
				
				if(_damage <= 0)
				{
					_damage = 1;
				}
			}

			if(mEmblemDamageDown > 0) // 장비 업그레이드
			{
				float _sub = _damage * mEmblemDamageDown;
				
				_sub = Mathf.Ceil(_sub);
				
				_damage -= (int)_sub;
				
				if(_damage <= 0)
				{
					_damage = 1;
				}
			}
			
			if(mAllHitDamageSub > 0)
			{
				float _sub = _damage * mAllHitDamageSub;
				
				_sub = Mathf.Ceil(_sub);
				
				_damage -= (int)_sub;
				
				if(_damage <= 0)
				{
					_damage = 1;
				}
			}
			
			if(mDamageDown > 0)
			{
				float _damageDown = mDamageDown;
				
				float _sub = _damage * _damageDown;
				
				_sub = Mathf.Ceil(_sub);
				
				_damage -= (int)_sub;
				
				if(_damage <= 0)
				{
					_damage = 1;
				}
			}
			if(mAllDamageDown > 0)
			{
				float _damageDown = mAllDamageDown;

				float _sub = _damage * _damageDown;
				
				_sub = Mathf.Ceil(_sub);
				
				_damage -= (int)_sub;
				
				if(_damage <= 0)
				{
					_damage = 1;
				}
			}
			// Check 보호막 유물효과
			if(mAngelShieldObj != null)
			{
				float _angel = mAngelValue;
				
				float _sub = _damage * _angel;
				
				_sub = Mathf.Ceil(_sub);
				
				_damage -= (int)_sub;
				
				if(_damage <= 0)
				{
					_damage = 1;
				}
			}
			
			if(mWhirlwindState == true) // 회오리 돌진 상태일때 맞으면 30%만 데미지가 들어간다.
			{
				// A 0.7 cut rounded up: 100 damage loses 70 and 30 remains, and 1 damage loses 1
				// before the floor raises it back to 1.
				float _waitDmageDown = 0.7f;
				
				float _waitDmage = _damage * _waitDmageDown;
				_waitDmage = Mathf.Ceil(_waitDmage);
				
				_damage -= (int)_waitDmage;
				
				if(_damage <= 0)
				{
					_damage = 1;
				}
			}
			
			if(mSkillKey_1 == "Skill_29" || mSkillKey_2 == "Skill_29")
			{
				float _skill29 = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill","Skill_29","SkillPer"));
				_skill29 = _skill29 * 0.01f;
				// The percentage is rounded up to a whole tenth, so an XML value of 25 becomes
				// 0.25 and then 0.3, and roughly 30 percent of the damage is removed.
				_skill29 = (Mathf.Ceil(_skill29/0.1f) * 0.1f); // float형 계산실수 방지
				float _damSkill29Down = _damage * _skill29;
				_damSkill29Down = Mathf.Ceil(_damSkill29Down);
				_damage -= (int)_damSkill29Down;
				
				if(_damage <= 0)
				{
					_damage = 1;
				}
			}
			
			if(mAbsoluteObj != null) // 절대방어 효과
			{
				// When the hit has an attacker and is not itself a reflection, about 70 percent of
				// the current damage is sent back. It is marked _reflect true, so the attacker's
				// own absolute defense cannot bounce it again. This hero then takes about 30
				// percent.
				if(_reflect == false && _obj != null)
				{
					int _absoluteReflectDamage = _damage;
					
					float _absoluteReflect = 0.3f;
					
					float _absoluteReflectDamageDown = _absoluteReflectDamage * _absoluteReflect;
					_absoluteReflectDamageDown = Mathf.Ceil(_absoluteReflectDamageDown);
					
					_absoluteReflectDamage -= (int)_absoluteReflectDamageDown;
					
					if(_absoluteReflectDamage <= 0)
					{
						_absoluteReflectDamage = 1;
					}
					
					csHeroBase _ref = _obj.GetComponent<csHeroBase>();
					
					_ref.SubHp(_absoluteReflectDamage,false,gameObject,true,false,0f,false,0,0f,false,true);
				}
				
				float _absolute = 0.7f;
				
				float _damageDown = _damage * _absolute;
				_damageDown = Mathf.Ceil(_damageDown);
				
				_damage -= (int)_damageDown;
				
				if(_damage <= 0)
				{
					_damage = 1;
				}
			}
			
			// The damage-taken buff raises the damage after all reductions, using the Skill_79
			// percentage rounded up to a tenth.
			if(mDamageUpState) // 데미지 증가버프 피 증가 궁극기에 걸렸을때
			{
				float _skillDmageUp = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill","Skill_79","SkillPer"));
				
				_skillDmageUp = _skillDmageUp * 0.01f;
				
				_skillDmageUp = (Mathf.Ceil(_skillDmageUp/0.1f) * 0.1f); // float형 계산실수 방지
				
				float _addDamage = _damage * _skillDmageUp;
				
				_addDamage = Mathf.Ceil(_addDamage);
				
				_damage += (int)_addDamage;
			}

			// With a shield, the final damage goes to ShieldHeal instead of HP. No damage label is
			// shown, and _plus is not subtracted.
			if(mShieldObj != null) // 보호막이 있을때
			{
				ShieldHeal(_damage);
				
				HpBarSetting();
			}
			else
			{
				string _state = csPlayerSecure.GetInstance().GetString("DamageLabelState");
				
				// Labels appear only when the DamageLabelState setting is Y. The label follows
				// mDamagePosition once, and the crit prefab is used for crit hits.
				if(_state == "Y")
				{
					GameObject _label = null;
					
					if(_cri == true)
					{
						_label = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/CriDamageLable",string.Empty);
					}
					else
					{
						_label = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/DamageLabel",string.Empty);
					}
					
					_label.transform.parent = mMainController.mDamagePanel;
					
					_label.transform.localScale = new Vector3(1f,1f,1f);
					 
					_label.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
					
					_label.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
					
					_label.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
					
					_label.GetComponent<UIFollowTarget>().mOnecFollow = true;
					
					_label.GetComponentInChildren<UILabel>().text = "[FF0000FF]" + _damage;
					
					if(_plus > 0)
					{
						_label.GetComponentInChildren<UILabel>().text = _damage + "[FF0000FF] +" + _plus;
					}
					else
					{
						_label.GetComponentInChildren<UILabel>().text = _damage + "";
					}
				}
				
				// The stun bonus _plus is subtracted on top of the reduced damage and none of the
				// reductions above apply to it.
				mCurrHp -= _damage + _plus;
				
				// mImmortalityOn holds HP at 1 instead of 0, so HeroDie is not reached.
				if(mImmortalityOn == true)
				{
					if(mCurrHp <= 0)
					{
						mCurrHp = 1;
					}
				}
				
				if(mProgressController != null)
				{
					mProgressController.SetHpProgressBar(mMaxHp,mCurrHp);
				}
				
				HpBarSetting();
				
				if(mCurrHp <= 0)
				{
					HeroDie();
				}
			}
			
		}
	}
	
	/// <summary>
	/// Finds the target.
	/// </summary>
	public override void FindTarget()
	{
		// Searches only when the hero is not whirlwinding, the match is running, the hero is alive
		// and not already walking.
		if(mWhirlwindState == false) // 이동 중이 아닌경우
		{
			if(mIsPlay == true)
			{
				if(mDie == false)
				{
					if(mMoveState == false)
					{
						if(IsInvoking ("SettingAttack") == true)
						{
							CancelInvoke("SettingAttack");
						}
						
						List<GameObject> _enemyList = mMainController.mPvpController.mEnemyObj;
						
						List<int> _attTargetNumber = new List<int>();
						
						List<float> _dist = new List<float>();
						
						if(_enemyList.Count > 0)
						{
							for(int i = 0; i < _enemyList.Count ; i++)
							{
								if(_enemyList[i] != null) // 수신받지 못한 상대방이 있을때
								{
									csHeroBase _enemy = _enemyList[i].GetComponent<csHeroBase>();
									
									float _distance = Vector2.Distance(this.transform.position,_enemyList[i].transform.position);
									
									// A candidate must be within 5 units and have an x strictly
									// between -1.7 and 1.7. Indices and distances are stored in
									// matching order in two lists.
									if(_distance <= 5f) // 감지거리
									{
										if(_enemyList[i].transform.position.x > -1.7f  && _enemyList[i].transform.position.x <  1.7f)
										{
											_attTargetNumber.Add(i);
										
											_dist.Add(_distance);
										}
									}
								}
							}
						}
						
						if(_attTargetNumber.Count > 0)
						{
							int _attTargetNumbers = 0;
							
							// FindEnemy returns a position in those matching lists.
							// _attTargetNumber maps it back to an index in the enemy list.
							int _len = FindEnemy(_dist,_attTargetNumber,0);
							
							_attTargetNumbers = _attTargetNumber[_len];
							
							mSelectEnemy = _enemyList[_attTargetNumbers];
							
							mMoveState = false;
							
							mRandomMoveState = false;
							
							float _attackDist = Vector2.Distance(this.transform.position,mSelectEnemy.transform.position);
							
							// In range by full 2D distance, the hero attacks at once. Otherwise it
							// sets a walk to the enemy's current position and flags it as an enemy
							// walk.
							if(_attackDist <= mRange)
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
								mIsSelectEnemyMove = true; // 공격실패 방지를 위해서 추가
								mMoveTargetPos = mSelectEnemy.transform.position;
								mMoveState = true;
								mIsAttack = false;
							}
						}
						else
						{
							// With no candidate, the hero switches to random wandering from a
							// cleared position unless it is already wandering.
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
	}
	
	/// <summary>
	/// Both heal bonuses are computed from the original amount and rounded up, so they add rather
	/// than compound. For example, 100 with 0.25 and 0.5 heals 175, and HP is then capped at
	/// mMaxHp.
	/// </summary>
	public override void SkillHeal (int _heal)
	{
		if(mDie == false)
		{			
			float _addValue = _heal;
			
			if(mAllHealAdd > 0) // 소형 스킬 : 힐량 증가
			{
				float _subVal = mAllHealAdd;
				
				_subVal = _addValue * _subVal;
				
				_subVal = Mathf.Ceil(_subVal);
				
				_heal += (int)_subVal;
			}
			
			if(mSkill80HealAdd > 0)
			{
				float _val = mSkill80HealAdd;
				
				_val = _addValue * _val;
				
				_val = Mathf.Ceil(_val);
				
				_heal += (int)_val;
			}

			int _Checkheal = _heal;

			string _state = csPlayerSecure.GetInstance().GetString("DamageLabelState");
			
			if(_state == "Y")
			{
				GameObject _lable = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel",string.Empty);
				
				_lable.transform.parent = mMainController.mDamagePanel;
				
				_lable.transform.localScale = new Vector3(1f,1f,1f);
				
				_lable.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
				
				_lable.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
				
				_lable.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
				
				_lable.GetComponent<UIFollowTarget>().mOnecFollow = true;
				
				_lable.GetComponentInChildren<UILabel>().text = "+ " + _Checkheal;
			}
			
			mCurrHp += _Checkheal;
			
			if(mCurrHp > mMaxHp)
			{
				mCurrHp = mMaxHp;
			}
			
			if(mProgressController != null)
			{
				mProgressController.SetHpProgressBar(mMaxHp,mCurrHp);
			}
			
			HpBarSetting();
		}
	}
	
	/// <summary>
	/// Naturals the heal.
	/// </summary>
	/// <param name="_heal">Heal.</param>
	/// <param name="_wanted">If set to <c>true</c> wanted.</param>
	/// <param name="_enemy">If set to <c>true</c> enemy.</param>
	public override void NaturalHeal(int _heal, bool _wanted = false, bool _enemy = false)
	{		
		if(mDie == false)
		{
			// The mRefreshHpAdd share is taken from the original amount with the fraction dropped,
			// while the Skill_80 share is rounded up, and both are added. For example, 40 with 0.5
			// and 0.25 heals 70. The _wanted and _enemy parameters are not read here.
			int _fRefresh = (int)(_heal * mRefreshHpAdd);

			if(mSkill80HealAdd > 0)
			{
				float _val = mSkill80HealAdd;
				
				_val = _heal * _val;
				
				_val = Mathf.Ceil(_val);
				
				_heal += (int)_val;
			}
			
			_heal += _fRefresh;
			
			string _state = csPlayerSecure.GetInstance().GetString("DamageLabelState");
			
			if(_state == "Y")
			{
				GameObject _lable = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel",string.Empty);
				
				_lable.transform.parent = mMainController.mDamagePanel;
				
				_lable.transform.localScale = new Vector3(1f,1f,1f);
				
				_lable.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
				
				_lable.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
				
				_lable.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
				
				_lable.GetComponent<UIFollowTarget>().mOnecFollow = true;
				
				_lable.GetComponentInChildren<UILabel>().text = "+ " + _heal;
			}

			mCurrHp += _heal;
			
			if(mCurrHp > mMaxHp)
			{
				mCurrHp = mMaxHp;
			}
			
			HpBarSetting();

			if(mProgressController != null)
			{
				mProgressController.SetHpProgressBar(mMaxHp,mCurrHp);
			}
		}
	}
	
	/// <summary>
	/// Enemies the silence.
	/// </summary>
	public void EnemySilence()
	{
		// Only one silence applies at a time: while mSilenceObj exists, further silences are
		// ignored and HeroAttack chooses no skill. HeroSilenceEnd removes it after 5 seconds.
		if(mSilenceObj == null)
		{
			GameObject _silence = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SilenceEffectBase",string.Empty);
			
			_silence.transform.parent = mMainController.mAnchor_Center;
			
			_silence.transform.localScale = new Vector3(1f,1f,1f);
			
			mSilenceObj = _silence;
			
			_silence.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
			
			_silence.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
			
			_silence.GetComponent<UIFollowTarget>().target = mSilencePos.transform;
			
			Invoke("HeroSilenceEnd",5f);
		}
	}
	
	/// <summary>
	/// Heroes the silence end.
	/// </summary>
	public void HeroSilenceEnd()
	{
		// Once the object is destroyed, Unity's null comparison treats mSilenceObj as null, which
		// allows skills and new silences again.
		if(mSilenceObj != null)
		{
			Destroy(mSilenceObj);
		}
	}
	
	/// <summary>
	/// Refreshs the hero hp add.
	/// </summary>
	public override void RefreshHeroHpAdd()
	{
		// Regeneration that reschedules itself: while mSkill_68_State stays true, it heals mMaxHp
		// times mSkill_68_Value with the fraction dropped, then calls itself again after one
		// second. The guard skips a call made while the next tick is already pending.
		if(IsInvoking("RefreshHeroHpAdd") == false)
		{
			if(mSkill_68_State == true)
			{
				int _add = (int)(mMaxHp * mSkill_68_Value);
				
				string _state = csPlayerSecure.GetInstance().GetString("DamageLabelState");
				
				if(_state == "Y")
				{
					GameObject _lable = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel",string.Empty);
					
					_lable.transform.parent = mMainController.mDamagePanel;
					
					_lable.transform.localScale = new Vector3(1f,1f,1f);
					
					_lable.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
					
					_lable.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
					
					_lable.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
					
					_lable.GetComponent<UIFollowTarget>().mOnecFollow = true;
					
					_lable.GetComponentInChildren<UILabel>().text = "+ " + _add;
				}
				
				mCurrHp += _add;
				
				if(mCurrHp > mMaxHp)
				{
					mCurrHp = mMaxHp;
				}
				
				if(mProgressController != null)
				{
					mProgressController.SetHpProgressBar(mMaxHp,mCurrHp);
				}
				
				HpBarSetting();
				
				if(mSkill_68_State == true)
				{
					Invoke("RefreshHeroHpAdd",1f);
				}
			}
		}
	}
	
	/// <summary>
	/// Hps the bar setting.
	/// </summary>
	void HpBarSetting()
	{
		// Bar fill is current HP over max HP, forced to 0 when HP is at or below 0. Either bar may
		// be absent.
		float _val = (float)mCurrHp / (float)mMaxHp;
		
		if(mCurrHp <= 0)
		{
			_val = 0f;
		}
		
		if(mTopHpBar != null)
		{
			mTopHpBar.value = _val;
		}
		
		if(mBottomHpBar != null) // High Performance 전투 UI
		{
			mBottomHpBar.value = _val;
		}
	}
	
	/// <summary>
	/// Adds the damage.
	/// </summary>
	/// <returns>The damage.</returns>
	public override int AddDamage()
	{
		// Builds a stun bonus from the string fields in mHeroEtcInfo. The base is 5 plus an
		// Item_03 level value, raised by an Item_2_02 percentage per count. A roll then decides
		// whether the bonus applies; if it does, the amount may be scaled by mAttackPlusAdd and is
		// then reduced to a tenth, and if not, 0 is returned.
		int _stunDamage = 0;
		
		string _addPoint = mHeroEtcInfo[0];
		
		string _wantedLevel = mHeroEtcInfo[1];
		
		int _damage = 5; // 기본 데미지
		
		if(_wantedLevel != "0")
		{
			int _level = int.Parse(_wantedLevel);
			
			int _wantedValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem","Item_03","Value"));
			
			int _wantedAdd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem","Item_03","Value_Add"));
			
			// Grows linearly: Value + Value_Add * (level - 1). For example, 10, 2 and level 3 give
			// 14, so _damage becomes 19.
			_wantedValue = _wantedValue + (_wantedAdd * (_level -1));
			
			_damage += _wantedValue;
		}
		
		int _monsterCrystal = int.Parse(mHeroEtcInfo[2]);
		
		if(_monsterCrystal > 0)
		{
			int _plus = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2","Item_2_02","Value")); // 몬스터 용병 재료 아이템 : 장비 스턴효과(InGameVlaue) 획득확률 증가량 10% ~ 25%
			
			int _plusAdd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2","Item_2_02","Value_Add"));
			
			if(_monsterCrystal > 1)
			{
				// Each count after the first adds Value_Add percent; for example, 10 with
				// Value_Add 1 and a count of 4 gives 13 percent.
				_plus = _plus + ((_monsterCrystal - 1) * _plusAdd); // 개당 +1%씩 추가
			}
			
			float _damPoint = _plus * 0.01f;

			// Rounds the fraction up to a whole hundredth before scaling _damage.
			_damPoint = Mathf.Ceil(_damPoint/0.01f) * 0.01f;

			float _addDam = _damage;

			_addDam *= _damPoint;

			_damage += (int)Mathf.Ceil(_addDam);
		}
		
		if(_addPoint != "0")
		{
			int _point = int.Parse(_addPoint); // 무기에 부여된 스턴 +N ~
			
			int _achievec = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem","Item_12","Value"));
			
			int _additionalAchievec = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem","Item_12","Value_Add"));
			
			_achievec = _achievec + (((int)_point - 1) * _additionalAchievec);
			
			int _rnd = Random.Range(0,100);
			
			// The chance is the Item_12 value grown per point, plus 5. Against a 0 to 99 roll with
			// <=, a chance of 5 passes on 6 values.
			_achievec += 5; // 저렙으로 스턴 데미지가 전혀발생하지 않는 것을 방지하기 위해 5를 더해줌
			
			if(_rnd <= _achievec)
			{
				_stunDamage = _damage;
			}
		}
		else
		{
			int _rnd = Random.Range(0,100);
			
			if(_rnd <= 5)
			{
				_stunDamage = _damage;
			}
		}
		
		if(_stunDamage > 0)
		{
			if(mAttackPlusAdd > 0)
			{
				// Multiplies rather than adds, so an mAttackPlusAdd below 1 shrinks the bonus.
				_stunDamage = (int)(_stunDamage * mAttackPlusAdd);
			}
		}
		
		// The final tenth drops the fraction, so 19 becomes 1 and anything below 10 becomes 0.
		_stunDamage = (int)(_stunDamage * 0.1f); // 스턴데미지 10% 일때 스턴 데미지 상대적 적용 : 웨이브 스턴데미지를 관장하므로 몬스터에 6을 주는것은 0.1f를 해서 0.6이 값이 되는것과 같다.
		
		return _stunDamage;
	}
}
