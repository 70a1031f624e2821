using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Aiming arrow shown while a hero is dragged on the battlefield. While mIsPlay is set the
/// pieces of mArrowList open one a frame (mLastOpenIndex) and mTargetObj follows the finger
/// (mDragPos). ChangeArrow tells whether the drop attacks an enemy or moves the hero (mMoveState).
/// </summary>
public class csDragArrowController : MonoBehaviour
{
	public GameObject mTargetObj;
	public GameObject mInfoObj;
	public List<GameObject> mArrowList = new List<GameObject>();
	public Vector2 mDragPos;
	public int mLastOpenIndex;
	public bool mIsPlay;
	public bool mMoveState;

	void Update ()
	{
		if(mIsPlay == true)
		{
			mInfoObj.SetActive(true);
			mTargetObj.SetActive(true);
			mTargetObj.transform.position = new Vector3(mDragPos.x, mDragPos.y, mTargetObj.transform.position.z);

			if(mLastOpenIndex < mArrowList.Count)
			{
				mArrowList[mLastOpenIndex].SetActive(true);
				mLastOpenIndex++;
			}
		}
	}

	public void ChangeArrow(bool _enemy)
	{
		mMoveState = !_enemy;
	}

	public void RefreshList()
	{
		for(int i = 0; i < mArrowList.Count; i++)
		{
			mArrowList[i].SetActive(false);
		}
		mLastOpenIndex = 0;
	}
}
