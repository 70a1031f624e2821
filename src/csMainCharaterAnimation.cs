/*
 * Plays a frame-by-frame sprite animation on top of UISpriteAnimation and adds a stop flag that
 * holds the sprite on its first frame. Start copies the inspector prefix and frame rate into the
 * base fields and rebuilds the sprite list. After that, Update advances one frame each time 1/mFPS
 * seconds have built up, but only while mIsStop is false.
 */
using UnityEngine;
using System;

public class csMainCharaterAnimation : UISpriteAnimation
{
    public bool mIsStop = true;
    public string mNamePrefix = string.Empty;
    public int mFrameRate = 10;
    public bool mIsMoveCharacter = true;

    /************************************************************************************/
    // Override.
    /************************************************************************************/

    protected override void Start()
    {
        // A moving character always starts stopped, so it shows frame 0 until mIsStop is set to
        // false.
        if (mIsMoveCharacter)
        {
            mIsStop = true;
        }

        namePrefix = mNamePrefix;
        mFPS = mFrameRate;
        RebuildSpriteList();
    }

    protected override void Update()
    {
        if (mActive &&  mSpriteNames.Count > 1 && Application.isPlaying && mFPS > 0 && mIsStop == false)
        {
            mDelta += Time.deltaTime;
            float rate = 1f / mFPS;

            // With mFPS 10 the rate is 0.1, so a frame changes once more than 0.1 s has built up;
            // mDelta is reset to 0, so any extra time is dropped.
            if (rate < mDelta)
            {
                mDelta = 0; 

                if (++mIndex >= mSpriteNames.Count) 
                { 
                    mIndex = 0; 
                    // Passing the last frame ends playback unless mLoop is set.
                    mActive = mLoop; 
                }

                if (mActive) 
                { 
                    mSprite.spriteName = mSpriteNames[mIndex]; 

                    if (mSnap) 
                    { 
                        mSprite.MakePixelPerfect(); 
                    } 
                }
            }
        }

        else if (mIsStop)
        {
            // While stopped, the first sprite name is written again on every frame.
            mSprite.spriteName = mSpriteNames[0];
        }
    }
}
