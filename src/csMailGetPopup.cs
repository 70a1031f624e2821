/*
 * Shows what a mail attachment gave the player, using one of four panels: currency, a box, a hero
 * or an item. Each panel's title is built from the "Text_1_131" template. The meaning of _count
 * depends on _type: an amount for currency, a box grade for "ItemBox" and a class grade for
 * "Hero"; _hero carries the hero or item key. ButtonActionOk tells the mail controller the popup
 * closed and hides it, so the same object can be shown again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Csmailgetpopup.
/// </summary>
public class csMailGetPopup : MonoBehaviour 
{
	public csMailPopupController mMailController;

	public UILabel mGetTypeLabel;

	public UISprite mMoneySprite;
	public UISprite mSmallMoneySprite;
	public UILabel mMoneyCountLabel;

	public UISprite mChestTopSprite;
	public UISprite mChestBottomSprite;

	public UISprite mHeroSprite;
	public UILabel mHeroClassLabel;

	public UISprite mItemSprite;

	/// <summary>
	/// Needs at least four entries, indexed 0 for currency, 1 for box, 2 for hero and 3 for item; a
	/// known type activates exactly one.
	/// </summary>
	public List<GameObject> mTypeObjList = new List<GameObject>();

	/// <summary>
	/// Shows the get popup.
	/// </summary>
	/// <param name="_type">Type.</param>
	/// <param name="_count">Count.</param>
	/// <param name="_hero">Hero.</param>
	public void ShowGetPopup(string _type, string _count, string _hero = "")
	{
		// Activated first, so an unknown _type still shows the popup with whatever panels and
		// labels were left from before.
		this.gameObject.SetActive(true);

		//재화
		if(_type == "Gold" || _type == "Gem" || _type == "Honor" || _type == "RainBow"|| _type == "DarkGem")
		{
			mTypeObjList[0].SetActive(true);
			mTypeObjList[1].SetActive(false);
			mTypeObjList[2].SetActive(false);
			mTypeObjList[3].SetActive(false);

			string title = string.Empty;

			// Each currency sets a large icon, a small icon and a name that goes into the title's
			// [VALUE].
			if(_type == "Gold")
			{
				title = LO.UILabelString("Text_1_210");

				mMoneySprite.spriteName = "Ui_Icon_Shop_Gold";
				mSmallMoneySprite.spriteName = "Ui_Icon_Gold";
			}
			else if(_type == "Gem")
			{
				title = LO.UILabelString("Text_1_212");

				mMoneySprite.spriteName = "Ui_Icon_Shop_Dia_02";
				mSmallMoneySprite.spriteName = "Ui_Icon_Dia";
			}
			else if(_type == "Honor")
			{
				title = LO.UILabelString("Text_1_211");

				mMoneySprite.spriteName = "Ui_Icon_Shop_Badge";
				mSmallMoneySprite.spriteName = "Ui_Icon_Badge";
			}
			else if(_type == "RainBow")
			{
				title = LO.UILabelString("Text_1_396");

				mMoneySprite.spriteName = "Ui_Icon_Shop_Dia_04";
				mSmallMoneySprite.spriteName = "Ui_IconDiamond";
			}
			else if(_type == "DarkGem")
			{
				title = LO.UILabelString("Text_1_785");

				mMoneySprite.spriteName = "Ui_Icon_Shop_Gem_01";
				mSmallMoneySprite.spriteName = "Ui_Icon_DarkGem";
			}

			// The amount is shown as given, without formatting.
			mMoneyCountLabel.text = _count;

			string sendTitle = LO.UILabelString("Text_1_131");
			sendTitle = sendTitle.Replace("[VALUE]", title);

			mGetTypeLabel.text = sendTitle;

		}//상자
		else if(_type == "ItemBox")
		{
			mTypeObjList[0].SetActive(false);
			mTypeObjList[1].SetActive(true);
			mTypeObjList[2].SetActive(false);
			mTypeObjList[3].SetActive(false);

			string BottomSprite = string.Empty;
			string TopSprite = string.Empty;

			// Box sprites run one letter above the grade: C uses box D, B uses C, A uses B, and S
			// and D_E use A. The other codes map to their own pair, with D_R and DDR sharing box
			// R. An unknown code leaves both sprite names empty.
			if(_count == "C")
			{
				BottomSprite = "box_D_1";
				TopSprite = "box_D_2";
			}
			else if(_count == "B")
			{
				BottomSprite = "box_C_1";
				TopSprite = "box_C_2";
			}
			else if(_count == "A")
			{
				BottomSprite = "box_B_1";
				TopSprite = "box_B_2";
			}
			else if(_count == "S" || _count == "D_E")
			{
				BottomSprite = "box_A_1";
				TopSprite = "box_A_2";
			}
			else if(_count == "SS")
			{
				BottomSprite = "box_S_1";
				TopSprite = "box_S_2";
			}
			else if(_count == "W")
			{
				BottomSprite = "box_W_1";
				TopSprite = "box_W_2";
			}
			else if(_count == "X")
			{
				BottomSprite = "box_X_1";
				TopSprite = "box_X_2";
			}
			else if(_count == "XX")
			{
				BottomSprite = "box_XX_1";
				TopSprite = "box_XX_2";
			}
			else if(_count == "Y")
			{
				BottomSprite = "box_Y_1";
				TopSprite = "box_Y_2";
			}
			else if(_count == "D_R" || _count == "DDR")
			{
				BottomSprite = "box_R_1";
				TopSprite = "box_R_2";
			}
			else if(_count == "D_B")
			{
				BottomSprite = "box_DB_1";
				TopSprite = "box_DB_2";
			}
			else if(_count == "D_G")
			{
				BottomSprite = "box_G_1";
				TopSprite = "box_G_2";
			}
			else if(_count == "D_W")
			{
				BottomSprite = "box_DW_1";
				TopSprite = "box_DW_2";
			}
			else if(_count == "PVP")
			{
				BottomSprite = "box_P_1";
				TopSprite = "box_P_2";
			}

			mChestBottomSprite.spriteName = BottomSprite;
			mChestTopSprite.spriteName = TopSprite;

			string sendTitle = LO.UILabelString("Text_1_131");
			// Box titles insert the fixed word "Box" rather than a localized name.
			sendTitle = sendTitle.Replace("[VALUE]", "Box");

			mGetTypeLabel.text = sendTitle;
		}
		else if(_type == "Hero")
		{
			mTypeObjList[0].SetActive(false);
			mTypeObjList[1].SetActive(false);
			mTypeObjList[2].SetActive(true);
			mTypeObjList[3].SetActive(false);

			string heroKey = _hero;

			// The hero key selects the icon and localized name from the "Hero" table; _count
			// becomes the colored class label.
			string HeroSprite = csPlayerInfoManager.GetInstance().GetXmlData("Hero", heroKey, "Icon");
			mHeroSprite.spriteName = HeroSprite;

			mHeroClassLabel.text = ConverterClass(_count);

			string currentLanguage = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");

			// A missing language setting falls back to the "kr" columns.
			if(currentLanguage == string.Empty)
			{
				currentLanguage = "kr";
			}

			string heroName = csPlayerInfoManager.GetInstance().GetXmlData("Hero", heroKey, "Name_" + currentLanguage);

			string sendTitle = LO.UILabelString("Text_1_131");
			sendTitle = sendTitle.Replace("[VALUE]", heroName);

			mGetTypeLabel.text = sendTitle;
		}
		else if(_type == "Item")
		{
			mTypeObjList[0].SetActive(false);
			mTypeObjList[1].SetActive(false);
			mTypeObjList[2].SetActive(false);
			mTypeObjList[3].SetActive(true);

			string itemKey = _hero;

			// Items read their icon and name from the "Item" table using the key passed in _hero.
			mItemSprite.spriteName = csGameInfoController.GetInstance().GetItemXmlInfo("Item", itemKey, "Icon");

			string currentLanguage = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");

			if(currentLanguage == string.Empty)
			{
				currentLanguage = "kr";
			}

			string itemName = csGameInfoController.GetInstance().GetItemXmlInfo("Item", itemKey, "Name_" + currentLanguage);

			string sendTitle = LO.UILabelString("Text_1_131");
			sendTitle = sendTitle.Replace("[VALUE]", itemName);

			mGetTypeLabel.text = sendTitle;
		}

	}

	public void ButtonActionOk()
	{
		mMailController.ReadPopupClose();
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Prefixes grades C, B, A, S and SS with an NGUI [RRGGBBAA] color tag for the label; any other
	/// value comes back unchanged.
	/// </summary>
	private string ConverterClass(string _class)
	{
		if(_class == "C")
		{
			_class = "[E8CA97FF]C";
		}
		else if(_class == "B")
		{
			_class = "[21BFFAFF]B";
		}
		else if(_class == "A")
		{
			_class = "[FA4826FF]A";
		}
		else if(_class == "S")
		{
			_class = "[FDB349FF]S";
		}
		else if(_class == "SS")
		{
			_class = "[FE27E8FF]SS";
		}

		return _class;
	}
}
