/*
 * Destroys its own GameObject mTime seconds after Start; changing mTime after Start has no effect.
 */
using UnityEngine;

public class csTimerDestroy : MonoBehaviour
{
    public float mTime = 0.0f;

    void Start()
    {
        Invoke("DestroyGameObject", mTime);
    }

    void Update()
    {
    }

    void DestroyGameObject()
    {
        Destroy(this.gameObject);
    }
}
