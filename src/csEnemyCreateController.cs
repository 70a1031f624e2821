/*
 * Runs the battle field for one scene. It loads the current map and stage from saved player
 * strings, spawns the field's enemies (ordinary enemies, middle bosses, bosses, ore, gold-mine
 * targets, lucky boxes and wave-tower castles) and reacts when each one dies. Most timing runs
 * through MonoBehaviour Invoke chains called by method name: most timer methods reschedule
 * themselves, other methods cancel them by name when the mode changes, and IsInvoking checks keep
 * one chain of each name alive. mMapNumber selects the mode, and CreateMap, StageSetting,
 * WaveCreateMap and EnemyDie reset or advance the shared counters, flags and damage-down values.
 * Deaths arrive through EnemyDie, and map switches go through EnemyAllDelete(true, ...), which
 * ends in CreateMap.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Receives tagged callbacks through the Listener override inherited from csEventReceiver. Most of
/// the inspector references below are used without null checks, so they must be assigned before
/// Start runs.
/// </summary>
public class csEnemyCreateController : csEventReceiver
{
	public csMainGameController 	mMainController;		
	public csBottomTapController	mBottomTapController;
	/// <summary>
	/// Parent transform for every enemy, ore, boss, gold-target and castle HP bar created in this
	/// class.
	/// </summary>
	public Transform				mHeroHpbarPanel						= null;
	/// <summary>
	/// Both cameras go to each spawned enemy and to its HP bar controller as gameCamera and
	/// uiCamera.
	/// </summary>
	public Camera					mMainCam							= null;		
	public Camera					mUiCam								= null;		
	/// <summary>
	/// BossCreate calls BossAppeared with the map number after each regular stage boss spawns.
	/// </summary>
	public csCamera					mMainCamAnim						= null;
	/// <summary>
	/// The loading object and the black cover are switched on together when a map changes. The
	/// 'MoveMap' callback turns the loader off again and fires the cover's Off trigger.
	/// </summary>
	public GameObject				mLoadingController					= null;
	public Animator					mBlackCoverAnim						= null;
	/// <summary>
	/// Becomes true once the cover's Off trigger has fired. The next 'BlackCoverOn' callback then
	/// hides the cover object and sets this back to false, so the callbacks alternate between the
	/// two actions.
	/// </summary>
	private bool					mBlackCoverState					= false;
	/// <summary>
	/// Holds the one ore enemy allowed at a time. CreateOre and CreateOreSetting do nothing while
	/// it is set. EnemyAllDelete kills the ore separately because it is never added to
	/// mEnemyContainer.
	/// </summary>
	public GameObject				mOreObj								= null;
	public GameObject				mMapNameObj							= null;
	public UILabel					mStageLabel							= null;	
	/// <summary>
	/// Filled as ordinary kills accumulate: its value is mEnemyDieCount divided by
	/// mEnemyDieMaxCount, and reaching 1 starts the boss sequence.
	/// </summary>
	public UISlider					mBossProgressbar					= null;		
	public UISprite					mMapNextButtonObj					= null;			
	public UISprite					mMapPrevButtonObj					= null;	
	/// <summary>
	/// Animator found under the current background instance. BossCreate fires its 'Boss' trigger.
	/// </summary>
	public Animator					mMapAnim							= null;
	public GameObject				mTimerObj							= null;
	public UILabel					mTimerLabel							= null;
	public GameObject				mCastleObj							= null;
	/// <summary>
	/// Every live enemy, boss, gold target, lucky box and castle spawned here. Normal-map spawning
	/// stops at mMaxCount entries, wave spawning stops at 10 entries, and EnemyDie and
	/// EnemyAllDelete remove entries.
	/// </summary>
	public	List<GameObject>		mEnemyContainer						= new List<GameObject>();				
	/// <summary>
	/// Mode selector read from the saved 'MapNumber' string. The code treats 1 to 6 as normal maps,
	/// 7 and 8 as timed boss floors, 11 as the gold mine, 30 as the lucky box, and 12, 20 and 40 as
	/// wave towers.
	/// </summary>
	public	int						mMapNumber							= 1;						
	/// <summary>
	/// Stage within the current map. It runs 1 to 25 on normal maps and up to 50 on maps 7 and 8,
	/// and is saved back as 'Number_' followed by the value.
	/// </summary>
	private int						mStageNumber						= 1;					
	/// <summary>
	/// Seconds between CreateEnemySetting calls. CreateMap and StageSetting shorten it by 0.11 for
	/// each stage above 1 on normal maps.
	/// </summary>
	private float					mEnemyCreateTime					= 3.0f;					
	/// <summary>
	/// Ordinary kills needed to fill the boss bar. It is a base value per map plus 5 for every full
	/// 5 stages.
	/// </summary>
	public	int						mEnemyDieMaxCount					= 10;
	/// <summary>
	/// Spawn counter used by CreateEnemy. The eighth spawn resets it and brings the stage's middle
	/// boss. Stage changes and EnemyAllDelete also reset it.
	/// </summary>
	private int						mEnemyCount							= 0;						
	/// <summary>
	/// Counts ordinary kills in the current stage on normal maps. In wave mode it counts kills
	/// since the last wave boss, and 8 kills bring the next wave boss.
	/// </summary>
	private int						mEnemyDieCount						= 0;					
	/// <summary>
	/// Enemy level from the map data. Each level above 1 adds 10 percent to attack and HP through
	/// MultiplicationInfo.
	/// </summary>
	private int						mEnemyLevel							= 1;					
	private int						mBossLevel							= 1;				
	private int						mDungeonTime						= 0;
	/// <summary>
	/// Row of 'Map' XML data for the current map and stage, looked up by a key such as 'Map_03_07'.
	/// It holds the spawn keys, the levels, the spawn cap and the Box1 to Box4 chest weights.
	/// </summary>
	private Dictionary<string, string>	mCurrentMapInfo					= new Dictionary<string, string>();
	/// <summary>
	/// Middle-boss key ('BossComing') that CreateEnemy spawns on every eighth spawn.
	/// </summary>
	private	string					mMBossKey							= string.Empty;			
	/// <summary>
	/// Stage boss key ('ActBoss'). BossCreate replaces its 'Boss' text with 'Middle' to find the
	/// enemy data row.
	/// </summary>
	private string					mBossKey							= string.Empty;						
	/// <summary>
	/// Enemy keys split from 'MonsterComing' on '_'. The spawners pick index 0 or 1 at random, so
	/// the list needs at least two keys.
	/// </summary>
	private string[]				mEnemyKey							= new string[0];				
	/// <summary>
	/// Localized map titles read by map number minus 1. Map 11 uses index 7 and map 30 uses index
	/// 8.
	/// </summary>
	private List<string>			mMapName							= new List<string>();					
	/// <summary>
	/// True while a boss is pending or alive. Ordinary kills are not counted and CreateEnemy spawns
	/// nothing while it is set.
	/// </summary>
	public 	bool					mBossStage							= false;						
	/// <summary>
	/// Set by StageSetting and by the floor advance in EnemyDie while the stage switches. Kill
	/// rewards and gold-mine payouts are skipped until EnemyAllDelete(..., true), InfoReset or the
	/// cover callback clears it.
	/// </summary>
	private bool					mStageChange						= false;					
	/// <summary>
	/// True while a map switch is in progress. EnemyDie skips reward handling while it is set, and
	/// the 'MoveMap' callback and InfoReset clear it.
	/// </summary>
	public	bool					mMapChange							= false;		
	/// <summary>
	/// True from the boss button until BossCreate runs. It blocks the stage arrows and gates the
	/// 'BossWarningEnd' callback.
	/// </summary>
	public	bool					mBossCreating						= false;
	public UILabel					mDamageDownLabel					= null;
	public UILabel					mMagicDownLabel						= null;
	/// <summary>
	/// Spawn cap read from 'MaxCount'. CreateEnemySetting stops rescheduling itself once the
	/// container holds this many entries.
	/// </summary>
	private int						mMaxCount							= 0;						

	/// <summary>
	/// Seconds counted toward the next automatic gold collection.
	/// </summary>
	private int						mGetAutoGoldTime					= 0;		
	/// <summary>
	/// Length in seconds of the gold-mine and lucky-box countdown.
	/// </summary>
	public int						mGoldMineTime						= 120;
	/// <summary>
	/// Shared seconds counter for whichever countdown is running, either the gold-mine/lucky-box
	/// timer or the castle timer. Setting it to 120 makes the next castle tick run the timeout
	/// path.
	/// </summary>
	public int						mIngTimer							= 0;			
	/// <summary>
	/// Seconds between automatic collections, derived from the item level in GetAutoGoldSetting.
	/// </summary>
	private int						mGetAutoGoldMaxTime					= 0;	
	/// <summary>
	/// Keeps the auto-gold Invoke chain alive. GetAutoGoldEnd clears it, and the chain then stops
	/// at its next step.
	/// </summary>
	private bool					mGetAutoGoldStae					= true;
	/// <summary>
	/// Background instance for the current map, destroyed before each new map is built.
	/// </summary>
	private GameObject				mMapObj								= null;
	/// <summary>
	/// Set when the wave castle dies so WaveSettingEnemy stops scheduling spawns. WaveCreateMap
	/// clears it for the next wave.
	/// </summary>
	private	bool					mCastleDestroy						= false;
	/// <summary>
	/// Wave-tower flag. EnterCastleBattle sets it, and leaving clears it. It gates wave spawning
	/// and keeps EnemyDie from restarting the normal spawn chain.
	/// </summary>
	private bool					mIsWaveStage						= false;
	/// <summary>
	/// Row of 'Wave', 'Tree' or 'Gold' data for the current wave. It supplies Hp, Delay, Level,
	/// Monster, Boss, Gem and Honor.
	/// </summary>
	private Dictionary<string, string>	mCurrentWaveInfo				= new Dictionary<string, string>();
	/// <summary>
	/// Set when the gold-mine or lucky-box countdown runs out, so a kill afterward pays nothing.
	/// GoldMineClear resets it.
	/// </summary>
	private bool					mGoldMineTimeOver					= false;
	/// <summary>
	/// True on maps 7 and 8. It blocks the stage arrows and the ore, and is copied to each new
	/// enemy as mIsDevilStage.
	/// </summary>
	public	bool					mIsDavilStage						= false;
	public	bool					mIsHeaven							= false;
	/// <summary>
	/// Seconds elapsed within the 90-second boss limit on maps 7 and 8.
	/// </summary>
	public	int						mDavilBossTime						= 0;
	/// <summary>
	/// Extra chest chance in percent points, derived from the Item_09 level. It is added to the
	/// boss and middle-boss drop chances.
	/// </summary>
	private float					mBoxGetPerAdd						= 0.0f;		
	/// <summary>
	/// Magic damage-down percent after item reduction, shown on mMagicDownLabel.
	/// </summary>
	private	int						mMagicDamageDown					= 0;
	/// <summary>
	/// Physical damage-down percent after item reduction, shown on mDamageDownLabel.
	/// </summary>
	private	int						mDamageDown							= 0;
	/// <summary>
	/// Raw percents before item reduction. The stage arrows and floor advances change these, and
	/// DamageDownItemSetting derives the shown values from them.
	/// </summary>
	private	int						mTempMagic							= 0;
	private	int						mTempDamage							= 0;
	/// <summary>
	/// When true, CreateEnemy spawns nothing at all, gold targets included.
	/// </summary>
	public	bool					TestBool							= false;
	/// <summary>
	/// Shown percents as fractions handed to each new enemy, so a shown 12 becomes 0.12.
	/// </summary>
	private float					mMagicDamageDownValue				= 0f;
	private float					mDamageDownValue					= 0f;
	/// <summary>
	/// Records whether the extra attack-speed step is applied. See EnemyAttSpdDonwSetting.
	/// </summary>
	private	bool					mSkill81AttSpdDown					= false;
	/// <summary>
	/// Choose the tower variant that wave mode runs: the tree, the gold top, or the plain castle
	/// when both are false. The entry buttons set them before EnterCastleBattle.
	/// </summary>
	private bool					mChristmasTree						= false;
	private	bool					mGoldTopTree						= false;
	/// <summary>
	/// Extra heal fraction applied on top of the item heal. A value of 0.5 turns a 200 heal into
	/// 300.
	/// </summary>
	public	 float					mHeroRefreshHpAdd					= 0.0f;
	/// <summary>
	/// Seconds between automatic heals.
	/// </summary>
	public float					mHeroRefreshHpTime					= 6f;
	/// <summary>
	/// Heroes currently in battle. The heal, silence, replay and reset loops walk this list, and
	/// HeroDie removes entries from it.
	/// </summary>
	public	List<GameObject>		mHeroObj							= new List<GameObject>();
	
	//==============================
	// 초기 셋팅
	//==============================
	void Start()
	{
		// CreateMap and StageSetting read this list by map number minus 1, so these entries must
		// stay in this order.
		mMapName.Add(LO.UILabelString("Text_1_136"));				//초원					map/text_glassland
		mMapName.Add(LO.UILabelString("Text_1_137"));				//사막					map/text_desert
		mMapName.Add(LO.UILabelString("Text_1_138"));				//동굴					map/text_cave
		mMapName.Add(LO.UILabelString("Text_1_139"));				//설원					map/text_iceland
		mMapName.Add(LO.UILabelString("Text_1_140"));				//어비스				map/text_abyss
		mMapName.Add(LO.UILabelString("Text_1_141"));				//용암 지대				map/text_lava
		mMapName.Add(LO.UILabelString("Text_1_49"));				//Wave						localize_wave
		// This entry (index 7) and the next one (index 8) are the titles CreateMap shows for maps
		// 11 and 30.
		mMapName.Add(LO.UILabelString("Text_1_142"));				//데이빌 돔				map/text_DDom
		mMapName.Add(LO.UILabelString("Text_1_602"));				//Tree Dungoen				map/text_Tree

		// 맵 변경
		CreateMap();
		// 자동 골드 획득
		GetAutoGoldSetting();
		// 튜토리얼 관련 처리
		string tutorialState = csPlayerSecure.GetInstance().GetString("TutorialSate");
		// Ordinary spawning starts only after the tutorial is marked done. CreateMap has already
		// scheduled a chain under the same check. The immediate call here adds one enemy, and its
		// IsInvoking guard does not start a second chain.
		if(tutorialState == "Y")
		{
			CreateEnemySetting();
		}
		// 힐 아이템 셋팅
		BattleHeroHpRefreshSetting();
		// 보물찾기 셋팅		
		BoxGetPerAddSetting();
	}

	// 타이머 초기화
	public void RefreshTime()
	{
		// Restarts the shared countdown counter for whichever timer is running.
		mIngTimer = 0;
	}
		
	// 보물찾기 셋팅
	public void BoxGetPerAddSetting()
	{
		// A level string of '0' skips the bonus. The bonus is Value + (level - 1) * Value_Add,
		// stored halved. For example, Value 4 and Value_Add 1 at level 3 give 4 + 2 = 6, stored as
		// 3 points.
		string itemLvString = csCashItemInfoManager.GetInstance().GetItemCount("Item_09_Level");
		if( itemLvString != "0" )
		{
			int			itemLevel		= int.Parse(itemLvString);
			float 		itemValue 		= float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_09", "Value"));
			float 		itemValueAdd	= float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_09", "Value_Add"));
			itemValue += (itemLevel-1)*itemValueAdd;

			mBoxGetPerAdd = itemValue;
			mBoxGetPerAdd = mBoxGetPerAdd /2f;
		}
	}


	// 힐 보물찾기 셋팅
	public void BattleHeroHpRefreshSetting()
	{
		// Starts the heal chain only when Item_05 has a level. The IsInvoking check prevents a
		// parallel chain, and BattleHeroHpRefresh keeps rescheduling itself after that.
		string itemLvString = csCashItemInfoManager.GetInstance().GetItemCount("Item_05_Level");
		if( itemLvString != "0" )
		{
			// 초기화
			if(IsInvoking("BattleHeroHpRefresh") == false)
			{
				Invoke("BattleHeroHpRefresh", mHeroRefreshHpTime);
			}
		}
	}

	// 시간이 돌아가는 게임 멈추기
	public void InvokeTimeStop()
	{
		// Clears the boss-floor flags and stops the three countdown chains. The spawn, heal and
		// auto-gold chains keep running.
		mIsDavilStage = false;
		mIsHeaven		= false;
		if(IsInvoking("DavilBossTimeSetting") == true)
		{
			CancelInvoke("DavilBossTimeSetting");
		}
		if(IsInvoking("GoldMineTimeRefresh") == true)
		{
			CancelInvoke("GoldMineTimeRefresh");
		}
		if(IsInvoking("CastleTimeRefresh") == true)
		{
			CancelInvoke("CastleTimeRefresh");
		}	
	}

	// 배틀 중 힐
	void BattleHeroHpRefresh()
	{
		if(mHeroObj.Count != 0)
		{
			// Picks the hero with the lowest current/max HP ratio, starting from index 0. Because
			// the test is strictly less-than, a tie keeps the earlier hero.
			int minIndex = 0;
			// 가장 작은 놈 찾기
			for(int i=1 ; i<mHeroObj.Count ; ++i)
			{
				int max = mHeroObj[i].GetComponent<csHeroBase>().mMaxHp;
				int curr = mHeroObj[i].GetComponent<csHeroBase>().mCurrHp;
				int minMax = mHeroObj[minIndex].GetComponent<csHeroBase>().mMaxHp;
				int minCurr = mHeroObj[minIndex].GetComponent<csHeroBase>().mCurrHp;
				
				float ratio = (float) curr / (float) max;
				float ratio2 = (float) minCurr / (float) minMax;

				if(ratio < ratio2)
				{
					minIndex = i;
				}
			}

			// 아이템에 의한 증가량 계산
			int	  addHp		 = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_05_Level"));
			int	  hpAddValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_05", "Value"));
			int   hpAddValue_Add = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_05", "Value_Add"));
			hpAddValue += (addHp-1)*hpAddValue_Add;


			//============================
			// 포션 버프
			//============================
			string potionLv = csCashItemInfoManager.GetInstance().GetItemCount("Item_22_Level");
			// The potion and the pet add a percent bonus. For example, Item_22 at 10 percent plus
			// Item_2_05 at 5 percent gives 15 percent, so a 160 heal gains 24 and becomes 184.
			if(int.Parse(potionLv) > 0)
			{
				int			itemLevel		= int.Parse(potionLv);
				int 		itemValue 		= int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_22", "Value"));
				int 		itemValueAdd	= int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_22", "Value_Add"));
				itemValue += (itemLevel-1)*itemValueAdd;

				string petOption = csCashItemInfoManager.GetInstance().GetItemCount("Item_2_05_Level");
				if(int.Parse(petOption) > 0 )
				{
					int	 itemLevel2 = int.Parse(petOption);
					int	 itemValue2 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_05", "Value"));
					int  itemValueAdd2 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_05", "Value_Add"));
					// At level 1 the pet uses its base value only.
					if(itemLevel2 > 1)
					{
						itemValue2 += (itemLevel2-1)*itemValueAdd2;
					}
					itemValue += itemValue2;

				}

				
				// Converts the percent to a fraction, then rounds it up to the next hundredth.
				float 			calcBuff = (float) itemValue*0.01f;
				calcBuff = Mathf.Ceil(calcBuff/0.01f) * 0.01f;
				
				hpAddValue += (int) ((float)hpAddValue * calcBuff);
			}

			// Applied after the potion bonus, so it scales the already boosted amount.
			if(mHeroRefreshHpAdd > 0)
			{
				float 			calcBuff = (float) hpAddValue * mHeroRefreshHpAdd;
				hpAddValue += (int)calcBuff;
			}										
		
			// 힐하기				
			csHeroBase temp = mHeroObj[minIndex].GetComponent<csHeroBase>();

			temp.NaturalHeal(hpAddValue, false, false);
			
		}
		// Reschedules even when no hero is present, so the chain keeps running and healing resumes
		// once heroes return.
		Invoke("BattleHeroHpRefresh", mHeroRefreshHpTime);
	}

	//==============================
	// 콜백
	//==============================	
	public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		// 보스 경고 창 끝
		if(_tag == "BossWarningEnd")
		{
			// The boss warning panel's animation receiver sends this tag, because
			// ButtonActionBossCreate makes this controller its listener. BossCreate clears the
			// flag, so a repeated tag spawns nothing extra.
			if(mBossCreating == true)
			{
				BossCreate();						
			}
		}
		// All Call
		else if(_tag == "BlackCoverOn")
		{
			// 블랙 커버 꺼내기
			if(mBlackCoverState == true)
			{
				// Second call after the Off animation: hide the cover object and reset the toggle.
				mBlackCoverAnim.gameObject.SetActive(false);
				mBlackCoverState = false;
			}

			// 블랙 커버 처리
			else
			{
				// 웨이브 던전이 아니다.						
				if(mIsWaveStage == false && mStageChange == true && mMapChange == false)
				{
					// Only a stage change on a non-wave map with no map switch in progress plays
					// the Off animation here. Map switches are closed by 'MoveMap' instead.
					mStageChange = false;
												
					mBlackCoverAnim.SetTrigger("Off");
					mBlackCoverState = true;

				}
			}
		}


		else if(_tag == "MoveMap")
		{
			// The map switch has finished. Play the cover's Off animation, hide the loader and end
			// the map-change guard so kills count again.
			mBlackCoverAnim.SetTrigger("Off");
			mBlackCoverState = true;
			mLoadingController.SetActive(false);
			mMapChange = false;
		}
		// 웨이브 성 처리 끝
		else if(_tag == "WaveComplete")
		{ 
			// 웨이브 던전 시간 초기화
			if(IsInvoking("CastleTimeRefresh") == true)
			{
				// Jumping the counter to 120 makes the next CastleTimeRefresh tick reach its limit
				// and show the result panel.
				mIngTimer = 120;
			}
			// Closes the completion message that sent this tag, then lets the heroes move again.
			mMainController.mMessagePopup.gameObject.SetActive(false);
			HeroRePlay();
		}	
	}
	//=============================
	// 스테이지 데이터 초기화
	//=============================
	private void InfoReset()
	{
		// Used by CreateMap and WaveCreateMap to zero the stage counters and transition flags
		// before a new map. It leaves the damage-down values and the timers alone.
		mEnemyCount					= 0;
		mEnemyDieCount				= 0;

		mBossProgressbar.value 		= 0f;
		
		mStageChange				= false;
		mMapChange					= false;

		mBossStage					= false;

		mBossProgressbar.gameObject.SetActive(true);
	}

	//=============================
	// 히어로 재 실행
	//=============================	
	public void HeroRePlay()
	{
		// Restores each hero's play flag, move animation and random movement. Called after wave
		// results, after leaving wave mode and after the gold-mine result.
		for(int i=0 ; i<mHeroObj.Count ; ++i)
		{
			mHeroObj[i].GetComponent<csHeroBase>().mIsPlay = true;
            mHeroObj[i].GetComponent<csHeroBase>().mAnimation.PlayMove();
			mHeroObj[i].GetComponent<csHeroBase>().mRandomMoveState = true;

		}
	}

	//=============================
	// 맵 셋팅
	//=============================
	public void CreateMap()
	{
		// 맵 파괴.
		if(mMapObj != null)
		{
			// Reached from Start and from EnemyAllDelete with _map true. It rebuilds the
			// background, music, damage-down values, labels, spawn data and timers from the saved
			// map and stage. The old background is destroyed first so two never coexist.
			Destroy(mMapObj);			
		}

		// A pending ore spawn from the previous map is cancelled. CreateOreSetting may schedule a
		// new one below.
		if(IsInvoking("CreateOre") == true)
		{
			CancelInvoke("CreateOre");
		}

		// 스테이지 셋팅
		string stageNumberString = csPlayerSecure.GetInstance().GetString("StageNumber");
		// The saved form is 'Number_N'. An empty result falls back to 1, and int.Parse throws on
		// any other text without digits.
		stageNumberString  = stageNumberString.Replace("Number_", string.Empty);
		if( stageNumberString == string.Empty )
		{
			stageNumberString = "1";
		}		
		mStageNumber = int.Parse(stageNumberString);
		
		string mapNumberString = csPlayerSecure.GetInstance().GetString("MapNumber");
		mapNumberString  = mapNumberString.Replace("Number_", string.Empty);
		if( mapNumberString == string.Empty )
		{
			mapNumberString = "1";
		}		
		mMapNumber = int.Parse(mapNumberString);
	
	
	
		// 몬스터 데미지 다운 계산.
		if(mMapNumber == 1)
		{
			// Map 1 adds one physical point per stage above 1, so stage 10 gives 9 percent. The
			// raw and shown values start equal, and DamageDownItemSetting below applies item
			// reductions.
			mTempDamage 		= mStageNumber-1;
			mTempMagic 			= 0;		
			mDamageDown 		= mStageNumber-1;
			mMagicDamageDown 	= 0;

			mEnemyDieMaxCount	= 10;

			csBGMManager.PlayBGM("BGM_Inn");			
		}
		else if(mMapNumber == 2)
		{
			// Map 2 adds one physical and one magic point per stage, so stage 10 gives 9 percent
			// of each.
			mTempDamage 		= mStageNumber-1;
			mTempMagic 			= mStageNumber-1;		
			mDamageDown 		= mStageNumber-1;
			mMagicDamageDown 	= mStageNumber-1;

			mEnemyDieMaxCount	= 14;

			csBGMManager.PlayBGM("BGM_Hookah_Bar");			
		}
		else if(mMapNumber == 3)
		{
			// Map 3 adds two magic points per stage and no physical, so stage 10 gives 18 percent
			// magic.
			mTempDamage 		= 0;
			mTempMagic 			= (mStageNumber-1) * 2;		
			mDamageDown 		= 0;
			mMagicDamageDown 	= (mStageNumber-1) * 2;

			mEnemyDieMaxCount	= 18;

			csBGMManager.PlayBGM("BGM_Orientation");			
		}
		else if(mMapNumber == 4)
		{
			// Map 4 adds two physical points per stage and no magic.
			mTempDamage 		= (mStageNumber-1) * 2;
			mTempMagic 			= 0;		
			mDamageDown 		= (mStageNumber-1) * 2;
			mMagicDamageDown 	= 0;

			mEnemyDieMaxCount	= 22;

			csBGMManager.PlayBGM("BGM_Square_Pound");	
		}
		else if(mMapNumber == 5)
		{
			// Map 5 adds three physical points per stage, so stage 25 gives 72 percent.
			mTempDamage 		= (mStageNumber-1) * 3;
			mTempMagic 			= 0;		
			mDamageDown 		= (mStageNumber-1) * 3;
			mMagicDamageDown 	= 0;

			mEnemyDieMaxCount	= 26;
			csBGMManager.PlayBGM("BGM_Chee_Zee_Cave_Video_Classica");			
		}
		else if(mMapNumber == 6)
		{
			// Map 6 adds three physical and three magic points per stage.
			mTempDamage 		= (mStageNumber-1) * 3;
			mTempMagic 			= (mStageNumber-1) * 3;		
			mDamageDown 		= (mStageNumber-1) * 3;
			mMagicDamageDown 	= (mStageNumber-1) * 3;

			mEnemyDieMaxCount	= 30;
			csBGMManager.PlayBGM("BGM_Meditation");			
		}
		else if(mMapNumber == 7)
		{
			// Boss floors on map 7 use a flat 20 percent physical on floor 1 and 50 on any other
			// saved floor. The kill target is 10, and the shared timers are reset.
			mIsDavilStage		= true;
			if(mStageNumber == 1)
			{
				mTempDamage 		= 20;
				mTempMagic 			= 0;		
				mDamageDown 		= 20;
				mMagicDamageDown 	= 0;			
			}
			else
			{
				mTempDamage 		= 50;
				mTempMagic 			= 0;		
				mDamageDown 		= 50;
				mMagicDamageDown 	= 0;								
			}
			mIngTimer = 0;
			mDavilBossTime = 0;

			mEnemyDieMaxCount	= 10;

			csBGMManager.PlayBGM("BGM_Echinoderm_Regeneration");	
		}
		// 헤븐
		else if(mMapNumber == 8)
		{
			// Map 8 uses 20 physical and 40 magic on floor 1, and 40 and 80 otherwise. It also
			// sets mIsHeaven.
			mIsDavilStage		= true;
			mIsHeaven			= true;
			if(mStageNumber == 1)
			{
				mTempDamage 		= 20;
				mTempMagic 			= 40;		
				mDamageDown 		= 20;
				mMagicDamageDown 	= 40;			
			}
			else
			{
				mTempDamage 		= 40;
				mTempMagic 			= 80;		
				mDamageDown 		= 40;
				mMagicDamageDown 	= 80;								
			}
			mIngTimer = 0;
			mDavilBossTime = 0;

			mEnemyDieMaxCount	= 10;
			csBGMManager.PlayBGM("BGM_Sergey_Cheremisinov_Naive");	
		}
		// 웨이브 던전 
		else if(mMapNumber == 11 || mMapNumber == 30 || mMapNumber == 40)
		{
			// Wave-type maps start with no damage-down and reset the shared timers.
			mTempDamage 		= 0;
			mTempMagic 			= 0;		
			mDamageDown 		= 0;
			mMagicDamageDown 	= 0;

			mIngTimer 		= 0;
			mDavilBossTime 	= 0;
			csBGMManager.PlayBGM("BGM_Takeoff");			
		}
		
		// 복수의 전당에서만 타이머 도는 내용을 해제한다.
		if(mMapNumber != 7)
		{
			// Map 8 also passes this test, so a pending boss limit timer is cancelled on map 8 as
			// well.
			if(IsInvoking("DavilBossTimeSetting") == true)
			{
				CancelInvoke("DavilBossTimeSetting");
			}				
		}
		// 다운 계산값 계산
		DamageDownItemSetting();
		// For example, raw physical 24 minus an item reduction of 9 shows '15%'.
		mDamageDownLabel.text = mDamageDown.ToString() + "%";
		mMagicDownLabel.text  = mMagicDamageDown.ToString() + "%";
		
		if(mDamageDown != 0)
		{
			// Converts the percent to a fraction rounded up to the next hundredth, so 15 becomes
			// 0.15. Zero takes the other branch and skips the rounding.
			mDamageDownValue = (float)mDamageDown;
			mDamageDownValue = mDamageDownValue*0.01f;
			mDamageDownValue  =  (float)Mathf.Ceil(mDamageDownValue/0.01f) * 0.01f;
		}
		else
		{
			mDamageDownValue = 0f;
		}
		if(mMagicDamageDown != 0)
		{
			mMagicDamageDownValue = (float)mMagicDamageDown;
			mMagicDamageDownValue = mMagicDamageDownValue*0.01f;
			mMagicDamageDownValue  =  (float)Mathf.Ceil(mMagicDamageDownValue/0.01f) * 0.01f;
		}
		else
		{
			mMagicDamageDownValue = 0f;
		}

		// 스테이지 관련 데이터 초기화
		InfoReset();						


		// 스테이지 넘버가 1이다
		if(mStageNumber == 1)
		{
			// On stage 1 of map 7 both arrows use the second sprite at 70 percent alpha. Every
			// other case shows the first sprite at full alpha.
			if(mMapNumber != 7)
			{
				mMapPrevButtonObj.spriteName		= "Ui_MapButton(1)";
				mMapPrevButtonObj.color				= new Color(1f, 1f, 1f, 1f);
			
				mMapNextButtonObj.spriteName		= "Ui_MapButton(1)";
				mMapNextButtonObj.color				= new Color(1f, 1f, 1f, 1f);					
			}
			else
			{
				mMapPrevButtonObj.spriteName		= "Ui_MapButton(2)";
				mMapPrevButtonObj.color				= new Color(1f, 1f, 1f, 0.7f);
			
				mMapNextButtonObj.spriteName		= "Ui_MapButton(2)";
				mMapNextButtonObj.color				= new Color(1f, 1f, 1f, 0.7f);							
			}
		}

		// 스테이지 넘버가 24보다 작거나 같다.
		else if(mStageNumber < 25)
		{											
			mMapPrevButtonObj.spriteName		= "Ui_MapButton(1)";
			mMapPrevButtonObj.color				= new Color(1f, 1f, 1f, 1f);
			
			mMapNextButtonObj.spriteName		= "Ui_MapButton(1)";
			mMapNextButtonObj.color				= new Color(1f, 1f, 1f, 1f);

		}
		// 스테이지 넘버가 25와 같다
		else
		{
			mMapPrevButtonObj.spriteName		= "Ui_MapButton(1)";
			mMapPrevButtonObj.color				= new Color(1f, 1f, 1f, 1f);
			
			mMapNextButtonObj.spriteName		= "Ui_MapButton(1)";
			mMapNextButtonObj.color				= new Color(1f, 1f, 1f, 1f);
		}

		// 생성할 몹 시간처리
		float tempTime = 3;
		if(mMapNumber != 7)
		{
			// Every full 5 stages adds 5 kills. Map 2 stage 12 needs 14 + 2 * 5 = 24.
			int		dieCount = mStageNumber;
			dieCount /= 5;	
			mEnemyDieMaxCount += dieCount*5;

		
			if(mStageNumber-1 > 0)
			{
				// The spawn interval drops 0.11 seconds per stage. Stage 12 gives 3 - 11 * 0.11 =
				// 1.79 s, and stage 25 gives 0.36 s.
				tempTime = 3-((mStageNumber-1) * 0.11f);
			}																		
			mEnemyCreateTime = tempTime;
		}
		else
		{
			// Map 7 spawns every second on every floor and keeps its kill target of 10.
			mEnemyCreateTime = 1;
		}

		// 스테이지 타이틀정보
		int mapLabel = mMapNumber;
		// Maps 11 and 30 use title numbers 8 and 9, which are list positions 7 and 8.
		if(mMapNumber == 11)
		{
			mapLabel = 8;
		}
		else if(mMapNumber == 30)
		{
			mapLabel = 9;
		}
		if(mMapNumber != 7 && mMapNumber != 8)
		{
			// The normal title reads as the map name, then the map number, a dash and the stage,
			// such as '<name> 3 - 7'.
			mStageLabel.text = mMapName[mapLabel-1] + " " + mMapNumber.ToString() + " - " + mStageNumber.ToString();
		}
		// 데몬스 돔 글씨
		else if(mMapNumber == 7)
		{
			mStageLabel.text = LO.UILabelString("Text_1_361") + " " + mStageNumber.ToString() + LO.UILabelString("Text_1_145");
		}
		// 데몬스 돔 글씨
		else if(mMapNumber == 8)
		{
			mStageLabel.text = LO.UILabelString("Text_1_374") + " " + mStageNumber.ToString() + LO.UILabelString("Text_1_145");
		}
		// Writes the stage back in 'Number_' form, so a fallback to 1 is also saved.
		csPlayerSecure.GetInstance().SetString("StageNumber", "Number_" + mStageNumber.ToString());
		
		
		// 몬스터 출력 정보		
		string tempMapNumStr = mMapNumber.ToString();
		// Zero-pads both numbers to two digits to build the data key, so map 3 stage 7 reads
		// 'Map_03_07'.
		string tempStageNumStr = mStageNumber.ToString();
		
		if(tempMapNumStr.Length == 1)
		{
			tempMapNumStr = "0" + tempMapNumStr;
		}

		if(tempStageNumStr.Length == 1)
		{
			tempStageNumStr = "0" + tempStageNumStr;
		}

		if(mMapNumber != 11 && mMapNumber != 30)
		{
			// Maps 11 and 30 skip this lookup and keep the previous spawn data. Their targets are
			// built from their own rows.
			mCurrentMapInfo = csPlayerInfoManager.GetInstance().GetXmlData("Map",  "Map_" + tempMapNumStr + "_" + tempStageNumStr);		
			mEnemyKey = mCurrentMapInfo["MonsterComing"].Split(new char[] {'_'});
			mMBossKey = mCurrentMapInfo["BossComing"];
			mBossKey = mCurrentMapInfo["ActBoss"];
			mEnemyLevel = int.Parse(mCurrentMapInfo["MonsterLevel"]);
			mBossLevel = int.Parse(mCurrentMapInfo["BossLevel"]);
			mMaxCount =  int.Parse(mCurrentMapInfo["MaxCount"]);
		}

		// 몬스터 출력
		string tutorialState = csPlayerSecure.GetInstance().GetString("TutorialSate");
		// Schedules the first ordinary spawn after one interval. CreateEnemySetting keeps the
		// chain going while the container is under the cap.
		if(tutorialState == "Y" && mMapNumber != 11 && mMapNumber != 30)
		{
			if(IsInvoking("CreateEnemySetting") == false)
			{
				Invoke("CreateEnemySetting", mEnemyCreateTime);		
			}

			// 보물 광석 생성
			if(mMapNumber != 7 && mMapNumber != 8)
			{
				// Ore appears on maps other than the boss floors. CreateOreSetting adds its own
				// checks.
				CreateOreSetting();
			}
		}
		
	
		
		// 맵 셋팅
		string mapBg = string.Empty;
		if(mMapNumber == 1)
		{
			// Picks the background prefab path for the map. Maps 11 and 30 share the cave
			// background.
			mapBg = "bg/Glassland";
		}
		else if(mMapNumber == 2)
		{
			mapBg = "bg/Desert";
		}
		else if(mMapNumber == 3)
		{
			mapBg = "bg/Cave";
		}
		else if(mMapNumber == 4)
		{
			mapBg = "bg/Iceland";
		}
		else if(mMapNumber == 5)
		{
			mapBg = "bg/Kingdom";
		}
		else if(mMapNumber == 6)
		{
			mapBg = "bg/Lava";
		}
		else if(mMapNumber == 7)
		{
			mapBg = "bg/Devilmap";			
		}
		else if(mMapNumber == 8)
		{
			mapBg = "bg/Havenmap";			
		}
		else if(mMapNumber == 11 || mMapNumber == 30)
		{
			mapBg = "bg/Cave";					
		}
				
		// Instantiates the background from its prefab path. mMapAnim takes the first Animator
		// found among its children, which BossCreate later triggers.
		mMapObj =  csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(mapBg, string.Empty);
		mMapAnim = mMapObj.GetComponentInChildren<Animator>();	

		// 고블린 타운
		if(mMapNumber == 11 || mMapNumber == 30)
		{
			// Gold mine and lucky box: stop ordinary spawns and swap the stage title for the
			// countdown. For map 11 CreateEnemy spawns the gold target now. For map 30 it creates
			// nothing, and LuckyBoxCreate adds the box.
			if(IsInvoking("CreateEnemySetting") == true)
			{
				CancelInvoke("CreateEnemySetting");
			}
			mMapNameObj.SetActive(false);
			mTimerObj.SetActive(true);
			mBossProgressbar.gameObject.SetActive(false);
	
			// Initial text for a 120-second countdown. GoldMineTimeRefresh redraws it from
			// mGoldMineTime on each tick.
			mTimerLabel.text = "02:00";
			CreateEnemy();
			Invoke("GoldMineTimeRefresh", 1f);
			
		}
		// 일반 스테이지.
		else
		{			
			// On normal maps, cancel both countdown chains and show the stage title and the boss
			// bar.
			if(IsInvoking("GoldMineTimeRefresh") == true)
			{
				CancelInvoke("GoldMineTimeRefresh");
			}
			if(IsInvoking("CastleTimeRefresh") == true)
			{
				CancelInvoke("CastleTimeRefresh");
			}
			mMapNameObj.SetActive(true);
			mBossProgressbar.gameObject.SetActive(true);
			mTimerObj.SetActive(false);
			
							
			// 리뷰 처리
			string reviewPopupState = csPlayerSecure.GetInstance().GetString("ReviewPopupState");
			// Shows the comment popup when the saved map-move count reads exactly 3. This is
			// skipped if the popup state is 'Y' or 'Success' or today's flag is 'Y'. Showing it
			// resets the count to 0.
			if(reviewPopupState != "Y" && reviewPopupState != "Success")
			{
				string temp = csPlayerSecure.GetInstance().GetString("MapMoveCount");
				temp  = temp.Replace("Count_", string.Empty);
				if( temp == string.Empty )
				{	
					temp = "0";
				}			
				if(temp == "3")
				{
					string todaySuccess = csPlayerSecure.GetInstance().GetString("TodaySuccess");
					if(todaySuccess != "Y")
					{
						csPlayerSecure.GetInstance().SetString("MapMoveCount", "Count_0");
						
						GameObject commentObj =  csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("popup/Comment", string.Empty);
						commentObj.transform.parent = mMainController.mAnchor_Center;
						commentObj.transform.localPosition = Vector3.zero;
						commentObj.transform.localScale = new Vector3(1f,1f,1f);
					}
				}
			}
		}
				
	}

	//=============================
	// 데미지 다운효과 계산추가.
	//=============================
	private void DamageDownItemSetting()
	{
		// Items 16 and 18 lower the magic and physical percents by Value + (level - 1) *
		// Value_Add.
		int valueDamageDown;
		
		
		// 마법 데미지 다운
		valueDamageDown = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_16_Level"));						
		// For example, raw magic 30 with Value 5 and Value_Add 2 at level 4 gives 5 + 6 = 11, so
		// 19 is shown.
		if(valueDamageDown != 0)
		{
			int value		= int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_16", "Value"));
			int value_Add	= int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_16", "Value_Add"));
		
			// 레벨 계산
			value += (valueDamageDown-1) * (value_Add);
			
			int tempMagic =mTempMagic;
			tempMagic -= value;
			mMagicDamageDown = tempMagic;
		}
		else
		{
			mMagicDamageDown = mTempMagic;
		}

		// The shown percent never goes below 0, even when the item reduction exceeds the raw
		// value.
		if(mMagicDamageDown <0)
		{
			mMagicDamageDown =0;
		}

		// 물리 데미지 다운
		valueDamageDown = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_18_Level"));						
		// The same computation for physical damage, using Item_18 and starting from mTempDamage.
		if(valueDamageDown != 0)
		{
			int value		= int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_18", "Value"));
			int value_Add	= int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_18", "Value_Add"));
		
			// 레벨 계산
			value += (valueDamageDown-1) * (value_Add);
			
			int tempDamage = mTempDamage;
			tempDamage -= value;
			mDamageDown = tempDamage;
		}
		else
		{
			mDamageDown = mTempDamage;
		}

		if(mDamageDown <0)
		{
			mDamageDown =0;
		}		

	}

	private void GoldMineTimeRefresh()
	{
		// One tick per second while the gold mine or lucky box runs. Remaining time is
		// mGoldMineTime - mIngTimer, so 45 ticks out of 120 shows 75 s as '01:15'.
		mIngTimer++;

		int time = mGoldMineTime - mIngTimer;
		
		int minute		= time/60;
		int second		= time%60;
		
		// The padding to two digits comes from the length checks that follow.
		string secondStr 	= string.Format("{0:D2}", second.ToString());
		string minuteStr 	= string.Format("{0:D2}", minute.ToString());

		if(secondStr.Length == 1)
		{
			secondStr = "0" + secondStr;
		}
		if(minuteStr.Length == 1)
		{
			minuteStr = "0" + minuteStr;
		}
		mTimerLabel.text = minuteStr + ":" + secondStr;


		// 시간 다 되었다.
		if(mIngTimer >= mGoldMineTime)
		{
			// Time is up. Reset the counter, mark the run as timed out so a later kill pays
			// nothing, restore each hero and show the fail panel for the current mode. The chain
			// ends here because it is not rescheduled.
			mIngTimer = 0;
			mGoldMineTimeOver = true;

			// 피도 회복.
			for(int i=0 ; i<mHeroObj.Count ; ++i)
			{
				csHeroBase temp = mHeroObj[i].GetComponent<csHeroBase>();
				temp.ResetInfo();		
			}

			
			// 실패 팝업
			if(mMapNumber == 11)
			{			
				GameObject popup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GoldMineFailPanel", string.Empty);
				popup.transform.parent = mMainController.mAnchor_Center;
				popup.transform.localScale = new Vector3(1f,1f,1f);
				popup.transform.position = Vector3.zero;
				
				popup.GetComponent<csGoldMineClearController>().mEnemyCreateController = this;
			}
			else if(mMapNumber == 30)
			{
				// 실패 팝업
				GameObject popup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/LuckyBoxFailPanel", string.Empty);
				popup.transform.parent = mMainController.mAnchor_Center;
				popup.transform.localScale = new Vector3(1f,1f,1f);
				popup.transform.position = Vector3.zero;
				
				popup.GetComponent<csGoldMineClearController>().mEnemyCreateController = this;
			}
		}
		else
		{
			// Still running, so schedule the next one-second tick.
			Invoke("GoldMineTimeRefresh", 1f);			
		}
		
	}

	private void CastleTimeRefresh()
	{
		// Countdown for the castle, tree or gold top, 120 seconds for every variant. Each tick
		// redraws the label and reschedules itself until the counter reaches the limit.
		mIngTimer++;

		float maxTime = 120f;

		if(mChristmasTree)	maxTime = 120;
		
		
		int time = (int) maxTime - mIngTimer;
		
		int minute		= time/60;
		int second		= time%60;
		
		// As in GoldMineTimeRefresh, the length checks below do the zero padding.
		string secondStr 	= string.Format("{0:D2}", second.ToString());
		string minuteStr 	= string.Format("{0:D2}", minute.ToString());

		if(secondStr.Length == 1)
		{
			secondStr = "0" + secondStr;
		}
		if(minuteStr.Length == 1)
		{
			minuteStr = "0" + minuteStr;
		}
		mTimerLabel.text = minuteStr + ":" + secondStr;


		// 시간 다 되었다.
		if(mIngTimer >= maxTime)
		{
			// 피도 회복.
			for(int i=0 ; i<mHeroObj.Count ; ++i)
			{
				// The limit is reached directly, or through TowerGiveUp or a 'WaveComplete' jump
				// to 120. Restore the heroes, raise mPopupState and show the result panel for the
				// active variant. Then clear the field and stop wave spawns.
				csHeroBase temp = mHeroObj[i].GetComponent<csHeroBase>();
				temp.ResetInfo();		
			}
			
			mIngTimer = 0;
			
			mMainController.mPopupState = true;

			// 팝업
			GameObject popup = null;
      		if(mChristmasTree)
			{
				popup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/TreePanel", string.Empty);
			}
			else if(mGoldTopTree)
			{
				popup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GoldTopPanel", string.Empty);
			}
			else
			{
				popup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/TowerPanel", string.Empty);
			}
			
			popup.transform.parent = mMainController.mAnchor_Center;
			popup.transform.localScale = new Vector3(1f,1f,1f);
			popup.transform.position = Vector3.zero;
			
			popup.GetComponent<csTowerPopupController>().mMainController = mMainController;
			popup.GetComponent<csTowerPopupController>().ShowClearPopup(mChristmasTree, mGoldTopTree);

			// EnemyAllDelete(false, true) keeps the map and clears mStageChange. The castle object
			// survives in mCastleObj.
			EnemyAllDelete(false, true);
			if(IsInvoking("WaveCreateEnemy") == true)
			{
				CancelInvoke("WaveCreateEnemy");
			}
		}
		else
		{
			Invoke("CastleTimeRefresh", 1f);			
		}
		
	}

	// 탑 포기
	public void TowerGiveUp()
	{
		// Stops nothing directly. The next CastleTimeRefresh tick sees 121 and runs the timeout
		// path.
		mIngTimer = 120;
	}
	
	// 웨이브 탑 클리어
	public void WaveMapEnd()
	{
		// Leaves wave mode. It destroys the castle and restores the previous map, or the give-up
		// map. It updates the map states, then switches maps through EnemyAllDelete(true, true),
		// which calls CreateMap.
		csBGMManager.PlayEffect("Sound_0_14_next_map");
		// 캐슬 제거.
		mEnemyContainer.Remove(mCastleObj);
		Destroy(mCastleObj);
		
		
		
		// AgoMapNumber stores the previous map index minus 1, so value + 1 below is the map
		// number. The values 10 and 11 fall back to 0, which means map 1.
		string agoMapNumber = csPlayerSecure.GetInstance().GetString("AgoMapNumber");
		agoMapNumber = agoMapNumber.Replace("Number_", string.Empty);
		int value = int.Parse(agoMapNumber);	
		
		if(value == 10 || value == 11)
		{
			value = 0;
		}

		// 다른 맵으로 되돌리기
		string wave = csPlayerSecure.GetInstance().GetString("WaveGiveUpState");
		// A 'Y' give-up state replaces the return target with the saved 'Map_N' value. The state
		// is set to 'N' in every case.
		if(wave == "Y")
		{
			string wave2 = csPlayerSecure.GetInstance().GetString("WaveGiveUpChangeMap");
			wave2  = wave2.Replace("Map_", string.Empty);			
			value = int.Parse(wave2);			
		}
		csPlayerSecure.GetInstance().SetString("WaveGiveUpState", "N");

		csPlayerSecure.GetInstance().SetString("MapState_11", "Ready");			
		csPlayerSecure.GetInstance().SetString("MapState_" + value.ToString(), "Battle");
		mMainController.mMapButtonController.mCurrentMapIndex = value+1;
		csPlayerSecure.GetInstance().SetString("MapNumber", "Number_" + (value+1).ToString());			
		csPlayerSecure.GetInstance().SetString("StageNumber", "Number_1");	
		mMainController.mMapButtonController.RefreshList();

		mIsWaveStage		= false;

		// mMapChange must be true before EnemyAllDelete so deaths during the teardown pay nothing.
		// 'MoveMap' clears it later.
		mMapChange		= true;
		EnemyAllDelete(true, true);	
		mBlackCoverAnim.gameObject.SetActive(true);
		mLoadingController.SetActive(true);
		HeroRePlay();
	}
	
	//=============================
	// 골드 자동 횟득 셋팅
	//=============================
	public void GetAutoGoldSetting()
	{
		// The interval is Value - (level - 1) * Value_Add seconds, so 60 - 3 * 5 = 45 at level 4.
		// The first count runs at once only when no chain is pending.
		string itemState = csCashItemInfoManager.GetInstance().GetItemCount("GetGoldAutoState");	
		// 갈드 가져오기
		if(itemState == "Y")
		{
			mGetAutoGoldStae = true;

			// 다운 타임 수정			
			int		timer	 		= int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_06_Level"));
			int 	itemValue 		= int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_06", "Value"));
			int 	itemValueAdd	= int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_06", "Value_Add"));
			itemValue -= (timer-1) * itemValueAdd;
			mGetAutoGoldMaxTime = itemValue;	
			
			// 타이머 연결
			if(IsInvoking("GetAutoGoldTimeCount") == false)
			{
				GetAutoGoldTimeCount();
			}	
			
		}
	}

	// 타이머
	private void GetAutoGoldTimeCount()
	{
		// Counts one second per call. At the interval it resets and hands off to GetAutoGold,
		// which restarts this chain. Once mGetAutoGoldStae is false, the chain ends without
		// rescheduling.
		if(mGetAutoGoldStae == true)
		{
			mGetAutoGoldTime++;
			if(mGetAutoGoldTime >= mGetAutoGoldMaxTime)
			{
				mGetAutoGoldTime = 0;
				GetAutoGold();
			}
			else
			{
				Invoke("GetAutoGoldTimeCount", 1f);			
			}
		}	
	}
	
	// 종료시
	public void GetAutoGoldEnd()
	{
		// Stops the chain both ways: the flag ends a running step, and CancelInvoke drops the
		// queued one.
		mGetAutoGoldStae = false;
		if(IsInvoking("GetAutoGoldTimeCount") == true)
		{
			CancelInvoke("GetAutoGoldTimeCount");			
		}
	}
	
	
	// 자동 골드 획득	
	private void GetAutoGold()
	{						
		// Collects from at most one hero per cycle. The first hero whose money has reached its cap
		// gets a 'Money' callback, and the loop breaks, leaving other heroes for later cycles.
		if(mHeroObj.Count > 0)
		{
			for(int i=0; i<mHeroObj.Count ; ++i)
			{
				csHeroBase tempHero = mHeroObj[i].GetComponent<csHeroBase>();
				if(tempHero.mMoney >= tempHero.mMaxMoney)
				{
					Dictionary<string, string> tempInfo = null;
					tempHero.Listener("Money", tempInfo, null);
					break;
				}
			}
		}

		// 없으면 다시 한번 돌리기
		if(mGetAutoGoldStae == true)
		{
			// Restarts the one-second counting chain unless GetAutoGoldEnd has switched it off.
			Invoke("GetAutoGoldTimeCount", 1f);
		}
	}

	// 골드 광산 클리어
	public void GoldMineClear()
	{	
		// Called after gold-mine, lucky-box and boss-floor results. On maps other than 7 and 8, it
		// destroys the first container entry (the single target) and empties the list.
		if(mEnemyContainer.Count > 0 && mMapNumber != 7 && mMapNumber != 8)
		{
			Destroy(mEnemyContainer[0]);
			mEnemyContainer.Clear();
		}
	
		// 메인으로 돌아가기.
		string agoMapNumber = csPlayerSecure.GetInstance().GetString("AgoMapNumber");
		agoMapNumber = agoMapNumber.Replace("Number_", string.Empty);
		int value = int.Parse(agoMapNumber);	
		
		// Previous-map values 10, 11, 6 and 7 send the player back to index 0 instead.
		if(value == 10 || value == 11 || value == 6 || value == 7)
		{
			value = 0;
		}

		// 히어로 창으로..
		if(mMapNumber == 7 || mMapNumber == 8)
		{
			// Boss floors set the floor's state slot to 'Ready' and send every hero back to the
			// bottom slots. A copy of the list is walked, so changes to mHeroObj during
			// InBottomSlot do not disturb the loop.
			csPlayerSecure.GetInstance().SetString("MapState_" + (mMapNumber-1).ToString(), "Ready");						

			List<GameObject> tempHero = new List<GameObject>(mHeroObj);
			for(int i=0 ; i<tempHero.Count ; ++i)
			{
				tempHero[i].GetComponent<csHeroBase>().InBottomSlot();
			}
		}
		
		// Passes the return index to the map button controller as 'RESULT' with the 'ButtonReady'
		// tag.
		Dictionary<string, string> info = new Dictionary<string, string>();
		info.Add("RESULT", value.ToString());
		mMainController.mMapButtonController.Listener("ButtonReady", info, null);

		mGoldMineTimeOver = false;

		HeroRePlay();
	}


	//=============================
	// 몬스터 사망시 돌아옴
	//=============================
	public void EnemyDie(GameObject _object)
	{	
		// Entry point for every enemy death. The gold mine (11) and lucky box (30) pay out once.
		// Wave maps (12, 20, 40) handle castle and wave kills. All other maps run the boss,
		// middle-boss and ordinary kill handling further down.
		if(mMapNumber == 11)
		{
			// Pays only during a live run: no stage change, no timeout and no map change in
			// progress.
			if(mStageChange == false && mGoldMineTimeOver == false && mMapChange == false)
			{
								
				// 타이머 멈추기
				CancelInvoke("GoldMineTimeRefresh");
				mIngTimer = 0;
				// 골드 양 판별
				string goldLevel = csPlayerSecure.GetInstance().GetString("GoldMineLevel");
				goldLevel  = goldLevel.Replace("Level_", string.Empty);
	
				// Item_14 adds a percent bonus of Value + (level - 1) * Value_Add, rounded up to
				// the next hundredth.
				int		pet = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_14_Level"));
				float	plus = 0f;
				if(pet > 0 )
				{
					int	 itemValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_14", "Value"));
					int  itemValueAdd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_14", "Value_Add"));
					itemValue += (pet-1)*itemValueAdd;
					plus = itemValue;
				}
				plus *= 0.01f;
				plus  = Mathf.Ceil(plus/0.01f) * 0.01f;
			
				int gold = 0;
				// Level 1, level 2 and any other value pay 8000, 24000 and 60000 before the bonus.
				// Level 2 with a 15 percent bonus pays 24000 + 3600 = 27600.
				if(goldLevel == "1")
				{
					gold = 8000;
				
					if(plus > 0)
					{
						gold += (int) (gold*plus);
					}
				}
				else if(goldLevel == "2")
				{
					gold = 24000;
					if(plus > 0)
					{
						gold += (int) (gold*plus);
					}
				}
				else
				{
					gold = 60000;
					if(plus > 0)
					{
						gold += (int) (gold*plus);
					}
				}
				csCashItemInfoManager.GetInstance().AddItemCount("CurrentGold", gold.ToString(),false);
				mMainController.RefreshCharge();

				// 클리어 팝업
				GameObject popup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GoldmineClearPanel", string.Empty);
				popup.transform.parent = mMainController.mAnchor_Center;
				popup.transform.localScale = new Vector3(1f,1f,1f);
				popup.transform.position = Vector3.zero;
				
				popup.GetComponent<csGoldMineClearController>().mEnemyCreateController = this;
				popup.GetComponent<csGoldMineClearController>().mGoldLabel.text = gold.ToString() + "G";
				
			}
		}
		else if(mMapNumber == 30)
		{
			// Same run checks as the gold mine, using the saved lucky-box level instead.
			if(mStageChange == false && mGoldMineTimeOver == false && mMapChange == false)
			{
								
				// 타이머 멈추기
				CancelInvoke("GoldMineTimeRefresh");
				mIngTimer = 0;
				// 골드 양 판별
				string goldLevel = csPlayerSecure.GetInstance().GetString("LuckyBoxLevel");
				goldLevel  = goldLevel.Replace("Level_", string.Empty);

				// 클리어 설정.
				csPlayerSecure.GetInstance().SetString("LuckBoxStage_" + goldLevel + "_Clear", "Y");
				
				Dictionary<string, string> tempInfo = csGameInfoController.GetInstance().GetItemXmlInfo("LuckBox", "luckybox_" + goldLevel);

				// 1단계
				if(goldLevel == "1")
				{
					// Rewards by level: 1 gives gold, 2 adds honor, 3 adds gem, 4 adds rainbow
					// instead of gem, and 5 gives all four. Any other level grants nothing but
					// still shows the popup.
					csCashItemInfoManager.GetInstance().AddItemCount("CurrentGold", tempInfo["Gold"] ,false);
				}
				// 2단계
				else if(goldLevel == "2")
				{
					csCashItemInfoManager.GetInstance().AddItemCount("CurrentGold", tempInfo["Gold"] ,false);
					csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", tempInfo["Honor"] ,false);
				}
				// 3단계
				else if(goldLevel == "3")
				{
					csCashItemInfoManager.GetInstance().AddItemCount("CurrentGold", tempInfo["Gold"] 		,false);
					csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", tempInfo["Honor"] 		,false);
					csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", tempInfo["Gem"] 			,false);
				}
				// 4단계
				else if(goldLevel == "4")
				{
					csCashItemInfoManager.GetInstance().AddItemCount("CurrentGold", tempInfo["Gold"] ,false);
					csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", tempInfo["Honor"] ,false);
					csCashItemInfoManager.GetInstance().AddItemCount("CurrentRainBow", tempInfo["RainBow"] ,false);
				}
				// 5단계
				else if(goldLevel == "5")
				{
					csCashItemInfoManager.GetInstance().AddItemCount("CurrentGold", tempInfo["Gold"] 		,false);
					csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", tempInfo["Honor"] 		,false);
					csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", tempInfo["Gem"] 			,false);
					csCashItemInfoManager.GetInstance().AddItemCount("CurrentRainBow", tempInfo["RainBow"] 	,false);
				}
				mMainController.RefreshCharge();

				// 클리어 팝업
				GameObject popup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/LuckyBoxClearPanel", string.Empty);
				popup.transform.parent = mMainController.mAnchor_Center;
				popup.transform.localScale = new Vector3(1f,1f,1f);
				popup.transform.position = Vector3.zero;
				
				popup.GetComponent<csLuckyBoxClearPopup>().mEnemyCreateController = this;
				popup.GetComponent<csLuckyBoxClearPopup>().ShowClearPopup(goldLevel);
				
			}
		}

		// 웨이브인가?
		else if(mMapNumber == 12 || mMapNumber == 20 || mMapNumber == 40)
		{			
			// 맵 보스 클리어.
			// 보상 제공
			if(_object.GetComponent<csEnemyBase>().mIsCastle == true)
			{
				// 주간 퀘스트
				csWeekQuestController.GetInstance().SetQuestCount("1", 1);


				// 박스 주기
				int nowStage = 0;
				// The current wave number comes from the active variant's save key ('Wave_N', with
				// empty meaning 1). The same text prefixes the clear message below.
				string tempStageStr = string.Empty;

				if(mChristmasTree)
				{
					tempStageStr = csPlayerSecure.GetInstance().GetString("TreeStage");
					tempStageStr  = tempStageStr.Replace("Wave_", string.Empty);
					if(tempStageStr == string.Empty)
					{ 
						tempStageStr = "1"; 
					}
					nowStage = int.Parse(tempStageStr);
				}
				else if(mGoldTopTree)
				{
					tempStageStr = csPlayerSecure.GetInstance().GetString("GoldTopStage");
					tempStageStr  = tempStageStr.Replace("Wave_", string.Empty);
					if(tempStageStr == string.Empty)
					{ 
						tempStageStr = "1"; 
					}
					nowStage = int.Parse(tempStageStr);
				}
				else
				{
					tempStageStr = csPlayerSecure.GetInstance().GetString("WaveStage");
					tempStageStr  = tempStageStr.Replace("Wave_", string.Empty);
					if(tempStageStr == string.Empty)
					{ 
						tempStageStr = "1"; 
					}
					nowStage = int.Parse(tempStageStr);
				}

				
				// Integer range 0-99. The chest chance is 10 percent plus 2 per wave, capped at
				// 36 in the tree, else at 18. Wave 3 gives 14 and wave 5 reaches the cap of 18.
				float persent = Random.Range(0, 100);
				
				float defaultPersent = 10f;
				defaultPersent += (nowStage-1) * 2;
				if(mChristmasTree)
				{
					if(defaultPersent > 36)
					{
						defaultPersent = 36;	
					}
				}
				else if(defaultPersent > 18)
				{
					defaultPersent = 18;
				}
				
				
				
				if(persent < defaultPersent)
				{
					// 어떤 박스 줄 것인가?
					int rand = Random.Range(0, 100);
					// A second 0-99 roll picks the class. Tree: C 5, B 40, A 30, S 5, X 20. Gold
					// top: A 50, S 30, SS 10, W 6, and 1 each for D_R, D_B, D_G and D_W, with
					// genre 7, 8 or 10. Plain castle: C 10, B 50, A 30, S 10.
					string resultClass = string.Empty;
					int genre = 0;
					string boxName = string.Empty;					

					// 참나무 치레
					if(mChristmasTree)
					{
						boxName = "ChristmasTop";
						
						if(rand < 5)
						{
							resultClass = "C";
						}
						else if(rand >= 5 && rand < 45)
						{
							resultClass = "B";
						}
						else if(rand >= 45 && rand < 75)
						{
							resultClass = "A";
						}
						else if(rand >=75 && rand < 80)
						{
							resultClass = "S";
						}
						else if(rand >= 80)
						{
							resultClass = "X";
						}
					}
					// 황금 나무
					else if(mGoldTopTree)
					{
						boxName = "SunTop";
						
						if(rand < 50)
						{
							resultClass = "A";
						}
						else if(rand >= 50 && rand < 80)
						{
							resultClass = "S";
						}
						else if(rand >= 80 && rand < 90)
						{
							resultClass = "SS"; 
							genre = 7;
						}
						else if(rand >= 90 && rand < 96)
						{
							resultClass = "W"; 
							genre = 8;
						}
						else if(rand >= 96 && rand < 97)
						{
							resultClass = "D_R"; 
							genre = 10;							
						}
						else if(rand >= 97 && rand < 98)
						{
							resultClass = "D_B"; 
							genre = 10;														
						}
						else if(rand >= 98 && rand < 99)
						{
							resultClass = "D_G"; 
							genre = 10;														
						}
						else if(rand >= 99)
						{
							resultClass = "D_W"; 
							genre = 10;														
						}
					}
					else
					{
						boxName = LO.UILabelString("Text_1_183");
						
						if(rand < 10)
						{
							resultClass = "C";
						}
						else if(rand >= 10 && rand < 60)
						{
							resultClass = "B";
						}
						else if(rand >= 60 && rand < 90)
						{
							resultClass = "A";
						}
						else if(rand >= 90)
						{
							resultClass = "S";
						}
					}
						
					// 보물상자 자동 스위치				
					string getAutoState = csCashItemInfoManager.GetInstance().GetItemCount("GetBoxAutoState");								
					// In manual mode a chest button is made at x 0. In auto mode the box opens
					// directly through BoxGet only when a slot check passes. Otherwise a button is
					// made as well.
					if( getAutoState != "Y" )
					{
						// 버튼을 만들어라.							
						CreateBoxButton(resultClass, genre, boxName);							
					}
					else
					{
						// 확장권
						string needUi = string.Empty;
						// The extension check applies only when incentive 12 is 'Y': the saved
						// extension count (empty meaning 1) must exceed the 'AddBox' value.
						// Failing that, open hero slots must exceed used boxes plus remaining
						// items.
						string aditionalState = csPlayerSecure.GetInstance().GetString("GetIncentiveState_12");
						if(aditionalState == "Y")
						{
							string openAddBoss = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");
							openAddBoss		   = openAddBoss.Replace("Count_", string.Empty);
							if(openAddBoss == string.Empty)
							{ 
								openAddBoss = "1"; 
							}												
							int addBossCount = int.Parse(openAddBoss);
							
							// 디폴드 확장권
							int value = int.Parse(csGameInfoController.GetInstance().GetItemCount("AddBox"));			
							if(addBossCount > value)
							{
								needUi = "AddBox";
							}												
						}
						
						// 일반 보물상자
						if(needUi == string.Empty)
						{
							string openBoss = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
							openBoss		= openBoss.Replace("Count_", string.Empty);
							int bossCount = int.Parse(openBoss);
							int used = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
							int remain = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));
					
							if(bossCount > used+remain)
							{
								needUi = "Box";
							}
						}
						
						if(needUi != string.Empty)
						{							
							// 버튼을 만들어라
							CreateBoxButton(resultClass, genre, boxName, 0f, false);
						}
						else
						{
							CreateBoxButton(resultClass, genre, boxName);
						}
					}
				}

				// 캐슬 클리어
				mCastleDestroy = true;			

				// 히어로 회복.
				for(int i=0 ; i<mHeroObj.Count ; ++i)
				{
					// The castle has fallen. With mCastleDestroy now set, WaveSettingEnemy stops
					// scheduling. Heroes are restored and the field is cleared, while the castle
					// object is kept.
					csHeroBase temp = mHeroObj[i].GetComponent<csHeroBase>();
					temp.ResetInfo();		
				}
				
				EnemyAllDelete(false, true);
				

				// 얻은 메달, 명예 검사
				string tempGemString = csPlayerSecure.GetInstance().GetString("WaveGetGem");
				// Running wave totals: the row's Gem and Honor are added to the saved 'Count_N'
				// tallies.
				tempGemString  = tempGemString.Replace("Count_", string.Empty);
				if( tempGemString == string.Empty )
				{
					tempGemString = "0";
				}
				int result = int.Parse(tempGemString);
				int countValue = int.Parse(mCurrentWaveInfo["Gem"]);
				result += countValue;
				csPlayerSecure.GetInstance().SetString("WaveGetGem", "Count_" + result.ToString());

				string tempHonorString = csPlayerSecure.GetInstance().GetString("WaveGetHonor");
				tempHonorString  = tempHonorString.Replace("Count_", string.Empty);
				if( tempHonorString == string.Empty )
				{
					tempHonorString = "0";
				}
				int result2 = int.Parse(tempHonorString);
				int countValue2 = int.Parse(mCurrentWaveInfo["Honor"]);
				result2 += countValue2;
				csPlayerSecure.GetInstance().SetString("WaveGetHonor", "Count_" + result2.ToString());
				mMainController.ShowSysMessage(tempStageStr + LO.UILabelString("Text_1_157"), 3f);
			

				// 다음 스테이지로				
				// 참나무 치레
				if(mChristmasTree)
				{
					// The tree runs 25 waves. Before the last wave the wave number advances, the
					// castle plays 'Boom' and WaveCreateMap(false) rebuilds the wave without
					// restarting the countdown.
					if(nowStage < 25)
					{
						nowStage ++;
						csPlayerSecure.GetInstance().SetString("TreeStage", "Wave_" + nowStage.ToString());						
						
						// 몬스터 수 0이
						mEnemyCount = 0;
						mEnemyDieCount = 0;
						_object.GetComponent<csEnemyBase>().mCastleAnim.SetTrigger("Boom");
						GameObject temp = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_Tower_Boom", string.Empty);
						temp.transform.position = Vector3.zero;
						WaveCreateMap(false);	
					}
					else
					{
						
						// After the last tree wave, with the counter under 120, clear the field
						// and show the completion message. Its button sends 'WaveComplete' to
						// Listener. The all-clear flag is saved either way.
						if(mIngTimer < 120)
						{
							// 히어로 회복.
							for(int i=0 ; i<mHeroObj.Count ; ++i)
							{
								csHeroBase temp = mHeroObj[i].GetComponent<csHeroBase>();
								temp.ResetInfo();
							}
							EnemyAllDelete(false, true);
							if(IsInvoking("WaveCreateEnemy") == true)
							{
								CancelInvoke("WaveCreateEnemy");
							}
							mMainController.ShowMessagePopup(LO.UILabelString("Text_1_555"), this, "WaveComplete", LO.UILabelString("Text_1_29"));	
						}
						
						csPlayerSecure.GetInstance().SetString("TreeStageAllClear", "Y");
					}
				}
				// 황금 나무
				else if(mGoldTopTree)
				{
					if(nowStage < 25)
					{
						nowStage ++;
						csPlayerSecure.GetInstance().SetString("GoldTopStage", "Wave_" + nowStage.ToString());						
						
						// 몬스터 수 0이
						mEnemyCount = 0;
						mEnemyDieCount = 0;
						_object.GetComponent<csEnemyBase>().mCastleAnim.SetTrigger("Boom");
						GameObject temp = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_Tower_Boom", string.Empty);
						temp.transform.position = Vector3.zero;
						WaveCreateMap(false);	
					}
					else
					{
						
						// The gold top also runs 25 waves. Its completion message requires a
						// counter above 0 as well as under 120.
						if(mIngTimer < 120 && mIngTimer > 0)
						{
							// 히어로 회복.
							for(int i=0 ; i<mHeroObj.Count ; ++i)
							{
								csHeroBase temp = mHeroObj[i].GetComponent<csHeroBase>();
								temp.ResetInfo();
							}
							EnemyAllDelete(false, true);
							if(IsInvoking("WaveCreateEnemy") == true)
							{
								CancelInvoke("WaveCreateEnemy");
							}
							mMainController.ShowMessagePopup(LO.UILabelString("Text_1_793"), this, "WaveComplete", LO.UILabelString("Text_1_29"));	
						}
						
						csPlayerSecure.GetInstance().SetString("GoldTopStageAllClear", "Y");
					}
				}
				else
				{
					// 설정해진 값만큼 웨이브를 출력했는가?
					if(nowStage < 35)
					{
						nowStage ++;
						csPlayerSecure.GetInstance().SetString("WaveStage", "Wave_" + nowStage.ToString());
						
						// 몬스터 수 0이
						mEnemyCount = 0;
						mEnemyDieCount = 0;
						_object.GetComponent<csEnemyBase>().mCastleAnim.SetTrigger("Boom");
						GameObject temp = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_Tower_Boom", string.Empty);
						temp.transform.position = Vector3.zero;
						WaveCreateMap(false);	
					}
					else
					{
						if(mIngTimer < 120 && mIngTimer > 0)
						{
							// 히어로 회복.
							for(int i=0 ; i<mHeroObj.Count ; ++i)
							{
								csHeroBase temp = mHeroObj[i].GetComponent<csHeroBase>();
								temp.ResetInfo();
							}
							EnemyAllDelete(false, true);
							if(IsInvoking("WaveCreateEnemy") == true)
							{
								CancelInvoke("WaveCreateEnemy");
							}
							mMainController.ShowMessagePopup(LO.UILabelString("Text_1_383"), this, "WaveComplete", LO.UILabelString("Text_1_29"));	
						}
						
						csPlayerSecure.GetInstance().SetString("WaveStageAllClear", "Y");
					}
				}
			}
			// 일반 몬스터 처치 처리.
			// 게임 클리어 몇마리 잡았는가?
			else
			{
				// An ordinary wave kill counts toward the 8 that bring the wave boss. The enemy
				// leaves the container, and the next spawn is scheduled.
				mEnemyDieCount++;					
				mEnemyContainer.Remove(_object);	
	
				WaveSettingEnemy();			
			}	
		}
		else
		{
			// Normal maps and boss floors.
			csEnemyBase enemy = _object.GetComponent<csEnemyBase>();
		
			if(mStageChange == false && mMapChange == false)
			{
				
				// Coin effect at the enemy's position with y forced to 0.
				GameObject coin = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/FX_Coin_1shot", string.Empty);	
				
				Vector3	enemyPos = _object.transform.position;
				enemyPos.y = 0f;
				coin.transform.position = enemyPos;
			
			
				// 보스 클리어
				if(enemy.mIsBoss == true)
				{
					mBossProgressbar.gameObject.SetActive(true);
					csBGMManager.PlayEffect("Sound_0_15_boss_win");
					//==============================
					// 이벤트 관련 적 처리
					//==============================
					if(mMapNumber != 7 && mMapNumber != 8)
					{
						// Seasonal check after a boss dies. The first event in this order whose
						// flag is 'Y' and whose own boss did not just die is checked. If its saved
						// remaining count (default 10, 5 or 3) is above 0, a 10 percent roll shows
						// its right-side button.
						string christmasEvent	= csPlayerSecure.GetInstance().GetString("EVENT_CHRISTMAS");
						string newyearEvent		= csPlayerSecure.GetInstance().GetString("EVENT_NEWYEAR");
						string halloweenEvent	= csPlayerSecure.GetInstance().GetString("EVENT_HALLOWEEN");
						string valentineEvent	= csPlayerSecure.GetInstance().GetString("EVENT_VALENTINE");
						string goblinEvent		= csPlayerSecure.GetInstance().GetString("EVENT_GOBLIN");
						string quartzEvent		= csPlayerSecure.GetInstance().GetString("EVENT_QUARTZ");
						
						// 보스 몬스터 돌입
						if(enemy.mChristmasBoss == false && christmasEvent == "Y")
						{
							string christmasBossCount = csPlayerSecure.GetInstance().GetString("ChristmasBossCount");
							christmasBossCount  = christmasBossCount.Replace("Count_", string.Empty);
							if(christmasBossCount == string.Empty)
							{ 
								csPlayerSecure.GetInstance().SetString("ChristmasBossCount", "Count_10");
								christmasBossCount = "10";
							}			
										
							int bossCount = int.Parse(christmasBossCount);
							// 보스 존재
							if(bossCount > 0)
							{
								string christmasValue = csPlayerSecure.GetInstance().GetString("EVENT_CHRISTMAS");
								if(christmasValue == "Y")
								{
									int rand = Random.Range(0, 100);
									if(rand < 10)
									{
										mMainController.mRightChristmasButton.SetActive(true);												
										mMainController.mRightChristmasCount.text = christmasBossCount + "/10";
									}
								}
							}
							
						}
						else if(enemy.mNewYearBoss == false && newyearEvent == "Y")
						{
							string newYearBossCount = csPlayerSecure.GetInstance().GetString("NewYearBossCount");
							newYearBossCount  = newYearBossCount.Replace("Count_", string.Empty);
							if(newYearBossCount == string.Empty)
							{ 
								csPlayerSecure.GetInstance().SetString("NewYearBossCount", "Count_10");
								newYearBossCount = "10";
							}			
										
							int bossCount = int.Parse(newYearBossCount);
							// 보스 존재
							if(bossCount > 0)
							{
								string newYearValue = csPlayerSecure.GetInstance().GetString("EVENT_NEWYEAR");
								if(newYearValue == "Y")
								{
									int rand = Random.Range(0, 100);
									if(rand < 10)
									{
										mMainController.mRightNewYearButton.SetActive(true);												
									}
								}					
							}
						}
						else if(enemy.mHalloweenBoss == false && halloweenEvent == "Y")
						{
							string halloweenBossCount = csPlayerSecure.GetInstance().GetString("HalloweenBossCount");
							halloweenBossCount  = halloweenBossCount.Replace("Count_", string.Empty);
							if(halloweenBossCount == string.Empty)
							{ 
								csPlayerSecure.GetInstance().SetString("HalloweenBossCount", "Count_10");
								halloweenBossCount = "10";
							}			
										
							int bossCount = int.Parse(halloweenBossCount);
							// 보스 존재
							if(bossCount > 0)
							{
								string halloweenValue = csPlayerSecure.GetInstance().GetString("EVENT_HALLOWEEN");
								if(halloweenValue == "Y")
								{
									int rand = Random.Range(0, 100);
									if(rand < 10)
									{
										mMainController.mRightHalloweenButton.SetActive(true);												
									}
								}					
							}
						}
						else if(enemy.mValentineBoss == false && valentineEvent == "Y")
						{
							string valentineBossCount = csPlayerSecure.GetInstance().GetString("ValentineBossCount");
							valentineBossCount  = valentineBossCount.Replace("Count_", string.Empty);
							if(valentineBossCount == string.Empty)
							{ 
								csPlayerSecure.GetInstance().SetString("ValentineBossCount", "Count_5");
								valentineBossCount = "5";
							}			
										
							int bossCount = int.Parse(valentineBossCount);
							// 보스 존재
							if(bossCount > 0)
							{
								string valentineValue = csPlayerSecure.GetInstance().GetString("EVENT_VALENTINE");
								if(valentineValue == "Y")
								{
									int rand = Random.Range(0, 100);
									if(rand < 10)
									{
										mMainController.mRightValentineButton.SetActive(true);												
									}
								}					
							}
						}
						else if(enemy.mGoblinBoss == false && goblinEvent == "Y")
						{
							string goblinBossCount = csPlayerSecure.GetInstance().GetString("GoblinBossCount");
							goblinBossCount  = goblinBossCount.Replace("Count_", string.Empty);
							if(goblinBossCount == string.Empty)
							{ 
								csPlayerSecure.GetInstance().SetString("GoblinBossCount", "Count_5");
								goblinBossCount = "5";
							}			
										
							int bossCount = int.Parse(goblinBossCount);
							// 보스 존재
							if(bossCount > 0)
							{
								string goblinValue = csPlayerSecure.GetInstance().GetString("EVENT_GOBLIN");
								if(goblinValue == "Y")
								{
									int rand = Random.Range(0, 100);
									if(rand < 10)
									{
										mMainController.mRightGoblinButton.SetActive(true);												
										mMainController.mRightGoblinCountLabel.text = goblinBossCount + "/5";					
									}
								}					
							}
						}
						else if(enemy.mQuartzBoss == false && quartzEvent == "Y")
						{
							// The quartz event also needs a non-empty cloud user key before it is
							// considered.
							string randomN = csStringUtill.GetUniqueKeyCloud();
							if(randomN != string.Empty)
							{
								string quartzBossCount = csPlayerSecure.GetInstance().GetString("QuartzBossCount");
								quartzBossCount  = quartzBossCount.Replace("Count_", string.Empty);
								if(quartzBossCount == string.Empty)
								{ 
									csPlayerSecure.GetInstance().SetString("QuartzBossCount", "Count_3");
									quartzBossCount = "3";
								}			
										
								int bossCount = int.Parse(quartzBossCount);
								// 보스 존재
								if(bossCount > 0)
								{
									string quartzValue = csPlayerSecure.GetInstance().GetString("EVENT_QUARTZ");
									if(quartzValue == "Y")
									{
										int rand = Random.Range(0, 100);
										if(rand < 10)
										{
											mMainController.mRightQuartzButton.SetActive(true);												
											mMainController.mRightQuartzCountLabel.text = quartzBossCount + "/3";
										}
									}					
								}	
							}					
						}
						
						// Only regular bosses, with no event flag set, count toward map progress.
						if(enemy.mHalloweenBoss == false && enemy.mChristmasBoss == false
							&& enemy.mNewYearBoss == false && enemy.mValentineBoss == false 
							&& enemy.mGoblinBoss == false && enemy.mQuartzBoss == false)
						{
							// 맵 클리어 여부
							string mapState		= csPlayerSecure.GetInstance().GetString("Map_" + mMapNumber.ToString() + "_" + mStageNumber.ToString() + "_State");
							// 맵 클리어 하기 전이요!
							string mapClear		= csPlayerSecure.GetInstance().GetString("MapClearState_" + mMapNumber);
							// First clear of this map: show the new marker unless tab 2 is
							// selected and save the clear. Maps 1 to 6 unlock the next map's
							// state. Show the reward panel and add one to the opened-map counter.
							if(mapClear != "Y")
							{	
								// 새 표시 뜨라고!
								if(mMainController.mBottomTapController.mSelectIndex != 2)
								{
									mMainController.mTapMapNewObj.SetActive(true);
								}
								
								// 맵 클리어가 처음이다
								csPlayerSecure.GetInstance().SetString("MapClearState_" + mMapNumber, "Y");
								// Achievement calls are made only when IsRootingPhone reports
								// false.
								if(csAndroidPlugInManager.GetInstance().IsRootingPhone() == false)
								{
									if(mMapNumber == 1)
									{
										csGoogleplayGameServiceManager.GoogleAchievement(100f, "ACHIEVEMENT_ID_FIRST_MAP_CLEAR");
									}
								}
								// 다음 맵 열어주기.
								if(mMapNumber < 7)
								{
									// The state keys count from 0, so 'MapState_' plus this map
									// number is the next map's slot.
									csPlayerSecure.GetInstance().SetString("MapState_" + mMapNumber.ToString(), "Ready");
								}
								
								mMainController.mPopupState = true;
								// 보상 출력		
								GameObject popup =	csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/MapClearPanel", string.Empty);
								popup.transform.parent = mMainController.mAnchor_Center;
								popup.transform.localScale = new Vector3(1f,1f,1f);
								
								csMapClearController tempObject = popup.GetComponent<csMapClearController>();
								tempObject.mMainController = mMainController;
								tempObject.ShowMapClear(mMapNumber.ToString());
								
								
								mMainController.mMapButtonController.RefreshList();
								mMainController.RefreshCharge();

								// 모든 맵 클리어 했는가 판별. 그리고연장 횟수 차감
								int mapClearCount = int.Parse(csPlayerSecure.GetInstance().GetString("MapOpenCount").Replace("Count_", string.Empty));
								mapClearCount += 1;
								csPlayerSecure.GetInstance().SetString("MapOpenCount", "Count_" + mapClearCount.ToString());
								
								mMainController.TapCountRefresh("Map");															
								
								// 클리어 정보
								csPlayerSecure.GetInstance().SetString("Map_" + mMapNumber.ToString() + "_" + mStageNumber.ToString() + "_State", "Y");						
							}
							else if(mapState != "Y")
							{					
								
								// The map was cleared before but this stage was not. Mark the
								// stage and check the map 6 achievement and the all-maps
								// achievement (every map's stage 25 flag). After map 6 stage 25,
								// set 'MapState_7' to 'Ready'. Then show the next-stage panel.
								csPlayerSecure.GetInstance().SetString("Map_" + mMapNumber.ToString() + "_" + mStageNumber.ToString() + "_State", "Y");
								if(csAndroidPlugInManager.GetInstance().IsRootingPhone() == false)
								{
									if(mMapNumber == 6)
									{
										if(mStageNumber == 25)
										{
											csGoogleplayGameServiceManager.GoogleAchievement(100f, "ACHIEVEMENT_ID_MAP_6_CLEAR");
										}
									}
									bool isAll = true;
									for(int temp = 1; temp <= 6; temp++)
									{
										string state = csPlayerSecure.GetInstance().GetString("Map_" + temp.ToString() + "_25_State");
										if(state != "Y")
										{
											isAll = false;
											break;
										}
									}
									if(isAll == true)
									{
										csGoogleplayGameServiceManager.GoogleAchievement(100f, "ACHIEVEMENT_ID_ALL_MAPS_CLEAR");
									}
								}
								// 알림창 뜨라고!
								if(mMapNumber == 6)
								{
									if(mStageNumber == 25)
									{
										// 맵 열기
										csPlayerSecure.GetInstance().SetString("MapState_7", "Ready");
									}
								}
								
								// 다음 스테이지 입장.
								GameObject popup =  csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/NextMap", string.Empty);
								popup.transform.parent 		= mMainController.mAnchor_Center;
								popup.transform.localScale 	= new Vector3(1f,1f,1f);
								popup.transform.position 	= Vector3.zero;										
							}
						}
					}
					else
					{
						
		
						// Boss floors (maps 7 and 8) mark the floor cleared up front. The earlier
						// state is kept for the achievement checks below.
						string mapState		= csPlayerSecure.GetInstance().GetString("Map_" + mMapNumber.ToString() + "_" + mStageNumber.ToString() + "_State");			
						csPlayerSecure.GetInstance().SetString("Map_" + mMapNumber.ToString() + "_" + mStageNumber.ToString() + "_State", "Y");
						
						// 보스 클리어시 모습 출력.
						if(mStageNumber == 25
							|| mStageNumber == 50)
						{		
							//==============================
							// 스테이지가 25의 배수 팝업
							//==============================
							mIsDavilStage = false;
							// Floor 25 or 50 ends the run. The boss-floor flags drop, the
							// leaderboard and rank are sent, timers and spawning stop, heroes
							// reset and the clear popup opens.
							mIsHeaven		=  false;
							if(mMapNumber == 7)
							{
								if(csAndroidPlugInManager.GetInstance().IsRootingPhone() == false)
								{
									if(mapState != "Y" && mStageNumber == 50)
									{
										csGoogleplayGameServiceManager.GoogleAchievement(100f, "ACHIEVEMENT_ID_DEVIL_DOME_CLEAR");
									}
								}
								// 최대 플로어 갯수
								string maxDavilFloor = csPlayerSecure.GetInstance().GetString("MaxDevilFloor");
								maxDavilFloor  = maxDavilFloor.Replace("Count_", string.Empty);
								if(maxDavilFloor == string.Empty)
								{
									maxDavilFloor = "0";
								}
								int TempMaxDavilFloor = int.Parse(maxDavilFloor);
								
								// Submits the floor when it is at least the saved best.
								// MaxDevilFloor is only read here.
								if(TempMaxDavilFloor <= mStageNumber)
								{
									if(csAndroidPlugInManager.GetInstance().IsRootingPhone() == false)
									{
										csGoogleplayGameServiceManager.SendLeaderBoardScore((long)mStageNumber, "LEADERBOARD_ID_DEVIL_DOME");
									}
								}
	
								if(mStageNumber == 50)
								{
									// Rank goes out only for floor 50 here. DungeonRankSet itself
									// ignores floors up to 26.
									DungeonRankSet("M", true);
								}		
								
								string _GetReward = csPlayerSecure.GetInstance().GetString("DavilDomStage_1_Claer");
								if(_GetReward != "Y")
								{
									csPlayerSecure.GetInstance().SetString("DavilDomStage_1_Claer", "Y");
								}						
							}
							else if(mMapNumber == 8)
							{
								if(csAndroidPlugInManager.GetInstance().IsRootingPhone() == false)
								{
									if(mapState != "Y" && mStageNumber == 50)
									{
										csGoogleplayGameServiceManager.GoogleAchievement(100f, "ACHIEVEMENT_ID_HEAVEN_CLEAR");
									}
								}
								// 최대 플로어 갯수
								string maxDavilFloor = csPlayerSecure.GetInstance().GetString("MaxHeavenFloor");
								maxDavilFloor  = maxDavilFloor.Replace("Count_", string.Empty);
								if(maxDavilFloor == string.Empty)
								{
									maxDavilFloor = "0";
								}
								int TempMaxDavilFloor = int.Parse(maxDavilFloor);
								
								if(TempMaxDavilFloor <= mStageNumber)
								{
									if(csAndroidPlugInManager.GetInstance().IsRootingPhone() == false)
									{
										csGoogleplayGameServiceManager.SendLeaderBoardScore((long)mStageNumber, "LEADERBOARD_ID_HEAVEN");
									}
								}

								if(mStageNumber == 50)
								{
									DungeonRankSet("C", true);
								}

								string _GetReward = csPlayerSecure.GetInstance().GetString("HeavenStage_1_Claer");
								if(_GetReward != "Y")
								{
									csPlayerSecure.GetInstance().SetString("HeavenStage_1_Claer", "Y");
								}								
							}
							
							// 12분마다 다운시킬 타이머 삭제.
							if(IsInvoking("DavilBossTimeSetting") == true)
							{
								CancelInvoke("DavilBossTimeSetting");
							}

							// 몬스터 삭제.
							if(IsInvoking("CreateEnemySetting") == true)
							{
								CancelInvoke("CreateEnemySetting");
							}
							// 피도 회복.
							for(int i=0 ; i<mHeroObj.Count ; ++i)
							{
								csHeroBase temp = mHeroObj[i].GetComponent<csHeroBase>();
								temp.ResetInfo();		
							}
							
							// 데빌 스테이지 클리어 팝업
							GameObject popup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/DavilDomClearPopup", string.Empty);
							popup.transform.parent = mMainController.mAnchor_Center;
							popup.transform.localScale = new Vector3(1f,1f,1f);
							popup.transform.localPosition = Vector3.zero;
							
							popup.GetComponent<csDavilDomClearPopup>().mEnemyCreateController = this;
							popup.GetComponent<csDavilDomClearPopup>().ShowPopup(mMapNumber);

						}
						else
						{
							// Any other floor stops the boss limit timer and restores the title.
							// It raises the damage-down for the next floor, reloads its data and
							// spawns after 1 second.
							if(IsInvoking("DavilBossTimeSetting") == true)
							{
								CancelInvoke("DavilBossTimeSetting");
							}
							
							// 맵 이름 표시.
							mMapNameObj.gameObject.SetActive(true);
							mTimerObj.SetActive(false);
							
							// 데몬스 돔 최대 플로우 기록
							if(mMapNumber == 7)
							{
								// 최대 플로어 갯수
								string maxDavilFloor = csPlayerSecure.GetInstance().GetString("MaxDevilFloor");
								maxDavilFloor  = maxDavilFloor.Replace("Count_", string.Empty);
								if(maxDavilFloor == string.Empty)
								{
									maxDavilFloor = "0";
								}
								int TempMaxDavilFloor = int.Parse(maxDavilFloor);
								
								if(TempMaxDavilFloor <= mStageNumber)
								{
									if(csAndroidPlugInManager.GetInstance().IsRootingPhone() == false)
									{
										csGoogleplayGameServiceManager.SendLeaderBoardScore((long)mStageNumber, "LEADERBOARD_ID_DEVIL_DOME");
									}
								}
							}
							else if(mMapNumber == 8)
							{
								// 최대 플로어 갯수
								string maxDavilFloor = csPlayerSecure.GetInstance().GetString("MaxHeavenFloor");
								maxDavilFloor  = maxDavilFloor.Replace("Count_", string.Empty);
								if(maxDavilFloor == string.Empty)
								{
									maxDavilFloor = "0";
								}
								int TempMaxDavilFloor = int.Parse(maxDavilFloor);
								
								if(TempMaxDavilFloor <= mStageNumber)
								{
									if(csAndroidPlugInManager.GetInstance().IsRootingPhone() == false)
									{
										csGoogleplayGameServiceManager.SendLeaderBoardScore((long)mStageNumber, "LEADERBOARD_ID_HEAVEN");
									}
								}
							}
							
							

							// 몬스터 데미지 다운 계산.
							if(mStageNumber < 26)
							{
								// Map 7 adds 8 physical per floor through floor 25, then 20
								// physical and 5 magic, with physical capped at 130. Map 8 adds 2
								// physical and 8 magic, capped at 130 through floor 25 and at 150
								// after. Map 7 floor 1 starts at 20 and goes to 28.
								if(mMapNumber == 7)
								{
									mTempDamage 		+= 8;
									if(mTempDamage > 130)
									{
										mTempDamage = 130;
									}
								}
								else if(mMapNumber == 8)
								{
									mTempDamage 		+= 2;					
									mTempMagic 			+= 8;	
									if(mTempMagic > 130)
									{
										mTempMagic = 130;
									}
									if(mTempDamage > 130)
									{
										mTempDamage = 130;
									}
								}								
							}
							else if(mStageNumber > 25)
							{
								if(mMapNumber == 7)
								{
									mTempDamage 		+= 20;
									mTempMagic 			+= 5;
									if(mTempDamage > 130)
									{
										mTempDamage = 130;
									}
								}
								else if(mMapNumber == 8)
								{
									mTempDamage 		+= 2;					
									mTempMagic 			+= 8;
									if(mTempMagic > 150)
									{
										mTempMagic = 150;
									}
									
									if(mTempDamage > 150)
									{
										mTempDamage = 150;
									}
								}
								
							}
							// 다운 계산값 계산
							DamageDownItemSetting();
							mDamageDownLabel.text = mDamageDown.ToString() + "%";
							mMagicDownLabel.text  = mMagicDamageDown.ToString() + "%";
							if(mDamageDown != 0)
							{
								mDamageDownValue = (float)mDamageDown;
								mDamageDownValue = mDamageDownValue*0.01f;							
								mDamageDownValue  =  (float)Mathf.Ceil(mDamageDownValue/0.01f) * 0.01f;
							}
							else
							{
								mDamageDownValue = 0f;
							}
							if(mMagicDamageDown != 0)
							{
								mMagicDamageDownValue = (float)mMagicDamageDown;
								mMagicDamageDownValue = mMagicDamageDownValue*0.01f;							
								mMagicDamageDownValue  =  (float)Mathf.Ceil(mMagicDamageDownValue/0.01f) * 0.01f;
							}
							else
							{
								mMagicDamageDownValue = 0f;
							}
							
							csBGMManager.PlayEffect("Sound_0_01_button1");
							mEnemyCount 				= 0;
							mEnemyDieCount 				= 0;
							mBossProgressbar.value 		= 0.0f;
							// mStageChange stays true until EnemyAllDelete(false, true) below
							// clears it, so deaths during the teardown pay nothing.
							mStageChange				= true;
							mBossStage					= false;
							mBossProgressbar.gameObject.SetActive(true);
							
							
							// 현재 스테이지 넘버.
							mStageNumber ++;
							
							// 맵 정보	
							string tempMapNumStr = mMapNumber.ToString();
							string tempStageNumStr = mStageNumber.ToString();
						
								if(mMapNumber == 7)
								{
									mStageLabel.text = LO.UILabelString("Text_1_361") + " " + mStageNumber.ToString() + LO.UILabelString("Text_1_145");
								}
								// 데몬스 돔 글씨
								else if(mMapNumber == 8)
								{
									mStageLabel.text = LO.UILabelString("Text_1_374") + " " + mStageNumber.ToString() + LO.UILabelString("Text_1_145");
								}
							
							if(tempMapNumStr.Length == 1)
							{
								tempMapNumStr = "0" + tempMapNumStr;
							}
							if(tempStageNumStr.Length == 1)
							{
								tempStageNumStr = "0" + tempStageNumStr;
							}
							
							// Reloads spawn data for the new floor, for example 'Map_07_12'.
							mCurrentMapInfo = csPlayerInfoManager.GetInstance().GetXmlData("Map", "Map_" + tempMapNumStr + "_" + tempStageNumStr);
							mEnemyKey = mCurrentMapInfo["MonsterComing"].Split(new char[] {'_'});
							mMBossKey = mCurrentMapInfo["BossComing"];
							mBossKey = mCurrentMapInfo["ActBoss"];
							mEnemyLevel = int.Parse(mCurrentMapInfo["MonsterLevel"]);
							mBossLevel = int.Parse(mCurrentMapInfo["BossLevel"]);
							mMaxCount =  int.Parse(mCurrentMapInfo["MaxCount"]);
	
							// 모든 적 파괴처리
							EnemyAllDelete(false, true);
														
							// 생성할 몹 시간처리
							float tempTime = 1f;
							// Floors always spawn at one-second intervals, whatever the floor
							// number.
							mEnemyCreateTime = tempTime;
						
							// 몬스터 출력
							if(IsInvoking("CreateEnemySetting") == false)
							{
								Invoke("CreateEnemySetting", mEnemyCreateTime);		
							}
						}
					}
	
						// 보스 클리어 처리.
						mBossStage			= false;
						// Every boss kill on these maps ends the boss phase and resets the bar. A
						// chest roll follows.
						mBossProgressbar.value = 0.0f;				
						mBossProgressbar.gameObject.SetActive(true);
	
						
						// 박스 주기
						float	persent = Random.Range(0f, 100f);
						// Chest chance in percent: 15 on maps 1 to 6. On maps 7 and 8 it is 5 plus
						// the floor minus 1, capped at 15 through floor 25, then 10 plus the floor
						// minus 26, capped at 20. Floor 30 gives 14. The Item_09 bonus is added
						// after the cap.
						float	defaultPersent = 0f;
						
						if(mMapNumber < 7)
						{
							defaultPersent = 15f;
						}
						else if(mMapNumber == 7 || mMapNumber == 8)
						{
							int addPer = 0;
							if(mStageNumber > 25)
							{
								defaultPersent = 10;
								addPer += mStageNumber - 26;
							}
							else
							{
								defaultPersent = 5;
								addPer += mStageNumber - 1;
							}
							defaultPersent += (float)addPer;
							if(mStageNumber < 26)
							{
								if(defaultPersent > 15f)
								{
									defaultPersent = 15f;
								}
							}
							else
							{
								if(defaultPersent > 20f)
								{
									defaultPersent = 20f;
								}
							}
						}
						defaultPersent += mBoxGetPerAdd;
						
						// 할로윈
						if(enemy.mHalloweenBoss == true)
						{
							// Event bosses replace the chance and drop the map and item values:
							// Halloween 20, Christmas and New Year 70, Goblin 100. The float roll
							// never exceeds 100, so the Goblin boss always drops.
							defaultPersent = 20;
						}
						else if(enemy.mChristmasBoss == true)
						{
							defaultPersent = 70;
						}
						else if(enemy.mNewYearBoss == true)
						{
							defaultPersent = 70;
						}
						else if(enemy.mValentineBoss == true)
						{
							// Valentine and quartz bosses never drop a chest, because a roll of 1
							// is tested against a chance of 0. They grant rewards directly:
							// Valentine gives 30000 gold and 1500 honor and reports its new count
							// to the server.
							persent = 1;
							defaultPersent = 0;
							string valentineCount = csPlayerSecure.GetInstance().GetString("ValentineCount");
							valentineCount  = valentineCount.Replace("Count_", string.Empty);
							if(valentineCount == string.Empty)
							{ 
								valentineCount = "0";
							}	
							int tempCount = int.Parse(valentineCount);
							tempCount++;
							
							csPlayerSecure.GetInstance().SetString("ValentineCount", "Count_" + tempCount.ToString());
							
							// 이벤트 서버 전송.
							ValentineEvent(tempCount.ToString());
							
							csCashItemInfoManager.GetInstance().AddItemCount("CurrentGold", "30000" ,false);
							csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", "1500" ,false);
							mMainController.RefreshCharge();
						}
						else if(enemy.mGoblinBoss == true)
						{
							defaultPersent = 100;
						}
						else if(enemy.mQuartzBoss == true)
						{
							persent = 1;
							defaultPersent = 0;
							QuartzEvent();
						}
						

						//============================
						// 펫 아이템 사용시 드랍율 추가.
						//============================
						string petOption = csPlayerSecure.GetInstance().GetString("Pet_1_EquipState");
						// Pet 1 raises the chance by a fifth, so 15 becomes 18. It multiplies, so
						// a zero chance stays zero.
						if(petOption == "Y")
						{
							float	value2 = (defaultPersent*0.2f);
							defaultPersent += value2;						
						}
						//============================
						
						if(persent <= defaultPersent)
						{
							// The box name follows the map. Event bosses replace it below.
							string boxName = string.Empty;
							if(mMapNumber == 1)
							{
								boxName = LO.UILabelString("Text_1_289");
							}
							else if(mMapNumber == 2)
							{
								boxName = LO.UILabelString("Text_1_290");
							}
							else if(mMapNumber == 3)
							{
								boxName = LO.UILabelString("Text_1_291");
							}
							else if(mMapNumber == 4)
							{
								boxName = LO.UILabelString("Text_1_292");
							}
							else if(mMapNumber == 5)
							{
								boxName = LO.UILabelString("Text_1_293");
							}
							else if(mMapNumber == 6)
							{
								boxName = LO.UILabelString("Text_1_294");
							}
							else if(mMapNumber == 7)
							{
								boxName = LO.UILabelString("Text_1_362");
							}
							else if(mMapNumber == 8)
							{
								boxName = LO.UILabelString("Text_1_373");
							}
							// 상자별 종류 판별
							string resultBoxClass = MiddleBossBoxClass();	
							
							// 데빌 돔
							if(mMapNumber == 7)
							{
								// Maps 7 and 8 always give SS and W, replacing the weighted class.
								resultBoxClass = "SS";
							}
							else if(mMapNumber == 8)
							{
								resultBoxClass = "W";
							}
							
							// The map number passed along chooses the chest art. CreateBoxButton
							// remaps some classes again.
							int tempMapNumber = mMapNumber;
							// 할로윈 이벤트 상자 처리.
							if(enemy.mHalloweenBoss == true)
							{
								// A passing Halloween roll under 20 gives SS with map 7. A roll of
								// 20 or more, possible at exactly 20 or through the pet bonus,
								// gives W with map 8.
								if(persent < 20)
								{
									tempMapNumber = 7;
									resultBoxClass = "SS";
								}
								else
								{
									tempMapNumber = 8;
									resultBoxClass = "W";
								}
								boxName = "Halloween";
							}
							else if(enemy.mChristmasBoss == true)
							{
								tempMapNumber = 0;
								
								// Christmas: a roll under 69 gives X, and higher passing rolls
								// give XX.
								if(persent < 69)
								{
									resultBoxClass = "X";
								}
								else
								{
									resultBoxClass = "XX";
								}
								boxName = "Christmas";
								
							}
							else if(enemy.mNewYearBoss == true)
							{
								tempMapNumber = 0;
								resultBoxClass = "Y";
								boxName = "NewYear";
								
							}
							else if(enemy.mGoblinBoss == true)
							{
								tempMapNumber = 0;
								// Goblin: a roll under 90 gives S, otherwise W with map 8.
								if(persent < 90)
								{
									tempMapNumber = 0;
									resultBoxClass = "S";
								}
								else
								{
									tempMapNumber = 8;
									resultBoxClass = "W";
								}
								boxName = "Goblin";
							}
							else if(resultBoxClass == "J_E" || resultBoxClass == "J_D")
							{
								// The riddle-box classes from MiddleBossBoxClass use map 11 art.
								tempMapNumber = 11;
							}
							
							string getAutoState = csCashItemInfoManager.GetInstance().GetItemCount("GetBoxAutoState");								
							// Same manual/auto split as in wave mode, except the manual button
							// appears at the boss's x.
							if( getAutoState != "Y" )
							{
								// 버튼을 만들어라.							
								CreateBoxButton(resultBoxClass, tempMapNumber, boxName, enemy.transform.position.x);							
							}
							else
							{
								// 확장권
								string needUi = string.Empty;
								string aditionalState = csPlayerSecure.GetInstance().GetString("GetIncentiveState_12");
								if(aditionalState == "Y")
								{
									string openAddBoss = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");
									openAddBoss		   = openAddBoss.Replace("Count_", string.Empty);
									if(openAddBoss == string.Empty)
									{ 
										openAddBoss = "1"; 
									}												
									int addBossCount = int.Parse(openAddBoss);
									
									// 디폴드 확장권
									int value = int.Parse(csGameInfoController.GetInstance().GetItemCount("AddBox"));			
									if(addBossCount > value)
									{
										needUi = "AddBox";
									}												
								}
								
								// 일반 보물상자
								if(needUi == string.Empty)
								{
									string openBoss = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
									openBoss		= openBoss.Replace("Count_", string.Empty);
									int bossCount = int.Parse(openBoss);
									int used = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
									int remain = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));
						
									if(bossCount > used+remain)
									{
										needUi = "Box";
									}
								}
							
								if(needUi != string.Empty)
								{							
									// 버튼을 만들어라
									CreateBoxButton(resultBoxClass, tempMapNumber, boxName, 0, false);
								}
								else
								{
									CreateBoxButton(resultBoxClass, tempMapNumber, boxName, enemy.transform.position.x);
								}
							}
						}
				}
				// 중보스 클리어
				else if(enemy.mIsMiddleBoss == true)
				{
					// Middle boss: 5 percent on maps 1 to 6 and 0 on maps 7 and 8 before the
					// Item_09 bonus, so on boss floors only the item gives a chance. The roll is
					// an integer from 0 to 99.
					float	persent = Random.Range(0, 100);
					float	defaultPersent = 0f;
								
					if(mMapNumber < 7)
					{
						defaultPersent = 5f;
					}
					else if(mMapNumber == 7 || mMapNumber == 8)
					{
						defaultPersent = 0f;
					}
					defaultPersent += mBoxGetPerAdd;
					
					
					//============================
					// 펫 아이템 사용시 드랍율 추가.
					//============================
					string petOption = csPlayerSecure.GetInstance().GetString("Pet_1_EquipState");
					if(petOption == "Y")
					{
						float	value2 = (defaultPersent*0.2f);
						defaultPersent += value2;						
					}
					//============================
					

					if(persent <= defaultPersent)
					{
						string boxName = string.Empty;
						if(mMapNumber == 1)
						{
							boxName = LO.UILabelString("Text_1_289");
						}
						else if(mMapNumber == 2)
						{
							boxName = LO.UILabelString("Text_1_290");
						}
						else if(mMapNumber == 3)
						{
							boxName = LO.UILabelString("Text_1_291");
						}
						else if(mMapNumber == 4)
						{
							boxName = LO.UILabelString("Text_1_292");
						}
						else if(mMapNumber == 5)
						{
							boxName = LO.UILabelString("Text_1_293");
						}
						else if(mMapNumber == 6)
						{
							boxName = LO.UILabelString("Text_1_294");
						}
						else if(mMapNumber == 7)
						{
							boxName = LO.UILabelString("Text_1_362");
						}
						else if(mMapNumber == 8)
						{
							boxName = LO.UILabelString("Text_1_373");
						}
								
						string getAutoState = csCashItemInfoManager.GetInstance().GetItemCount("GetBoxAutoState");								
						if( getAutoState != "Y" )
						{
							// 상자별 종류 판별
							string resultBoxClass = MiddleBossBoxClass();	

						
							// 데빌 돔
							if(mMapNumber == 7)
							{
								resultBoxClass = "SS";
							}	
							else if(mMapNumber == 8)
							{
								resultBoxClass = "W";
							}
							
							int tempMapNumber = mMapNumber;
							if(resultBoxClass == "J_E" || resultBoxClass == "J_D")
							{
								tempMapNumber = 11;
							}
							
							// 버튼을 만들어라.
							if(resultBoxClass != "NULL")
							{
								// A 'NULL' result from MiddleBossBoxClass means no chest is given.
								CreateBoxButton(resultBoxClass, tempMapNumber, boxName, enemy.transform.position.x);							
							}							
						}
						else
						{
							// 상자별 종류 판별
							string resultBoxClass = MiddleBossBoxClass();	
							// 데빌 돔
							if(mMapNumber == 7)
							{
								resultBoxClass = "SS";
							}
							else if(mMapNumber == 8)
							{
								resultBoxClass = "W";
							}
							
							int tempMapNumber = mMapNumber;
							if(resultBoxClass == "J_E" || resultBoxClass == "J_D")
							{
								tempMapNumber = 11;
							}
							
							// 버튼을 만들어라.
							if(resultBoxClass != "NULL")
							{
								// 확장권
								string needUi = string.Empty;
								string aditionalState = csPlayerSecure.GetInstance().GetString("GetIncentiveState_12");
								if(aditionalState == "Y")
								{
									string openAddBoss = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");
									openAddBoss		   = openAddBoss.Replace("Count_", string.Empty);
									if(openAddBoss == string.Empty)
									{ 
										openAddBoss = "1"; 
									}												
									int addBossCount = int.Parse(openAddBoss);
									
									// 디폴드 확장권
									int value = int.Parse(csGameInfoController.GetInstance().GetItemCount("AddBox"));			
									if(addBossCount > value)
									{
										needUi = "AddBox";
									}												
								}
								
								// 일반 보물상자
								if(needUi == string.Empty)
								{
									string openBoss = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
									openBoss		= openBoss.Replace("Count_", string.Empty);
									int bossCount = int.Parse(openBoss);
									int used = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
									int remain = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));
						
									if(bossCount > used+remain)
									{
										needUi = "Box";
									}
								}
								
								if(needUi != string.Empty)
								{							
									// 버튼을 만들어라
									CreateBoxButton(resultBoxClass, tempMapNumber, boxName, 0, false);
								}
								else
								{
									CreateBoxButton(resultBoxClass, tempMapNumber, boxName, enemy.transform.position.x);
								}
							}					
						}
					}
				}
				

				//==============================
				// 일/주간 퀘스트 확인.
				//==============================
				// 일간
				int quesetCount = csPlayerInfoManager.GetInstance().GetQuestCount();
				// Runs for every kill outside a transition. Only 'Middle' quests whose EnemyKey
				// matches this enemy move, one step per kill, up to the goal. Reaching the goal
				// lights the quest marker.
				for(int i=0 ; i<quesetCount ; i++)
				{
					string questType = csPlayerInfoManager.GetInstance().GetQuestInfo(i, "Type");
					if(questType == "Middle")
					{
						questType = csPlayerInfoManager.GetInstance().GetQuestInfo(i, "Key");
						string tempS = csGameInfoController.GetInstance().GetItemXmlInfo("Quest", questType, "EnemyKey");
						if(enemy.mEnemyKey == tempS)
						{
							 int goalCount = int.Parse(csPlayerInfoManager.GetInstance().GetQuestInfo(i, "Count"));
							int nowCount = int.Parse(csPlayerInfoManager.GetInstance().GetQuestInfo(i, "CurrentCount"));
		
							if(nowCount < goalCount)
							{
								nowCount ++;
								csPlayerInfoManager.GetInstance().SetQuestInfo(i, "CurrentCount", nowCount.ToString());
								
								if(nowCount >= goalCount)
								{
									// 뉴표시
									if(mMainController.mPopupController != null)
									{
										if(mMainController.mPopupController.mQuestNewObj != null)
										{
											mMainController.mPopupController.mQuestNewObj.SetActive(true);
										}
									}
								}
							}
						}
					}
				}
			}

			// 보스가 아니다
			if(mBossStage == false && enemy.mIsBoss == false && enemy.mIsMiddleBoss == false)
			{
				// 몬스터 수 증가.
				mEnemyDieCount++;

				//==============================
				// 일/주간 퀘스트 확인.
				//==============================
				// 일간
				int quesetCount = csPlayerInfoManager.GetInstance().GetQuestCount();
				// Ordinary kills outside a boss phase count toward the bar and toward 'Monster'
				// quests, even during a stage change.
				for(int i=0 ; i<quesetCount ; i++)
				{
					string questType = csPlayerInfoManager.GetInstance().GetQuestInfo(i, "Type");
					if(questType == "Monster")
					{
						questType = csPlayerInfoManager.GetInstance().GetQuestInfo(i, "Key");
						string tempS = csGameInfoController.GetInstance().GetItemXmlInfo("Quest", questType, "EnemyKey");
						if(enemy.mEnemyKey == tempS)
						{
							 int goalCount = int.Parse(csPlayerInfoManager.GetInstance().GetQuestInfo(i, "Count"));
							int nowCount = int.Parse(csPlayerInfoManager.GetInstance().GetQuestInfo(i, "CurrentCount"));
		
							if(nowCount < goalCount)
							{
								nowCount ++;
								csPlayerInfoManager.GetInstance().SetQuestInfo(i, "CurrentCount", nowCount.ToString());
								
								if(nowCount >= goalCount)
								{
									// 뉴표시
									if(mMainController.mPopupController != null)
									{
										if(mMainController.mPopupController.mQuestNewObj != null)
										{
											mMainController.mPopupController.mQuestNewObj.SetActive(true);
										}
									}
								}
							}
						}
					}
				}
			}
			
			// 보스 처리
			mBossProgressbar.value = (float)mEnemyDieCount / (float)mEnemyDieMaxCount;		
			
			// A full bar starts the warning and boss sequence. For example, 14 of 14 kills on map
			// 2 stage 1 gives 1.0. ButtonActionBossCreate then sets mBossStage, so later kills
			// stop counting.
			if(mBossProgressbar.value >= 1f)
			{
				ButtonActionBossCreate();
			}	
			// The enemy is removed after the progress check. Outside wave mode, the spawn chain
			// restarts if it had stopped at the cap.
			mEnemyContainer.Remove(_object);
			
			// 성 모드가 아니다
			if(mIsWaveStage == false)
			{
				if(IsInvoking("CreateEnemySetting") == false)
				{
					Invoke("CreateEnemySetting", mEnemyCreateTime);		
				}
			}
		}
	}
	
	//==================================
	// 이벤트 관련.
	//==================================	
	// 발렌타인 데이 이벤트
	private void ValentineEvent(string _count)
	{
		// The coroutine runs in the background, and its reply text is not used.
		StartCoroutine(ValentineServer(_count));
	}
	
	public IEnumerator ValentineServer(string _count)
  {	
		// Posts the user key, the new Valentine count and the event key to the event endpoint.
		WWWForm  	form 				= new WWWForm();
		form.AddField("userId", csStringUtill.GetUniqueKeyCloud());
		form.AddField("eventData", _count);
		form.AddField("eventKey", "EVENT_VALENTINE");
		WWW www = new WWW("http://api.game.example:8888/event/target", form);
		yield return www;
		if(www.text != string.Empty)
		{
		}
	}
	
	// 퍼즈톨 이벤트
	private void QuartzEvent()
	{
		StartCoroutine(QuartzServer());
	}
	
	public IEnumerator QuartzServer()
  {	
  	// No request is sent when there is no user key.
  	string Uid = csStringUtill.GetUniqueKeyCloud();
  	
  	if(Uid != string.Empty)
  	{
  		WWW www = new WWW("http://api.game.example:8888/event/gemCrystalGet?userId=" + Uid + "&type=get");
			yield return www;
			if(www.text != string.Empty)
			{
			}
  	}
		
	}
	
	//=============================
	// 히어로가 사망했다
	//=============================
	public void HeroDie(GameObject _obj)
	{
		// Removes the hero so the heal, reset and silence loops no longer see it.
		mHeroObj.Remove(_obj);
	}

	//=============================
	// 중보스 클리어 상자 종류 구하기
	//=============================
	private string MiddleBossBoxClass()
	{
		// With the riddle-box event on, rolls 80 to 89 return J_E and rolls 90 to 99 return J_D,
		// skipping the map weights. The other 80 percent fall through.
		string eventBox = string.Empty;
		string eventBoxValue = csPlayerSecure.GetInstance().GetString("EVENT_RIDDLEBOX");
		if(eventBoxValue == "Y")
		{
			int rand = Random.Range(0, 100);
			if(rand < 80)
			{
				eventBox = string.Empty;
			}
			else if(rand >= 80 && rand < 90)
			{
				eventBox = "Event";
			}
			else if(rand >= 90)
			{
				eventBox = "Dragon";
			}
		}
		if(eventBox.Equals("Event")) return "J_E";
		if(eventBox.Equals("Dragon")) return "J_D";
		
		// Box1 to Box4 are added into cumulative bounds. With weights 30, 40, 20 and 8, a roll
		// under 30 gives C, under 70 B, under 90 A, and under 98 S (NULL on maps 7 and 8). The
		// rest gives S, SS on map 7 or W on map 8.
		float	rand2 = Random.Range(0f, 100f);
		
		// 보물상자 종류 판별.
		float	value1 = float.Parse(mCurrentMapInfo["Box1"]);
		float	value2 = value1 + float.Parse(mCurrentMapInfo["Box2"]);
		float	value3 = value2 + float.Parse(mCurrentMapInfo["Box3"]);
		float	value4 = value3 + float.Parse(mCurrentMapInfo["Box4"]);
		
		if(rand2 < value1)
		{
			return "C";
		}
		else if(rand2 >= value1 && rand2 < value2)	
		{
			return "B";
		}
		else if(rand2 >= value2 && rand2 < value3)	
		{
			return "A";
		}
		else if(rand2 >= value3 && rand2 < value4)	
		{
			if(mMapNumber == 7 || mMapNumber == 8)
			{
				return "NULL";
			}
			else
			{
				return "S";
			}
		}
		else if(rand2 >= value4)	
		{
			if(mMapNumber == 7)
			{
				return "SS";
			}
			else if(mMapNumber == 8)
			{
				return "W";
			}
			else
			{
				return "S";
			}
		}
		return "NULL";
	}
		
	//=============================
	// 보물 광석 생성
	//=============================	
	public void CreateOreSetting()
	{
		// Schedules one ore only on normal maps with no ore present. The delay is 6 - (stage - 1)
		// * 0.2 seconds, so stage 11 waits 4 s and stage 25 waits 1.2 s.
		if(mOreObj == null && mIsWaveStage == false 
			&& mMapNumber != 11 && mIsDavilStage == false
			&& mMapNumber != 30)
		{
			float time = 6f;
			time -= (mStageNumber - 1) * 0.2f;
			if(IsInvoking("CreateOre") == false)
			{
				Invoke("CreateOre", time);						
			}
		}
	}
	public void CreateOre()
	{
		// 오브젝트 생성
		if(mOreObj == null)
		{
			// Ore stats come from the 'Storn_' row for the map number. The ore is placed at a
			// random x within 1.4 of the centre.
			Dictionary<string, string> oreInfo = csPlayerInfoManager.GetInstance().GetXmlData("Enemy",  "Storn_" + mMapNumber.ToString());
			mOreObj =  csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/EnemyOre_Base", string.Empty);
			
			float x = Random.Range(-1.4f, 1.4f);
			mOreObj.transform.position = new Vector3(x, 0f, 0f);
			
			int att = int.Parse(oreInfo["Att"]);		
			int maxHp = int.Parse(oreInfo["MaxHp"]);	
			string type = oreInfo["Type"];	
			mOreObj.transform.localScale = new Vector3(0.3f, 0.3f, 1f);
			csEnemyBase enemy = mOreObj.GetComponent<csEnemyBase>();
			enemy.mRange			= float.Parse(oreInfo["Range"]);
			enemy.mMainController 	= mMainController;
			enemy.mAttack			= att;
			enemy.mMaxHp			= maxHp;
			enemy.mCurrHp			= maxHp;
			enemy.mMoney			= int.Parse(oreInfo["Money"]);
			enemy.mMoveSpeed		= float.Parse(oreInfo["MoveSpeed"]);
			enemy.mUiCam 			= mUiCam;		
			enemy.mMainCam 			= mMainCam;		
			enemy.mAttackCount 		= oreInfo["AttackCount"];	
			enemy.mAttackType 		= oreInfo["AttType"];
			enemy.mEnemyType 		= type;
			enemy.mIsOre			= true;											
			// Ore gets the same damage-down fractions as the map's enemies.
			enemy.mDamageDown		= mDamageDownValue;
			enemy.mMagicDamageDown	= mMagicDamageDownValue;

			// HP바 오브젝트
			GameObject hpbar = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/EnemyHpBar", string.Empty);
			hpbar.transform.parent = mHeroHpbarPanel;
			hpbar.transform.localScale = new Vector3(1f,1f,1f);

			hpbar.GetComponent<csHeroProgressBarController>().target = enemy.mHpBarPos.transform;
			hpbar.GetComponent<csHeroProgressBarController>().gameCamera = mMainCam;
			hpbar.GetComponent<csHeroProgressBarController>().uiCamera = mUiCam;
			
			enemy.mHpBar = hpbar.GetComponent<csHeroProgressBarController>();

		}
	}
	
		
	//=============================
	// 몬스터 생성 셋팅
	//=============================
	public void CreateEnemySetting()
	{
		// 생성할 몬스터가 0보다 작을때만 진행.
		if(mEnemyContainer.Count < mMaxCount)
		{
			// Self-rescheduling spawn loop: spawn one enemy, then schedule the next after
			// mEnemyCreateTime. At the cap the chain stops, and EnemyDie restarts it after a kill.
			CreateEnemy();
			
			if(IsInvoking("CreateEnemySetting") == false)
			{
				Invoke("CreateEnemySetting", mEnemyCreateTime);		
			}
		}
	}
	
	//=============================
	// 몬스터 생성
	//=============================
	void CreateEnemy()
	{
		// mEnemyCount counts spawns, and the eighth call resets it and spawns the middle boss.
		// Otherwise normal maps spawn ordinary enemies, and maps 7 and 8 spawn one of the first
		// two keys as a middle-type enemy with the middle-boss flag and knockback state off.
		if(TestBool == false)
		{
			if(mBossStage == false)
			{
				mEnemyCount++;

				// 일반 맵일 경우
				if(mMapNumber != 11 && mMapNumber != 30)
				{					
					int maxCount = 8;

					// 다음 스테이지 이동
					if(mEnemyCount >= maxCount)
					{	
						mEnemyCount = 0;
						MiddleEnemyCreate(mMBossKey, true);
					}
					else if(mMapNumber != 7 && mMapNumber != 8)
					{	
						NormalEnemyCreate();
					}
					else if(mMapNumber == 7 || mMapNumber == 8)
					{
						int rand = Random.Range(0, 2);
						MiddleEnemyCreate(mEnemyKey[rand], false);
					}
				}
				// 골드 광산일 경우
				else if(mMapNumber == 11 )
				{
					// Gold mine: a single target built from the 'Gold_' row for the saved level.
					// It has mIsPlay off, ignores damage-down and sits at the centre.
					mMapChange = false;
					mStageChange = false;
					string goldLevel = csPlayerSecure.GetInstance().GetString("GoldMineLevel");
					goldLevel  = goldLevel.Replace("Level_", string.Empty);
					
					Dictionary<string, string> resultInfo = csPlayerInfoManager.GetInstance().GetXmlData("Enemy",  "Gold_" + goldLevel);
					GameObject obj =  csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/GoldBase_" + goldLevel, string.Empty);					
				
					// 오브젝트 셋팅
					csEnemyBase enemy = obj.GetComponent<csEnemyBase>();
					enemy.mRange			= float.Parse(resultInfo["Range"]);
					enemy.mMainController 	= mMainController;
					enemy.mAttack			= int.Parse(resultInfo["Att"]);
					enemy.mMaxHp			= int.Parse(resultInfo["MaxHp"]);
					enemy.mCurrHp			= int.Parse(resultInfo["MaxHp"]);
					enemy.mMoney			= int.Parse(resultInfo["Money"]);
					enemy.mMoveSpeed		= float.Parse(resultInfo["MoveSpeed"]);
					enemy.mUiCam 			= mUiCam;		
					enemy.mMainCam 			= mMainCam;		
					enemy.mAttackCount 		= resultInfo["AttackCount"];	
					enemy.mIsGold			= true;	
					enemy.mIsPlay			= false;	
					enemy.mDamageDown		= 0f;
					enemy.mMagicDamageDown	= 0f;
					int rand = Random.Range(0, 2);

					obj.transform.position = new Vector3(0f, 0.02f, 0f);
					
					enemy.mDirection = false;
					
					// 체력바 처리.
					enemy.mHpBarPos.transform.position = enemy.mHpBarPos.transform.position;
					// HP바 오브젝트
					GameObject hpbar = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GoldMineHpBar", string.Empty);
					hpbar.transform.parent = mHeroHpbarPanel;
					hpbar.transform.localScale = new Vector3(1f,1f,1f);
		
					hpbar.GetComponent<csHeroProgressBarController>().target = enemy.mHpBarPos.transform;
					hpbar.GetComponent<csHeroProgressBarController>().gameCamera = mMainCam;
					hpbar.GetComponent<csHeroProgressBarController>().uiCamera = mUiCam;
				
					enemy.mHpBar = hpbar.GetComponent<csHeroProgressBarController>();					
					
					hpbar.GetComponent<csHeroProgressBarController>().mMaxHpLabl.text = "/ " + resultInfo["MaxHp"];
					hpbar.GetComponent<csHeroProgressBarController>().mHpLabel.text = resultInfo["MaxHp"];
					
					// Enemies created while the attack-speed step is on get it here, matching what
					// EnemyAttSpdDonwSetting applied to existing ones.
					if(mSkill81AttSpdDown) enemy.mAttackSpeed ++;
					mEnemyContainer.Add(obj);
				}
			}
		}
	}
	
	//==============================
	// 일반 몬스터 처리 노말
	//==============================
	void NormalEnemyCreate()
	{
		// Picks key 0 or 1 from the stage list. Type 'NULL' uses the melee prefab, and any other
		// type uses the arrow prefab.
		int rand = Random.Range(0, 2);
				
		Dictionary<string, string> resultInfo = csPlayerInfoManager.GetInstance().GetXmlData("Enemy",  mEnemyKey[rand]);
		string type = resultInfo["Type"];
		
		string kind = string.Empty;
		
		if(type == "NULL")
		{
			kind = "char/Enemy_Base";
		}
		else
		{
			kind = "char/EnemyArrow_Base";
		}
		
		// Level scaling adds (level - 1) * 0.1 through MultiplicationInfo. Level 3 with 50 attack
		// gives 0.2 * 50 = 10, so attack becomes 60. Level 1 keeps the data values.
		float	enemyLv = (float) mEnemyLevel;
		enemyLv --;
		
		int att = int.Parse(resultInfo["Att"]);
		int maxHp = int.Parse(resultInfo["MaxHp"]);
		
		if(enemyLv > 0)
		{		
			enemyLv *= 0.1f;
			att = MultiplicationInfo(att, enemyLv);
			maxHp = MultiplicationInfo(maxHp, enemyLv);
		}
		
		GameObject obj =  csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(kind, string.Empty);
		obj.transform.localScale = new Vector3(0.28f, 0.28f, 1f);
		csEnemyBase enemy = obj.GetComponent<csEnemyBase>();
		enemy.mEnemyKey			= mEnemyKey[rand];
		enemy.mRange			= float.Parse(resultInfo["Range"]);
		enemy.mMainController 	= mMainController;
		enemy.mAttack			= att;
		enemy.mMaxHp			= maxHp;
		enemy.mCurrHp			= maxHp;
		enemy.mMoney			= int.Parse(resultInfo["Money"]);
		enemy.mMoveSpeed		= float.Parse(resultInfo["MoveSpeed"]);
		enemy.mUiCam 			= mUiCam;		
		enemy.mMainCam 			= mMainCam;		
		enemy.mAttackCount 		= resultInfo["AttackCount"];	
		
		// Removing 'Monster' from the key gives the id used in sprite names, so 'Monster12' gives
		// 'monster_move_12_'. 'Packer' names the sprite pack.
		string packerString 	= mEnemyKey[rand].Replace("Monster", string.Empty);
		enemy.mAnimation.mPackerString = resultInfo["Packer"];
		enemy.mAnimation.mMoveString = "monster_move_" + packerString + "_";
		enemy.mAnimation.mAttackString = "monster_attack_" + packerString + "_";
		enemy.mAnimation.SpriteSetting();
		
		
		
		enemy.mAttackType 		= resultInfo["AttType"];
		enemy.mEnemyType 		= type;
		enemy.mDamageDown		= mDamageDownValue;
		enemy.mMagicDamageDown	= mMagicDamageDownValue;
		
		enemy.mIsDevilStage		= mIsDavilStage;
		enemy.mIsHeaven			= mIsHeaven;
				
		if(type == "Arrow")
		{
			enemy.mIsArrow = true;
		}
		
				
		// 생성된 위치
		int randomRef = Random.Range(0, 2);
		// Melee ('NULL') enemies start at x 1.9 with direction false, or at x -1.9 with direction
		// true. Arrow, Ent and Long start at a random x in [-1, 1], with direction true for x of 0
		// or more. Ent and Long do not move, and Ent also sets mIsEntAttack.
		if(type == "NULL") 
		{		
			if(randomRef == 0)
			{
				obj.transform.position = new Vector3(1.9f, 0.02f, 0f);
				enemy.mDirection = false;
			}
			else if(randomRef == 1)
			{
				obj.transform.position = new Vector3(-1.9f, 0.02f, 0f);
				enemy.mDirection = true;
			}
		}
		else if(type == "Arrow")
		{
			float randomValue = Random.Range(-1f, 1f);
			obj.transform.position = new Vector3(randomValue, 0.02f, 0f);
			
			if(randomValue >= 0)
			{
				enemy.mDirection = true;
			}
			else if(randomValue < 0)
			{
				enemy.mDirection = false;
			}
		}
		else if(type == "Ent")
		{
			enemy.mIsNotMove = true;
			
			float randomValue = Random.Range(-1f, 1f);
			obj.transform.position = new Vector3(randomValue, 0.02f, 0f);
			
			if(randomValue >= 0)
			{
				enemy.mDirection = true;
			}
			else if(randomValue < 0)
			{
				enemy.mDirection = false;
			}
			enemy.mIsEntAttack = true;
		}
		else if(type == "Long")
		{
			enemy.mIsNotMove = true;
			
			float randomValue = Random.Range(-1f, 1f);
			obj.transform.position = new Vector3(randomValue, 0.02f, 0f);
			
			if(randomValue >= 0)
			{
				enemy.mDirection = true;
			}
			else if(randomValue < 0)
			{
				enemy.mDirection = false;
			}
		}
		
		// The HP bar anchor sits at the first move frame's pixel height / 100 / 3, so a 150-pixel
		// frame puts it at 0.5.
		Sprite sprite = enemy.mAnimation.mMoveSprite[0];
		float spriteHeight = sprite.rect.height;
		spriteHeight *= 0.01f;
		spriteHeight /= 3;
		
		enemy.mSprite.sprite = sprite;
		enemy.mHpBarPos.transform.position = new Vector3(obj.transform.position.x, spriteHeight, 0f);
		
		// HP바 오브젝트
		GameObject hpbar = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/EnemyHpBar", string.Empty);
		hpbar.transform.parent = mHeroHpbarPanel;
		hpbar.transform.localScale = new Vector3(1f,1f,1f);

		hpbar.GetComponent<csHeroProgressBarController>().target = enemy.mHpBarPos.transform;
		hpbar.GetComponent<csHeroProgressBarController>().gameCamera = mMainCam;
		hpbar.GetComponent<csHeroProgressBarController>().uiCamera = mUiCam;
		
		enemy.mHpBar = hpbar.GetComponent<csHeroProgressBarController>();
		
		if(mSkill81AttSpdDown) enemy.mAttackSpeed ++;
		mEnemyContainer.Add(obj);
				
		// Start is called directly once every field above is set.
		enemy.Start();
	}
	
	//==============================
	// 일반 몬스터 처리 미들 보스
	//==============================	
	void MiddleEnemyCreate(string _middle, bool _middleState = true)
	{
		// Builds a middle-type enemy from the given key. With _middleState false it is an ordinary
		// boss-floor spawn: the middle-boss flag and knockback state are off.
		Dictionary<string, string> resultInfo = csPlayerInfoManager.GetInstance().GetXmlData("Enemy",  _middle);
		GameObject obj =  csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/Enemy_Base", string.Empty);
		
		float	enemyLv = (float) mEnemyLevel;
		enemyLv --;
				
		int		att		= int.Parse(resultInfo["Att"]);
		int		maxHp	= int.Parse(resultInfo["MaxHp"]);
		
		if(enemyLv > 0)
		{		
			enemyLv *= 0.1f;
			att = MultiplicationInfo(att, enemyLv);
			maxHp = MultiplicationInfo(maxHp, enemyLv);
		}
	
		string type = resultInfo["Type"];
		obj.transform.localScale = new Vector3(0.28f, 0.28f, 1f);
		csEnemyBase enemy = obj.GetComponent<csEnemyBase>();
		enemy.mEnemyKey			= _middle;
		enemy.mRange			= float.Parse(resultInfo["Range"]);
		enemy.mMainController 	= mMainController;
		enemy.mAttack			= att;
		enemy.mMaxHp			= maxHp;
		enemy.mCurrHp			= maxHp;
		enemy.mMoney			= int.Parse(resultInfo["Money"]);
		enemy.mMoveSpeed		= float.Parse(resultInfo["MoveSpeed"]);
		enemy.mIsMiddleBoss		= _middleState;
		if(_middleState == false)
		{
			enemy.mIsKnockBackState = false;
		}
		enemy.mUiCam 			= mUiCam;		
		enemy.mMainCam 			= mMainCam;		
		enemy.mAttackCount 		= resultInfo["AttackCount"];	
		enemy.mAttackType 		= resultInfo["AttType"];
		enemy.mEnemyType 		= type;
		enemy.mDamageDown		= mDamageDownValue;
		enemy.mMagicDamageDown	= mMagicDamageDownValue;		
		enemy.mIsDevilStage		= mIsDavilStage;
		enemy.mIsHeaven			= mIsHeaven;
		
		string packerString 	= _middle.Replace("Middle", string.Empty);		
		enemy.mAnimation.mPackerString = resultInfo["Packer"];
		enemy.mAnimation.mMoveString = "medium_monster_move_" + packerString + "_";
		enemy.mAnimation.mAttackString = "medium_monster_attack_" + packerString + "_";
		enemy.mAnimation.SpriteSetting();
		
	
		// A range of 0.9 or more places the enemy at a random x in [-1, 1]. A shorter range makes
		// it enter from an edge, like melee enemies.
		float range = float.Parse(resultInfo["Range"]);
		if(range >= 0.9f)
		{
			float randomValue = Random.Range(-1f, 1f);
			obj.transform.position = new Vector3(randomValue, 0.02f, 0f);
			
			if(randomValue >= 0)
			{
				enemy.mDirection = true;
			}
			else if(randomValue < 0)
			{
				enemy.mDirection = false;
			}
		}
		else
		{
			// 생성된 위치
			int randomRef = Random.Range(0, 2);			
			if(randomRef == 0)
			{
				obj.transform.position = new Vector3(1.9f, 0.02f, 0f);
				enemy.mDirection = false;
			}
			else if(randomRef == 1)
			{
				obj.transform.position = new Vector3(-1.9f, 0.02f, 0f);
				enemy.mDirection = true;
			}
		}
		
		Sprite sprite = enemy.mAnimation.mMoveSprite[0];
		float spriteHeight = sprite.rect.height;
		spriteHeight *= 0.01f;
		spriteHeight /= 3;
		
		enemy.mSprite.sprite = sprite;
		enemy.mHpBarPos.transform.position = new Vector3(obj.transform.position.x, spriteHeight, 0f);
		
		// HP바 오브젝트
		GameObject hpbar = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/EnemyHpBar", string.Empty);
		hpbar.transform.parent = mHeroHpbarPanel;
		hpbar.transform.localScale = new Vector3(1f,1f,1f);

		hpbar.GetComponent<csHeroProgressBarController>().target = enemy.mHpBarPos.transform;
		hpbar.GetComponent<csHeroProgressBarController>().gameCamera = mMainCam;
		hpbar.GetComponent<csHeroProgressBarController>().uiCamera = mUiCam;
		
		enemy.mHpBar = hpbar.GetComponent<csHeroProgressBarController>();

		if(mSkill81AttSpdDown) enemy.mAttackSpeed ++;
		mEnemyContainer.Add(obj);
				
		enemy.Start();
	}
	
	
	//==============================
	// ButtonAction
	//==============================
	
	//==============================
	// 마을 다음 스테이지
	// ButtonActionNextStage
	//==============================
	public void ButtonActionNextStage()
	{
		// 보스 생성 중이 아니면 다음 스테이지
		if(mBossCreating == false && mIsDavilStage == false)
		{
			// The next arrow works only when this stage's save flag is 'Y'. The raw damage-down
			// rises by the map's per-stage step, such as +2 magic on map 3, and StageSetting then
			// applies it.
			if(mStageNumber < 25)
			{
				string mapState		= csPlayerSecure.GetInstance().GetString("Map_" + mMapNumber.ToString() + "_" + mStageNumber.ToString() + "_State");
				if(mapState == "Y")
				{
					// 몬스터 강화
					if(mMapNumber == 1)
					{
						mTempDamage ++;
					}
					else if(mMapNumber == 2)
					{
						mTempDamage ++;
						mTempMagic ++;			
					}
					else if(mMapNumber == 3)
					{
						mTempMagic += 2;
					}
					else if(mMapNumber == 4)
					{
						mTempDamage += 2;					
					}
					else if(mMapNumber == 5)
					{
						mTempDamage += 3;
					}
					else if(mMapNumber == 6)
					{
						mTempDamage += 3;
						mTempMagic += 3;			
					}
					mStageNumber ++;
					StageSetting();
					mMapPrevButtonObj.spriteName				= "Ui_MapButton(1)";
					mMapPrevButtonObj.color						= new Color(1f, 1f, 1f, 1f);		
				}
				else
				{
					mMainController.ShowSysMessage(LO.UILabelString("Text_1_220"), 3.0f);
				}
			}
			// 스테이지가 24보다 크다 그럼 다시 1
			else if(mStageNumber == 25 )
			{
				// From stage 25 the arrow wraps to 1 and recomputes the raw and shown values from
				// scratch, using the same rules as CreateMap.
				mStageNumber = 1;

				// 몬스터 다운 계산.
				if(mMapNumber == 1)
				{
					mTempDamage 		= mStageNumber-1;
					mTempMagic 			= 0;		
					mDamageDown 		= mStageNumber-1;
					mMagicDamageDown 	= 0;
				}
				else if(mMapNumber == 2)
				{
					mTempDamage 		= mStageNumber-1;
					mTempMagic 			= mStageNumber-1;		
					mDamageDown 		= mStageNumber-1;
					mMagicDamageDown 	= mStageNumber-1;
				}
				else if(mMapNumber == 3)
				{
					mTempDamage 		= 0;
					mTempMagic 			= (mStageNumber-1) * 2;		
					mDamageDown 		= 0;
					mMagicDamageDown 	= (mStageNumber-1) * 2;
				}
				else if(mMapNumber == 4)
				{
					mTempDamage 		= (mStageNumber-1) * 2;
					mTempMagic 			= 0;		
					mDamageDown 		= (mStageNumber-1) * 2;
					mMagicDamageDown 	= 0;
				}
				else if(mMapNumber == 5)
				{
					mTempDamage 		= (mStageNumber-1) * 3;
					mTempMagic 			= 0;		
					mDamageDown 		= (mStageNumber-1) * 3;
					mMagicDamageDown 	= 0;
				}
				else if(mMapNumber == 6)
				{
					mTempDamage 		= (mStageNumber-1) * 3;
					mTempMagic 			= (mStageNumber-1) * 3;		
					mDamageDown 		= (mStageNumber-1) * 3;
					mMagicDamageDown 	= (mStageNumber-1) * 3;
				}
				StageSetting();
				
				mMapPrevButtonObj.spriteName				= "Ui_MapButton(1)";
				mMapPrevButtonObj.color						= new Color(1f, 1f, 1f, 1f);				
				
			}
		}
	}

	//==============================
	// 마을 이전 스테이지
	//==============================
	public void ButtonActionPrevStage() 
	{
		// The previous arrow steps down and subtracts the map's step. From stage 1 it wraps to 25
		// only when stage 24 is cleared.
		if(mBossCreating == false  && mIsDavilStage == false)
		{
			// 스테이지가 1보다 크면 하나씩
			if(mStageNumber > 1)
			{
				if(mMapNumber == 1)
				{
					mTempDamage --;
				}
				else if(mMapNumber == 2)
				{
					mTempDamage --;
					mTempMagic --;			
				}
				else if(mMapNumber == 3)
				{
					mTempMagic -= 2;
				}
				else if(mMapNumber == 4)
				{
					mTempDamage -= 2;					
				}
				else if(mMapNumber == 5)
				{
					mTempDamage -= 3;
				}
				else if(mMapNumber == 6)
				{
					mTempDamage -= 3;
					mTempMagic -= 3;
				}
				mStageNumber--;
				StageSetting();
			}
			// 스테이지가 1임 그럼 25로.
			else if(mStageNumber == 1)
			{
				string mapState		= csPlayerSecure.GetInstance().GetString("Map_" + mMapNumber.ToString() + "_24_State");
				if(mapState == "Y")
				{
					mStageNumber = 25;					
					
					// 몬스터 다운 계산.
					if(mMapNumber == 1)
					{
						mTempDamage 		= mStageNumber-1;
						mTempMagic 			= 0;		
						mDamageDown 		= mStageNumber-1;
						mMagicDamageDown 	= 0;
					}
					else if(mMapNumber == 2)
					{
						mTempDamage 		= mStageNumber-1;
						mTempMagic 			= mStageNumber-1;		
						mDamageDown 		= mStageNumber-1;
						mMagicDamageDown 	= mStageNumber-1;
					}
					else if(mMapNumber == 3)
					{
						mTempDamage 		= 0;
						mTempMagic 			= (mStageNumber-1) * 2;		
						mDamageDown 		= 0;
						mMagicDamageDown 	= (mStageNumber-1) * 2;
					}
					else if(mMapNumber == 4)
					{
						mTempDamage 		= (mStageNumber-1) * 2;
						mTempMagic 			= 0;		
						mDamageDown 		= (mStageNumber-1) * 2;
						mMagicDamageDown 	= 0;
					}
					else if(mMapNumber == 5)
					{
						mTempDamage 		= (mStageNumber-1) * 3;
						mTempMagic 			= 0;		
						mDamageDown 		= (mStageNumber-1) * 3;
						mMagicDamageDown 	= 0;
					}
					else if(mMapNumber == 6)
					{
						mTempDamage 		= (mStageNumber-1) * 3;
						mTempMagic 			= (mStageNumber-1) * 3;		
						mDamageDown 		= (mStageNumber-1) * 3;
						mMagicDamageDown 	= (mStageNumber-1) * 3;
					}
					StageSetting();
				}
				else
				{
					// The message puts '24 Stage ' in front of the localized text.
					string temp = LO.UILabelString("Text_1_262");
					temp = "24 Stage " + temp;
					mMainController.ShowSysMessage(temp, 3.0f);
				}
			}
		}
	}
	
	private void StageSetting()
	{
		// 다운 계산값 계산
		DamageDownItemSetting();
		// Shared stage-switch routine for the arrows. It recomputes the shown damage-down, resets
		// the counters and bar, and sets mStageChange. It then recomputes the kill target and
		// spawn interval, reloads the stage data, clears the field and restarts spawning.
		mDamageDownLabel.text	= mDamageDown.ToString() + "%";
		mMagicDownLabel.text	=  mMagicDamageDown.ToString() + "%";
		
		if(mDamageDown != 0)
		{
			mDamageDownValue = ( float )mDamageDown;
			mDamageDownValue = mDamageDownValue*0.01f;
			mDamageDownValue  =  (float)Mathf.Ceil(mDamageDownValue/0.01f) * 0.01f;
		}
		else
		{
			mDamageDownValue = 0f;
		}
		if(mMagicDamageDown != 0)
		{
			mMagicDamageDownValue = (float)mMagicDamageDown;
			mMagicDamageDownValue = mMagicDamageDownValue*0.01f;
			mMagicDamageDownValue  =  (float)Mathf.Ceil(mMagicDamageDownValue/0.01f) * 0.01f;
		}
		else
		{
			mMagicDamageDownValue = 0f;
		}
		
		
		csBGMManager.PlayEffect("Sound_0_01_button1");
		mEnemyCount 				= 0;
		mEnemyDieCount 				= 0;
		mBossProgressbar.value 		= 0.0f;
		mStageChange				= true;
		mBossStage					= false;
		mBossProgressbar.gameObject.SetActive(true);
		
		// 스테이지 몬스터 처치 수
		if(mMapNumber == 1)
		{
			mEnemyDieMaxCount	= 10;
		}
		else if(mMapNumber == 2)
		{
			mEnemyDieMaxCount	= 14;
		}
		else if(mMapNumber == 3)
		{
			mEnemyDieMaxCount	= 18;
		}
		else if(mMapNumber == 4)
		{
			mEnemyDieMaxCount	= 22;
		}
		else if(mMapNumber == 5)
		{
			mEnemyDieMaxCount	= 26;
		}
		else if(mMapNumber == 6)
		{
			mEnemyDieMaxCount	= 30;
		}
		else if(mMapNumber == 7 || mMapNumber == 8)
		{
			mEnemyDieMaxCount	= 10;
		}
		
		// Same kill-target rule as CreateMap: base per map plus 5 for every full 5 stages.
		int		dieCount = mStageNumber;
		dieCount /= 5;	
		mEnemyDieMaxCount += dieCount*5;

		
		if(mStageNumber == 1)
		{
			mMapPrevButtonObj.color						= new Color(1f, 1f, 1f, 1f);				
		}
		else if(mStageNumber < 25)
		{	
			mMapPrevButtonObj.spriteName		= "Ui_MapButton(1)";
			mMapPrevButtonObj.color				= new Color(1f, 1f, 1f, 1f);
			
			mMapNextButtonObj.spriteName		= "Ui_MapButton(1)";
			mMapNextButtonObj.color				= new Color(1f, 1f, 1f, 1f);
			
		}

		// The title reads the list at the map number minus 1.
		mStageLabel.text = mMapName[mMapNumber-1] + " " + mMapNumber.ToString() + " - " + mStageNumber.ToString();
					
		
		csPlayerSecure.GetInstance().SetString("StageNumber", "Number_" + mStageNumber.ToString());
		
		
		// 몬스터 출력 정보		
		string tempMapNumStr 	= mMapNumber.ToString();
		string tempStageNumStr 	= mStageNumber.ToString();

		if(tempMapNumStr.Length == 1)
		{
			tempMapNumStr = "0" + tempMapNumStr;
		}

		if(tempStageNumStr.Length == 1)
		{
			tempStageNumStr = "0" + tempStageNumStr;
		}
		
		mCurrentMapInfo = csPlayerInfoManager.GetInstance().GetXmlData("Map",  "Map_" + tempMapNumStr + "_" + tempStageNumStr);		
		mEnemyKey = mCurrentMapInfo["MonsterComing"].Split(new char[] {'_'});
		mMBossKey = mCurrentMapInfo["BossComing"];
		mBossKey = mCurrentMapInfo["ActBoss"];
		mEnemyLevel = int.Parse(mCurrentMapInfo["MonsterLevel"]);
		mBossLevel = int.Parse(mCurrentMapInfo["BossLevel"]);
		mMaxCount =  int.Parse(mCurrentMapInfo["MaxCount"]);
		
		// 모든 적 파괴처리
		EnemyAllDelete(false, true);
									
		// 생성할 몹 시간처리
		float tempTime = 3f;
		if(mStageNumber-1 > 0)
		{
			tempTime = 3-((mStageNumber-1) * 0.11f);
		}																		
		mEnemyCreateTime = tempTime;


		
		// 몬스터 출력
		if(IsInvoking("CreateEnemySetting") == false)
		{
			Invoke("CreateEnemySetting", mEnemyCreateTime);		
		}
	}

	//==============================
	// 보스 생성 버튼 누르기
	//==============================
	public void ButtonActionBossCreate()
	{
		// Starts the boss phase. Kill counting stops, and the warning panel is shown with this
		// controller as its animation listener. BossCreate runs when 'BossWarningEnd' arrives.
		mBossCreating = true;
		csBGMManager.PlayEffect("Sound_0_13_warning");

		mBossStage			= true;		
		mEnemyDieCount 		= 0;
		
		
		GameObject warning = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/BossPanel", string.Empty);
		warning.transform.parent = mMainController.mAnchor_Center;
		warning.transform.localScale = new Vector3(1f,1f,1f);
		
		
		warning.GetComponentInChildren<csAnimationReceiver>().mListener = this;
	}
	//==============================
	// 보스 생성.
	//==============================
	void BossCreate()
	{
		// Hides the bar and plays the background's boss trigger.
		mBossProgressbar.gameObject.SetActive(false);
		
		// 맵 보스 연출
		mMapAnim.SetTrigger("Boss");
		
		GameObject obj =  csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/Boss_Base", string.Empty);
		
		// Stats come from the middle-boss row, so a key 'Boss12' reads row 'Middle12'.
		string bossKey = mBossKey.Replace("Boss", string.Empty);
		bossKey = "Middle" + bossKey;
		Dictionary<string, string> resultInfo = csPlayerInfoManager.GetInstance().GetXmlData("Enemy",  bossKey);
		
		float bossLv = (float) mBossLevel;
		bossLv --;
		
		int att = int.Parse(resultInfo["Att"]);
		int maxHp = int.Parse(resultInfo["MaxHp"]);
		
		if(bossLv > 0)
		{		
			bossLv *= 0.1f;
			att = MultiplicationInfo(att, bossLv);
			maxHp = MultiplicationInfo(maxHp, bossLv);
		}
		
		// 스킬 감소
		string reduceBossHp = csCashItemInfoManager.GetInstance().GetItemCount("Item_13_Level");
		// Item_13 (plus pet Item_2_04) cuts boss HP by a percent, rounded up. Value 10 and
		// Value_Add 2 at level 3 give 14 percent, so 1000 HP loses ceil(140) and becomes 860.
		if(reduceBossHp != "0")
		{
			// 최종 감소
			int addHp			= int.Parse(reduceBossHp);
			int valueA			= int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_13", "Value"));
			int valueB			= int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_13", "Value_Add"));
			valueA += (addHp-1)*valueB;

			int petLv = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_2_04_Level"));
			if(petLv > 0)
			{
				int pet_A			= int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_04", "Value"));
				int pet_B			= int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_04", "Value_Add"));
				if(petLv > 1)
				{
					pet_A += (petLv-1)*pet_B;
				}
				valueA += pet_A;
			}
			
			float calc = (float) valueA*0.01f;
			calc = Mathf.Ceil(calc/0.01f) * 0.01f;
			
			float result = maxHp * calc;
			result = Mathf.Ceil(result);
			maxHp -= (int)result;
		}

		obj.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
		csEnemyBase enemy = obj.GetComponent<csEnemyBase>();
		enemy.mRange			= float.Parse(resultInfo["Range"]);
		enemy.mMainController 	= mMainController;
		enemy.mAttack			= att;
		enemy.mMaxHp			= maxHp;
		enemy.mCurrHp			= maxHp;
		enemy.mMoney			= int.Parse(resultInfo["Money"]);
		enemy.mMoveSpeed		= float.Parse(resultInfo["MoveSpeed"]);
		enemy.mUiCam 			= mUiCam;		
		enemy.mMainCam 			= mMainCam;		

		
		string packerString 	= mBossKey.Replace("Boss", string.Empty);
		enemy.mAnimation.mPackerString = resultInfo["Packer"];
		enemy.mAnimation.mMoveString = "medium_monster_move_" + packerString + "_";
		enemy.mAnimation.mAttackString = "medium_monster_attack_" + packerString + "_";
		enemy.mAnimation.SpriteSetting();
		
		enemy.mIsBoss 			= true;
		enemy.mAttackCount 		= resultInfo["AttackCount"];	
		enemy.mAttackType 		= resultInfo["AttType"];
		enemy.mEnemyType 		= resultInfo["Type"];
		enemy.mDamageDown		= mDamageDownValue;
		enemy.mMagicDamageDown	= mMagicDamageDownValue;
		enemy.mIsDevilStage		= mIsDavilStage;
		enemy.mIsHeaven			= mIsHeaven;
		
		// 스킬 쿨타임 처리
		if(resultInfo["SkillPer"] != "NULL")
		{
			// The skill chance halves for each Hero_76 in battle whose first skill is Skill_63, so
			// two such heroes quarter it.
			enemy.mSkillPer			= int.Parse(resultInfo["SkillPer"]);
			for(int i=0; i<mHeroObj.Count ; ++i)
			{
				if(mHeroObj[i] != null)
				{
					csHeroBase tempHero = mHeroObj[i].GetComponent<csHeroBase>();
					if(tempHero.mHeroKey == "Hero_76")
					{
						if(tempHero.mSkillKey_1 == "Skill_63" || tempHero.mSkillKey_1 == "Skill_63")
						{
							enemy.mSkillPer /= 2;
						}
					}
				}
			}
		}

		obj.transform.position = new Vector3(0f, 0.02f, 0f);
		enemy.mDirection = false;
		
		Sprite sprite = enemy.mAnimation.mMoveSprite[0];
		float spriteHeight = sprite.rect.height;
		spriteHeight *= 0.01f;
		// Bosses divide by 2.5 instead of 3, so their bar sits higher.
		spriteHeight /= 2.5f;
		
		enemy.mSprite.sprite = sprite;
		enemy.mHpBarPos.transform.position = new Vector3(obj.transform.position.x, spriteHeight, 0f);
		
		// HP바 오브젝트
		GameObject hpbar = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/BossHpBar", string.Empty);
		hpbar.transform.parent = mHeroHpbarPanel;
		hpbar.transform.localScale = new Vector3(1f,1f,1f);

		hpbar.GetComponent<csHeroProgressBarController>().target = enemy.mHpBarPos.transform;
		hpbar.GetComponent<csHeroProgressBarController>().gameCamera = mMainCam;
		hpbar.GetComponent<csHeroProgressBarController>().uiCamera = mUiCam;
		
		enemy.mHpBar = hpbar.GetComponent<csHeroProgressBarController>();
		
		hpbar.GetComponent<csHeroProgressBarController>().mMaxHpLabl.text = "/ " + maxHp.ToString();
		hpbar.GetComponent<csHeroProgressBarController>().mHpLabel.text = maxHp.ToString();
		
		if(mSkill81AttSpdDown) enemy.mAttackSpeed ++;
		mEnemyContainer.Add(obj);
				
		enemy.Start();
		
		// Clearing the flag re-enables the stage arrows and makes a repeated 'BossWarningEnd' do
		// nothing.
		mBossCreating = false;
		
		mMainCamAnim.BossAppeared(mMapNumber);	
		
		// Boss floors get a 90-second limit, shown as '01:30' and counted by DavilBossTimeSetting.
		if(mMapNumber == 7 || mMapNumber == 8)
		{
			mMapNameObj.SetActive(false);
			mTimerObj.SetActive(true);
			
			mDavilBossTime = 0;
			
			int time = 90;
		
			int minute		= time/60;
			int second		= time%60;
			
			string secondStr 	= string.Format("{0:D2}", second.ToString());
			string minuteStr 	= string.Format("{0:D2}", minute.ToString());

			if(secondStr.Length == 1)
			{
				secondStr = "0" + secondStr;
			}
			if(minuteStr.Length == 1)
			{
				minuteStr = "0" + minuteStr;
			}
			mTimerLabel.text = minuteStr + ":" + secondStr;
				
			Invoke("DavilBossTimeSetting", 1f);
		}
	}
	
	void DavilBossTimeSetting()
	{
		// Remaining time is 90 minus the elapsed seconds, so 30 ticks shows '01:00'.
		mDavilBossTime++;

		int time = 90 - mDavilBossTime;
		
		int minute		= time/60;
		int second		= time%60;
		
		string secondStr 	= string.Format("{0:D2}", second.ToString());
		string minuteStr 	= string.Format("{0:D2}", minute.ToString());

		if(secondStr.Length == 1)
		{
			secondStr = "0" + secondStr;
		}
		if(minuteStr.Length == 1)
		{
			minuteStr = "0" + minuteStr;
		}
		mTimerLabel.text = minuteStr + ":" + secondStr;
				
		
		if(time > 0)
		{
			Invoke("DavilBossTimeSetting", 1f);
		}
		// 보스가 죽지 않고 90초가 지나갔다. 타이머를 0으로 초기화 한후 다시 돌려주어야 한다.
		else
		{
			// The limit passed without a kill, so the floor run fails. Heroes reset, spawning
			// stops and the fail panel shows the map's text in place of [VALUE]. Rank is sent and
			// the field is cleared.
			mIsDavilStage = false;
			mIsHeaven = false;
			mMapNameObj.gameObject.SetActive(true);
			mTimerObj.SetActive(false);
			
			// 피도 회복.
			for(int i=0 ; i<mHeroObj.Count ; ++i)
			{
				csHeroBase hero = mHeroObj[i].GetComponent<csHeroBase>();
				hero.ResetInfo();		
			}
			
			// 데빌 보스 타임리밋
			if(IsInvoking("DavilBossTimeSetting") == true)
			{
				CancelInvoke("DavilBossTimeSetting");
			}

			// 몬스터 삭제.
			if(IsInvoking("CreateEnemySetting") == true)
			{
				CancelInvoke("CreateEnemySetting");
			}
			
			
			// 데빌 스테이지 클리어 팝업
			GameObject popup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/DavilFailPanel", string.Empty);
			popup.transform.parent = mMainController.mAnchor_Center;
			popup.transform.localScale = new Vector3(1f,1f,1f);
			popup.transform.position = Vector3.zero;
			
			popup.GetComponent<csGoldMineClearController>().mEnemyCreateController = this;
		
			string temp = LO.UILabelString("Text_1_397");
			if(mMapNumber == 7)
			{
				DungeonRankSet("M");
				temp = temp.Replace("[VALUE]", LO.UILabelString("Text_1_381"));
			}
			else if(mMapNumber == 8)
			{
				DungeonRankSet("C");
				temp = temp.Replace("[VALUE]", LO.UILabelString("Text_1_382"));
			}
			
			popup.GetComponent<csGoldMineClearController>().mGoldLabel.text = temp;

			EnemyAllDelete(false, true);			
		}
	}
	
	public void DungeonRankSet(string _type, bool _clear = false)
	{
		// Rank is sent only above floor 26, and sending also stops the dungeon clock. The floor
		// sent is the last one finished: floor 40 sends 39, and floor 50 sends 50 on a clear and
		// 49 on a failure.
		string stage = string.Empty;
		if(mStageNumber > 26)
		{
			// 시간 멈추기.
			if(IsInvoking("DungeonTimeRefresh") == true)
			{
				CancelInvoke("DungeonTimeRefresh");
			}
			
			if(mStageNumber != 50)
			{
				stage = (mStageNumber-1).ToString();	
			}
			else
			{
				if(_clear == true)
				{
					stage = mStageNumber.ToString();						
				}
				else
				{
					stage = (mStageNumber-1).ToString();						
				}
			}
			
			StartCoroutine(RankSign(_type, stage));
			
		}
	}
	public IEnumerator RankSign(string _type, string _stage)
  {	
		// Posts the user key, the rank type ('M' or 'C' from the callers), the floor and the
		// elapsed dungeon seconds.
		WWWForm  	form 				= new WWWForm();
		form.AddField("userId", csStringUtill.GetUniqueKeyCloud());
		form.AddField("rankGb", _type);
		form.AddField("rankFloor", _stage);
		form.AddField("rankTime", mDungeonTime.ToString());
		
		WWW www = new WWW("http://api.game.example:8888/rank/userResult", form);
		yield return www;
	}
	
	// 연산식
	int MultiplicationInfo(int _value, float _add)
	{
		// Returns value + ceil(value * add). For example, 75 with 0.2 gives 75 + 15 = 90, and 33
		// with 0.1 gives 33 + 4 = 37.
		float plus = _value*_add;
		plus = Mathf.Ceil(plus);
		_value += (int) plus;
		return _value;
	}
	
	// 몬스터 제거 에니미터 작용
	public void EnemyAllDelete(bool _map = false, bool _change = false)
	{
		// Runs once per original entry and always inspects index 0. When a castle sits at index 0,
		// the entry behind it is removed instead, which keeps the castle alive. The final Clear
		// drops the castle's list reference without destroying it, so CreateCastle can reuse
		// mCastleObj.
		int eCount = mEnemyContainer.Count;
		for(int i=0 ; i<eCount ; ++i)
		{
			if(mEnemyContainer[0] != null)
			{
				if(mEnemyContainer[0].GetComponent<csEnemyBase>().mIsCastle == true)
				{
					// 다음꺼 제거
					if(mEnemyContainer.Count > 1)
					{
						if(mEnemyContainer[1] == null)
						{
							mEnemyContainer.RemoveAt(1);
						}
						else
						{
							if(mEnemyContainer.Count > 1 && mEnemyContainer[1] != null)
							{
								csEnemyBase tempObj2 = mEnemyContainer[1].GetComponent<csEnemyBase>();
								mEnemyContainer.RemoveAt(1);
								tempObj2.EnemyDie(_change);
							}
						}
					}
				}
				else
				{
					csEnemyBase tempObj = mEnemyContainer[0].GetComponent<csEnemyBase>();
					mEnemyContainer.RemoveAt(0);
					tempObj.EnemyDie(_change);
				}
			}
			else
			{
				mEnemyContainer.RemoveAt(0);
			}
		}
		// The ore never enters the container, so it is killed separately here.
		if(mOreObj != null)
		{
			mOreObj.GetComponent<csEnemyBase>().EnemyDie(false);
		}
		
		mEnemyContainer.Clear();
		mEnemyCount = 0;
		// _change true also ends the stage-change guard. _map true then rebuilds the map through
		// CreateMap.
		if(_change == true)
		{
			mStageChange = false;
		}
		
		if(_map == true)
		{
			CreateMap();
		}
	}

	// 복수의 전당 입장 팝업
	public void ButtonActionDavilEnterPopup()
	{
		// Opens the map 7 entry panel, hands it this controller and raises mPopupState.
		GameObject popup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/DevilDomPanel"
			, string.Empty);
		popup.transform.parent 		= mMainController.mAnchor_Center;
		popup.transform.localScale 	= new Vector3(1f,1f,1f);
		popup.transform.localPosition= Vector3.zero;

		csDavilEnterPopup tempScript = popup.GetComponent<csDavilEnterPopup>();
		tempScript.mEnemyCreateController = this;

		mMainController.mPopupState = true;
	}

	// 헤븐 입장 팝업
	public void ButtonActionHeavenEnterPopup()
	{
		// Same as the map 7 entry, using the heaven panel.
		GameObject popup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HeavenPanel"
			, string.Empty);
		popup.transform.parent 		= mMainController.mAnchor_Center;
		popup.transform.localScale 	= new Vector3(1f,1f,1f);
		popup.transform.localPosition= Vector3.zero;

		csDavilEnterPopup tempScript = popup.GetComponent<csDavilEnterPopup>();
		tempScript.mEnemyCreateController = this;

		mMainController.mPopupState = true;
	}
	
	// 데빌 스테이지 입장
	// 입장 팝업 띄우기
	public bool EnterDavilBattle(string _stage = "1", int _map = 7)
	{
		// Refuses entry from any special mode (7, 8, 11, 12, 20, 30, 40) with a message. The first
		// visit to the map loads the story scene instead and still returns true.
		if(mMapNumber != 12 && mMapNumber != 11 
		&& mMapNumber != 8 && mMapNumber != 7 && mMapNumber != 20
		&& mMapNumber != 30 && mMapNumber != 40)
		{
			// 튜토리얼 봐야함.
			string state = csPlayerSecure.GetInstance().GetString("StoryState_" + ((_map-1).ToString()));
			if(state != "Y")
			{
				csPlayerSecure.GetInstance().SetString("StorySceneNumber", "Number_" + _map);
				csPlayerSecure.GetInstance().SetString("StoryState_" + ((_map-1).ToString()), "Y");
				Application.LoadLevel("SceneStory");
				return true;
			}

			// 잡았던 몹은 초기화
			mDungeonTime	= 0;
			mIsDavilStage 	= true;
			if(_map == 8)
			{
				mIsHeaven		= true;
			}


			// Every hero returns to the bottom slots and the battle count is zeroed, so the floor
			// starts with no heroes placed.
			List<GameObject> tempHero = new List<GameObject>(mHeroObj);
			for(int i=0 ; i<tempHero.Count ; ++i)
			{
				tempHero[i].GetComponent<csHeroBase>().InBottomSlot();
			}
			csPlayerSecure.GetInstance().SetString("BattleHeroCount", "Count_0");

			mIngTimer		= 0;
			if(_map == 7)
			{
				// CreateMap, run through EnemyAllDelete(true, true) below, replaces these values
				// by recomputing them from the map and floor.
				mDamageDown 		= 50;
				mMagicDamageDown 	= 0;
				mDamageDownValue	= 50f;
				mMagicDamageDownValue = 0f;
			}
			else if(_map == 8)
			{
				mDamageDown 		= 0;
				mMagicDamageDown 	= 50;
				mDamageDownValue	= 0f;
				mMagicDamageDownValue = 50f;
				mIsHeaven			= true;
			}
			mDamageDownLabel.text	= mDamageDown.ToString() + "%";
			mMagicDownLabel.text	=  mMagicDamageDown.ToString() + "%";			
			
			// The current index minus 1 is saved as AgoMapNumber for the return trip, and the
			// state keys also use the index minus 1.
			int tempValue = mMainController.mMapButtonController.mCurrentMapIndex;
			mMainController.mMapButtonController.mCurrentMapIndex = _map;		
			csPlayerSecure.GetInstance().SetString("MapState_" + (tempValue-1).ToString(), "Wait");
			csPlayerSecure.GetInstance().SetString("MapState_" + (_map-1).ToString(), "Battle");
			
			csPlayerSecure.GetInstance().SetString("AgoMapNumber", "Number_" + (tempValue-1).ToString());
			csPlayerSecure.GetInstance().SetString("MapNumber", "Number_" + _map.ToString());
			csPlayerSecure.GetInstance().SetString("StageNumber", "Number_" + _stage);
			mMainController.mMapButtonController.RefreshList();
			
			mIsDavilStage 	= true;
			mIsWaveStage	= false;
			mBossCreating	= false;
			mBlackCoverAnim.gameObject.SetActive(true);
			mLoadingController.SetActive(true);
			
			if(IsInvoking("CreateEnemySetting") == true)
			{
				CancelInvoke("CreateEnemySetting");
			}	
			mMapChange		= true;
			EnemyAllDelete(true, true);
			for(int i=0 ; i<mHeroObj.Count ; ++i)
			{
				csHeroBase temp = mHeroObj[i].GetComponent<csHeroBase>();
				temp.InBottomSlot();	
			}
			csPlayerSecure.GetInstance().SetString("BattleHeroCount", "Count_0");

			mMainController.mMapButtonController.RefreshList();
		
			mBottomTapController.ButtonActionTapHero();
			
			// Starts the one-second dungeon clock that RankSign reports. DungeonRankSet stops it.
			if(IsInvoking("DungeonTimeRefresh") == false)
			{
				Invoke("DungeonTimeRefresh", 1f);			
			}
			return true;
		}
		else
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_259"), 3.0f);
			return false;
		}
	}
	
	private void DungeonTimeRefresh()
	{
		// Counts whole seconds for as long as the chain runs.
		mDungeonTime++;
		Invoke("DungeonTimeRefresh", 1f);
	}

	// 배틀 타워 입장 버튼
	public void ButtonActionCastleBattle()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		// Clearing both flags selects the plain castle, and EnterCastleBattle reads them later.
		mChristmasTree = false;
		mGoldTopTree = false;
		mMainController.mPopupState = true;
		
		GameObject popup =	csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/TowerPanel", string.Empty);
		popup.transform.parent = mMainController.mAnchor_Center;
		popup.transform.localScale = new Vector3(1f,1f,1f);

		popup.transform.position = Vector3.zero;
												
		csTowerPopupController tempObject = popup.GetComponent<csTowerPopupController>();
		tempObject.mMainController = mMainController;
		tempObject.ShowStartPopup();
		
		mMainController.mPopupController.mPopupBase_1 = tempObject;
	}
	
	/// <summary>
	/// Same as the castle button, but with the tree flag set and the tree panel opened.
	/// </summary>
	public void ButtonActionChristmasBattle()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		mChristmasTree = true;
		mGoldTopTree = false;
		mMainController.mPopupState = true;
		
		GameObject popup =	csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/TreePanel", string.Empty);
		popup.transform.parent = mMainController.mAnchor_Center;
		popup.transform.localScale = new Vector3(1f,1f,1f);

		popup.transform.position = Vector3.zero;
		
		
		csTowerPopupController tempObject = popup.GetComponent<csTowerPopupController>();
		tempObject.mMainController = mMainController;
		tempObject.ShowStartPopup();
		
		mMainController.mPopupController.mPopupBase_1 = tempObject;
	}
	
	
	/// <summary>
	/// Opens the lucky-box entry panel. It sets mChristmasTree to true and leaves mGoldTopTree
	/// unchanged.
	/// </summary>
	public void ButtonActionLuckyBox()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		mChristmasTree = true;
		mMainController.mPopupState = true;
		
		GameObject popup =	csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/LuckyBoxEnterPanel", string.Empty);
		popup.transform.parent = mMainController.mAnchor_Center;
		popup.transform.localScale = new Vector3(1f,1f,1f);

		popup.transform.position = Vector3.zero;
		
		
		csLuckyBoxPopup tempObject = popup.GetComponent<csLuckyBoxPopup>();
		tempObject.mMainController = mMainController;
		
		mMainController.mPopupController.mPopupBase_1 = tempObject;
	}
	
	/// <summary>
	/// Same as the castle button, but with the gold-top flag set and the gold-top panel opened.
	/// </summary>
	public void ButtonActionGoldTopBattle()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		mChristmasTree = false;
		mGoldTopTree = true;
		mMainController.mPopupState = true;
		
		GameObject popup =	csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GoldTopPanel", string.Empty);
		popup.transform.parent = mMainController.mAnchor_Center;
		popup.transform.localScale = new Vector3(1f,1f,1f);

		popup.transform.position = Vector3.zero;
		
		
		csTowerPopupController tempObject = popup.GetComponent<csTowerPopupController>();
		tempObject.mMainController = mMainController;
		tempObject.ShowStartPopup();
		
		mMainController.mPopupController.mPopupBase_1 = tempObject;
	}
	
	public void EnterCastleBattle()
	{
		csBGMManager.PlayEffect("Sound_0_14_next_map");
		// Enters wave mode with no damage-down. The map index becomes 12, 20 or 40 by variant, its
		// state slot is set to 'Battle' and the old index is saved. Spawning stops and the field
		// is cleared without rebuilding the map, then WaveCreateMap builds the first wave with its
		// timer.
		mIngTimer = 0;
		
		mDamageDown 		= 0;
		mMagicDamageDown 	= 0;
		mDamageDownValue	= 0f;
		mMagicDamageDownValue = 0f;
		
		mDamageDownLabel.text	= mDamageDown.ToString() + "%";
		mMagicDownLabel.text	=  mMagicDamageDown.ToString() + "%";
		
		int tempValue = mMainController.mMapButtonController.mCurrentMapIndex;
		if(mChristmasTree)
		{
			mMainController.mMapButtonController.mCurrentMapIndex = 20;	
		}
		else if(mGoldTopTree)
		{
			mMainController.mMapButtonController.mCurrentMapIndex = 40;	
		}
		else
		{
			mMainController.mMapButtonController.mCurrentMapIndex = 12;	
		}
		csPlayerSecure.GetInstance().SetString("MapState_" + (tempValue-1).ToString(), "Wait");
		if(mChristmasTree)
		{
			csPlayerSecure.GetInstance().SetString("MapState_19", "Battle");
		}
		else if(mGoldTopTree)
		{
			csPlayerSecure.GetInstance().SetString("MapState_39", "Battle");
		}
		else
		{
			csPlayerSecure.GetInstance().SetString("MapState_11", "Battle");
		}
		csPlayerSecure.GetInstance().SetString("AgoMapNumber", "Number_" + (tempValue-1).ToString());
		if(mChristmasTree)
		{
			csPlayerSecure.GetInstance().SetString("MapNumber", "Number_20");
		}
		else if(mGoldTopTree)
		{
			csPlayerSecure.GetInstance().SetString("MapNumber", "Number_40");
		}
		else
		{
			csPlayerSecure.GetInstance().SetString("MapNumber", "Number_12");
		}
		csPlayerSecure.GetInstance().SetString("StageNumber", "Number_1");
		mMainController.mMapButtonController.RefreshList();
		
		mIsWaveStage	= true;
		mBossCreating	= false;
		mBlackCoverAnim.gameObject.SetActive(true);
		mLoadingController.SetActive(true);
		
		if(IsInvoking("CreateEnemySetting") == true)
		{
			CancelInvoke("CreateEnemySetting");
		}	
		
		mMapChange		= true;
		EnemyAllDelete(false, true);
		
		
		mMainController.mMapButtonController.RefreshList();
	
		mBottomTapController.ButtonActionTapHero();
		
		WaveCreateMap();
	}
	public void EnterLuckyBox(string _level)
	{
		// Enters map 30 with no damage-down. EnemyAllDelete(true, false) runs CreateMap for the
		// saved map 30, which starts the countdown, and LuckyBoxCreate then adds the box.
		csBGMManager.PlayEffect("Sound_0_14_next_map");
		mIngTimer = 0;
		
		mDamageDown 		= 0;
		mMagicDamageDown 	= 0;
		mDamageDownValue	= 0f;
		mMagicDamageDownValue = 0f;
		
		mDamageDownLabel.text	= mDamageDown.ToString() + "%";
		mMagicDownLabel.text	=  mMagicDamageDown.ToString() + "%";
		
		int tempValue = mMainController.mMapButtonController.mCurrentMapIndex;
		mMainController.mMapButtonController.mCurrentMapIndex = 30;	
		csPlayerSecure.GetInstance().SetString("MapState_" + (tempValue-1).ToString(), "Wait");
		csPlayerSecure.GetInstance().SetString("MapState_29", "Battle");
		
		csPlayerSecure.GetInstance().SetString("AgoMapNumber", "Number_" + (tempValue-1).ToString());
		csPlayerSecure.GetInstance().SetString("MapNumber", "Number_30");
		csPlayerSecure.GetInstance().SetString("StageNumber", "Number_1");
		mMainController.mMapButtonController.RefreshList();
		
		mIsWaveStage	= false;
		mBossCreating	= false;
		mBlackCoverAnim.gameObject.SetActive(true);
		mLoadingController.SetActive(true);
		mMapChange		= true;
		EnemyAllDelete(true, false);	
		
		mMainController.mMapButtonController.RefreshList();
	
		mBottomTapController.ButtonActionTapHero();
		
		LuckyBoxCreate(_level);
	}

	// 참나무치레 타워 - 트리
	private void CreateCastle()
	{
		// Builds or refreshes the wave castle. HP starts from the variant's saved current HP
		// ('Hp_N'), and empty or '0' means full HP from the wave row.
		if(IsInvoking("CreateOre") == true)
		{
			CancelInvoke("CreateOre");
		}
		// 배경음악 출력
		csBGMManager.PlayBGM("BGM_Warrior_Strife");
		
		int maxHp = int.Parse(mCurrentWaveInfo["Hp"]);
		string hpString = string.Empty;
		if(mChristmasTree)
		{
			hpString = csPlayerSecure.GetInstance().GetString("TreeCurrentHp");
		}
		else if(mGoldTopTree)
		{
			hpString = csPlayerSecure.GetInstance().GetString("GoldTopCurrentHp");
		}
		else
		{
			 hpString = csPlayerSecure.GetInstance().GetString("CastleCurrentHp");
		}
		hpString  = hpString.Replace("Hp_", string.Empty);
		if(hpString == string.Empty)
		{
			hpString = maxHp.ToString();
		}
		if(hpString == "0")
		{
			hpString = maxHp.ToString();	
		}		
		int currHp = int.Parse(hpString);
		// 생성되지 않았다
		if(mCastleObj == null)
		{
			// First wave: instantiate the variant prefab at the origin as a stationary castle with
			// a boss-style bar, and play its 'Open' trigger.
			if(mChristmasTree)
			{
				mCastleObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/TreeBase", string.Empty);
			}
			else if(mGoldTopTree)
			{
				mCastleObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/GoldTopBase", string.Empty);
			}
			else
			{
				mCastleObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/CastleBase", string.Empty);
			}
			mCastleObj.transform.position = Vector3.zero;
		
			// 오브젝트 셋팅
			csEnemyBase enemy = mCastleObj.GetComponent<csEnemyController>();
			enemy.mRange			= 0f;
			enemy.mMainController 	= mMainController;
			enemy.mAttack			= 0;
			enemy.mMaxHp			= maxHp;
			enemy.mCurrHp			= currHp;
			enemy.mMoney			= 0;
			enemy.mMoveSpeed		= 0f;
			enemy.mUiCam 			= mUiCam;		
			enemy.mMainCam 			= mMainCam;		
			enemy.mAttackCount 		= "0";			
			
			enemy.mIsWaveStage		= true;
			enemy.mIsCastle			= true;
			if(mChristmasTree)
			{
				enemy.mIsChristmasTree = true;
			}
			else if(mGoldTopTree)
			{
				enemy.mIsGoldTop = true;
			}
			
			// 체력바 처리.
			// 보스가 아니다.
			enemy.mDamageDown		= 0f;
			enemy.mMagicDamageDown	= 0f;	
			// HP바 오브젝트
			GameObject hpbar = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/BossHpBar", string.Empty);
			hpbar.transform.parent = mHeroHpbarPanel;
			hpbar.transform.localScale = new Vector3(1f,1f,1f);

			hpbar.GetComponent<csHeroProgressBarController>().target = enemy.mHpBarPos.transform;
			hpbar.GetComponent<csHeroProgressBarController>().gameCamera = mMainCam;
			hpbar.GetComponent<csHeroProgressBarController>().uiCamera = mUiCam;
		
			hpbar.GetComponent<csHeroProgressBarController>().mMaxHpLabl.text = "/ " + maxHp.ToString();
			hpbar.GetComponent<csHeroProgressBarController>().mHpLabel.text = currHp.ToString();

		
			enemy.mHpBar = hpbar.GetComponent<csHeroProgressBarController>();
			
			mEnemyContainer.Add(mCastleObj);
			
			mCastleObj.GetComponent<csEnemyBase>().mCastleAnim.SetTrigger("Open");
		}
		else
		{
			// 오브젝트 셋팅
			csEnemyBase enemy = mCastleObj.GetComponent<csEnemyController>();
			// Later waves reuse the castle kept by EnemyAllDelete, refresh its stats and bar, and
			// add it back to the container.
			enemy.mRange			= 0f;
			enemy.mMainController 	= mMainController;
			enemy.mAttack			= 0;
			enemy.mMaxHp			= maxHp;
			enemy.mCurrHp			= currHp;
			enemy.mMoney			= 0;
			enemy.mMoveSpeed		= 0f;
			enemy.mUiCam 			= mUiCam;		
			enemy.mMainCam 			= mMainCam;		
			enemy.mAttackCount 		= "0";
			
			enemy.mIsWaveStage		= true;
			enemy.mIsCastle			= true;
			
			enemy.mHpBar.mHpBar.value = 1.0f;
			
		

			enemy.mHpBar.target = enemy.mHpBarPos.transform;
			enemy.mHpBar.gameCamera = mMainCam;
			enemy.mHpBar.uiCamera = mUiCam;
			
			enemy.mHpBar.mMaxHpLabl.text = "/ " + maxHp.ToString();
			enemy.mHpBar.mHpLabel.text = currHp.ToString();
		

			
			
			mEnemyContainer.Add(mCastleObj);
		}	


		// 값 저장	
		if(mChristmasTree)
		{
			// The value saved here is the wave's maximum HP.
			csPlayerSecure.GetInstance().SetString("TreeCurrentHp", "Hp_" + maxHp.ToString());
		}
		else if(mGoldTopTree)
		{
			csPlayerSecure.GetInstance().SetString("GoldTopCurrentHp", "Hp_" + maxHp.ToString());
		}
		else
		{
			csPlayerSecure.GetInstance().SetString("CastleCurrentHp", "Hp_" + maxHp.ToString());
		}

		if(mChristmasTree)
		{
			// mMapNumber switches to the wave code only here, after the castle exists. EnemyDie
			// routes deaths by this value.
			mMapNumber = 20;
		}
		else if(mGoldTopTree)
		{
			mMapNumber = 40;
		}
		else
		{
			mMapNumber = 12;
		}
	}
	
	private void WaveCreateMap(bool _first = true)
	{
		// 맵 파괴.
		if(mMapObj != null)
		{
			// Builds a wave on the kingdom background. _first true starts the two-minute timer.
			// False, used for the next wave, keeps the timer running and saves the new wave's HP
			// as the castle's current HP.
			Destroy(mMapObj);			
		}

		if(IsInvoking("CreateOre") == true)
		{
			CancelInvoke("CreateOre");
		}		
		
		
		
		// 스테이지 관련 데이터 초기화
		InfoReset();						
			
			
		// 몬스터 출력		
		mMapNameObj.SetActive(false);
		mBossProgressbar.gameObject.SetActive(false);
		mTimerObj.SetActive(true);
		// 스테이지 셋팅
		if(mChristmasTree)
		{
			// The wave row comes from 'Tree', 'Gold' or 'Wave' data, keyed by the saved wave
			// number with empty meaning 1.
			string waveStage = csPlayerSecure.GetInstance().GetString("TreeStage");
			waveStage  = waveStage.Replace("Wave_", string.Empty);
			if(waveStage == string.Empty)
			{
				waveStage = "1";
			}		
			mCurrentWaveInfo = csPlayerInfoManager.GetInstance().GetXmlData("Tree", waveStage);
		}
		else if(mGoldTopTree)
		{
			string waveStage = csPlayerSecure.GetInstance().GetString("GoldTopStage");
			waveStage  = waveStage.Replace("Wave_", string.Empty);
			if(waveStage == string.Empty)
			{
				waveStage = "1";
			}		
			mCurrentWaveInfo = csPlayerInfoManager.GetInstance().GetXmlData("Gold", waveStage);
		}
		else
		{
			string waveStage = csPlayerSecure.GetInstance().GetString("WaveStage");
			waveStage  = waveStage.Replace("Wave_", string.Empty);
			if(waveStage == string.Empty)
			{
				waveStage = "1";
			}		
			mCurrentWaveInfo = csPlayerInfoManager.GetInstance().GetXmlData("Wave", waveStage);
		}
		// 처음으로 웨이브 생성할때(입장할 때) 시간 셋팅
		if(_first == true)
		{
			mTimerLabel.text = "02:00";
			if(IsInvoking("CastleTimeRefresh") == true)
			{
				CancelInvoke("CastleTimeRefresh");
			}
			Invoke("CastleTimeRefresh", 1f);		
		}
		// 아니라면 타워 HP만 조절해준다.
		else
		{
			if(mChristmasTree)
			{
				csPlayerSecure.GetInstance().SetString("TreeCurrentHp", "Hp_" + mCurrentWaveInfo["Hp"]);
			}
			else if(mGoldTopTree)
			{
				csPlayerSecure.GetInstance().SetString("GoldTopCurrentHp", "Hp_" + mCurrentWaveInfo["Hp"]);
			}
			else
			{
				csPlayerSecure.GetInstance().SetString("CastleCurrentHp", "Hp_" + mCurrentWaveInfo["Hp"]);
			}
		}

		// 맵 생성
		mMapObj =  csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("bg/Kingdom", string.Empty);
		mMapAnim = mMapObj.GetComponentInChildren<Animator>();	
		
		// Must be cleared before CreateCastle and WaveSettingEnemy so spawning can be scheduled
		// again.
		mCastleDestroy = false;

		// 캐슬몬스터를 생성한다.
		CreateCastle();
		// 몬스터 생성을 한다.
		WaveSettingEnemy();
	}
	private void LuckyBoxCreate(string _level)
	{
		// A single lucky-box target built from the 'luckybox_' row for the level. It has HP only,
		// no attack, and mIsPlay off.
		mMapNameObj.SetActive(false);
		mBossProgressbar.gameObject.SetActive(false);
		mTimerObj.SetActive(true);
		if(IsInvoking("CreateOre") == true)
		{
			CancelInvoke("CreateOre");
		}
		mMapNumber = 30;
		
		mMapChange = false;
		mStageChange = false;

		Dictionary<string, string> resultInfo = csGameInfoController.GetInstance().GetItemXmlInfo("LuckBox", "luckybox_" + _level);
		GameObject obj =  csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/LuckyBox_" + _level, string.Empty);					
		
		// 오브젝트 셋팅
		csEnemyBase enemy = obj.GetComponent<csEnemyBase>();
		enemy.mRange			= 0f;
		enemy.mMainController 	= mMainController;
		enemy.mAttack			= 0;
		enemy.mMaxHp			= int.Parse(resultInfo["MaxHp"]);
		enemy.mCurrHp			= int.Parse(resultInfo["MaxHp"]);
		enemy.mMoney			= 0;
		enemy.mMoveSpeed		= 0f;
		enemy.mUiCam 			= mUiCam;		
		enemy.mMainCam 			= mMainCam;		
		enemy.mAttackCount 		= "0";	
		enemy.mIsGold			= true;	
		enemy.mIsPlay			= false;	
		enemy.mDamageDown		= 0f;
		enemy.mMagicDamageDown	= 0f;
				
		obj.transform.position = new Vector3(0f, 0.02f, 0f);				
		enemy.mDirection = false;
		
		// 체력바 처리.
		enemy.mHpBarPos.transform.position = enemy.mHpBarPos.transform.position;
		// HP바 오브젝트
		GameObject hpbar = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GoldMineHpBar", string.Empty);
		hpbar.transform.parent = mHeroHpbarPanel;
		hpbar.transform.localScale = new Vector3(1f,1f,1f);

		hpbar.GetComponent<csHeroProgressBarController>().target = enemy.mHpBarPos.transform;
		hpbar.GetComponent<csHeroProgressBarController>().gameCamera = mMainCam;
		hpbar.GetComponent<csHeroProgressBarController>().uiCamera = mUiCam;
				
		enemy.mHpBar = hpbar.GetComponent<csHeroProgressBarController>();					
					
		hpbar.GetComponent<csHeroProgressBarController>().mMaxHpLabl.text = "/ " + resultInfo["MaxHp"];
		hpbar.GetComponent<csHeroProgressBarController>().mHpLabel.text = resultInfo["MaxHp"];					
					
		if(mSkill81AttSpdDown) enemy.mAttackSpeed ++;
		mEnemyContainer.Add(obj);
	}

	// 몬스터 생성 셋팅
	private void WaveSettingEnemy()
	{
		// 생성할 몬스터가 0보다 작을때만 진행.
		if(mCastleDestroy == false && mIsWaveStage == true && mEnemyContainer.Count < 10)
		{
			// 생성될 몬스터 딜레이
			float time = float.Parse(mCurrentWaveInfo["Delay"]);
			// Schedules one WaveCreateEnemy after the wave's Delay seconds while the castle
			// stands, wave mode is on and the container holds fewer than 10 entries. A pending
			// call is replaced, so only one is queued.
			if(IsInvoking("WaveCreateEnemy") == true)
			{
				CancelInvoke("WaveCreateEnemy");
			}
			Invoke("WaveCreateEnemy", time);
		}
	}

	private void WaveBossCreate()
	{
		// The wave boss is the row's Boss key, placed at the centre with a random direction. It is
		// scaled by the row's Level like other enemies and marked as middle boss and castle mode.
		string boss = mCurrentWaveInfo["Boss"];
		Dictionary<string, string> resultInfo = csPlayerInfoManager.GetInstance().GetXmlData("Enemy",  boss);
		GameObject obj =  csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/Enemy_Base", string.Empty);
		
		int enemyLv = int.Parse(mCurrentWaveInfo["Level"]);
		float 	enemyLv2 = (float) enemyLv;
		enemyLv2 --;
		
		int att = int.Parse(resultInfo["Att"]);
		int maxHp = int.Parse(resultInfo["MaxHp"]);
		
		if(enemyLv2 > 0)
		{		
			enemyLv2 *= 0.1f;
			att = MultiplicationInfo(att, enemyLv2);
			maxHp = MultiplicationInfo(maxHp, enemyLv2);
		}
		
		obj.transform.localScale = new Vector3(0.28f, 0.28f, 1f);
		csEnemyBase enemy = obj.GetComponent<csEnemyController>();
		enemy.mRange			= float.Parse(resultInfo["Range"]);
		enemy.mMainController 	= mMainController;
		enemy.mAttack			= att;
		enemy.mMaxHp			= maxHp;
		enemy.mCurrHp			= maxHp;
		enemy.mMoney			= int.Parse(resultInfo["Money"]);
		enemy.mMoveSpeed		= float.Parse(resultInfo["MoveSpeed"]);
		enemy.mIsMiddleBoss		= true;
		enemy.mUiCam 			= mUiCam;		
		enemy.mMainCam 			= mMainCam;		
		enemy.mAttackCount 		= resultInfo["AttackCount"];
		enemy.mIsWaveStage		= true;
		enemy.mIsCastleMode		= true;
		
		string packerString 	= boss.Replace("Middle", string.Empty);		
		enemy.mAnimation.mPackerString = resultInfo["Packer"];
		enemy.mAnimation.mMoveString = "medium_monster_move_" + packerString + "_";
		enemy.mAnimation.mAttackString = "medium_monster_attack_" + packerString + "_";
		enemy.mAnimation.SpriteSetting();
		
		
		obj.transform.position = new Vector3(0f, 0.02f, 0f);
			
		int rand = Random.Range(0, 2);			
		if(rand == 0)
		{
			enemy.mDirection = false;
		}
		else
		{
			enemy.mDirection = true;
		}
		
		Sprite sprite = enemy.mAnimation.mMoveSprite[0];
		float spriteHeight = sprite.rect.height;
		spriteHeight *= 0.01f;
		spriteHeight /= 3;
		
		enemy.mSprite.sprite = sprite;
		enemy.mHpBarPos.transform.position = new Vector3(obj.transform.position.x, spriteHeight, 0f);
		
		// HP바 오브젝트
		GameObject hpbar = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/BossHpBar", string.Empty);
		hpbar.transform.parent = mHeroHpbarPanel;
		hpbar.transform.localScale = new Vector3(1f,1f,1f);

		hpbar.GetComponent<csHeroProgressBarController>().target = enemy.mHpBarPos.transform;
		hpbar.GetComponent<csHeroProgressBarController>().gameCamera = mMainCam;
		hpbar.GetComponent<csHeroProgressBarController>().uiCamera = mUiCam;
		
		hpbar.GetComponent<csHeroProgressBarController>().mMaxHpLabl.text = "/ " + maxHp.ToString();
		hpbar.GetComponent<csHeroProgressBarController>().mHpLabel.text = maxHp.ToString();
		
		enemy.mHpBar = hpbar.GetComponent<csHeroProgressBarController>();

		if(mSkill81AttSpdDown) enemy.mAttackSpeed ++;
		mEnemyContainer.Add(obj);
		
		enemy.Start();
	}

	// 몬스터 생성
	private void WaveCreateEnemy()
	{
		// 캐슬이 파괴 되지 않았고 생성해야될 몬스터가 있을 때.
		if(mIsWaveStage == true)
		{
			// 보스 몹 생성!
			if(mEnemyDieCount >= 8)
			{
				// Every 8 wave kills, the next spawn is the wave boss instead. EnemyDie counts the
				// kills.
				mEnemyDieCount = 0;
				WaveBossCreate();
			}
			else
			{
				int rand = Random.Range(0, 2);
				
				// Monster keys split on '_', and index 0 or 1 is picked.
				string[] monster = mCurrentWaveInfo["Monster"].Split(new char[] {'_'});
				Dictionary<string, string> resultInfo = csPlayerInfoManager.GetInstance().GetXmlData("Enemy",  monster[rand]);
				string type = resultInfo["Type"];
				
				string kind = string.Empty;
				
				// Types 'NULL' and 'medium_' use the melee prefab and spawn at the centre. Other
				// types use the arrow prefab at a random x and do not move.
				if(type == "NULL" || type == "medium_")
				{
					kind = "char/Enemy_Base";
				}
				else
				{
					kind = "char/EnemyArrow_Base";
				}
				
				int enemyLv = int.Parse(mCurrentWaveInfo["Level"]);
				float 	enemyLv2 = (float) enemyLv;
				enemyLv2 --;
				
				int att = int.Parse(resultInfo["Att"]);
				int maxHp = int.Parse(resultInfo["MaxHp"]);
				
				if(enemyLv2 > 0)
				{		
					enemyLv2 *= 0.1f;
					att = MultiplicationInfo(att, enemyLv2);
					maxHp = MultiplicationInfo(maxHp, enemyLv2);
				}
				
				GameObject obj =  csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(kind, string.Empty);
				obj.transform.localScale = new Vector3(0.28f, 0.28f, 1f);
				csEnemyBase enemy = obj.GetComponent<csEnemyBase>();
				enemy.mRange			= float.Parse(resultInfo["Range"]);
				enemy.mMainController 	= mMainController;
				enemy.mAttack			= att;
				enemy.mMaxHp			= maxHp;
				enemy.mCurrHp			= maxHp;
				enemy.mMoney			= int.Parse(resultInfo["Money"]);
				enemy.mMoveSpeed		= float.Parse(resultInfo["MoveSpeed"]);
				enemy.mUiCam 			= mUiCam;		
				enemy.mMainCam 			= mMainCam;		
				enemy.mAttackCount 		= resultInfo["AttackCount"];	
				enemy.mIsWaveStage		= true;
				
				enemy.mAttackType 		= resultInfo["AttType"];
				enemy.mEnemyType 		= type;
				enemy.mIsCastleMode 	= true;
				
				string packerString 	= string.Empty;
				
				// Keys containing 'Monster' use normal sprite names. Any other key is treated as a
				// 'Middle' key with medium sprite names.
				if(monster[rand].Contains("Monster"))
				{
					packerString = monster[rand].Replace("Monster", string.Empty);
					enemy.mAnimation.mPackerString = resultInfo["Packer"];
					enemy.mAnimation.mMoveString = "monster_move_" + packerString + "_";
					enemy.mAnimation.mAttackString = "monster_attack_" + packerString + "_";
					enemy.mAnimation.SpriteSetting();
				}
				else
				{
					packerString = monster[rand].Replace("Middle", string.Empty);
					enemy.mAnimation.mPackerString = resultInfo["Packer"];
					enemy.mAnimation.mMoveString = "medium_monster_move_" + packerString + "_";
					enemy.mAnimation.mAttackString = "medium_monster_attack_" + packerString + "_";
					enemy.mAnimation.SpriteSetting();
					
				}
						
				// 생성된 위치
				if(type == "NULL" || type == "medium_") 
				{		
					obj.transform.position = new Vector3(0f, 0.02f, 0f);
			
					int rand2 = Random.Range(0, 2);			
					if(rand2 == 0)
					{
						enemy.mDirection = false;
					}
					else
					{
						enemy.mDirection = true;
					}
				}
				else
				{
					enemy.mIsNotMove = true;
			
					float randomValue = Random.Range(-1f, 1f);
					obj.transform.position = new Vector3(randomValue, 0.02f, 0f);
			
					if(randomValue >= 0)
					{
						enemy.mDirection = true;
					}
					else if(randomValue < 0)
					{
						enemy.mDirection = false;
					}
				}
		
				Sprite sprite = null;
				
				if(monster[rand].Contains("Monster"))
				{
					sprite = enemy.mAnimation.mMoveSprite[0];
				}
				else
				{
					sprite = enemy.mAnimation.mMoveSprite[0];
				}
				
				float spriteHeight = sprite.rect.height;
				spriteHeight *= 0.01f;
				spriteHeight /= 3;
		
				enemy.mSprite.sprite = sprite;
				enemy.mHpBarPos.transform.position = new Vector3(obj.transform.position.x, spriteHeight, 0f);
		
				// HP바 오브젝트
				GameObject hpbar = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/EnemyHpBar", string.Empty);
				hpbar.transform.parent = mHeroHpbarPanel;
				hpbar.transform.localScale = new Vector3(1f,1f,1f);

				hpbar.GetComponent<csHeroProgressBarController>().target = enemy.mHpBarPos.transform;
				hpbar.GetComponent<csHeroProgressBarController>().gameCamera = mMainCam;
				hpbar.GetComponent<csHeroProgressBarController>().uiCamera = mUiCam;
		
				enemy.mHpBar = hpbar.GetComponent<csHeroProgressBarController>();
		
				if(mSkill81AttSpdDown) enemy.mAttackSpeed ++;
				mEnemyContainer.Add(obj);
				
				enemy.Start();
				
				// Chains the next spawn. WaveSettingEnemy schedules only while the container holds
				// fewer than 10 entries, so the chain pauses at the cap until a kill calls it
				// again.
				if(IsInvoking("WaveSettingEnemy") == false)
				{
					WaveSettingEnemy();						
				}
			}
		}
	}

	// 보스 스킬 실행
	public void BossSkillSilence()
	{
		// Walks a copy of the hero list and skips null entries.
		List<GameObject> tempHero = new List<GameObject>(mHeroObj);
		for(int i=0 ; i<tempHero.Count ; ++i)
		{
			if(tempHero[i] != null)
			{
				tempHero[i].GetComponent<csHeroBase>().HeroSilence();
			}
		}
	}
	public void BossSkillSilenceEnd()
	{
		List<GameObject> tempHero = new List<GameObject>(mHeroObj);
		for(int i=0 ; i<tempHero.Count ; ++i)
		{
			if(tempHero[i] != null)
			{
				tempHero[i].GetComponent<csHeroBase>().HeroSilenceEnd();
			}
		}
	}
	
	// 이벤트 인던에서 종료후 보스를 출력하도록 한다.
	public bool EventBossCreate()
	{
		// Spawns an event boss on normal maps only. Special modes get a message and false. The
		// first event whose flag is 'Y', in the same order as EnemyDie, picks the boss key and
		// takes one from its saved count.
		if(mMapNumber != 7 && mMapNumber != 8 && mMapNumber != 11 
		&& mMapNumber != 12 && mMapNumber != 20 && mMapNumber != 30 && mMapNumber != 40)
		{
			mBossStage			= true;		
			mBossProgressbar.gameObject.SetActive(false);

			GameObject obj =  csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/Boss_Base", string.Empty);

			// 이벤트별 보스 선택하기
			string bossKey = string.Empty;

			string christmasEvent	= csPlayerSecure.GetInstance().GetString("EVENT_CHRISTMAS");
			string newyearEvent		= csPlayerSecure.GetInstance().GetString("EVENT_NEWYEAR");
			string halloweenEvent	= csPlayerSecure.GetInstance().GetString("EVENT_HALLOWEEN");
			string valentineEvent	= csPlayerSecure.GetInstance().GetString("EVENT_VALENTINE");
			string goblinEvent		= csPlayerSecure.GetInstance().GetString("EVENT_GOBLIN");
			string quartzEvent		= csPlayerSecure.GetInstance().GetString("EVENT_QUARTZ");
						
			if(christmasEvent == "Y")	
			{
				string bossCount = csPlayerSecure.GetInstance().GetString("ChristmasBossCount");
				bossCount  = bossCount.Replace("Count_", string.Empty);
				if(bossCount == string.Empty)
				{ 
					csPlayerSecure.GetInstance().SetString("ChristmasBossCount", "Count_10");
					bossCount = "10";
				}			
										
				int count = int.Parse(bossCount);
				count--;
				csPlayerSecure.GetInstance().SetString("ChristmasBossCount", "Count_" + count.ToString());

				bossKey = "Middle58";
			}
			else if(newyearEvent == "Y")
			{
				string bossCount = csPlayerSecure.GetInstance().GetString("NewYearBossCount");
				bossCount  = bossCount.Replace("Count_", string.Empty);
				if(bossCount == string.Empty)
				{ 
					csPlayerSecure.GetInstance().SetString("NewYearBossCount", "Count_10");
					bossCount = "10";
				}		

				int count = int.Parse(bossCount);
				count--;
				csPlayerSecure.GetInstance().SetString("NewYearBossCount", "Count_" + count.ToString());

				bossKey = "Middle59";
			}
			else if(halloweenEvent == "Y")
			{
				string bossCount = csPlayerSecure.GetInstance().GetString("HalloweenBossCount");
				bossCount  = bossCount.Replace("Count_", string.Empty);
				if(bossCount == string.Empty)
				{ 
					csPlayerSecure.GetInstance().SetString("HalloweenBossCount", "Count_10");
					bossCount = "10";
				}			

				int count = int.Parse(bossCount);
				count--;
				csPlayerSecure.GetInstance().SetString("HalloweenBossCount", "Count_" + count.ToString());

				bossKey = "Middle57";
			}
			else if(valentineEvent == "Y")
			{
				string bossCount = csPlayerSecure.GetInstance().GetString("ValentineBossCount");
				bossCount  = bossCount.Replace("Count_", string.Empty);
				if(bossCount == string.Empty)
				{ 
					csPlayerSecure.GetInstance().SetString("ValentineBossCount", "Count_5");
					bossCount = "5";
				}			

				int count = int.Parse(bossCount);
				count--;
				csPlayerSecure.GetInstance().SetString("ValentineBossCount", "Count_" + count.ToString());

				bossKey = "Middle83";
			}
			else if(goblinEvent == "Y")
			{
				string bossCount = csPlayerSecure.GetInstance().GetString("GoblinBossCount");
				bossCount  = bossCount.Replace("Count_", string.Empty);
				if(bossCount == string.Empty)
				{ 
					csPlayerSecure.GetInstance().SetString("GoblinBossCount", "Count_5");
					bossCount = "5";
				}			

				int count = int.Parse(bossCount);
				count--;
				csPlayerSecure.GetInstance().SetString("GoblinBossCount", "Count_" + count.ToString());

				bossKey = "Middle84";
			}
			else if(quartzEvent == "Y")
			{
				string bossCount = csPlayerSecure.GetInstance().GetString("QuartzBossCount");
				bossCount  = bossCount.Replace("Count_", string.Empty);
				if(bossCount == string.Empty)
				{ 
					csPlayerSecure.GetInstance().SetString("QuartzBossCount", "Count_3");
					bossCount = "3";
				}			

				int count = int.Parse(bossCount);
				count--;
				csPlayerSecure.GetInstance().SetString("QuartzBossCount", "Count_" + count.ToString());

				bossKey = "Middle85";
			}


			Dictionary<string, string> resultInfo = csPlayerInfoManager.GetInstance().GetXmlData("Enemy",  bossKey);
			
			// Fixed level 99 with no decrement, so 9.9 is added through MultiplicationInfo and
			// 1000 HP becomes 1000 + 9900 = 10900.
			float bossLv = (float) 99;
			
			int att = int.Parse(resultInfo["Att"]);
			int maxHp = int.Parse(resultInfo["MaxHp"]);
			
			if(bossLv > 0)
			{		
				bossLv *= 0.1f;
				att = MultiplicationInfo(att, bossLv);
				maxHp = MultiplicationInfo(maxHp, bossLv);
			}
		
			// 스킬 감소
			string reduceBossHp = csCashItemInfoManager.GetInstance().GetItemCount("Item_13_Level");
			// Same HP reduction items as BossCreate.
			if(reduceBossHp != "0")
			{
				// 최종 감소
				int addHp			= int.Parse(reduceBossHp);
				int valueA			= int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_13", "Value"));
				int valueB			= int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_13", "Value_Add"));
				valueA += (addHp-1)*valueB;

				int petLv = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_2_04_Level"));
				if(petLv > 0)
				{
					int pet_A			= int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_04", "Value"));
					int pet_B			= int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_04", "Value_Add"));
					if(petLv > 1)
					{
						pet_A += (petLv-1)*pet_B;
					}
					valueA += pet_A;
				}
			
				float calc = (float) valueA*0.01f;
				calc = Mathf.Ceil(calc/0.01f) * 0.01f;
			
				float result = maxHp * calc;
				result = Mathf.Ceil(result);
				maxHp -= (int)result;
			}
			
			obj.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
			csEnemyBase enemy = obj.GetComponent<csEnemyBase>();
			enemy.mRange			= float.Parse(resultInfo["Range"]);
			enemy.mMainController 	= mMainController;
			enemy.mAttack			= att;
			enemy.mMaxHp			= maxHp;
			enemy.mCurrHp			= maxHp;
			enemy.mMoney			= int.Parse(resultInfo["Money"]);
			enemy.mMoveSpeed		= float.Parse(resultInfo["MoveSpeed"]);
			enemy.mUiCam 			= mUiCam;		
			enemy.mMainCam 			= mMainCam;		

			string packerString 	= bossKey.Replace("Middle", string.Empty);
			enemy.mAnimation.mPackerString = resultInfo["Packer"];
			enemy.mAnimation.mMoveString = "medium_monster_move_" + packerString + "_";
			enemy.mAnimation.mAttackString = "medium_monster_attack_" + packerString + "_";
			enemy.mAnimation.SpriteSetting();
			
			enemy.mIsBoss 			= true;
			enemy.mAttackCount 		= resultInfo["AttackCount"];	
			enemy.mAttackType 		= resultInfo["AttType"];
			enemy.mEnemyType 		= resultInfo["Type"];
			enemy.mDamageDown		= mDamageDownValue;
			enemy.mMagicDamageDown	= mMagicDamageDownValue;
			enemy.mIsDevilStage		= mIsDavilStage;
			enemy.mIsHeaven			= mIsHeaven;
			
			// 이벤트에 의한 처리
			if(christmasEvent == "Y")	
			{
				// Marks the boss with its event flag, which EnemyDie uses for the chest and reward
				// rules.
				enemy.mChristmasBoss = true;
			}
			else if(newyearEvent == "Y")
			{
				enemy.mNewYearBoss = true;
			}
			else if(halloweenEvent == "Y")
			{
				enemy.mHalloweenBoss = true;
			}
			else if(valentineEvent == "Y")
			{
				enemy.mValentineBoss = true;
			}
			else if(goblinEvent == "Y")
			{
				enemy.mGoblinBoss = true;
			}
			else if(quartzEvent == "Y")
			{
				enemy.mQuartzBoss = true;
			}
		
			// 스킬 쿨타임 처리
			if(resultInfo["SkillPer"] != "NULL")
			{
				enemy.mSkillPer			= int.Parse(resultInfo["SkillPer"]);
				for(int i=0; i<mHeroObj.Count ; ++i)
				{
					if(mHeroObj[i] != null)
					{
						csHeroBase tempHero = mHeroObj[i].GetComponent<csHeroBase>();
						if(tempHero.mHeroKey == "Hero_76")
						{
							if(tempHero.mSkillKey_1 == "Skill_63" || tempHero.mSkillKey_1 == "Skill_63")
							{
								enemy.mSkillPer /= 2;
							}
						}
					}
				}
			}

			obj.transform.position = new Vector3(0f, 0.02f, 0f);
			enemy.mDirection = false;
		
			Sprite sprite = enemy.mAnimation.mMoveSprite[0];
			float spriteHeight = sprite.rect.height;
			spriteHeight *= 0.01f;
			spriteHeight /= 2.5f;
		
			enemy.mSprite.sprite = sprite;
			enemy.mHpBarPos.transform.position = new Vector3(obj.transform.position.x, spriteHeight, 0f);
		
			// HP바 오브젝트
			GameObject hpbar = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/BossHpBar", string.Empty);
			hpbar.transform.parent = mHeroHpbarPanel;
			hpbar.transform.localScale = new Vector3(1f,1f,1f);
			hpbar.GetComponent<csHeroProgressBarController>().target = enemy.mHpBarPos.transform;
			hpbar.GetComponent<csHeroProgressBarController>().gameCamera = mMainCam;
			hpbar.GetComponent<csHeroProgressBarController>().uiCamera = mUiCam;
			enemy.mHpBar = hpbar.GetComponent<csHeroProgressBarController>();
			
			hpbar.GetComponent<csHeroProgressBarController>().mMaxHpLabl.text = "/ " + maxHp.ToString();
			hpbar.GetComponent<csHeroProgressBarController>().mHpLabel.text = maxHp.ToString();
		
			if(mSkill81AttSpdDown) enemy.mAttackSpeed ++;
			mEnemyContainer.Add(obj);
				
			enemy.Start();
			return true;
		}
		else
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_579"), 3f);
			return false;
		}
	}

	/// <summary>
	/// Raises or lowers attack speed by one on every enemy already present. Enemies spawned while
	/// it is raised get the same step as they spawn.
	/// </summary>
	public void EnemyAttSpdDonwSetting(bool _state)
	{
		// Applies only when the state changes, so repeated calls with the same state do not stack.
		// Null entries and entries without csEnemyBase are skipped.
		if(mSkill81AttSpdDown != _state)
		{
			mSkill81AttSpdDown = _state;
			for(int i=0 ; i< mEnemyContainer.Count; i++)
			{
				if(mEnemyContainer[i] != null)
				{
					csEnemyBase enemy = mEnemyContainer[i].GetComponent<csEnemyBase>();
					if(enemy != null)
					{
						if(_state == true)
						{
							enemy.mAttackSpeed ++;
						}
						else
						{
							enemy.mAttackSpeed --;							
						}
					}
				}
			}
		}
	}

	private void CreateBoxButton(string _class, int _mapNumber, string _mapName, float _posX = 0, bool _button = true)
	{
		// With _button true, a chest button is placed under the chest anchor and moved to world x
		// _posX, keeping the anchor's y and z. With _button false, BoxGet is called directly.
		if(_button == true)
		{
			GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ChestButton", string.Empty);	
			obj.transform.parent = mMainController.mChestAnchor;
			obj.transform.localScale = new Vector3(1f,1f,1f);
										
			Vector3 temp = new Vector3(0f,0f,0f);
			obj.transform.localPosition = temp;
			temp = obj.transform.position;
			temp.x = _posX;
			obj.transform.position = temp;						
			
			// Some classes force the art map: SS uses 7, W uses 8, X, XX and Y use 0, and J_E and
			// J_D use 11. Other classes keep the caller's map.
			int tempNumber = _mapNumber;
			if(_class == "SS")
			{
				tempNumber = 7;
			}
			else if(_class == "W")
			{
				tempNumber = 8;
			}
			else if(_class == "X" || _class == "XX" || _class == "Y")
			{
				tempNumber = 0;
			}
			else if(_class == "J_E" || _class == "J_D")
			{
				tempNumber = 11;
			}
			obj.GetComponent<csChestButtonSetting>().SettingImage(_class, tempNumber, _mapName);
			
			obj.GetComponent<csChestButtonSetting>().mMainController = mMainController;
		}
		else
		{
			// 보물 상자 구입 팝업
			mMainController.BoxGet(null, _class, _mapNumber, _mapName, false);
		}
	}
}
