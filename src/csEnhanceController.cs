/*
 * Plays an item enhancement effect and then shows a success or fail result. ShowEnhant sets the
 * item sprites and level and starts the enhancing object. Listener switches to the result on
 * "EnhantEnd" and allows closing after "TapToNext".
 */
using System.Collections.Generic;
using UnityEngine;

public class csEnhanceController : csEventReceiver
{
    public Animator mAnimator;

	public GameObject mEnhantingObj;
	public GameObject mSuccessObj;
	public GameObject mFailObj;

    public UILabel mLevelLabel;
    public List<UISprite> mItemSprite = new List<UISprite>();

	private bool mSuccess;
	private bool mIsNext;

    public csItemInfoController mItemInfoController;

    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		if(_tag == "EnhantEnd")
		{
			mEnhantingObj.SetActive (false);
			if(mSuccess)
			{
                csBGMManager.PlayEffect("Sound_0_09_level_up");
				mSuccessObj.SetActive (mSuccess);
			}
			else
			{
				mFailObj.SetActive (!mSuccess);
			}
		}
		else if(_tag == "TapToNext")
		{
			mIsNext = true;
		}
	}

	public void ShowEnhant(string _sprite, string _level, bool _success)
	{
		mSuccess = _success;

        for (int i = 0; i < mItemSprite.Count; i++)
        {
            mItemSprite [i].spriteName = _sprite;
        }

        mLevelLabel.text = "+" + _level;
		mEnhantingObj.SetActive (true);
	}

	public void ButtonActionClose()
	{
		// Before "TapToNext" arrives, a close tap only speeds the animator to three times normal
		// speed. After it, the tap notifies the item info controller and destroys this object.
		if (mIsNext) {
			
			if (mItemInfoController != null) {
				mItemInfoController.ItemLevelUpEnd ();
			}

			Destroy (this.gameObject);
		} else {
			mAnimator.speed = 3f;
		}
	}
}
