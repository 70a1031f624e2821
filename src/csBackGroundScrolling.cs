/*
 * Scrolls three background pieces toward three fixed slot positions. When the leading piece
 * arrives, it is moved to mChangePos and the pieces rotate through the slots. A controller with a
 * non-empty mBgControllerList also sets the speeds of the listed controllers as a halving chain
 * whenever its own mSpeed changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class csBackGroundScrolling : MonoBehaviour
{
    int m1stIndex = 0;

    public List<csBackGroundScrolling> mBgControllerList = new List<csBackGroundScrolling>();
    public List<GameObject> m1stBg = new List<GameObject>();

    public Vector3 m1stPos = new Vector3();
    public Vector3 m2ndPos = new Vector3();
    public Vector3 m3rdPos = new Vector3();
    public Vector3 mChangePos = new Vector3();

    public float mSpeed = 2.0f;
    float mDefaultSpeed = 3.0f;

    /// <summary>
    /// Together with m1stIndex, these index m1stBg, which therefore needs at least three entries.
    /// </summary>
    int m2ndIndex = 1;
    int m3rdIndex = 2;

    public bool mIsPlay = true;

    // Use this for initialization
    void Start()
    {
        Scrolling();
    }

    // Update is called once per frame
    void Update()
    {
        if (mIsPlay == true)
            Scrolling();

        if (mBgControllerList.Count != 0)
        {
            // mDefaultSpeed holds the last speed propagated. Its start value of 3 differs from
            // mSpeed's 2, so propagation runs on the first frame. Example: if entry 0 has speed 4,
            // entry 1 gets 2 and entry 2 gets 1. Entry 0 itself is not set here.
            if (mDefaultSpeed != mSpeed)
            {
                mDefaultSpeed = mSpeed;
                for (int i = 1; i < mBgControllerList.Count; ++i)
                {
                    mBgControllerList[i].SetSpeed(mBgControllerList[i - 1].mSpeed * 0.5f);
                }
            }
        }
    }

    public void SetSpeed(float _float)
    {
        mSpeed = _float;
    }

    public float GetSpeed()
    {
        return mSpeed;
    }

    public void DefaultSpeed()
    {
        mSpeed = 1.0f;
    }

    void Scrolling()
    {
        m1stBg[m1stIndex].transform.position = Vector2.MoveTowards(m1stBg[m1stIndex].transform.position, m1stPos, Time.deltaTime * mSpeed);
        m1stBg[m2ndIndex].transform.position = Vector2.MoveTowards(m1stBg[m2ndIndex].transform.position, m2ndPos, Time.deltaTime * mSpeed);
        m1stBg[m3rdIndex].transform.position = Vector2.MoveTowards(m1stBg[m3rdIndex].transform.position, m3rdPos, Time.deltaTime * mSpeed);

        // Arrival is tested with a 0.1 unit tolerance on x and y.
        if (Vector2.Distance(m1stBg[m1stIndex].transform.position, m1stPos) < 0.1f)
        {
            mIsPlay = false;

            ChangeIndex();
        }
    }

    void ChangeIndex()
    {
        m1stBg[m1stIndex].transform.position = mChangePos;

        // Rotation example: slots holding pieces 0,1,2 become 1,2,0, so the piece just wrapped to
        // mChangePos now heads for the third slot.
        if (m1stIndex == 0)
        {
            m1stIndex = 1;
            m2ndIndex = 2;
            m3rdIndex = 0;
        }
        else if (m1stIndex == 1)
        {
            m1stIndex = 2;
            m2ndIndex = 0;
            m3rdIndex = 1;
        }
        else if (m1stIndex == 2)
        {
            m1stIndex = 0;
            m2ndIndex = 1;
            m3rdIndex = 2;
        }

        mIsPlay = true;
    }
}
