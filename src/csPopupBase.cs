using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of the popups that the main controller keeps in its popup slots. Popups that need more
/// than the usual close override ButtonActionClose.
/// </summary>
public class csPopupBase : csEventReceiver
{
    public csMainGameController mMainController;

    /// <summary>
    /// Clears the popup state, takes this popup off the popup slots and destroys it.
    /// </summary>
    public virtual void ButtonActionClose()
    {
        mMainController.mPopupState = false;
        mMainController.mPopupController.ResetState();
        Destroy(this.gameObject);
    }
}
