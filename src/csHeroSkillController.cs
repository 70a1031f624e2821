/*
 * Turns a skill id string such as "Skill_5" into its in-game effect. Each public Action method
 * branches on that id, reads the skill's SkillPer or SkillTime from the game info controller,
 * scales the caller's attack or heal value, spawns a prefab effect and hands the result to the
 * hero, enemy or effect controller that applies it. Two shared fields, mSkillAdd and mResistDown,
 * add a percentage bonus and carry a resist reduction through every damage path. Hero and enemy
 * lists come from mEnemyCreateController, which must be set before any area skill or timer
 * callback runs. Timed buffs and shields end through Invoke callbacks on this component; each
 * first removes an effect and then, a few seconds later, sets the matching hero flag back.
 */
using UnityEngine;
using System.Collections.Generic;
using Tapjoy;

/// <summary>
/// Invoke timers belong to this component, not to a hero, so a pending timer such as the
/// attack-buff reset is shared by every caster that goes through this instance.
/// </summary>
public class csHeroSkillController : MonoBehaviour {

	/// <summary>
	/// Source of the live hero list (mHeroObj) and enemy list (mEnemyContainer); area skills, timer
	/// callbacks and the Skill_71 ticks all read it, so it must be assigned before any of them run.
	/// </summary>
	public csEnemyCreateController mEnemyCreateController;

	//스킬 강화 변수
	public float mSkillAdd = 0f;
	
	//저항 감소 변수
	public float mResistDown = 0f;

	//보호막 지속시간
	int mShieldTime;


	//회복스킬 저항 무시
	public bool mHealResist = false;

	/// <summary>
	/// Set by HealResist together with mHealResist, but cleared later, at 1.5 times the skill's
	/// duration, so it outlasts the effect itself.
	/// </summary>
	public bool mHealResistCoolState = false;
	/// <summary>
	/// Per-tick damage and source object for the Skill_71 ticks; HealResist fills both and
	/// HealResistAtt reads them on every tick.
	/// </summary>
	int mSkill_71_Att = 0;
	GameObject mSkill_71_Obj;

	/// <summary>
	/// Skill_3 and Skill_37 reassign this to the controller's own list, so afterwards it is the
	/// same list object, not a copy.
	/// </summary>
	public List<GameObject> mHeroObj = new List<GameObject>();
	/// <summary>
	/// Replaced with a fresh copy of the enemy container before each sweep over enemies.
	/// </summary>
	public List<GameObject> mEnemyObj = new List<GameObject>();
	/// <summary>
	/// Shields spawned by the last Skill_33 cast; while this holds anything a new Skill_33 cast
	/// does nothing, and ShieldDestroy empties it.
	/// </summary>
	List<GameObject> mShieldObj = new List<GameObject>();

	/*------------------------------------------------------
	 * 스킬
	 *-----------------------------------------------------*/

	//-------------------------------------회복 스킬-------------------------------------//

	public void ActionSkillHeal(string _type,GameObject _target , int _att = 0 , float _healAdd = 0f , csHeroBase _healingObj = null)
	{
		//Skill_1 : PcHeal - "단일 회복 200%"
		if(_type == "Skill_1")
		{
			//스킬 파열음
			csBGMManager.PlayEffect("Sound_1_02_skill_hill");

			//힐 이펙트 생성
			GameObject PcHealEffect= csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Heal", "");
			// The effect is placed at the target before the heal amount is worked out, so it
			// appears even when the amount is zero.
			PcHealEffect.transform.position = _target.transform.position;
						
			// SkillPer is a percent from skill data; it becomes a multiplier rounded up to a
			// tenth, so 125 gives 1.25, then 1.3, and a heal of 1000 becomes 1300. If the entry is
			// not a number, float.Parse throws and nothing after it runs.
			float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
			_per *= 0.01f;
			_per = Mathf.Ceil(_per/0.1f)*0.1f; // 스킬계수 소숫점 . 
			_att = (int)(Mathf.Ceil(_att*_per));

			//스킬 버프 효과
			if(_healAdd >0)
			{
				// The buff bonus is taken from the already scaled heal and rounded up: 1300 with
				// _healAdd 0.5 adds 650 for 1950. A zero or negative _healAdd leaves the heal as
				// it is.
				float _addA = _att;
				_addA *= _healAdd;
				_att += (int)Mathf.Ceil(_addA);
			}

			
			// The target must carry csHeroBase; the whole amount lands in one SkillHeal call.
			_target.GetComponent<csHeroBase>().SkillHeal(_att);
		}
		//Skill_2 : AoeHeal - "단일 회복"
		else if(_type == "Skill_2")
		{
			//스킬 파열음
			csBGMManager.PlayEffect("Sound_1_02_skill_hill");

			//힐 이펙트 생성
			GameObject HealEffect= csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Heal", "");
			HealEffect.transform.position = _target.transform.position;
			
			// Same pipeline as Skill_1; only the SkillPer entry looked up under Skill_2 differs.
			float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
			_per *= 0.01f;
			_per = Mathf.Ceil(_per/0.1f)*0.1f; // 스킬계수 소숫점 . 
			_att = (int)(Mathf.Ceil(_att*_per));

			//스킬 버프 효과
			if(_healAdd >0)
			{
				float _addA = _att;
				_addA *= _healAdd;
				_att += (int)Mathf.Ceil(_addA);
			}
			
			_target.GetComponent<csHeroBase>().SkillHeal(_att);
			
		}
		//Skill_3_0 : FullHeal - "전체 회복 200%"
		else if(_type == "Skill_3")
		{
			//스킬 파열음
			csBGMManager.PlayEffect("Sound_1_02_skill_hill");

			//히어로 오브젝트 리스트 저장
			mHeroObj = mEnemyCreateController.mHeroObj;

			//이펙트 생성 & 체력 회복
			float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
			_per *= 0.01f;
			_per = Mathf.Ceil(_per); // 스킬계수 소숫점 . 

			_att *= (int)_per;

			//스킬 버프 효과
			if(_healAdd >0)
			{
				float _addA = _att;
				_addA *= _healAdd;
				_att += (int)Mathf.Ceil(_addA);
			}
			// One shared amount goes to every hero in the list; null slots are skipped and each
			// living entry gets its own effect at its position.
			for(int i = 0 ; i < mHeroObj.Count ; i ++)
			{
				if(mHeroObj.Count > i&&mHeroObj[i]!=null)
				{
					GameObject AllHealEffect= csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Heal", "");
					AllHealEffect.transform.position = mHeroObj[i].transform.position;
					mHeroObj[i].GetComponent<csHeroBase>().SkillHeal(_att);
				}
			}
		}
		//Skill_4 : HealingField - "필드 회복 120%"
		else if(_type == "Skill_4")
		{
			//스킬 파열음
			csBGMManager.PlayEffect("Sound_1_03_skill_hill_field");

			//힐러 장판 생성
			GameObject _HealingObj= csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_HealGround", "");
			// Needs a non-null _healingObj; the caster keeps a reference to the field it spawned
			// in mHealingFieldObj.
			_healingObj.mHealingFieldObj = _HealingObj;
			
			_HealingObj.transform.position = _target.transform.position;
			
			
			// The field gets the controller's hero list itself, not a copy, so it shares any later
			// changes to that list.
			_HealingObj.GetComponent<csHealingFieldController>().mHeroObj = mEnemyCreateController.mHeroObj;
			
			//스킬 버프 효과
			if(_healAdd >0)
			{
				// No SkillPer scaling in this branch: the caller's value plus the buff bonus is
				// exactly what the field receives as mHeal.
				float _addA = _att;
				_addA *= _healAdd;
				_att += (int)Mathf.Ceil(_addA);
			}
			_HealingObj.GetComponent<csHealingFieldController>().mHeal = _att;
			// The heal value and hero list are both assigned before StartHealingField is called.
			_HealingObj.GetComponent<csHealingFieldController>().StartHealingField();
		}
		//Skill_37 : 히어로 전체 회복 50%
		else if(_type == "Skill_37")
		{
			csBGMManager.PlayEffect("Sound_1_02_skill_hill");
			
			//히어로 오브젝트 리스트 저장
			mHeroObj = mEnemyCreateController.mHeroObj;
			
			//이펙트 생성 & 체력 회복
			float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
			_per *= 0.01f;
			// Rounds the coefficient up to a hundredth rather than a tenth, so finer SkillPer
			// values survive than in Skill_1.
			_per = Mathf.Ceil(_per/0.01f)*0.01f; // 스킬계수 소숫점 . 
			_att = (int)(Mathf.Ceil(_att*_per));
			
			//스킬 버프 효과
			if(_healAdd >0)
			{
				float _addA = _att;
				_addA *= _healAdd;
				_att += (int)Mathf.Ceil(_addA);
			}

			// Every non-null hero gets the same amount and its own effect, as in Skill_3.
			for(int i = 0 ; i < mHeroObj.Count ; i ++)
			{
				if(mHeroObj.Count > i&&mHeroObj[i]!=null)
				{
					GameObject AllHealEffect= csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Heal", "");
					AllHealEffect.transform.position = mHeroObj[i].transform.position;
					mHeroObj[i].GetComponent<csHeroBase>().SkillHeal(_att);
				}
			}
		}
		//Skill_57 : 회복의 장판 탱커 버전 
		else if(_type == "Skill_57")
		{
		
			//스킬 파열음
			csBGMManager.PlayEffect("Sound_1_03_skill_hill_field");

			//힐러 장판 생성
			float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type,"SkillPer"));
			_per *= 0.01f;
			_per = Mathf.Ceil(_per/0.01f)*0.01f; // 스킬계수 소숫점 . 
			_att = (int)(Mathf.Ceil(_att*_per));
			
