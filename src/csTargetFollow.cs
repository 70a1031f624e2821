/*
 * Keeps this object's world x equal to the target's x every frame, leaving y and z unchanged;
 * following starts once a target is assigned.
 */
using UnityEngine;

public class csTargetFollow : MonoBehaviour
{
    public Transform mTargetObj;
    bool mIsPlay = false;
	
    void Update()
    {
        if (!mIsPlay && mTargetObj != null)
        {
            mIsPlay = true;
        }

        if (mIsPlay)
        {
            TargetFollow();
        }
    }

    void TargetFollow()
    {
        float tgPosX = mTargetObj.transform.position.x;

        Vector3 myPos = transform.position;

        myPos.x = tgPosX;

        transform.position = myPos;
    }
}
