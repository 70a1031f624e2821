/*
 * Shows and pays out the reward for clearing an act. ShowMapClear fills the panel for acts "1" to
 * "6", credits salary, honour and gems, and mails one reward item or hero. ButtonActionClose may
 * then show a review popup before it clears the main controller's popup flag and destroys the
 * panel.
 */
using UnityEngine;

public class csMapClearController : MonoBehaviour {

	public csMainGameController mMainController;
	public UILabel mTitleLabel;
	public UILabel mUpYearMoneyLabel;
	public UILabel mGetHonorLabel;
	public UILabel mGetGemlabel;
	public UISprite mItemSprite;
	public UILabel mItemInfoLabel;
	/// <summary>
	/// Each act pays a fixed table. The labels abbreviate the salary, so "200 K" matches the 200000
	/// credited. Calling this again credits the rewards again, and an unknown _index sets only the
	/// title.
	/// </summary>
	public void ShowMapClear(string _index)
	{
		// Item and hero names are read under "Name_" plus this language code, which defaults to
		// "kr", giving "Name_kr".
		string CurrentLanguage = csPlayerSecure.GetInstance().GetString ("CURRENT_PLAYER_LANGUAGE");
		if(CurrentLanguage == string.Empty)
		{
			CurrentLanguage = "kr";
		}
		
		// For example, _index "3" gives the title "ACT. 3 Clear".
		mTitleLabel.text = "ACT. " + _index + " Clear";

		if(_index == "1")
		{	
			mUpYearMoneyLabel.text = "200 K";
			mGetHonorLabel.text = "500";
			mGetGemlabel.text = "10";
			csCashItemInfoManager.GetInstance().AddItemCount("YearSalary", "200000");
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", "500");
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "10");

			// Odd acts reward an item, looked up in item data through its Icon field. Even acts
			// reward a hero, looked up through player info by SlotIcon.
			string ItemId = "Item_Type_02";
			string ItemIcon = csGameInfoController.GetInstance().GetItemXmlInfo("Item", ItemId, "Icon");
			string ItemName = csGameInfoController.GetInstance().GetItemXmlInfo("Item", ItemId, "Name_" + CurrentLanguage);
			mItemSprite.spriteName = ItemIcon;
			mItemInfoLabel.text = ItemName;
			// The reward is delivered as a local mail with quantity 1 rather than added to the
			// inventory here.
			csSolrofenMailController.AddLocalMail(LO.UILabelString("Text_1_678"), LO.UILabelString("Text_1_679"), "Item", ItemId, "1");
		}
		else if(_index == "2")
		{	
			mUpYearMoneyLabel.text = "400 K";
			mGetHonorLabel.text = "1000";
			mGetGemlabel.text = "20";
			csCashItemInfoManager.GetInstance().AddItemCount("YearSalary", "400000");
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", "1000");
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "20");

