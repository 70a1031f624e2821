using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One mailbox row. It shows the title and whether the mail is new or claimed, and opens the
/// mail in the popup's read view. The mail store (csSolrofenMailController) names its fields
/// pid/title/message/item/desc/count/STATE, while the read view reads Pid/Type/Desc/Count/Message/
/// STATE, so the row hands over a copy under the read view's names.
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
		mMail = new Dictionary<string, string>();
		mMail.Add("Pid", _mail["pid"]);
		mMail.Add("Title", _mail["title"]);
		mMail.Add("Message", _mail["message"]);
		mMail.Add("Type", _mail["item"]);
		mMail.Add("Desc", _mail["desc"]);
		mMail.Add("Count", _mail["count"]);
		mMail.Add("STATE", _mail["STATE"]);

		mTitleLabel.text = mMail["Title"];
		mNewObj.SetActive(mMail["STATE"] == "NEW");
		mCompleteObj.SetActive(mMail["STATE"] == "GETITEM");
	}

	public void ButtonActionRead()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		mMailPopupController.ShowReadPopup(mMail);
	}
}
