/*
 * References to the boss-intro panel's animation receiver and boss sprite.
 */
using UnityEngine;

public class csBossAppearedController : MonoBehaviour
{
    public csAnimationReceiver mAnimationReceiver = null;
    public UISprite mBossSprite = null;
}
