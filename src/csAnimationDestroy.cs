/*
 * Destroys mParentObj when it is set, and otherwise this component's own GameObject.
 */
using UnityEngine;

public class csAnimationDestroy : MonoBehaviour {

    public GameObject mParentObj = null;

    public void DestoryGameObject()
    {
        if (mParentObj != null)
            GameObject.Destroy(mParentObj);
        else
            GameObject.Destroy(gameObject);
    }
}
