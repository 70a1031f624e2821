using UnityEngine;
using System.Collections;

/// <summary>
/// Click forwarder on an NGUI button: a click calls mListener.Listener(mTag, null, transform).
/// </summary>
public class csDefaultButtonListener : MonoBehaviour
{
    public csEventReceiver mListener;
    public string mTag = string.Empty;

    /// <summary>
    /// NGUI's click message.
    /// </summary>
    void OnClick()
    {
        ButtonAction();
    }

    public void ButtonAction()
    {
        mListener.Listener(mTag, null, transform);
    }
}
