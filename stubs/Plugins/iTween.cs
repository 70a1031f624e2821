// Stand-in for the iTween tweening kit: MoveTo moves a transform along x over game time, then sends "oncomplete" to the target.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutSine }

    float mStartX, mEndX, mDuration, mElapsed;
    EaseType mEase;
    string mOnComplete;
    GameObject mOnCompleteTarget;
    bool mDone;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    // Keys read: "x", "Speed" (as the game writes it) or "speed" in units per second, else "time" in seconds
    // (default 1 s, as iTween), "easetype", "oncomplete", "oncompletetarget" (default: the moved object).
    public static void MoveTo(GameObject target, Hashtable args)
    {
        foreach (Component c in target.mComponents)   // a new move replaces the running one, as iTween does
            if (c is iTween old && !old.mDone) { old.mDone = true; Destroy(old); }

        iTween tween = target.AddComponent<iTween>();
        tween.mStartX = target.transform.position.x;
        tween.mEndX = args.ContainsKey("x") ? ToFloat(args["x"]) : tween.mStartX;
        float distance = System.Math.Abs(tween.mEndX - tween.mStartX);
        object speed = args.ContainsKey("Speed") ? args["Speed"] : args["speed"];
        if (speed != null) tween.mDuration = ToFloat(speed) > 0f ? distance / ToFloat(speed) : 0f;
        else tween.mDuration = args.ContainsKey("time") ? ToFloat(args["time"]) : 1f;
        object ease = args["easetype"];
        tween.mEase = ease is EaseType e ? e : ease is string s && s == "easeOutSine" ? EaseType.easeOutSine : EaseType.linear;
        tween.mOnComplete = args["oncomplete"] as string;
        tween.mOnCompleteTarget = (args["oncompletetarget"] as GameObject) ?? target;
    }

    static float ToFloat(object o) { return System.Convert.ToSingle(o, System.Globalization.CultureInfo.InvariantCulture); }

    void Update()
    {
        if (mDone) return;
        mElapsed += Time.deltaTime;
        float t = mDuration <= 0f ? 1f : System.Math.Min(1f, mElapsed / mDuration);
        float k = mEase == EaseType.easeOutSine ? (float)System.Math.Sin(t * System.Math.PI / 2) : t;
        Vector3 p = transform.position;
        transform.position = new Vector3(mStartX + (mEndX - mStartX) * k, p.y, p.z);
        if (t < 1f) return;

        mDone = true;
        Destroy(this);
        if (!string.IsNullOrEmpty(mOnComplete) && mOnCompleteTarget != null) Engine.SendToAll(mOnCompleteTarget, mOnComplete);
    }
}
