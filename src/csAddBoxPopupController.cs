/*
 * Shows the add-box popup with gem and honor balances, a count label and five slot buttons.
 * RefreshList refreshes the labels and the item controller, then fills mListButton in three
 * passes. The passes are the boxes from the game info list, then empty opened slots up to the
 * opened-slot count, then purchasable slots up to five. Both close methods do nothing while
 * mCloseStat is false.
 */
using UnityEngine;
using System.Collections.Generic;

public class csAddBoxPopupController : csPopupBase {

	public csItemButtonController				mItemController;

	public UIScrollView							mScrollView;

	public UILabel								mGemLabel;
	public UILabel								mHonorLabel;
	public UILabel								mCountLabel;

	public List<csAddBoxList>					mListButton = new List<csAddBoxList> ();

	public bool									mCloseStat = true;

	void OnEnable( )
	{
		// Returns the list to its start position each time the popup is enabled.
		mScrollView.SetDragAmount( 0f , 0f , false );
	}

	public void RefreshCharge( )
	{
		mGemLabel.text = csCashItemInfoManager.GetInstance().GetItemCount ( "CurrentGem" ) ;
		mHonorLabel.text = csCashItemInfoManager.GetInstance().GetItemCount ( "CurrentHonor" ) ;
	}

	public void RefreshCount( )
	{
		string addCount = csPlayerSecure.GetInstance().GetString( "OpenAddBoxSlotCount" );
		// A stored value such as "Count_3" becomes "3", and an empty result falls back to one
		// opened slot.
		addCount = addCount.Replace( "Count_" , string.Empty );
		if( addCount == string.Empty )
		{
			addCount = "1";
		}
		string totalCount = csGameInfoController.GetInstance().GetItemCount( "AddBox" );
		mCountLabel.text = LO.UILabelString( "Text_1_249" ) +  " ( "+ totalCount +" / "+ addCount +" )";
	}

	public void RefreshList( )
	{
		RefreshCharge( );
		RefreshCount( );
		mItemController.RefreshAddBoxCount( );
		List<Dictionary<string , string>> infoList = csGameInfoController.GetInstance().GetItemTypeList( "AddBox" );
		int listCount = 0;
		string slotCount = csPlayerSecure.GetInstance().GetString( "OpenAddBoxSlotCount" );
		slotCount = slotCount.Replace( "Count_" , string.Empty );
		if( slotCount == string.Empty )
		{
			slotCount = "1";
		}

		// Example: two boxes and "Count_3" give buttons 0 and 1 with box info, button 2 as an
		// empty slot and buttons 3 and 4 as open slots. int.Parse throws a FormatException if the
		// stripped text is not a number.
		int sCount = int.Parse( slotCount );
		for( int i = 0; i < infoList.Count ; ++i )
		{
			mListButton[i].gameObject.SetActive( true );
			mListButton[i].mInfo = infoList[i];
			mListButton[i].mListIndex = i;
			mListButton[i].mIndex = i;
			mListButton[i].RefreshInfo( "Box" );
			mListButton[i].mMainController = this.mMainController;
			mListButton[i].mItemController = this.mItemController;
			listCount++;
		}

		// listCount carries over from the previous pass, so each pass starts at the first button
		// not yet set up.
		if( listCount < sCount )
		{
			for( int i = listCount ; i < sCount ; ++i )
			{
				mListButton[listCount].gameObject.SetActive( true );
				mListButton[listCount].mListIndex = listCount;
				mListButton[listCount].EmptySlot( );
				mListButton[listCount].mMainController = this.mMainController;
				mListButton[listCount].mItemController = this.mItemController;
				listCount++;
			}
		}

		if( listCount < 5 )
		{
			for( int i = listCount ; i < 5 ; ++i )
			{
				mListButton[listCount].gameObject.SetActive( true );
				mListButton[listCount].OpenSlot( );
				mListButton[listCount].mListIndex = listCount;
				mListButton[listCount].mMainController = this.mMainController;
				mListButton[listCount].mItemController = this.mItemController;
				listCount++;
			}
		}
	}

	public override void ButtonActionClose( )
	{
		// Passes false explicitly so the bool overload runs, because a call with no arguments
		// resolves to this override.
		if( mCloseStat ) ButtonActionClose( false );
	}

	public void ButtonActionClose( bool _popup = false )
	{
		if( mCloseStat )
		{
			mMainController.mPopupState = _popup;
			mMainController.mPopupController.ResetState( );
			Destroy( this.gameObject );
		}
	}
}
