using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

/// <summary>
/// Root controller of the wanted hunt (SceneWanted). It spawns this week's wanted hero
/// (WantedKey) with the health left from earlier hunts (WantedHp), keeps the deployed heroes,
/// runs the time limit and the heroes' heal item, and returns to SceneHouse when the wanted hero
/// dies or time runs out.
/// </summary>
public class csWantedController : csEventReceiver
{
	public csMainGameController mMainController;
	public Camera mMainCam;
	public Camera mUiCam;
	public Animator mMapAnim;

	public UISlider mWantedHpSlider;
	public UILabel mWantedHpLabel;
	public UILabel mTimeLabel;

	public GameObject mWantedObj;
	public csHeroBase mWantedBase;

	public List<GameObject> mHeroObj = new List<GameObject>();
	public List<GameObject> mEnemyContainer = new List<GameObject>();

	public float mHeroRefreshHpTime = 6f;
	public float mHeroRefreshHpAdd = 0f;

	/// <summary>
	/// Seconds a hunt lasts.
	/// </summary>
	public int mEndTime = 180;

	/// <summary>
	/// Seconds between the end of the hunt and the move back to SceneHouse.
	/// </summary>
	public float mEndDelay = 3f;

	private int mIngTime = 0;
	private bool mGameState = false;
	private bool mSkill81AttSpdDown = false;

	void Start()
	{
		WantedCreate();
		WantedTimeLabelSetting(0);
		Invoke("WantedTimeRefresh", 1f);
		BattleHeroHpRefreshSetting();
	}

	/// <summary>
	/// Melee wanted heroes use char/WantedEnemy_Base (csHeroEnemyController), the others
	/// char/WantedEnemyArrow_Base (csHeroEnemyArrowController). Stats come from the Hero table.
	/// </summary>
	void WantedCreate()
	{
		string key = csPlayerSecure.GetInstance().GetString("WantedKey");
		Dictionary<string, string> xml = csPlayerInfoManager.GetInstance().GetXmlData("Hero", key);

		string attackType = xml["AttackType"];
		string objName = "char/WantedEnemyArrow_Base";
		string trigger = attackType;
		if (attackType == "Short" || attackType == "Sturn" || attackType == "Gold")
		{
			objName = "char/WantedEnemy_Base";
			trigger = "Attack";
		}
		else if (attackType == "Spear")
		{
			objName = "char/WantedEnemy_Base";
			trigger = "Degger";
		}
		else if (attackType == "Long")
		{
			trigger = "Arrow";
		}

		mWantedObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(objName, string.Empty);
		mWantedObj.transform.localScale = new Vector3(0.26f, 0.26f, 1f);
		mWantedObj.transform.position = new Vector3(1.6f, 0.02f, 0f);
		mWantedBase = mWantedObj.GetComponent<csHeroBase>();

		csHeroEnemyController melee = mWantedObj.GetComponent<csHeroEnemyController>();
		if (melee != null)
		{
			melee.mHpSlider = mWantedHpSlider;
		}
		else
		{
			mWantedObj.GetComponent<csHeroEnemyArrowController>().mHpSlider = mWantedHpSlider;
		}

		mWantedBase.mWantedState = true;
		mWantedBase.mWantedHpLabel = mWantedHpLabel;
		mWantedBase.mMainController = mMainController;
		mWantedBase.mMainCam = mMainCam;
		mWantedBase.mUiCam = mUiCam;
		mWantedBase.mCurrentDir = false;
		mWantedBase.mHeroKey = key;
		mWantedBase.mClass = xml["Class"];
		mWantedBase.mIconName = xml["Icon"];
		mWantedBase.mAttack = int.Parse(xml["Att"]);
		mWantedBase.mMaxHp = int.Parse(xml["MaxHp"]);
		mWantedBase.mItemMaxHp = mWantedBase.mMaxHp;
		mWantedBase.mCri = float.Parse(xml["Cri"]);
		mWantedBase.mAttackSpeed = float.Parse(xml["AttSpeed"]);
		mWantedBase.mItemAttackSpeed = mWantedBase.mAttackSpeed;
		mWantedBase.mRange = float.Parse(xml["Range"]);
		mWantedBase.mMoveSpeed = float.Parse(xml["MoveSpeed"]);
		mWantedBase.mItemMoveSpeed = mWantedBase.mMoveSpeed;
		mWantedBase.mAttackType = attackType;
		mWantedBase.mSkillKey = xml["SkillType"];
		if (xml["SkillType"] != "NULL")
		{
			mWantedBase.mSkillPer = float.Parse(xml["SkillPer"]);
		}
		if (xml["SkillType2"] != "NULL")
		{
			mWantedBase.mSkillKey_1 = xml["SkillType2"];
		}
		if (xml["SkillType3"] != "NULL")
		{
			mWantedBase.mSkillKey_2 = xml["SkillType3"];
		}
		string imageIndex = xml["ImageIndex"];
		if (imageIndex.Length == 1)
		{
			imageIndex = "0" + imageIndex;
		}
		mWantedBase.mImageIndex = imageIndex;
		mWantedBase.mAnimation.mAttackType = trigger;
		mWantedBase.mAnimation.mAttackCount = int.Parse(xml["AttackCount"]);
		mWantedBase.mAnimation.mPackerString = xml["Packer"];

		// The health left by earlier hunts carries over ("Hp_<n>"); empty means a fresh hero.
		string hp = csPlayerSecure.GetInstance().GetString("WantedHp").Replace("Hp_", string.Empty);
		if (hp == string.Empty)
		{
			mWantedBase.mCurrHp = mWantedBase.mMaxHp;
		}
		else
		{
			mWantedBase.mCurrHp = int.Parse(hp);
		}

		mWantedBase.Setting();

		mWantedHpSlider.value = (float)mWantedBase.mCurrHp / (float)mWantedBase.mMaxHp;
		mWantedHpLabel.text = ((int)(mWantedHpSlider.value * 100)).ToString() + "%";

		mEnemyContainer.Add(mWantedObj);
	}

