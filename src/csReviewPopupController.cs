/*
 * Answers a review prompt: yes records ReviewPopupState as Success and opens a store page chosen
 * by csStringUtill.mVietnam, while no records TodaySuccess; both destroy the popup.
 */
using UnityEngine;

public class csReviewPopupController : MonoBehaviour
{
    public void ButtonActionYes()
    {
        csPlayerSecure.GetInstance().SetString("ReviewPopupState", "Success");

        // 베트남
        if (csStringUtill.mVietnam)
        {
            csAndroidPlugInManager.GetInstance().MoveOtherProcess("https://play.google.com/store/apps/details?id=com.solrofen.salary_vt");
        }
        // 글로벌
        else
        {
            csAndroidPlugInManager.GetInstance().MoveOtherProcess("https://play.google.com/store/apps/details?id=com.solrofen.salaryglobal");
        }

        Destroy(this.gameObject);
    }

    public void ButtonActionNo()
    {
        // No leaves ReviewPopupState unset.
        csPlayerSecure.GetInstance().SetString("TodaySuccess", "Y");
        Destroy(this.gameObject);
    }
}
