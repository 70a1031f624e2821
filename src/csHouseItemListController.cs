/*
 * Lists the house items in a popup. The inventory opens in rows of seven cells,
 * HouseItemInventoryCount says how many rows are open, and RefreshHouseItem fills the cells from
 * csGameInfoController in index order. Buying another row costs gems at a rising price, and a
 * successful purchase redraws this popup's and the main controller's balances and the grid.
 * Selecting an item opens an info panel registered on the popup controller, and closing shuts that
 * panel before this popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class csHouseItemListController : csPopupBase
{
    public List<csHouseItemInfo> mItemList = new List<csHouseItemInfo>();
    public List<GameObject> mCoverObj = new List<GameObject>();
    public List<UILabel> mLockPrice = new List<UILabel>();
    public UILabel mGemLabel;
    public UILabel mRainbowLabel;
    
    public UILabel mCountLabel;
    
    /// <summary>
    /// Redraws the grid and balances each time the popup becomes active.
    /// </summary>
    void OnEnable()
    {
        RefreshHouseItem();
        RefreshCharge();
    }
    
    public void RefreshCharge()
    {
        mGemLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem");
        mRainbowLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentRainBow");
    }
    
    public void RefreshHouseItem()
    {
        // Hides the cover of each unlocked row, so mCoverObj needs at least as many entries as
        // open rows, and mItemList needs seven cells per open row.
        int _slot = int.Parse( csCashItemInfoManager.GetInstance().GetItemCount("HouseItemInventoryCount") );
        for( int k = 0; k < _slot; k++ )
        {
            mCoverObj[k].SetActive( false );
        }
            
        _slot = _slot * 7;
        
        int _count = int.Parse( csGameInfoController.GetInstance().GetItemCount("HouseItem") );
		mCountLabel.text = LO.UILabelString("Text_1_356") + " ( "+_count.ToString()+"/"+_slot.ToString()+" )";
        
        // The first _count cells show items in stored order and the remaining open cells show as
        // locked; cells beyond _slot are left untouched.
        for( int k = 0; k < _slot; k++ )
        {
            if( _count > k )
            {
                Dictionary<string, string> _dic = csGameInfoController.GetInstance().GetItemInfo("HouseItem", k);
                Dictionary<string, string> _itemInfo = csGameInfoController.GetInstance().GetItemXmlInfo("Item", _dic["Key"] );
                mItemList[k].RefreshItemInfo( false, k, _itemInfo["Icon"], _itemInfo["Class"], _dic["Level"] );
            }
            else
            {
                mItemList[k].RefreshItemInfo( true, 0, string.Empty, string.Empty, string.Empty );
            }
        }
        
        // The price of the next row in gems, with n = open rows - 1, is 40 + 20n while n is below
        // 4, then 150 + 50(n-4). E.g. 1 open row costs 40, 4 rows 100, 5 rows 150 and 7 rows 250.
        // ButtonActionSlotOpen repeats this formula.
        int _count01 = int.Parse( csCashItemInfoManager.GetInstance().GetItemCount("HouseItemInventoryCount") );
        _count01--;
        int _currentPrice =  40 + (_count01 * 20);
        if( _count01 >= 4 )
        {
            _currentPrice = 150;
            _currentPrice += (_count01 - 4) * 50;
        }
        
        for( int k = 0; k < mLockPrice.Count; k++ )
        {
            mLockPrice[k].text = _currentPrice.ToString();
        }
    }
    
    public void ButtonActionSlotOpen()
    {
        if( csTimerCheckedUtill.GetInstance().CheckNetwork() == true )
        {
            int _count = int.Parse( csCashItemInfoManager.GetInstance().GetItemCount("HouseItemInventoryCount") );
            _count--;
            int _currentPrice =  40 + (_count * 20);
            if( _count >= 4 )
            {
                _currentPrice = 150;
                _currentPrice += (_count - 4) * 50;
            }
            
            // The purchase goes through only with enough CurrentGem, and the gems are taken off
            // before the row count is raised.
            int _money = int.Parse( csCashItemInfoManager.GetInstance().GetItemCount( "CurrentGem" ) );
            if( _money >= _currentPrice )
            {
                csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", _currentPrice.ToString(), false );
                csCashItemInfoManager.GetInstance().AddItemCount("HouseItemInventoryCount", "1", false );
                
                RefreshCharge();
                mMainController.RefreshCharge();
                RefreshHouseItem();
            }
            else
            {
                mMainController.ShowSysMessage( LO.UILabelString("Text_1_127"), 3.0f );
            }
        }
    }
    
    public void ShowItemInfo( int _index )
    {
        GameObject _obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ItemInfo_Panel", string.Empty );
        _obj.transform.parent = mMainController.mAnchor_Center;
        _obj.transform.localScale = new Vector3(1,1,1);
        _obj.transform.position = Vector3.zero;
        
        _obj.GetComponent<csItemInfoController>().mMainController = mMainController;
        _obj.GetComponent<csItemInfoController>().mItemController = mMainController.mItemButtonController;
        _obj.GetComponent<csItemInfoController>().ShowItemInfo( _index, true, false );
        _obj.GetComponent<csItemInfoController>().mHouseItemController = this;
        
        // Registering the panel lets ButtonActionClose send a close to the panel first.
        mMainController.mPopupController.mItemInfoController = _obj.GetComponent<csItemInfoController>();
        mMainController.mPopupState = true;
    }
    
    /// <summary>
    /// While an item info panel is registered, Close only asks that panel to exit; with none
    /// registered it clears the popup state and destroys this popup.
    /// </summary>
    public override void ButtonActionClose()
    {
        if( mMainController.mPopupController.mItemInfoController != null )
        {
            mMainController.mPopupController.mItemInfoController.ButtonActionExit();   
        }
        else
        {
            mMainController.mPopupState = false;
            mMainController.mPopupController.ResetState();
            Destroy(this.gameObject);
        }
    }
}
