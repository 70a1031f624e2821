/*
 * Shows one cell of the house-item inventory grid, either as a lock cover or as the item's icon,
 * grade background, colored grade letter and level; a press asks the list controller to open the
 * info popup for the cell's stored index.
 */
using UnityEngine;

public class csHouseItemInfo : MonoBehaviour
{
    public GameObject mUnLockObj;
    public GameObject mLockObj;
    public UISprite mItemSprite;
    public UILabel mItemClass;
	public UISprite mItemBgSprite;
    public UILabel mLevelLabel;
    
    public csHouseItemListController mController;
    
    private int mIndex = 0;
    
    /// <summary>
    /// A locked cell leaves mIndex at its previous value; only unlocked cells take the new index.
    /// </summary>
    public void RefreshItemInfo( bool _lock, int _index, string _item, string _class, string _level )
    {
        if( _lock == true )
        {
            mUnLockObj.SetActive( false );
            mLockObj.SetActive( true );
        }
        else
        {
            mUnLockObj.SetActive( true );
            mLockObj.SetActive( false );
            
            mIndex = _index;
            
            mItemSprite.spriteName = _item;
			mItemBgSprite.spriteName = "Item_Bg_"+_class;
            mItemClass.text = ConverterClass( _class );
            mLevelLabel.text = "Lv. "+_level;
        }
    }
    
    /// <summary>
    /// Same grade-to-NGUI-color-tag mapping as the hero list; unknown grades pass through
    /// unchanged.
    /// </summary>
    private string ConverterClass( string _class )
    {
        if( _class == "C" )
        {
            _class = "[E8CA97FF]C";   
        }
        else if( _class == "B" )
        {
            _class = "[21BFFAFF]B";   
        }
        else if( _class == "A" )
        {
            _class = "[FA4826FF]A";   
        }
        else if( _class == "S" )
        {
            _class = "[FDB349FF]S";   
        }
        else if( _class == "SS" )
        {
            _class = "[FE27E8FF]SS";   
        }
        
        return _class;
    }
    
    public void ButtonActionShowInfoPopup()
    {
        mController.ShowItemInfo( mIndex );   
    }
}