			//스킬 버프 효과
			if(_healAdd >0)
			{
				float _addA = _att;
				_addA *= _healAdd;
				_att += (int)Mathf.Ceil(_addA);
			}
			
			GameObject _HealingObj= csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_HealGround_2", "");
			// As with Skill_4, _healingObj must be non-null because it records the spawned field.
			_healingObj.mHealingFieldObj = _HealingObj;
			
			_HealingObj.transform.position = _target.transform.position;
			_HealingObj.GetComponent<csHealingField_2_Controller>().mHeal = _att;
			_HealingObj.GetComponent<csHealingField_2_Controller>().StartHealingField();
		}
		
	}
	
	
	//-------------------------------------강타 스킬-------------------------------------//
	
	public void ActionSkillBash(string _type ,bool _dir , GameObject _target , GameObject _hero , int _att , bool _cri, int _plus =0)
	{
		// Skill_5, Skill_6 and Skill_7 share one path: an effect at the target, a whole-number
		// coefficient from SkillPer, the mSkillAdd bonus, then a single direct SubHp on the
		// target.
		if(_type == "Skill_5")
		{
			// A null target skips the skill entirely, including its sound and effect.
			if(_target!=null)
			{
				//스킬 파열음
				csBGMManager.PlayEffect("Sound_1_06_skill_critical");

				Debug.Log( "Smash");
				GameObject _effect= csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Smash", "");
				_effect.transform.position = _target.transform.position;
				
				// _dir true keeps the default rotation; false yaws the effect 180 degrees to
				// mirror it.
				if(_dir)
				{
					_effect.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
				}
				else
				{
					_effect.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
				}
			
				// The target is assumed to carry csEnemyBase; no null check follows before SubHp.
				csEnemyBase _enemy = _target.GetComponent<csEnemyBase>();
				
				float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type,"SkillPer"));
				_per *= 0.01f;
				// Rounded up to a whole number: SkillPer 150 gives 1.5, then 2, so an attack of
				// 300 becomes 600 before the bonus.
				_per = Mathf.Ceil(_per); // 스킬계수 소숫점 . 
				int _resultAtt = (int)(Mathf.Ceil(_att * _per));
				
				//스킬 버프 효과
				if(mSkillAdd >0)
				{
					float _addA = _resultAtt * mSkillAdd;
					_resultAtt += (int)Mathf.Ceil(_addA);
				}
				
				// The buffed value and mResistDown go to the enemy; the remaining flags are the
				// same fixed set used by Skill_6.
				_enemy.SubHp(_resultAtt , _cri,_hero,true,false,0f,false,_plus,mResistDown,false,false,false,false);
			}
		}
		else if(_type == "Skill_6")
		{
			if(_target!=null)
			{
				//스킬 파열음
				csBGMManager.PlayEffect("Sound_1_06_skill_critical");
				
				
				GameObject _effect= csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Smash", "");
				_effect.transform.position = _target.transform.position;
				
				if(_dir)
				{
					_effect.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
				}
				else
				{
					_effect.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
				}
				
				csEnemyBase _enemy = _target.GetComponent<csEnemyBase>();
				
				float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
				_per *= 0.01f;
				_per = Mathf.Ceil(_per); // 스킬계수 소숫점 . 
				int _resultAtt = (int)(Mathf.Ceil(_att * _per));
				
				//스킬 버프 효과
				if(mSkillAdd >0)
				{
					float _addA = _resultAtt * mSkillAdd;
					_resultAtt += (int)Mathf.Ceil(_addA);
				}
				
				// Identical call to Skill_5; the two branches differ only in the SkillPer entry
				// they read.
				_enemy.SubHp(_resultAtt , _cri,_hero,true,false,0f,false,_plus,mResistDown,false,false,false,false);
			}
		}
		else if(_type == "Skill_7")
		{
			if(_target!=null)
			{
				//스킬 파열음
				csBGMManager.PlayEffect("Sound_1_06_skill_critical");
				
				
				GameObject _effect= csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Smash", "");
				_effect.transform.position = _target.transform.position;
				
				if(_dir)
				{
					_effect.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
				}
				else
				{
					_effect.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
				}
				
				csEnemyBase _enemy = _target.GetComponent<csEnemyBase>();
				
				float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
				_per *= 0.01f;
				_per = Mathf.Ceil(_per); // 스킬계수 소숫점 . 
				int _resultAtt = (int)(Mathf.Ceil(_att * _per));
				
				//스킬 버프 효과
				if(mSkillAdd >0)
				{
					float _addA = _resultAtt * mSkillAdd;
					_resultAtt += (int)Mathf.Ceil(_addA);
				}
				
				// Same call as Skill_5 and Skill_6 except that the twelfth argument is true.
				_enemy.SubHp(_resultAtt , _cri,_hero,true,false,0f,false,_plus,mResistDown,false,false,true,false);
			}
		}
	}

	//-------------------------------------검기 스킬-------------------------------------//
	
	public void ActionSkillSwordAura(string _type,bool _dir , GameObject _hero , int _att, bool _cri , int _plus =0 , float _skillUpItem =0f)
	{
		// A missing or dead hero casts nothing; every branch below relies on _hero being present
		// and alive.
		if(_hero != null && !_hero.GetComponent<csHeroBase>().mDie)
		{
			
			if(_type == "Skill_8")
			{
				//스킬 파열음
				csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");

				GameObject SwordObj= csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Sword01", "");
				Vector3 _vector = Vector3.zero;
				// The aura starts 0.2 ahead of the hero at y 0 and gets a 1.8 offset in the facing
				// direction as mTargetPos.
				Vector3 _pos = _hero.transform.position; _pos.y = 0;
				if(_dir)
				{
					_pos.x +=0.2f;
					_vector.x = 1.8f;
					SwordObj.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
					
				}
				else
				{
					_pos.x -=0.2f;
					_vector.x = -1.8f;
					SwordObj.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
				}
				SwordObj.transform.position = _pos;
				
				csHeroSwordAuraController skillSwordCon =  SwordObj.GetComponent<csHeroSwordAuraController>();
				skillSwordCon.mHeroObj = _hero;
				skillSwordCon.mTargetPos = _vector;
				
				// _plus is passed through unchanged as mAttPlus.
				int StatusProtect = _plus;
				skillSwordCon.mAttPlus = StatusProtect;
				
				skillSwordCon.mResistDown = mResistDown;
				
				//검기 바로 터지게
				skillSwordCon.mWantedState = false;
				skillSwordCon.mWantedEnemy = false;
				//검기 공격력 퍼센트 
				float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
				_per *= 0.01f;
				_per = Mathf.Ceil(_per); // 스킬계수 소숫점 . 
				
				// Whole-number coefficient as in the bash skills: attack 400 with SkillPer 200
				// gives 800.
				int _resultAtt = (int)(Mathf.Ceil(_att * _per));
			
				//스킬 버프 효과
				if(mSkillAdd >0)
				{
					// Skill_8 uses only mSkillAdd; the _skillUpItem argument is not applied in
					// this branch.
					float _addA = _resultAtt * mSkillAdd;
					_resultAtt += (int)Mathf.Ceil(_addA);
				}
				skillSwordCon.mCri = _cri;
				skillSwordCon.mAtt = _resultAtt;
				skillSwordCon.mIsPlay = true;
			}
			else if(_type == "Skill_9")
			{
				//스킬 파열음
				csBGMManager.PlayEffect("Sound_1_07_skill_black_aura");

				GameObject SwordObj= csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Sword02", "");
				Vector3 _vector = Vector3.zero;
				// Skill_9 sets up the aura the same way as Skill_8 with its own prefab and sound.
				Vector3 _pos = _hero.transform.position; _pos.y = 0;
				if(_dir)
				{
					_pos.x +=0.2f;
					_vector.x = 1.8f;
					SwordObj.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
					
				}
				else
				{
					_pos.x -=0.2f;
					_vector.x = -1.8f;
					SwordObj.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
				}
				SwordObj.transform.position = _pos;
				
				csHeroSwordAuraController skillSwordCon =  SwordObj.GetComponent<csHeroSwordAuraController>();
				skillSwordCon.mHeroObj = _hero;
				skillSwordCon.mTargetPos = _vector;
				int StatusProtect = _plus;
				skillSwordCon.mAttPlus = StatusProtect;
				
				skillSwordCon.mResistDown = mResistDown;
				
				//검기 바로 터지게
				skillSwordCon.mWantedState = false;
				skillSwordCon.mWantedEnemy = false;
				//검기 공격력 퍼센트 
				float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
				_per *= 0.01f;
				_per = Mathf.Ceil(_per); // 스킬계수 소숫점 . 
				
				int _resultAtt = (int)(Mathf.Ceil(_att * _per));
				
				//스킬 버프 효과
				_skillUpItem +=  mSkillAdd;
				// The item bonus and mSkillAdd are summed before use: 0.25 plus 0.25 adds half of
				// the result, rounded up, so 1000 becomes 1500.
				if(_skillUpItem >0f)
				{
					float _addA = _resultAtt * _skillUpItem;
					_resultAtt += (int)Mathf.Ceil(_addA);
				}
				
				skillSwordCon.mAtt = _resultAtt;
				skillSwordCon.mIsPlay = true;
				skillSwordCon.mCri = _cri;
			}
			else if(_type == "Skill_10")
			{
				//스킬 파열음
				csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");
				// Besides the aura, Skill_10 sets the hero's repeat-attack flag, runs its animator
				// at 4x speed and sets mMaxAgainAttack to 6.
				_hero.GetComponent<csHeroBase>().mIsAgainAttack = true;
				_hero.GetComponent<csHeroBase>().mAnimation.mAnimator.speed = 4f;
				_hero.GetComponent<csHeroBase>().mMaxAgainAttack = 6;
				GameObject SwordObj= csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Sword01", "");
				Vector3 _vector = Vector3.zero;
				Vector3 _pos = _hero.transform.position; _pos.y = 0;
				if(_dir)
				{
					_pos.x +=0.2f;
					_vector.x = 1.8f;
					SwordObj.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
					
				}
				else
				{
					_pos.x -=0.2f;
					_vector.x = -1.8f;
					SwordObj.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
				}
				SwordObj.transform.position = _pos;
				
				csHeroSwordAuraController skillSwordCon =  SwordObj.GetComponent<csHeroSwordAuraController>();
				skillSwordCon.mHeroObj = _hero;
				skillSwordCon.mTargetPos = _vector;
				
				int StatusProtect = _plus;
				skillSwordCon.mAttPlus = StatusProtect;
				
				skillSwordCon.mResistDown = mResistDown;
				
				//검기 바로 터지게
				skillSwordCon.mWantedState = false;
				skillSwordCon.mWantedEnemy = false;
				//검기 공격력 퍼센트 
				float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
				_per *= 0.01f;
				_per = Mathf.Ceil(_per); // 스킬계수 소숫점 . 
				
				int _resultAtt = (int)(Mathf.Ceil(_att * _per));
				
				//스킬 강화 아이템 효과
				_skillUpItem +=  mSkillAdd;
				if(_skillUpItem >0f)
				{
					float _addA = _resultAtt * _skillUpItem;
					_resultAtt += (int)Mathf.Ceil(_addA);
				}
				
				skillSwordCon.mAtt = _resultAtt;
				skillSwordCon.mIsPlay = true;
				skillSwordCon.mCri = _cri;
			}
			else if(_type == "Skill_11")
			{
				//스킬 파열음
				csBGMManager.PlayEffect("Sound_1_08_skill_white_aura");

				// Same as Skill_9 apart from the prefab and sound.
				GameObject SwordObj= csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Sword03", "");
				Vector3 _vector = Vector3.zero;
				Vector3 _pos = _hero.transform.position; _pos.y = 0;
				if(_dir)
				{
					_pos.x +=0.2f;
					_vector.x = 1.8f;
					SwordObj.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
					
				}
				else
				{
					_pos.x -=0.2f;
					_vector.x = -1.8f;
					SwordObj.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
				}
				SwordObj.transform.position = _pos;
				
				csHeroSwordAuraController skillSwordCon =  SwordObj.GetComponent<csHeroSwordAuraController>();
				skillSwordCon.mHeroObj = _hero;
				skillSwordCon.mTargetPos = _vector;
				
				int StatusProtect = _plus;
				skillSwordCon.mAttPlus = StatusProtect;
				
				skillSwordCon.mResistDown = mResistDown;
				
				//검기 바로 터지게
				skillSwordCon.mWantedState = false;
				skillSwordCon.mWantedEnemy = false;
				//검기 공격력 퍼센트 
				float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
				_per *= 0.01f;
				_per = Mathf.Ceil(_per); // 스킬계수 소숫점 . 
				
				int _resultAtt = (int)(Mathf.Ceil(_att * _per));
				
				//스킬 버프 효과
				_skillUpItem +=  mSkillAdd;
				if(_skillUpItem >0f)
				{
					float _addA = _resultAtt * _skillUpItem;
					_resultAtt += (int)Mathf.Ceil(_addA);
				}
				
				skillSwordCon.mAtt = _resultAtt;
				skillSwordCon.mIsPlay = true;
				skillSwordCon.mCri = _cri;
			}
		}
	}
	
	//-------------------------------------회오리 스킬-------------------------------------//
	public void ActionSkillWhirlwind(string _type)
	{
		if(_type == "Skill_12")
		{
		}
		else if(_type == "Skill_13")
		{
		}		
	}

	//-------------------------------------화살 스킬-------------------------------------//
	public void ActionSkillArrow(string _type, GameObject _target , int _att , GameObject _hero , bool _cri ,bool _dir = true, int _plus = 0 , float _skillUpItem =0f )
	{
		// Same live-hero guard as the sword skills; a missing or dead hero casts nothing.
		if(_hero != null && !_hero.GetComponent<csHeroBase>().mDie)
		{
			if(_type == "Skill_14")
			{
				//스킬 파열음
				csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");

				_hero.GetComponent<csHeroBase>().mIsAgainAttack = true;
				_hero.GetComponent<csHeroBase>().mAnimation.mAnimator.speed = 4f;
				// For Skill_14 and Skill_15, SkillPer is read as an integer count for
				// mMaxAgainAttack, not as a percent, so int.Parse throws if the entry holds a
				// decimal value.
				int _int = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
				_hero.GetComponent<csHeroBase>().mMaxAgainAttack = _int ;
				GameObject _arrow = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skil_ArrowBase", "");
				_arrow.transform.localScale = new Vector3(1f, 1f, 1f);
								
				Vector3 _pos = Vector3.zero;
				if(_dir)
				{
					// The arrow spawns 0.1 from the hero along x with y and z at 0; _pos is the
					// 1.6 offset in the facing direction that ShowSkill receives.
					_arrow.transform.position = new Vector3(_hero.transform.position.x+0.1f , 0 , 0);
					_arrow.transform.rotation = Quaternion.Euler (0f, 0f, 0f);
					_pos = new Vector3(1.6f , 0,0) ;
					
				}
				else
				{
					_arrow.transform.position = new Vector3(_hero.transform.position.x-0.1f , 0 , 0);
					_arrow.transform.rotation = Quaternion.Euler (0f, 180f, 0f);
					_pos = new Vector3(-1.6f , 0,0);
				}
				
				
				
				// Damage is the caller's attack plus the mSkillAdd bonus only; no SkillPer scaling
				// is done in this branch.
				int _Att = _att;
				
				//스킬 버프 효과
				if(mSkillAdd >0)
				{
					float _addA = _Att * mSkillAdd;
					_Att += (int)Mathf.Ceil(_addA);
				}
				
				_arrow.GetComponent<csSkillArrowController>().ShowSkill(_hero,_pos,_Att,_cri,false , _plus , mResistDown,false,false );
			}
			else if(_type == "Skill_15")
			{
				//스킬 파열음
				csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");

				_hero.GetComponent<csHeroBase>().mIsAgainAttack = true;
				_hero.GetComponent<csHeroBase>().mAnimation.mAnimator.speed = 4f;
				// Skill_15 repeats Skill_14 with its own SkillPer entry as the repeat count.
				int _int = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
				_hero.GetComponent<csHeroBase>().mMaxAgainAttack = _int ;
				GameObject _arrow = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skil_ArrowBase", "");
				_arrow.transform.localScale = new Vector3(1f, 1f, 1f);
				
				
				Vector3 _pos = Vector3.zero;
				if(_dir)
				{
					_arrow.transform.position = new Vector3(_hero.transform.position.x+0.1f , 0 , 0);
					_arrow.transform.rotation = Quaternion.Euler (0f, 0f, 0f);
					_pos = new Vector3(1.6f , 0,0) ;
					
				}
				else
				{
					_arrow.transform.position = new Vector3(_hero.transform.position.x-0.1f , 0 , 0);
					_arrow.transform.rotation = Quaternion.Euler (0f, 180f, 0f);
					_pos = new Vector3(-1.6f , 0,0);
				}
				
				
				
				int _Att = _att;
				
				//스킬 버프 효과
				if(mSkillAdd >0)
				{
					float _addA = _Att * mSkillAdd;
					_Att += (int)Mathf.Ceil(_addA);
				}
				
				_arrow.GetComponent<csSkillArrowController>().ShowSkill(_hero,_pos,_Att,_cri,false , _plus , mResistDown,false,false );
			}
			else if(_type == "Skill_16")
			{
				//스킬 파열음
				csBGMManager.PlayEffect("Sound_1_05_skill_arrow_drill");

				// Reuses csHeroSwordAuraController with the drill prefab; unlike the sword auras
				// it also sets mKnockValue to 0.4.
				GameObject SwordObj= csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_drill", "");
				SwordObj.transform.localScale = new Vector3(1f, 1f, 1f);
				Vector3 _vector = Vector3.zero;
				Vector3 _pos = _hero.transform.position; _pos.y = 0;
				if(_dir)
				{
					_pos.x +=0.2f;
					_vector.x = 1.8f;
					SwordObj.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
					
				}
				else
				{
					_pos.x -=0.2f;
					_vector.x = -1.8f;
					SwordObj.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
				}
				SwordObj.transform.position = _pos;
				
				csHeroSwordAuraController skillSwordCon =  SwordObj.GetComponent<csHeroSwordAuraController>();
				skillSwordCon.mHeroObj = _hero;
				skillSwordCon.mTargetPos = _vector;
				
				//공격력 퍼센트 
				float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
				_per *= 0.01f;
				_per = Mathf.Ceil(_per); // 스킬계수 소숫점 . 
				
				// Whole-number coefficient, then the mSkillAdd bonus, as in Skill_8.
				int _resultAtt = (int)(Mathf.Ceil(_att * _per));
			
				//스킬 버프 효과
				if(mSkillAdd >0)
				{
					float _addA = _resultAtt * mSkillAdd;
					_resultAtt += (int)Mathf.Ceil(_addA);
				}
				//바로 터지게
				skillSwordCon.mWantedState = false;
				skillSwordCon.mWantedEnemy = false;
				skillSwordCon.mAtt = _resultAtt;
				skillSwordCon.mIsPlay = true;
				skillSwordCon.mCri = _cri;
				skillSwordCon.mKnockValue = 0.4f;
				skillSwordCon.mAttPlus = _plus;
				skillSwordCon.mResistDown = mResistDown;
			}
			else if(_type == "Skill_17")
			{
				//스킬 파열음
				csBGMManager.PlayEffect("Sound_1_05_skill_arrow_drill");

				// Skill_17 is the Skill_16 setup with its own SkillPer entry.
				GameObject SwordObj= csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_drill", "");
				SwordObj.transform.localScale = new Vector3(1f, 1f, 1f);
				Vector3 _vector = Vector3.zero;
				Vector3 _pos = _hero.transform.position; _pos.y = 0;
				if(_dir)
				{
					_pos.x +=0.2f;
					_vector.x = 1.8f;
					SwordObj.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
					
				}
				else
				{
					_pos.x -=0.2f;
					_vector.x = -1.8f;
					SwordObj.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
				}
				SwordObj.transform.position = _pos;
				
				csHeroSwordAuraController skillSwordCon =  SwordObj.GetComponent<csHeroSwordAuraController>();
				skillSwordCon.mHeroObj = _hero;
				skillSwordCon.mTargetPos = _vector;
				
				//공격력 퍼센트 
				float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
				_per *= 0.01f;
				_per = Mathf.Ceil(_per); // 스킬계수 소숫점 . 
				
				int _resultAtt = (int)(Mathf.Ceil(_att * _per));
				
				//스킬 버프 효과
				if(mSkillAdd >0)
				{
					float _addA = _resultAtt * mSkillAdd;
					_resultAtt += (int)Mathf.Ceil(_addA);
				}
				//바로 터지게
				skillSwordCon.mWantedState = false;
				skillSwordCon.mWantedEnemy = false;
				skillSwordCon.mAtt = _resultAtt;
				skillSwordCon.mCri = _cri;
				skillSwordCon.mKnockValue = 0.4f;
				skillSwordCon.mIsPlay = true;
				skillSwordCon.mAttPlus = _plus;
				skillSwordCon.mResistDown = mResistDown;
			}
			//화살 비
			else if(_type == "Skill_18")
			{
				if(_target!=null)
				{
					//스킬 파열음
					csBGMManager.PlayEffect("Sound_1_10_skill_arrow_rain");


					GameObject _skill= csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_ArrowShawer", "");
					_skill.transform.position = _target.transform.position;
					
					
					//공격력 퍼센트 
					float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
					_per *= 0.01f;
					// Coefficient rounded up to a tenth, so 125 gives 1.3; Skill_19 rounds to a
					// hundredth instead, and otherwise the two branches match.
					_per = Mathf.Ceil(_per/0.1f)*0.1f; // 스킬계수 소숫점 . 
					
					int _resultAtt = (int)(Mathf.Ceil(_att * _per));
					
					//스킬 버프 효과
					if(mSkillAdd >0)
					{
						float _addA = _resultAtt * mSkillAdd;
						_resultAtt += (int)Mathf.Ceil(_addA);
					}
					
					_skill.GetComponent<csArrowShawerController>().ShowArrowShawer(_resultAtt,_hero,_cri,_plus , mResistDown,false,false);
					
					// The hero keeps the spawned shower in mShawerSkillObj; a later cast replaces
					// that reference.
					_hero.GetComponent<csHeroBase>().mShawerSkillObj = _skill;
				}
			}	
			else if(_type == "Skill_19")
			{
				if(_target!=null)
				{
					//스킬 파열음
					csBGMManager.PlayEffect("Sound_1_10_skill_arrow_rain");


					GameObject _skill= csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_ArrowShawer", "");
					_skill.transform.position = _target.transform.position;
					//공격력 퍼센트 
					float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
					_per *= 0.01f;
					// Hundredth rounding keeps finer SkillPer values than the tenth rounding in
					// Skill_18.
					_per = Mathf.Ceil(_per/0.01f)*0.01f; // 스킬계수 소숫점 . 
					
					int _resultAtt = (int)(Mathf.Ceil(_att * _per));
					
					//스킬 버프 효과
					if(mSkillAdd >0)
					{
						float _addA = _resultAtt * mSkillAdd;
						_resultAtt += (int)Mathf.Ceil(_addA);
					}
					
					_skill.GetComponent<csArrowShawerController>().ShowArrowShawer(_resultAtt,_hero,_cri,_plus , mResistDown,false,false);
					
					_hero.GetComponent<csHeroBase>().mShawerSkillObj = _skill;
				}
			}
			else if(_type == "Skill_49")
			{
				// A null target skips the skill; there is no effect or sound in this branch.
				if(_target!=null)
				{
					//공격력 퍼센트 
					float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
					_per *= 0.01f;
					_per = Mathf.Ceil(_per/0.01f)*0.01f; // 스킬계수 소숫점 . 
					
					int _resultAtt = (int)(Mathf.Ceil(_att * _per));
					
					//스킬 버프 효과
					if(mSkillAdd >0)
					{
						float _addA = _resultAtt * mSkillAdd;
						_resultAtt += (int)Mathf.Ceil(_addA);
					}

					// Damage goes straight to the target's csEnemyBase, with the tenth SubHp
					// argument true, unlike the other direct hits here.
					_target.GetComponent<csEnemyBase>().SubHp(_resultAtt,_cri,_hero,true,false,0f,false,_plus,mResistDown,true,false,false,false);
				}
			}
			
			//용암폭발
			else if(_type == "Skill_66")
			{
				csBGMManager.PlayEffect("Sound_1_19_skill_boss5_volcano");

				GameObject _fire = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_HellBoom", "");
				_fire.transform.localScale = new Vector3(1f, 1f, 1f);

				float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
				_per *= 0.01f;
				_per = Mathf.Ceil(_per); // 스킬계수 소숫점 . 
				// Whole-number coefficient applied by integer multiply: SkillPer 200 gives 2, so
				// an attack of 500 deals 1000 to each living enemy before the bonus.
				int _resultAtt = _att * (int)_per;

				//스킬 버프 효과
				_skillUpItem +=  mSkillAdd;
				if(_skillUpItem >0f)
				{
					float _addA = _resultAtt * _skillUpItem;
					_resultAtt += (int)Mathf.Ceil(_addA);
				}

				// Walks a copy of the enemy container, so removals from it during SubHp do not
				// shift this loop; null entries and enemies with mDieState set are skipped.
				mEnemyObj = new List<GameObject>(mEnemyCreateController.mEnemyContainer);
				for(int i = 0 ; i < mEnemyObj.Count ; i++)
					{
					if (mEnemyObj [i] != null) {
						csEnemyBase _enemyController = mEnemyObj [i].GetComponent<csEnemyBase> ();
						if (!_enemyController.mDieState) {
							_enemyController.SubHp (_resultAtt, _cri, _hero, false, false, 0f, false, _plus, mResistDown,false,false,false,false);
						}
					}
				}
			}
		}
	}
	
	//용암폭발
	
	public void ActionSkillHellBoom(string _type, int _att , bool _cri , GameObject _hero , int _plus = 0 , float _skillUpItem =0f)
	{
		// Same damage sweep as the Skill_66 branch of ActionSkillArrow, but with no check that
		// _hero is present or alive.
		csBGMManager.PlayEffect("Sound_1_19_skill_boss5_volcano");

				GameObject _fire = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_HellBoom", "");
		_fire.transform.localScale = new Vector3(1f, 1f, 1f);


				float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
				_per *= 0.01f;
				_per = Mathf.Ceil(_per); // 스킬계수 소숫점 . 
				// Whole number from SkillPer, then integer multiply: SkillPer 200 on 500 attack
				// gives 1000.
				int _resultAtt = _att * (int)_per;

				//스킬 버프 효과
				_skillUpItem +=  mSkillAdd;
				if(_skillUpItem >0f)
				{
					float _addA = _resultAtt * _skillUpItem;
					_resultAtt += (int)Mathf.Ceil(_addA);
				}

				// Copy of the container, so changes during the loop do not affect the indices
				// walked; dead and null enemies are skipped.
				mEnemyObj = new List<GameObject>(mEnemyCreateController.mEnemyContainer);
				for(int i = 0 ; i < mEnemyObj.Count ; i++)
				{
					if (mEnemyObj [i] != null) {
						csEnemyBase _enemyController = mEnemyObj [i].GetComponent<csEnemyBase> ();
						if (!_enemyController.mDieState) {
							_enemyController.SubHp (_resultAtt, _cri, _hero, false, false, 0f, false, _plus, mResistDown,false,false,false,false);
						}
					}
				}
	}
	
	//-------------------------------------마법 스킬-------------------------------------//
	public void ActionSkillMagic(string _type , int _att , GameObject _hero , GameObject _target ,bool _cri ,bool _dir =true , int _plus =0 , float _skillUpItem =0f)
	{
		// A missing or dead hero casts nothing; every branch below relies on _hero.
		if(_hero != null && !_hero.GetComponent<csHeroBase>().mDie)
		{
			//법사 일반 스킬 (불구슬)
			if(_type == "Skill_20")
			{
				//스킬 파열음
				csBGMManager.PlayEffect("Sound_1_11_skill_fire");


				GameObject _fire = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Fireball", "");
				_fire.transform.localScale = new Vector3(1f, 1f, 1f);
				
				Vector3 _pos = Vector3.zero;
				
				if(_dir)
				{
					// Spawned 0.1 from the hero along x; _pos is the 1.6 offset in the facing
					// direction passed to ShowFireBall.
					_fire.transform.position = new Vector3(_hero.transform.position.x+0.1f , 0 , 0);
					_fire.transform.rotation = Quaternion.Euler (0f, 0f, 0f);
					_pos = new Vector3(1.6f , 0,0) ;
				}
				else
				{
					_fire.transform.position = new Vector3(_hero.transform.position.x-0.1f , 0 , 0);
					_fire.transform.rotation = Quaternion.Euler (0f, 180f, 0f);
					_pos = new Vector3(-1.6f , 0,0);
				}
				Animator _anim =_fire.GetComponentInChildren<Animator>();
				// The fireball receives the live enemy container list itself, not a copy.
				_fire.GetComponent<csFireBallController>().mSelectEnemy = mEnemyCreateController.mEnemyContainer;
				
				//불덩이 퍼센트 
				float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
				_per *= 0.01f;
				_per = Mathf.Ceil(_per); // 스킬계수 소숫점 . 
				
				// Whole-number coefficient: attack 300 with SkillPer 150 gives 600 before the
				// bonus.
				int _resultAtt = (int)(Mathf.Ceil(_att * _per));
			
				//스킬 버프 효과
				if(mSkillAdd >0)
				{
					float _addA = _resultAtt * mSkillAdd;
					_resultAtt += (int)Mathf.Ceil(_addA);
				}
				_fire.GetComponent<csFireBallController>().ShowFireBall(_hero,_resultAtt,_anim,_pos,_cri,_plus,mResistDown,false,false);
			}
			//천둥
			else if(_type == "Skill_21")
			{
				
				// Total damage is spread over _Hit strikes before the bonus: 1200 attack with
				// SkillPer 300 over 6 hits gives 600 per hit, and the int cast truncates any
				// remainder.
				int _Hit = 6;
				string _effect = "skill/Skill_Thunder";
				
				
				int Att = _att;

				float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
				_per *= 0.01f;
				// No rounding of the coefficient here, unlike most other skills.
				Att = (int)(Att * _per/_Hit);

				//스킬 버프 효과
				if(mSkillAdd >0)
				{
					float _addA = Att * mSkillAdd;
					Att += (int)Mathf.Ceil(_addA);
				}
				
				GameObject _thunder = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_ThunderController","");
				
				// The thunder controller gets the live enemy container before SettingThunder is
				// called.
				_thunder.GetComponent<csThunderController>().mEnemyObj =mEnemyCreateController.mEnemyContainer;
				_thunder.GetComponent<csThunderController>().SettingThunder(_Hit,Att,mResistDown,_hero,_cri,_plus, _effect);
			}
			//번개
			else if(_type == "Skill_22")
			{
				
				// Skill_22 follows the Skill_21 path with 7 strikes instead of 6.
				int _Hit = 7;
				string _effect = "skill/Skill_Thunder";
				
				
				int Att = _att;
				
				float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
				_per *= 0.01f;
				Att = (int)(Att * _per/_Hit);
				
				//스킬 버프 효과
				if(mSkillAdd >0)
				{
					float _addA = Att * mSkillAdd;
					Att += (int)Mathf.Ceil(_addA);
				}
				
				GameObject _thunder = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_ThunderController","");
				
				_thunder.GetComponent<csThunderController>().mEnemyObj =mEnemyCreateController.mEnemyContainer;
				_thunder.GetComponent<csThunderController>().SettingThunder(_Hit,Att,mResistDown,_hero,_cri,_plus, _effect);
			}
			//그림자 번개
			else if(_type == "Skill_23")
			{
				
				// Skill_23 uses 8 strikes and the dark effect, and combines the item bonus with
				// mSkillAdd.
				int _Hit = 8;
				string _effect = "skill/Skill_DarkThunder";
				
				
				int Att = _att;
				
				float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
				_per *= 0.01f;
				Att = (int)(Att * _per/_Hit);
				
				//스킬 버프 효과
				_skillUpItem +=  mSkillAdd;
				if(_skillUpItem >0f)
				{
					float _addA = Att * _skillUpItem;
					Att += (int)Mathf.Ceil(_addA);
				}
				
				GameObject _thunder = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_ThunderController","");
				
				_thunder.GetComponent<csThunderController>().mEnemyObj =mEnemyCreateController.mEnemyContainer;
				_thunder.GetComponent<csThunderController>().SettingThunder(_Hit,Att,mResistDown,_hero,_cri,_plus, _effect);
			}
			
			//메테오
			else if(_type == "Skill_24")
			{
				if(_target!=null)
				{
					//스킬 파열음
					csBGMManager.PlayEffect("Sound_1_13_skill_meteo");


					GameObject _skill= csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_meteor", "");
					// The meteor spawns at the target's x with y at 1; _pos, with y set to 0, is
					// what ShowMeteor receives.
					Vector3 _pos = _target.transform.position;
					_skill.transform.position = new Vector3(_pos.x , 1,0);
					_pos.y = 0;
					
					
					//메테오 공격력 퍼센트 
					float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
					_per *= 0.01f;
					_per = Mathf.Ceil(_per); // 스킬계수 소숫점 . 
					
					// Whole-number coefficient applied by integer multiply, as in the Skill_66
					// branch.
					int _resultAtt = _att * (int)_per;
					
					//스킬 버프 효과
					_skillUpItem +=  mSkillAdd;
					if(_skillUpItem >0f)
					{
						float _addA = _resultAtt * _skillUpItem;
						_resultAtt += (int)Mathf.Ceil(_addA);
					}

					_skill.GetComponent<csMeteorController>().ShowMeteor(_hero,_pos,_resultAtt,_cri,true,true,_plus , mResistDown,false,false);		
				}
			}
			//주술
			else if(_type == "Skill_52")
			{
				if(_target!=null)
				{
					// Skill_52 puts a charm effect at the hero's shield point, then reuses the
					// arrow-shower controller on a paper-shower prefab at the target.
					GameObject _shieldEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Charm", "");
					_shieldEffect.transform.localScale = new Vector3(1f, 1f, 1f);
					_shieldEffect.transform.position=_hero.GetComponent<csHeroBase>().mShieldPosition.position;
					csBGMManager.PlayEffect("Sound_1_22_Jeon");
					GameObject _skill= csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_paperShawer", "");
					_skill.transform.position = _target.transform.position;
					
					
					//공격력 퍼센트 
					float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
					_per *= 0.01f;
					_per = Mathf.Ceil(_per/0.1f)*0.1f; // 스킬계수 소숫점 . 
					
					int _resultAtt = (int)(Mathf.Ceil(_att * _per));
					
					//스킬 버프 효과
					if(mSkillAdd >0)
					{
						float _addA = _resultAtt * mSkillAdd;
						_resultAtt += (int)Mathf.Ceil(_addA);
					}
					
					_skill.GetComponent<csArrowShawerController>().ShowArrowShawer(_resultAtt,_hero,_cri,_plus , mResistDown,false,false);
					
					// As with the arrow showers, the hero keeps this object in mShawerSkillObj.
					_hero.GetComponent<csHeroBase>().mShawerSkillObj = _skill;
				}
			}
				//푸른 불꽃
			else if(_type == "Skill_65")
			{
				//스킬 파열음
				csBGMManager.PlayEffect("Sound_1_11_skill_fire");
				
				
				// Skill_65 is set up like the Skill_20 fireball with the blue fire prefab.
				GameObject _fire = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_BlueFire", "");
				_fire.transform.localScale = new Vector3(1f, 1f, 1f);
				
				Vector3 _pos = Vector3.zero;
				
				if(_dir)
				{
					_fire.transform.position = new Vector3(_hero.transform.position.x+0.1f , 0 , 0);
					_fire.transform.rotation = Quaternion.Euler (0f, 0f, 0f);
					_pos = new Vector3(1.6f , 0,0) ;
				}
				else
				{
					_fire.transform.position = new Vector3(_hero.transform.position.x-0.1f , 0 , 0);
					_fire.transform.rotation = Quaternion.Euler (0f, 180f, 0f);
					_pos = new Vector3(-1.6f , 0,0);
				}

				//불덩이 퍼센트 
				float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
				_per *= 0.01f;
				_per = Mathf.Ceil(_per); // 스킬계수 소숫점 . 
				
				int _resultAtt = (int)(Mathf.Ceil(_att * _per));
				
				//스킬 버프 효과
				if(mSkillAdd >0)
				{
					float _addA = _resultAtt * mSkillAdd;
					_resultAtt += (int)Mathf.Ceil(_addA);
				}
				// SettingFire receives neither _plus nor mResistDown, and _skillUpItem is not
				// applied in this branch.
				_fire.GetComponent<csBlueFireController>().SettingFire(_hero,_resultAtt,_cri,_pos,false);
			}
		}
	}

	//-------------------------------------타겟어그로 회피력 증가 -------------------------------------//
	public void ActionSkillAggro(string _type,GameObject _hero)
	{
		if(_type == "Skill_40")
		{
			// Every living enemy in a copy of the container switches its mTargetObj to the caster.
			mEnemyObj = new List<GameObject>(mEnemyCreateController.mEnemyContainer);
			for(int i = 0 ; i < mEnemyObj.Count ; i++)
			{
				if (mEnemyObj [i] != null) {
					csEnemyBase _enemyController = mEnemyObj [i].GetComponent<csEnemyBase> ();
					if (!_enemyController.mDieState) {
						_enemyController.mTargetObj = _hero;
					}
				}
			}
			
			
			
			csHeroBase _heroBase = _hero.GetComponent<csHeroBase> ();
			// A shield object is created only if the hero has none, so repeated casts reuse the
			// existing one.
			if(_heroBase.mAngelShieldObj==null)
			{
				GameObject _tinaObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Shield", "");
				
				_tinaObj.transform.parent = _heroBase.mShieldPosition;
				_tinaObj.transform.localPosition =Vector3.zero;
				
				_heroBase.mAngelShieldObj = _tinaObj;
			}
			
			float _per = float.Parse (csGameInfoController.GetInstance ().GetItemXmlInfo ("Skill",_type,"SkillPer"));

			_per *= 0.01f;
			// mAngelValue gets SkillPer as a fraction rounded up to a hundredth.
			_per = Mathf.Ceil(_per/0.01f)*0.01f; // 스킬계수 소숫점 . 
			_heroBase.mAngelValue = _per;

			int _time = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillTime"));
			
			// The shield is destroyed SkillTime seconds after this cast; the int converts to
			// Destroy's float delay.
			Destroy (_heroBase.mAngelShieldObj,_time);
		}
	}
	


	//-------------------------------------기타 스킬 -------------------------------------//
	public void ActionSkillEtc(string _type , int _att , GameObject _hero , bool _cri , GameObject _target , int _plus =0)
	{
		// Both target and hero are required, and a dead hero casts nothing.
		if(_target!=null&&_hero!=null)
		{
			
			csEnemyBase _enemy = _target.GetComponent<csEnemyBase>();
			csHeroBase _heroBase = null;
			
			if(_hero!=null)
			{
				_heroBase  = _hero.GetComponent<csHeroBase>();
			}
			
			if(_heroBase!=null&&!_heroBase.mDie)
			{
				//힐 드레인
				if(_type == "Skill_27")
				{
					//스킬 파열음
					csBGMManager.PlayEffect("Sound_1_14_skill_blood");

					
					GameObject _effect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_blood", "");
					// The blood effect is placed at the enemy's HP bar position.
					_effect.transform.position = _target.GetComponent<csEnemyBase>().mHpBarPos.transform.position;
					if(_enemy!=null)
					{
						// The enemy takes the full _att; only the heal returned to the hero is
						// scaled.
						_enemy.SubHp(_att , _cri,_hero,true,false,0f,false,_plus,mResistDown,false,false,false,false);
					}
					//흡혈 퍼센트 
					float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
					_per *= 0.01f;
					// Drain heal: SkillPer 50 on a hit of 1000 gives 500, then the mSkillAdd bonus
					// on top.
					int _resultAtt = (int)(Mathf.Ceil(_att * _per));
					
					//스킬 버프 효과
					if(mSkillAdd >0)
					{
						float _addA = _resultAtt * mSkillAdd;
						_resultAtt += (int)Mathf.Ceil(_addA);
					}
					
					float _resultHp = _resultAtt;
					_resultHp  = Mathf.Ceil(_resultHp);
									
					if(_heroBase!=null)
						_heroBase .SkillBlood((int)_resultHp,false,false);
				}
				//피의 화살
				else if(_type == "Skill_28")
				{
					//스킬 파열음
					csBGMManager.PlayEffect("Sound_1_14_skill_blood");


					GameObject _effect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_blood", "");
					_effect.transform.position = _target.GetComponent<csEnemyBase>().mHpBarPos.transform.position;
					if(_enemy!=null)
					{
						// Skill_28 follows the Skill_27 path: full damage to the enemy, a SkillPer
						// share healed back.
						_enemy.SubHp(_att , _cri,_hero,true,false,0f,false,_plus,mResistDown,false,false,false,false);
					}
					//흡혈 퍼센트 
					float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
					_per *= 0.01f;
					int _resultAtt = (int)(Mathf.Ceil(_att * _per));
					
					//스킬 버프 효과
					if(mSkillAdd >0)
					{
						float _addA = _resultAtt * mSkillAdd;
						_resultAtt += (int)Mathf.Ceil(_addA);
					}
					
					float _resultHp = _resultAtt;
					_resultHp  = Mathf.Ceil(_resultHp);
					
					if(_heroBase!=null)
						_heroBase .SkillBlood((int)_resultHp,false,false);
				}
				//도로로 소환
				else if(_type == "Skill_42")
				{
					//스킬 파열음
					csBGMManager.PlayEffect("Sound_1_21_skill_buff1");
					
					GameObject _hand = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Doro", "");
					_hand.transform.position = Vector3.zero;
					
					// Every non-null hero's mAttackPlusAdd is set, not added, to SkillPer as a
					// fraction, so SkillPer 50 gives 0.5.
					List<GameObject> _herObj = mEnemyCreateController.mHeroObj;
					for(int i = 0 ; i<_herObj.Count ; i++)
					{
						float Att = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
						Att *= 0.01f;
						if(_herObj[i] == null) continue;
						csHeroBase _buffHero = _herObj[i].GetComponent<csHeroBase>();
						_buffHero.mAttackPlusAdd = Att;
					}
					//버프 지속시간
					int _time = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillTime"));
					
					
					// Only one reset is pending at a time: a recast while it waits rewrites the
					// bonus but keeps the first timer, so the buff ends at the first cast's
					// deadline.
					if(!IsInvoking("AttackAddDonw"))
						Invoke("AttackAddDonw",_time);
				}
			}
		}
	}
	
	/// <summary>
	/// Clears mAttackPlusAdd on every hero in the controller's current list, including heroes that
	/// never received the buff.
	/// </summary>
	void AttackAddDonw()
	{
		List<GameObject> _herObj = mEnemyCreateController.mHeroObj;
		for(int i = 0 ; i  < _herObj.Count ; i++)
		{
			if(_herObj[i] == null) continue;
			csHeroBase _hero = _herObj[i].GetComponent<csHeroBase>();
			_hero.mAttackPlusAdd = 0f;
		}
	}
	

	//-------------------------------------보호막 스킬-------------------------------------//
	public void ActionShield(string _type , List<GameObject> _heroList,GameObject _hero =null)
	{
		//거대 방패
		if(_type == "Skill_33")
		{
			// Skill_33 does nothing while shields from the previous cast are still listed in
			// mShieldObj.
			int _time = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillTime"));
			
			if(mShieldObj.Count == 0)
			{
				for(int i = 0 ; i < _heroList.Count ; i ++)
				{
					if (_heroList.Count > i && _heroList[i] != null) 
					{
					
						csHeroBase _heroBase = _heroList [i].GetComponent<csHeroBase> ();

						// Any existing mAbsoluteObj on the hero is destroyed before the shield is
						// attached.
						if (_heroBase.mAbsoluteObj != null) {
							Destroy (_heroBase.mAbsoluteObj);
						}

						GameObject _tinaObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Shield", "");
						_tinaObj.transform.parent = _heroBase.mShieldPosition;
						_tinaObj.transform.localPosition = Vector3.zero;
						mShieldObj.Add (_tinaObj);
		
						_heroBase.mShieldObj = _tinaObj;
				
						// mTinaShield stays false until TinaShieldState runs, one second after the
						// shields are removed.
						_heroBase.mTinaShield = false;
					}
				}
				
				// The timer starts only if at least one shield was made, so an empty or all-null
				// list leaves nothing pending.
				if (mShieldObj.Count > 0) {
					Invoke ("ShieldDestroy", _time);
				}
			}
		}
		else if(_type == "Skill_55")
		{
			
			int _time = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillTime"));
			// Skill_55 needs a non-null _hero; any Skill_33 shield on that hero is destroyed first
			// and the new object becomes its mAbsoluteObj.
			csHeroBase _heroBase = _hero.GetComponent<csHeroBase> ();
			if(_heroBase.mShieldObj != null)
			{
				Destroy(_heroBase.mShieldObj);	
			}
			
			GameObject _tinaObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/bansa", "");
		
			_tinaObj.transform.parent = _heroBase.mShieldPosition;
			_tinaObj.transform.localPosition = Vector3.zero;
			_heroBase.mAbsoluteObj = _tinaObj;
			_heroBase.mAbsolute = false;
			// After SkillTime, AbsoluteDestroy removes mAbsoluteObj from every hero, and two
			// seconds later AbsoluteState sets mAbsolute back to true.
			Invoke ("AbsoluteDestroy", _time);
		}
		else if(_type == "Skill_62")
		{
			int _time = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillTime"));
				
			// One object goes on the caster only, while every hero in _heroList gets
			// mImmortalityOn true and mImmortalityState false.
			csHeroBase _heroBase = _hero.GetComponent<csHeroBase> ();
			
			GameObject _tinaObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/bansa", "");
			
			_tinaObj.transform.parent = _heroBase.mShieldPosition;
			_tinaObj.transform.localPosition = Vector3.zero;
			_heroBase.mImmortalityObj = _tinaObj;
			
			for(int i = 0 ; i < _heroList.Count ; i ++)
			{
				if (_heroList [i] != null) 
				{
					_heroList[i].GetComponent<csHeroBase>().mImmortalityOn =true;	
					_heroList[i].GetComponent<csHeroBase>().mImmortalityState = false;
				
				}
			}
			// ImmortalityEnd works on the controller's hero list, not on the _heroList passed
			// here.
			Invoke ("ImmortalityEnd", _time);
		}
	}
	
	/// <summary>
	/// Turns immortality off and removes any immortality object, then schedules mImmortalityState
	/// to come back three seconds later.
	/// </summary>
	void ImmortalityEnd()
	{
		List<GameObject> _heroList = mEnemyCreateController.mHeroObj;
		for(int i = 0 ; i < _heroList.Count ; i ++)
		{
			if (_heroList [i] != null) 
			{
				_heroList[i].GetComponent<csHeroBase>().mImmortalityOn =false;
				
				if(_heroList[i].GetComponent<csHeroBase>().mImmortalityObj != null)
				{
					Destroy (_heroList[i].GetComponent<csHeroBase>().mImmortalityObj);
					
				}
			}
		}
		
		Invoke("immortalitySetting",3f);
	}
	/// <summary>
	/// Last step of the Skill_62 cycle; it sets mImmortalityState on every hero in the current
	/// list.
	/// </summary>
	void immortalitySetting()
	{List<GameObject> _heroList = mEnemyCreateController.mHeroObj;
		for(int i = 0 ; i < _heroList.Count ; i ++)
		{
			if (_heroList [i] != null) 
			{
				_heroList[i].GetComponent<csHeroBase>().mImmortalityState =true;	
			}
		}
	}
	
	//히어로 이속 빨라짐
	public void ActionSpeedUp(csHeroBase _base)
	{
		// The speed-up flags and 8x animator speed are set here; the duration always comes from
		// the Skill_46 entry, whichever skill called this.
		_base.mSkillSpeedUp = true;
		_base.mSkillSpeedUpState = false;
		_base.mAnimation.mAnimator.speed = 8f;
		int _time = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",
		                                                                        "Skill_46",
		                                                                        "SkillTime"));
		_base.SpeedUpSkillInvoke(_time);
		
		GameObject _speedUPParti = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_GolemFast", "");
		
		Vector3 _pos = _base.gameObject.transform.position;
		_pos.y = 0;
		_speedUPParti.transform.position = _pos;
		_speedUPParti.GetComponent<csTargetFollow>().mTargetObj = _base.gameObject.transform;
		// The follow particle's deadTime gets the same SkillTime as the buff.
		_speedUPParti.GetComponent<FTCT02_DeadTime>().deadTime = _time;
		
	}
	
	/// <summary>
	/// Scheduled by Skill_55; works on a copy of the controller's hero list and removes each hero's
	/// mAbsoluteObj.
	/// </summary>
	void AbsoluteDestroy()
	{
		
		List<GameObject> _heroList = new List<GameObject>(mEnemyCreateController.mHeroObj);
		
		
		for(int i = 0 ; i < _heroList.Count ; i ++)
		{
			if (_heroList [i] != null) 
			{
				if(_heroList[i].GetComponent<csHeroBase>().mAbsoluteObj!=null)
				{
					Destroy (_heroList[i].GetComponent<csHeroBase>().mAbsoluteObj);
				}
			}
		}
		Invoke("AbsoluteState",2f);
	}

	void AbsoluteState()
	{
		List<GameObject> _heroList = new List<GameObject>(mEnemyCreateController.mHeroObj);
		
		
		for(int i = 0 ; i < _heroList.Count ; i ++)
		{
			if (_heroList [i] != null) 
				_heroList[i].GetComponent<csHeroBase>().mAbsolute = true;
		}
	}
	
	/// <summary>
	/// Destroys every shield from the last Skill_33 cast and clears the list, which lets Skill_33
	/// be cast again; mTinaShield is restored one second later.
	/// </summary>
	void ShieldDestroy()
	{
		for(int i = 0 ; i < mShieldObj.Count ; i ++)
		{
			if (mShieldObj [i] != null) 
			{
				Destroy (mShieldObj [i]);
			}
		}
		
		mShieldObj.Clear ();
		
		Invoke("TinaShieldState",1f);
	}
	
	/// <summary>
	/// Sets mTinaShield on every hero in a copy of the current list, not only on those that had a
	/// shield.
	/// </summary>
	void TinaShieldState()
	{
		List<GameObject> _heroList = new List<GameObject>(mEnemyCreateController.mHeroObj);
		
		
		for(int i = 0 ; i < _heroList.Count ; i ++)
		{
			if (_heroList [i] != null) 
				_heroList[i].GetComponent<csHeroBase>().mTinaShield = true;
		}
	}
	
	
	//정화의 숨결?? 체력회복 저항 무시
	public void HealResist(int _att,GameObject _obj)
	{//저항 무효화
		// Both flags go up together; mHealResist drops after SkillTime and mHealResistCoolState
		// after 1.5 times it, so a 4 second skill ends at 4 and its cooldown clears at 6.
		mHealResist = true;
		mHealResistCoolState = true;
		
		mSkill_71_Obj = _obj;
		mSkill_71_Att = _att;
		
		float _Per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill","Skill_71","SkillPer"));
		_Per *= 0.01f;
		// Per-tick damage is the passed value times SkillPer as a fraction, truncated: 1000 with
		// SkillPer 50 gives 500.
		mSkill_71_Att = (int )(mSkill_71_Att*_Per);
		
		float _Time = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill","Skill_71","SkillTime"));
		
		//스킬 지속시간
		Invoke("HealResistEnd",_Time);
		//스킬 쿨타임 = 지속시간 * 1.5
		Invoke("HealResistCoolTime",_Time*1.5f);
		
		// The first tick runs at once; HealResistAtt then repeats itself every second while
		// mHealResist is true.
		HealResistAtt();
		
		GameObject _particle = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_GolemFast", "");
		
		_particle.transform.position = Vector3.zero;
		
		// The particle is removed after the skill's duration.
		Destroy(_particle,_Time);
	}
	//저항 무효화 종료
	void HealResistEnd()
	{
		mHealResist = false;
	}
	//저항 무효화 쿨타임
	void HealResistCoolTime()
	{
		mHealResistCoolState = false;
	}
	
	
	/// <summary>
	/// Hits every non-null enemy in a copy of the container with the stored Skill_71 damage through
	/// csCharacterBase.SubHp; a tick that runs after HealResistEnd still hits but schedules no
	/// further tick.
	/// </summary>
	void HealResistAtt()
	{
		List<GameObject> _enemyList = new List<GameObject>(mEnemyCreateController.mEnemyContainer);
		for(int i = 0 ; i <  _enemyList.Count ; i++)
		{
			if(_enemyList[i] != null)
				_enemyList[i].GetComponent<csCharacterBase>().SubHp(mSkill_71_Att,false ,mSkill_71_Obj,false,false,0.2f,false,0,0f,false,false,false,false);
		}
		
		if(mHealResist)
			Invoke("HealResistAtt", 1);
	}
}
