/*
 * Resolves a hero's projectile in the versus modes, where the victim is a csHeroBase rather than a
 * monster. It moves toward mTargetPos while mIsPlay is set and removes itself on arrival. On a
 * trigger it picks the target tag from mWantedState, then applies the same crit roll and additive
 * bonus stack as the monster arrow, but without the ore filter or boss bonus. The critical map
 * reaction goes to whichever of the wanted or pvp controllers exists, and magic splash takes its
 * victim list from the pvp state.
 */
using UnityEngine;
using System.Collections.Generic;

public class csArrowWantedController : MonoBehaviour
{
	public GameObject mHeroObj;
	public Animator mCamAnim;
	public csHeroBase mHeroController;
	public int mAttack;
	public bool mIsPlay;
	public Vector3 mTargetPos = Vector3.zero;
	public string mType = string.Empty;
	/// <summary>
	/// Units per second, scaled by Time.deltaTime.
	/// </summary>
	public float mSpeed = 0.8f;
	public float mCri;
	public Animator mMagicAnim;
	public ParticleSystem mMagicParticle;
	/// <summary>
	/// Keeps Long and Bullet shots alive after a hit.
	/// </summary>
	public bool mIsPass;
	public bool mSilence;
	public bool mDamageUp;

	void Update ()
	{
		if (mIsPlay == true)
		{
			MoveArrow();
		}
	}
	
	public void MoveArrow()
	{
		// MoveTowards never overshoots the target; z is reset to 0 below.
		Vector2 newPosition = Vector2.MoveTowards(new Vector3(transform.localPosition.x ,transform.localPosition.y), new Vector2(mTargetPos.x,mTargetPos.y),mSpeed * Time.deltaTime);
		
		transform.localPosition = new Vector3(newPosition.x, newPosition.y, 0);
		
		float dist = Vector2.Distance(transform.localPosition, mTargetPos);
		if (dist < 0.01f)
		{
			Destroy(this.gameObject);
		}
	}
	
