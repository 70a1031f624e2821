/*
 * Runs an enemy combatant that fights the units in mMainController.mWantedController.mHeroObj. One
 * second after Start, StartUpdate enables play, starts a periodic HP regeneration loop and picks a
 * target. FindTarget, trigger contacts and HeroAttack choose between chasing, wandering and
 * attacking. HeroAttack rolls whether the next swing is a skill; AttackTiming then either
 * dispatches the skill to mWantedSkillController or runs HeroNormalAttack, and AttackEnd schedules
 * SettingAttack or a new search. SubHp applies reductions, reflection and shields before lowering
 * mCurrHp and calling HeroDie at zero. Stun, silence, regeneration and the attack loop are all
 * timed with Invoke, so those string method names must match the methods here.
 */
using UnityEngine;
using System.Collections.Generic;

public class csHeroEnemyController : csHeroBase
{
	/// <summary>
	/// True while a stun is active; StunSetting sets it and RefreshStun clears it three seconds
	/// later.
	/// </summary>
	public bool		mIsStun;
	/// <summary>
	/// Blocks a new stun from being applied: it is set together with mIsStun and cleared only by
	/// DealyStun, three seconds after the stun ends.
	/// </summary>
	public bool		mStunDelay;

	/// <summary>
	/// Shows mCurrHp / mMaxHp as a 0..1 fraction, refreshed after every HP change in this class.
	/// </summary>
	public UISlider		mHpSlider;

	/// <summary>
	/// When true, RefreshStun starts a new target search once the stun wears off; StunSetting sets
	/// it back to true on each stun.
	/// </summary>
	public bool		mStunFindTarget = true;


	/// <summary>
	/// Interval in seconds between DavilRefreshHp ticks.
	/// </summary>
	float 		mHpRefreshTime = 5;
	/// <summary>
	/// Flat HP restored on each regeneration tick.
	/// </summary>
	int			mRefreshHpValue = 500000;
	// Use this for initialization
	void Start ()
	{
		// Play starts one second after the object starts; until StartUpdate runs, Update, the
		// trigger handler and FindTarget all return early because mIsPlay is false.
		Invoke("StartUpdate",1);
	}

	/// <summary>
	/// Self-rescheduling regeneration tick. Each call queues the next one mHpRefreshTime seconds
	/// later, so the loop runs until mRefreshHp is false, and then it stops for good because
	/// nothing is rescheduled.
	/// </summary>
	void DavilRefreshHp()
	{
		if(!mRefreshHp)
		{
			return;
		}
		
		// While heal resistance is active the tick restores nothing but keeps the loop alive, so
		// regeneration resumes once the resist ends.
		if(mMainController.mWantedSkillController.mHealResist)
		{
			Invoke("DavilRefreshHp",mHpRefreshTime);
			return;
		}
		if(mCurrHp < mMaxHp)
		{
			float per = 0.01f;
			float refreshHp = mMaxHp * per;
			refreshHp = Mathf.Ceil(refreshHp);
			// The amount actually added is the flat mRefreshHpValue; with mMaxHp 2,000,000 and
			// mCurrHp 1,800,000 the tick lands at 2,300,000 and is then clamped back to mMaxHp.
			refreshHp = mRefreshHpValue;
			mCurrHp += (int)refreshHp;
			if(mCurrHp > mMaxHp)
			{
				mCurrHp = mMaxHp;
			}
			mHpSlider.value = (float)mCurrHp /(float)mMaxHp;
			float value = mHpSlider.value;
			// The percentage label truncates: a slider value of 0.996 shows "99%".
			mWantedHpLabel.text = ((int)(value * 100)).ToString() + "%";
		}
		else
		{
			mCurrHp = mMaxHp;
		}
		
		Invoke("DavilRefreshHp",mHpRefreshTime);
	}
	
	/// <summary>
	/// Entry point of the fight, called through Invoke from Start. It enables play, begins the
	/// regeneration loop and makes the first target choice.
	/// </summary>
	public override void StartUpdate()
	{
		mIsPlay = true;
		Invoke("DavilRefreshHp",mHpRefreshTime);
		FindTarget();
	}
	// Update is called once per frame
	void Update ()
	{
		// Nothing moves before play starts or after death; the movement states below are exclusive
		// in practice because the code that sets one clears the others.
		if(!mIsPlay)			return;
		if(mDie)				return;
	
		HeroThouch();
		if(mMoveState)
		{
			MoveToTartget();
		}
		if(mRandomMoveState)
		{
			MoveToRandom();
		}
		if(mWhirlwindState)
		{
			WhirlwindMove();
		}
	}

