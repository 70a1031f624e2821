/*
 * Shows a hero's HP and gold as sliders with text labels; HP rises are passed to the white bar,
 * while drops set the HP slider directly.
 */
using UnityEngine;
public class csHeroProgressBarController : UIFollowTarget
{
    public UILabel mMoneyLabel;         //단위 설명 레이블 
    public UISlider mHpBar;             //체력바
    public UISlider mGoldBar;           //돈상태바        
    public csHpBarWhite mWhtie;         //내려가는 체력 바
    public UILabel mMaxHpLabl;
    public UILabel mHpLabel;

    public GameObject mMoneyObj;

    //헤더 인포 체력바 셋팅
    public void SetHpProgressBar(float _maxHp, float _currentHp)
    {
        float f = _currentHp / _maxHp;
        
        // Negative HP is clamped, so -5 of 100 shows 0 and an empty bar.
        if (_currentHp < 0)
        {
            _currentHp = 0.0f;
            f = 0;
        }

        // A rise leaves mHpBar.value untouched here and hands the fraction to HpAdd.
        if (f > mHpBar.value)
        {
            mWhtie.HpAdd(f);
        }
        else
        {
            mHpBar.value = f;
            mWhtie.Show(f);
        }

        if (mHpLabel != null)
        {
            // The cast truncates, so 42.9 displays as 42.
            mHpLabel.text = ((int)_currentHp).ToString();
            mMaxHpLabl.text = "/ " + ((int)_maxHp).ToString();
        }
    }

    //돈바
    public void SetGoldProgressBar(float _maxGold, float _currentGold)
    {
        float f = _currentGold / _maxGold;
        mGoldBar.value = f;
        // Labels use float formatting, giving current/max, e.g. 30/100.
        SetMoneyLabel(_maxGold.ToString(),_currentGold.ToString());
    }

    //돈바 라벨
    public void SetMoneyLabel(string _max, string _current)
    {
        mMoneyLabel.text = _current + "/" + _max;
    }
}
