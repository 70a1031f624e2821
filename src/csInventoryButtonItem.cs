/*
 * Inventory slot button holding its display widgets and item data. On click it sends its slot
 * index, as mCurrentIndex under key INDEX, to the assigned listener with tag InventoyButtonClick,
 * and does nothing if no listener is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class csInventoryButtonItem : MonoBehaviour {
	public GameObject    mBackgroundCover;
	public UILabel		 mItemNameLabel;
	public UISprite	     mItemIcon;
	public UILabel       mCountLabel;
	public csEventReceiver mControllerListener;
	public PlayerItemInfo  mItemInfo;
	public string          mCurrentIndex = "0";

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void ButtonAction() {
		if(mControllerListener != null) {
			Dictionary<string, string> _infoData = new Dictionary<string, string>();
			_infoData.Add("INDEX", mCurrentIndex);
			mControllerListener.Listener("InventoyButtonClick", _infoData, null);
		}
	}

	public void ItemIsSelected(bool _isSelected) {
	}





}
