/*
 * Shows four automation toggles and lets the player switch them. By index they are auto skill,
 * hero speed-up, auto gold and auto box, and each index pairs mOnObjList[i] and mOffObjList[i]
 * with the stored flag mAutoStateKey[i], where "Y" means on. Turning on auto skill or speed-up can
 * open a "ui/SlotExtendPanel" confirmation that has this popup as its listener. Its reply tags
 * reach Listener, which either records UnityAddState and shows a Unity ad or grants the effect
 * directly. On maps 7 and 12 those two toggles show a message instead of a panel.
 */
using UnityEngine;
using System.Collections.Generic;
public class csAutoPopupController : csPopupBase {

	public List<GameObject>							mOnObjList = new List<GameObject>( );
	public List<GameObject>							mOffObjList = new List<GameObject>( );

	List<string>									mAutoStateKey = new List<string>( );

	void OnEnable ( )
	{
		mAutoStateKey.Add( "SkillAutoState" );
		mAutoStateKey.Add( "HeroSpeedUpState" );
		mAutoStateKey.Add( "GetGoldAutoState" );
		mAutoStateKey.Add( "GetBoxAutoState" );

		// Keys are added before RefreshList because it indexes mAutoStateKey by the toggle index.
		RefreshList( );
	}

	void RefreshList( )
	{
		// The loop is bounded by mOnObjList.Count, so mAutoStateKey and mOffObjList need at least
		// that many entries in the same order.
		for( int i = 0, max = mOnObjList.Count; i < max; ++i )
		{
			string autoState = csPlayerSecure.GetInstance().GetString( mAutoStateKey[i] );
			if( autoState == "Y" )
			{
				mOnObjList[i].SetActive( true );
				mOffObjList[i].SetActive( false );
			}
			else
			{
				mOnObjList[i].SetActive( false );
				mOffObjList[i].SetActive( true );
			}
		}
	}

	public override void Listener( string _tag = "" , Dictionary<string , string> _info = null , Transform _transform = null )
	{
		// The two if/else chains are independent, so a tag matches at most one branch, and the
		// "No" tags fall through with no action.
		if( _tag == "UnityAdsSpeddUpYes" )
		{
			// The Yes tags only record which reward is pending in UnityAddState before the ad is
			// shown, and the toggle view is not changed here.
			csPlayerSecure.GetInstance().SetString( "UnityAddState" , "HeroSpeedUp" );
			csSolrofenInAppManager.GetInstance().ShowUnityAD( );
		}
		else if( _tag == "UnityAdsSpeddUpYes_NoHave" )
		{
			// With no ad ready, speed-up is granted at once with "Time_1200", the same steps
			// ButtonAction_2_On takes when HeroSpeedUpState_Always is "Y".
			csPlayerSecure.GetInstance().SetString( "HeroSpeedUpState" , "Y" );
			csPlayerSecure.GetInstance().SetString( "HeroSpeedUpTime" , "Time_1200" );
			mMainController.RefreshHeroSpeedUp( true );

			csPlayerSecure.GetInstance().SetString( "EventSlot_1" , "Y" );
			mOnObjList[ 1 ].SetActive( true );
			mOffObjList[ 1 ].SetActive( false );
		}

		if( _tag == "UnityAddSkillYes" )
		{
			csPlayerSecure.GetInstance().SetString( "UnityAddState" , "AutoSkill" );
			csSolrofenInAppManager.GetInstance().ShowUnityAD( );
		}
		else if( _tag == "UnityAddSkillYes_NoHave" )
		{
			mMainController.AutoSkillUnityAdsOn( );
			mOnObjList[ 0 ].SetActive( true );
			mOffObjList[ 0 ].SetActive( false );
		}
	}

