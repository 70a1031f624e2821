/*
 * Scrolls three groups of cloud objects leftward, each group at its own speed, in an endless loop.
 * Every frame, each cloud moves toward x = -17 along its own current height. When it comes within
 * 0.1 of that point it jumps back to x = 17. The single mGoalPos is shared by all clouds: its y is
 * overwritten with each cloud's own y before that cloud moves, so the motion is purely horizontal.
 * z is always reset to 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class csMainCloudMove : MonoBehaviour
{
    /// <summary>
    /// The three lists are moved by identical loops and differ only in which speed they use.
    /// </summary>
    public List<GameObject> mCloudObj_0 = new List<GameObject>();
    public List<GameObject> mCloudObj_1 = new List<GameObject>();
    public List<GameObject> mCloudObj_2 = new List<GameObject>();

    /// <summary>
    /// Speeds are in local units per second; at 1.0 a cloud crosses the 34 units from x = 17 to x =
    /// -17 in about 34 seconds.
    /// </summary>
    public float mCloud_0_Speed = 1.0f;
    public float mCloud_1_Speed = 1.5f;
    public float mCloud_2_Speed = 2.0f;

    /// <summary>
    /// Only x of this goal is used; y is replaced per cloud each frame.
    /// </summary>
    public Vector3 mGoalPos = new Vector3(-17.0f, 0, 0);

    void Update()
    {
        if (mCloudObj_0.Count > 0)
        {
            for (int i = 0; i < mCloudObj_0.Count; ++i)
            {
                mGoalPos.y = mCloudObj_0[i].transform.localPosition.y;
                // MoveTowards never overshoots, so a cloud lands exactly on the goal and the
                // distance check below then sees 0.
                Vector2 getVec2 = Vector2.MoveTowards(new Vector3(mCloudObj_0[i].transform.localPosition.x, mCloudObj_0[i].transform.localPosition.y), mGoalPos, Time.deltaTime * mCloud_0_Speed);
                mCloudObj_0[i].transform.localPosition = new Vector3(getVec2.x, getVec2.y ,0);

                float distInvoke = Vector2.Distance(mCloudObj_0[i].transform.localPosition, mGoalPos);

                // The 0.1 tolerance triggers the wrap to the right edge at x = 17, keeping the
                // same height.
                if (distInvoke < 0.1f)
                {
                    mCloudObj_0[i].transform.localPosition = new Vector3(17.0f, mGoalPos.y , 0);
                }
            }
        }
        if (mCloudObj_1.Count > 0)
        {
            for (int i = 0; i < mCloudObj_1.Count; ++i)
            {
                mGoalPos.y = mCloudObj_1[i].transform.localPosition.y;
                Vector2 getVec2 = Vector2.MoveTowards(new Vector3(mCloudObj_1[i].transform.localPosition.x, mCloudObj_1[i].transform.localPosition.y), mGoalPos, Time.deltaTime * mCloud_1_Speed);
                mCloudObj_1[i].transform.localPosition = new Vector3(getVec2.x, getVec2.y ,0);

                float distInvoke = Vector2.Distance(mCloudObj_1[i].transform.localPosition, mGoalPos);

                if (distInvoke < 0.1f)
                {
                    mCloudObj_1[i].transform.localPosition = new Vector3(17.0f, mGoalPos.y , 0);
                }
            }
        }
        if (mCloudObj_2.Count > 0)
        {
            for (int i = 0; i < mCloudObj_2.Count; ++i)
            {
                mGoalPos.y = mCloudObj_2[i].transform.localPosition.y;
                Vector2 getVec2 = Vector2.MoveTowards(new Vector3(mCloudObj_2[i].transform.localPosition.x, mCloudObj_2[i].transform.localPosition.y), mGoalPos, Time.deltaTime * mCloud_2_Speed);
                mCloudObj_2[i].transform.localPosition = new Vector3(getVec2.x, getVec2.y ,0);

                float distInvoke = Vector2.Distance(mCloudObj_2[i].transform.localPosition, mGoalPos);

                if (distInvoke < 0.1f)
                {
                    mCloudObj_2[i].transform.localPosition = new Vector3(17.0f, mGoalPos.y , 0);
                }
            }

        }
    }
}