	/// <summary>
	/// Reacts to touching a unit tagged "hero" or a wall. Contacts are ignored while an attack is
	/// in progress, and a hero only counts while its x lies strictly between -1.71 and 1.71.
	/// </summary>
	void OnTriggerEnter2D (Collider2D other)
	{
		if(!mIsPlay)			return;
		if(mIsAttack)			return;
		if(mDie)				return;
		
		if(other.tag == "hero")
		{
			// Standing still with no target: the first eligible hero touched becomes the target
			// and is attacked, facing right when it is to the right of this unit.
			if(!mMoveState)
			{
				if(mSelectEnemy == null)
				{
					Vector3 posi = other.gameObject.transform.position;
					if(posi.x > -1.71f && posi.x < 1.71f)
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
			else
			{
				// Already chasing: only touching the chosen target matters, and the attack starts
				// only if the distance from this unit's local position to mMoveTargetPos is under
				// mRange.
				if(mSelectEnemy != null)
				{
					Vector3 posi = other.gameObject.transform.position; 
					if(posi.x > -1.71f && posi.x < 1.71f)
					{
						if(other.gameObject == mSelectEnemy)
						{
							float dis = Vector2.Distance(transform.localPosition, mMoveTargetPos);
							if(dis < mRange)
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
		}
		else if(other.tag == "Wall" && !mIsAttack) 
		{
			mMoveState = false;
			mMoveTargetPos = new Vector3(0,0,0);
			mRandomMoveState = false;
			mMoveRandomPos = new Vector3(0,0,0);
			FindTarget();
		}
		
	}

	/// <summary>
	/// Turns to face the given side (y rotation 0 for true, 180 for false), then chases, retargets
	/// or starts a swing. Distance is measured horizontally only: the target's y is replaced with
	/// this unit's y, so a target 0.4 to the side and 3 above counts as 0.4 away.
	/// </summary>
	public override void HeroAttack (bool _direction)
	{
		if(mDie)
		{
			return;
		}
		if(_direction) 
		{
			mDirection = true;
			mCurrentDir = true;
			transform.rotation = Quaternion.Euler (0,0,0);
		}
		else
		{
			mDirection = false;
			mCurrentDir = false;
			transform.rotation = Quaternion.Euler (0,180,0);
		}
		if(mSelectEnemy != null)
		{
			if(mSelectEnemy.GetComponent<csHeroBase>().mDie)
			{
				// A dead target is dropped after half a second through FindTarget instead of being
				// swung at.
				Invoke("FindTarget",0.5f);
				return;
			}
			
			Vector2 posi = mSelectEnemy.transform.position;
			posi.y = transform.position.y;
			float dis = Vector2.Distance(posi,transform.position);
			// Out of range: store the target position as the move goal and chase; Update then
			// calls MoveToTartget each frame.
			if(dis > mRange)
			{
				mMoveTargetPos = posi;
				mMoveState = true;
				mIsAttack = false;
				return;
			}
			else	// 최근접
			{
				// Random.Range with int arguments returns an int from 0 to 99, so mSkillPer 25
				// gives a 25 in 100 skill chance and mSkillPer 0 never rolls a skill.
				// mSkill82State forces the skill roll regardless.
				float random = Random.Range(0,100);
				float skill = mSkillPer;
				if(random < skill || mSkill82State)
				{
					// Skills are blocked while mAngelSkillOff is set or a silence effect is shown.
					// Some keys add their own condition, such as Skill_4 and Skill_57 only when no
					// healing field exists and Skill_42 only when mAttackPlusAdd is not positive;
					// any key not listed always qualifies.
					if(!mAngelSkillOff && mSilenceObj == null)
					{
						if(mSkillKey == "Skill_4")
						{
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
						else if(mSkillKey == "Skill_42")
						{
							if(mAttackPlusAdd <= 0)
							{
								mIsSkill = true;
							}							
						}
						else if(mSkillKey == "Skill_46")
						{
							if(mSkillSpeedUpState)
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
						else if(mSkillKey == "Skill_62")
						{
							if(mImmortalityState)
							{
								mIsSkill = true;
							}
						}
						else
						{
							mIsSkill = true;
						}
						if(mSkillKey == "Skill_10")
						{
							// Skill_10 plays its attack animation at four times normal speed;
							// AttackEnd restores the speed when the repeat chain finishes.
							mAnimation.mAnimator.speed = 4;
						}
					}
				}
				// The swing starts whether or not a skill was chosen; AttackTiming later reads
				// mIsSkill to decide what the hit does.
				mIsAttack = true;
				mAnimation.PlayAttack();
			}
		}
	}
	
	/// <summary>
	/// Resolves the hit of the current swing. With a target, a non-skill swing becomes
	/// HeroNormalAttack. Without a target, only a pending skill does anything, and that branch
	/// handles fewer skill keys than the targeted one.
	/// </summary>
	public override void AttackTiming ()
	{
		if(mDie)
		{
			return;
		}
		
		if(mSelectEnemy != null)
		{
			if(!mIsSkill)
			{
				HeroNormalAttack();
				return;
			}
			
			// When the player-stored "Boss_Skill_7" value is "Y", the skill is cancelled, the
			// Skill_10 repeat counter is reset and a normal attack is made instead, unless an
			// absolute effect is active.
			string silence = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
			if(silence == "Y" && mAbsoluteObj == null)
			{
				mIsSkill = false;
				mCurrentAgainAttack = 0;
				HeroNormalAttack();
				return;
			}
			
			// The start sound, map animation and start effect play only on the first cast, so
			// Skill_10 repeats do not replay them.
			if(mCurrentAgainAttack == 0)
			{
				// sound
				csBGMManager.PlayEffect("Sound_1_01_skill_activate");
				// skill start effect
				mMainController.mWantedController.mMapAnim.SetTrigger("Skill");
				GameObject skillEffect = csGameObjectManager.GetInstance().
					GetGameObjectFromPrefabString("etc/Fx_SkillStart",string.Empty);
				skillEffect.transform.position = transform.position;				
			}
			bool cri = false;
			// 크확률
			float cRnd = Random.Range(0.0f,100.0f);
			// Crit chance is mCri plus the positive bonuses, capped at 90. Crit bonus damage is
			// based on the raw mAttack: with mAttack 1000, crit chance 30 + 70 capped to 90, and
			// mAllCriValueAdd 0.2, criPer is 0.7 and the crit adds 700. That is added after
			// AttackDamageSetting.
			int wantdAtt = mAttack;
			float criPer = 0.5f;
			float wantCri = mCri;
			if(mAllCriAdd > 0)
			{
				wantCri += mAllCriAdd;
			}
			
			if(mAllCriAddSkill > 0)
			{
				wantCri += mAllCriAddSkill;
			}
			
			if(wantCri > 90)
			{
				wantCri = 90;
			}
			int addCriDamage = 0;
			if(cRnd < wantCri)
			{
				if(mAllCriValueAdd > 0)
				{
					criPer += mAllCriValueAdd;
				}
				
				
				if(mSkill_50_CriAtkAdd > 0)
				{
					criPer += mSkill_50_CriAtkAdd;
				}
				
				cri = true;
				addCriDamage = (int)(wantdAtt * criPer);
			}
			wantdAtt = AttackDamageSetting(mAttack);
			wantdAtt += addCriDamage;
			int addDamage = AddDamage();
			// Clearing the flag here means the next swing is normal unless HeroAttack or the
			// Skill_10 chain in AttackEnd sets it again.
			mIsSkill = false;
			
			if(mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3")
			{
				// 아군 HP확인 젤 낮은놈에게 힐을준다.
				List<GameObject> mHeroObj = mMainController.mWantedController.mHeroObj;
				// Picks the mHeroObj entry with the lowest mCurrHp / mMaxHp ratio, starting from
				// index 0. Ties keep the earlier index because the comparison is strict: ratios
				// 0.8, 0.5, 0.5 select index 1.
				int lowSave = 0;
				for(int i=1;i<mHeroObj.Count;i++)
				{
					int inMax = mHeroObj[i].GetComponent<csHeroBase>().mMaxHp;
					int inCurr = mHeroObj[i].GetComponent<csHeroBase>().mCurrHp;

					int saveMax = mHeroObj[lowSave].GetComponent<csHeroBase>().mMaxHp;
					int saveCurr = mHeroObj[lowSave].GetComponent<csHeroBase>().mCurrHp;

					float than = (float)inCurr / (float)inMax;
					float save = (float)saveCurr / (float)saveMax;
					if(than < save)
					{
						lowSave = i;	
					}
				}
				mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey
					,mHeroObj[lowSave],wantdAtt,mHealerHealAdd,null,mWantedState);
			}
			else if(mSkillKey == "Skill_4")
			{
				// 아군 HP확인 젤 낮은놈에게 힐을준다.
				List<GameObject> mHeroObj = mMainController.mWantedController.mHeroObj;
				int lowSave = 0;
				for(int i=1;i<mHeroObj.Count;i++)
				{
					int inMax = mHeroObj[i].GetComponent<csHeroBase>().mMaxHp;
					int inCurr = mHeroObj[i].GetComponent<csHeroBase>().mCurrHp;
					
					int saveMax = mHeroObj[lowSave].GetComponent<csHeroBase>().mMaxHp;
					int saveCurr = mHeroObj[lowSave].GetComponent<csHeroBase>().mCurrHp;
					
					float than = (float)inCurr / (float)inMax;
					float save = (float)saveCurr / (float)saveMax;
					if(than < save)
					{
						lowSave = i;	
					}
				}
				// Same lowest-ratio choice as the heal above, but this unit is passed as the extra
				// argument, which the heal key variants above leave null.
				mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey
					,mHeroObj[lowSave],wantdAtt,mHealerHealAdd,this,mWantedState);
			}
			else if(mSkillKey == "Skill_37") 
			{
				mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey
					,null,wantdAtt,mHealerHealAdd,null,mWantedState);
			}
			else if(mSkillKey == "Skill_5" || mSkillKey == "Skill_6" ||  mSkillKey == "Skill_7")
			{
				mMainCam.GetComponent<Animator>().SetTrigger("shake");
				mMainController.mWantedSkillController.ActionSkillBash(mSkillKey
					,mCurrentDir,mSelectEnemy,gameObject,wantdAtt,cri,addDamage);
			}
			else if(mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23")
			{
				if(mSkillKey == "Skill_23")
				{
					mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey
						,wantdAtt,gameObject
						,null,cri,true,addDamage,mDarkThunderAdd);
				}
				else
				{
					mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey
						,wantdAtt,gameObject
						,null,cri,true,addDamage);
				}
			}
			else if(mSkillKey == "Skill_8" || mSkillKey == "Skill_9" 
				|| mSkillKey == "Skill_10" || mSkillKey == "Skill_11")
			{
				mMainCam.GetComponent<Animator>().SetTrigger("shake");
				float add = 0;
				if(mSkillKey == "Skill_9")
				{
					add = mDarkSwordAuraAdd;
				}
				else if(mSkillKey == "Skill_10")
				{
					add = mAgainSwordAuraAdd;
				}
				else if(mSkillKey == "Skill_11")
				{
					add = mLightSwordAuraAdd;
				}
				mMainController.mWantedSkillController.ActionSkillSwordAura(mSkillKey
					,mCurrentDir ,gameObject,wantdAtt,cri,addDamage,add,mWantedState);
				
				// Each Skill_10 cast counts toward mMaxAgainAttack; AttackEnd compares the two to
				// continue or end the chain.
				if(mSkillKey == "Skill_10")
				{
					mCurrentAgainAttack++;
				}
			}
			else if(mSkillKey == "Skill_27" || mSkillKey == "Skill_28")
			{
				mMainCam.GetComponent<Animator>().SetTrigger("shake");
				mMainController.mWantedSkillController.ActionSkillEtc(mSkillKey,wantdAtt,gameObject,cri,mSelectEnemy,0,mWantedState);
			}
			else if(mSkillKey == "Skill_12" || mSkillKey == "Skill_13") 
			{
				csBGMManager.PlayEffect("Sound_1_09_skill_whirlwind");
				// 스킬 데이터
				string data = csGameInfoController.GetInstance().
					GetItemXmlInfo("Skill",mSkillKey,"SkillPer");
				// The table value is read as a percentage and rounded up to a whole multiplier.
				// For example "150" becomes 1.5, then 2, so the whirlwind deals ceil(wantdAtt *
				// 2).
				float per = float.Parse(data);
				per *= 0.01f;
				per = Mathf.Ceil(per);
				
				mWhirlwindObj = csGameObjectManager.GetInstance().
					GetGameObjectFromPrefabString("skill/skill_Whirlwind",string.Empty);
				mWhirlwindObj.transform.parent = transform;
				mWhirlwindObj.transform.localScale= new Vector3(3.8f,3.8f,1);
				mWhirlwindObj.transform.localPosition = Vector3.zero;
				// The whirlwind object replaces the visible sprite and is parented to this unit.
				mHeroImageObj.SetActive(false);
				
				int addAtt = (int)Mathf.Ceil(wantdAtt * per);	// 계산
				mWhirldwindPos = Vector3.zero;				
				mWhirlwindObj.GetComponent<csWhirlwindController>().
					ShowWhirlwind(addAtt,gameObject,cri,addDamage,true,true);
				
				// While whirlwind is active, FindTarget returns at once and Update runs
				// WhirlwindMove instead of normal movement.
				mWhirlwindState = true;
				mIsAttack = false;
				mRandomMoveState = false;
				mMoveState = false;
				
			}
			else if(mSkillKey == "Skill_33")
			{
				mMainCam.GetComponent<Animator>().SetTrigger("shake");
				List<GameObject> allList = new List<GameObject>();
				allList.Add(gameObject);
				mMainController.mWantedSkillController.ActionShield(mSkillKey,allList,gameObject,mWantedState);
			}
			else if(mSkillKey == "Skill_40") 
			{
				mMainController.mWantedSkillController.ActionSkillAggro(mSkillKey,gameObject);
			}
			else if(mSkillKey == "Skill_42")
			{
				mMainController.mWantedSkillController.ActionSkillEtc(mSkillKey,wantdAtt,gameObject,cri,mSelectEnemy,addDamage,mWantedState);
			}
			else if(mSkillKey == "Skill_46")
			{
				mMainController.mWantedSkillController.ActionSpeedUp(this);
			}
			else if(mSkillKey == "Skill_24")
			{
				mMainCam.GetComponent<Animator>().SetTrigger("shake");
				mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey
					,wantdAtt,gameObject
					,mSelectEnemy,cri,true,
					addDamage,mMeteorAdd,mWantedState);
			}
			else if(mSkillKey == "Skill_55")
			{
				List<GameObject> allList = new List<GameObject>();
				allList.Add(gameObject);
				mMainController.mWantedSkillController.ActionShield(mSkillKey,allList,gameObject,mWantedState);
			}
			else if(mSkillKey == "Skill_62")
			{
				List<GameObject> allList = new List<GameObject>();
				allList.Add(gameObject);
				mMainController.mWantedSkillController.ActionShield(mSkillKey,allList,gameObject,mWantedState);
			}
		}
		else
		{
			// Without a target, the same silence override applies; the normal attack it falls back
			// to deals no damage because HeroNormalAttack checks mSelectEnemy.
			string silence = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
			if(silence == "Y" && mAbsoluteObj == null)
			{
				mIsSkill = false;
				mCurrentAgainAttack = 0;
				HeroNormalAttack();
				return;
			}
			if(mIsSkill)
			{
				if(mCurrentAgainAttack == 0)
				{
					// skill start effect
					mMainController.mWantedController.mMapAnim.SetTrigger("Skill");
					GameObject skillEffect = csGameObjectManager.GetInstance().
						GetGameObjectFromPrefabString("etc/Fx_SkillStart",string.Empty);
					skillEffect.transform.position = transform.position;										
				}

				bool cri = false;
				// 크확률
				float cRnd = Random.Range(0.0f,100.0f);
				int wantdAtt = mAttack;
				float criPer = 0.5f;
				float wantCri = mCri;
				// 크리 확률 증가
				if(mAllCriAdd > 0)
				{
					wantCri += mAllCriAdd;
				}
				
				if(mAllCriAddSkill > 0)
				{
					wantCri += mAllCriAddSkill;
				}
				
				if(wantCri > 90)
				{
					wantCri = 90;
				}
				int addCriDamage = 0;
				if(cRnd < wantCri)
				{
					if(mAllCriValueAdd > 0)
					{
						criPer += mAllCriValueAdd;
					}
					
					
					if(mSkill_50_CriAtkAdd > 0)
					{
						criPer += mSkill_50_CriAtkAdd;
					}
					
					cri = true;
					addCriDamage = (int)(wantdAtt * criPer);
				}
				wantdAtt = AttackDamageSetting(mAttack);
				wantdAtt += addCriDamage;
				int addDamage = AddDamage();

				mIsSkill = false;
				if(mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3")
				{
					// 아군 HP확인 젤 낮은놈에게 힐을준다.
					List<GameObject> mHeroObj = mMainController.mWantedController.mHeroObj;
					int lowSave = 0;
					for(int i=1;i<mHeroObj.Count;i++)
					{
						int inMax = mHeroObj[i].GetComponent<csHeroBase>().mMaxHp;
						int inCurr = mHeroObj[i].GetComponent<csHeroBase>().mCurrHp;
						
						int saveMax = mHeroObj[lowSave].GetComponent<csHeroBase>().mMaxHp;
						int saveCurr = mHeroObj[lowSave].GetComponent<csHeroBase>().mCurrHp;
						
						float than = (float)inCurr / (float)inMax;
						float save = (float)saveCurr / (float)saveMax;
						if(than < save)
						{
							lowSave = i;	
						}
					}
					mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey
						,mHeroObj[lowSave],wantdAtt,mHealerHealAdd,null);					
				}
				else if(mSkillKey == "Skill_4")
				{
					// 아군 HP확인 젤 낮은놈에게 힐을준다.
					List<GameObject> mHeroObj = mMainController.mWantedController.mHeroObj;
					int lowSave = 0;
					for(int i=1;i<mHeroObj.Count;i++)
					{
						int inMax = mHeroObj[i].GetComponent<csHeroBase>().mMaxHp;
						int inCurr = mHeroObj[i].GetComponent<csHeroBase>().mCurrHp;
						
						int saveMax = mHeroObj[lowSave].GetComponent<csHeroBase>().mMaxHp;
						int saveCurr = mHeroObj[lowSave].GetComponent<csHeroBase>().mCurrHp;
						
						float than = (float)inCurr / (float)inMax;
						float save = (float)saveCurr / (float)saveMax;
						if(than < save)
						{
							lowSave = i;	
						}
					}
					mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey
						,mHeroObj[lowSave],wantdAtt,mHealerHealAdd,this);
				}
				else if(mSkillKey == "Skill_37") 
				{
					mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey
						,null,wantdAtt,mHealerHealAdd,null);
				}
				else if(mSkillKey == "Skill_5" || mSkillKey == "Skill_6" ||  mSkillKey == "Skill_7")
				{
					mMainCam.GetComponent<Animator>().SetTrigger("shake");
					mMainController.mWantedSkillController.ActionSkillBash(mSkillKey
						,mCurrentDir,mSelectEnemy,gameObject,wantdAtt,cri,addDamage);
				}
				else if(mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23")
				{
					mMainCam.GetComponent<Animator>().SetTrigger("shake");
					if(mSkillKey == "Skill_23")
					{
						mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey
							,wantdAtt,gameObject
							,null,cri,true,addDamage,mDarkThunderAdd);
					}
					else
					{
						mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey
							,wantdAtt,gameObject
							,null,cri,true,addDamage);
					}
				}
				else if(mSkillKey == "Skill_8" || mSkillKey == "Skill_9" || mSkillKey == "Skill_10" || mSkillKey == "Skill_11")
				{
					float add = 0;
					if(mSkillKey == "Skill_9")
					{
						add = mDarkSwordAuraAdd;
					}
					else if(mSkillKey == "Skill_10")
					{
						add = mAgainSwordAuraAdd;
					}
					else if(mSkillKey == "Skill_11")
					{
						add = mLightSwordAuraAdd;
					}
					mMainCam.GetComponent<Animator>().SetTrigger("shake");
					mMainController.mWantedSkillController.ActionSkillSwordAura(mSkillKey
						,mCurrentDir ,gameObject,wantdAtt,cri,addDamage,add);
					
					if(mSkillKey == "Skill_10")
					{
						mCurrentAgainAttack++;
					}
				}
				else if(mSkillKey == "Skill_27" || mSkillKey == "Skill_28")
				{
					mMainCam.GetComponent<Animator>().SetTrigger("shake");
					mMainController.mWantedSkillController.ActionSkillEtc(mSkillKey,wantdAtt,gameObject,cri,mSelectEnemy);
				}
				else if(mSkillKey == "Skill_12" || mSkillKey == "Skill_13") 
				{
					csBGMManager.PlayEffect("Sound_1_09_skill_whirlwind");
					// 스킬 데이터
					string data = csGameInfoController.GetInstance().
						GetItemXmlInfo("Skill",mSkillKey,"SkillPer");
					float per = float.Parse(data);
					per *= 0.01f;
					per = Mathf.Ceil(per);
					
					mWhirlwindObj = csGameObjectManager.GetInstance().
						GetGameObjectFromPrefabString("skill/skill_Whirlwind",string.Empty);
					mWhirlwindObj.transform.parent = transform;
					mWhirlwindObj.transform.localScale= new Vector3(3.8f,3.8f,1);
					mWhirlwindObj.transform.localPosition = Vector3.zero;
					mHeroImageObj.SetActive(false);
					
					int addAtt = (int)Mathf.Ceil(wantdAtt * per);	// 계산
					mWhirldwindPos = Vector3.zero;				
					mWhirlwindObj.GetComponent<csWhirlwindController>().
						ShowWhirlwind(addAtt,gameObject,cri,addDamage,true,true);
					
					
					mWhirlwindState = true;
					mIsAttack = false;
					mRandomMoveState = false;
					mMoveState = false;
					
				}
				else if(mSkillKey == "Skill_33")
				{
					mMainCam.GetComponent<Animator>().SetTrigger("shake");
					List<GameObject> allList = new List<GameObject>();
					allList.Add(gameObject);
					mMainController.mWantedSkillController.ActionShield(mSkillKey,allList,gameObject,mWantedState);
				}
				else if(mSkillKey == "Skill_40") 
				{
					mMainController.mWantedSkillController.ActionSkillAggro(mSkillKey,gameObject);
				}
				else if(mSkillKey == "Skill_42")
				{
					mMainController.mWantedSkillController.ActionSkillEtc(mSkillKey,wantdAtt,gameObject,cri,mSelectEnemy,addDamage,true);
				}
				else if(mSkillKey == "Skill_46")
				{
					mMainController.mWantedSkillController.ActionSpeedUp(this);
				}
			}
		}
	}
		
	/// <summary>
	/// Plain hit on the target, or on every unit within 0.3 of it when mSwordSplashDamage is set.
	/// Damage comes from the same crit roll and AttackDamageSetting used by skills, and an optional
	/// stun roll is passed on to SubHp.
	/// </summary>
	private void HeroNormalAttack()
	{
		// 크확률
		bool cri = false;
		float cRnd = Random.Range(0.0f,100.0f);
		int wantdAtt = mAttack;
		float criPer = 0.5f;
		float wantCri = mCri;
		if(mAllCriAdd > 0)
		{
			wantCri += mAllCriAdd;
		}
		
		if(mAllCriAddSkill > 0)
		{
			wantCri += mAllCriAddSkill;
		}
		
		if(wantCri > 90)
		{
			wantCri = 90;
		}
		
		int addCriDamage = 0;
		if(cRnd < wantCri)
		{
			// 크리 데미지 1.5
			if(mAllCriValueAdd > 0)
			{
				criPer += mAllCriValueAdd;
			}
			
			
			if(mSkill_50_CriAtkAdd > 0)
			{
				criPer += mSkill_50_CriAtkAdd;
			}
			
			cri = true;
			addCriDamage = (int)(wantdAtt * criPer);
		}
		wantdAtt = AttackDamageSetting(mAttack);
		wantdAtt += addCriDamage;
		int addDamage = AddDamage();
		// 기절 확률
		bool stun = false;
		if(mStunPerAdd > 0)
		{
			// Stun roll uses an int from 0 to 99 and includes equality, so mStunPerAdd 10 stuns on
			// 11 of 100 rolls.
			float sRnd = Random.Range(0,100);
			if(sRnd <= mStunPerAdd)
			{
				stun = true;
			}
		}
		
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
			csHeroBase saveDummy = mSelectEnemy.GetComponent<csHeroBase>();

			if(cri)
			{
				GameObject effect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectCri",string.Empty);
				effect.transform.position = transform.position;					
				mMainCam.GetComponent<Animator>().SetTrigger("shake");
			}
			if(mSwordSplashDamage)
			{
				// Splash includes the target itself, which is at distance 0. Units within 0.3 of
				// it are hit at full damage, and life steal runs once per unit hit.
				List<GameObject> allList = mMainController.mWantedController.mHeroObj;
				for(int i=0;i<allList.Count;i++)
				{
					if(allList[i] != null)
					{
						if(mSelectEnemy != null)
						{
							float dis = Vector2.Distance(mSelectEnemy.transform.position,allList[i].transform.position);
							if(dis <= 0.3f)
							{
								csHeroBase damageDummy = allList[i].GetComponent<csHeroBase>();
								// 범위공격하기
								int inDamage = wantdAtt;
								if(mSkillKey_1 == "Skill_28" || mSkillKey_2 == "Skill_28")
								{
									SkillBloodSucking(inDamage);	
								}
								damageDummy.SubHp(inDamage,cri,gameObject,false,false,0.2f,stun);
							}
						}
					}
				}
			}
			else
			{
				int inDamage = wantdAtt;
				if(mSkillKey_1 == "Skill_28" || mSkillKey_2 == "Skill_28")
				{
					SkillBloodSucking(inDamage);	
				}
				saveDummy.SubHp(inDamage,cri,gameObject,false,false,0.2f,stun);
			}
			
			if(mSelectEnemy != null)
			{
				GameObject sLashEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultSlashEffect",string.Empty);
				sLashEffect.transform.position = mSelectEnemy.transform.position;					
			}
		}
	}