	public void ButtonAction_1_On( )
	{
		string continuityCount = csPlayerSecure.GetInstance().GetString( "SkillAutoUnityAds" );
		// When "SkillAutoUnityAds" is already "Y", auto skill turns on directly without any
		// confirmation panel.
		if( continuityCount != "Y" )
		{
			int mapNumber = 0;
			if( mMainController.mEnemyCreateController != null )
			{
				mapNumber = mMainController.mEnemyCreateController.mMapNumber;
			}
			if( mapNumber != 7 && mapNumber != 12  )
			{
				mMainController.mPopupState = true;
				GameObject tempObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString( "ui/SlotExtendPanel" , string.Empty );
				tempObj.transform.parent = mMainController.mAnchor_Center;
				// Position is set in world space after parenting, and the scale is reset to 1 so
				// the panel keeps its prefab size under the anchor.
				tempObj.transform.position = Vector3.zero;
				tempObj.transform.localScale = new Vector3( 1 , 1 , 1 );

				// The panel is stored in the first free slot of the popup controller. If all three
				// slots are taken, it is still shown but not recorded.
				if( mMainController.mPopupController.mPopupBase_1 == null )
				{
					mMainController.mPopupController.mPopupBase_1 = tempObj.GetComponent<csSlotBuyPopup>();
				}
				else if( mMainController.mPopupController.mPopupBase_2 == null )
				{
					mMainController.mPopupController.mPopupBase_2 = tempObj.GetComponent<csSlotBuyPopup>();
				}
				else if( mMainController.mPopupController.mPopupBase_3 == null )
				{
					mMainController.mPopupController.mPopupBase_3 = tempObj.GetComponent<csSlotBuyPopup>();
				}

				bool enableReadyUnityAd = csSolrofenInAppManager.GetInstance().GetEnableReadyUnityAD( );

				// The Yes tag chosen here decides whether Listener shows an ad or grants auto
				// skill directly.
				if( enableReadyUnityAd )
				{
					tempObj.GetComponent<csSlotBuyPopup>().SettingListener ( this ,  LO.UILabelString( "Text_1_256" ) , "UnityAddSkillYes" , "UnityAddSkillNo" , false );
				}
				else
				{
					tempObj.GetComponent<csSlotBuyPopup>().SettingListener ( this ,  LO.UILabelString( "Text_1_256" ) , "UnityAddSkillYes_NoHave" , "UnityAddSkillNo" , true  );
				}
			}
			else
			{
				mMainController.ShowSysMessage( LO.UILabelString( "Text_1_384" ) , 3f );
			}
		}
		else
		{
			csPlayerSecure.GetInstance().SetString( "SkillAutoState" , "Y" );
			mOnObjList[ 0 ].SetActive( true );
			mOffObjList[ 0 ].SetActive( false );
		}
	}

	public void ButtonAction_1_Off( )
	{
		// 자동 스킬 끊기
		mMainController.ButtonActionSkillOff( );

		mOnObjList[ 0 ].SetActive( false );
		mOffObjList[ 0 ].SetActive( true );
	}

	public void ButtonAction_2_On( )
	{
		string heroSpeedUpState = csPlayerSecure.GetInstance().GetString( "HeroSpeedUpState" );
		// If speed-up is already active, only a message is shown.
		if( heroSpeedUpState != "Y" )
		{
			string alwaysSpeedUpState = csPlayerSecure.GetInstance().GetString( "HeroSpeedUpState_Always" );

			// When the always flag is "Y", speed-up is granted without a panel or ad.
			if( alwaysSpeedUpState != "Y" )
			{
				int mapNumber = 0;
				if( mMainController.mEnemyCreateController != null )
				{
					mapNumber = mMainController.mEnemyCreateController.mMapNumber;
				}
				if( mapNumber != 7 && mapNumber != 12  )
				{
					GameObject tempObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString( "ui/SlotExtendPanel" , string.Empty );
					tempObj.transform.parent = mMainController.mAnchor_Center;
					tempObj.transform.localScale = new Vector3( 1 , 1 , 1 );
					tempObj.transform.position = Vector3.zero;

					string sTitle = LO.UILabelString( "Text_1_224" );

					bool enableReadyUnityAd = csSolrofenInAppManager.GetInstance().GetEnableReadyUnityAD( );

					if( enableReadyUnityAd )
					{
						tempObj.GetComponent<csSlotBuyPopup>().SettingListener ( this ,  LO.UILabelString( "Text_1_321" ) , "UnityAdsSpeddUpYes" , "UnityAdsSpeddUpNo" , false );
					}
					else
					{
						tempObj.GetComponent<csSlotBuyPopup>().SettingListener ( this ,  LO.UILabelString( "Text_1_321" ) , "UnityAdsSpeddUpYes_NoHave" , "UnityAdsSpeddUpNo" , false );
					}


					if( mMainController.mPopupController.mPopupBase_1 == null )
					{
						mMainController.mPopupController.mPopupBase_1 = tempObj.GetComponent<csSlotBuyPopup>();
					}
					else if( mMainController.mPopupController.mPopupBase_2 == null )
					{
						mMainController.mPopupController.mPopupBase_2 = tempObj.GetComponent<csSlotBuyPopup>();
					}
					else if( mMainController.mPopupController.mPopupBase_3 == null )
					{
						mMainController.mPopupController.mPopupBase_3 = tempObj.GetComponent<csSlotBuyPopup>();
					}
				}
				else
				{
					mMainController.ShowSysMessage( LO.UILabelString( "Text_1_384" ) , 3f );
				}
			}
			else
			{
				csPlayerSecure.GetInstance().SetString( "HeroSpeedUpState" , "Y" );
				csPlayerSecure.GetInstance().SetString( "HeroSpeedUpTime" , "Time_1200" );
				mMainController.RefreshHeroSpeedUp( true );

				csPlayerSecure.GetInstance().SetString( "EventSlot_1" , "Y" );
				mOnObjList[ 1 ].SetActive( true );
				mOffObjList[ 1 ].SetActive( false );
			}
		}
		else
		{
			mMainController.ShowSysMessage( LO.UILabelString( "Text_1_314" ) , 3f );
		}
	}

