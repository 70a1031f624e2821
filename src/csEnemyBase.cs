/*
 * Enemy behaviour built on csCharacterBase: targeting and movement, incoming damage, death and
 * rewards, stun and silence effects, health regeneration and boss skills. Movement state lives in
 * the flags mIsMove, mIsTargetMove, mIsAttack and mIsKnockBack. FindTarget, TargetToMove,
 * DistanceCheck, MoveToRandom and the knockback pair set and clear these flags among themselves.
 * SubHp is the damage entry point: it adjusts the amount, updates HP and labels, and on zero HP
 * hands rewards to the attacker and calls EnemyDie. Every timed effect uses MonoBehaviour Invoke
 * by method-name string, so renaming any invoked method silently breaks its timer. Shared state is
 * read and written through mMainController, its enemy-create controller's hero list, and
 * csPlayerSecure string keys.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class csEnemyBase : csCharacterBase
{
	/// <summary>
	/// Caches the sprite's own material so MaterialChange can restore it after a hit flash.
	/// Castles, gold, ore and dragons never get mIsPlay set here. Every other enemy gets it 0.5 s
	/// after Start through PlayStart.
	/// </summary>
	public virtual void Start()
	{
		if (mSprite != null)
		{
			mDefaultMaterial = mSprite.material;
		}
		mHitMaterial = (Resources.Load("Material/HitMaterial_Default", typeof(Material)) as Material);
		if (!mIsCastle && !mIsGold && !mIsOre && !mIsDragon)
		{
			Invoke("PlayStart", 0.5f);
		}
		// Starts the devil-stage regeneration loop. DavilRefreshHp then reschedules itself every 5
		// s.
		if (mIsDevilStage)
		{
			Invoke("DavilRefreshHp", 5f);
		}
	}

	private void DavilRefreshHp()
	{
		if (!mMainController.mSkillController.mHealResist)
		{
			if (mCurrHp < mMaxHp)
			{
				float healRate = 0.05f;
				if (mIsHeaven)
				{
					healRate = 0.02f;
				}
				float healAmount = mMaxHp * healRate;
				// Rounding up makes each tick heal at least 1 HP whenever mMaxHp is positive.
				healAmount = Mathf.Ceil(healAmount);
				mCurrHp += (int)healAmount;
				if (mCurrHp > mMaxHp)
				{
					mCurrHp = mMaxHp;
				}
				mHpBar.SetHpProgressBar(mMaxHp, mCurrHp);
			}
			else
			{
				// At or above max, HP is snapped back to max without redrawing the bar.
				mCurrHp = mMaxHp;
			}
		}
		Invoke("DavilRefreshHp", 5f);
	}

	private void PlayStart()
	{
		mIsPlay = true;
	}

	/// <summary>
	/// For ore, the enemy-create controller's reference is cleared before CreateOreSetting runs.
	/// </summary>
	public virtual void EnemyDestroy()
	{
		if (mHpBar != null)
		{
			UnityEngine.Object.Destroy(mHpBar.gameObject);
		}
		if (mIsOre)
		{
			mMainController.mEnemyCreateController.mOreObj = null;
			mMainController.mEnemyCreateController.CreateOreSetting();
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// mDieState makes repeat calls do nothing. There are separate paths for ordinary enemies,
	/// castles and dragons. Passing _controller true skips notifying mMainController.EnemyDie;
	/// SubHp always passes false.
	/// </summary>
	public virtual void EnemyDie(bool _controller = false)
	{
		if (!mDieState && !mIsCastle && !mIsDragon)
		{
			mDieState = true;
			// This boss test recurs throughout: only bosses that are none of the listed event
			// kinds use the RefreshHp regeneration timer.
			if (mIsBoss && !mChristmasBoss && !mNewYearBoss && !mValentineBoss && !mGoblinBoss && !mQuartzBoss && IsInvoking("RefreshHp"))
			{
				CancelInvoke("RefreshHp");
			}
			if (mIsStun)
			{
				if (IsInvoking("RefreshStun"))
				{
					CancelInvoke("RefreshStun");
				}
				// Ends any stun at once. Clearing mStunFindTarget first keeps RefreshStun from
				// starting a target search.
				mStunFindTarget = false;
				RefreshStun();
			}
			mIsMove = false;
			mIsTargetMove = false;
			if (mAnimation != null)
			{
				mAnimation.mAnimator.SetTrigger("Die");
			}
			else
			{
				// Without an animation there is no Die trigger to follow, so the object is removed
				// 0.5 s later.
				Invoke("EnemyDestroy", 0.5f);
			}
			if (!_controller)
			{
				mMainController.EnemyDie(base.gameObject);
			}
			// Every ordinary enemy death resets the boss silence key and ends the silence, not
			// only a boss death.
			csPlayerSecure.GetInstance().SetString("Boss_Skill_7", "N");
			mMainController.mEnemyCreateController.BossSkillSilenceEnd();
		}
		else if (mIsCastle && !mDieState)
		{
			mDieState = true;
			mMainController.EnemyDie(base.gameObject);
		}
		else if (mIsDragon && !mDieState)
		{
			mDieState = true;
			mDragonMapController.DragonDie();
		}
	}

	/// <summary>
	/// Wanders toward one random x, keeping the current y. The destination is picked only while
	/// mMoveRandomPos is zero. Wave stages narrow the left bound to -1.
	/// </summary>
	public virtual void MoveToRandom()
	{
		if (mMoveRandomPos == Vector3.zero)
		{
			float randomX = 0f;
			if (!mIsWaveStage)
			{
				randomX = UnityEngine.Random.Range(-1.4f, 1.4f);
			}
			else
			{
				randomX = UnityEngine.Random.Range(-1f, 1.4f);
			}
			mMoveRandomPos = new Vector3(randomX, base.transform.position.y, 0f);
		}
		if (mMoveRandomPos.x > base.transform.position.x)
		{
			mDirection = true;
			mCurrDir = true;
			// A y rotation of 0 faces right (+x) and 180 mirrors the enemy to face left.
			// mDirection and mCurrDir are true when facing right.
			base.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
		}
		else
		{
			mDirection = false;
			mCurrDir = false;
			base.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		}
		if (mAnimation != null && mAnimation.mState != "Move")
		{
			mAnimation.PlayMove();
		}
		// Wander speed is a fixed 0.1 units per second; mMoveSpeed only matters when it is zero,
		// which stops the enemy. At 60 fps each call moves about 0.0017 units.
		float step = 0.1f;
		if (mMoveSpeed == 0f)
		{
			step = 0f;
		}
		Vector2 nextPos = Vector2.MoveTowards(new Vector3(base.transform.localPosition.x, base.transform.localPosition.y), mMoveRandomPos, Time.deltaTime * step);
		base.transform.localPosition = new Vector3(nextPos.x, nextPos.y, 0f);
		float distance = Vector2.Distance(base.transform.position, mMoveRandomPos);
		// Once the destination is reached it is reset to zero, so the next call picks a new one.
		if (distance < 0.01f)
		{
			mMoveRandomPos = Vector3.zero;
		}
		// FindTarget may set mIsMove back to true if no hero is near enough.
		mIsMove = false;
		FindTarget();
	}

	/// <summary>
	/// Chases mMoveTargetObj horizontally at mMoveSpeed units per second, ignoring the target's y.
	/// </summary>
	public virtual void TargetToMove()
	{
		if (mMoveTargetObj != null)
		{
			Vector3 position = mMoveTargetObj.transform.position;
			position.y = base.transform.position.y;
			if (position.x > base.transform.position.x)
			{
				mDirection = true;
				mCurrDir = true;
				base.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
			}
			else
			{
				mDirection = false;
				mCurrDir = false;
				base.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
			}
			Vector2 nextPos = Vector2.MoveTowards(new Vector3(base.transform.position.x, base.transform.position.y), position, Time.deltaTime * mMoveSpeed);
			base.transform.position = new Vector3(nextPos.x, nextPos.y, 0f);
			float distance = Vector2.Distance(base.transform.position, position);
			// Attacking needs both conditions: the enemy is inside the x window (-1.67, 1.67) and
			// within mRange of the target.
			if (base.transform.position.x > -1.67f && base.transform.position.x < 1.67f && distance < mRange)
			{
				if (mIsBoss && !mChristmasBoss && !mNewYearBoss && !mValentineBoss && !mGoblinBoss && !mQuartzBoss && IsInvoking("RefreshHp"))
				{
					CancelInvoke("RefreshHp");
				}
				mTargetObj = mMoveTargetObj;
				mIsTargetMove = false;
				mIsMove = false;
				mIsAttack = true;
				if (mAnimation != null)
				{
					mAnimation.PlayAttack(mAttackCount);
				}
			}
		}
		else
		{
			// A destroyed target compares equal to null, so the enemy falls back to wandering. A
			// regular boss also schedules regeneration for 3 s later.
			if (mIsBoss && !mChristmasBoss && !mNewYearBoss && !mValentineBoss && !mGoblinBoss && !mQuartzBoss && !IsInvoking("RefreshHp"))
			{
				Invoke("RefreshHp", 3f);
			}
			mMoveTargetObj = null;
			mTargetObj = null;
			mIsTargetMove = false;
			mIsMove = true;
		}
	}

	/// <summary>
	/// Computes the knockback destination once per knockback, using zero as "not yet set". It
	/// pushes opposite to the facing direction. Example: x 1.0, facing right, mKnockBackValue 0.2
	/// gives a destination of 0.8.
	/// </summary>
	public virtual void KnockBackMove()
	{
		if (mCurrDir)
		{
			if (mKnockBackMove == Vector3.zero)
			{
				mKnockBackMove = new Vector3(base.transform.position.x - mKnockBackValue, base.transform.position.y, base.transform.position.z);
				if (mAnimation != null)
				{
					mAnimation.PlayMove();
				}
			}
		}
		else if (mKnockBackMove == Vector3.zero)
		{
			mKnockBackMove = new Vector3(base.transform.position.x + mKnockBackValue, base.transform.position.y, base.transform.position.z);
			if (mAnimation != null)
			{
				mAnimation.PlayMove();
			}
		}
		// iTween moves only x, at mMoveSpeed + 0.5. On completion it calls KnockBackMoveEnd by
		// name on this object.
		iTween.MoveTo(base.gameObject, iTween.Hash(new object[]
		{
			"x",
			mKnockBackMove.x,
			"Speed",
			mMoveSpeed + 0.5f,
			"easetype",
			iTween.EaseType.easeOutSine,
			"oncomplete",
			"KnockBackMoveEnd",
			"oncompletetarget",
			base.gameObject
		}));
	}

	/// <summary>
	/// Clears the knockback state so the next knockback computes a fresh destination. The enemy
	/// then resumes chasing its previous attack target, or searches for a new one.
	/// </summary>
	private void KnockBackMoveEnd()
	{
		mIsKnockBack = false;
		mKnockBackMove = Vector3.zero;
		if (mTargetObj == null)
		{
			FindTarget();
		}
		else
		{
			mMoveTargetObj = mTargetObj;
			mIsTargetMove = true;
		}
	}

	/// <summary>
	/// Returns at once for a dead enemy. Otherwise it picks the nearest living hero within three
	/// times mRange; for example, mRange 0.5 gives a search radius of 1.5. The hero list is used by
	/// reference and is only read here.
	/// </summary>
	public virtual void FindTarget()
	{
		if (mDieState)
		{
			return;
		}
		List<GameObject> list = new List<GameObject>();
		if (mMainController.mEnemyCreateController.mHeroObj.Count > 0)
		{
			list = mMainController.mEnemyCreateController.mHeroObj;
		}
		if (list.Count > 0)
		{
			int nearestIndex = 0;
			float nearestDistance = 1f;
			bool found = false;
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i] != null)
				{
					csHeroBase component = list[i].GetComponent<csHeroBase>();
					float distance = Vector2.Distance(base.transform.position, list[i].transform.position);
					// A hero without a csHeroBase component still counts as alive.
					if (distance <= mRange * 3f && (component == null || !component.mDie))
					{
						// Index 0 is taken whenever it qualifies, overwriting the starting 1f. A
						// later entry replaces the pick only when strictly nearer than the current
						// best.
						if (i != 0)
						{
							if (nearestDistance > distance)
							{
								nearestDistance = distance;
								nearestIndex = i;
								found = true;
							}
						}
						else
						{
							nearestDistance = distance;
							nearestIndex = i;
							found = true;
						}
					}
				}
			}
			// Christmas, New Year and Goblin bosses never acquire a hero target and always go
			// through the not-found path.
			if (mChristmasBoss || mNewYearBoss || mGoblinBoss)
			{
				found = false;
				mMoveTargetObj = null;
			}
			// When nothing is found and the enemy is not wandering, it either keeps chasing its
			// existing chase target or returns to wandering.
			if (!found)
			{
				if (!mIsMove)
				{
					if (mMoveTargetObj == null)
					{
						if (mIsBoss && !mChristmasBoss && !mNewYearBoss && !mValentineBoss && !mGoblinBoss && !mQuartzBoss && !IsInvoking("RefreshHp"))
						{
							Invoke("RefreshHp", 3f);
						}
						mIsAttack = false;
						mIsMove = true;
						mIsTargetMove = false;
						mTargetObj = null;
						mMoveTargetObj = null;
					}
					else
					{
						mIsTargetMove = true;
						if (mAnimation != null && mAnimation.mState != "Move")
						{
							mAnimation.PlayMove();
						}
					}
				}
			}
			else if (base.transform.position.x > -1.67f && base.transform.position.x < 1.67f)
			{
				float targetDistance = Vector2.Distance(base.transform.position, list[nearestIndex].transform.position);
				// The attack check uses mRange, not the three-times search radius. A hero found
				// between the two distances is chased instead of attacked.
				if (targetDistance <= mRange)
				{
					if (mIsBoss && !mChristmasBoss && !mNewYearBoss && !mValentineBoss && !mGoblinBoss && !mQuartzBoss && IsInvoking("RefreshHp"))
					{
						CancelInvoke("RefreshHp");
					}
					mTargetObj = list[nearestIndex];
					mIsAttack = true;
					mIsMove = false;
					mIsTargetMove = false;
					if (mAnimation != null)
					{
						mAnimation.PlayAttack(mAttackCount);
					}
				}
				else
				{
					// An existing chase target is kept even if a nearer hero was just found.
					if (mMoveTargetObj == null)
					{
						mIsAttack = false;
						mMoveTargetObj = list[nearestIndex];
					}
					mIsTargetMove = true;
					if (mAnimation != null && mAnimation.mState != "Move")
					{
						mAnimation.PlayMove();
					}
				}
			}
			else
			{
				// Outside the x window the enemy can only chase, never start attacking.
				if (mIsBoss && !mChristmasBoss && !mNewYearBoss && !mValentineBoss && !mGoblinBoss && !mQuartzBoss && !IsInvoking("RefreshHp"))
				{
					Invoke("RefreshHp", 3f);
				}
				if (mMoveTargetObj == null)
				{
					mIsAttack = false;
					mMoveTargetObj = list[nearestIndex];
				}
				mIsTargetMove = true;
				if (mAnimation != null && mAnimation.mState != "Move")
				{
					mAnimation.PlayMove();
				}
			}
		}
		else if (mMoveTargetObj == null)
		{
			if (mIsBoss && !mChristmasBoss && !mNewYearBoss && !mValentineBoss && !mGoblinBoss && !mQuartzBoss && !IsInvoking("RefreshHp"))
			{
				Invoke("RefreshHp", 3f);
			}
			mIsAttack = false;
			mIsMove = true;
			mIsTargetMove = false;
			mTargetObj = null;
			mMoveTargetObj = null;
		}
		else
		{
			mIsTargetMove = true;
			if (mAnimation != null && mAnimation.mState != "Move")
			{
				mAnimation.PlayMove();
			}
		}
	}

	/// <summary>
	/// Re-checks the current attack target: faces it, keeps attacking while in range, and otherwise
	/// either drops it or chases it. Regular bosses stop regenerating while they hold a target.
	/// </summary>
	public virtual void DistanceCheck()
	{
		if (mTargetObj != null)
		{
			if (mIsBoss && !mChristmasBoss && !mNewYearBoss && !mValentineBoss && !mGoblinBoss && !mQuartzBoss && IsInvoking("RefreshHp"))
			{
				CancelInvoke("RefreshHp");
			}
			Vector2 targetPos = mTargetObj.transform.position;
			targetPos.y = base.transform.position.y;
			float distance = Vector2.Distance(base.transform.position, targetPos);
			if (targetPos.x > base.transform.position.x)
			{
				mDirection = true;
				mCurrDir = true;
				base.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
			}
			else
			{
				mDirection = false;
				mCurrDir = false;
				base.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
			}
			if (base.transform.position.x > -1.67f && base.transform.position.x < 1.67f)
			{
				if (distance >= mRange)
				{
					// Enemies that must not move (mIsNotMove) drop an out-of-range target and go
					// back to wandering. Zeroing mMoveRandomPos forces a fresh wander destination.
					if (mIsNotMove)
					{
						mIsMove = true;
						mIsAttack = false;
						mTargetObj = null;
						mMoveRandomPos = Vector3.zero;
					}
					else
					{
						mIsAttack = false;
						mIsMove = false;
						mMoveTargetObj = mTargetObj;
						mIsTargetMove = true;
						if (mAnimation != null && mAnimation.mState != "Move")
						{
							mAnimation.PlayMove();
						}
					}
				}
				else if (mAnimation != null)
				{
					mAnimation.PlayAttack(mAttackCount);
				}
			}
			else if (mIsNotMove)
			{
				mIsMove = true;
				mIsAttack = false;
				mTargetObj = null;
				mMoveRandomPos = Vector3.zero;
			}
			else
			{
				mIsAttack = false;
				mIsMove = false;
				mMoveTargetObj = mTargetObj;
				mIsTargetMove = true;
				if (mAnimation != null && mAnimation.mState != "Move")
				{
					mAnimation.PlayMove();
				}
			}
		}
		else
		{
			mIsAttack = false;
			FindTarget();
			// With no target, FindTarget runs first, then a regular boss schedules regeneration if
			// none is pending.
			if (mIsBoss && !mChristmasBoss && !mNewYearBoss && !mValentineBoss && !mGoblinBoss && !mQuartzBoss && !IsInvoking("RefreshHp"))
			{
				Invoke("RefreshHp", 3f);
			}
		}
	}

	/// <summary>
	/// Ends the hit flash started in SubHp. Clearing mMaterialChange lets the next hit flash again.
	/// </summary>
	private void MaterialChange()
	{
		mMaterialChange = false;
		mSprite.material = mDefaultMaterial;
	}

	/// <summary>
	/// Restarts the damage-up timer, so repeated triggers extend the window rather than stacking
	/// timers.
	/// </summary>
	private void DamageUpStateOn(float _time)
	{
		mDamageUpState = true;
		if (IsInvoking("DamageupStateOff"))
		{
			CancelInvoke("DamageupStateOff");
		}
		Invoke("DamageupStateOff", _time);
	}

	private void DamageupStateOff()
	{
		mDamageUpState = false;
	}

	/// <summary>
	/// Order matters here: damage-up is armed before the death check, so it is set even on a dead
	/// enemy. After that come the hit flash, knockback, stun, silence, defence reduction, Halloween
	/// scaling, damage-up bonus, label, HP change, castle persistence and death.
	/// </summary>
	public override void SubHp(int _damage, bool _cri = false, GameObject _obj = null, bool _type = false, bool _knockback = false, float _knockvalue = 0.2f, bool _stun = false, int _plus = 0, float _down = 0f, bool _ignore = false, bool _reflect = false, bool _silence = false, bool _damageUp = false)
	{
		if (_damageUp)
		{
			float damageUpTime = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_79", "SkillTime"));
			DamageUpStateOn(damageUpTime);
		}
		if (mDieState)
		{
			return;
		}
		if (!mMaterialChange && !mIsCastle && mSprite != null)
		{
			mMaterialChange = true;
			mSprite.material = mHitMaterial;
			Invoke("MaterialChange", 0.1f);
		}
		// Bosses, mid-bosses, gold, castles, immobile enemies, enemies already being knocked back
		// and those with mIsKnockBackState off are never knocked back.
		if (_knockback && !mIsBoss && !mIsMiddleBoss && !mIsGold && !mIsKnockBack && !mIsCastle && !mIsNotMove && mIsKnockBackState)
		{
			mIsAttack = false;
			mIsKnockBack = true;
			mIsMove = false;
			mIsTargetMove = false;
			KnockBackMove();
		}
		// A new stun needs: not already stunned, no shield, and no stun delay. StunSetting(false)
		// only writes both stun flags false.
		if (!mIsStun && mShieldObj == null && !mStunDelay)
		{
			StunSetting(_stun);
		}
		if (_silence)
		{
			EnemySilence();
		}
		// _ignore skips defence entirely. _type selects mDamageDown, otherwise mMagicDamageDown.
		// The rate is that value minus _down, floored at 0, and ceil(damage × rate) is subtracted.
		// Example: 100 damage, rate 0.3, _down 0.1 gives 80 damage. A zero defence value removes
		// nothing.
		if (!_ignore)
		{
			float reduce = _damage;
			if (_type)
			{
				if (mDamageDown != 0f)
				{
					float physicalRate = mDamageDown;
					if (_down > 0f)
					{
						physicalRate -= _down;
					}
					if (physicalRate < 0f)
					{
						physicalRate = 0f;
					}
					reduce *= physicalRate;
					reduce = Mathf.Ceil(reduce);
				}
				else
				{
					reduce = 0f;
				}
			}
			else if (mMagicDamageDown != 0f)
			{
				float magicRate = mMagicDamageDown;
				if (_down > 0f)
				{
					magicRate -= _down;
				}
				if (magicRate < 0f)
				{
					magicRate = 0f;
				}
				reduce *= magicRate;
				reduce = Mathf.Ceil(reduce);
			}
			else
			{
				reduce = 0f;
			}
			_damage -= (int)reduce;
		}
		// The Halloween boss ignores _plus and scales damage by the attacker's mClass: SS ×0, S
		// ×0.1, A ×0.8, B ×10, C ×50. Any other class is left unchanged.
		if (mHalloweenBoss)
		{
			_plus = 0;
			if (_obj != null)
			{
				csHeroBase component = _obj.GetComponent<csHeroBase>();
				string mClass = component.mClass;
				if (mClass == "SS")
				{
					_damage = 0;
				}
				else if (mClass == "S")
				{
					_damage = (int)(_damage * 0.1f);
				}
				else if (mClass == "A")
				{
					_damage = (int)(_damage * 0.8f);
				}
				else if (mClass == "B")
				{
					_damage *= 10;
				}
				else if (mClass == "C")
				{
					_damage *= 50;
				}
			}
		}
		// SkillPer is read as a percent on every hit and rounded up to the next tenth. Example:
		// "12" becomes 0.12, then 0.2; 100 damage gains a bonus of 20, giving 120.
		if (mDamageUpState)
		{
			float damageUpRate = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_79", "SkillPer"));
			damageUpRate *= 0.01f;
			damageUpRate = Mathf.Ceil(damageUpRate / 0.1f) * 0.1f;
			float bonus = _damage * damageUpRate;
			bonus = Mathf.Ceil(bonus);
			_damage += (int)bonus;
		}
		// Defence rates above 1 can drive damage negative; this floors it at zero.
		if (_damage < 0)
		{
			_damage = 0;
		}
		// healResist is read from the skill controller only inside the on-screen label branch
		// below. Otherwise it stays false for the HP update.
		bool healResist = false;
		// Labels and the HP bar appear only inside x (-1.65, 1.65), and labels also need the
		// player's "DamageLabelState" set to "Y". A shielded enemy shows a heal label instead of a
		// damage label.
		if (base.transform.position.x > -1.65f && base.transform.position.x < 1.65f)
		{
			string damageLabelState = csPlayerSecure.GetInstance().GetString("DamageLabelState");
			if (damageLabelState == "Y")
			{
				GameObject label = null;
				if (mShieldObj == null)
				{
					if (_cri)
					{
						label = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/CriDamageLable", string.Empty);
					}
					else
					{
						label = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/DamageLabel", string.Empty);
					}
				}
				else
				{
					label = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel", string.Empty);
				}
				label.transform.parent = mMainController.mDamagePanel;
				label.transform.localScale = new Vector3(1f, 1f, 1f);
				label.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
				label.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
				if (mDamagePos != null)
				{
					label.GetComponent<UIFollowTarget>().target = mDamagePos.transform;
				}
				else
				{
					label.GetComponent<UIFollowTarget>().target = mHpBarPos.transform;
				}
				label.GetComponent<UIFollowTarget>().mOnecFollow = true;
				if (mMainController.mSkillController != null)
				{
					healResist = mMainController.mSkillController.mHealResist;
				}
				if (healResist)
				{
					if (mShieldObj != null)
					{
						label.GetComponentInChildren<UILabel>().text = "0";
					}
					else if (_plus > 0)
					{
						// The NGUI colour tag draws the extra _plus damage in red after the base
						// number.
						label.GetComponentInChildren<UILabel>().text = _damage.ToString() + "[FF0000FF] +" + _plus.ToString();
					}
					else
					{
						label.GetComponentInChildren<UILabel>().text = _damage.ToString();
					}
				}
				else if (_plus > 0)
				{
					label.GetComponentInChildren<UILabel>().text = _damage.ToString() + "[FF0000FF] +" + _plus.ToString();
				}
				else
				{
					label.GetComponentInChildren<UILabel>().text = _damage.ToString();
				}
			}
			mHpBar.gameObject.SetActive(true);
		}
		// While a shield exists, damage and _plus heal the enemy instead, unless heal resist was
		// read as true.
		if (mShieldObj == null)
		{
			mCurrHp -= _damage + _plus;
		}
		else if (!healResist)
		{
			mCurrHp += _damage + _plus;
		}
		// Caps HP after a shield heal.
		if (mCurrHp > mMaxHp)
		{
			mCurrHp = mMaxHp;
		}
		mHpBar.SetHpProgressBar(mMaxHp, mCurrHp);
		// Castle HP is saved as "Hp_<n>". The key depends on two flags: CastleCurrentHp when not a
		// tree, GoldTopCurrentHp for a gold-top tree, and TreeCurrentHp for any other tree. It is
		// written again at 0 on death.
		if (mIsCastle)
		{
			if (!mIsChristmasTree)
			{
				csPlayerSecure.GetInstance().SetString("CastleCurrentHp", "Hp_" + mCurrHp.ToString());
			}
			else if (mIsGoldTop)
			{
				csPlayerSecure.GetInstance().SetString("GoldTopCurrentHp", "Hp_" + mCurrHp.ToString());
			}
			else
			{
				csPlayerSecure.GetInstance().SetString("TreeCurrentHp", "Hp_" + mCurrHp.ToString());
			}
		}
		if (mCurrHp <= 0)
		{
			// A dying boss ends any silence it cast and cancels its pending skill timers.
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
			if (mIsCastle)
			{
				if (!mIsChristmasTree)
				{
					csPlayerSecure.GetInstance().SetString("CastleCurrentHp", "Hp_" + mCurrHp.ToString());
				}
				else if (mIsGoldTop)
				{
					csPlayerSecure.GetInstance().SetString("GoldTopCurrentHp", "Hp_" + mCurrHp.ToString());
				}
				else
				{
					csPlayerSecure.GetInstance().SetString("TreeCurrentHp", "Hp_" + mCurrHp.ToString());
				}
			}
			// Ore with the item owned (item level not "0") adds Value + (level − 1) × Value_Add.
			// Example: Value 100, level 3, Value_Add 20 adds 140.
			if (mIsOre)
			{
				string itemCount = csCashItemInfoManager.GetInstance().GetItemCount("Item_04_Level");
				if (itemCount != "0")
				{
					int bonusMoney = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_04", "Value"));
					int itemLevel = int.Parse(itemCount);
					int addValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_04", "Value_Add"));
					bonusMoney += (itemLevel - 1) * addValue;
					mMoney += bonusMoney;
				}
				string petEquipState = csPlayerSecure.GetInstance().GetString("Pet_0_EquipState");
				// An equipped first pet adds 30% of the total money, truncated.
				if (petEquipState == "Y")
				{
					int petBonus = mMoney;
					petBonus = (int)(petBonus * 0.3f);
					mMoney += petBonus;
					if (_obj != null)
					{
						// Random.Range with ints gives 0–10; minus 7 this is −7 to 3. Honor 1–3 is
						// awarded only when the result is positive, 3 times in 11.
						int honor = UnityEngine.Random.Range(0, 11);
						honor -= 7;
						if (honor > 0)
						{
							GameObject honorLabel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/HonorGetLabel", string.Empty);
							honorLabel.transform.parent = mMainController.mAnchor_Center;
							honorLabel.transform.localScale = new Vector3(1f, 1f, 1f);
							honorLabel.transform.position = _obj.GetComponent<csHeroBase>().mDamagePosition.transform.position;
							honorLabel.GetComponentInChildren<UILabel>().text = "+" + honor;
							csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", honor.ToString(), false);
							mMainController.RefreshCharge();
						}
					}
				}
			}
			// Money goes to the attacking hero only when one was passed in. EnemyDie(false) then
			// notifies the main controller.
			if (_obj != null)
			{
				_obj.GetComponent<csHeroBase>().AddMoney(mMoney);
			}
			EnemyDie(false);
		}
	}

	/// <summary>
	/// For bosses, mStunDelay stays true for 3 s more through DealyStun, so they cannot be stunned
	/// again at once. Other enemies become stunnable immediately.
	/// </summary>
	public virtual void RefreshStun()
	{
		mIsStun = false;
		if (mIsBoss)
		{
			if (!IsInvoking("DealyStun"))
			{
				Invoke("DealyStun", 3f);
			}
		}
		else
		{
			mStunDelay = false;
		}
		UnityEngine.Object.Destroy(mStunObj);
		if (mStunFindTarget)
		{
			FindTarget();
		}
	}

	public virtual void DealyStun()
	{
		mStunDelay = false;
	}

	/// <summary>
	/// Regular-boss regeneration: 5% of max HP rounded up every 3 s, for example 50 per tick at
	/// 1000 max HP. It reschedules only while below max and not attacking. Devil stages use
	/// DavilRefreshHp instead.
	/// </summary>
	private void RefreshHp()
	{
		if (mIsDevilStage)
		{
			return;
		}
		if (mCurrHp < mMaxHp)
		{
			float healAmount = mMaxHp * 0.05f;
			healAmount = Mathf.Ceil(healAmount);
			mCurrHp += (int)healAmount;
			if (mCurrHp > mMaxHp)
			{
				mCurrHp = mMaxHp;
			}
			mHpBar.SetHpProgressBar(mMaxHp, mCurrHp);
			if (!mIsAttack)
			{
				Invoke("RefreshHp", 3f);
			}
		}
		else
		{
			mCurrHp = mMaxHp;
		}
	}

	/// <summary>
	/// Empty hook for subclasses; does nothing in this class.
	/// </summary>
	public virtual void AttackTiming()
	{
	}

	public virtual void AttackEnd()
	{
	}

	/// <summary>
	/// Reads "MapNumber" with its "Number_" prefix stripped, treating empty as map 1. Maps 6, 7, 11
	/// and 12 skip the generic skill prefab. Maps 11 and 12 only fire the map animation trigger.
	/// </summary>
	public virtual void BossSkill()
	{
		mMainController.mEnemyCreateController.mMapAnim.SetTrigger("Skill");
		mIsSkill = false;
		string mapNumber = csPlayerSecure.GetInstance().GetString("MapNumber");
		mapNumber = mapNumber.Replace("Number_", string.Empty);
		if (mapNumber == string.Empty)
		{
			mapNumber = "1";
		}
		if (mapNumber != "11" && mapNumber != "12" && mapNumber != "6" && mapNumber != "7")
		{
			// Maps 1 and 5 play a repeated sound chain, and maps 2 to 4 play a single effect.
			// Every map on this path then spawns "Boss_Skill_Act<n>" with six times mAttack as its
			// damage.
			if (mapNumber == "1")
			{
				mSoundMaxCount = 6;
				mSoundCount = 0;
				BossSKillSound_1();
			}
			else if (mapNumber == "2")
			{
				csBGMManager.PlayEffect("Sound_1_16_skill_boss2_bomb_explosion");
			}
			else if (mapNumber == "3")
			{
				csBGMManager.PlayEffect("Sound_1_17_skill_boss3_lightning_bolt");
			}
			else if (mapNumber == "4")
			{
				csBGMManager.PlayEffect("Sound_1_18_skill_boss4_ice_bolt");
			}
			else if (mapNumber == "5")
			{
				mSoundMaxCount = 5;
				mSoundCount = 0;
				BossSKillSound_2();
			}
			GameObject skillObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Boss_Skill_Act" + mapNumber, string.Empty);
			skillObj.transform.position = Vector3.zero;
			skillObj.GetComponent<csBossSkillController>().ShowBossSkill(mAttack * 6, mapNumber, mMainController.mEnemyCreateController.mHeroObj, null, null);
		}
		else if (mapNumber == "6")
		{
			mThunderCount = 0;
			SkillThunder();
		}
		else if (mapNumber == "7")
		{
			// Integer Random.Range(0, 2) gives 0 or 1: an even choice between silence and thunder.
			int skillType = UnityEngine.Random.Range(0, 2);
			if (skillType == 0)
			{
				GameObject silenceSkillObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Boss_Skill_Act7", string.Empty);
				silenceSkillObj.transform.position = Vector3.zero;
				silenceSkillObj.GetComponent<csBossSkillController>().ShowBossSkill(mAttack * 6, mapNumber, mMainController.mEnemyCreateController.mHeroObj, null, null);
				// The silence lasts 5 s; a repeated cast restarts the timer instead of adding a
				// second one.
				csPlayerSecure.GetInstance().SetString("Boss_Skill_7", "Y");
				mMainController.mEnemyCreateController.BossSkillSilence();
				if (IsInvoking("BossSkil_7_End"))
				{
					CancelInvoke("BossSkil_7_End");
				}
				Invoke("BossSkil_7_End", 5f);
			}
			else
			{
				mThunderCount = 0;
				SkillThunder();
			}
		}
	}

	public virtual void BossSkil_7_End()
	{
		csPlayerSecure.GetInstance().SetString("Boss_Skill_7", "N");
		mMainController.mEnemyCreateController.BossSkillSilenceEnd();
	}

	/// <summary>
	/// Plays the sound mSoundMaxCount times, 0.3 s apart. The caller must reset mSoundCount first;
	/// map 1 gives 6 plays over 1.5 s.
	/// </summary>
	public void BossSKillSound_1()
	{
		csBGMManager.PlayEffect("Sound_2_09_attack_dragon_breath");
		mSoundCount++;
		if (mSoundCount < mSoundMaxCount)
		{
			Invoke("BossSKillSound_1", 0.3f);
		}
	}

	/// <summary>
	/// Same chain at 0.2 s spacing; map 5 gives 5 plays over 0.8 s.
	/// </summary>
	public void BossSKillSound_2()
	{
		csBGMManager.PlayEffect("Sound_1_19_skill_boss5_volcano");
		mSoundCount++;
		if (mSoundCount < mSoundMaxCount)
		{
			Invoke("BossSKillSound_2", 0.2f);
		}
	}

	/// <summary>
	/// Eight strikes 0.5 s apart; the caller must reset mThunderCount first. Each strike picks a
	/// random hero and deals mAttack, with no critical hit or knockback. A strike that lands on a
	/// missing or dead hero still counts.
	/// </summary>
	public void SkillThunder()
	{
		List<GameObject> mHeroObj = mMainController.mEnemyCreateController.mHeroObj;
		if (mHeroObj.Count > 0)
		{
			csBGMManager.PlayEffect("Sound_1_20_skill_boss6_thunder");
			int index = UnityEngine.Random.Range(0, mHeroObj.Count);
			if (mHeroObj.Count > index && mHeroObj[index] != null)
			{
				csHeroBase hero = mHeroObj[index].GetComponent<csHeroBase>();
				if (hero != null && !hero.mDie)
				{
					GameObject thunderObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_DarkThunder", string.Empty);
					thunderObj.transform.position = new Vector3(mHeroObj[index].transform.position.x, 0f, 0f);
					int damage = mAttack;
					mHeroObj[index].GetComponent<csHeroBase>().SubHp(damage, false, base.gameObject, false, false, 0.2f, false, 0, 0f, false, false, false, false);
				}
			}
		}
		mThunderCount++;
		if (mThunderCount < 8)
		{
			Invoke("SkillThunder", 0.5f);
		}
	}

	/// <summary>
	/// mStunDelay mirrors the stun flag. The stun lasts 3 s and ends in RefreshStun. Gold and
	/// dragon enemies still get the flags but no effect or timer.
	/// </summary>
	public virtual void StunSetting(bool _stun)
	{
		mIsStun = _stun;
		mStunDelay = mIsStun;
		if (mIsStun && !mIsGold & !mIsDragon)
		{
			mIsAttack = false;
			mIsMove = false;
			mIsTargetMove = false;
			if (mStunObj == null)
			{
				mStunObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_Sturn", string.Empty);
				Vector3 position = mHpBarPos.transform.position;
				if (mIsBoss)
				{
					// The stun effect sits below the HP bar anchor: 0.3 lower for bosses, 0.2
					// lower otherwise.
					position.y -= 0.3f;
				}
				else
				{
					position.y -= 0.2f;
				}
				mStunObj.transform.position = position;
			}
			// Lets RefreshStun resume target searching once the stun ends.
			mStunFindTarget = true;
			if (IsInvoking("RefreshStun"))
			{
				CancelInvoke("RefreshStun");
			}
			Invoke("RefreshStun", 3f);
		}
	}

	public void EnemySilence()
	{
		// One silence effect at a time. Ore, gold, castles and enemies without mSilencePos never
		// get one.
		if (mSilenceObj == null && !mIsOre && !mIsGold && !mIsCastle && mSilencePos != null)
		{
			GameObject silenceEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SilenceEffectBase", string.Empty);
			silenceEffect.transform.parent = mMainController.mAnchor_Center;
			silenceEffect.transform.localScale = new Vector3(1f, 1f, 1f);
			mSilenceObj = silenceEffect;
			silenceEffect.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
			silenceEffect.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
			silenceEffect.GetComponent<UIFollowTarget>().target = mSilencePos.transform;
			Invoke("HeroSilenceEnd", 5f);
		}
	}

	public void HeroSilenceEnd()
	{
		// A destroyed object compares equal to null, so the next EnemySilence can create a fresh
		// effect.
		if (mSilenceObj != null)
		{
			UnityEngine.Object.Destroy(mSilenceObj);
		}
	}

	public csDragonMapController mDragonMapController;

	public Camera mUiCam;

	public Camera mMainCam;

	public SpriteRenderer mSprite;

	public bool mIsPlay;

	public csMainGameController mMainController;

	public GameObject mTargetObj;

	public GameObject mMoveTargetObj;

	public GameObject mHpBarPos;

	public GameObject mDamagePos;

	public csEnemyAnimation mAnimation;

	public Animator mCastleAnim;

	private Material mDefaultMaterial;

	private Material mHitMaterial;

	private bool mMaterialChange;

	public csHeroProgressBarController mHpBar;

	/// <summary>
	/// Attack reach; FindTarget searches three times this distance.
	/// </summary>
	public float mRange;

	public bool mIsTargetMove;

	public bool mIsAttack;

	public bool mDirection;

	public bool mCurrDir;

	public float mMoveSpeed;

	public int mAttack;

	public int mMaxHp;

	public int mCurrHp;

	public int mMoney;

	public bool mDieState;

	public bool mIsBoss;

	public bool mIsMiddleBoss;

	public bool mIsNotMove;

	public bool mIsGold;

	public bool mIsCastle;

	public bool mIsChristmasTree;

	public bool mIsOre;

	public bool mIsDragon;

	public bool mIsGoldTop;

	public GameObject mSilencePos;

	public GameObject mSilenceObj;

	public float mCri;

	public bool mIsAgainAttack;

	public int mMaxAgainAttack;

	public int mCurrentAgainAttack;

	public bool mIsKnockBack;

	public bool mIsDevilStage;

	public int mSkillPer;

	public bool mIsSkill;

	public bool mIsCastleMode;

	public bool mIsArrow;

	public bool mIsStun;

	public bool mStunDelay;

	public bool mIsEntAttack;

	public GameObject mStunObj;

	public bool mIsWaveStage;

	/// <summary>
	/// Fraction of damage removed when SubHp's _type is true; mMagicDamageDown plays the same role
	/// otherwise.
	/// </summary>
	public float mDamageDown;

	public float mMagicDamageDown;

	public bool mIsHeaven;

	public GameObject mShieldPos;

	/// <summary>
	/// While set, SubHp heals instead of damaging and blocks new stuns.
	/// </summary>
	public GameObject mShieldObj;

	public int mThunderCount;

	public int mSoundMaxCount;

	public int mSoundCount;

	public bool mHalloweenBoss;

	public bool mChristmasBoss;

	public bool mNewYearBoss;

	public bool mValentineBoss;

	public bool mGoblinBoss;

	public bool mQuartzBoss;

	public bool mDamageUpState;

	/// <summary>
	/// Zero means no wander destination has been chosen yet.
	/// </summary>
	protected Vector3 mMoveRandomPos = Vector3.zero;

	/// <summary>
	/// Starts true, so a new enemy begins in the wandering state.
	/// </summary>
	public bool mIsMove = true;

	public float mAttackSpeed = 1f;

	public string mSkillKey = string.Empty;

	public bool mIsKnockBackState = true;

	/// <summary>
	/// Horizontal distance of one knockback.
	/// </summary>
	public float mKnockBackValue = 0.2f;

	/// <summary>
	/// Zero means no knockback destination is set; KnockBackMoveEnd resets it.
	/// </summary>
	private Vector3 mKnockBackMove = Vector3.zero;

	public string mAttackType = string.Empty;

	public string mEnemyType = string.Empty;

	public string mAttackCount = string.Empty;

	public string mEnemyKey = string.Empty;

	/// <summary>
	/// When false, RefreshStun skips FindTarget; EnemyDie clears it before ending a stun.
	/// </summary>
	public bool mStunFindTarget = true;
}
