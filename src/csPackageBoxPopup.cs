/*
 * Fills a reward box popup with honor, gem and count texts as given, and picks both box sprite
 * halves from the class string, e.g. class "3" gives "box_3_2" on top and "box_3_1" below. Closing
 * destroys the whole popup object.
 */
using UnityEngine;

public class csPackageBoxPopup : MonoBehaviour
{
    public UILabel mHonorLabel;
    public UILabel mGemLabel;
    public UISprite mTopBoxSprite;
    public UISprite mBottomBoxSprite;
    public UILabel mBoxCountLabel;
    
    public void ShowPopup(string _honor, string _gem, string _class, string _count)
    {
        mHonorLabel.text = _honor;
        mGemLabel.text = _gem;
        mTopBoxSprite.spriteName = "box_" + _class + "_2";
        mBottomBoxSprite.spriteName = "box_" + _class + "_1";
        mBoxCountLabel.text = _count;
    }

    public void ButtonActionClose()
    {
        Destroy(this.gameObject);
    }
}