	public void ButtonAction_2_Off( )
	{
		// 히어로 광란 해제
		string heroSpeedUpState = csPlayerSecure.GetInstance().GetString( "HeroSpeedUpState" );
		// Acts only while speed-up is active. The stored flag is not written here, so ending it is
		// left to HeroSpeedUpTimeOut.
		if( heroSpeedUpState == "Y" )
		{
			mMainController.HeroSpeedUpTimeOut( );

			mOnObjList[ 1 ].SetActive( false );
			mOffObjList[ 1 ].SetActive( true );
		}
	}

	public void ButtonAction_3_On( )
	{
		string infoItem = csCashItemInfoManager.GetInstance().GetItemCount( "Item_06_Level" );
		// Auto gold needs a nonzero "Item_06_Level". The count is compared as a string, so only
		// the exact text "0" counts as not owned.
		if( infoItem != "0" )
		{
			// 골드 자동 습득
			csPlayerSecure.GetInstance().SetString( "GetGoldAutoState" , "Y" );

			if( mMainController.mEnemyCreateController != null )
			{
				// The enemy controller can be null, in which case only the stored flag and the
				// view change.
				mMainController.mEnemyCreateController.GetAutoGoldSetting( );
			}

			mOnObjList[ 2 ].SetActive( true );
			mOffObjList[ 2 ].SetActive( false );
		}
		else
		{
			mMainController.ShowSysMessage( LO.UILabelString( "Text_1_412" ), 3f );
		}
	}

	public void ButtonAction_3_Off( )
	{
		// 골드 자동 습득 셧다운
		csPlayerSecure.GetInstance().SetString( "GetGoldAutoState" , "N" );

		// Stops the running auto-gold behavior in the same guarded way it was started.
		if( mMainController.mEnemyCreateController != null )
		{
			mMainController.mEnemyCreateController.GetAutoGoldEnd( );
		}

		mOnObjList[ 2 ].SetActive( false );
		mOffObjList[ 2 ].SetActive( true );
	}

	public void ButtonAction_4_On( )
	{
		string infoItem = csCashItemInfoManager.GetInstance().GetItemCount( "Item_17_Level" );
		// Auto box needs a nonzero "Item_17_Level", and turning it on only stores the flag and
		// updates the view.
		if( infoItem != "0" )
		{
			// 상자 자동 습득
			csPlayerSecure.GetInstance().SetString( "GetBoxAutoState" , "Y" );

			mOnObjList[ 3 ].SetActive( true );
			mOffObjList[ 3 ].SetActive( false );
		}
		else
		{
			mMainController.ShowSysMessage( LO.UILabelString( "Text_1_413" ), 3f );
		}
	}

	public void ButtonAction_4_Off( )
	{
		// 상자 자동 습득 셧다운
		csPlayerSecure.GetInstance().SetString( "GetBoxAutoState" , "N" );

		mOnObjList[ 3 ].SetActive( false );
		mOffObjList[ 3 ].SetActive( true );
	}

	public override void ButtonActionClose( )
	{
		// 팝업 창닫기
		mMainController.mPopupState = false;
		mMainController.mPopupController.ResetState( );
		Destroy( this.gameObject );
	}


}
