/*
 * Popup that passes a receiver to its Yes button, and on close resets the main controller's popup
 * state, when there is one, before destroying itself.
 */
using UnityEngine;

public class csGoldPlusPopup : csPopupBase
{
    public csDefaultButtonListener mYesListener;

    public void ShowGoldPlusPopup(csEventReceiver _listener)
    {
        mYesListener.mListener = _listener;
    }

    /// <summary>
    /// 팝업창을 종료 시킨다.
    /// </summary>
    public override void ButtonActionClose()
    {
        if (this.mMainController != null)
        {
            this.mMainController.mPopupController.ResetState();
        }

        Destroy(gameObject);
    }
}
