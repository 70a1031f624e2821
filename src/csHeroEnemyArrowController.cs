/*
 * Runs one enemy-side combatant that waits one second, then loops through finding a target,
 * attacking it and retargeting, while regenerating HP on a timer and keeping an HP slider and
 * percent label current. Control flows Start → StartUpdate → FindTarget → HeroAttack; AttackTiming
 * then fires a skill or a normal attack, and AttackEnd schedules SettingAttack or
 * AttackEndFindTarget to start the next cycle. Trigger contacts and Update move the unit using the
 * shared flags mMoveState, mRandomMoveState and mIsAttack, together with mSelectEnemy. SubHp
 * applies layered mitigation, reflection, stun, silence and death. Stun, silence and hit-flash
 * timing rely on Unity Invoke timers.
 */
using UnityEngine;
using System.Collections.Generic;

public class csHeroEnemyArrowController : csHeroBase
{
	/// <summary>
	/// True while a stun is active. StunSetting sets it and RefreshStun clears it 3 seconds later;
	/// while it is true, SubHp does not start a new stun.
	/// </summary>
	public bool mIsStun;
	/// <summary>
	/// Set together with mIsStun and cleared by DealyStun 3 seconds after the stun ends. This gives
	/// roughly 3 seconds after recovery during which SubHp will not stun again.
	/// </summary>
	public bool mStunDelay;
	/// <summary>
	/// Shows mCurrHp / mMaxHp as a value from 0 to 1. Regeneration, SubHp and SkillHeal all write
	/// it, and each then rebuilds the percent label from it.
	/// </summary>
	public UISlider mHpSlider;

	/// <summary>
	/// Decides whether RefreshStun starts a target search when a stun wears off. StunSetting resets
	/// it to true on every new stun.
	/// </summary>
	public bool mStunFindTarget = true; 

	/// <summary>
	/// Seconds between regeneration ticks in DavilRefreshHp.
	/// </summary>
	private float mHpRefreshTime = 5.0f;

	/// <summary>
	/// HP restored per regeneration tick before the clamp to mMaxHp.
	/// </summary>
	private int mRefreshHpValue = 200000;

	/// <summary>
	/// Starting through a one-second Invoke keeps the unit idle until then, because Update and the
	/// trigger handler both require mIsPlay.
	/// </summary>
	void Start()
	{
		Invoke("StartUpdate", 1.0f);

	}

	/**
		 * @Name		DavilRefreshHp
		 * @Desc		보스의 체력회복 
		 * @Param
		 * 		
		 */
	void DavilRefreshHp()
	{
		// Each tick re-invokes itself at the end while mRefreshHp is true. Once mRefreshHp is
		// false the chain stops, and nothing in this method restarts it.
		if (mRefreshHp)
		{
			// While heal resist is on, HP is left unchanged, but the timer is still rescheduled so
			// regeneration resumes when the flag clears.
			if (!mMainController.mWantedSkillController.mHealResist)
			{
				if (mCurrHp < mMaxHp)
				{
					float _value = 0.01f;
					float _plusHp = mMaxHp * _value;
					_plusHp = Mathf.Ceil(_plusHp);
					_plusHp = mRefreshHpValue;

					mCurrHp += (int)_plusHp;
					// Clamp example: max 1,000,000 and current 950,000 plus a 200,000 tick gives
					// 1,000,000.
					if (mCurrHp > mMaxHp)
					{
						mCurrHp = mMaxHp;
					}

					// The percent label truncates rather than rounds, so a ratio of 0.456 shows
					// "45%".
					mHpSlider.value = (float)mCurrHp / (float)mMaxHp;
					float _hpResult = mHpSlider.value;
					mWantedHpLabel.text = ((int)(_hpResult * 100)).ToString() + "%";
				}
				else
				{
					// An HP value at or above max is snapped back to exactly max.
					mCurrHp = mMaxHp;
				}
			}

			Invoke("DavilRefreshHp", mHpRefreshTime);
		}
	}

	/// <summary>
	/// Enables play, starts the regeneration timer and runs the first target search. Update and the
	/// trigger handler stay inert until this runs.
	/// </summary>
	public override void StartUpdate()
	{
		mIsPlay = true;

		Invoke("DavilRefreshHp", mHpRefreshTime);

		FindTarget();
	}

	void Update()
	{

		if (mIsPlay)
		{
			if(!mDie)
			{

				// Inherited per-frame touch handling runs before any movement step.
				HeroThouch();

				// The three movement modes are flags that FindTarget, HeroAttack and the trigger
				// handler set. More than one can be true in the same frame.
				if(mMoveState){
					MoveToTartget();
				}

				if(mRandomMoveState){
					MoveToRandom();
				}

				if(mWhirlwindState){
					WhirlwindMove();
				}
			}
		}
		
	}
	
