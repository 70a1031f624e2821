/*
 * Shows a loading panel with a message and spins a transform while that panel's own active flag is
 * set; ShowLoading and CloseLoading switch the flag that Update reads each frame.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Loading spinner with a message; the spinner turns while it is shown.
/// </summary>
public class csLoadingRotation : MonoBehaviour
{
    public GameObject mLoadingObj;
    public Transform mRotationTransform;
    public UILabel mMessageLabel;

    public float mSpeed = 360f;

    private float mAngle = 0f;

    void Update()
    {
        if (mLoadingObj.activeSelf)
        {
            // Subtracting turns it clockwise; at the default 360 degrees a second it makes one
            // full turn each second.
            mAngle -= mSpeed * Time.deltaTime;
            mRotationTransform.rotation = Quaternion.Euler(0f, 0f, mAngle);
        }
    }

    public void ShowLoading(string _message)
    {
        mMessageLabel.text = _message;
        mLoadingObj.SetActive(true);
    }

    public void CloseLoading()
    {
        mLoadingObj.SetActive(false);
    }
}
