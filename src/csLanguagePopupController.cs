/*
 * Lets the player pick one of nine languages from a popup, highlighting the chosen button, and
 * saves the two-letter code under the "CURRENT_PLAYER_LANGUAGE" key on OK. OnEnable reads the
 * stored code into a paired index and code, and each language button updates both through
 * SelectButton. OK saves the code and calls LO's CustomInit, then either reloads SceneIntro or
 * hands the code to mIntroController and hides the popup, depending on mIntroState.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class csLanguagePopupController : MonoBehaviour
{
    public bool mIntroState = false;
    public csIntroController mIntroController = null;

    /// <summary>
    /// Order must match the indices used below (kr, en, jp, ch, tw, fr, ru, es, de for 0 to 8), so
    /// the list needs at least nine entries.
    /// </summary>
    public List<UIButton> mCheckList = new List<UIButton>();
    /// <summary>
    /// Always kept paired with mSelectLanguage; together they say which button is highlighted and
    /// which code OK saves.
    /// </summary>
    int mSelectIndex = (int)0;
    string mSelectLanguage = "kr";

    void OnEnable()
    {
        string currLang = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");

        // An empty value falls back to Korean at index 0, while an unrecognised code leaves both
        // fields as they already were.
        if (currLang == string.Empty)
        {
            mSelectIndex = (int)0;
            mSelectLanguage = "kr";
        }
        else
        {
            if(currLang == "kr")
            {
                mSelectIndex = (int)0;
                mSelectLanguage = "kr";
            }
            else if(currLang == "en")
            {
                mSelectIndex = (int)1;
                mSelectLanguage = "en";
            }
            else if (currLang == "jp")
            {
                mSelectIndex = (int)2;
                mSelectLanguage = "jp";
            }
            else if (currLang == "ch")
            {
                mSelectIndex = (int)3;
                mSelectLanguage = "ch";
            }
            else if (currLang == "tw")
            {
                mSelectIndex = (int)4;
                mSelectLanguage = "tw";
            }
            else if (currLang == "fr")
            {
                mSelectIndex = (int)5;
                mSelectLanguage = "fr";
            }
            else if (currLang == "ru")
            {
                mSelectIndex = (int)6;
                mSelectLanguage = "ru";
            }
            else if (currLang == "es")
            {
                mSelectIndex = (int)7;
                mSelectLanguage = "es";
            }
            else if (currLang == "de")
            {
                mSelectIndex = (int)8;
                mSelectLanguage = "de";
            }
        }

        mCheckList[mSelectIndex].normalSprite = "Ui_Button_List_Popup_able";
    }

    /// <summary>
    /// The old button is cleared before the new one is set, so reselecting the same index still
    /// ends highlighted. From index 1, pressing Jp sets button 1 Unable, button 2 able, and index
    /// 2.
    /// </summary>
    void SelectButton(int _index)
    {
        mCheckList[mSelectIndex].normalSprite = "Ui_Button_List_Popup_Unable";

        mCheckList[_index].normalSprite = "Ui_Button_List_Popup_able";

        mSelectIndex = _index;
    }

    public void ButtonActionKr()
    {
        mSelectLanguage = "kr";
        SelectButton((int)0);
    }

    public void ButtonActionEn()
    {
        mSelectLanguage = "en";
        SelectButton((int)1);
    }

    public void ButtonActionJp()
    {
        mSelectLanguage = "jp";
        SelectButton((int)2);
    }

    public void ButtonActionCh()
    {
        mSelectLanguage = "ch";
        SelectButton((int)3);
    }

    public void ButtonActionTw()
    {
        mSelectLanguage = "tw";
        SelectButton((int)4);
    }

    public void ButtonActionFr()
    {
        mSelectLanguage = "fr";
        SelectButton((int)5);
    }

    public void ButtonActionRu()
    {
        mSelectLanguage = "ru";
        SelectButton((int)6);
    }

    public void ButtonActionEs()
    {
        mSelectLanguage = "es";
        SelectButton((int)7);
    }

    public void ButtonActionDe()
    {
        mSelectLanguage = "de";
        SelectButton((int)8);
    }

    public void ButtonActionClose()
    {
        // Nothing is saved, so the pending selection is dropped.
        Destroy(this.gameObject);
    }

    public void ButtonActionOk()
    {
        if (!mIntroState)
        {
            csPlayerSecure.GetInstance().SetString("CURRENT_PLAYER_LANGUAGE", mSelectLanguage);
            LO.GetInstance().CustomInit();

            SceneManager.LoadScene("SceneIntro");
        }
        else
        {
            csPlayerSecure.GetInstance().SetString("CURRENT_PLAYER_LANGUAGE", mSelectLanguage);
            LO.GetInstance().CustomInit();
            // mIntroController must be assigned whenever mIntroState is true.
            mIntroController.CustomStart(mSelectLanguage);

            // Deactivating rather than destroying lets OnEnable run again and reread the saved
            // code the next time the popup is shown.
            this.gameObject.SetActive(false);
        }
    }
}
