using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The white bar behind an HP bar that drains down to the new value after damage. It sits on the
/// HP bar object beside csHeroProgressBarController, sharing its mHpBar.
/// </summary>
public class csHpBarWhite : MonoBehaviour
{
    public UISlider mWhiteBar;
    public UISlider mHpBar;

    public float mDelay = 0.3f;
    public float mSpeed = 0.5f;

    private float mTarget = 1f;
    private float mWaitTime = 0f;

    void Update()
    {
        if (mWhiteBar.value > mTarget)
        {
            if (mWaitTime > 0f)
            {
                mWaitTime -= Time.deltaTime;
            }
            else
            {
                float value = mWhiteBar.value - mSpeed * Time.deltaTime;
                if (value < mTarget)
                {
                    value = mTarget;
                }
                mWhiteBar.value = value;
            }
        }
    }

    /// <summary>
    /// Damage: the HP bar has already dropped to _value; the white bar follows after a short wait.
    /// </summary>
    public void Show(float _value)
    {
        mTarget = _value;
        mWaitTime = mDelay;
    }

    /// <summary>
    /// Healing: both bars rise to _value at once.
    /// </summary>
    public void HpAdd(float _value)
    {
        mTarget = _value;
        mWhiteBar.value = _value;
        mHpBar.value = _value;
    }
}
