using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One mailbox row. It shows the title and whether the mail is new or claimed, and opens the
/// mail in the popup's read view.
/// </summary>
public class csMailList : MonoBehaviour
{
	public csMailPopupController mMailPopupController;

	public UILabel mTitleLabel;
	public GameObject mNewObj;
	public GameObject mCompleteObj;

	private Dictionary<string, string> mMail = new Dictionary<string, string>();

	public void ShowList(Dictionary<string, string> _mail)
	{
		mMail = _mail;

		mTitleLabel.text = mMail["title"];
		mNewObj.SetActive(mMail["STATE"] == "NEW");
		mCompleteObj.SetActive(mMail["STATE"] == "GETITEM");
	}

	public void ButtonActionRead()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		mMailPopupController.ShowReadPopup(mMail);
	}
}
