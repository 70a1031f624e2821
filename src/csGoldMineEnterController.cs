/*
 * Runs a popup offering three gold mine stages. On enable it fills in each stage's gold reward,
 * raised by the Item_14 upgrade bonus, and each stage's enemy MaxHp from XML data. SetTime sets
 * the time label and the start flag, which the three entry buttons check first; entry also needs a
 * network connection. A successful entry or a close clears the main controller's popup flag and
 * destroys the popup, and only a close also resets the popup controller.
 */
using System;
using UnityEngine;

public class csGoldMineEnterController : csPopupBase
{
	private void OnEnable()
	{
		// The level arrives as a string and must parse as an integer or int.Parse throws; a level
		// of 0 or below leaves the bonus at zero.
		int upgradeLevel = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_14_Level"));
		float bonusRate = 0f;
		if (upgradeLevel > 0)
		{
			int bonusPercent = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_14", "Value"));
			int bonusPercentAdd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_14", "Value_Add"));
			// The percent grows from Value at level 1 by Value_Add for each extra level; e.g.
			// level 3 with Value 5 and Value_Add 2 gives 5 + 2*2 = 9 percent.
			bonusPercent += (upgradeLevel - 1) * bonusPercentAdd;
			bonusRate = bonusPercent;
		}
		// Turns the percent into a fraction, then rounds it up to whole hundredths.
		bonusRate *= 0.01f;
		bonusRate = Mathf.Ceil(bonusRate / 0.01f) * 0.01f;
		int goldReward = 8000;
		if (bonusRate > 0f)
		{
			// The int cast drops fractional gold, so 8000 at 9% shows about +8720G.
			goldReward += (int)(goldReward * bonusRate);
		}
		this.mGoldSmallLabel.text = "+" + goldReward.ToString() + "G";
		goldReward = 24000;
		if (bonusRate > 0f)
		{
			goldReward += (int)(goldReward * bonusRate);
		}
		this.mGoldMediumLabel.text = "+" + goldReward.ToString() + "G";
		goldReward = 60000;
		if (bonusRate > 0f)
		{
			goldReward += (int)(goldReward * bonusRate);
		}
		this.mGoldBigLabel.text = "+" + goldReward.ToString() + "G";
		string xmlData = csPlayerInfoManager.GetInstance().GetXmlData("Enemy", "Gold_1", "MaxHp");
		// The same MaxHp string fills both the current and the max label, so each stage shows full
		// HP.
		this.mGoldSmallHp.text = xmlData;
		this.mGoldSmallMaxHp.text = "/" + xmlData;
		xmlData = csPlayerInfoManager.GetInstance().GetXmlData("Enemy", "Gold_2", "MaxHp");
		this.mGoldMediumHp.text = xmlData;
		this.mGoldMediumMaxHp.text = "/" + xmlData;
		xmlData = csPlayerInfoManager.GetInstance().GetXmlData("Enemy", "Gold_3", "MaxHp");
		this.mGoldBiglHp.text = xmlData;
		this.mGoldBiglMaxHp.text = "/" + xmlData;
	}

	public override void ButtonActionClose()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		this.mMapController.mMainController.mPopupState = false;
		this.mMapController.mMainController.mPopupController.ResetState();
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// mStart gates all three entry buttons and starts false, so entry is refused until this is
	/// called with true.
	/// </summary>
	public void SetTime(string _time, bool _start)
	{
		this.mTimeLabel.text = _time;
		this.mStart = _start;
	}

	private bool CheckNetwork()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public void ButtonActionGoldMine1()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		// Without start, Text_1_130 is shown; without network, Text_1_388; only with both is map
		// "1" entered.
		if (this.mStart)
		{
			if (this.CheckNetwork())
			{
				this.mMapController.GoldMineMapEnter("1");
				// Unlike ButtonActionClose, entry clears the popup flag without resetting the
				// popup controller.
				this.mMapController.mMainController.mPopupState = false;
				UnityEngine.Object.Destroy(base.gameObject);
			}
			else
			{
				this.mMapController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"), 3f);
			}
		}
		else
		{
			this.mMapController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_130"), 3f);
		}
	}

	public void ButtonActionGoldMine2()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		if (this.mStart)
		{
			if (this.CheckNetwork())
			{
				// Same flow as stage 1, entering map "2".
				this.mMapController.GoldMineMapEnter("2");
				this.mMapController.mMainController.mPopupState = false;
				UnityEngine.Object.Destroy(base.gameObject);
			}
			else
			{
				this.mMapController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"), 3f);
			}
		}
		else
		{
			this.mMapController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_130"), 3f);
		}
	}

	public void ButtonActionGoldMine3()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		if (this.mStart)
		{
			if (this.CheckNetwork())
			{
				// Same flow, entering map "3".
				this.mMapController.GoldMineMapEnter("3");
				this.mMapController.mMainController.mPopupState = false;
				UnityEngine.Object.Destroy(base.gameObject);
			}
			else
			{
				this.mMapController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"), 3f);
			}
		}
		else
		{
			this.mMapController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_130"), 3f);
		}
	}

	public csMapButtonController mMapController;

	public UILabel mTimeLabel;

	public UILabel mGoldSmallLabel;

	public UILabel mGoldMediumLabel;

	public UILabel mGoldBigLabel;

	public UILabel mGoldSmallHp;

	public UILabel mGoldSmallMaxHp;

	public UILabel mGoldMediumHp;

	public UILabel mGoldMediumMaxHp;

	public UILabel mGoldBiglHp;

	public UILabel mGoldBiglMaxHp;

	private bool mStart;
}
