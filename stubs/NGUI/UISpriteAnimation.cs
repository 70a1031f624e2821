// Stand-in for NGUI's UISpriteAnimation: steps a UISprite through the sprite names that start with namePrefix (one frame without the atlas).
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
    protected int mFPS = 30;
    protected string mPrefix = "";
    protected bool mLoop = true;
    protected bool mSnap = true;
    protected UISprite mSprite;
    protected float mDelta = 0f;
    protected int mIndex = 0;
    protected bool mActive = true;
    protected List<string> mSpriteNames = new List<string>();

    public string namePrefix { get { return mPrefix; } set { if (mPrefix != value) { mPrefix = value; RebuildSpriteList(); } } }

    protected virtual void Start() { RebuildSpriteList(); }

    protected virtual void Update()
    {
        if (mActive && mSpriteNames.Count > 1 && mFPS > 0)
        {
            mDelta += Time.deltaTime;
            float rate = 1f / mFPS;
            if (rate < mDelta)
            {
                mDelta = rate > 0f ? mDelta - rate : 0f;
                if (++mIndex >= mSpriteNames.Count)
                {
                    mIndex = 0;
                    mActive = mLoop;
                }
                if (mActive) mSprite.spriteName = mSpriteNames[mIndex];
            }
        }
    }

    // Without the art atlas there is one frame: the prefix itself (or the sprite's current name when there is no prefix).
    public void RebuildSpriteList()
    {
        if (mSprite == null) mSprite = GetComponent<UISprite>();
        mSpriteNames.Clear();
        if (!string.IsNullOrEmpty(mPrefix)) mSpriteNames.Add(mPrefix);
        else if (mSprite != null) mSpriteNames.Add(mSprite.spriteName);
    }
}
