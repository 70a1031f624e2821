/*
 * Forwards two animation steps to mItemController's BreakIng and BreakEnd, and plays one fixed
 * sound effect from each Sound_ method.
 */
using UnityEngine;


public class csItemBreakAnimation : MonoBehaviour {
	public csItemBreakController mItemController;
	public void AnimationIng()
	{
		mItemController.BreakIng();
	}

	public void AnimationEnd()
	{
		mItemController.BreakEnd();
	}

	public void Sound_1()
	{
		csBGMManager.PlayEffect ("Sound_0_20_close");
	}

	public void Sound_2()
	{
		csBGMManager.PlayEffect ("Sound_0_21_Progress");
	}

	public void Sound_3()
	{
		csBGMManager.PlayEffect ("Sound_0_03_boxopen_itemget");
	}
}
