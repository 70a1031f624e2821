/*
 * Drives the map-selection list. It reads the current map and stage from csPlayerSecure, paints
 * each map slot as current, ready, waiting or locked, and turns button events into map moves,
 * special-mode entries or a trip to the house scene. Map numbers are stored one-based as
 * "Number_N" under MapNumber, while the per-map keys "MapState_K" use the zero-based K = map - 1,
 * so each write subtracts or adds one. A normal move starts in Listener, which runs the transition
 * and schedules MapMove half a second later. MapMove then commits the new map and calls
 * RefreshList, while GoldMineMapEnter commits a move to map 11 with no delay.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System;

public class csMapButtonController : csEventReceiver {

	public UILabel mCastleCount;
	public csMainGameController mMainController;
	public GameObject mBlackCoverAnim;
	public GameObject mLoading;
	public Animator mSceneMoveAnim;

	/// <summary>
	/// These are parallel per-slot lists: index i of each list belongs to the same map slot.
	/// RefreshList walks mIngObj.Count slots, so every other list needs at least that many entries.
	/// </summary>
	public List<GameObject> mIngObj = new List<GameObject>();
	public List<GameObject> mWaitObj = new List<GameObject>();
	public List<GameObject> mReadyObj = new List<GameObject>();
	public List<GameObject> mNotObj = new List<GameObject>();
	public List<GameObject> mMapInfoObj = new List<GameObject>();
	public List<UILabel> mMapNameLabel = new List<UILabel>();
	/// <summary>
	/// Per-slot button components; slot 8's entry also receives the gold mine popup and runs its
	/// timer setup.
	/// </summary>
	public List<csMapButtonList> mMapListButton = new List<csMapButtonList>();

	public UIScrollView mScrollView;

	/// <summary>
	/// One-based number of the map the player is on, loaded from MapNumber. GoldMineMapEnter sets
	/// it to 11, and several checks below refuse actions while it is 7, 8, 11, 12, 20, 30 or 40.
	/// </summary>
	public int mCurrentMapIndex;
	int mCurrentStageIndex;
	/// <summary>
	/// Zero-based slot chosen in Listener, read later by MapMove.
	/// </summary>
	int mSelectMapIndex;
	/// <summary>
	/// Set only by ButtonActionHouseMove; decides whether the MoveMent event loads the house scene
	/// or just hides the animation object.
	/// </summary>
	bool mSceneMoveState = false;
	/// <summary>
	/// Display names by slot; the last entry doubles as the name shown on locked slots.
	/// </summary>
	List<string> mMapName = new List<string>();
	/// <summary>
	/// Loads saved progress and paints the list; CustomStart already refreshes once, so the list is
	/// painted twice on start.
	/// </summary>
	void Start ()
	{
		CustomStart();
		RefreshList();
	}
	void OnEnable()
	{

	}
	public void CustomStart()
	{
		// Eleven names in slot order; RefreshList reads mMapName[i] by slot, so this order must
		// match the slot objects.
		mMapName.Add(LO.UILabelString("Text_1_136"));
		mMapName.Add(LO.UILabelString("Text_1_137"));
		mMapName.Add(LO.UILabelString("Text_1_138"));
		mMapName.Add(LO.UILabelString("Text_1_139"));
		mMapName.Add(LO.UILabelString("Text_1_140"));
		mMapName.Add(LO.UILabelString("Text_1_141"));
		mMapName.Add(LO.UILabelString("Text_1_362"));
		mMapName.Add(LO.UILabelString("Text_1_373"));
		mMapName.Add(LO.UILabelString("Text_1_49"));
		mMapName.Add(LO.UILabelString("Text_1_112"));
		mMapName.Add(LO.UILabelString("Text_1_142"));

		// Resets the scroll view to its start position.
		mScrollView.SetDragAmount(0, 0, false);
		// The saved value looks like "Number_3"; stripping the prefix leaves 3. An empty value
		// falls back to map 1, and any other non-numeric text makes int.Parse throw.
		string MapIndex = csPlayerSecure.GetInstance().GetString("MapNumber");		
		MapIndex = MapIndex.Replace("Number_", string.Empty);
		
		if(MapIndex == string.Empty)
		{
			MapIndex = "1";
		}
		mCurrentMapIndex = int.Parse(MapIndex);
		
		// Same decoding for the stage number, also defaulting to 1.
		string StageIndex = csPlayerSecure.GetInstance().GetString("StageNumber");
		StageIndex = StageIndex.Replace("Number_", string.Empty);
		
		if(StageIndex == string.Empty)
		{
			StageIndex = "1";
		}
		mCurrentStageIndex = int.Parse(StageIndex);
		RefreshList();
		
	}
	/// <summary>
	/// Paints every slot from saved state, and the first matching case wins: current map, then
	/// "Ready", then "Wait", then the forced-ready slots 8 and 9, slot 0, "Battle", and finally the
	/// clear flag. Only a slot that fails all of these is drawn locked, with its info hidden.
	/// </summary>
	public void RefreshList()
	{
		for(int i=0; i<mIngObj.Count; ++i)
		{
			// Slots 8 and 9 read state keys 10 and 11. Slot 8 is therefore the one shown as
			// current when mCurrentMapIndex is 11, because test 10 equals 11 - 1.
			int test = i;
			if(i == 8)
			{
				test = 10;
			}
			else if(i == 9)
			{
				test = 11;
			}
			string State = csPlayerSecure.GetInstance().GetString("MapState_"+test.ToString());
						
			// Current map: only the in-progress object is shown.
			if(test == (mCurrentMapIndex-1))
			{
				mMapNameLabel[i].text = mMapName[i];
				mIngObj[i].SetActive(true);
				mWaitObj[i].SetActive(false);
				mReadyObj[i].SetActive(false);
				mNotObj[i].SetActive(false);				
				mMapInfoObj[i].SetActive(true); 
			}
			else if(State == "Ready")
			{
				mMapNameLabel[i].text = mMapName[i];
				mIngObj[i].SetActive(false);
				mWaitObj[i].SetActive(false);
				mReadyObj[i].SetActive(true);
				mNotObj[i].SetActive(false);
				mMapInfoObj[i].SetActive(true);
			}
			else if(State == "Wait")
			{
				mMapNameLabel[i].text = mMapName[i];
				mIngObj[i].SetActive(false);
				mWaitObj[i].SetActive(true);
				mReadyObj[i].SetActive(false);
				mNotObj[i].SetActive(false);
				mMapInfoObj[i].SetActive(true);
				// Waiting slots also start their button's timer.
				mMapListButton[i].TimeStart();
			}
			else if(i == 9)
			{
				// If slot 8 or 9 has neither a Ready nor a Wait state, it is saved as Ready here,
				// so the next refresh takes the Ready branch.
				csPlayerSecure.GetInstance().SetString("MapState_"+test.ToString(), "Ready");
				mMapNameLabel[i].text = mMapName[i];
				mIngObj[i].SetActive(false);
				mWaitObj[i].SetActive(false);
				mReadyObj[i].SetActive(true);
				mNotObj[i].SetActive(false);
				mMapInfoObj[i].SetActive(true);
			}
			else if(i == 8)
			{
				csPlayerSecure.GetInstance().SetString("MapState_"+test.ToString(), "Ready");
				mMapNameLabel[i].text = mMapName[i];
				mIngObj[i].SetActive(false);
				mWaitObj[i].SetActive(false);
				mReadyObj[i].SetActive(true);
				mNotObj[i].SetActive(false);
				mMapInfoObj[i].SetActive(true);
			}
			else if(i == 0) // 아고라
			{
				mMapNameLabel[i].text = mMapName[i];
				mIngObj[i].SetActive(false);
				mWaitObj[i].SetActive(false);
				mReadyObj[i].SetActive(true);
				mNotObj[i].SetActive(false);
				mMapInfoObj[i].SetActive(true);
			}
			else if(State == "Battle")
			{
				mMapNameLabel[i].text = mMapName[i];
				mIngObj[i].SetActive(false);
				mWaitObj[i].SetActive(false);
				mReadyObj[i].SetActive(true);
				mNotObj[i].SetActive(false);
				mMapInfoObj[i].SetActive(true);
			}
			else
			{  
				// Falls back to the clear flag, keyed by slot index i. Here i equals test, because
				// slots 8 and 9 never reach this branch; only "Y" unlocks the slot.
				string ClearState = csPlayerSecure.GetInstance().GetString("MapClearState_"+i.ToString());
				if(ClearState == "Y")
				{
					mMapNameLabel[i].text = mMapName[i];
					mIngObj[i].SetActive(false);
					mWaitObj[i].SetActive(false);
					mReadyObj[i].SetActive(true);
					mNotObj[i].SetActive(false);
					mMapInfoObj[i].SetActive(true);
				}
				else
				{
					// Locked slots show the last name in mMapName instead of their own.
					mMapNameLabel[i].text = mMapName[(mMapName.Count - 1)];
					mIngObj[i].SetActive(false);
					mWaitObj[i].SetActive(false);
					mReadyObj[i].SetActive(false);
					mNotObj[i].SetActive(true);
					mMapInfoObj[i].SetActive(false);
				}
			}
		}
	}
	/// <summary>
	/// Moves straight to the gold mine, map 11, at _level. The old map is saved as previous and set
	/// to Wait, key 10 becomes Battle, and the map and stage are persisted. Enemies are then
	/// cleared, and the list repaints so slot 8 shows as current before the cover and loading
	/// screen appear.
	/// </summary>
	public void GoldMineMapEnter(string _level)
	{		
		csBGMManager.PlayEffect ("Sound_0_14_next_map");
		// Stops any pending CreateEnemySetting call scheduled on this component, so it cannot fire
		// after the switch.
		if(IsInvoking("CreateEnemySetting"))
		{
			CancelInvoke("CreateEnemySetting");
		}
		csPlayerSecure.GetInstance().SetString("AgoMapNumber", "Number_"+(mCurrentMapIndex-1).ToString());		
		csPlayerSecure.GetInstance().SetString("MapState_"+(mCurrentMapIndex-1).ToString(), "Wait");
		csPlayerSecure.GetInstance().SetString("MapState_10", "Battle");	
		mCurrentMapIndex = 11;
		csPlayerSecure.GetInstance().SetString("MapNumber", "Number_11");
		csPlayerSecure.GetInstance().SetString ("StageNumber", "Number_1");
		// Stored as "Level_" plus the argument, e.g. "Level_3" for _level "3".
		csPlayerSecure.GetInstance().SetString("GoldMineLevel", "Level_"+_level);
		mMainController.mEnemyCreateController.mMapChange = true;
		mMainController.mEnemyCreateController.mBossCreating = false;
		mMainController.mEnemyCreateController.EnemyAllDelete(true, false);
		mMainController.mEnemyCreateController.RefreshTime();					
		RefreshList();
		mBlackCoverAnim.SetActive(true);
		mLoading.SetActive(true);
	}
	/// <summary>
	/// Handles button events; _info["RESULT"] carries the clicked slot's index and defaults to 0
	/// when absent. A non-numeric value makes int.Parse throw.
	/// </summary>
	public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		int ButtonIndex = 0;
		if(_info != null)
		if (_info.ContainsKey ("RESULT")) 
		{
			ButtonIndex = int.Parse(_info["RESULT"]);					
		}		
		// On a ready slot, normal maps below index 6 move the player, and indices 10, 11, 20, 30
		// and 40 start special modes. While the player is on map 12, 20 or 40, the click instead
		// gives up the current run.
		if(_tag == "ButtonReady")
		{
			csBGMManager.PlayEffect ("Sound_0_01_button1");
			if(mCurrentMapIndex != 12 && mCurrentMapIndex != 20 && mCurrentMapIndex != 40)
			{
				if(ButtonIndex < 6)
				{
					// Leaving map 7 or 8: its state goes back to Ready, every hero returns to the
					// bottom slot, and the dungeon rank is set to "M" for map 7 or "C" for map 8.
					if(mCurrentMapIndex == 7 || mCurrentMapIndex == 8) // 용맹의궁전 아고라 맵 이동
					{
						csPlayerSecure.GetInstance().SetString("MapState_"+(mCurrentMapIndex-1).ToString(), "Ready");
						// Iterates over a copy, so changes to mHeroObj during the loop cannot
						// disturb the iteration.
						var TempList = new List<GameObject>(mMainController.mEnemyCreateController.mHeroObj);
						for(int i=0;i<TempList.Count;++i)
						{
							TempList[i].GetComponent<csHeroBase>().InBottomSlot();
						}						
						if(mCurrentMapIndex == 7)
						{
							mMainController.mEnemyCreateController.DungeonRankSet("M", false);
						}
						else
						{
							mMainController.mEnemyCreateController.DungeonRankSet("C", false);
						}
					}					
					mMainController.mEnemyCreateController.InvokeTimeStop();				
					// Counts map moves as "Count_N"; an empty value starts at 0, so the first move
					// stores "Count_1".
					string MapMoveCount = csPlayerSecure.GetInstance().GetString("MapMoveCount");
					
					MapMoveCount = MapMoveCount.Replace("Count_", string.Empty);
					
					if (MapMoveCount == string.Empty)
					{
						MapMoveCount = "0";
					}
		
					int CountIndex = int.Parse(MapMoveCount);
					++ CountIndex;			
					csPlayerSecure.GetInstance().SetString("MapMoveCount", "Count_"+CountIndex.ToString());
		
					// The first visit to a slot plays its story scene instead. StorySceneNumber is
					// one-based, so slot 2 stores "Number_3", and the flag is set before loading
					// so the next click moves normally. This path does not write MapNumber.
					string StoryState = csPlayerSecure.GetInstance().GetString("StoryState_"+ButtonIndex.ToString());
					if(StoryState != "Y")
					{
						csPlayerSecure.GetInstance ().SetString ("StorySceneNumber", "Number_" + (ButtonIndex+1).ToString ());
						csPlayerSecure.GetInstance().SetString("StoryState_"+ButtonIndex.ToString(), "Y");					
						Application.LoadLevel("SceneStory");
					}			
					else
					{
						csBGMManager.PlayEffect ("Sound_0_14_next_map");
						mBlackCoverAnim.SetActive(true);
						mLoading.SetActive(true);
						mMainController.mEnemyCreateController.mMapChange = true;
						mMainController.mEnemyCreateController.mBossCreating = false;
						mMainController.mEnemyCreateController.EnemyAllDelete(false, false);
						// MapMove runs 0.5 s later and reads mSelectMapIndex, which the next line
						// sets before that happens.
						Invoke("MapMove", 0.5f);
						mSelectMapIndex = ButtonIndex;					
					}				
				}
				else
				{				
					// Each special mode has its own set of current maps on which entry is refused
					// with a message. Any other index of 6 or more does nothing beyond the click
					// sound.
					if(ButtonIndex == 10)
					{	
						if(mCurrentMapIndex != 7 && mCurrentMapIndex != 8 && mCurrentMapIndex != 11 && mCurrentMapIndex != 20 && mCurrentMapIndex != 30 && mCurrentMapIndex != 40)
						{		
							mMainController.mPopupState = true;
							// Builds the gold mine entry popup under the centre anchor, links it
							// back to this controller, registers it as mPopupBase_1, and hands it
							// to slot 8's button, which sets up its timer.
							GameObject GoldMineEnter = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString ("ui/GoldMineEnterPanel", string.Empty);
							GoldMineEnter.transform.parent = mMainController.mAnchor_Center;
							GoldMineEnter.transform.localScale = new Vector3(1f, 1f, 1f);
							GoldMineEnter.transform.position = Vector3.zero;
							GoldMineEnter.GetComponent<csGoldMineEnterController>().mMapController = this;
							mMainController.mPopupController.mPopupBase_1 = GoldMineEnter.GetComponent<csGoldMineEnterController>();
							mMapListButton[8].mGoldMineEnterPopup = GoldMineEnter.GetComponent<csGoldMineEnterController>();
							mMapListButton[8].GoldMineTimeSetting();
						}
						else
						{
							mMainController.ShowSysMessage(LO.UILabelString("Text_1_259"), 3f); // 현재는 입장할수 없습니다.
							return;
						}
					}
					else if(ButtonIndex == 11)
					{						
						if(mCurrentMapIndex != 7 && mCurrentMapIndex != 11 && mCurrentMapIndex != 8 && mCurrentMapIndex != 20 && mCurrentMapIndex != 30  && mCurrentMapIndex != 40)
						{
							mMainController.mEnemyCreateController.ButtonActionCastleBattle();
						}
						else
						{
							mMainController.ShowSysMessage(LO.UILabelString("Text_1_259"), 3f); // 현재는 입장할수 없습니다.
						}
					}
					else if(ButtonIndex == 20)
					{	
						if(mCurrentMapIndex != 7 && mCurrentMapIndex != 11 && mCurrentMapIndex != 8 && mCurrentMapIndex != 30 && mCurrentMapIndex != 20)
						{
							mMainController.mEnemyCreateController.ButtonActionChristmasBattle();
						}
						else
						{
							mMainController.ShowSysMessage(LO.UILabelString("Text_1_259"), 3f); // 현재는 입장할수 없습니다.
						}
					}
					else if(ButtonIndex == 30)
					{	
						if(mCurrentMapIndex != 7 && mCurrentMapIndex != 11 && mCurrentMapIndex != 10 && mCurrentMapIndex != 8 && mCurrentMapIndex != 20 && mCurrentMapIndex != 30)
						{					
							mMainController.mEnemyCreateController.ButtonActionLuckyBox();
						}
						else
						{
							mMainController.ShowSysMessage(LO.UILabelString("Text_1_259"), 3f); // 현재는 입장할수 없습니다.
						}
					}
					else if(ButtonIndex == 40)
					{	
						if(mCurrentMapIndex != 7 && mCurrentMapIndex != 11 && mCurrentMapIndex != 8 && mCurrentMapIndex != 30 && mCurrentMapIndex != 40)
						{		
							mMainController.mEnemyCreateController.ButtonActionGoldTopBattle();
						}
						else
						{
							mMainController.ShowSysMessage(LO.UILabelString("Text_1_259"), 3f); // 현재는 입장할수 없습니다.
						}
					}
				}
			}
			else // 다른맵 이동 도중 클릭
			{
				// On maps 12, 20 or 40, a normal slot records a give-up and stores its target as
				// "Map_" plus the index, e.g. "Map_3", then calls TowerGiveUp. Indices 6, 7, 8,
				// 10, 11, 20, 30 and 40 are refused instead.
				if(ButtonIndex != 10 && ButtonIndex != 11 && ButtonIndex != 6 && ButtonIndex != 7 && ButtonIndex != 8 && ButtonIndex != 20 && ButtonIndex != 30 && ButtonIndex != 40) // 던전불가
				{
					csPlayerSecure.GetInstance().SetString("WaveGiveUpState", "Y");
					csPlayerSecure.GetInstance().SetString("WaveGiveUpChangeMap", "Map_"+ButtonIndex.ToString());
					mMainController.mEnemyCreateController.TowerGiveUp();
				}
				else
				{
					mMainController.ShowSysMessage(LO.UILabelString("Text_1_259"), 3f); // 현재는 입장할수 없습니다.
				}
			}
		}
		else if(_tag == "ButtonWait")
		{
			csBGMManager.PlayEffect ("Sound_0_01_button1");
			// Waiting slots react only for the gold mine, index 10, refused on maps 7, 8, 12, 20,
			// 30 and 40; any other index shows a message.
			if(ButtonIndex == 10)
			{
				if(mCurrentMapIndex != 7 && mCurrentMapIndex != 12 && mCurrentMapIndex != 8 && mCurrentMapIndex != 20 && mCurrentMapIndex != 30  && mCurrentMapIndex != 40)
				{
					mMainController.mPopupState = true;
					GameObject GoldMineEnter = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString ("ui/GoldMineEnterPanel", string.Empty);
					GoldMineEnter.transform.parent = mMainController.mAnchor_Center;
					GoldMineEnter.transform.localScale = new Vector3(1f, 1f, 1f);
					GoldMineEnter.transform.position = Vector3.zero;
					GoldMineEnter.GetComponent<csGoldMineEnterController>().mMapController = this;
					mMapListButton[8].mGoldMineEnterPopup = GoldMineEnter.GetComponent<csGoldMineEnterController>();
					mMapListButton[8].GoldMineTimeSetting();					
				}
				else
				{
					mMainController.ShowSysMessage(LO.UILabelString("Text_1_259"), 3f); // 현재는 입장할수 없습니다.
				}
			}
			else
			{
				mMainController.ShowSysMessage(LO.UILabelString("Text_1_130"), 3f); // 스테이지 3까지 클리어해주세요.
			}
		}
		else if(_tag == "ButtonIng")
		{
			csBGMManager.PlayEffect ("Sound_0_01_button1");
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_143"), 3f); // 현재 이 맵에 있습니다.
		}
		else if(_tag == "ButtonNot")
		{	
			csBGMManager.PlayEffect ("Sound_0_01_button1");
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_144"), 3f); // 이전 맵을 클리어하면 이동할수 있습니다.
		}
		else if(_tag == "MoveMent")
		{
			// Loads the house scene only if ButtonActionHouseMove has set mSceneMoveState;
			// otherwise it just hides the animation object.
			if(mSceneMoveState)
			{
				SceneManager.LoadScene("SceneHouse");
			}
			else
			{
				mSceneMoveAnim.gameObject.SetActive(false);
			}
		}
	}
	/// <summary>
	/// Starts the trip to the house scene. Until the tutorial flag reads "Y", the click goes to the
	/// tutorial listener instead, and on maps 7, 8, 11, 12, 20, 30 and 40 it is refused. The scene
	/// itself loads later, when a MoveMent event finds mSceneMoveState set.
	/// </summary>
	public void ButtonActionHouseMove()
	{
		string TutorialState = csPlayerSecure.GetInstance().GetString("TutorialSate");
		if(TutorialState != "Y")
		{
			mMainController.mTutorialListener.Listener("TutorialEnd", null);
			return;
		}
		if(mCurrentMapIndex != 11 && mCurrentMapIndex != 12 && mCurrentMapIndex != 7 && mCurrentMapIndex != 8 && mCurrentMapIndex != 20 && mCurrentMapIndex != 30 && mCurrentMapIndex != 40)
		{
			mSceneMoveState = true;
			csPlayerSecure.GetInstance().SetString("HouseState", "Y");
			mSceneMoveAnim.gameObject.SetActive(true);	
			mSceneMoveAnim.SetTrigger("On");
		}
		else
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_259"), 3f); // 현재는 입장할수 없습니다.
		}
	}
	/// <summary>
	/// Commits the move scheduled by Listener. The map being left is saved as previous and set to
	/// Wait, or to Ready for maps 7 and 8; the chosen slot becomes Battle, and its one-based number
	/// is persisted with stage 1. For example, on map 1, choosing slot 2 writes MapState_0 Wait,
	/// MapState_2 Battle and Number_3.
	/// </summary>
	void MapMove()
	{
		csPlayerSecure.GetInstance().SetString("AgoMapNumber", "Number_"+(mCurrentMapIndex-1).ToString());
		if(mCurrentMapIndex != 7 && mCurrentMapIndex != 8)
		{
			csPlayerSecure.GetInstance().SetString("MapState_"+(mCurrentMapIndex-1).ToString(), "Wait");
		}
		else if(mCurrentMapIndex == 7 || mCurrentMapIndex == 8)
		{
			csPlayerSecure.GetInstance().SetString("MapState_"+(mCurrentMapIndex-1).ToString(), "Ready");
		}		
		csPlayerSecure.GetInstance().SetString("MapState_"+mSelectMapIndex.ToString(), "Battle");	
		mCurrentMapIndex = mSelectMapIndex+1;
		csPlayerSecure.GetInstance().SetString("MapNumber", "Number_"+(mSelectMapIndex+1).ToString());
		csPlayerSecure.GetInstance().SetString ("StageNumber", "Number_1");
		RefreshList();
		// Map 12 is not built through CreateMap.
		if(mCurrentMapIndex != 12)
		{
			mMainController.mEnemyCreateController.CreateMap();
		}
	}
}
