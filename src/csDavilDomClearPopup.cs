/*
 * Clear popup for two dungeon kinds: ShowPopup picks the title, message and title/wing sprites
 * from _type, and the OK button tells the enemy creation controller to finish the clear before
 * destroying the popup.
 */
using UnityEngine;

public class csDavilDomClearPopup : MonoBehaviour
{
    public csEnemyCreateController mEnemyCreateController;
    public UILabel mTitle;
    public UILabel mMsg;
    public UISprite mTitleSprite;
    public UISprite mWingLeft;
    public UISprite mWingRight;

    public void ShowPopup(int _type)
    {
        // Type 7 uses the dark-wing art and one localized name; any other value falls back to the
        // standard wing art and a different name.
        if(_type == 7)
        {
            mTitle.text = LO.UILabelString("Text_1_362")+" CLEAR";
            string temp = LO.UILabelString("Text_1_390");
            // The shared message template's [VALUE] placeholder gets the same name that the title
            // shows.
            temp = temp.Replace("[VALUE]", LO.UILabelString("Text_1_362"));
            mMsg.text = temp;
            mTitleSprite.spriteName = "Ui_Title_Label2";
            mWingLeft.spriteName = "Ui_Title_Darkwing";
            mWingRight.spriteName = "Ui_Title_Darkwing";
        }
        else
        {
            mTitle.text = LO.UILabelString("Text_1_373") + " CLEAR";
            string temp = LO.UILabelString("Text_1_390");
            temp = temp.Replace("[VALUE]", LO.UILabelString("Text_1_373"));
            mMsg.text = temp;
            mTitleSprite.spriteName = "Ui_Title_Label";
            mWingLeft.spriteName = "Ui_Title_wing";
            mWingRight.spriteName = "Ui_Title_wing";
        }
        
    }
    public void ButtonActionOk()
    {
        // The clear is reported before the popup destroys itself.
        mEnemyCreateController.GoldMineClear();
        GameObject.Destroy(this.gameObject);
    }
}
