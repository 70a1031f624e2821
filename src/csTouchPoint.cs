/*
 * On a single-finger touch start, remembers the screen position and 0.1 s later spawns a
 * TouchPanel prefab as a child placed at that position in local space. Every frame the parent
 * object is moved to the camera's position.
 */
using UnityEngine;

public class csTouchPoint : MonoBehaviour
{
    public GameObject mParentObj;
    public GameObject mCam;
    Vector2 mTouchPos = Vector2.zero;
    
	void Update ()
    {
        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                mTouchPos = Input.GetTouch(0).position;
                Invoke("TouchPoint", 0.1f);
            }
        }

        mParentObj.transform.position = mCam.transform.position;	
    }

    void TouchPoint()
    {
        GameObject TouchPanel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("TouchPanel", string.Empty);

        TouchPanel.transform.parent = transform;
        TouchPanel.transform.localScale = new Vector3(1, 1, 1);
        // Screen pixel coordinates are used directly as the local position, and z is set to 0.
        TouchPanel.transform.localPosition = mTouchPos;
    }
}
