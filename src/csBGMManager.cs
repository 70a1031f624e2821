using UnityEngine;
using System.Collections;

/// <summary>
/// Sound front end over AudioController: keeps the music now playing and the last sound effect.
/// Nothing plays while the "BGM" (music) or "Sound" (effects) category volume is 0.
/// </summary>
public static class csBGMManager
{
    public static string mCurrentBGM = string.Empty;
    public static string mLastEffect = string.Empty;

    public static void PlayEffect(string _key)
    {
        if (AudioController.GetCategoryVolume("Sound") > 0f)
            mLastEffect = _key;
    }

    /// <summary>
    /// Replaces the music; while music is muted nothing plays (unmuting plays it again).
    /// </summary>
    public static void PlayBGM(string _key)
    {
        if (AudioController.GetCategoryVolume("BGM") > 0f)
            mCurrentBGM = _key;
        else
            mCurrentBGM = string.Empty;
    }

    /// <summary>
    /// Stops the music at once (compulsory stop, PvP end).
    /// </summary>
    public static void CompusionStopBGM()
    {
        mCurrentBGM = string.Empty;
    }
}
