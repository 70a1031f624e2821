// Stand-in for the effect pack's FTCT02_DeadTime script: destroys its GameObject after deadTime seconds of game time.
using UnityEngine;

public class FTCT02_DeadTime : MonoBehaviour
{
    public float deadTime;
    float mElapsed;

    void Update()
    {
        mElapsed += Time.deltaTime;
        if (mElapsed >= deadTime) Destroy(gameObject);
    }
}
