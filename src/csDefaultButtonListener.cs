using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Click forwarder on an NGUI button: a click calls mListener.Listener(mTag, info, transform), where
/// info is null, or holds "RESULT" = mResult when the button is one of a row (its index or key).
/// </summary>
public class csDefaultButtonListener : MonoBehaviour
{
    public csEventReceiver mListener;
    public string mTag = string.Empty;
    public string mResult = string.Empty;

    /// <summary>
    /// NGUI's click message.
    /// </summary>
    void OnClick()
    {
        ButtonAction();
    }

    public void ButtonAction()
    {
        Dictionary<string, string> info = null;
        if (mResult != string.Empty)
        {
            info = new Dictionary<string, string>();
            info.Add("RESULT", mResult);
        }

        mListener.Listener(mTag, info, transform);

        // A yes/no button of a confirm popup (csSlotBuyPopup) also closes that popup once its
        // answer is sent; the listeners never close it themselves.
        for (Transform parent = transform.parent; parent != null; parent = parent.parent)
        {
            if (parent.GetComponent<csSlotBuyPopup>() != null)
            {
                Destroy(parent.gameObject);
                break;
            }
        }
    }
}
