/*
 * After a 0.3 second delay, flies a coin toward a fixed point at 10 units per second. The coin is
 * destroyed once it is within 0.05 units of that point.
 */
using UnityEngine;

public class csCoinMove : MonoBehaviour {

    Vector3 mGoalPos = new Vector3(-2.89f, 1.73f, 0);
    bool mIsPlay = false;

	// Use this for initialization
	void Start () {
        Invoke("Move", 0.3f);
	}
	
	// Update is called once per frame
	void Update () {
        if (mIsPlay)
        {
            Vector2 distance = Vector2.MoveTowards(new Vector3(this.transform.position.x, this.transform.position.y), new Vector3(mGoalPos.x, mGoalPos.y), Time.deltaTime * 10.0f);
            this.transform.position = new Vector3(distance.x, distance.y, distance.y);

            // The distance is measured on x and y only, because the positions convert to Vector2.
            // The z value, which tracks y, does not affect arrival.
            float dist = Vector2.Distance(this.transform.position, mGoalPos);

            if (dist < 0.05f)
            {
                Destroy(this.gameObject);
            }
        }
	}

    void Move()
    {
        mIsPlay = true;
    }
}
