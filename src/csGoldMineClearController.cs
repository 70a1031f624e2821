/*
 * Result panel for a gold mine run: OK plays a click, reports the clear to the enemy controller
 * and destroys the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class csGoldMineClearController : csEventReceiver 
{
	public csEnemyCreateController mEnemyCreateController;
	public GameObject mTimeOverObj;
	
	public UILabel mGoldLabel;
	public GameObject mFailObj;
	
	public void ButtonActionOk()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		mEnemyCreateController.GoldMineClear();
		Destroy(gameObject);
	}
	
	public override void Listener (string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		// On TimeOverEnd, the time-over view is replaced by the fail view.
		if(_tag == "TimeOverEnd")
		{
			mTimeOverObj.SetActive(false);
			mFailObj.SetActive(true);
		}
	}
}
