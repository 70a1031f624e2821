using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Yes/no layer over the cash store: "yes" sends the tag to the listener, "no" only hides the layer.
/// </summary>
public class csCashShopSecondLayerController : MonoBehaviour
{
    public UILabel mMessageLabel;
    public csDefaultButtonListener mYesButton;

    public void ShowMessageSelectAlert(string _message, csEventReceiver _listener, string _tag)
    {
        mMessageLabel.text = _message;
        mYesButton.mListener = _listener;
        mYesButton.mTag = _tag;

        gameObject.SetActive(true);
    }

    public void ButtonActionNo()
    {
        gameObject.SetActive(false);
    }
}