	void OnTriggerEnter2D(Collider2D other)
	{
		if(mIsPlay){
			if(!mIsAttack){
				if(!mDie)
				{

					if(other.tag == "hero"){
						if(!mMoveState){
							// When idle with no target, a "hero" entering the trigger inside the x
							// band becomes the target and is attacked at once, facing toward it.
							if(mSelectEnemy == null){

								Vector3 _pos = other.gameObject.transform.position;
								
								// The band here is ±1.71; FindTarget uses ±1.7.
								if(_pos.x > -1.71f)
								{
									if(_pos.x < 1.71f)
									{
										mSelectEnemy = other.gameObject;
										mMoveState = false;
										mRandomMoveState = false;
										
										if(other.gameObject.transform.position.x > transform.position.x)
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
						}
						else
						{
							// While chasing, only the already chosen target counts. Attack starts
							// once the distance from localPosition to mMoveTargetPos is below
							// mRange.
							if(mSelectEnemy != null)
							{
								Vector3 _pos = other.gameObject.transform.position;
								if(_pos.x > -1.71f)
								{
									if(_pos.x < 1.71f)
									{
										
										if(other.gameObject == mSelectEnemy)
										{
											float _length = Vector2.Distance(transform.localPosition, mMoveTargetPos);
											if(_length < mRange)
											{
												mMoveState = false;
												mRandomMoveState = false;
												// mIsAttack is set before HeroAttack, which clears
												// it again if the target turns out to be beyond
												// mRange.
												mIsAttack = true;
												
												HeroAttack(mDirection);
											}
										}
									}
								}
							}
							
						}
					}
					else if(other.tag == "Wall"){
						// Touching a wall while not attacking cancels both the chase and the
						// wander, zeroes both destinations, and searches again.
						if(!mIsAttack){

							mMoveState = false;
							mMoveTargetPos = Vector3.zero;
							
							mRandomMoveState = false;
							mMoveRandomPos = Vector3.zero;
							
							FindTarget();
						}
					}
				}
					
			}
		}
	}


	/// <summary>
	/// Faces the given side, then either chases the target or starts an attack animation with the
	/// skill decision already made. A missing or dead target instead schedules a retarget after
	/// mAttackSpeed.
	/// </summary>
	public override void HeroAttack(bool _direction)
	{
		if(_direction)
		{
			mDirection = true;
			mCurrentDir = true;
			// Y rotation 0 faces right; the other branch uses 180 to mirror the sprite to face
			// left.
			transform.rotation = Quaternion.Euler(0, 0, 0); // 보는 방향
		}
		else
		{
			mDirection = false;
			mCurrentDir = false;
			transform.rotation = Quaternion.Euler(0, 180, 0);
		}

		if(mSelectEnemy != null)
		{
			
			if(!mSelectEnemy.GetComponent<csHeroBase>().mDie)
			{

				Vector2 _vec = mSelectEnemy.transform.position;
				// Range is measured horizontally only, because the target's y is replaced by our
				// own. Example: target (1.0, 0.5) and self (0.4, -0.2) give 0.6.
				_vec.y = transform.position.y;
				
				float _length = Vector2.Distance( _vec, transform.position);
				
				// A target out of range becomes a chase destination, and mIsAttack is cleared so
				// SettingAttack does not treat the unit as attacking.
				if(_length > mRange){
					mMoveTargetPos = _vec;
					mMoveState = true;
					mIsAttack = false;
				}else{
					
					// With int arguments Random.Range returns 0–99, so mSkillPer 30 succeeds on
					// 0–29, which is 30%. mSkill82State forces the skill regardless of the roll.
					float _randomSkill = UnityEngine.Random.Range(0, 100);
					float _skill = mSkillPer;

					if(_randomSkill < _skill || mSkill82State)
					{
						if(!mAngelSkillOff)
						{
							// An active silence effect (set by EnemySilence) blocks arming any
							// skill.
							if(mSilenceObj == null)
							{
								// 힐 체크
								if(mSkillKey == "Skill_4")
								{
									// Skill_4 and Skill_57 arm only when no healing field exists,
									// Skill_33 only with mTinaShield, and Skill_55 only with
									// mAbsolute. Every other key arms unconditionally.
									if(mHealingFieldObj == null)
									{
										mIsSkill = true;
									}
								}
								else if(mSkillKey == "Skill_33")
								{
									if(mTinaShield)
									{
										mIsSkill = true;
									}
								}
								else if(mSkillKey == "Skill_55")
								{
									if(mAbsolute)
									{
										mIsSkill = true;
									}
								}
								else if(mSkillKey == "Skill_57")
								{
									
									if(mHealingFieldObj == null)
									{
										mIsSkill = true;
									}
									
								}
								else
								{
									mIsSkill = true;
								}

								if(mSkillKey == "Skill_14" || mSkillKey == "Skill_15")
								{
									
									// Speeds the animator up fourfold for the repeated-hit skills.
									// AttackEnd sets the speed back to 1 or 2 when the chain
									// finishes.
									mAnimation.mAnimator.speed = 4.0f;
								}
							}
						}
					}

					mIsAttack = true;
					// The attack animation plays whether or not a skill was armed; AttackTiming
					// reads mIsSkill to choose what lands.
					mAnimation.PlayAttack();
				}
			}
			else
			{
				Invoke("AttackEndFindTarget", mAttackSpeed);
			}
		}
		else
		{
			Invoke("AttackEndFindTarget", mAttackSpeed);
		}
		
	}

	/// <summary>
	/// Resolves the hit of the current attack, using a skill when mIsSkill is armed and a normal
	/// attack otherwise. There are separate paths for having a target and having none.
	/// </summary>
	public override void AttackTiming()
	{
		if(mSelectEnemy != null)
		{
			if(!mIsSkill)
			{
				HeroNormalAttack();
			}
			else
			{
				string _value = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
				// The skill fires unless the saved "Boss_Skill_7" string equals "Y" while no
				// absolute object exists; in that case a normal attack is made instead.
				if(_value != "Y" || mAbsoluteObj != null)
				{
					// Start sound, map trigger and start effect appear only on the first hit of a
					// chain, since Skill_14/15 raise mCurrentAgainAttack on every hit.
					if(mCurrentAgainAttack == 0)
					{
						csBGMManager.PlayEffect("Sound_1_01_skill_activate");
						mMainController.mWantedController.mMapAnim.SetTrigger("Skill");
						
						GameObject _skillStart = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart", "");
						_skillStart.transform.position = this.transform.position;
					}
					
					bool _cri = false;
					float _randomCri = UnityEngine.Random.Range(0.0f, 100.0f);
					int _damage = mAttack;
					float _criValue = 0.5f;
					float _criResult = mCri;
					
					// Critical chance is mCri plus the positive bonuses. Example: 60 + 20 + 15 =
					// 95, which the cap below lowers to 90.
					if(mAllCriAdd > 0.0f)
					{
						_criResult += mAllCriAdd;
					}
					
					if(mAllCriAddSkill > 0.0f)
					{
						_criResult += (float)mAllCriAddSkill;
					}
					
					if(_criResult > 90.0f)
					{
						_criResult = 90.0f;
					}
					
					int _plus = 0;
					if(_randomCri < _criResult)
					{
						if(mAllCriValueAdd > 0.0f)
						{
							_criValue += mAllCriValueAdd;
						}
						
						if(mSkill_50_CriAtkAdd > 0.0f)
						{
							_criValue += mSkill_50_CriAtkAdd;
						}
						
						_cri = true;
						
						// The crit bonus uses raw mAttack times a 0.5 base multiplier plus any
						// crit-value bonuses. Example: mAttack 1000 and no bonuses gives +500.
						_plus = (int)((float)_damage * _criValue);
					}
					
					
					
					// _damage is replaced by the buffed attack before the crit bonus is added
					// back. Example: 1000 buffed to 1150 plus a crit of 500 gives 1650.
					_damage = AttackDamageSetting(mAttack);
					
					_damage += _plus;
					
					int _damageUp = AddDamage();

					// Cleared before dispatch so the next swing is normal. For the repeat chain,
					// only AttackEnd sets it again.
					mIsSkill = false;

					// 치유
					if(mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3")
					{
						List<GameObject> _list = mMainController.mWantedController.mHeroObj;
						int _num = 0;
						// Picks the hero with the lowest current/max HP ratio, with ties keeping
						// the earlier index. _list[_num] needs at least one entry.
						for(int i = 1; i < _list.Count; ++i)
						{
							int _maxHp = _list[i].GetComponent<csHeroBase>().mMaxHp;
							int _currHp = _list[i].GetComponent<csHeroBase>().mCurrHp;
							
							int _maxHp2 = _list[_num].GetComponent<csHeroBase>().mMaxHp;
							int _currHp2 = _list[_num].GetComponent<csHeroBase>().mCurrHp;
							
							float _hp = (float)_currHp / (float)_maxHp;
							float _hp2 = (float)_currHp2 / (float)_maxHp2;
							
							if(_hp < _hp2)
							{
								_num = i;
							}
						}
						mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, _list[_num], _damage, mHealerHealAdd, null, mWantedState );
					}
					else if(mSkillKey == "Skill_4") // 치유의 장
					{
						List<GameObject> _list = mMainController.mWantedController.mHeroObj;
						int _num = 0;
						for(int i = 1; i < _list.Count; ++i)
						{
							int _maxHp = _list[i].GetComponent<csHeroBase>().mMaxHp;
							int _currHp = _list[i].GetComponent<csHeroBase>().mCurrHp;
							
							int _maxHp2 = _list[_num].GetComponent<csHeroBase>().mMaxHp;
							int _currHp2 = _list[_num].GetComponent<csHeroBase>().mCurrHp;
							
							float _hp = (float)_currHp / (float)_maxHp;
							float _hp2 = (float)_currHp2 / (float)_maxHp2;
							
							if(_hp < _hp2)
							{
								_num = i;
							}
						}

						// Unlike Skill_1–3, the healing field passes this controller as the
						// caster.
						mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, _list[_num], _damage, mHealerHealAdd, this, mWantedState);
	 				}
					else if(mSkillKey == "Skill_37") // 빠밤 
					{
						mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, null, _damage, mHealerHealAdd, null, mWantedState);
					}
					else if(mSkillKey == "Skill_14" || mSkillKey == "Skill_15")
					{		
						mMainController.mWantedSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, _damage, this.gameObject, _cri, mCurrentDir, _damageUp, 0.0f, mWantedState);

						// Counts hits in the Skill_14/15 chain; AttackEnd compares it with
						// mMaxAgainAttack to decide whether to swing again.
						mCurrentAgainAttack++;
					}
					else if(mSkillKey == "Skill_16" || mSkillKey == "Skill_17")
					{
						mMainController.mWantedSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, _damage, this.gameObject, _cri, mCurrentDir, _damageUp, 0.0f, mWantedState);
					}
					else if(mSkillKey == "Skill_18" || mSkillKey == "Skill_19")
					{
						// Skill_18/19 always pass true for direction instead of the current
						// facing.
						mMainController.mWantedSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, _damage, this.gameObject, _cri, true, _damageUp, 0.0f, mWantedState );
					}
					else if(mSkillKey == "Skill_20") // 유성검
					{
						mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
						
						mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, _damage, this.gameObject, mSelectEnemy, _cri,  mCurrentDir, _damageUp ,0.0f, mWantedState);	
					}
					else if(mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23")
					{
						if(mSkillKey == "Skill_23")
						{
							mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, _damage, this.gameObject, null, _cri, true, _damageUp, mDarkThunderAdd, mWantedState);	
						}
						else
						{
							mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, _damage, this.gameObject, null, _cri, true, _damageUp, 0.0f, mWantedState);
						}
						
					}
					else if(mSkillKey == "Skill_24") // 메테오 폭격
					{
						mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
						
						mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, _damage, this.gameObject, mSelectEnemy, _cri, true, _damageUp, mMeteorAdd, mWantedState);
					}
					else if(mSkillKey == "Skill_32")
					{
						mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
						
						mMainController.mWantedSkillController.ActionSkillHellBoom(mSkillKey, _damage, _cri, this.gameObject, _damageUp, mHellBoomAdd, mWantedState);
					}
					else if(mSkillKey == "Skill_33")
					{
						mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
						
						List<GameObject> _heroList = new List<GameObject>();
						// The shield list holds only this object, so only the caster is shielded.
						_heroList.Add(this.gameObject);

						mMainController.mWantedSkillController.ActionShield(mSkillKey, _heroList, this.gameObject, mWantedState);
					}
					else if(mSkillKey == "Skill_52")
					{
						// 보스는 걍 때림 
						mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, _damage, this.gameObject, mSelectEnemy, _cri, true, _damageUp, 0.0f, mWantedState);	
					}
					else if(mSkillKey == "Skill_57")
					{
						List<GameObject> _list = new List<GameObject>();
						// Skill_57 heals the object stored as mWantedObj rather than the weakest
						// hero.
						_list.Add(mMainController.mWantedController.mWantedObj);

						mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, _list[0], _damage, mHealerHealAdd, this, mWantedState);
					}
					else if(mSkillKey == "Skill_49")
					{
						mMainController.mWantedSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, _damage, this.gameObject, _cri, mCurrentDir, _damageUp, 0.0f, mWantedState);
					}
					else if(mSkillKey == "Skill_66")
					{
						mMainController.mWantedSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, _damage, this.gameObject, _cri, mCurrentDir, _damageUp, mHellBoomAdd, mWantedState);
					}
				}
				else
				{
					HeroNormalAttack();
				}
			}
		}
		else
		{
			// With no target, damage is computed the same way and heal skills target this object
			// itself. Keys not listed here, such as Skill_16–20 and Skill_24, produce nothing
			// beyond clearing mIsSkill.
			if(mIsSkill)
			{
				if(mCurrentAgainAttack == 0)
				{
					mMainController.mWantedController.mMapAnim.SetTrigger("Skill");
					
					GameObject _skillStart = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart", "");
					_skillStart.transform.position = this.transform.position;
				}
				
				bool _cri = false;
				float _randomCri = UnityEngine.Random.Range(0.0f, 100.0f);
				int _damage = mAttack;
				float _criValue = 0.5f;
				float _criResult = mCri;
				
				if(mAllCriAdd > 0.0f)
				{
					_criResult += mAllCriAdd;
				}

				if(mAllCriAddSkill > 0.0f)
				{
					_criResult += (float)mAllCriAddSkill;
				}

				if(_criResult > 90.0f)
				{
					_criResult = 90.0f;
				}

				int _plus = 0;
				if(_randomCri < _criResult)
				{
					if(mAllCriValueAdd > 0.0f)
					{
						_criValue += mAllCriValueAdd;
					}

					if(mSkill_50_CriAtkAdd > 0.0f)
					{
						_criValue += mSkill_50_CriAtkAdd;
					}

					_cri = true;
					
					_plus = (int)((float)_damage * _criValue);
				}

				
				
				_damage = AttackDamageSetting(mAttack);
				
				_damage += _plus;
				
				int _damageUp = AddDamage();
				
				mIsSkill = false;
				
				// 치유
				if(mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3")
				{
					mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, this.gameObject, _damage, mHealerHealAdd, this, mWantedState );
				}
				else if(mSkillKey == "Skill_4") // 치유의 장
				{
					mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, this.gameObject, _damage, mHealerHealAdd, this, mWantedState );
				}
				else if(mSkillKey == "Skill_37") // 빠밤 
				{
					mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, null, _damage, mHealerHealAdd, this, mWantedState);
				}
				else if(mSkillKey == "Skill_14" || mSkillKey == "Skill_15")
				{		
					mMainController.mWantedSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, _damage, this.gameObject, _cri, mCurrentDir, _damageUp, 0.0f, mWantedState);

					mCurrentAgainAttack++;
				}
				else if(mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23")
				{
					if(mSkillKey == "Skill_23")
					{
						mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, _damage, this.gameObject, null, _cri, true, _damageUp, mDarkThunderAdd, mWantedState);	
					}
					else
					{
						mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, _damage, this.gameObject, null, _cri, true, _damageUp, 0.0f, mWantedState);
					}
				}
				else if(mSkillKey == "Skill_32")
				{
					mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
					
					mMainController.mWantedSkillController.ActionSkillHellBoom(mSkillKey, _damage, _cri, this.gameObject, _damageUp, 0.0f, mWantedState);
				}
				else if(mSkillKey == "Skill_33")
				{
					mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
					
					List<GameObject> _heroList = new List<GameObject>();
					_heroList.Add(this.gameObject);
					mMainController.mWantedSkillController.ActionShield(mSkillKey, _heroList, this.gameObject, mWantedState);
				}
				else if(mSkillKey == "Skill_52")
				{
					// 보스는 걍 때림 
					mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, _damage, this.gameObject, mSelectEnemy, _cri, true, _damageUp, 0.0f, mWantedState);	
				}
				else if(mSkillKey == "Skill_57")
				{
					List<GameObject> _list = new List<GameObject>();
					_list.Add(mMainController.mWantedController.mWantedObj);
					
					mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, _list[0], _damage, mHealerHealAdd, this, mWantedState);
				}
				else if(mSkillKey == "Skill_49")
				{
					mMainController.mWantedSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, _damage, this.gameObject, _cri, mCurrentDir, _damageUp, 0.0f, mWantedState);
				}
				else if(mSkillKey == "Skill_66")
				{
					// This call passes false for the final argument where the other branches pass
					// mWantedState.
					mMainController.mWantedSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, _damage, this.gameObject, _cri, mCurrentDir, _damageUp, mHellBoomAdd, false);
				}
			}
			else
			{
				HeroNormalAttack();
			}
		}
	}

	/// <summary>
	/// Hero_69 deals damage instantly. Every other hero spawns a projectile, and the projectile's
	/// csArrowWantedController carries the stats.
	/// </summary>
	private void HeroNormalAttack()
	{
		if(mHeroKey != "Hero_69")
		{
			GameObject _prefab = null;
			bool _isPass = false;
			bool _isSilence = false;
			
			if(mAttackType == "Long")
			{
				if(mHeroKey == "Hero_67")
				{
					_prefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/Saint_ArrowWantedBase", "");
				}
				else
				{
					_prefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/ArrowWantedBase", "");
				}
				
				// Pass-through chance is mArrowPassAdd percent; with 25, a roll of 25 or lower
				// sets it.
				if(mArrowPassAdd > 0.0f)
				{
					float _percent = UnityEngine.Random.Range(0.0f, 100.0f);
					
					if(_percent <= mArrowPassAdd)
					{
						_isPass = true;
					}
				}
			}
			else if(mAttackType == "Magic")
			{
				if(mHeroKey == "Hero_71")
				{
					_prefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/WantedWaterMagicEffect", "");
				}
				else if(mHeroKey == "Hero_85")
				{
					_prefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/WantedFireMagicEffect", "");
				}
				else
				{
					_prefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/WantedDefaultMagicEffect", "");
				}
			}
			else if(mAttackType == "Bullet")
			{
				_prefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/BulletBase", "");
				_prefab.GetComponent<csArrowWantedController>().mSpeed = 1.5f;
				
				if(mSilenceState)
				{
					
					float _percent = UnityEngine.Random.Range(0.0f, 100.0f);
					
					if(mSilence <= _percent)
					{
						_isSilence = true;
						mSilenceState = false;
						
						// After a silence roll succeeds, mSilenceState stays off until
						// RefreshSilenceState runs after mSilenceRefreshTiem seconds.
						Invoke("RefreshSilenceState", mSilenceRefreshTiem);
					}
				}
			}
			
			// Skill_79 in either skill slot flags the projectile. SubHp on the receiving side then
			// starts DamageUpStateOn from the _damageUp argument.
			if(mSkillKey_1 == "Skill_79" || mSkillKey_2 == "Skill_79")
			{
				_prefab.GetComponent<csArrowWantedController>().mDamageUp = true;
			}
			
			// The projectile copies attack, crit and type at the moment it is fired, so later buff
			// changes do not reach shots already in flight.
			_prefab.GetComponent<csArrowWantedController>().mHeroController = this;
			_prefab.GetComponent<csArrowWantedController>().mAttack = mAttack;
			_prefab.GetComponent<csArrowWantedController>().mHeroObj = this.gameObject;
			_prefab.GetComponent<csArrowWantedController>().mCri = mCri;
			_prefab.GetComponent<csArrowWantedController>().mCamAnim = mMainCam.gameObject.GetComponent<Animator>();
			_prefab.GetComponent<csArrowWantedController>().mType = mAttackType;
			_prefab.GetComponent<csArrowWantedController>().mSilence = _isSilence;
			if(mCurrentDir)
			{
				_prefab.transform.rotation = Quaternion.Euler(0, 0, 0);
				// Spawns 0.15 units ahead at y 0 and flies toward x = ±1.6, matching the facing
				// chosen in HeroAttack.
				_prefab.transform.position = new Vector3(transform.position.x + 0.15f, 0.0f, 0.0f);
				_prefab.GetComponent<csArrowWantedController>().mTargetPos = new Vector3(1.6f, 0.0f, 0.0f);
			}
			else
			{
				_prefab.transform.rotation = Quaternion.Euler(0, 180, 0);
				_prefab.transform.position = new Vector3(transform.position.x - 0.15f, 0.0f, 0.0f);
				_prefab.GetComponent<csArrowWantedController>().mTargetPos = new Vector3(-1.6f, 0.0f, 0.0f);
			}
			
			// mIsPlay is set last, after position, target and flags are all assigned.
			_prefab.GetComponent<csArrowWantedController>().mIsPlay = true;
			_prefab.GetComponent<csArrowWantedController>().mIsPass = _isPass;
		}
		else
		{
			bool _cri = false;
			// Uses the same crit chance, 90 cap and bonus formula as the skill path in
			// AttackTiming.
			float _rand = UnityEngine.Random.Range(0.0f, 100.0f);
			int _damage = mAttack;
			float _criValue = 0.5f;
			float _criResult = mCri;
			
			if(mAllCriAdd > 0.0f)
			{
				_criResult += mAllCriAdd;
			}

			if(mAllCriAddSkill > 0.0f)
			{
				_criResult += (float)mAllCriAddSkill;
			}

			if(_criResult > 90.0f)
			{
				_criResult = 90.0f;
			}

			int _plus = 0;
			if(_rand < _criResult)
			{
				if(mAllCriValueAdd > 0.0f)
				{
					_criValue += mAllCriValueAdd;
				}

				if(mSkill_50_CriAtkAdd > 0.0f)
				{
					_criValue += mSkill_50_CriAtkAdd;
				}

				_cri = true;
				
				_plus = (int)((float)_damage * _criValue);
			}

			
			
			_damage = AttackDamageSetting(mAttack);
			
			_damage += _plus;
			
			int _damageUp = AddDamage();


			csBGMManager.PlayEffect("Sound_2_03_attack_magic");

			// Direct hits are skipped when no enemy is selected.
			csHeroBase _enemy = mSelectEnemy != null ? mSelectEnemy.GetComponent<csHeroBase>() : null;
			// On a crit a crit effect spawns at the attacker and the camera shakes, whether or not
			// a target exists.
			if( _cri )
			{
				GameObject _cirObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectCri", "");
				_cirObj.transform.position = this.transform.position;
				mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
			}

			if(mMagicSplashDamage)
			{
				// Iterates over a copy of the enemy container. Every enemy within 0.3 units of the
				// selected target, the target included, is hit; with no selected target, nothing
				// is hit.
				List<GameObject> _enemyList = new List<GameObject>(mMainController.mWantedController.mEnemyContainer);
				
				for(int i = 0; i < _enemyList.Count; ++i)
				{
					if(_enemyList[i] != null && mSelectEnemy != null)
					{
						float _distance = Vector2.Distance(mSelectEnemy.transform.position, _enemyList[i].transform.position);
						
						if(_distance <= 0.3f)
						{
							csHeroBase _hero = _enemyList[i].GetComponent<csHeroBase>();
							
							// The fourth argument true selects the physical branch of SubHp's
							// mitigation.
							_hero.SubHp(_damage, _cri, this.gameObject, true, false, 0.0f, false, _damageUp, 0.0f, false, false, false,  false);
						}
					}
				}
			}
			else if(_enemy != null)
			{
				
				_enemy.SubHp(_damage, _cri, this.gameObject, true, false, 0.0f, false, _damageUp, 0.0f, false, false, false,  false);
			}

			if(mSelectEnemy != null)
			{
				GameObject _prefab  = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectBase", "");
				_prefab.transform.position = mSelectEnemy.transform.position;
			}
		}
	}

	/// <summary>
	/// Adds each active bonus as ceil(mAttack × fraction) on top of the base. Example: mAttack 1000
	/// with mAllAttAdd 0.1 and mDamageUp 0.05 gives 1000 + 100 + 50 = 1150.
	/// </summary>
	private int AttackDamageSetting(int _att)
	{
		int _result = _att;
		
		if(mSkill_51_AtkAdd > 0.0f)
		{
			// The Skill_51 bonus counts only in money state, and adds mAngelSkillOffValue when
			// angel skills are off.
			if(mMoneyState)
			{
				float _default = mSkill_51_AtkAdd;
				
				if(mAngelSkillOff)
				{
					_default += mAngelSkillOffValue;
				}
				
				float _damage = (float)mAttack * _default;
				_damage = Mathf.Ceil(_damage);
				_result += (int)_damage;
			}
		}
		
		// Also entered when only mAngelSkillOffValue is positive; that value is added only if
		// mAngelSkillOff is true.
		if(mAllAttAdd > 0.0f || mAngelSkillOffValue > 0.0f)
		{
			float _default = mAllAttAdd;
			
			if(mAngelSkillOff)
			{
				_default += mAngelSkillOffValue;
			}
			
			float _damage = (float)mAttack * _default;
			_damage = Mathf.Ceil(_damage);
			
			_result += (int)_damage;
		}
		
		if(mFriendAttAdd > 0.0f)
		{
			float _damage = (float)mAttack * mFriendAttAdd;
			_damage = Mathf.Ceil(_damage);
			_result += (int)_damage;
		}
		
		if(mDamageUpSkill > 0.0f)
		{
			float _damage = (float)mAttack * mDamageUpSkill;
			_damage = Mathf.Ceil(_damage);
			_result += (int)_damage;
		}
		
		if(mMoneyState)
		{
			if(mAllGoldMaxAttAdd > 0.0f)
			{
				float _damage = (float)mAttack * mAllGoldMaxAttAdd;
				_damage = Mathf.Ceil(_damage);
				_result += (int)_damage;
			}
		}
		
		if(mDamageUp > 0.0f)
		{
			float _damage = (float)mAttack * mDamageUp;
			_damage = Mathf.Ceil(_damage);
			_result += (int)_damage;
		}
		
		// The full-HP bonus applies only when current HP exactly equals max.
		if(mMaxHp == mCurrHp)
		{
			if(mHpMaxAtkAdd > 0.0f)
			{
				float _damage = (float)mAttack * mHpMaxAtkAdd;
				_damage = Mathf.Ceil(_damage);
				
				_result += (int)_damage;
			}
		}

		if(mSkill72AttAdd > 0.0f)
		{
			// Uses the _att parameter rather than mAttack; every call here passes mAttack, so the
			// two are equal.
			float _damage = (float)_att * mSkill72AttAdd;
			_damage = Mathf.Ceil(_damage);
			_result += (int)_damage;
		}

		return _result;
	}
	
	/// <summary>
	/// Called after an attack finishes. It either schedules the next swing or retarget, or
	/// continues a Skill_14/15 repeat chain.
	/// </summary>
	public override void AttackEnd()
	{
		if(!mIsAgainAttack)
		{
			if(mSelectEnemy != null)
			{
				if(!mSelectEnemy.GetComponent<csHeroBase>().mDie)
				{
					// The IsInvoking guards keep repeated AttackEnd calls from stacking several
					// pending SettingAttack or retarget invokes.
					if(!IsInvoking("SettingAttack"))
					{
						Invoke("SettingAttack", mAttackSpeed);
					}
				}
				else
				{
					if(!IsInvoking("AttackEndFindTarget"))
					{
						Invoke("AttackEndFindTarget", mAttackSpeed);
					}
				}
			}
			else
			{
				if(!IsInvoking("AttackEndFindTarget"))
				{
					Invoke("AttackEndFindTarget", mAttackSpeed);
				}
			}
		}
		else
		{
			// In a chain, the skill is re-armed and the animation replayed until
			// mCurrentAgainAttack reaches mMaxAgainAttack.
			if(mSkillKey == "Skill_14" || mSkillKey == "Skill_15") // 이그니스 
			{
				if(mCurrentAgainAttack < mMaxAgainAttack)
				{
					
					csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");
					
					mIsSkill = true;
					
					mAnimation.PlayAttack();
				}
				else
				{
					// Ending the chain clears the repeat flag, resets animator speed to 1, or to 2
					// under mSpeedUpState, and zeroes the counter.
					mIsAgainAttack = false;
					// 이그니스 인경우 원복 
					if(!mSpeedUpState)
					{
						
						mAnimation.mAnimator.speed = 1.0f;
					}
					else
					{
						
						mAnimation.mAnimator.speed = 2.0f;
					}
					
					mCurrentAgainAttack = 0;
					
					if(mSelectEnemy != null)
					{
						if(!mSelectEnemy.GetComponent<csHeroBase>().mDie)
						{
							if(!IsInvoking("SettingAttack"))
							{
								Invoke("SettingAttack", mAttackSpeed);
							}
						}
						else
						{
							if(!IsInvoking("AttackEndFindTarget"))
							{
								Invoke("AttackEndFindTarget", mAttackSpeed);
							}
						}
					}
					else
					{
						if(!IsInvoking("AttackEndFindTarget"))
						{
							Invoke("AttackEndFindTarget", mAttackSpeed);
						}
					}
				}
			}
		}
	}
	
	
	/// <summary>
	/// Clears the attacking flag before searching, so FindTarget and SettingAttack treat the unit
	/// as free.
	/// </summary>
	void AttackEndFindTarget()
	{
		mIsAttack = false;
		FindTarget();
		
	
	}

	/// <summary>
	/// Repeats the attack against a living target, facing it again first; otherwise it clears
	/// mIsAttack and searches for a new target.
	/// </summary>
	public override void SettingAttack()
	{
		if(mIsAttack)
		{
			
			if(mSelectEnemy != null)
			{
				if(!mSelectEnemy.GetComponent<csHeroBase>().mDie)
				{
					if(transform.position.x < mSelectEnemy.transform.position.x)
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
			FindTarget();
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
	/// Does nothing while whirlwind, not playing, dead or already moving. Otherwise it chooses a
	/// target among living "hero" objects near the centre band and attacks or chases it.
	/// </summary>
	public override void FindTarget()
	{
		if (!mWhirlwindState)
		{

			if(mIsPlay)
			{
				if(!mDie)
				{
					if(!mMoveState)
					{

						if(IsInvoking("SettingAttack"))
						{
							// Cancels any pending re-attack so a stale SettingAttack cannot fire
							// after the target changes.
							CancelInvoke("SettingAttack");
						}

						List<GameObject> _heroObj = mMainController.mWantedController.mHeroObj;
						
						List<int> _findTarget = new List<int>();
						List<float> _findDistance = new List<float>();
						
						if(_heroObj.Count > 0)
						{
							for(int i = 0; i < _heroObj.Count; ++i)
							{
								if(_heroObj[i] != null){

									csHeroBase _hero = _heroObj[i].GetComponent<csHeroBase>();

									
									if(!_hero.mDie)
									{
										if(_hero.tag == "hero"){
											float _distance = Vector2.Distance(transform.position, _heroObj[i].transform.position);
											// The search radius is three times attack range; with
											// mRange 0.5, heroes within 1.5 units qualify.
											if(_distance <= (mRange * 3))
											{
												if(_heroObj[i].transform.position.x > -1.7f){
													if(_heroObj[i].transform.position.x < 1.7f){
														_findTarget.Add(i);
														_findDistance.Add(_distance);
													}
												}
											}
										}
									}
								}
							}
						}

						
						if(_findTarget.Count > 0){
							int _num = 0;
							// FindEnemy returns a position in the parallel candidate lists, and
							// _findTarget maps it back to an index in mHeroObj.
							int _result = FindEnemy(_findDistance, _findTarget, 0);
							_num = _findTarget[_result];
							mSelectEnemy = _heroObj[_num];
							
							mMoveState = false;
							mRandomMoveState = false;

							float _length =  Vector2.Distance(transform.position, mSelectEnemy.transform.position);
							
							// Within mRange the unit attacks immediately; beyond it, it chases the
							// target's current position.
							if(_length <= mRange)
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
							// With no candidate the unit wanders toward the origin. This is set
							// only once, so a wander already in progress is not restarted.
							if(!mRandomMoveState){
							Vector3 _movePos = Vector3.zero;
							mMoveRandomPos = _movePos;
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
	/// Applies a hit in a fixed order: flash, stun, silence, armour, a flat 30% cut, skill
	/// reductions, reflection, damage-up, then shield or HP loss. It ends by updating the UI and
	/// checking for death.
	/// </summary>
	public override void SubHp(int _damage, bool _cri = false, GameObject _obj = null, bool _type = false, bool _knockback = false, float _knockvalue = 0.2f, bool _stun = false, int _plus = 0, float _down = 0.0f, bool _ignore = false, bool _reflect = false, bool _silence = false,  bool _damageUp = false)
	{
		if(!mDie)
		{
			
			if(_damageUp) // 도적 스킬 
			{
				string _getDamageUpTime = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_79", "SkillTime");
				// Parses the configured time with float.Parse, which throws on text that is not a
				// number.
				float _t = float.Parse(_getDamageUpTime);
				DamageUpStateOn(_t);
			}
			
			
			if(!mMaterialChange)
			{
				// The hit flash swaps to mHitMaterial for 0.1 s. The flag stops overlapping hits
				// from rescheduling it.
				mMaterialChange = true;
				mRenderer.material = mHitMaterial;
				Invoke("MaterialChange", 0.1f);
			}
			
			
			// A stun can land only when not already stunned, not under the absolute effect and
			// outside the post-stun delay. Passing false still calls StunSetting, which then
			// clears both stun flags.
			if(!mIsStun)
			{
				if(mAbsoluteObj == null)
				{
					if(!mStunDelay)
					{
						StunSetting(_stun);
					}
				}
			}
			
			if(_silence)
			{
				EnemySilence();
			}
			
			float _value = (float)_damage;
			
			if(_type)
			{
				// 물리 
				
				if(mDamageDown != 0.0f)
				{
					
					float _default = mDamageDown;
					if(_down > 0.0f)
					{
						_default -= _down;
					}
					
					if(_default < 0.0f)
					{
						_default = 0.0f;
					}
					
					// Example for a physical hit: 1000 damage, mDamageDown 0.2 and _down 0.05 give
					// a factor of 0.15, so 150 is removed.
					_value *= _default;
					_value = Mathf.Ceil(_value);
				}
				else
				{
					// A zero reduction factor means no armour is removed.
					_value = 0.0f;
				}
			}
			else
			{
				// 마법 
				if(mMagicDamageDown != 0.0f)
				{
					
					float _default = mMagicDamageDown;
					if(_down > 0.0f)
					{
						_default -= _down;
					}
					
					if(_default < 0.0f)
					{
						_default = 0.0f;
					}
					
					_value *= _default;
					_value = Mathf.Ceil(_value);
				}
				else
				{
					_value = 0.0f;
				}
			}
			
			_damage -= (int)_value;
			
			_value = (float)_damage;
			
			// A further flat 30% cut applies to every hit; continuing the example, 850 loses 255
			// and becomes 595.
			_value *= 0.3f;
			
			_damage -= (int)_value;
			
			
			if(_plus > 0)
			{
				// The extra bonus shown after "+" is quartered, so 400 becomes 100.
				float __plus = _plus * 0.25f;
				_plus = (int)__plus;
			}
			
			
			if(mSKill73EnemyDamDown > 0.0f)
			{
				float _damageDown = (float)_damage * mSKill73EnemyDamDown;
				_damageDown = Mathf.Ceil(_damageDown);
				_damage -= (int)_damageDown;
				
				if(_damage <= 0)
				{
					_damage = 1;
				}
			}
			
			if(mSkillKey_1 == "Skill_29" || mSkillKey_2 == "Skill_29")
			{
				string _getHealDownPer = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_29", "SkillPer");
				float _per = float.Parse(_getHealDownPer);
				_per *= 0.01f;
				// Rounds the configured percentage up to the next tenth; 25 becomes 0.25, then
				// ceil(2.5) × 0.1 = 0.3. The result is floored at 1 damage.
				_per = ( Mathf.Ceil( _per / 0.1f ) ) * 0.1f;
				
				float _healDown = (float)_damage * _per;
				_healDown = Mathf.Ceil(_healDown);
				_damage -= (int)_healDown;
				
				if(_damage <= 0)
				{
					_damage = 1;
				}
			}
			// 아즈라엘 스킬 시 공격력 반사
			if(mAbsoluteObj != null)
			{
				// While the absolute effect is active, the attacker takes 70% back as physical
				// damage. Passing _reflect true stops the reflected hit from bouncing again.
				// Example: 1000 reflects 700.
				if(!_reflect)
				{
					if(_obj != null)
					{
						int _tDmg = _damage;
						float _deaultValue = 0.3f;
						float _tReflect = _tDmg * _deaultValue;
						_tReflect = Mathf.Ceil(_tReflect);
						
						_tDmg -= (int)_tReflect;
						if(_tDmg <= 0)
						{
							_tDmg = 1;
						}
						
						csHeroBase _hero = _obj.GetComponent<csHeroBase>();
						// 반사 
						_hero.SubHp(_tDmg, false, this.gameObject, true, false, 0.0f, false, 0, 0.0f, false, true, false, false);
					}
				}
				
				float _result = 0.7f;
				
				// This unit then keeps only 30% of the hit, with a minimum of 1; 1000 becomes 300.
				float _tValue = (float)_damage * _result;
				_tValue = Mathf.Ceil(_tValue);
				
				_damage -= (int)_tValue;
				
				if(_damage <= 0)
				{
					_damage = 1;
				}
				
			}
			
			
			// Damage-up raises the hit by the configured percentage, rounded up to a tenth the
			// same way as the Skill_29 reduction.
			if(mDamageUpState)
			{
				string _getDamageUpPer = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_79", "SkillPer");
				float _per = float.Parse(_getDamageUpPer);
				_per *= 0.01f;
				_per = ( Mathf.Ceil( _per / 0.1f ) ) * 0.1f;
				
				float _damageUp2 = (float)_damage * _per;
				_damageUp2 = Mathf.Ceil(_damageUp2);
				_damage += (int)_damageUp2;
			}
			
			if(_damage < 0)
			{
				_damage = 0;
			}
			
			// With a shield present, ShieldHeal receives the damage instead, and neither HP nor
			// _plus is subtracted here.
			if(mShieldObj != null)
			{
				ShieldHeal(_damage);
			}
			else
			{
				// Floating damage labels appear only when the saved "DamageLabelState" is "Y".
				// Crits use a separate label prefab, and any bonus is shown after a red "+".
				string _getDamageLabelState = csPlayerSecure.GetInstance().GetString("DamageLabelState");
				if(_getDamageLabelState == "Y")
				{
					GameObject _damageLabelObj = null;
					if(_cri)
					{
						_damageLabelObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/CriDamageLable", "");
					}
					else
					{
						_damageLabelObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/DamageLabel", "");
					}
					_damageLabelObj.transform.parent = mMainController.mDamagePanel;
					_damageLabelObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
					_damageLabelObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
					_damageLabelObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
					_damageLabelObj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
					_damageLabelObj.GetComponent<UIFollowTarget>().mOnecFollow = true;
					if(_plus > 0)
					{
						_damageLabelObj.GetComponentInChildren<UILabel>().text = _damage.ToString() + "[FF0000FF] +" + _plus.ToString();
					}
					else
					{
						_damageLabelObj.GetComponentInChildren<UILabel>().text = _damage.ToString();
					}
				}
				
				// HP loss includes the quartered bonus as well as the mitigated damage.
				mCurrHp -= _damage + _plus;
				
				// 보스 방패 
				if(mImmortalityObj != null)
				{
					// The immortality object keeps HP at a floor of 1 instead of letting it reach
					// zero.
					if(mCurrHp <= 0)
					{
						mCurrHp = 1;
					}
				}
			}
			
			mHpSlider.value = (float)mCurrHp / (float)mMaxHp;
			float _result300 = mHpSlider.value;
			
			mWantedHpLabel.text = ((int)(_result300 * 100)).ToString() + "%";
			
			// On death HP is clamped to 0, the attacker (if known) is rewarded with mMoney, and
			// HeroDie runs once.
			if(mCurrHp <= 0)
			{
				mCurrHp = 0;
				
				if(_obj != null)
				{
					_obj.GetComponent<csHeroBase>().AddMoney(mMoney);
				}
				
				HeroDie();
			}
		}
	}

	/// <summary>
	/// Ends a stun and starts the 3-second delay before another stun is possible. It removes the
	/// stun effect and, when mStunFindTarget is set, searches again.
	/// </summary>
	public override void RefreshStun()
	{
		mIsStun = false;
		
		if(!IsInvoking("DealyStun"))
		{
			Invoke("DealyStun", 3.0f);
		}
		
		Destroy(mStunObj);
		if(mStunFindTarget){
			FindTarget();
		}

	}

	public void DealyStun()
	{
		mStunDelay = false;
	}

	/// <summary>
	/// Sets both stun flags from _stun. A true value halts attacking and movement, shows one stun
	/// effect and restarts a 3-second timer to RefreshStun.
	/// </summary>
	public virtual void StunSetting(bool _stun)
	{
		mIsStun = _stun;
		mStunDelay = mIsStun;
		
		if(mIsStun)
		{
			mIsAttack = false;
			mMoveState = false;
			mRandomMoveState = false;

			if(mStunObj == null)
			{
				mStunObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_Sturn", "");
				
				Vector3 _pos = this.transform.position;
				Sprite _s = mAnimation.mMoveSprite[0];
				float _y = _s.rect.height;
				_y = _y * 0.01f;
				
				// Places the effect from the first move sprite's pixel height; 150 px gives 1.5,
				// then 0.5, and finally y 0.25.
				_y = _y / 3.0f;
				
				_y -= 0.25f;
				_pos.y = _y;
				mStunObj.transform.position = _pos;
			}

			mStunFindTarget = true;

			// Any pending RefreshStun is cancelled so that a new stun always lasts the full 3
			// seconds from its own start.
			if(IsInvoking("RefreshStun"))
			{
				CancelInvoke("RefreshStun");
			}

			Invoke("RefreshStun", 3.0f);
		}
	}
	
	/// <summary>
	/// The mDie guard makes this run once: it plays the death trigger, destroys the unit after 0.5
	/// s and notifies the wanted controller.
	/// </summary>
	public override void HeroDie()
	{
		if(!mDie)
		{
			mDie = true;
			
			// 죽는 애니메이션 
			mAnimation.mAnimator.SetTrigger("Die");

			Invoke("HeroDestroy", 0.5f);
			
			mMainController.mWantedController.WantedEnemyDie();
		}
	}
	
	public override void SkillHeal(int _heal)
	{
		if(!mDie)
		{
			
			// The heal bonus adds ceil(heal × mAllHealAdd); 1000 with 0.2 becomes 1200 before the
			// clamp to max.
			if(mAllHealAdd > 0.0f)
			{
				float _value = mAllHealAdd;
				_value = _heal * _value;
				_value = Mathf.Ceil(_value);
				
				_heal += (int)_value;
			}
			
			int _health = _heal;
			
			string _getDamageLabelState = csPlayerSecure.GetInstance().GetString("DamageLabelState");
			if(_getDamageLabelState == "Y")
			{
				GameObject _healLabelObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel", "");
				_healLabelObj.transform.parent = mMainController.mDamagePanel;
				
				_healLabelObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				_healLabelObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
				_healLabelObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
				_healLabelObj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
				
				_healLabelObj.GetComponent<UIFollowTarget>().mOnecFollow = true;
				
				_healLabelObj.GetComponentInChildren<UILabel>().text = "+ " +  _health.ToString();
				 
			}
			mCurrHp += _health;
			
			if(mCurrHp > mMaxHp)
			{
				mCurrHp = mMaxHp;
			}
			
			mHpSlider.value = (float)mCurrHp / (float)mMaxHp;
			float _result = mHpSlider.value;
			
			mWantedHpLabel.text = ((int)(_result * 100)).ToString() + "%";
		}
	}
	
	
	/// <summary>
	/// Creates a single silence effect on the centre anchor. While mSilenceObj exists, HeroAttack
	/// will not arm skills, and HeroSilenceEnd removes the effect after 5 seconds.
	/// </summary>
	public void EnemySilence()
	{
		if(mSilenceObj == null)
		{
			GameObject _silenceObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SilenceEffectBase", "");
			_silenceObj.transform.parent = mMainController.mAnchor_Center;
			_silenceObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			
			mSilenceObj = _silenceObj;
			_silenceObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
			_silenceObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
			_silenceObj.GetComponent<UIFollowTarget>().target = mSilencePos.transform;
			
			Invoke("HeroSilenceEnd", 5.0f);
		}
	}
	
	public void HeroSilenceEnd()
	{
		// Destroying the object makes mSilenceObj compare equal to null under Unity's object
		// equality, which re-enables skills.
		if(mSilenceObj != null)
		{
			Destroy(mSilenceObj);
		}
	}
}