	void WantedTimeRefresh()
	{
		if (mGameState)
		{
			return;
		}
		mIngTime++;
		WantedTimeLabelSetting(mIngTime);
		if (mIngTime < mEndTime)
		{
			Invoke("WantedTimeRefresh", 1f);
		}
		else
		{
			// Time over: the wanted hero keeps the damage done so far for the next hunt.
			csPlayerSecure.GetInstance().SetString("WantedHp", "Hp_" + mWantedBase.mCurrHp.ToString());
			GameStop();
		}
	}

	void WantedTimeLabelSetting(int _ing)
	{
		int remain = mEndTime - _ing;
		mTimeLabel.text = (remain / 60).ToString("00") + ":" + (remain % 60).ToString("00");
	}

	/// <summary>
	/// Called by the wanted hero when it dies. The hunt is cleared and the wanted hero is sent to
	/// the mailbox as a reward.
	/// </summary>
	public void WantedEnemyDie()
	{
		if (mGameState)
		{
			return;
		}
		csPlayerSecure.GetInstance().SetString("WantedClearState", "Y");
		csPlayerSecure.GetInstance().SetString("WantedHp", "Hp_0");

		string lang = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
		if (lang == string.Empty)
		{
			lang = "kr";
		}
		string name = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mWantedBase.mHeroKey, "Name_" + lang);
		csSolrofenMailController.AddLocalMail(name, name, "Hero", mWantedBase.mHeroKey, "1");