	void OnTriggerEnter2D(Collider2D other)
	{
		string targetStr = "enemy";
		
		// With mWantedState set, this shot seeks objects tagged "hero" instead of "enemy", so the
		// same component serves either side.
		if(mHeroController.mWantedState == true)
		{
			targetStr = "hero";
		}
		
		// A "Wall" hit reaches SubHp only if the wall carries csHeroBase; otherwise no damage is
		// applied.
		if(other.tag == targetStr || other.tag == "Wall")
		{
			// Only targets whose world x lies strictly between -1.7 and 1.7 are processed.
			if(other.transform.position.x > -1.7f)
			{
				if(1.7 > other.transform.position.x)
				{
					bool isCri = false;
					float val = Random.Range(0f,100f);
					
					int baseAtk = mAttack;
					float criValue = 0.5f;
					
					float criPer = mCri;
					if(mHeroController.mAllCriAdd > 0)
					{
						criPer += mHeroController.mAllCriAdd;
					}
					
					if(mHeroController.mAllCriAddSkill > 0)
					{
						criPer += (float)mHeroController.mAllCriAddSkill;
					}
					
					// Capped at 90, so roughly one roll in ten stays a normal hit.
					if(criPer > 90)
					{
						criPer = 90f;
					}
					
					int criPlusAtk = 0;
					if(val < criPer)
					{
						if(mHeroController.mAllCriValueAdd > 0)
						{
							criValue += mHeroController.mAllCriValueAdd;
						}
						if(mHeroController.mSkill_50_CriAtkAdd > 0f)
						{
							criValue += mHeroController.mSkill_50_CriAtkAdd;
						}
						
						isCri = true;
						// The crit bonus uses the unbuffed mAttack, 50 at 100 attack by default,
						// and is added only after the pet step.
						criPlusAtk = (int)((float)mAttack * criValue);
					}
					
					// The percentage bonuses below multiply this unbuffed value and round up each
					// time, so they add rather than compound; 100 attack with 0.25 gives 125.
					int normalAtk = mAttack;
					if(mHeroController.mSkill84AttackUpValue > 0)
					{
						baseAtk += mHeroController.mSkill84AttackUpValue;
					}
					
					if(mHeroController.mSkill_51_AtkAdd > 0 && mHeroController.mMoneyState == true)
					{
						float skillValue = 	mHeroController.mSkill_51_AtkAdd;
						
						if(mHeroController.mAngelSkillOff == true)
						{
							skillValue += mHeroController.mAngelSkillOffValue;
						}
						
						float addAtk = (float)normalAtk * skillValue;
						
						
						addAtk = Mathf.Ceil(addAtk);
						baseAtk += (int)addAtk;
					}
					
					// Runs when either value is positive, but mAngelSkillOffValue counts only with
					// mAngelSkillOff true.
					if(mHeroController.mAllAttAdd > 0f || mHeroController.mAngelSkillOffValue > 0f)
					{
						float valueTemp = mHeroController.mAllAttAdd;
						if(mHeroController.mAngelSkillOff == true)
						{
							valueTemp += mHeroController.mAngelSkillOffValue;
						}
						float addAtk = (float)normalAtk * valueTemp;
						addAtk = Mathf.Ceil(addAtk);
						baseAtk += (int)addAtk;
					}
					
					if(mHeroController.mDamageUpSkill > 0)
					{
						float addAtk = (float)normalAtk * mHeroController.mDamageUpSkill;
						
						addAtk = Mathf.Ceil(addAtk);
						baseAtk += (int)addAtk;
					}
					
					if(mHeroController.mMoneyState == true && mHeroController.mAllGoldMaxAttAdd > 0)
					{
						float addAtk = (float)normalAtk * mHeroController.mAllGoldMaxAttAdd;
						
						addAtk = Mathf.Ceil(addAtk);
						baseAtk += (int)addAtk;
					}
					
					if(mHeroController.mDamageUp > 0)
					{
						float addAtk = (float)normalAtk * mHeroController.mDamageUp;
						
						addAtk = Mathf.Ceil(addAtk);
						baseAtk += (int)addAtk;
					}
					
					if(mHeroController.mFriendAttAdd > 0)
					{
						float addAtk = (float)normalAtk * mHeroController.mFriendAttAdd;
						
						addAtk = Mathf.Ceil(addAtk);
						baseAtk += (int)addAtk;
					}
					
					
					if(mHeroController.mMaxHp == mHeroController.mCurrHp)
					{
						if(mHeroController.mHpMaxAtkAdd > 0)
						{
							float addAtk = (float)normalAtk * mHeroController.mHpMaxAtkAdd;
							
							addAtk = Mathf.Ceil(addAtk);
							baseAtk += (int)addAtk;
						}
					}
					
					if(mHeroController.mSkill72AttAdd > 0f)
					{
						float addAtk = (float)normalAtk * mHeroController.mSkill72AttAdd;
						
						addAtk = Mathf.Ceil(addAtk);
						baseAtk += (int)addAtk;
					}
					
					string petEquipState = csPlayerSecure.GetInstance().GetString("Pet_2_EquipState");
					if(petEquipState == "Y")
					{
						// Adds 15 percent of the total so far, truncated: 125 becomes 143.
						baseAtk += (int)((float)baseAtk * (float)0.15);
					}
					
					baseAtk += criPlusAtk;
					
					if(isCri == true)
					{
						GameObject effectTemp = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectCri","");
						effectTemp.transform.position = this.transform.position;
						
						// Checks the wanted controller first; if neither controller exists, no map
						// reaction plays.
						if(mHeroController.mMainController.mWantedController != null)
						{
							mHeroController.mMainController.mWantedController.mMapAnim.SetTrigger("Cri");
						}
						else if(mHeroController.mMainController.mPvpController != null)
						{
							mHeroController.mMainController.mPvpController.mMapAnim.SetTrigger("Cri");
						}
					}
					
					// Bonus flat damage comes from the hero's own AddDamage.
					int maxDamage = mHeroController.AddDamage();
					
					// Null when the collider has no csHeroBase; the direct-hit branches then skip
					// SubHp but still show effects and destroy the shot.
					csHeroBase enemyTemp = other.gameObject.GetComponent<csHeroBase>();
					if(mType == "Long")
					{
						csBGMManager.PlayEffect("Sound_2_02_attack_punch");
						
						GameObject reactionEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectBase","");
						reactionEffect.transform.position = other.gameObject.transform.position;
						
						
						if(mIsPass == false)
						{
							// Destroy takes effect at the end of the frame, so the damage call
							// below still runs.
							Destroy(this.gameObject);
						}
						
						if(other.gameObject != null)
						{
							if(mHeroController != null && enemyTemp != null)
							{
								// Direct hits name the hero's own GameObject as the source and
								// pass 0 in the resist slot.
								enemyTemp.SubHp(baseAtk,isCri,mHeroController.gameObject,true,false,0f,false,maxDamage
								                ,0f,false,false,false,false);
							}
						}
					}
					else if(mType == "Bullet")
					{
						csBGMManager.PlayEffect("Sound_2_02_attack_punch");
						
						GameObject reactionEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectBase","");
						reactionEffect.transform.position = other.gameObject.transform.position;
						
						if(mIsPass == false)
						{
							Destroy(this.gameObject);
						}
						
						if(other.gameObject != null)
						{
							if(mHeroController != null && enemyTemp != null)
							{
								enemyTemp.SubHp(baseAtk,isCri,mHeroController.gameObject,true,false,0f,false,maxDamage,
								                0f,false,false,mSilence,false);
							}
						}
					}
					else
					{
						csBGMManager.PlayEffect("Sound_2_03_attack_magic");
						
						mMagicAnim.SetTrigger("Boom");
						mIsPlay = false;
						
						if(mHeroController.mMagicSplashDamage == true)
						{
							// Built per hit: in pvp it is the opposing side's list chosen by
							// mWantedState, otherwise the single wanted object.
							List<GameObject> enemyList = new List<GameObject>();
							
							if(mHeroController.mMainController.mPvpState == true)
							{
								if(mHeroController.mWantedState == true)
								{
									// Assigns a reference to the pvp controller's own list, which
									// is only read below.
									enemyList = mHeroController.mMainController.mPvpController.mHeroObj;
								}
								else
								{
									enemyList = mHeroController.mMainController.mPvpController.mEnemyObj;
								}
							}
							else
							{
								enemyList.Add(mHeroController.mMainController.mWantedController.mWantedObj);
							}
							
							for(int i = 0; i < enemyList.Count; i++)
							{
								if(enemyList[i] != null)
								{
									float dist = Vector2.Distance(other.transform.position,enemyList[i].transform.position);
									
									// Every listed object within 0.3 world units of the struck
									// collider takes the full damage, including the struck one if
									// it is listed.
									if(dist <= 0.3f)
									{
										csHeroBase tempTarget = enemyList[i].GetComponent<csHeroBase>();
										// Unlike the direct hits, splash passes mHeroObj and
										// mEnemyResistDown.
										tempTarget.SubHp(baseAtk,isCri,mHeroObj,false,false,0f,false,maxDamage,
										                 mHeroController.mEnemyResistDown,false,false,false,mDamageUp);
									}
								}
							}
							
							// The shot is destroyed whether or not anything was in range.
							Destroy(this.gameObject);
						}
						else
						{
							GameObject reactionEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectBase","");
							reactionEffect.transform.position = other.gameObject.transform.position;
							
							if(other.gameObject != null)
							{
								if(mHeroController != null && enemyTemp != null)
								{
									enemyTemp.SubHp(baseAtk,isCri,mHeroController.gameObject,true,false,0f,false,maxDamage,
									                0f,false,false,false,mDamageUp);
								}
							}
							
							Destroy(this.gameObject);
						}
					}
				}
			}
		}	
	}
}