			string ItemId = "Hero_44";
			string ItemIcon = csPlayerInfoManager.GetInstance().GetXmlData("Hero", ItemId, "SlotIcon");
			string ItemName = csPlayerInfoManager.GetInstance().GetXmlData("Hero", ItemId, "Name_" + CurrentLanguage);
			mItemSprite.spriteName = ItemIcon;
			mItemInfoLabel.text = ItemName;
			csSolrofenMailController.AddLocalMail(LO.UILabelString("Text_1_678"), LO.UILabelString("Text_1_679"), "Hero", ItemId, "1");
		}
		else if(_index == "3")
		{	
			mUpYearMoneyLabel.text = "600 K";
			mGetHonorLabel.text = "1500";
			mGetGemlabel.text = "30";
			csCashItemInfoManager.GetInstance().AddItemCount("YearSalary", "600000");
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", "1500");
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "30");

			string ItemId = "Item_Type_11";
			string ItemIcon = csGameInfoController.GetInstance().GetItemXmlInfo("Item", ItemId, "Icon");
			string ItemName = csGameInfoController.GetInstance().GetItemXmlInfo("Item", ItemId, "Name_" + CurrentLanguage);
			mItemSprite.spriteName = ItemIcon;
			mItemInfoLabel.text = ItemName;
			csSolrofenMailController.AddLocalMail(LO.UILabelString("Text_1_678"), LO.UILabelString("Text_1_679"), "Item", ItemId, "1");
		}
		else if(_index == "4")
		{	
			mUpYearMoneyLabel.text = "800 K";
			mGetHonorLabel.text = "2000";
			mGetGemlabel.text = "40";
			csCashItemInfoManager.GetInstance().AddItemCount("YearSalary", "800000");
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", "2000");
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "40");

			string ItemId = "Hero_48";
			string ItemIcon = csPlayerInfoManager.GetInstance().GetXmlData("Hero", ItemId, "SlotIcon");
			string ItemName = csPlayerInfoManager.GetInstance().GetXmlData("Hero", ItemId, "Name_" + CurrentLanguage);
			mItemSprite.spriteName = ItemIcon;
			mItemInfoLabel.text = ItemName;
			csSolrofenMailController.AddLocalMail(LO.UILabelString("Text_1_678"), LO.UILabelString("Text_1_679"), "Hero", ItemId, "1");
		}
		else if(_index == "5")
		{	
			mUpYearMoneyLabel.text = "1000 K";
			mGetHonorLabel.text = "3000";
			mGetGemlabel.text = "50";
			csCashItemInfoManager.GetInstance().AddItemCount("YearSalary", "1000000");
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", "3000");
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "50");

			string ItemId = "Item_Type_17";
			string ItemIcon = csGameInfoController.GetInstance().GetItemXmlInfo("Item", ItemId, "Icon");
			string ItemName = csGameInfoController.GetInstance().GetItemXmlInfo("Item", ItemId, "Name_" + CurrentLanguage);
			mItemSprite.spriteName = ItemIcon;
			mItemInfoLabel.text = ItemName;
			csSolrofenMailController.AddLocalMail(LO.UILabelString("Text_1_678"), LO.UILabelString("Text_1_679"), "Item", ItemId, "1");
		}
		else if(_index == "6")
		{	
			mUpYearMoneyLabel.text = "2000 K";
			mGetHonorLabel.text = "4000";
			mGetGemlabel.text = "80";
			csCashItemInfoManager.GetInstance().AddItemCount("YearSalary", "2000000");
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", "4000");
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "80");

			string ItemId = "Hero_59";
			string ItemIcon = csPlayerInfoManager.GetInstance().GetXmlData("Hero", ItemId, "SlotIcon");
			string ItemName = csPlayerInfoManager.GetInstance().GetXmlData("Hero", ItemId, "Name_" + CurrentLanguage);
			mItemSprite.spriteName = ItemIcon;
			mItemInfoLabel.text = ItemName;
			csSolrofenMailController.AddLocalMail(LO.UILabelString("Text_1_678"), LO.UILabelString("Text_1_679"), "Hero", ItemId, "1");
		}
	}
	/// <summary>
	/// The review popup appears only if ReviewPopupState is neither "Y" nor "Success" and
	/// TodaySuccess is not "Y". The state is set to "Y" before the popup is built, so later closes
	/// skip it.
	/// </summary>
	public void ButtonActionClose()
	{
		csBGMManager.PlayEffect ("Sound_0_01_button1");
		string ReviewState = csPlayerSecure.GetInstance().GetString("ReviewPopupState");
		if(ReviewState != "Y" && ReviewState != "Success")
		{
			string Today = csPlayerSecure.GetInstance().GetString("TodaySuccess");
			if(Today != "Y")
			{
				csPlayerSecure.GetInstance().SetString("ReviewPopupState", "Y");
				GameObject Comment = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString ("popup/Comment", string.Empty);
				Comment.transform.parent = mMainController.mAnchor_Center;
				Comment.transform.localPosition = Vector3.zero;
				Comment.transform.localScale = new Vector3(1f, 1f, 1f);
			}
		}
		// Clears the main controller's popup flag before this panel is destroyed.
		mMainController.mPopupState = false;
		Destroy(this.gameObject);
	}
}
