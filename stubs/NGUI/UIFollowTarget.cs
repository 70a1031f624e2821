// Stand-in for NGUI's UIFollowTarget (the game's copy, with mOnecFollow): keeps the widget at its target's position, once only when mOnecFollow is set.
using UnityEngine;

public class UIFollowTarget : MonoBehaviour
{
    public Transform target;
    public Camera gameCamera;
    public Camera uiCamera;
    public bool mOnecFollow = false;
    Transform mFollowed;   // the target already followed once

    void OnEnable() { mFollowed = null; }

    void LateUpdate()
    {
        if (target == null || (mOnecFollow && mFollowed == target)) return;
        Vector3 p = target.position;
        transform.position = new Vector3(p.x, p.y, transform.position.z);
        mFollowed = target;
    }
}
