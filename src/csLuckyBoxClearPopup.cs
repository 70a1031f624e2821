/*
 * Shows the rewards for clearing a lucky box stage and hands control back to the enemy controller
 * when dismissed.
 */
using UnityEngine;

/// <summary>
/// Csluckyboxclearpopup.
/// </summary>
public class csLuckyBoxClearPopup : MonoBehaviour
{
	public csEnemyCreateController mEnemyCreateController;

	public UILabel mGoldlabel;
	public UILabel mHonorLabel;
	public UILabel mGemLabel;
	public UILabel mGem_2_Label;

	public UISprite mGemSprite;

	public GameObject mHonorObj;
	public GameObject mGemObj;
	public GameObject mGem_2_Obj;

	public GameObject mHonorNoneObj;
	public GameObject mGemNoneObj;
	public GameObject mGem_2_NoneObj;

	/// <summary>
	/// Shows the clear popup.
	/// </summary>
	/// <param name="_level">Level.</param>
	public void ShowClearPopup(string _level)
	{
		// Levels 1 to 5 show more rewards from the "luckybox_<level>" row at each step: gold only,
		// then honor, then gem. Level 4 shows RainBow in the gem slot and level 5 fills both gem
		// slots. Empty slots show their none object. Any other level changes nothing, and objects
		// a branch does not touch keep their current state.
		var value = csGameInfoController.GetInstance().GetItemXmlInfo("LuckBox", "luckybox_" + _level);

		if(_level == "1")
		{
			mGoldlabel.text = value["Gold"];
			mHonorObj.SetActive(false);
			mGemObj.SetActive(false);
			mGem_2_Obj.SetActive(false);

			mHonorNoneObj.SetActive(true);
			mGemNoneObj.SetActive(true);
			mGem_2_NoneObj.SetActive(true);
		}
		else if(_level == "2")
		{
			mGoldlabel.text = value["Gold"];
			mHonorLabel.text = value["Honor"];
			mGemObj.SetActive(false);
			mGem_2_Obj.SetActive(false);

			mGemNoneObj.SetActive(true);
			mGem_2_NoneObj.SetActive(true);
		}
		else if(_level == "3")
		{
			mGoldlabel.text = value["Gold"];
			mHonorLabel.text = value["Honor"];
			mGemLabel.text = value["Gem"];
			mGem_2_Obj.SetActive(false);

			mGem_2_NoneObj.SetActive(true);
		}
		else if(_level == "4")
		{
			mGoldlabel.text = value["Gold"];
			mHonorLabel.text = value["Honor"];
			mGemLabel.text = value["RainBow"];
			mGemSprite.spriteName = "Ui_Icon_RainDia";
			mGem_2_Obj.SetActive(false);
			mGem_2_NoneObj.SetActive(true);
		}
		else if(_level == "5")
		{
			mGoldlabel.text = value["Gold"];
			mHonorLabel.text = value["Honor"];
			mGemLabel.text = value["Gem"];
			mGem_2_Label.text = value["RainBow"];
		}
	}

	public void ButtonActionOk()
	{
		// Reports the clear to the enemy controller through GoldMineClear before the popup
		// destroys itself.
		csBGMManager.PlayEffect("Sound_0_01_button1");
		mEnemyCreateController.GoldMineClear();
		Destroy(this.gameObject);
	}
}
