/*
 * Plays effect sounds from animation events. Each SoundPlayAnimation call plays the next key in
 * mSoundKey until the list runs out, ResetIndex restarts the sequence, and SoundPlayLoop plays the
 * first key.
 */
using UnityEngine;
using System.Collections.Generic;

public class csAnimationSound : MonoBehaviour {

    int mIndex = 0;
    public List<string> mSoundKey = new List<string>();

    public void ResetIndex()
    {
        mIndex = 0;
    }
    
    public void SoundPlayAnimation()
    {
        if (mIndex < mSoundKey.Count)
        {
            csBGMManager.PlayEffect(mSoundKey[mIndex]);
            mIndex++;
        }
    }

    public void SoundPlayLoop()
    {
        csBGMManager.PlayEffect(mSoundKey[0]);
    }
}
