/*
 * Drives the game camera's shake triggers and a boss-intro sequence. The sequence zooms in, shows
 * a boss panel, then zooms back out. The resting orthographic size comes from the screen aspect
 * ratio. BossAppeared fires the Animator trigger and starts the zoom-in. BossAppearedAnimEnd
 * spawns the panel and registers this camera as its animation listener. The panel's
 * "BossAppearedEnd" tag then destroys the panel and starts the zoom-out.
 */
using UnityEngine;
using System.Collections.Generic;

public class csCamera : csEventReceiver
{
    public Transform mAnchor_Center;
    public Animator mAnimator;
    public GameObject BossAppearedObj = null;
    public Camera mCam = null;

    public int mMapNumber = 1;

    void OnEnable()
    {
        // 카메라 크기 조절
        float percent = GetCurrentCameraSize();

        mCam.orthographicSize = percent;
    }

    public void ShakeAnimation()
    {
        mAnimator.SetTrigger("shake");
    }

    public void ShakeAnimationWeak()
    {
        mAnimator.SetTrigger("shake_weak");
    }

    public void BossAppeared(int _mapNumber)
    {
        mAnimator.SetTrigger("Boss");
        mMapNumber = _mapNumber;

        CameraZoomIn();
    }

    void CameraZoomIn()
    {
        float size = mCam.orthographicSize;

        // The size drops 0.01 every 0.01 seconds.
        size -= 0.01f;

        mCam.orthographicSize = size;

        // Once the size is at or below 0.6, zoom-out is scheduled 0.5 seconds later. Starting from
        // a 16:9 resting size of about 0.316, a single step is taken before that switch.
        if (size > 0.6f)
            Invoke("CameraZoomIn", 0.01f);
        else
            Invoke("CameraZoomOut", 0.5f);
    }

    public void BossAppearedEnd()
    {
        mAnimator.SetTrigger("BossEnd");

        CameraZoomOut();
    }

    void CameraZoomOut()
    {
        // Cancelling any pending step keeps a single zoom-out chain when BossAppearedEnd and the
        // scheduled call overlap.
        if (IsInvoking("CameraZoomOut"))
            CancelInvoke("CameraZoomOut");

        float percent = GetCurrentCameraSize();
        float size = mCam.orthographicSize;

        size += 0.03f;

        mCam.orthographicSize = size;

        // The size grows 0.03 per step and is snapped exactly to the resting size once it reaches
        // or passes it.
        if (size < percent)
            Invoke("CameraZoomOut", 0.01f);
        else
            mCam.orthographicSize = percent;
    }

    public void BossAppearedAnimEnd()
    {
        BossAppearedObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/BossAppearedPanel", string.Empty);

        BossAppearedObj.transform.parent = mAnchor_Center;
        BossAppearedObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        BossAppearedObj.transform.position = Vector3.zero;
        BossAppearedObj.GetComponent<csBossAppearedController>().mAnimationReceiver.mListener = this;

        BossAppearedObj.GetComponent<csBossAppearedController>().mBossSprite.spriteName = "Ui_Boss" + mMapNumber.ToString();
    }

    public void CameraZoomOutEnd()
    {
        float percent = GetCurrentCameraSize();

        mCam.orthographicSize = percent;
    }

    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        if (_tag == "BossAppearedEnd")
        {
            GameObject.Destroy(BossAppearedObj);

            BossAppearedEnd();
        }
    }

    float GetCurrentCameraSize()
    {
        int height = Screen.height;
        int width = Screen.width;

        // The formula multiplies 720 by the height as an int, then divides by the float 1280 times
        // the width. Example: 1920x1080 gives 777600/2457600 ≈ 0.316, and 1024x768 gives
        // 552960/1310720 ≈ 0.422.
        float apercent = (720 * height) / (1280f * width);

        return apercent;
    }
}
