using UnityEngine;

/// <summary>
/// Second healing field (the tanker's): a csHealingFieldController that is given no hero list
/// and gathers the heroes of its side that step on it ("hero", or "enemy" when mWanted).
/// </summary>
public class csHealingField_2_Controller : csHealingFieldController
{
	void OnTriggerEnter2D(Collider2D other)
	{
		string heroTag = "hero";
		if(mWanted == true)
		{
			heroTag = "enemy";
		}

		if(other.tag == heroTag && mHeroObj.Contains(other.gameObject) == false)
		{
			mHeroObj.Add(other.gameObject);
		}
	}
}
