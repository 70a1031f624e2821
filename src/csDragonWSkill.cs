using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The dragon's thunder ("W"): a strike at one column that gathers the heroes it touches and,
/// after mTime seconds, hands them to the dragon (DragonWSkillEnd), which deals the damage.
/// </summary>
public class csDragonWSkill : MonoBehaviour
{
	public csEnemyDragonController mDragonController;
	public float mTime = 0.5f;

	List<GameObject> mHitHero = new List<GameObject>();

	void Start ()
	{
		Invoke("StrikeEnd", mTime);
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.tag == "hero" && mHitHero.Contains(other.gameObject) == false)
		{
			mHitHero.Add(other.gameObject);
		}
	}

	void StrikeEnd()
	{
		mDragonController.DragonWSkillEnd(mHitHero);
		Destroy(gameObject);
	}
}
