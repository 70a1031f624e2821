/*
 * Fills a one-button message popup: it sets the message, sends the button's click to the given
 * receiver under the given tag, sets the button caption, and then activates the popup.
 */
using UnityEngine;

public class csMessagePopup : MonoBehaviour
{
    public UILabel mMsgLabel = null;
    public UILabel mButtonLabel = null;
    public csDefaultButtonListener mButtonListner = null;

    public void ShowMessage(string _msg, csEventReceiver _listener, string _tag, string _buttonMsg)
    {
        mMsgLabel.text = _msg;
        mButtonListner.mListener = _listener;
        mButtonListner.mTag = _tag;
        mButtonLabel.text = _buttonMsg;
        
        transform.gameObject.SetActive(true);
    }
}
