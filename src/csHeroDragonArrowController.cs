/*
 * Runs one ranged hero in a fight against a single dragon target. One second after start it looks
 * for the dragon, walks until the dragon is in range, then repeats an attack cycle. HeroAttack
 * turns the hero to face the target and either sets a move target or rolls for a skill and plays
 * the attack. AttackTiming then casts the rolled skill through mDragonSkillController or makes a
 * normal attack. AttackEnd schedules SettingAttack or AttackEndFindTarget after mAttackSpeed, and
 * that call starts the next round. Update, the collider callback and these methods all share state
 * flags such as mMoveState, mIsAttack, mIsSkill and mSkill82State.
 */
using UnityEngine;
using System.Collections.Generic;

	/// <summary>
	/// Each pending follow-up (SettingAttack, AttackEndFindTarget, RefreshSilenceState) is started
	/// by name through Invoke, so renaming those methods breaks the cycle without a compile error.
	/// </summary>
	public class csHeroDragonArrowController : csHeroBase
	{
		/// <summary>
		/// The one-second delay leaves mIsPlay false until then, so Update, the trigger handler and
		/// FindTarget all do nothing during that second.
		/// </summary>
		void Start()
		{
			Invoke("StartUpdate", 1.0f);
		}

		public override void StartUpdate()
		{
			// mIsPlay must be set before FindTarget, because FindTarget returns without doing
			// anything while mIsPlay is false.
			mIsPlay = true;
			if(mIsAttackState)
				FindTarget();
		}

		/// <summary>
		/// 무한 반복 함수
		/// </summary>
		void Update ()
		{
			// 플레이 중이고 죽지 않았을때
			if(mIsPlay && !mDie)
			{
				// 특정 구간 터치 시 달리기
				HeroThouch();
				
				// 보스 및 몬스터를 향한 움직임 함수
				if(mMoveState)
					MoveToTartget();

				// Whirlwind movement is checked after normal movement in the same frame.
				// MoveToTartget itself does nothing while mWhirlwindState is set, so only one of
				// the two actually moves the hero.
				if(mWhirlwindState)
					WhirlwindMove();
			}
		}

		/// <summary>
		/// 충돌 이벤트 함수
		/// </summary>
		void OnTriggerEnter2D(Collider2D other)
		{
			// Contacts are ignored while an attack is already running, so brushing past other
			// colliders mid-attack cannot restart it.
			if(mIsPlay && !mIsAttack)
			{
				if (other.tag == "enemy") // 만약 몬스터 이면
				{
					if(mSelectEnemy != null && mIsAttackState) // 만약 선택한 몬스터가 있다면
					{
						Vector3 enemyPos = other.gameObject.transform.position;
						// Contact only counts when the touched enemy is the selected one and its x
						// lies strictly between -1.71 and 1.71.
						if(enemyPos.x > -1.71f && enemyPos.x < 1.71f && other.gameObject == mSelectEnemy) // 부딪힌 몬스터의 위치가 맞고 선택한 몬스터 이면
						{
							// 선택한 몬스터와의 거리를 구함
							float dis = Vector2.Distance(transform.localPosition, mMoveTargetPos);
							// This compares the hero's local position with the stored move target,
							// not with the enemy. The hero therefore stops and attacks only when
							// it touches the enemy near the point it was walking to.
							if(dis < mRange)  // 타겟팅한 곳이랑 같으면
							{
								mMoveState = false;
								mRandomMoveState = false;
								mIsAttack = true;
															
								// HeroAttack receives the facing stored by the last movement step.
								HeroAttack(mDirection);
							}
						}
					}
				}
				else if(other.tag == "Wall") // 만약 벽이면
				{
					// Hitting a wall clears both the chase target and the random-walk target
					// before searching again. FindTarget does nothing while mMoveState is true, so
					// mMoveState has to be cleared first.
					mMoveState = false;
					mMoveTargetPos = Vector3.zero;
					mRandomMoveState = false;
					mMoveRandomPos = Vector3.zero;

					FindTarget();
				}
			}
		}

		/// <summary>
		/// 공격 방향 설정
		/// </summary>
		public override void HeroAttack(bool _direction)
		{
			// 공격 방향 설정
			if(_direction) // 오른쪽 방향이라면
			{
				// mDirection and mCurrentDir are always set together. A rotation of 180 degrees
				// about Y mirrors the sprite to face left.
				mDirection = true;
				mCurrentDir = true;
				transform.rotation = Quaternion.Euler(0, 0, 0);
			}
			else // 왼쪽 방향 이라면
			{
				mDirection = false;
				mCurrentDir = false;
				transform.rotation = Quaternion.Euler(0, 180, 0);
			}
				
			// 선택한 몬스터가 있다면
			if(mSelectEnemy != null)
			{	
				// 몬스터가 죽지 않았다면
				if(!mSelectEnemy.GetComponent<csEnemyBase>().mDieState)
				{
					// 사거리 내에 있는지 확인
					Vector2 selectObjPoistion = mSelectEnemy.transform.position;
					// The distance is measured to a point at x = 0.6 on the hero's own row, so
					// only horizontal separation counts. For example, a hero at x = -0.4 is 1.0
					// away; with mRange 0.8 the hero walks to (0.6, its y) instead of attacking.
					selectObjPoistion.y = transform.position.y;
					selectObjPoistion.x = 0.6f;
					float mMoveRange = Vector2.Distance(selectObjPoistion, transform.position);	// 몬스터와 본인의 거리계산

					if(mMoveRange > mRange) // 사거리 안에 없으면
					{
						mMoveTargetPos = selectObjPoistion;
						mMoveState = true;
						// mIsAttack is cleared so that MoveToTartget and the later range checks
						// may start the attack again on arrival.
						mIsAttack = false;
					}
					else // 사거리 안에 있으면
					{
						// When Boss_Skill_7 reads "Y", no skill is rolled unless mAbsoluteObj
						// exists; the normal attack animation still plays below.
						string skill7 = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
						if(skill7 != "Y" || mAbsoluteObj != null)
						{
							string autoSkill = csPlayerSecure.GetInstance().GetString("SkillAutoState");
							
							// 랜덤확률로 스킬 발동
							float random = Random.Range(0, 100);
							float tempSkillPer = mSkillPer;
							// The item and upgrade bonuses are added only when the hero has a base
							// chance. For example, 20 + 10 + 30 = 60 is then capped to 50 on the
							// next line.
							if(tempSkillPer != 0)
							{
								// 스킬 발동 확률 증가 아이템 효과 적용
								if(mAllSkillPerAdd > 0)
								   
									tempSkillPer += mAllSkillPerAdd;
								// 츄르 스킬 발동 확률 증가 강화 적용
								if(mSkillPerAdd > 0)
								{
									tempSkillPer += mSkillPerAdd;
								}
							}

							if(tempSkillPer > 50)
								tempSkillPer = 50;
							// mSkill82State forces the skill on this call regardless of the roll.
							// It is then used up by the matching else-if branch further down.
							if(random < tempSkillPer || mSkill82State)
							{
								// In manual mode the roll only produces a skill button. The skill
								// is fired when that button's listener, this object, is used, not
								// in this method.
								if(autoSkill != "Y") // 수동이면
								{
									// 스킬 각 스킬 키별로 발동이 가능한지 체크
									if(mSkillButtonObj == null)
									{
										bool tempSkillOnCheck = false;
										// Skill_4 and Skill_57 are allowed only while no healing
										// field exists, Skill_33 only while mTinaShield is set,
										// and Skill_55 only while mAbsolute is set. Any other key
										// is always allowed.
										if(mSkillKey == "Skill_4")
										{
											if(mHealingFieldObj == null)
												tempSkillOnCheck = true;
										}
										else if(mSkillKey == "Skill_33")
										{
											if(mTinaShield)
												tempSkillOnCheck = true;
										}
										else if(mSkillKey == "Skill_55")
										{
											if(mAbsolute)
												tempSkillOnCheck = true;
										}
										else if(mSkillKey == "Skill_57")
										{
											if(mHealingFieldObj == null)
												tempSkillOnCheck = true;
										}
										else
											tempSkillOnCheck = true;

										// The Skill_82 chance is read from the skill data on every
										// roll, and int.Parse throws if that value is not a whole
										// number. For example, a chance of 30 passes for 31 of the
										// 100 possible results (0 to 30). A pass arms a forced
										// skill for the next HeroAttack.
										if(tempSkillOnCheck && !mSkill82State && mSkill82DoubleSkill)
										{
											int mSkillPer82 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_82", "SkillPer"));
											int mSkillPerRandom = Random.Range(0, 100);
											if(mSkillPerRandom <= mSkillPer82)
												mSkill82State = true;
										}
										else if(tempSkillOnCheck && mSkill82State)
										{
											tempSkillOnCheck = true;
											mSkill82State = false;
										}

										// Both angel skill-off and an active silence object block
										// the button, even after a successful roll.
										if(tempSkillOnCheck && !mAngelSkillOff && mSilenceObj == null) // 조건에 충족한다면 스킬버튼 생성
										{
											GameObject skillBtnObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SkillButton");
											// The button is parented under the central UI anchor,
											// and its scale is reset to 1 after reparenting. It
											// then follows mDamagePosition as seen by the game
											// camera and drawn through the UI camera.
											skillBtnObj.transform.parent = mMainController.mAnchor_Center;
											skillBtnObj.transform.localScale = new Vector3(1, 1, 1);
											
											mSkillButtonObj = skillBtnObj;
											string mSkillIcon = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mSkillKey, "SkillIcon");
											skillBtnObj.GetComponent<UIButton>().normalSprite = mSkillIcon;
											skillBtnObj.GetComponent<csDefaultButtonListener>().mListener = this;
											skillBtnObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
											skillBtnObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
											skillBtnObj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
										}
									}
								}
								else // 자동이면
								{
									// 스킬 각 스킬 키별로 발동이 가능한지 체크
									if(!mAngelSkillOff && mSilenceObj == null)
									{
										if(mSkillKey == "Skill_4")
										{
											if(mHealingFieldObj == null)
												mIsSkill = true;
										}
										else if(mSkillKey == "Skill_33")
										{
											if(mTinaShield)
												mIsSkill = true;
										}
										else if(mSkillKey == "Skill_55")
										{
											if(mAbsolute)
												mIsSkill = true;
										}
										else if(mSkillKey == "Skill_57")
										{
											if(mHealingFieldObj == null)
												mIsSkill = true;
										}
										else
											mIsSkill = true;

										// Same Skill_82 arming and consuming logic as the manual
										// branch, keyed on mIsSkill instead of the button check.
										if(mIsSkill && !mSkill82State && mSkill82DoubleSkill)
										{
											int mSkillPer82 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_82", "SkillPer"));
											int mSkillPerRandom = Random.Range(0, 100);
											if(mSkillPerRandom <= mSkillPer82)
												mSkill82State = true;
										}
										else if(mIsSkill && mSkill82State)
										{
											mIsSkill = true;
											mSkill82State = false;
										}

										// 추가 예외처리 하기
										if(mSkillKey == "Skill_14" || mSkillKey == "Skill_15")
										{
											// Skill_14 and Skill_15 run the attack animation at
											// speed 4 for their chained hits. AttackEnd restores
											// speed 1 or 2 once the chain ends.
											mAnimation.mAnimator.speed = 4;
										}
									}
								}
							}
						}
						// This runs whether or not a skill was rolled, so every in-range call
						// plays exactly one attack animation.
						mIsAttack = true;
						mAnimation.PlayAttack();
					}
				}
				else
					Invoke("AttackEndFindTarget", mAttackSpeed);
			}
			else
				Invoke("AttackEndFindTarget", mAttackSpeed);
		}
		
		/// <summary>
		/// 공격 타이밍
		/// </summary>
		public override void AttackTiming()
		{
			// 만약 타겟 몬스터가 있다면
			if(mSelectEnemy != null)
			{
				// mIsSkill, set by the auto roll or by AttackEnd during a chain, decides between a
				// normal hit and a skill cast.
				if(!mIsSkill) // 일반 공격이면
				{
					HeroNormalAttack();
				}
				else
				{
					string skill7 = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
					if(skill7 != "Y" || mAbsoluteObj != null)
					{
						// 효과음
						if(mCurrentAgainAttack == 0)
						{
							// The start sound and effect play only on the first hit of a chain,
							// while mCurrentAgainAttack is still 0.
							csBGMManager.PlayEffect("Sound_1_01_skill_activate");
							
							GameObject skillFx = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart");
							skillFx.transform.position = transform.position;
						}
						
						bool isCri = false;
						
						// Crit chance is a float roll from 0 to 100 against mCri plus all-crit
						// bonuses and, for Skill_83, the Skill_83 chance from the skill data,
						// capped at 90.
						float mRandomCri = Random.Range(0f, 100f);
						int DragonAtt = mAttack;
						float DamageUp = 0.5f;
						float mTempMyCri = mCri;
						// 모든 크리 적용
						if(mAllCriAdd > 0)
							mTempMyCri += mAllCriAdd;
						if(mAllCriAddSkill > 0)
							mTempMyCri += (float)mAllCriAddSkill;
						
						// 한타마스터 스킬 인 경우
						if(mSkill83SkillCri)
						{
							int mSkillPer83 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_83", "SkillPer"));
							mTempMyCri += mSkillPer83;
						}
							
						// 크리 만렙
						if(mTempMyCri > 90)
							mTempMyCri = 90;
						// The crit bonus is computed from the raw mAttack, not from the boosted
						// value. For example, with mAttack 100 and no crit bonuses, plus = 50; if
						// AttackDamageSetting returns 120, the hit totals 170.
						int plusDragonAtt = 0;
						// 크리 발동
						if(mRandomCri < mTempMyCri)
						{
							if (mAllCriValueAdd > 0)
								DamageUp += mAllCriValueAdd;
							// cbt 패치 후 추가
							if (mSkill_50_CriAtkAdd > 0)
								DamageUp += mSkill_50_CriAtkAdd;
							
							isCri = true;
							plusDragonAtt = (int)(DragonAtt * DamageUp);
						}
						
						DragonAtt = AttackDamageSetting(mAttack);
						DragonAtt = DragonAtt + plusDragonAtt;
						
						// AddDamage's return value is passed to every skill call as resetTimeAdd.
						int resetTimeAdd = AddDamage();
						
						// mIsSkill is cleared before dispatch, so a key with no matching branch
						// below casts nothing and the next hit is a normal attack.
						mIsSkill = false;
						
						// 스킬 별로 스킬 발동
						if(mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3")
						{
							// Heal target: the hero with the lowest current/max HP ratio. The
							// search starts at index 0 and moves on only for a strictly lower
							// ratio, so ratios 0.8, 0.5, 0.5 pick index 1. Index 0 is read even
							// when the loop does not run, so the list must hold at least one hero.
							List<GameObject> heroList = mMainController.mDragonController.mHeroList;
							int mCurrentIndex = 0;
						
							// 체력이 제일 낮은 캐릭터 찾기
							for(int i = 1; i < heroList.Count; i++)
							{
								int heroMaxHp = heroList[i].GetComponent<csHeroBase>().mMaxHp;
								int heroCurrHp = heroList[i].GetComponent<csHeroBase>().mCurrHp;
								int heroCurrentMaxHp = heroList[mCurrentIndex].GetComponent<csHeroBase>().mMaxHp;
								int heroCurrentHp = heroList[mCurrentIndex].GetComponent<csHeroBase>().mCurrHp;
							
								float heroPer = (float)heroCurrHp/(float)heroMaxHp;
								float heroCurrentPer =(float)heroCurrentHp/(float)heroCurrentMaxHp;
								if(heroPer < heroCurrentPer)
								{
									mCurrentIndex = i;
								}
							}
							mMainController.mDragonSkillController.ActionSkillHeal(mSkillKey, heroList[mCurrentIndex], DragonAtt, mHealerHealAdd, null);
						}
						else if(mSkillKey == "Skill_4")// 정령술사 4 스킬 힐
						{
							// 체력이 제일 낮은 캐릭터 찾기
							var heroList = mMainController.mDragonController.mHeroList;
							// Same lowest-ratio search as above. This key passes this hero as the
							// last argument of ActionSkillHeal, where the group above passes null.
							int mCurrentIndex = 0;
							
							// 체력이 제일 낮은 캐릭터 찾기
							for(int j = 1; j < heroList.Count; j++)
							{
								int heroMaxHp = heroList[j].GetComponent<csHeroBase>().mMaxHp;
								int heroCurrHp = heroList[j].GetComponent<csHeroBase>().mCurrHp;
								int heroCurrentMaxHp = heroList[mCurrentIndex].GetComponent<csHeroBase>().mMaxHp;
								int heroCurrentHp = heroList[mCurrentIndex].GetComponent<csHeroBase>().mCurrHp;
							
								float heroPer = (float)heroCurrHp/(float)heroMaxHp;
								float heroCurrentPer =(float)heroCurrentHp/(float)heroCurrentMaxHp;
								if(heroPer < heroCurrentPer)
								{
									mCurrentIndex = j;
								}
							}
							mMainController.mDragonSkillController.ActionSkillHeal(mSkillKey, heroList[mCurrentIndex], DragonAtt, mHealerHealAdd, this);
						}
						else if(mSkillKey == "Skill_37")
						{
							mMainController.mDragonSkillController.ActionSkillHeal(mSkillKey, null, DragonAtt, mHealerHealAdd, null);
						}
						else if(mSkillKey == "Skill_14" || mSkillKey == "Skill_15")
						{
							
							mMainController.mDragonSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, DragonAtt, gameObject, isCri, mCurrentDir, resetTimeAdd);
							// Counting the hit here is what AttackEnd compares with
							// mMaxAgainAttack to decide whether to chain another hit.
							mCurrentAgainAttack++;
						}
						else if(mSkillKey == "Skill_16" || mSkillKey == "Skill_17")
						{
							mMainController.mDragonSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, DragonAtt, gameObject, isCri, mCurrentDir, resetTimeAdd);
						}
						else if(mSkillKey == "Skill_18" || mSkillKey == "Skill_19")
						{
							// Skill_18 and Skill_19 always pass true for the direction argument
							// instead of the current facing.
							mMainController.mDragonSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, DragonAtt, gameObject, isCri, true, resetTimeAdd);
						}
						else if(mSkillKey == "Skill_20")
						{
							mMainController.mDragonSkillController.ActionSkillMagic(mSkillKey, DragonAtt, gameObject, mSelectEnemy, isCri, mCurrentDir, resetTimeAdd);
						}
						else if(mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23")
						{
							if(mSkillKey == "Skill_23")
							{
								// Only Skill_23 passes the extra mDarkThunderAdd value.
								mMainController.mDragonSkillController.ActionSkillMagic(mSkillKey, DragonAtt, gameObject, null, isCri, true, resetTimeAdd, mDarkThunderAdd);
							}
							else
							{
								mMainController.mDragonSkillController.ActionSkillMagic(mSkillKey, DragonAtt, gameObject, null, isCri, true, resetTimeAdd);
							}
						}
						else if(mSkillKey == "Skill_24")
						{
							mMainController.mDragonSkillController.ActionSkillMagic(mSkillKey, DragonAtt, gameObject, mSelectEnemy, isCri, true, resetTimeAdd, mMeteorAdd);
						}
						else if(mSkillKey == "Skill_32")
						{
							// This call passes mHellBoomAdd; the untargeted branch below calls the
							// same skill without it.
							mMainController.mDragonSkillController.ActionSkillHellBoom(mSkillKey, DragonAtt, isCri, gameObject, resetTimeAdd, mHellBoomAdd);
						}
						else if(mSkillKey == "Skill_33")
						{
							// The shield skill receives the whole hero list rather than one chosen
							// hero.
							mMainController.mDragonSkillController.ActionShield(mSkillKey, mMainController.mDragonController.mHeroList ,null);
						}
						else if(mSkillKey == "Skill_52")
						{
							mMainController.mDragonSkillController.ActionSkillMagic(mSkillKey, DragonAtt, gameObject, mSelectEnemy, isCri, true, resetTimeAdd);
						}
						else if(mSkillKey == "Skill_57")
						{
							// 체력이 제일 낮은 캐릭터 찾기
							var heroList = mMainController.mDragonController.mHeroList;
							// Same lowest-ratio search, with this hero passed to ActionSkillHeal.
							int mCurrentIndex = 0;
							
							// 체력이 제일 낮은 캐릭터 찾기
							for(int j = 1; j < heroList.Count; j++)
							{
								int heroMaxHp = heroList[j].GetComponent<csHeroBase>().mMaxHp;
								int heroCurrHp = heroList[j].GetComponent<csHeroBase>().mCurrHp;
								int heroCurrentMaxHp = heroList[mCurrentIndex].GetComponent<csHeroBase>().mMaxHp;
								int heroCurrentHp = heroList[mCurrentIndex].GetComponent<csHeroBase>().mCurrHp;
							
								float heroPer = (float)heroCurrHp/(float)heroMaxHp;
								float heroCurrentPer =(float)heroCurrentHp/(float)heroCurrentMaxHp;
								if(heroPer < heroCurrentPer)
								{
									mCurrentIndex = j;
								}
							}
							mMainController.mDragonSkillController.ActionSkillHeal(mSkillKey, heroList[mCurrentIndex], DragonAtt, mHealerHealAdd, this);
						}
						else if(mSkillKey == "Skill_49")
						{
							mMainController.mDragonSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, DragonAtt, gameObject, isCri, mCurrentDir, resetTimeAdd);
						}
						else if(mSkillKey == "Skill_66")
						{
							// Skill_66 is the only arrow skill here that also passes mHellBoomAdd.
							mMainController.mDragonSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, DragonAtt, gameObject, isCri, mCurrentDir, resetTimeAdd, mHellBoomAdd);
						}
					}
					else
					{
						// A blocked skill still lands as a normal attack, so the round is not
						// wasted.
						HeroNormalAttack();
					}
				}
			}
			else
			{
				// With no selected enemy, skills are still cast. This branch does not play the
				// start sound, adds no Skill_83 crit bonus, and has no cases for Skill_16 to
				// Skill_20 or Skill_24, so those keys cast nothing here once mIsSkill is cleared.
				string skill7 = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
				if(skill7 != "Y" || mAbsoluteObj != null)
				{
					if(mIsSkill)
					{
						// 연속 공격이 아닐때만
						if(mCurrentAgainAttack == 0)
						{
							GameObject skillFx = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart");
							skillFx.transform.position = transform.position;
						}
						
						// Same crit roll and damage formula as the targeted branch, capped at 90.
						bool isCri = false;
						float mRandomCri = Random.Range(0f, 100f);
						int DragonAtt = mAttack;
						float DamageUp = 0.5f;
						float mTempMyCri = mCri;
						if(mAllCriAdd > 0)
							mTempMyCri += mAllCriAdd;
						if(mAllCriAddSkill > 0)
							mTempMyCri += (float)mAllCriAddSkill;
						if(mTempMyCri > 90)
							mTempMyCri = 90;
						int plusDragonAtt = 0;
						if(mRandomCri < mTempMyCri)
						{
							if (mAllCriValueAdd > 0)
								DamageUp += mAllCriValueAdd;

							// cbt 패치 후 추가
							if (mSkill_50_CriAtkAdd > 0)
								DamageUp += mSkill_50_CriAtkAdd;
							isCri = true;
							plusDragonAtt = (int)(DragonAtt * DamageUp);
						}
						
						DragonAtt = AttackDamageSetting(mAttack);
						DragonAtt = DragonAtt + plusDragonAtt;
						
						int resetTimeAdd = AddDamage();
						
						mIsSkill = false;

						// 스킬 별로 스킬 발동
						if(mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3")
						{
							List<GameObject> heroList = mMainController.mDragonController.mHeroList;
							int mCurrentIndex = 0;
							
							// 체력이 제일 낮은 캐릭터 찾기
							for(int i = 1; i < heroList.Count; i++)
							{
								int heroMaxHp = heroList[i].GetComponent<csHeroBase>().mMaxHp;
								int heroCurrHp = heroList[i].GetComponent<csHeroBase>().mCurrHp;
								int heroCurrentMaxHp = heroList[mCurrentIndex].GetComponent<csHeroBase>().mMaxHp;
								int heroCurrentHp = heroList[mCurrentIndex].GetComponent<csHeroBase>().mCurrHp;
								
								float heroPer = (float)heroCurrHp/(float)heroMaxHp;
								float heroCurrentPer =(float)heroCurrentHp/(float)heroCurrentMaxHp;
								if(heroPer < heroCurrentPer)
								{
									mCurrentIndex = i;
								}
							}
							// The lowest-ratio heal search here matches the targeted branch and
							// needs a non-empty hero list for the same reason.
							mMainController.mDragonSkillController.ActionSkillHeal(mSkillKey, heroList[mCurrentIndex], DragonAtt, mHealerHealAdd, null);
						}
						else if(mSkillKey == "Skill_4")// 정령술사 4 스킬 힐
						{
							// 체력이 제일 낮은 캐릭터 찾기
							var heroList = mMainController.mDragonController.mHeroList;
							int mCurrentIndex = 0;
							
							// 체력이 제일 낮은 캐릭터 찾기
							for(int j = 1; j < heroList.Count; j++)
							{
								int heroMaxHp = heroList[j].GetComponent<csHeroBase>().mMaxHp;
								int heroCurrHp = heroList[j].GetComponent<csHeroBase>().mCurrHp;
								int heroCurrentMaxHp = heroList[mCurrentIndex].GetComponent<csHeroBase>().mMaxHp;
								int heroCurrentHp = heroList[mCurrentIndex].GetComponent<csHeroBase>().mCurrHp;
								
								float heroPer = (float)heroCurrHp/(float)heroMaxHp;
								float heroCurrentPer =(float)heroCurrentHp/(float)heroCurrentMaxHp;
								if(heroPer < heroCurrentPer)
								{
									mCurrentIndex = j;
								}
							}
							mMainController.mDragonSkillController.ActionSkillHeal(mSkillKey, heroList[mCurrentIndex], DragonAtt, mHealerHealAdd, this);
						}
						else if(mSkillKey == "Skill_37") // 프레딕레스 타론 스킬
						{
							mMainController.mDragonSkillController.ActionSkillHeal(mSkillKey, null, DragonAtt, mHealerHealAdd, null);
						}
						else if(mSkillKey == "Skill_14" || mSkillKey == "Skill_15")
						{
							mMainController.mDragonSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, DragonAtt, gameObject, isCri, mCurrentDir, resetTimeAdd);
							// The chain counter still advances without a target, so AttackEnd's
							// chaining works the same way in this branch.
							mCurrentAgainAttack++;
						}
						else if(mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23")
						{
							if(mSkillKey == "Skill_23")
							{
								mMainController.mDragonSkillController.ActionSkillMagic(mSkillKey, DragonAtt, gameObject, null, isCri, true, resetTimeAdd, mDarkThunderAdd);
							}
							else
							{
								mMainController.mDragonSkillController.ActionSkillMagic(mSkillKey, DragonAtt, gameObject, null, isCri, true, resetTimeAdd);
							}
						}
						else if(mSkillKey == "Skill_32")
						{
							// This call omits mHellBoomAdd, unlike the targeted branch.
							mMainController.mDragonSkillController.ActionSkillHellBoom(mSkillKey, DragonAtt, isCri, gameObject, resetTimeAdd);
						}
						else if(mSkillKey == "Skill_33")
						{
							mMainController.mDragonSkillController.ActionShield(mSkillKey, mMainController.mDragonController.mHeroList ,null);
						}
						else if(mSkillKey == "Skill_52")
						{
							mMainController.mDragonSkillController.ActionSkillMagic(mSkillKey, DragonAtt, gameObject, mSelectEnemy, isCri, true, resetTimeAdd);
						}
						else if(mSkillKey == "Skill_57")
						{
							// 체력이 제일 낮은 캐릭터 찾기
							var heroList = mMainController.mDragonController.mHeroList;
							int mCurrentIndex = 0;
							
							// 체력이 제일 낮은 캐릭터 찾기
							for(int j = 1; j < heroList.Count; j++)
							{
								int heroMaxHp = heroList[j].GetComponent<csHeroBase>().mMaxHp;
								int heroCurrHp = heroList[j].GetComponent<csHeroBase>().mCurrHp;
								int heroCurrentMaxHp = heroList[mCurrentIndex].GetComponent<csHeroBase>().mMaxHp;
								int heroCurrentHp = heroList[mCurrentIndex].GetComponent<csHeroBase>().mCurrHp;
								
								float heroPer = (float)heroCurrHp/(float)heroMaxHp;
								float heroCurrentPer =(float)heroCurrentHp/(float)heroCurrentMaxHp;
								if(heroPer < heroCurrentPer)
								{
									mCurrentIndex = j;
								}
							}
							mMainController.mDragonSkillController.ActionSkillHeal(mSkillKey, heroList[mCurrentIndex], DragonAtt, mHealerHealAdd, this);
						}
						else if(mSkillKey == "Skill_49")
						{
							mMainController.mDragonSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, DragonAtt, gameObject, isCri, mCurrentDir, resetTimeAdd);
						}
						else if(mSkillKey == "Skill_66")
						{
							mMainController.mDragonSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, DragonAtt, gameObject, isCri, mCurrentDir, resetTimeAdd, mHellBoomAdd);
						}
					}
				}
				else
				{
					// Without a target, Hero_69 makes no normal attack. Its normal attack reads
					// mSelectEnemy directly and needs a live target.
					if(mHeroKey != "Hero_69")
						HeroNormalAttack();
				}
			}
		}
		
		/// <summary>
		/// Hero_69 and Hero_84 deal damage immediately with their own crit roll. Every other hero
		/// fires a projectile whose controller is filled from this hero's stats.
		/// </summary>
		private void HeroNormalAttack()
		{
			// 일반 공격이면 스킬 발동
			
			// 워터 나이트는 따로 예외처리
			if(mHeroKey == "Hero_69")
			{
				// Same crit formula as AttackTiming: raw-attack crit bonus plus
				// AttackDamageSetting, with the chance capped at 90.
				bool isCri = false;
				float mRandomCri = Random.Range(0f, 100f);
				int DragonAtt = mAttack;
				float DamageUp = 0.5f;
				float mTempMyCri = mCri;
				if(mAllCriAdd > 0)
					mTempMyCri += mAllCriAdd;
				if(mAllCriAddSkill > 0)
					mTempMyCri += (float)mAllCriAddSkill;
				if(mTempMyCri > 90)
					mTempMyCri = 90;
				int plusDragonAtt = 0;
				if(mRandomCri < mTempMyCri)
				{
					if (mAllCriValueAdd > 0)
						DamageUp += mAllCriValueAdd;
					if (mSkill_50_CriAtkAdd > 0)
						DamageUp += mSkill_50_CriAtkAdd;
					isCri = true;
					plusDragonAtt = (int)(DragonAtt * DamageUp);
				}

				DragonAtt = AttackDamageSetting(mAttack);
				DragonAtt = DragonAtt + plusDragonAtt;

				int resetTimeAdd = AddDamage();

				csBGMManager.PlayEffect("Sound_2_03_attack_magic");

				// mEnemySelect is taken from mSelectEnemy without a null check, so this branch
				// expects a selected enemy.
				csEnemyBase mEnemySelect = mSelectEnemy.GetComponent<csEnemyBase>();
				if(isCri)
				{
					GameObject effect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectCri");
					effect.transform.position = transform.position;
				}

				if(mMagicSplashDamage)
				{
					// The splash list holds only the dragon object, and it takes damage only if it
					// is within 0.3 of the selected enemy.
					List<GameObject> mSplashEnemyList = new List<GameObject>();
					mSplashEnemyList.Add(mMainController.mDragonController.mDragonObj);
					for(int j = 0; j < mSplashEnemyList.Count; j ++)
					{
						if(mSplashEnemyList[j] != null && mSelectEnemy != null)
						{
							float mSplashDis = Vector2.Distance(mSelectEnemy.transform.position, mSplashEnemyList[j].transform.position);
							if(mSplashDis <= 0.3f)
							{
								csEnemyBase mSplashEnemySelect = mSplashEnemyList[j].GetComponent<csEnemyBase>();
								int mTempAtt = DragonAtt;
								
								if(mSplashEnemySelect.mIsBoss)
								{
									// The boss bonus replaces the damage with a multiple of it
									// rather than adding to it. For example, 200 with a multiplier
									// of 1.5 becomes 300.
									if(mBossDamageAdd > 0)
										mTempAtt = (int)(DragonAtt * mBossDamageAdd);
								}
								
								mSplashEnemySelect.SubHp(mTempAtt, isCri, gameObject, false, false, 0, false, resetTimeAdd, mEnemyResistDown, false, false, false, false);
							}
						}
					}
				}
				else
				{
					int mTempAtt = DragonAtt;
					if(mEnemySelect.mIsBoss)
					{
						if(mBossDamageAdd > 0)
							mTempAtt = (int)(DragonAtt * mBossDamageAdd);
					}
					mEnemySelect.SubHp(mTempAtt, isCri, gameObject, false, false, 0, false, resetTimeAdd, mEnemyResistDown, false, false, false, false);
				}

				if(mSelectEnemy != null)
				{
					GameObject effect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectBase");
					effect.transform.position = mSelectEnemy.transform.position;
				}
			}
			else if(mHeroKey == "Hero_84")
			{
				bool isCri = false;
				float mRandomCri = Random.Range(0f, 100f);
				int DragonAtt = mAttack;
				float DamageUp = 0.5f;
				float mTempMyCri = mCri;
				if(mAllCriAdd > 0)
					mTempMyCri += mAllCriAdd;
				if(mAllCriAddSkill > 0)
					mTempMyCri += (float)mAllCriAddSkill;
				if(mTempMyCri > 90)
					mTempMyCri = 90;
				int plusDragonAtt = 0;
				if(mRandomCri < mTempMyCri)
				{
					if (mAllCriValueAdd > 0)
						DamageUp += mAllCriValueAdd;
					if (mSkill_50_CriAtkAdd > 0)
						DamageUp += mSkill_50_CriAtkAdd;
					isCri = true;
					plusDragonAtt = (int)(DragonAtt * DamageUp);
				}
				
				DragonAtt = AttackDamageSetting(mAttack);
				DragonAtt = DragonAtt + plusDragonAtt;
				
				int resetTimeAdd = AddDamage();
				
				csBGMManager.PlayEffect("Sound_2_03_attack_magic");
				
				if(mSelectEnemy != null)
				{
					// Hero_84's damage is passed to the root effect's Setting call instead of
					// being applied here.
					GameObject drainEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Hellen_Root");
					drainEffect.transform.position = mSelectEnemy.transform.position;
					drainEffect.GetComponent<csRootController>().Setting(DragonAtt, resetTimeAdd, isCri, gameObject, mSelectEnemy);
				}
			}
			else
			{
				// mArrowObj stays null unless mAttackType is "Long", "Magic" or "Bullet", so any
				// other type fails at the first GetComponent call further down.
				GameObject mArrowObj = null;
				
				bool mPass = false;
				bool mHeroSilence = false;
				
				// 장궁병
				if(mAttackType == "Long")
				{
					if(mHeroKey == "Hero_67") // 성스러운 검사
					{
						mArrowObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/Saint_ArrowDragonBase");
					}
					else
					{
						mArrowObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/ArrowDragonBase");
					}
					
					// mArrowPassAdd is a percentage chance for the arrow to pass through. For
					// example, 25 passes when the 0 to 100 roll is 25 or less.
					if(mArrowPassAdd > 0)
					{
						float mRandomPass = Random.Range(0f, 100f);
						if(mRandomPass <= mArrowPassAdd)
						{
							mPass = true;
						}
					}
				}
				// 마법사
				else if(mAttackType == "Magic")
				{
					if(mHeroKey == "Hero_71") // 워터 마법사
					{
						mArrowObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/WaterMagicDragonEffect");
					}
					else
					{
						mArrowObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultMagicDragonEffect");
					}
				}
				// 총
				else if(mAttackType == "Bullet")
				{
					mArrowObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/BulletDragonBase");
					// Bullets override the projectile's default speed with 1.5.
					mArrowObj.GetComponent<csDragonArrowController>().mSpeed = 1.5f;
					
					// 예외 처리
					if(mSilenceState)
					{
						// After silence is applied, mSilenceState stays off until
						// RefreshSilenceState runs mSilenceRefreshTiem seconds later, so at most
						// one silenced shot occurs per interval.
						float mRandom = Random.Range(0f, 100f);
						if(mSilence <= mRandom)
						{
							mHeroSilence = true;
							mSilenceState = false;
							
							Invoke("RefreshSilenceState", mSilenceRefreshTiem);
						}
					}
				}
				
				// 예외 처리
				mArrowObj.GetComponent<csDragonArrowController>().mHeroController = this;
				// The projectile gets the raw mAttack and mCri, not the values from
				// AttackDamageSetting.
				mArrowObj.GetComponent<csDragonArrowController>().mAttack = mAttack;
				mArrowObj.GetComponent<csDragonArrowController>().mHeroObj = gameObject;
				mArrowObj.GetComponent<csDragonArrowController>().mCri = mCri;
				mArrowObj.GetComponent<csDragonArrowController>().mCamAnim = mMainCam.gameObject.GetComponent<Animator>();
				mArrowObj.GetComponent<csDragonArrowController>().mType = mAttackType;
				mArrowObj.GetComponent<csDragonArrowController>().mSilence = mHeroSilence;
				
				// The projectile starts 0.15 ahead of the hero on y = 0 and flies toward x = 1.6
				// or -1.6, depending on facing.
				if(mCurrentDir) // 오른쪽 방향이면
				{
					mArrowObj.transform.rotation = Quaternion.Euler(0, 0, 0);
					mArrowObj.transform.position = new Vector3(transform.position.x + 0.15f, 0, 0);
					mArrowObj.GetComponent<csDragonArrowController>().mTargetPos = new Vector3(1.6f, 0, 0);
				}
				else // 왼쪽 방향 이면
				{
					mArrowObj.transform.rotation = Quaternion.Euler(0, 180, 0);
					mArrowObj.transform.position = new Vector3(transform.position.x  - 0.15f, 0, 0);
					mArrowObj.GetComponent<csDragonArrowController>().mTargetPos = new Vector3(-1.6f, 0, 0);
				}
				// mIsPlay is set after all other fields, so the projectile starts moving only once
				// fully configured.
				mArrowObj.GetComponent<csDragonArrowController>().mIsPlay = true;
				mArrowObj.GetComponent<csDragonArrowController>().mIsPass = mPass;
			}
		}
		
		/// <summary>
		/// 캐릭터 공격력 계산
		/// </summary>
		int AttackDamageSetting(int _att)
		{
			// The flat Skill_84 bonus is applied first and also raises _att, so every later
			// percentage uses the raised base. Each percentage bonus is _att times its rate,
			// rounded up, and added to the running total. For example, 100 + 20 = 120, then a rate
			// of 0.1 adds 12 for 132.
			int PlusAtt = _att;
			// 리마의 스킬
			if(mSkill84AttackUpValue > 0)
			{
				PlusAtt = _att + mSkill84AttackUpValue;
				_att = PlusAtt;
			}
			
			// 신수의 눈물 골드 증폭 공격력
			if(mSkill_51_AtkAdd > 0 && mMoneyState)
			{
				float mAttAdd = mSkill_51_AtkAdd;
				// When angel skill-off is active, its value is added to this rate and to the
				// all-attack rate below.
				if(mAngelSkillOff)
				{
					mAttAdd += mAngelSkillOffValue;
				}
				
				float mPlusAtt = _att * mAttAdd;
				mPlusAtt = Mathf.Ceil(mPlusAtt);
				PlusAtt += (int)mPlusAtt;
			}
			// 모든 캐릭 + 공격력 (유니콘 파트너 등)
			if(mAllAttAdd > 0 || mAngelSkillOffValue > 0)
			{
				float mAttAdd = mAllAttAdd;
				if(mAngelSkillOff)
				{
					mAttAdd += mAngelSkillOffValue;
				}
				
				float mPlusAtt = _att * mAttAdd;
				mPlusAtt = Mathf.Ceil(mPlusAtt);
				PlusAtt += (int)mPlusAtt;
			}
			// 친밀도 공격력 증가
			if(mFriendAttAdd > 0)
			{
				float mPlusAtt = _att * mFriendAttAdd;
				mPlusAtt = Mathf.Ceil(mPlusAtt);
				PlusAtt += (int)mPlusAtt;
			}
			
			// 여신의 축복 지속시간 종료전까지 증가 값
			if(mDamageUpSkill > 0)
			{
				float mPlusAtt = _att * mDamageUpSkill;
				mPlusAtt = Mathf.Ceil(mPlusAtt);
				PlusAtt += (int)mPlusAtt;
			}
			
			// "하늘을 흩날리는 잉어" 드래곤이 만골 상태면 데미지 증가 효과
			if(mMoneyState && mAllGoldMaxAttAdd > 0)
			{
				float mPlusAtt = _att * mAllGoldMaxAttAdd;
				mPlusAtt = Mathf.Ceil(mPlusAtt);
				PlusAtt += (int)mPlusAtt;
			}
			
			// 데미지 증가 코드 ("순백송이")
			if(mDamageUp > 0)
			{
				float mPlusAtt = _att * mDamageUp;
				mPlusAtt = Mathf.Ceil(mPlusAtt);
				PlusAtt += (int)mPlusAtt;
			}
			
			// 데미지 증가 코드 ("눈물속으로 나를 데려줘")
			if(mMaxHp == mCurrHp && mHpMaxAtkAdd > 0)
			{
				float mPlusAtt = _att * mHpMaxAtkAdd;
				mPlusAtt = Mathf.Ceil(mPlusAtt);
				PlusAtt += (int)mPlusAtt;
			}
			
			// 보스 데미지 증가 코드
			if(mSelectEnemy != null)
			{
				csEnemyBase mTargetEnemy = mSelectEnemy.GetComponent<csEnemyBase>();
				// The boss bonus applies to both bosses and middle bosses, but only when a target
				// is selected.
				if(mTargetEnemy.mIsBoss || mTargetEnemy.mIsMiddleBoss)
				{
					if(mAllBossAttAdd > 0)
					{
						float mPlusAtt = _att * mAllBossAttAdd;
						mPlusAtt = Mathf.Ceil(mPlusAtt);
						PlusAtt += (int)mPlusAtt;
					}
				}
			}

			if(mSkill72AttAdd > 0)
			{
				float mPlusAtt = _att * mSkill72AttAdd;
				mPlusAtt = Mathf.Ceil(mPlusAtt);
				PlusAtt += (int)mPlusAtt;
			}
			
			// 드래곤 공격력 증가
			if(mDragonAttAdd > 0)
			{
				float mPlusAtt = _att * mDragonAttAdd;
				mPlusAtt = Mathf.Ceil(mPlusAtt);
				PlusAtt += (int)mPlusAtt;
			}
			
			// 애완동물 장착 공격력
			string equipPet = csPlayerSecure.GetInstance().GetString("Pet_2_EquipState");
			if(equipPet == "Y")
			{
				// The pet bonus applies to the accumulated total and is truncated. For example,
				// 132 + (int)(19.8) = 151.
				PlusAtt += (int)(PlusAtt * 0.15);
			}
			
			return PlusAtt;
		}
		
		/// <summary>
		/// 공격 끝 타이밍
		/// </summary>
		public override void AttackEnd()
		{
			// This branch handles the normal case. The follow-up is scheduled only if none is
			// already pending, so each attack queues at most one SettingAttack or
			// AttackEndFindTarget.
			if(!mIsAgainAttack && mIsAttackState)
			{
				// 적 몬스터에게 다시 공격 접근
				if(mSelectEnemy != null)
				{
					if(!mSelectEnemy.GetComponent<csEnemyBase>().mDieState)
					{
						if(!IsInvoking("SettingAttack"))
							Invoke("SettingAttack", mAttackSpeed);
					}
					else
					{
						if(!IsInvoking("AttackEndFindTarget"))
							Invoke("AttackEndFindTarget", mAttackSpeed);
					}
				}
				else
				{
					if(!IsInvoking("AttackEndFindTarget"))
						Invoke("AttackEndFindTarget", mAttackSpeed);
				}
			}
			else if(mSkillKey == "Skill_14" || mSkillKey == "Skill_15") // 연속 공격일 경우 밑에 코드 실행
			{
				// While chaining, each AttackEnd replays the attack with mIsSkill set, so
				// AttackTiming casts Skill_14 or Skill_15 again. With mMaxAgainAttack 3, the chain
				// stops after the third counted hit.
				if(mCurrentAgainAttack < mMaxAgainAttack)
				{
					csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");
					mIsSkill = true;
					mAnimation.PlayAttack();
				}
				else
				{
					mIsAgainAttack = false;
					// The animator speed raised to 4 for the chain goes back to 1, or to 2 while
					// mSpeedUpState is set.
					if(!mSpeedUpState)
						mAnimation.mAnimator.speed = 1;
					else
						mAnimation.mAnimator.speed = 2;
					
					// Resetting the counter lets the next chain start with the sound and effect
					// again.
					mCurrentAgainAttack = 0;
					// 적 몬스터에게 다시 공격 접근
					if(mSelectEnemy != null && mIsAttackState)
					{
						if(!mSelectEnemy.GetComponent<csEnemyBase>().mDieState)
						{
							if(!IsInvoking("SettingAttack"))
								Invoke("SettingAttack", mAttackSpeed);
						}
						else
						{
							if(!IsInvoking("AttackEndFindTarget"))
								Invoke("AttackEndFindTarget", mAttackSpeed);
						}
					}
					else
					{
						if(mIsAttackState)
						{
							if(!IsInvoking("AttackEndFindTarget"))
								Invoke("AttackEndFindTarget", mAttackSpeed);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// 공격 끝 타겟 찾기
		/// </summary>
		private void AttackEndFindTarget()
		{
			// mIsAttack must be cleared first; otherwise the trigger handler and SettingAttack
			// would treat the hero as still attacking.
			mIsAttack = false;
			FindTarget();
		}
		
		/// <summary>
		/// 타겟 셋팅 공격
		/// </summary>
		public override void SettingAttack()
		{
			// 계속 선택한 몬스터를 공격하게함
			if(mIsAttack)
			{
				// 선택한 몬스터가 있다면
				if(mSelectEnemy != null)
				{
					// 살아 있는지 체크
					if(!mSelectEnemy.GetComponent<csEnemyBase>().mDieState)
					{
						// The facing is chosen again on every repeat, so a target that moved past
						// the hero is attacked from the correct side.
						if(transform.position.x < mSelectEnemy.transform.position.x) // 오른족 방향이라면
							HeroAttack(true);
						else // 왼쪽 방향 이라면
							HeroAttack(false);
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
				FindTarget();
		}
		
		/// <summary>
		/// 이동 함수
		/// </summary>
		public override void MoveToTartget()
		{
			// Any pending SettingAttack is cancelled so that a queued attack cannot fire while the
			// hero walks.
			if(mMoveState && !mWhirlwindState)
			{
				mAnimation.PlayMove();
				mIsAttack = false;
				if(IsInvoking("SettingAttack"))
					CancelInvoke("SettingAttack");
				
				// The target's y is pinned to the hero's row, so the walk is purely horizontal.
				mMoveTargetPos.y = transform.position.y;
				if(mMoveTargetPos.x > transform.position.x) // 이동할 위치의 x값이 현재 x값 보다 크면 오른쪽 방향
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
				
				// 타겟을 향해 이동
				float mCurrMoveSpeed = mMoveSpeed;
				
				if(mSpeedUpState)
				{
					mCurrMoveSpeed *= 2;
				}
				if(mSkillSpeedUp)
					mCurrMoveSpeed *= 2;
				// With full gold, and unless mGoldMaxMoveSpeed is set, the speed is replaced by a
				// fixed value, which overrides the doublings above. For example, a base of 0.5
				// doubled twice to 2.0 becomes 0.1 while speed-up is on, or 0.3 otherwise.
				if(mMoney >= mMaxMoney && !mGoldMaxMoveSpeed)
				{
					if(mSpeedUpState)
						mCurrMoveSpeed = 0.1f;
					else
						mCurrMoveSpeed = 0.3f;
				}
				
				// MoveTowards never overshoots, and z is forced to 0 after each step.
				Vector2 TargetPos = Vector2.MoveTowards(new Vector3(transform.position.x, transform.position.y), mMoveTargetPos, Time.deltaTime * mCurrMoveSpeed);
				// The hero is kept in exactly one of the dragon controller's side lists: right
				// when x is above 0.1, left otherwise. It is moved between them on every frame it
				// walks.
				transform.position = new Vector3(TargetPos.x, TargetPos.y, 0);
				// 좌 우 표시
				if(TargetPos.x > 0.1f)
				{
					// 캐릭터 좌우 리스트 재정리
					if(mMainController.mDragonController.mLeftCharacter.Contains(this))
					{
						mMainController.mDragonController.mLeftCharacter.Remove(this);
					}
					
					if(!mMainController.mDragonController.mRightCharacter.Contains(this))
					{
						mMainController.mDragonController.mRightCharacter.Add(this);
					}
				}
				else
				{
					if(mMainController.mDragonController.mRightCharacter.Contains(this))
					{
						mMainController.mDragonController.mRightCharacter.Remove(this);
					}
					
					// 캐릭터 좌우 리스트 재정리
					if(!mMainController.mDragonController.mLeftCharacter.Contains(this))
					{
						mMainController.mDragonController.mLeftCharacter.Add(this);
					}
				}

				// 이동할 위치와 현재 위치가 동일하다면
				float dis = Vector2.Distance(transform.position, mMoveTargetPos);
				// Arrival is within 0.01. The hero then attacks if a target is set, or searches
				// again if not.
				if(dis < 0.01f)
				{
					mIsSelectEnemyMove = false;
					mMoveState = false;
					mAnimation.PlayIdel();
					
					// 공격이 가능한 몬스터가 존재하는지 체크
					if(mIsAttackState && mSelectEnemy != null)
					{
						mIsAttack = true;
						mRandomMoveState = false;
						mMoveState = false;
						HeroAttack(mDirection);
					}
					else if (mIsAttackState && mSelectEnemy == null)
					{
						mIsSelectEnemyMove = false;
						mIsAttack = false;
						mMoveState = false;
						mRandomMoveState = false;
						FindTarget();
					}
				}
				
				// 이동 중에 사거리에 들어오는지 체크
				if(mIsAttackState)
				{
					if(mSelectEnemy != null)
					{
						// 선택한 몬스터와의 거리를 구함
						Vector3 mMovePosition = mSelectEnemy.transform.position;
						// The range point uses x = 0.6 with the enemy's own y. The attack can
						// therefore start before the hero reaches its move target.
						mMovePosition.x = 0.6f;
						float mMoveRange = Vector2.Distance(transform.position, mMovePosition);
						if(mMoveRange <= mRange)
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
						// If the chased target vanished mid-walk, the hero stops and searches
						// again. This check applies only to a chase that FindTarget started,
						// marked by mIsSelectEnemyMove.
						if(mIsSelectEnemyMove)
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
		/// 타겟 타겟 선택 함수
		/// </summary>
		public override void FindTarget()
		{
			// Searching is skipped while whirlwinding, moving, dead or not yet playing. Callers
			// clear mMoveState first when they need a fresh search.
			if(!mWhirlwindState && mIsPlay && !mDie && !mMoveState)
			{
				if(IsInvoking("SettingAttack"))
					CancelInvoke("SettingAttack");
				
				// The dragon object is the only candidate. A dead dragon, or one flagged mIsOre,
				// is never selected.
				GameObject mTempSelect = mMainController.mDragonController.mDragonObj;
				
				if(mTempSelect != null)
				{
					Vector3 mTempPos = new Vector3(0.6f, mTempSelect.transform.position.y, mTempSelect.transform.position.z);
					csEnemyBase mTempBase = mTempSelect.GetComponent<csEnemyBase>();
					if(!mTempBase.mDieState && !mTempBase.mIsOre)
					{
						float dis = Vector2.Distance(transform.position, mTempPos);
						// Within 4 units of (0.6, dragon y) the dragon is selected. Inside mRange
						// the hero attacks at once; otherwise it walks toward the dragon's actual
						// position.
						if(dis <= 4) // 일정 사거리 안에 있으면
						{
							mSelectEnemy = mTempSelect;
							mMoveState = false;
							mRandomMoveState = false;
							
							if(dis <= mRange) // 사거리 안이면 현재 공격함
							{
								if(mSelectEnemy.transform.position.x > transform.position.x)
								{
									HeroAttack(true);
								}
								else
								{
									HeroAttack(false);
								}
							}
							else // 아니면 다가감
							{
								mIsSelectEnemyMove = true;
								mMoveTargetPos = mSelectEnemy.transform.position;
								mMoveState = true;
								mIsAttack = false;		
							}
						}
						else // 없으면
						{
							// Out of reach, the hero switches to random movement with a cleared
							// destination, and only if it was not already doing so.
							if(!mRandomMoveState)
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
		
		/// <summary>
		/// 궁전사 예외 처리
		/// </summary>
		public void RefreshSilenceState()
		{
			// Re-enables the silence roll for bullet shots after the refresh delay set in
			// HeroNormalAttack.
			mSilenceState = true;
		}
		
		/// <summary>
		/// 공격 활성화
		/// </summary>
		public override void AttackPlay()
		{
			// Turning attacks on starts a search immediately instead of waiting for the next
			// contact or move.
			mIsAttackState = true;
			FindTarget();
		}
	}
