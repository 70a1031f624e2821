using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Result panel of a hero enhancement in the hero book: the hero and its tier before and after.
/// </summary>
public class csHeroStrongPopup : MonoBehaviour
{
    public UISprite mHeroSprite;
    public UILabel mBeforeTierLabel;
    public UILabel mAfterTierLabel;

    /// <summary>
    /// _haveTier is the tier before the enhancement of the hero at _index.
    /// </summary>
    public void ShowHeroStrongValue(int _index, int _haveTier)
    {
        string heroKey = csPlayerInfoManager.GetInstance().GetHeroInfo(_index, "Key");
        mHeroSprite.spriteName = csPlayerInfoManager.GetInstance().GetXmlData("Hero", heroKey, "Icon");

        mBeforeTierLabel.text = "+" + _haveTier.ToString();
        mAfterTierLabel.text = "+" + (_haveTier + 1).ToString();

        gameObject.SetActive(true);
    }

    public void ButtonActionClose()
    {
        gameObject.SetActive(false);
    }
}
