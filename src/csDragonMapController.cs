using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

/// <summary>
/// Root controller of SceneDragon. It sets the dragon up from the chosen type and level, keeps the
/// deployed heroes (all, left of x 0.1, right of it), ends the raid when the dragon dies and
/// returns to SceneHouse.
/// </summary>
public class csDragonMapController : csEventReceiver
{
	public csMainGameController mMainController;
	public Camera mMainCam;
	public Camera mUiCam;
	public Animator mMapAnim;

	public GameObject mDragonObj;
	public csEnemyDragonController mDragonBase;

	public List<GameObject> mHeroList = new List<GameObject>();
	public List<csHeroBase> mLeftCharacter = new List<csHeroBase>();
	public List<csHeroBase> mRightCharacter = new List<csHeroBase>();

	/// <summary>
	/// Six warning markers, one per column, lit by the dragon's special attacks.
	/// </summary>
	public List<GameObject> mTargetObj = new List<GameObject>();

	public bool mIsDragonSkillState = false;

	/// <summary>
	/// Seconds between the dragon's death and the move back to SceneHouse.
	/// </summary>
	public float mEndTime = 3f;

	private string mType = "R";
	private bool mGameState = false;

	/// <summary>
	/// The dragon's stats come from the BigBoss table ("Dragon"), row "type_level", e.g. "R_3".
	/// </summary>
	void Start()
	{
		mType = csPlayerSecure.GetInstance().GetString("DragonDungeonType");
		string level = csPlayerSecure.GetInstance().GetString("DragonDungeonLevel").Replace("Level_", string.Empty);

		Dictionary<string, string> info = csPlayerInfoManager.GetInstance().GetXmlData("Dragon", mType + "_" + level);

		mDragonBase.mController = this;
		mDragonBase.mDragonMapController = this;
		mDragonBase.mMainController = mMainController;
		mDragonBase.mMainCam = mMainCam;
		mDragonBase.mUiCam = mUiCam;
		mDragonBase.mIsDragon = true;
		mDragonBase.mType = mType;
		mDragonBase.mMaxHp = int.Parse(info["MaxHp"]);
		mDragonBase.mCurrHp = mDragonBase.mMaxHp;
		mDragonBase.mAtk_1 = int.Parse(info["Atk_1"]);
		mDragonBase.mAtk_2 = int.Parse(info["Atk_2"]);
		mDragonBase.mAtk_3 = int.Parse(info["Atk_3"]);
		mDragonBase.mDragonHpBar.value = 1f;
		mDragonBase.mHpPerLabel.text = "100%";

		for (int i = 0; i < mTargetObj.Count; i++)
		{
			mTargetObj[i].SetActive(false);
		}

		// The dragon starts looking for heroes at once; heroes join by being dragged in.
		mDragonBase.mIsPlay = true;
	}

	/// <summary>
	/// Called once by the dragon (csEnemyBase.EnemyDie). Heroes stop, the hunt is counted, a dragon
	/// chest of the dragon's colour is given, and the scene returns home after mEndTime.
	/// </summary>
	public void DragonDie()
	{
		if (mGameState)
		{
			return;
		}
		mGameState = true;
		mDragonBase.mIsPlay = false;

		for (int i = 0; i < mHeroList.Count; i++)
		{
			mHeroList[i].GetComponent<csHeroBase>().AttackStop();
		}

		string count = csPlayerSecure.GetInstance().GetString("DragonHuntingCount").Replace("Count_", string.Empty);
		if (count == string.Empty)
		{
			count = "0";
		}
		csPlayerSecure.GetInstance().SetString("DragonHuntingCount", "Count_" + (int.Parse(count) + 1).ToString());

		// Same box names the mailbox uses for dragon chests.
		string boxName = "Red";
		if (mType == "B")
		{
			boxName = "Blue";
		}
		else if (mType == "W")
		{
			boxName = "Wind";
		}
		else if (mType == "G")
		{
			boxName = "Earth";
		}
		mMainController.BoxGet(null, "D_" + mType, 10, boxName, false);

		Invoke("GameEnd", mEndTime);
	}

	void GameEnd()
	{
		mMainController.HeroReturnToSlot(mHeroList);
		csPlayerSecure.GetInstance().SetString("HouseState", "Y");
		csPlayerSecure.GetInstance().SetString("DragonState", "N");
		csPlayerSecure.GetInstance().SetString("WantedState", "N");
		SceneManager.LoadScene("SceneHouse");
	}

	/// <summary>
	/// Leaves the raid at once (exit button); the ticket is not refunded.
	/// </summary>
	public void ButtonActionExit()
	{
		if (IsInvoking("GameEnd"))
		{
			CancelInvoke("GameEnd");
		}
		GameEnd();
	}
}