	/// <summary>
	/// Adds percentage bonuses to the base attack, each a fraction of mAttack rounded up on its
	/// own. With mAttack 1000, mAllAttAdd 0.15 and mDamageUp 0.1, the result is 1000 + 150 + 100 =
	/// 1250. The last bonus uses _att, which equals mAttack for every caller here.
	/// </summary>
	private int AttackDamageSetting(int _att)
	{
		int result = _att;
		
		if(mSkill_51_AtkAdd > 0 && mMoneyState)
		{
			float addPer = mSkill_51_AtkAdd;
			// mAngelSkillOffValue is added to the multiplier in both this block and the next one,
			// so it can count twice when mMoneyState is set.
			if(mAngelSkillOff)
			{
				addPer += mAngelSkillOffValue;
			}
			float saveAttack = (mAttack * addPer);
			saveAttack = Mathf.Ceil(saveAttack);
			result += (int)saveAttack;
		}
		
		// This block also runs when only mAngelSkillOffValue is positive, but that value only has
		// an effect while mAngelSkillOff is true.
		if(mAllAttAdd > 0 || mAngelSkillOffValue > 0)
		{
			float addPer = mAllAttAdd;
			
			if(mAngelSkillOff)
			{
				addPer += mAngelSkillOffValue;
			}
			
			float saveAttack = (mAttack * addPer);
			saveAttack = Mathf.Ceil(saveAttack);
			result += (int)saveAttack;
		}
		
		if(mMoneyState)
		{
			if(mAllGoldMaxAttAdd > 0)
			{
				float saveAttack = (mAttack * mAllGoldMaxAttAdd);
				saveAttack = Mathf.Ceil(saveAttack);
				result += (int)saveAttack;
			}
		}
		
		if(mDamageUpSkill > 0)
		{
			float saveAttack = (mAttack * mDamageUpSkill);
			saveAttack = Mathf.Ceil(saveAttack);
			result += (int)saveAttack;
		}
		
		if(mFriendAttAdd > 0)
		{
			float saveAttack = (mAttack * mFriendAttAdd);
			saveAttack = Mathf.Ceil(saveAttack);
			result += (int)saveAttack;
		}

		if( mDamageUp > 0)
		{
			float saveAttack = (mAttack * mDamageUp);
			saveAttack = Mathf.Ceil(saveAttack);
			result += (int)saveAttack;
		}
		
		// Bonus applies only at exactly full HP.
		if(mMaxHp == mCurrHp && mHpMaxAtkAdd > 0)
		{
			float saveAttack = (mAttack * mHpMaxAtkAdd);
			saveAttack = Mathf.Ceil(saveAttack);
			result += (int)saveAttack;
		}
		
		if(mSkill72AttAdd > 0)
		{
			float saveAttack = (_att * mSkill72AttAdd);
			saveAttack = Mathf.Ceil(saveAttack);
			result += (int)saveAttack;
		}
		return result;
	}
	
	
	
