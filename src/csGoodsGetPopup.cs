using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// "Goods received" popup of a package: title, three lines of text, the amount and its icon.
/// </summary>
public class csGoodsGetPopup : MonoBehaviour
{
    public UILabel mTitleLabel;
    public UILabel mTextLabel;
    public UILabel mStateCountLabel;
    public UILabel mInfoLabel;
    public UILabel mCountLabel;
    public UISprite mIconSprite;

    public void SettingPopup(string _title, string _text, string _stateCount, string _info, string _count, string _iconName)
    {
        mTitleLabel.text = _title;
        mTextLabel.text = _text;
        mStateCountLabel.text = _stateCount;
        mInfoLabel.text = _info;
        mCountLabel.text = _count;
        mIconSprite.spriteName = _iconName;
    }

    public void ButtonActionClose()
    {
        csBGMManager.PlayEffect("Sound_0_01_button1");
        Destroy(this.gameObject);
    }
}
