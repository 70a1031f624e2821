/*
 * Forwards an animation event to mListener. With mInfo empty, it sends mFirstTag once and then
 * clears it, and sends mTag on later calls. With entries in mInfo, it sends mTag together with
 * mInfo and leaves mFirstTag untouched.
 */
using UnityEngine;
using System.Collections.Generic;

public class csAnimationReceiver : MonoBehaviour
{
    public csEventReceiver mListener = null;
    public string mTag = string.Empty;
    public string mFirstTag = string.Empty;
    public Dictionary<string, string> mInfo = new Dictionary<string, string>();

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void AnimationEventType()
    {
        if (mListener != null)
        {
            if( mInfo.Count < 1 )
            {
                if( mFirstTag != string.Empty )
                {
                    mListener.Listener(mFirstTag);

                    mFirstTag = string.Empty;
                }
                else
                {
                    mListener.Listener(mTag);
                }
            }
            else
                mListener.Listener(mTag, mInfo);
        }
    }
}