	/// <summary>
	/// Schedules what follows a swing. Normally it waits mAttackSpeed seconds (half that when
	/// mSkillSpeedUp is set) and then swings again if the target lives, or searches for a new
	/// target otherwise. The IsInvoking checks stop repeated calls from stacking timers.
	/// </summary>
	public override void AttackEnd ()
	{
		if(mDie)
		{
			return;
		}
		
		if(!mIsAgainAttack)
		{
			float speed = mAttackSpeed;
			if(mSkillSpeedUp)
			{
				speed /= 2;
			}
			if(mSelectEnemy != null)
			{
				if(!mSelectEnemy.GetComponent<csHeroBase>().mDie)
				{
					if(!IsInvoking("SettingAttack"))
					{
						Invoke("SettingAttack",speed);
					}
				}
				else
				{
					if(!IsInvoking("AttackEndFindTarget"))
					{
						Invoke("AttackEndFindTarget",speed);
					}
				}
			}
			else
			{
				if(!IsInvoking("AttackEndFindTarget"))
				{
					Invoke("AttackEndFindTarget",speed);
				}
			}
		}
		else
		{
			// Skill_10 repeat chain: replay the attack animation as a skill until
			// mCurrentAgainAttack reaches mMaxAgainAttack. Then restore the animator speed (2
			// while mSpeedUpState, else 1), reset the counter and search after the normal delay.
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
					if(!mSpeedUpState)
					{
						mAnimation.mAnimator.speed = 1;						
					}
					else
					{
						mAnimation.mAnimator.speed = 2;												
					}
					mCurrentAgainAttack = 0;
					if(!IsInvoking("AttackEndFindTarget"))
					{
						Invoke("AttackEndFindTarget",mAttackSpeed);
					}
				}
			}
		}
	}
	

	void AttackEndFindTarget()
	{
		// Skipped while chasing, so a move that began during the delay is not cut short.
		if(!mMoveState && !mDie)
		{
			mIsAttack = false;
			FindTarget();
		}
	}
	
	public override void SettingAttack ()
	{
		// Acts only if mIsAttack is still set; stun, chasing and wandering clear it, which quietly
		// ends the attack loop.
		if(mIsAttack)
		{
			if(mDie)
			{
				return;
			}
			
			if(mSelectEnemy != null) 
			{
				if(mSelectEnemy.GetComponent<csHeroBase>().mDie)
				{
					FindTarget();
				}
				else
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
			}
			else
			{
				FindTarget();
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
	/// Chooses a new target, or starts wandering when none qualifies. Nothing happens during
	/// whirlwind, before play, after death or while chasing. Any pending SettingAttack is cancelled
	/// first so the old attack loop cannot fire against a stale target.
	/// </summary>
	public override void FindTarget ()
	{
		if(mWhirlwindState)
		{
			return;
		}
		
		if(!mIsPlay)
		{
			return;
		}
		
		if(mDie)
		{
			return;
		}
		
		if(mMoveState)
		{
			return;
		}

		if(IsInvoking("SettingAttack"))
		{
			CancelInvoke("SettingAttack");
		}
		
		List<GameObject> allHero = mMainController.mWantedController.mHeroObj;
		List<int>		saveList = new List<int>();
		List<float>		distanceList = new List<float>();
		
		
		// Candidates must be non-null, alive, tagged "hero", within 2 units and have x strictly
		// between -1.7 and 1.7. saveList and distanceList grow in parallel, one entry per
		// candidate.
		if(allHero.Count > 0)
		{
			for(int i=0;i<allHero.Count;i++)
			{
				if(allHero[i] != null)
				{
					csHeroBase dummy = allHero[i].GetComponent<csHeroBase>();
					if(!dummy.mDie)
					{
						if(dummy.tag == "hero")
						{
							float dis = 
								Vector2.Distance(transform.position,allHero[i].transform.position);
							if(dis <= 2)
							{
								if(allHero[i].transform.position.x > -1.7f)
								{
									if(allHero[i].transform.position.x < 1.7f)
									{
										saveList.Add(i);
										distanceList.Add( dis);									
									}
								}
							}
						}
					}
				}
			}
		}
		
		if(saveList.Count > 0)
		{
			int result = 0;
			// FindEnemy returns a position within saveList, which is then mapped back to an index
			// in allHero.
			int saveDis = FindEnemy(distanceList,saveList,0);
			result = saveList [saveDis];
			
			mSelectEnemy = allHero[result ];
			mMoveState = false;
			mRandomMoveState = false;	

			float dis = 
				Vector2.Distance(transform.position,mSelectEnemy.transform.position);
			if(dis <= mRange)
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
				// Target out of range: chase its current position; the trigger handler or a later
				// HeroAttack starts the swing on arrival.
				mIsSelectEnemyMove = true;
				mMoveTargetPos = mSelectEnemy.transform.position;
				mMoveState = true;
				mIsAttack = false;
			}
		}			
		else if(!mRandomMoveState)
		{
			// No candidate: start wandering from a zeroed goal, unless already wandering.
			mMoveRandomPos = new Vector3(0,0,0);
			mRandomMoveState = true;
			mIsAttack = false;
		}
	}
	/// <summary>
	/// Applies incoming damage in a fixed order: flat reduction, a further 20% cut, Skill_73
	/// reduction, Skill_29 reduction, absolute reflection, then the Skill_79 damage-up penalty. The
	/// result goes to a shield if one exists, otherwise to mCurrHp. Example: 1000 physical damage
	/// with mDamageDown 0.3 and _down 0.1 loses 200 to give 800, then 160 more to give 640.
	/// </summary>
	public override void SubHp (int _damage,  bool _cri = false, GameObject _obj = null
	                            , bool _type = false, bool _knockback = false, float _knockvalue = 0.2f,
	                            bool _stun = false , int _plus = 0 , float _down = 0 , bool _ignore = false
	                            , bool _reflect = false , bool _silence = false , bool _damageUp = false )
	{
		if(mDie)
		{
			return;
		}
		
		// A damage-up hit starts the Skill_79 state for that skill's SkillTime seconds; the state
		// itself raises later damage near the end of this method.
		if(_damageUp)
		{
			// skill 79를 구한다
			string skillTime = csGameInfoController.GetInstance().
				GetItemXmlInfo("Skill","Skill_79","SkillTime");
	
			float seconds = float.Parse(skillTime);
			DamageUpStateOn(seconds);
		}
		
		// 피격재질로 바꾸기
		if(!mMaterialChange)
		{
			mMaterialChange = true;
			mRenderer.material = mHitMaterial;
			Invoke("MaterialChange",0.1f);	
		}
		
		// A stun is attempted only when not already stunned, not under absolute, and outside the
		// three-second immunity after the last stun. StunSetting(false) just confirms the
		// unstunned state.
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
		// 침묵
		if(_silence)
		{
			EnemySilence();
		}
		
		// 데미지 감소 로직
		float minusDamage = _damage;
		// The resistance value is a fraction removed from the damage, lowered by _down and never
		// below 0. A resistance of exactly 0 removes nothing. _type selects mDamageDown; otherwise
		// mMagicDamageDown is used.
		if(_type)
		{
			if(mDamageDown != 0)
			{
				float ondown = mDamageDown;
				
				if(_down > 0)
				{
					ondown -= _down;
				}
				if(ondown < 0)
				{
					ondown = 0;
				}
				
				minusDamage *= ondown;
				minusDamage = Mathf.Ceil(minusDamage);
			}
			else
			{
				minusDamage = 0;
			}
			
		}
		else
		{
			if(mMagicDamageDown != 0)
			{
				float ondown = mMagicDamageDown;
				if(_down > 0)
				{
					ondown -= _down;
				}
				if(ondown < 0)
				{
					ondown = 0;
				}
				minusDamage *= ondown;
				minusDamage = Mathf.Ceil(minusDamage);
			}
			else
			{
				minusDamage = 0;
			}
		}
		
		_damage -= (int)minusDamage;
		minusDamage = _damage;
		minusDamage *= 0.2f;
		_damage -= (int)minusDamage;
		
		// Bonus damage is reduced to a quarter, truncated: 10 becomes 2.
		if(_plus > 0)
		{
			float res = _plus * 0.25f;
			_plus = (int)res;
		}
		
		if(mSKill73EnemyDamDown > 0)
		{
			float damageUp = (_damage * mSKill73EnemyDamDown);
			damageUp = Mathf.Ceil(damageUp);
			_damage -= (int)damageUp;
			if(_damage <= 0)
			{
				_damage = 1;
			}
		}
		
		if(mSkillKey_1 == "Skill_29" || mSkillKey_2 == "Skill_29")
		{
			string data = csGameInfoController.GetInstance().
				GetItemXmlInfo("Skill","Skill_29","SkillPer");
			float per = float.Parse(data);
			per *= 0.01f;
			// The percentage is rounded up to the next tenth: "25" becomes 0.25, then 0.3, so 30%
			// of the damage is removed, with at least 1 left.
			per = Mathf.Ceil(per / 0.1f) * 0.1f;
			
			float reflect = (_damage * per);
			reflect = Mathf.Ceil(reflect);
			_damage -= (int)reflect;
			
			if(_damage <= 0)
			{
				_damage = 1;
			}
		}
		
		// 앱솔루트
		if(mAbsoluteObj != null)
		{
			// Absolute sends 70% of the damage back to the attacker. With 640 damage, the attacker
			// takes 640 - 192 = 448, and this unit keeps 640 - 448 = 192. The return call passes
			// _reflect true, and in this SubHp that flag blocks a further reflection.
			if(!_reflect && _obj != null)
			{
				int returnDamage = _damage;
				float returnDam = 0.3f;
				float returnDamage_1 = (returnDamage * returnDam);
				returnDamage_1 = Mathf.Ceil(returnDamage_1);
				
				returnDamage -= (int)returnDamage_1;
				if(returnDamage <= 0)
				{
					returnDamage = 1;
				}
				
				csHeroBase dummy = _obj.GetComponent<csHeroBase>();
				dummy.SubHp(returnDamage,false,gameObject,true,false,0,false,0,0,false,true);
			}
			float absoluteDamage = 0.7f;
			float damage = (_damage * absoluteDamage);
			damage = Mathf.Ceil(damage);
			_damage -= (int)damage;
			if(_damage <= 0)
			{
				_damage = 1;
			}
		}
		
		// Skill_79 state raises incoming damage by its SkillPer, rounded up to the next tenth:
		// "15" becomes 0.2, so 192 becomes 231.
		if(mDamageUpState)
		{
			string data = csGameInfoController.GetInstance().
				GetItemXmlInfo("Skill","Skill_79","SkillPer");
			float per = float.Parse(data);
			per *= 0.01f;
			per = Mathf.Ceil(per / 0.1f) * 0.1f;
			
			float damage = (_damage * per);
			damage = Mathf.Ceil(damage);
			_damage += (int)damage;
		}

		if(_damage < 0)
		{
			_damage = 0;
		}
		// With a shield present, ShieldHeal receives the damage and HP is not lowered here; the
		// slider and the death check still run.
		if(mShieldObj != null)
		{
			ShieldHeal(_damage);
		}
		else
		{
			string showLabelState = csPlayerSecure.GetInstance().GetString("DamageLabelState");
			if(showLabelState == "Y")
			{
				GameObject label = null;
				if(_cri)
				{
					label = csGameObjectManager.GetInstance().
						GetGameObjectFromPrefabString("ui/CriDamageLable",string.Empty);										
				}
				else
				{
					label = csGameObjectManager.GetInstance().
						GetGameObjectFromPrefabString("ui/DamageLabel",string.Empty);					
				}
				
				label.transform.parent = mMainController.mDamagePanel;
				label.transform.localScale = new Vector3(1,1,1);
				label.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
				label.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
				label.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
				label.GetComponent<UIFollowTarget>().mOnecFollow = true;
				if(_plus > 0)
				{
					label.GetComponentInChildren<UILabel>().text = _damage.ToString()  + "[FF0000FF] +" + _plus.ToString();					
				}
				else
				{
					label.GetComponentInChildren<UILabel>().text = _damage.ToString();															
				}
			}
			
			// Bonus damage is subtracted with the main damage but shown separately in red on the
			// label.
			mCurrHp -= (_damage+_plus);
			
			// Immortality keeps HP at 1 instead of letting it reach 0.
			if(mImmortalityObj != null)
			{
				if(mCurrHp <= 0)
				{
					mCurrHp = 1;
				}
			}
		}
		
		mHpSlider.value = (float)mCurrHp /(float)mMaxHp;
		float value = mHpSlider.value;
		mWantedHpLabel.text = ((int)(value * 100)).ToString() + "%";
		if(mCurrHp <= 0)
		{
			mCurrHp = 0;
			// The killer, when known, receives this unit's mMoney before HeroDie runs.
			if(_obj != null)
			{
				_obj.GetComponent<csHeroBase>().AddMoney(mMoney);
			}
			HeroDie();
		}
	}
	
	/// <summary>
	/// Ends a stun three seconds after StunSetting. It starts a further three-second window during
	/// which mStunDelay blocks new stuns, removes the stun effect, and retargets if mStunFindTarget
	/// is set.
	/// </summary>
	public override void RefreshStun()
	{
		mIsStun = false;
		if(!IsInvoking("DealyStun"))
		{
			Invoke("DealyStun",3);
		}
		
		Destroy(mStunObj);
		
		if(mStunFindTarget)
		{
			FindTarget();
		}
	}
	
	public void  DealyStun()
	{
		mStunDelay = false;
	}

	
	/// <summary>
	/// Sets or clears the stun from a hit's result. A stun halts attacking and movement, places the
	/// stun effect once, and restarts the three-second RefreshStun timer so a repeat stun extends
	/// it rather than stacking.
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
				mStunObj = csGameObjectManager.GetInstance().
					GetGameObjectFromPrefabString("etc/Fx_Sturn",string.Empty);
				
				
				Vector3 mobPosi = transform.position;
				
				Sprite mSprite = mAnimation.mMoveSprite[0];
				
				// Effect height comes from the first move sprite's pixel height: 300 px gives 300
				// * 0.01 / 3 - 0.25 = 0.75. This is used as the world y, not an offset from this
				// unit.
				float yY = mSprite.rect.height;
				yY = yY * 0.01f / 3.0f;
				yY -= 0.25f;
				mobPosi.y = yY;
				mStunObj.transform.position = mobPosi;
			}
			mStunFindTarget = true;
			if(IsInvoking("RefreshStun"))
			{
				CancelInvoke("RefreshStun");
			}
			Invoke("RefreshStun",3);
			
		}
	}
	/// <summary>
	/// Runs once because of the mDie guard. It triggers the death animation, destroys the object
	/// after 0.5 s through HeroDestroy, and reports the death to the wanted controller.
	/// </summary>
	public override void HeroDie ()
	{
		if(!mDie)
		{
			mDie = true;
			mAnimation.mAnimator.SetTrigger("Die");
			// 여기서 죽음
			Invoke("HeroDestroy",0.5f);
			mMainController.mWantedController.WantedEnemyDie();
		}
		
	}
	
	
	public override void SkillHeal (int _heal)
	{
		if(mDie)
		{
			return;
		}
		
		// Heal bonus is a fraction rounded up: a 200 heal with mAllHealAdd 0.25 becomes 250.
		if(mAllHealAdd > 0)
		{
			float addHeal = mAllHealAdd;
			addHeal = _heal * addHeal;
			addHeal = Mathf.Ceil(addHeal);
			_heal += (int)addHeal;
		}
		int healInt = _heal;
		string showLabelState = csPlayerSecure.GetInstance().GetString("DamageLabelState");
		if(showLabelState == "Y")
		{
			GameObject label = null;
			label = csGameObjectManager.GetInstance().
				GetGameObjectFromPrefabString("ui/HealLabel",string.Empty);					
			
			label.transform.parent = mMainController.mDamagePanel;
			label.transform.localScale = new Vector3(1,1,1);
			label.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
			label.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
			label.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
			label.GetComponent<UIFollowTarget>().mOnecFollow = true;
			label.GetComponentInChildren<UILabel>().text = "+ " +healInt.ToString();
		}
		
		// Heal is clamped to mMaxHp; the label shows the amount before clamping.
		mCurrHp += healInt;
		if(mCurrHp > mMaxHp)
		{
			mCurrHp = mMaxHp;
		}
		
		mHpSlider.value = (float)mCurrHp /(float)mMaxHp;
		float value = mHpSlider.value;
		mWantedHpLabel.text = ((int)(value * 100)).ToString() + "%";
	}
	

	
	/// <summary>
	/// Shows a silence marker for five seconds. While it exists, HeroAttack chooses no skills.
	/// After HeroSilenceEnd destroys it, Unity's null comparison treats the reference as null, so
	/// the unit can be silenced again.
	/// </summary>
	public void EnemySilence()
	{
		if(mSilenceObj == null)
		{
			GameObject silenceObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SilenceEffectBase",string.Empty);
			silenceObj.transform.parent = mMainController.mAnchor_Center;
			silenceObj.transform.localScale = new Vector3(1,1,1);
			mSilenceObj = silenceObj;
			// UIFolloeTarget
			silenceObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
			silenceObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
			silenceObj.GetComponent<UIFollowTarget>().target = mSilencePos.transform;
			Invoke("HeroSilenceEnd",5);
		}
	}
	
	public void HeroSilenceEnd()
	{
		if(mSilenceObj != null)
		{
			Destroy(mSilenceObj);
		}
	}
	
}
