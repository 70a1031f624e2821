/*
 * Makes the camera follow a target object on x and y at z -10, and animates its orthographic size.
 * ChangeTarget switches to a fixed-speed move that calls the listener on arrival; after arrival,
 * following falls back to a per-frame lerp. ChangeCameraSize eases the size toward a goal and
 * calls the listener when close. Both share one listener and tag, so whichever was called last
 * owns the callback.
 */
using UnityEngine;

public class csCameraTracking : MonoBehaviour
{
    public GameObject mTargetObject = null;

    public GameObject mCamera = null;
    public Camera mTargetCamera = null;
    public Animator mAnimator = null;

    public bool mIsChanging = false;
    public bool mIsSizeChanging = false;
    public csEventReceiver mListener = null;

    public GameObject mMaskBaseObject;

    public float mSpeed = 1.0f;
    public float mSizeSpeed = 1.0f;
    public string mTag = string.Empty;

    public float mTimeSizeOffset = 1.0f;

    public float mCurrentCameraSize = 2.0f;
    public float mMoveToSize = 2.0f;

    // Use this for initialization
    void Start()
    {
        mAnimator.SetTrigger("default");
        mTargetCamera = mCamera.GetComponent<Camera>();
        // From here on, mCurrentCameraSize drives the size and is written back to the camera.
        // Outside changes to orthographicSize are overwritten while a size change runs.
        mCurrentCameraSize = mTargetCamera.orthographicSize;
    }

    // Update is called once per frame
    void Update()
    {
        // While mTargetObject is null, neither position nor size is updated, pending size changes
        // included.
        if (mTargetObject != null)
        {
            if (mIsChanging)
            {
                Vector2 distPosition = Vector2.MoveTowards(new Vector3(this.transform.position.x, this.transform.position.y), new Vector3(mTargetObject.transform.position.x, mTargetObject.transform.position.y), Time.deltaTime * mSpeed);
                this.transform.position = new Vector3(distPosition.x, distPosition.y, -10.0f);

                float dist = Vector2.Distance(this.transform.position, mTargetObject.transform.position);

                // Arrival compares x and y only, because the Vector3 positions convert to Vector2.
                if (dist < 0.1f)
                {
                    mIsChanging = false;

                    if (mListener != null)
                    {
                        // The listener and tag are copied and cleared before the call. A callback
                        // that starts a new ChangeTarget or ChangeCameraSize therefore keeps its
                        // new listener.
                        csEventReceiver temp = mListener;
                        string temp2 = mTag;

                        mListener = null;
                        mTag = string.Empty;

                        temp.Listener(temp2);
                    }
                }
            }
            else
            {
                // Follow mode covers 10% of the remaining distance each frame, so its pace depends
                // on frame rate.
                Vector2 distPosition = Vector2.Lerp(this.transform.position, mTargetObject.transform.position, 0.1f);
                this.transform.position = new Vector3(distPosition.x, distPosition.y, -10.0f);
            }

            if (mIsSizeChanging)
            {
                float diff = Mathf.Abs(Mathf.Abs(mCurrentCameraSize) - Mathf.Abs(mMoveToSize));

                // With no listener this test never passes. The size keeps easing and
                // mIsSizeChanging stays true.
                if (diff < 0.01f && mListener != null)
                {
                    csEventReceiver temp = mListener;
                    string temp2 = mTag;

                    mListener = null;
                    mTag = string.Empty;

                    temp.Listener(temp2);

                    mIsSizeChanging = false;
                    return;
                }

                // Example: current size 2, goal 1, deltaTime 0.02 and speed 5 give t = 0.1, so the
                // size becomes 1.9. The gap shrinks geometrically rather than linearly.
                float size = Mathf.Lerp(mCurrentCameraSize, mMoveToSize, Time.deltaTime * mSizeSpeed);

                mCurrentCameraSize = size;

                mTargetCamera.orthographicSize = mCurrentCameraSize;
            }
        }
    }

    void LateUpdate()
    {
        // This runs in LateUpdate so the mask uses the position Update has just set.
        if (mMaskBaseObject.activeSelf)
            mMaskBaseObject.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, -30f);
    }

    public void CameraPositionToTarget()
    {
        if (mTargetObject != null)
            this.transform.position = new Vector3(mTargetObject.transform.position.x, mTargetObject.transform.position.y, -10.0f);
    }

    public void ShakeAnimation()
    {
        mAnimator.SetTrigger("shake");
    }

    public void ShakeAnimationWeak()
    {
        mAnimator.SetTrigger("shake_weak");
    }

    /// <summary>
    /// _speed is in units per second for the fixed-speed move toward _target.
    /// </summary>
    public void ChangeTarget(GameObject _target, float _speed = 20.0f, csEventReceiver _listener = null, string _tag = null, int _size = 2)
    {
        mSpeed = _speed;

        mTargetObject = _target;

        mIsChanging = true;

        mListener = _listener;
        mTag = _tag;
    }

    public void ChangeCameraSize(float _size, float _speed, csEventReceiver _listener = null, string _tag = "")
    {
        mIsSizeChanging = true;
        mMoveToSize = _size;
        mSizeSpeed = _speed;

        mListener = _listener;
        mTag = _tag;
    }

    public void SetOldMode(bool _enable)
    {
    }
}
