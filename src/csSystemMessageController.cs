using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Short toast message: shows the text for the given seconds, a new message replacing the old.
/// </summary>
public class csSystemMessageController : MonoBehaviour
{
    public GameObject mMessageObj;
    public UILabel mMessageLabel;

    public void ShowSysMessage(string _message, float _time)
    {
        mMessageLabel.text = _message;
        mMessageObj.SetActive(true);

        if (IsInvoking("CloseMessage"))
        {
            CancelInvoke("CloseMessage");
        }
        Invoke("CloseMessage", _time);
    }

    void CloseMessage()
    {
        mMessageObj.SetActive(false);
    }
}
