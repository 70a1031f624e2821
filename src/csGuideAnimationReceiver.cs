/*
 * Forwards five animation-end calls to mListener.Listener, each as a fixed tag such as
 * "HeroAnimationEnd" with null info and transform; mListener must be set before any of them fire.
 */
using UnityEngine;

public class csGuideAnimationReceiver : MonoBehaviour
{
    public csEventReceiver mListener;

    public void HeroAnimationEnd()
    {
        this.mListener.Listener("HeroAnimationEnd", null, null);
    }

    public void MoveAnimationEnd()
    {
        this.mListener.Listener("MoveAnimationEnd", null, null);
    }

    public void EnemyAnimationEnd()
    {
        this.mListener.Listener("EnemyAnimationEnd", null, null);
    }

    public void AttackAnimationEnd()
    {
        this.mListener.Listener("AttackAnimationEnd", null, null);
    }

    public void SkillAnimationEnd()
    {
        this.mListener.Listener("SkillAnimationEnd", null, null);
    }
}
