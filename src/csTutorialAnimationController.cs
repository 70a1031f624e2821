/*
 * Relays animation-end tags to the tutorial controller. The exception is EnemyAnimationEnd, which
 * instead triggers "Attack" on its own animator so the attack follows the enemy animation. The
 * hero and enemy objects are exposed for the tutorial controller to use.
 */
using UnityEngine;
using System.Collections.Generic;

public class csTutorialAnimationController : csEventReceiver 
{
    public csTutorialController mController;

    public Animator mAnimator;
    public GameObject mHeroObj;
    public GameObject mEnemy_1;
    public GameObject mEnemy_2;
    public GameObject mEnemy_3;

    void OnEnable()
    {
    }

    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        if (_tag == "HeroAnimationEnd")
        {
            mController.Listener("HeroAnimationEnd");
        }
        else if (_tag == "MoveAnimationEnd")
        {
            mController.Listener("MoveAnimationEnd");
        }
        else if (_tag == "EnemyAnimationEnd")
        {
            mAnimator.SetTrigger("Attack");
        }
        else if (_tag == "AttackAnimationEnd")
        {
            mController.Listener("AttackAnimationEnd");
        }
        else if (_tag == "SkillAnimationEnd")
        {
            mController.Listener("SkillAnimationEnd");
        }

    }
}
