/*
 * Sets up a yes/no confirmation popup whose two buttons report to the same receiver. An empty text
 * falls back to a localized default, and empty tags leave each button's existing tag unchanged.
 * Cover mode shows the black cover and hides the yes button.
 */
using UnityEngine;

public class csSlotBuyPopup : csPopupBase
{
    public GameObject mBlackCover;
    public UILabel mTextLabel;
    public csDefaultButtonListener mNoButton;
    public csDefaultButtonListener mYesButton;

    public void SettingListener(csEventReceiver _listener, string _text = "", string _yesTag = "", string _noTag = "", bool _cover = false)
    {
        if(_text == string.Empty)
        {
            _text = LO.UILabelString("Text_1_111");
        }

        mTextLabel.text = _text;

        mNoButton.mListener = _listener;
        mYesButton.mListener = _listener;

        if (_noTag != string.Empty)
        {
            mNoButton.mTag = _noTag;
        }

        if(_yesTag != string.Empty)
        {
            mYesButton.mTag = _yesTag;
        }

        mBlackCover.SetActive(_cover);
        mYesButton.gameObject.SetActive(!_cover);
    }

    public override void ButtonActionClose()
    {
        if (mMainController != null)
        {
            mMainController.mPopupController.ResetState();
        }

        // Closing resets popup state and then fires the no button's action, so closing counts as
        // answering no.
        mNoButton.ButtonAction();
    }
}