		mEnemyContainer.Remove(mWantedObj);
		GameStop();
	}

	void GameStop()
	{
		mGameState = true;
		if (IsInvoking("WantedTimeRefresh"))
		{
			CancelInvoke("WantedTimeRefresh");
		}
		for (int i = 0; i < mHeroObj.Count; i++)
		{
			mHeroObj[i].GetComponent<csHeroBase>().ResetInfo();
		}
		if (mWantedObj != null)
		{
			mWantedBase.ResetInfo();
		}
		Invoke("GameEnd", mEndDelay);
	}

	void GameEnd()
	{
		mMainController.HeroReturnToSlot(mHeroObj);
		csPlayerSecure.GetInstance().SetString("HouseState", "Y");
		csPlayerSecure.GetInstance().SetString("WantedState", "N");
		SceneManager.LoadScene("SceneHouse");
	}

	/// <summary>
	/// Leaves the hunt at once (exit button), keeping the damage done so far.
	/// </summary>
	public void ButtonActionExit()
	{
		if (!mGameState)
		{
			csPlayerSecure.GetInstance().SetString("WantedHp", "Hp_" + mWantedBase.mCurrHp.ToString());
		}
		if (IsInvoking("GameEnd"))
		{
			CancelInvoke("GameEnd");
		}
		GameEnd();
	}

	/// <summary>
	/// Skill 81 slows the wanted hero's attacks while any hero holding it is deployed.
	/// </summary>
	public void EnemyAttSpdDonwSetting(bool _state)
	{
		if (mSkill81AttSpdDown != _state)
		{
			mSkill81AttSpdDown = _state;
			if (_state)
			{
				mWantedBase.mAttackSpeed += 0.5f;
			}
			else
			{
				mWantedBase.mAttackSpeed -= 0.5f;
			}
		}
	}

	void BattleHeroHpRefreshSetting()
	{
		string itemLevel = csCashItemInfoManager.GetInstance().GetItemCount("Item_05_Level");
		if (itemLevel != "0" && !IsInvoking("BattleHeroHpRefresh"))
		{
			Invoke("BattleHeroHpRefresh", mHeroRefreshHpTime);
		}
	}

	/// <summary>
	/// Heal item tick, as in the other battles: the hero with the lowest health ratio gets the
	/// Item_05 heal, raised by Item_22 / Item_2_05 and by mHeroRefreshHpAdd.
	/// </summary>
	void BattleHeroHpRefresh()
	{
		if (mHeroObj.Count != 0)
		{
			int targetIndex = 0;
			for (int i = 1; i < mHeroObj.Count; i++)
			{
				csHeroBase hero = mHeroObj[i].GetComponent<csHeroBase>();
				csHeroBase target = mHeroObj[targetIndex].GetComponent<csHeroBase>();
				if ((float)hero.mCurrHp / (float)hero.mMaxHp < (float)target.mCurrHp / (float)target.mMaxHp)
				{
					targetIndex = i;
				}
			}
			int healLevel = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_05_Level"));
			int healValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_05", "Value"));
			int healValueAdd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_05", "Value_Add"));
			healValue += (healLevel - 1) * healValueAdd;
			int item22Level = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_22_Level"));
			if (item22Level > 0)
			{
				int healPercent = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_22", "Value"));
				int healPercentAdd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_22", "Value_Add"));
				healPercent += (item22Level - 1) * healPercentAdd;
				int item205Level = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_2_05_Level"));
				if (item205Level > 0)
				{
					int item205Value = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_05", "Value"));
					int item205ValueAdd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_05", "Value_Add"));
					item205Value += (item205Level - 1) * item205ValueAdd;
					healPercent += item205Value;
				}
				float healRate = Mathf.Ceil((float)healPercent * 0.01f / 0.01f) * 0.01f;
				healValue += (int)((float)healValue * healRate);
			}
			if (mHeroRefreshHpAdd > 0f)
			{
				healValue += (int)((float)healValue * mHeroRefreshHpAdd);
			}
			mHeroObj[targetIndex].GetComponent<csHeroBase>().NaturalHeal(healValue, true, false);
		}
		Invoke("BattleHeroHpRefresh", mHeroRefreshHpTime);
	}
}
