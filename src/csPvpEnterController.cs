/*
 * Runs the PvP entry screen. Each time the screen is enabled it fetches the player's saved PvP
 * lineup (heroes, items and extra info) and a matched opponent from the server. It then checks the
 * saved lineup against the player's current heroes and items, in the order HeroCheck, EmblemCheck,
 * ItemCheck. If anything differs, ServerSaveData and PvpInfoSetServer upload a rebuilt lineup, and
 * with mFirstSetting set the screen reloads and checks again. Otherwise mInfoCheckState becomes
 * "Success", which unlocks opponent search. The setting popups edit the shared lists through the
 * Set/Sub methods, and mPlayState gates the battle start request that loads the PvP scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Valvivel.JSON;

/// <summary>
/// Pvp 입장 화면 콘트롤
/// </summary>
public class csPvpEnterController : csEventReceiver
{
    //pvp 시작시 히어로 정보를 가져올지 아니면 보유 정보가 있으면 그대로 쓸지 체크
    //false 면 히어로 정보 가져오고 true 면 보유 정보 사용
    bool mFirstSetting = false;

    /// <summary>
    /// Hero slots of the saved lineup. While editing, a null entry marks an empty slot (SubHeroInfo
    /// writes null), so positions of the other heroes stay fixed. ServerSaveData and HeroCheck
    /// remove the nulls again.
    /// </summary>
    private List<Dictionary<string, string>> mSaveServerHeroInfo = new List<Dictionary<string, string>>();
    /// <summary>
    /// Item entries of the saved lineup, each with a "Key". Unlike heroes there are no null slots:
    /// SubItemInfo removes entries outright.
    /// </summary>
    private List<Dictionary<string, string>> mSaveServerItemInfo = new List<Dictionary<string, string>>();
    /// <summary>
    /// Holds the "EtcInfo" object from the server, if present, as its single entry. Index 0 is read
    /// for "Emblem".
    /// </summary>
    private List<Dictionary<string, string>> mSaveServerEtcInfo = new List<Dictionary<string, string>>();
    /// <summary>
    /// Emblem key kept as a numeric string. "0" means no emblem chosen. EmblemCheck parses it as an
    /// int and compares it to the rank.
    /// </summary>
    private string mSaveServerEmblemInfo = "0";

    /// <summary>
    /// Written to secure storage as "Value_" plus the number, e.g. "Value_5", when a battle starts.
    /// </summary>
    public int mHpAddValeu = 5;             //증가하는 체력 값
    /// <summary>
    /// Written as "Value_" plus the float's text, e.g. "Value_0.5", when a battle starts.
    /// </summary>
    public float mAtkAddValue = 0.5f;       //증가하는 공격력 배수
    public csMainGameController mMainController;
    public GameObject mNoticePopupObj;

    //게임중인 체크
    public bool mPlayState = false;

    /// <summary>
    /// Free opponent re-rolls left. Each use decrements it and the button label shows it out of 2.
    /// Nothing in this class restores it.
    /// </summary>
    private int mFreeFindCount = 2;        //플레이어 찾기 무료 체크

    public csDungeonPopupController mDungeonPopupController;  //입장화면 콘트롤러

    public GameObject mSettingPopupObj;         //세팅 버튼
    public csPvpHeroSettingPopup mHeroSetting;  //히어로 세팅 팝업
    public csPvpItemSettingPopup mItemSetting;  //아이템 세팅 팝업
    public csPvpEmblemSettingPopup mEmblemSetting;  //엠블럼 세팅 팝업

    //플레이어 직업 얼굴 정보
    public GameObject mFirstButton;        //스타트 버튼
    public GameObject mSecondButton;       //리스타트 버튼
    public UILabel mFindButtonLabel;
    public GameObject mLastButton;         //모든 파인드 횟수 끝
    public UILabel mHeroNickName;
    public UILabel mHeroPoitLabel;
    public UISprite mHeroSprite;
    public UISprite mHeroEmblemSprite;

    //전투 상대가 없을 경우
    public GameObject mEnemyCover;        //상대가 없을 경우에 나오는 오브젝트
    //전투 상대가 있을 경우
    public GameObject mEnemyOnObj;        //상대가 있을 경우에 나오는 오브젝트
    public UILabel mEnemyNickName;
    public UILabel mEnemyPointLabel;
    public UISprite mEnemySprite;
    public UISprite mEnemyEmblemSprite;

    //진행중인 게임에서 스타트 버튼 혹은 화면을 나갈 경우
    public GameObject mGiveUpPopup;
    public UILabel mGiveUpRankLabel;

    public csPvpEnemyInfoPopup mEnemyInfoPopup;
    /// <summary>
    /// Next slot SetHeroInfo writes into. It points either at the first null slot of
    /// mSaveServerHeroInfo or at its end, where the next hero is appended.
    /// </summary>
    private int mSetHeroInfoIndex = 0;

    /// <summary>
    /// Grade key from the server, e.g. "3". It picks the rank icon, is parsed as an int in
    /// EmblemCheck, and is stored as "Rank_3" when a battle starts.
    /// </summary>
    private string mRank = string.Empty;

    //상대 정보 저장
    private List<Dictionary<string, string>> mSaveServerEnemyInfo = new List<Dictionary<string, string>>();
    private List<Dictionary<string, string>> mSaveServerEnemyItemInfo = new List<Dictionary<string, string>>();
    private List<Dictionary<string, string>> mSaveServerEnemyEtcInfo = new List<Dictionary<string, string>>();

    /// <summary>
    /// JSON built by ServerSaveData with HeroInfo_n, ItemInfo_n and EtcInfo fields.
    /// PvpInfoSetServer serializes and sends it.
    /// </summary>
    private JSONObject mServerInfo = new JSONObject();

    /// <summary>
    /// Takes the values "Wait", "Save", "Zero" or "Success" during the check chain. Only "Success"
    /// lets ButtonActionEnemyFind do anything.
    /// </summary>
    private string mInfoCheckState = "Wait";
    /// <summary>
    /// Opponent id sent with the battle start request. If a fetch returns no opponent HERO_INFO,
    /// the previous value is kept.
    /// </summary>
    private string mTargetUserId = string.Empty;

    /// <summary>
    /// Reloads everything from the server each time the screen object becomes active.
    /// </summary>
    void OnEnable()
    {
        PvpStartSetting();
    }

    /// <summary>
    /// Resets for building a new lineup. mFirstSetting true makes a successful upload reload the
    /// screen from the server instead of only publishing the local lists.
    /// </summary>
    private void InitInfo()
    {
        mFirstSetting = true;

        mSetHeroInfoIndex = 0;

        mSaveServerEmblemInfo = "0";
    }

    public void PvpStartSetting()
    {
        // The coroutine runs on this object, so deactivating the screen (ButtonActionBack) stops
        // any request still in flight.
        StartCoroutine(PvpStartSettingkServer());
    }

    public IEnumerator PvpStartSettingkServer()
    {
        string UID = csStringUtill.GetUniqueKeyCloud();
        Debug.Log(UID);

        // GET request that carries the user id in the query string.
        WWW Conn = new WWW("http://api.game.example:8888/pvp/getPvp?userId=" + UID);
        yield return Conn;

        // An empty response is ignored: no message is shown and no state changes.
        if(Conn.text != string.Empty)
        {
            // Cleared so that a plain settings upload later only publishes local data. ItemCheck
            // sets it again when the check chain has to save.
            mFirstSetting = false;
            JSONObject JsonTemp = new JSONObject(Conn.text, -2, false, false);
            Debug.Log("PvpStart www === " + Conn.text);

            // ToString on a JSON string keeps its quotes, so they are stripped before comparing;
            // "\"1\"" becomes "1".
            string Status = JsonTemp.GetField("status").ToString().Replace("\"", string.Empty);
            if (Status == "1")
            {
                Dictionary<string, string> Info = JsonTemp.GetField("result").GetField("USER_INFORM").ToDictionary();

                // HERO_INFO arrives URL-escaped, the same way PvpInfoSetServer escaped it, and is
                // unescaped before parsing as JSON.
                JSONObject TempHeroInfo = new JSONObject(WWW.UnEscapeURL(Info["HERO_INFO"]), -2, false, false);

                // The player's grade comes from the first element of the USER_RANK array.
                mRank = JsonTemp.GetField("result").GetField("USER_RANK")[0].GetField("GRADE_KEY").ToString().Replace("\"", string.Empty);
                mHeroEmblemSprite.spriteName = ConverterRank(mRank);
                csPlayerSecure.GetInstance().SetString("HeroRankSprite", ConverterRank(mRank));

                // Stored with a "Point_" prefix, which GameStateSendFromServer strips before
                // parsing.
                csPlayerSecure.GetInstance().SetString("PvpPoint", "Point_" + Info["POINT"]);
                mHeroPoitLabel.text = LO.UILabelString("Text_1_741") + " : " + Info["POINT"];
                mHeroNickName.text = csPlayerSecure.GetInstance().GetString("UserNickName");

                mSaveServerHeroInfo.Clear();
                mSaveServerItemInfo.Clear();
                mSaveServerEtcInfo.Clear();

                // Recounted below, so after the loop it equals the number of HeroInfo_n fields
                // found.
                mSetHeroInfoIndex = 0;

                // The bound is the total field count, including ItemInfo_n and EtcInfo. With 3
                // heroes, 2 items and EtcInfo there are 6 fields, so i runs 0..5 and finds
                // HeroInfo_0..2 and ItemInfo_0..1. ServerSaveData numbers the fields from 0
                // without gaps.
                for (int i = 0; i < TempHeroInfo.Count; i++)
                {
                    if (TempHeroInfo.HasField("HeroInfo_" + i.ToString()))
                    {
                        mSetHeroInfoIndex++;
                        mSaveServerHeroInfo.Add(TempHeroInfo.GetField("HeroInfo_" + i.ToString()).ToDictionary());
                        // The portrait comes only from HeroInfo_0, which at that moment is entry 0
                        // of the list.
                        if(i == 0)
                        {
                            mHeroSprite.spriteName = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mSaveServerHeroInfo[0]["Key"], "Icon");
                        }
                    }

                    if (TempHeroInfo.HasField("ItemInfo_" + i.ToString()))
                    {
                        mSaveServerItemInfo.Add(TempHeroInfo.GetField("ItemInfo_" + i.ToString()).ToDictionary());
                    }
                }
                if (TempHeroInfo.HasField("EtcInfo"))
                {
                    mSaveServerEtcInfo.Add(TempHeroInfo.GetField("EtcInfo").ToDictionary());
                }
                // The emblem is taken from the first etc entry.
                mSaveServerEmblemInfo = mSaveServerEtcInfo[0]["Emblem"];
                // Published before reconciliation. If HeroCheck or ItemCheck then change the
                // lineup, it is uploaded and published again.
                csGameInfoController.GetInstance().SetPvpHeroInfo(mSaveServerHeroInfo, mSaveServerItemInfo, mSaveServerEtcInfo);

                // An empty saved lineup opens the hero popup, passing true as its flag.
                if (mSaveServerHeroInfo.Count == 0)
                {
                    mHeroSetting.ShowPopup(mSaveServerHeroInfo, true);
                }
                // Starts the chain HeroCheck, EmblemCheck, ItemCheck. That chain decides whether
                // to re-upload or to mark the screen "Success".
                HeroCheck();

                // Opponent data lives under result.TARGET_USER_INFORM.TARGET_USER.
                Dictionary<string, string> EnemyInfo = JsonTemp.GetField("result").GetField("TARGET_USER_INFORM").GetField("TARGET_USER").ToDictionary();
                // Without HERO_INFO nothing about the opponent is updated, and the previous labels
                // and lists stay as they were.
                if (EnemyInfo.ContainsKey("HERO_INFO"))
                {
                    //대상 아이디
                    mTargetUserId = EnemyInfo["USER_ID"];
                    JSONObject TempEnemyInfo = new JSONObject(WWW.UnEscapeURL(EnemyInfo["HERO_INFO"]), -2, false, false);

                    string EnemyNick = EnemyInfo["USER_NICK"];
                    // The nickname is transported in an encoded form for non-ASCII characters and
                    // is decoded before display and storage.
                    EnemyNick = csStringUtill.DecodeEncodedNonAsciiCharacters(EnemyNick);
                    mEnemyNickName.text = EnemyNick;
                    csPlayerSecure.GetInstance().SetString("PvpUserNick", EnemyNick);

                    // Unlike USER_RANK, TARGET_USER_RANK is read as a single object rather than an
                    // array.
                    mEnemyEmblemSprite.spriteName = ConverterRank(JsonTemp.GetField("result").GetField("TARGET_USER_RANK").GetField("GRADE_KEY").ToString().Replace("\"", string.Empty));
                    // Stores the resolved sprite name, not the grade.
                    csPlayerSecure.GetInstance().SetString("EnemyRankSprite", mEnemyEmblemSprite.spriteName);
                    mEnemyPointLabel.text = LO.UILabelString("Text_1_741") + " : " + EnemyInfo["POINT"];

                    mSaveServerEnemyInfo.Clear();
                    mSaveServerEnemyItemInfo.Clear();
                    mSaveServerEnemyEtcInfo.Clear();

                    // Same field-count walk as for the player's own lineup above.
                    for (int i = 0; i < TempEnemyInfo.Count; i++)
                    {
                        if (TempEnemyInfo.HasField("HeroInfo_" + i.ToString()))
                        {
                            mSaveServerEnemyInfo.Add(TempEnemyInfo.GetField("HeroInfo_" + i.ToString()).ToDictionary());
                            if (i == 0)
                            {
                                mEnemySprite.spriteName = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mSaveServerEnemyInfo[0]["Key"], "Icon");
                            }
                        }

                        if (TempEnemyInfo.HasField("ItemInfo_" + i.ToString()))
                        {
                            mSaveServerEnemyItemInfo.Add(TempEnemyInfo.GetField("ItemInfo_" + i.ToString()).ToDictionary());
                        }
                    }
                    if (TempEnemyInfo.HasField("EtcInfo"))
                    {
                        mSaveServerEnemyEtcInfo.Add(TempEnemyInfo.GetField("EtcInfo").ToDictionary());
                    }
                    csGameInfoController.GetInstance().SetPvpEnemyInfo(mSaveServerEnemyInfo, mSaveServerEnemyItemInfo, mSaveServerEnemyEtcInfo);
                }

                // An active cover means the opponent is not revealed yet (revealing costs a
                // ticket), so play is only enabled once it is hidden.
                if (!mEnemyCover.activeSelf)
                {
                    mPlayState = true;
                }

            }
            else if (Status == "-1")
            {
                // Status "-1" shows a system message with empty text and leaves the screen.
                mMainController.ShowSysMessage(string.Empty, 3);
                ButtonActionBack();
            }
            else if(Status == "-3")
            {
                // Status "-3" resets the state and opens the hero popup so a first lineup can be
                // built.
                InitInfo();
                mHeroSetting.ShowPopup(mSaveServerHeroInfo, false);
            }
        }
    }

    /// <summary>
    /// 상대 찾기 버튼 누를시
    /// </summary>
    public void ButtonActionEnemyFind()
    {
        // Presses are ignored until the check chain has ended with "Success".
        if(mInfoCheckState == "Success")
        {
            // While the opponent is covered, revealing it costs one dungeon ticket.
            if (mEnemyCover.activeSelf)   //상대가 없을 경우 (비용)
            {
                // The ticket count is stored as "Count_N". For example "Count_3" parses to 3, is
                // decremented to 2, and is saved back as "Count_2".
                string CTamp = csPlayerSecure.GetInstance().GetString("DungeonTicketCount");
                CTamp = CTamp.Replace("Count_", string.Empty);
                int TicketCount = int.Parse(CTamp);
                if (TicketCount >= 1)
                {
                    TicketCount--;
                    csPlayerSecure.GetInstance().SetString("DungeonTicketCount", "Count_" + TicketCount.ToString());
                    mEnemyCover.SetActive(false);
                    mEnemyOnObj.SetActive(true);

                    mPlayState = true;
                    mFirstButton.SetActive(false);
                    mSecondButton.SetActive(true);
                    // Refreshes the ticket display of the dungeon popup after spending one.
                    mDungeonPopupController.TicketSetting();
                }
                else // 비용 부족
                {
                    mMainController.ShowSysMessage(LO.UILabelString("Text_1_563"), 3);
                }
            }
            else if (mFreeFindCount > 0)                //상대가 있을 경우 (무료)
            {
                // A free re-roll: 2 becomes 1 and the label ends in "1/2". At 0 the re-roll button
                // is swapped for the last button.
                mFreeFindCount--;
                mFindButtonLabel.text = LO.UILabelString("Text_1_766") + mFreeFindCount.ToString() + "/2";
                if (mFreeFindCount == 0)
                {
                    mSecondButton.SetActive(false);
                    mLastButton.SetActive(true);
                }
                // Play is blocked until the new opponent arrives. PvpStartSettingkServer enables
                // it again when the cover is inactive.
                mPlayState = false;
                PvpStartSetting();
            }
            else                                       //더 이상 무료 찾기 불가
            {
                // With no free re-rolls left, a confirmation popup opens. Its answer returns
                // through Listener with the tag "GemUseYes" or "GemUseNo".
                GameObject gem = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);
                gem.transform.parent = mMainController.mAnchor_Center;
                gem.transform.position = Vector3.zero;
                gem.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                gem.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_360"), "GemUseYes", "GemUseNo", false);
                // The popup is registered in the first empty slot of three. If all three are
                // taken, it is shown but not registered.
                if (mMainController.mPopupController.mPopupBase_1 == null)
                {
                    mMainController.mPopupController.mPopupBase_1 = gem.GetComponent<csSlotBuyPopup>();
                }
                else if (mMainController.mPopupController.mPopupBase_2 == null)
                {
                    mMainController.mPopupController.mPopupBase_2 = gem.GetComponent<csSlotBuyPopup>();
                }
                else if (mMainController.mPopupController.mPopupBase_3 == null)
                {
                    mMainController.mPopupController.mPopupBase_3 = gem.GetComponent<csSlotBuyPopup>();
                }
            }
        }
    }

    

    /// <summary>
    /// From ActionPopup ... 핑 팝업가 탭일 경우 보이는 액션 셋팅
    /// </summary>
    /// <param name="_tag"> 버튼이 어떤 버튼인지 태그 </param>
    /// <param name="_info"> 셋팅에 필요한 정보 </param>
    /// <param name="_transform"> 이벤트 값을 받고자 했던 오브젝트의 트랜스폼 </param>
    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        // Only "GemUseYes" is handled, so "GemUseNo" does nothing here.
        if (_tag == "GemUseYes")
        {
            // The gem count comes back as a string. A paid re-roll needs at least 10 gems.
            int HaveGem = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
            if(HaveGem >= 10)
            {
                // Deducts 10 gems, refreshes the charge display, then fetches a new opponent the
                // same way a free re-roll does.
                csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", "10", false);
                mDungeonPopupController.RefreshCharge();
                mPlayState = false;
                PvpStartSetting();
            }
            else
            {
                mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"), 3);
            }
        }
    }

    /// <summary>
    /// Stores the chosen emblem and reopens the emblem popup to show it. It reaches the server only
    /// on the next ServerSaveData.
    /// </summary>
    public void SetEmblemInfo(string _emblem)
    {
        mSaveServerEmblemInfo = _emblem;
        mEmblemSetting.ShowPopup(mRank, mSaveServerEmblemInfo);
    }

    /// <summary>
    /// 히어로 정보 셋팅
    /// </summary>
    /// <param name="_info"> 히어로 정보가 담긴 값 </param>
    /// <returns> 셋팅 중 유저가 이미 보유한 히어로가 8명 초과일 경우와 이미 보유하고 있는 히어로인지 체크 </returns>
    public bool SetHeroInfo(Dictionary<string, string> _info)
    {
        // Returns true when the hero was placed. A duplicate key returns false with a message. A
        // full lineup returns false without a message.
        bool CheckState = true;
        for (int i = 0; i < mSaveServerHeroInfo.Count; i++)
        {
            // Null and empty slots are skipped, so a hero can be re-added into a slot it was
            // removed from.
            if (mSaveServerHeroInfo[i] != null && mSaveServerHeroInfo[i].Count > 0 && mSaveServerHeroInfo[i]["Key"] == _info["Key"])
            {
                CheckState = false;
            }
        }

        bool ECheck = false;
        // Nine is the slot limit. The lineup counts as full only when all 9 entries are non-null
        // and non-empty.
        if(mSaveServerHeroInfo.Count == 9)
        {
            bool EFCheck = false;
            for (int i = 0; i < mSaveServerHeroInfo.Count; i++)
            {
                if (mSaveServerHeroInfo[i] == null)
                {
                    EFCheck = true;
                }
                else if (mSaveServerHeroInfo[i].Count == 0)
                {
                    EFCheck = true;
                }
            }
            if (!EFCheck)
            {
                ECheck = true;
                CheckState = false;
            }
        }

        if (CheckState)
        {
            CheckState = false;
            // An index inside the list means a gap exists. The gap is filled, then the index moves
            // to the next null slot.
            if (mSetHeroInfoIndex < mSaveServerHeroInfo.Count)
            {
                if(mSaveServerHeroInfo[mSetHeroInfoIndex] == null)
                {
                    mSaveServerHeroInfo[mSetHeroInfoIndex] = _info;
                }
                // Example: slots [A, null, null] with index 1. The new hero fills slot 1, the next
                // null is slot 2, so the index becomes 2.
                for (int i = 0; i < mSaveServerHeroInfo.Count; i++)
                {
                    if(mSaveServerHeroInfo[i] == null)
                    {
                        mSetHeroInfoIndex = i;
                        CheckState = true;
                        break;
                    }
                }

                if(!CheckState)
                {
                    // No null slot is left, so the index moves to the end and the next hero is
                    // appended.
                    mSetHeroInfoIndex = mSaveServerHeroInfo.Count;
                    CheckState = true;
                }
            }
            else
            {
                // Appends at the end. For example, a count of 3 with index 3 becomes a count of 4
                // with index 4.
                mSaveServerHeroInfo.Add(_info);
                mSetHeroInfoIndex++;
                CheckState = true;
            }
            // Redraws the hero popup with the updated slots.
            mHeroSetting.ShowPopup(mSaveServerHeroInfo, false);
        }
        else if (!ECheck)
        {
            // The duplicate message is shown only when the lineup was not simply full.
            mMainController.ShowSysMessage(LO.UILabelString("Text_1_767"), 3);
        }
        return CheckState;
    }

    /// <summary>
    /// 히어로 정보 서브
    /// </summary>
    /// <param name="_index"> 해당 히어로 고유 인덱스 </param>
    /// <returns> 셋팅 중 유저가 보유한 히어로가 마지막 히어로 일때 체크 </returns>
    public bool SubHeroInfo(int _index)
    {

        // Refuses to remove the last hero: at least 2 filled slots are required. It also returns
        // false when the slot is already null.
        if (CheckPlayerOnce() >= 2)
        {
            if (mSaveServerHeroInfo[_index] != null)
            {
                // Nulling instead of removing keeps the other heroes in their slots until the next
                // compaction.
                mSaveServerHeroInfo[_index] = null;
                // The index moves to the first null slot, which is at most _index. For example,
                // [A, B, C] with 1 removed becomes [A, null, C] with index 1.
                for (int i = 0; i < mSaveServerHeroInfo.Count; i++)
                {
                    if (mSaveServerHeroInfo[i] == null)
                    {
                        mSetHeroInfoIndex = i;
                        return true;
                    }
                }
                mSetHeroInfoIndex = mSaveServerHeroInfo.Count;

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Used by HeroCheck to drop a hero that no longer exists. It returns "Y" while any filled slot
    /// remains and "Zero" once none do.
    /// </summary>
    private string CompulsionSubHero(int _index)
    {
        mSaveServerHeroInfo[_index] = null;
        int HeroCount = 0;
        for (int i = 0; i < mSaveServerHeroInfo.Count; i++)
        {
            if (mSaveServerHeroInfo[i] != null && mSaveServerHeroInfo[i].Count > 0)
            {
                HeroCount++;
            }
        }
        if (HeroCount > 0)
        {
            return "Y";
        }
        return "Zero";
    }


    /// <summary>
    /// Appends without a duplicate check and redraws the item popup.
    /// </summary>
    public void SetItemInfo(Dictionary<string, string> _info)
    {
        mSaveServerItemInfo.Add(_info);
        mItemSetting.ShowItemPopup(mSaveServerItemInfo);
    }

    /// <summary>
    /// Removes only the first entry whose key matches. ItemCheck passes false to skip redrawing the
    /// popup.
    /// </summary>
    public void SubItemInfo(string _key, bool _popup = true)
    {
        for (int i = 0; i < mSaveServerItemInfo.Count; i++)
        {
            if (mSaveServerItemInfo[i]["Key"] == _key)
            {
                mSaveServerItemInfo.RemoveAt(i);
                break;
            }
        }

        if (_popup)
        {
            mItemSetting.ShowItemPopup(mSaveServerItemInfo);
        }
    }

    /// <summary>
    /// Counts slots that are neither null nor empty.
    /// </summary>
    public int CheckPlayerOnce()
    {
        int HeroCount = 0;
        for (int i = 0; i < mSaveServerHeroInfo.Count; i++)
        {
            if (mSaveServerHeroInfo[i] != null && mSaveServerHeroInfo[i].Count > 0)
            {
                HeroCount++;
            }
        }

        return HeroCount;
    }

    public void ServerSaveData(bool _first = false)
    {
        // Play stays blocked until PvpInfoSetServer confirms the upload.
        mPlayState = false;
            // Compaction drops null and empty slots, so the HeroInfo_n numbering below has no
            // gaps.
            List<Dictionary<string, string>> TmpHeroInfo = new List<Dictionary<string, string>>();
            for (int i = 0; i < mSaveServerHeroInfo.Count; i++)
            {
                if (mSaveServerHeroInfo[i] != null && mSaveServerHeroInfo[i].Count > 0)
                {
                    TmpHeroInfo.Add(mSaveServerHeroInfo[i]);
                }
            }
            mSaveServerHeroInfo.Clear();
            mSaveServerHeroInfo = new List<Dictionary<string, string>>(TmpHeroInfo);

            mServerInfo = new JSONObject();
            // After compaction, i matches each hero's position, giving HeroInfo_0 up to
            // HeroInfo_(count-1).
            for (int i = 0; i < mSaveServerHeroInfo.Count; i++)
            {
                if (mSaveServerHeroInfo[i] != null && mSaveServerHeroInfo[i].Count > 0)
                {
                    JSONObject TempJson = new JSONObject(mSaveServerHeroInfo[i]);
                    mServerInfo.AddField("HeroInfo_" + i.ToString(), TempJson);
                }
            }

            for (int i = 0; i < mSaveServerItemInfo.Count; i++)
            {
                JSONObject TempJson = new JSONObject(mSaveServerItemInfo[i]);
                mServerInfo.AddField("ItemInfo_" + i.ToString(), TempJson);
            }

            // EtcInfo is rebuilt from current values on every save, not copied from
            // mSaveServerEtcInfo.
            Dictionary<string, string> EtcInfo = new Dictionary<string, string>();
            EtcInfo.Add("Emblem", mSaveServerEmblemInfo);
            EtcInfo.Add("Item_05_Level", csCashItemInfoManager.GetInstance().GetItemCount("Item_05_Level"));
            EtcInfo.Add("Item_22_Level", csCashItemInfoManager.GetInstance().GetItemCount("Item_22_Level"));
            EtcInfo.Add("Item_2_05_Level", csCashItemInfoManager.GetInstance().GetItemCount("Item_2_05_Level"));
            EtcInfo.Add("Item_12_Level", csCashItemInfoManager.GetInstance().GetItemCount("Item_12_Level"));
            EtcInfo.Add("Item_03_Level", csCashItemInfoManager.GetInstance().GetItemCount("Item_03_Level"));
            EtcInfo.Add("Item_2_02_Level", csCashItemInfoManager.GetInstance().GetItemCount("Item_2_02_Level"));

            // An empty pet equip state is sent as "N".
            string tmp = csPlayerSecure.GetInstance().GetString("Pet_2_EquipState");
            if (tmp == string.Empty)
            {
                tmp = "N";
            }
            EtcInfo.Add("Pet_2_EquipState", tmp);

            JSONObject Info = new JSONObject(EtcInfo);
            mServerInfo.AddField("EtcInfo", Info);
            PvpInfoSet();
    }

    public void PvpInfoSet()
    {
        StartCoroutine(PvpInfoSetServer());
    }

    public IEnumerator PvpInfoSetServer()
    {
        // The lineup JSON is URL-escaped into the form, and PvpStartSettingkServer unescapes it
        // when reading it back.
        WWWForm Form = new WWWForm();
        Form.AddField("userId", csStringUtill.GetUniqueKeyCloud());
        string Info = mServerInfo.ToString();
        Form.AddField("heroInfo", WWW.EscapeURL(Info));

        WWW Conn = new WWW("http://api.game.example:8888/pvp/initHero", Form);
        yield return Conn;

        if(Conn.text != string.Empty)
        {
            JSONObject JsonTemp = new JSONObject(Conn.text, -2, false, false);
            string Status = JsonTemp.GetField("status").ToString().Replace("\"", string.Empty);

            if(Status == "1")
            {
                mMainController.ShowSysMessage(LO.UILabelString("Text_1_730"), 3);
                // With mFirstSetting set, the screen reloads from the server, which runs the check
                // chain again. Otherwise the local lists are published as they are.
                if (mFirstSetting)
                {
                    PvpStartSetting();
                }
                else
                {
                    csGameInfoController.GetInstance().SetPvpHeroInfo(mSaveServerHeroInfo, mSaveServerItemInfo, mSaveServerEtcInfo);
                }

                // Play is re-enabled only if the opponent is already revealed.
                if (!mEnemyCover.activeSelf)
                {
                    mPlayState = true;
                }

            }
            else if(Status == "-1")
            {
                mMainController.ShowSysMessage("Fail", 3);
            }
        }
    }

    public void ButtonActionEnemyInfo()
    {
        // Shows the opponent heroes stored by the last fetch.
        mEnemyInfoPopup.ShowPoup(mSaveServerEnemyInfo);
    }

    public void ShowSettingPopup()
    {
        mSettingPopupObj.SetActive(true);
    }

    public void CloseSettingPopup()
    {
        mSettingPopupObj.SetActive(false);
    }

    public void ShowHeroSettingPoup()
    {
        // Each settings entry closes the settings menu before opening its own popup.
        mSettingPopupObj.SetActive(false);
        mHeroSetting.ShowPopup(mSaveServerHeroInfo, false);
    }

    public void ShwoItemSettingPopup()
    {
        mSettingPopupObj.SetActive(false);
        mItemSetting.ShowItemPopup(mSaveServerItemInfo);
    }

    public void ShowEmblemSettingPopup()
    {
        mSettingPopupObj.SetActive(false);
        mEmblemSetting.ShowPopup(mRank, mSaveServerEmblemInfo);
    }

    public void ButtonActionBack()
    {
        // Returns to the dungeon selection view. Deactivating this object also stops its running
        // coroutines.
        mDungeonPopupController.mSelectBaseObj.SetActive(true);
        gameObject.SetActive(false);
    }

    public void ButtonActionBattleStart()
    {
        // mPlayState is cleared before the request, so repeated taps send no second request. It is
        // restored only on status "-2".
        if(mPlayState)
        {
            mPlayState = false;
            PvpStart();
        }
    }

    public void PvpStart()
    {
        StartCoroutine(PvpStartServer());
    }

    public IEnumerator PvpStartServer()
    {
        WWWForm Form = new WWWForm();
        // Sends the opponent id and the chosen emblem with the start request.
        Form.AddField("userId", csStringUtill.GetUniqueKeyCloud());
        Form.AddField("targetUserId", mTargetUserId);
        Form.AddField("emblemKey", mSaveServerEmblemInfo);

        WWW Conn = new WWW("http://api.game.example:8888/pvp/setPvpStart", Form);
        yield return Conn;

        if(Conn.text != string.Empty)
        {
            JSONObject JsonTemp = new JSONObject(Conn.text, -2, false, false);
            string Status = JsonTemp.GetField("status").ToString().Replace("\"", string.Empty);

            if(Status == "1")
            {
                // The room key is stored with a "Key_" prefix, which GameStateSendFromServer
                // strips before sending.
                string PvpKey = JsonTemp.GetField("result").GetField("pvpKey").ToString().Replace("\"", string.Empty);
                csPlayerSecure.GetInstance().SetString("PvpRoomKey", "Key_" + PvpKey);
                // Sets the PvP flags in secure storage before loading the scene.
                csPlayerSecure.GetInstance().SetString("PvpState", "Y");
                csPlayerSecure.GetInstance().SetString("HouseState", "N");

                csPlayerSecure.GetInstance().SetString("PvpHpAdd", "Value_" + mHpAddValeu.ToString());
                csPlayerSecure.GetInstance().SetString("PvpAtkAdd", "Value_" + mAtkAddValue.ToString());

                csPlayerSecure.GetInstance().SetString("PvpRank", "Rank_" + mRank);

                // Loading the PvP scene replaces this screen.
                SceneManager.LoadScene("ScenePvP");
            }
            else if (Status == "-2")
            {
                // Status "-2" only re-enables the start button.
                mPlayState = true;
            }
        }
    }

    /// <summary>
    /// Maps grade keys "1" to "8" to rank icons. Any other value, including "0", falls back to the
    /// same icon as "8".
    /// </summary>
    private string ConverterRank(string _grade)
    {
        string TempEmblemStr = "Ui_Icon_Rank_Dia";

        if(_grade == "1")
        {
            TempEmblemStr = "Ui_Icon_Rank_Bronze";
        }
        else if (_grade == "2")
        {
            TempEmblemStr = "Ui_Icon_Rank_Silver";
        }
        else if (_grade == "3")
        {
            TempEmblemStr = "Ui_Icon_Rank_Gold";
        }
        else if (_grade == "4")
        {
            TempEmblemStr = "Ui_Icon_Rank_Pla";
        }
        else if (_grade == "5")
        {
            TempEmblemStr = "Ui_Icon_Rank_Em";
        }
        else if (_grade == "6")
        {
            TempEmblemStr = "Ui_Icon_Rank_Sap";
        }
        else if (_grade == "7")
        {
            TempEmblemStr = "Ui_Icon_Rank_Ruby";
        }
        else if (_grade == "8")
        {
            TempEmblemStr = "Ui_Icon_Rank_Dia";
        }

        return TempEmblemStr;
    }

    //유저 히어로가 젠수치 또는 무기, 갑옷 혹은 주인장 히어로 업그레이드 됬는지 체크
    private void HeroCheck()
    {
        // Two sources are used: the player's hero list and the house hero list. Each saved hero is
        // looked up by "Key" in the first list, then in the second.
        List<Dictionary<string, string>> TempHouse = csPlayerInfoManager.GetInstance().GetHeroInfo();
        List<Dictionary<string, string>> TempHouseHero = csPlayerInfoManager.GetInstance().GetHouseHeroInfo();

        List<int> NullIndex = new List<int>();
        // Check is "Sub" when the hero is not found, "Success" when it is found unchanged, and
        // "Change" when it is found and updated.
        string Check = "Sub";
        bool SaveState = false;
        for (int i = 0; i < mSaveServerHeroInfo.Count; i++)
        {
            Check = "Sub";
            string TempKey = mSaveServerHeroInfo[i]["Key"];

            for (int x = 0; x < TempHouse.Count; x++)
            {
                if(TempHouse[x]["Key"] == TempKey)
                {
                    Check = "Success";
                    string GetHLevel = mSaveServerHeroInfo[i]["Level"];
                    string GetHLevelCheck = TempHouse[x]["Level"];
                    if (GetHLevel != GetHLevelCheck)
                    {
                        mSaveServerHeroInfo[i]["Level"] = TempHouse[x]["Level"];
                        Check = "Change";
                        SaveState = true;
                    }

                    string GetGTLevel = mSaveServerHeroInfo[i]["HeroUpGradeCount"];
                    string GetHGTLevelCheck = TempHouse[x]["HeroUpGradeCount"];
                    if (GetGTLevel != GetHGTLevelCheck)
                    {
                        mSaveServerHeroInfo[i]["HeroUpGradeCount"] = TempHouse[x]["HeroUpGradeCount"];
                        Check = "Change";
                        SaveState = true;
                    }

                    // The five status fields are copied together whenever StatusCount differs.
                    if (TempHouse[x].ContainsKey("StatusCount"))
                    {
                        string GetSCount = mSaveServerHeroInfo[i]["StatusCount"];
                        string GetHSCountCheck = TempHouse[x]["StatusCount"];
                        if (GetSCount != GetHSCountCheck)
                        {
                            mSaveServerHeroInfo[i]["StatusCount"] = TempHouse[x]["StatusCount"];
                            mSaveServerHeroInfo[i]["StatusHp"] = TempHouse[x]["StatusHp"];
                            mSaveServerHeroInfo[i]["StatusGold"] = TempHouse[x]["StatusGold"];
                            mSaveServerHeroInfo[i]["StatusAtk"] = TempHouse[x]["StatusAtk"];
                            mSaveServerHeroInfo[i]["StatusCri"] = TempHouse[x]["StatusCri"];
                            Check = "Change";
                            SaveState = true;
                        }
                    }
                    else
                    {
                        // When the source has no StatusCount, the saved status fields are reset to
                        // "0".
                        if(mSaveServerHeroInfo[i]["StatusCount"] != "0")
                        {
                            mSaveServerHeroInfo[i]["StatusCount"] = "0";
                            mSaveServerHeroInfo[i]["StatusHp"] = "0";
                            mSaveServerHeroInfo[i]["StatusGold"] = "0";
                            mSaveServerHeroInfo[i]["StatusAtk"] = "0";
                            mSaveServerHeroInfo[i]["StatusCri"] = "0";
                            Check = "Change";
                            SaveState = true;
                        }
                    }

                    // SkillKey_3 is added or updated from the source. It is never removed when the
                    // source lacks it.
                    if (TempHouse[x].ContainsKey("SkillKey_3"))
                    {
                        if (mSaveServerHeroInfo[i].ContainsKey("SkillKey_3"))
                        {
                            if(mSaveServerHeroInfo[i]["SkillKey_3"] != TempHouse[x]["SkillKey_3"])
                            {
                                mSaveServerHeroInfo[i]["SkillKey_3"] = TempHouse[x]["SkillKey_3"];
                                Check = "Change";
                                SaveState = true;
                            }
                        }
                        else
                        {
                            mSaveServerHeroInfo[i].Add("SkillKey_3", TempHouse[x]["SkillKey_3"]);
                            Check = "Change";
                            SaveState = true;
                        }
                    }
                    
                    // Only the first matching hero is used.
                    break;
                }
            }
            // The house hero list is searched only when the hero was not in the first list.
            if (Check != "Success" && Check != "Change")
            {
                for(int x = 0; x < TempHouseHero.Count; x++)
                {
                    if (TempHouseHero[x]["Key"] == TempKey)
                    {
                        Check = "Success";

                        string GetHLevel = mSaveServerHeroInfo[i]["Level"];
                        string GetHLevelCheck = TempHouseHero[x]["Level"];
                        if (GetHLevel != GetHLevelCheck)
                        {
                            mSaveServerHeroInfo[i]["Level"] = TempHouseHero[x]["Level"];
                            Check = "Change";
                            SaveState = true;
                        }

                        string GetGTLevel = mSaveServerHeroInfo[i]["HeroUpGradeCount"];
                        string GetHGTLevelCheck = TempHouseHero[x]["HeroUpGradeCount"];
                        if (GetGTLevel != GetHGTLevelCheck)
                        {
                            mSaveServerHeroInfo[i]["HeroUpGradeCount"] = TempHouseHero[x]["HeroUpGradeCount"];
                            Check = "Change";
                            SaveState = true;
                        }

                        if (TempHouseHero[x].ContainsKey("StatusCount"))
                        {
                            string GetSCount = mSaveServerHeroInfo[i]["StatusCount"];
                            string GetHSCountCheck = TempHouseHero[x]["StatusCount"];
                            if (GetSCount != GetHSCountCheck)
                            {
                                mSaveServerHeroInfo[i]["StatusCount"] = TempHouseHero[x]["StatusCount"];
                                mSaveServerHeroInfo[i]["StatusHp"] = TempHouseHero[x]["StatusHp"];
                                mSaveServerHeroInfo[i]["StatusGold"] = TempHouseHero[x]["StatusGold"];
                                mSaveServerHeroInfo[i]["StatusAtk"] = TempHouseHero[x]["StatusAtk"];
                                mSaveServerHeroInfo[i]["StatusCri"] = TempHouseHero[x]["StatusCri"];
                                Check = "Change";
                                SaveState = true;
                            }
                        }
                        else
                        {
                            if (mSaveServerHeroInfo[i]["StatusCount"] != "0")
                            {
                                mSaveServerHeroInfo[i]["StatusCount"] = "0";
                                mSaveServerHeroInfo[i]["StatusHp"] = "0";
                                mSaveServerHeroInfo[i]["StatusGold"] = "0";
                                mSaveServerHeroInfo[i]["StatusAtk"] = "0";
                                mSaveServerHeroInfo[i]["StatusCri"] = "0";
                                Check = "Change";
                                SaveState = true;
                            }
                        }

                        if (TempHouseHero[x].ContainsKey("SkillKey_3"))
                        {
                            if (mSaveServerHeroInfo[i].ContainsKey("SkillKey_3"))
                            {
                                if (mSaveServerHeroInfo[i]["SkillKey_3"] != TempHouseHero[x]["SkillKey_3"])
                                {
                                    mSaveServerHeroInfo[i]["SkillKey_3"] = TempHouseHero[x]["SkillKey_3"];
                                    Check = "Change";
                                    SaveState = true;
                                }
                            }
                            else
                            {
                                mSaveServerHeroInfo[i].Add("SkillKey_3", TempHouseHero[x]["SkillKey_3"]);
                                Check = "Change";
                                SaveState = true;
                            }
                        }

                        break;
                    }
                }
            }
            // A hero found in neither list is queued for removal, and the lineup must be saved.
            if (Check == "Sub")
            {
                NullIndex.Add(i);
                SaveState = true;
            }
        }
        
        string HeroSubState = string.Empty;
        // Only the last result is kept. Each call counts the heroes left after all earlier
        // removals. For example, with two saved heroes both missing, the first call returns "Y"
        // and the second returns "Zero".
        for(int i = 0; i < NullIndex.Count; i++)
        {
            HeroSubState = CompulsionSubHero(NullIndex[i]);
        }

        // Removes the nulls left by CompulsionSubHero, so later loops see only real heroes.
        List<Dictionary<string, string>> TmpSaveServerHeroInfo = new List<Dictionary<string, string>>();
        for (int i = 0; i < mSaveServerHeroInfo.Count; i++)
        {
            if (mSaveServerHeroInfo[i] != null)
            {
                TmpSaveServerHeroInfo.Add(mSaveServerHeroInfo[i]);
            }
        }
        mSaveServerHeroInfo.Clear();
        mSaveServerHeroInfo = new List<Dictionary<string, string>>(TmpSaveServerHeroInfo);

        // With every hero gone, the chain stops here and the hero popup opens. EmblemCheck and
        // ItemCheck do not run, and mInfoCheckState stays "Zero".
        if (HeroSubState == "Zero")
        {
            mInfoCheckState = "Zero";
            InitInfo();
            mHeroSetting.ShowPopup(mSaveServerHeroInfo, false);
        }
        else
        {
        // The portrait is taken from the first surviving hero.
        if (mSaveServerHeroInfo.Count > 0)
        {
            mHeroSprite.spriteName = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mSaveServerHeroInfo[0]["Key"], "Icon");
        }
        // "Save" makes ItemCheck upload the lineup at the end of the chain.
        if (SaveState)
        {
            mInfoCheckState = "Save";
        }
        else
        {
            mInfoCheckState = "Wait";
        }
        Debug.Log("InfoCheckState ==== " + mInfoCheckState);
        EmblemCheck();
    }
    }

    private void EmblemCheck()
    {
        // An emblem numbered above the current grade is cleared. For example, rank "3" with emblem
        // "5" becomes "0" and forces a save. An emblem of "0" is never cleared.
        int TRank = int.Parse(mRank);
        int TSRank = int.Parse(mSaveServerEmblemInfo);

        if(TSRank > TRank)
        {
            mSaveServerEmblemInfo = "0";
            mInfoCheckState = "Save";
        }
        ItemCheck();
    }


    private void ItemCheck()
    {
        // Same reconciliation as HeroCheck, for items. It also requires the source item to be
        // flagged with PvpItemSet "Y".
        List<Dictionary<string, string>> TempHouse = csGameInfoController.GetInstance().GetItemTypeList("Item");
        List<Dictionary<string, string>> TempHouseHero = csGameInfoController.GetInstance().GetItemTypeList("HouseItem");

        List<int> NullIndex = new List<int>();
        string Check = "Sub";
        bool SaveState = false;
        for (int i = 0; i < mSaveServerItemInfo.Count; i++)
        {
            Check = "Sub";
            string TempKey = mSaveServerItemInfo[i]["Key"];

            for (int x = 0; x < TempHouse.Count; x++)
            {
                // An item without the PvpItemSet flag counts as not found, so it is dropped from
                // the lineup.
                if (TempHouse[x]["Key"] == TempKey && TempHouse[x].ContainsKey("PvpItemSet") &&
                    TempHouse[x]["PvpItemSet"] == "Y")
                {
                    Check = "Success";

                    string TempKeyL = mSaveServerItemInfo[i]["Level"];
                    string TempHouseKeyL = TempHouse[x]["Level"];
                    if (TempKeyL != TempHouseKeyL)
                    {
                        mSaveServerItemInfo[i]["Level"] = TempHouse[x]["Level"];
                        Check = "Change";
                        SaveState = true;
                    }

                    if (TempHouse[x].ContainsKey("StatusType"))
                    {
                        if (mSaveServerItemInfo[i].ContainsKey("StatusType"))
                        {
                            string SST = mSaveServerItemInfo[i]["StatusType"];
                            string STC = TempHouse[x]["StatusType"];

                            // If either the type or the value differs, the type and value are
                            // copied together as a pair.
                            if (SST != STC)
                            {
                                mSaveServerItemInfo[i]["StatusType"] = TempHouse[x]["StatusType"];
                                mSaveServerItemInfo[i]["StatusValue"] = TempHouse[x]["StatusValue"];
                                Check = "Change";
                                SaveState = true;
                            }

                            string SSV = mSaveServerItemInfo[i]["StatusValue"];
                            string SVC = TempHouse[x]["StatusValue"];

                            if (SSV != SVC)
                            {
                                mSaveServerItemInfo[i]["StatusType"] = TempHouse[x]["StatusType"];
                                mSaveServerItemInfo[i]["StatusValue"] = TempHouse[x]["StatusValue"];
                                Check = "Change";
                                SaveState = true;
                            }
                        }
                        else
                        {
                            mSaveServerItemInfo[i]["StatusType"] = TempHouse[x]["StatusType"];
                            mSaveServerItemInfo[i]["StatusValue"] = TempHouse[x]["StatusValue"];
                            Check = "Change";
                            SaveState = true;
                        }
                    }
                    else
                    {
                        // When the source has no status, both status keys are removed from the
                        // saved item.
                        if (mSaveServerItemInfo[i].ContainsKey("StatusType"))
                        {
                            mSaveServerItemInfo[i].Remove("StatusType");
                            mSaveServerItemInfo[i].Remove("StatusValue");
                            Check = "Change";
                            SaveState = true;
                        }
                    }

                    break;
                }
            }
            if (Check != "Success" && Check != "Change")
            {
                for (int x = 0; x < TempHouseHero.Count; x++)
                {
                    if (TempHouseHero[x]["Key"] == TempKey && TempHouseHero[x].ContainsKey("PvpItemSet") &&
                        TempHouseHero[x]["PvpItemSet"] == "Y")
                    {
                        Check = "Success";

                        string TempKeyL = mSaveServerItemInfo[i]["Level"];
                        string TempHouseKeyL = TempHouseHero[x]["Level"];

                        if (TempKeyL != TempHouseKeyL)
                        {
                            mSaveServerItemInfo[i]["Level"] = TempHouseHero[x]["Level"];
                            Check = "Change";
                            SaveState = true;
                        }

                        if (TempHouseHero[x].ContainsKey("StatusType"))
                        {
                            if (mSaveServerItemInfo[i].ContainsKey("StatusType"))
                            {
                                string SST = mSaveServerItemInfo[i]["StatusType"];
                                string STC = TempHouseHero[x]["StatusType"];

                                if (SST != STC)
                                {
                                    mSaveServerItemInfo[i]["StatusType"] = TempHouseHero[x]["StatusType"];
                                    mSaveServerItemInfo[i]["StatusValue"] = TempHouseHero[x]["StatusValue"];
                                    Check = "Change";
                                    SaveState = true;
                                }

                                string SSV = mSaveServerItemInfo[i]["StatusValue"];
                                string SVC = TempHouseHero[x]["StatusValue"];

                                if (SSV != SVC)
                                {
                                    mSaveServerItemInfo[i]["StatusType"] = TempHouseHero[x]["StatusType"];
                                    mSaveServerItemInfo[i]["StatusValue"] = TempHouseHero[x]["StatusValue"];
                                    Check = "Change";
                                    SaveState = true;
                                }
                            }
                            else
                            {
                                mSaveServerItemInfo[i]["StatusType"] = TempHouseHero[x]["StatusType"];
                                mSaveServerItemInfo[i]["StatusValue"] = TempHouseHero[x]["StatusValue"];
                                Check = "Change";
                                SaveState = true;
                            }
                        }
                        else
                        {
                            if (mSaveServerItemInfo[i].ContainsKey("StatusType"))
                            {
                                mSaveServerItemInfo[i].Remove("StatusType");
                                mSaveServerItemInfo[i].Remove("StatusValue");
                                Check = "Change";
                                SaveState = true;
                            }
                        }

                        break;
                    }
                }

                // Not found in either list, so the item is queued for removal.
                if (Check == "Sub")
                {
                    NullIndex.Add(i);
                }
            }

        }

        // Keys are gathered first and then removed by key. Removing by index here would shift the
        // positions of the items queued after it.
        List<string> NullItemKey = new List<string>();
        for(int i = 0; i < NullIndex.Count; i++)
        {
            NullItemKey.Add(mSaveServerItemInfo[NullIndex[i]]["Key"]);
        }

        for(int i = 0; i < NullItemKey.Count; i++)
        {
            SubItemInfo(NullItemKey[i], false);
            SaveState = true;
        }

        Debug.Log("InfoCheckState Item ==== " + mInfoCheckState);
        // Any change, or "Save" from an earlier step, uploads the lineup with mFirstSetting set.
        // The successful upload then reloads and reruns the chain, which normally finds nothing to
        // change.
        if(SaveState  || mInfoCheckState == "Save")
        {
            mFirstSetting = true;
            ServerSaveData(false);
        }
        else
        {
            bool EmptyCheck = false;

            // A full lineup is 9 heroes, 5 items and an emblem. Anything less only shows a
            // reminder message and does not block play.
            int HSC = mSaveServerHeroInfo.Count;
            if(HSC < 9)
            {
                EmptyCheck = true;
            }

            int HIC = mSaveServerItemInfo.Count;
            if(HIC < 5)
            {
                EmptyCheck = true;
            }

            if(mSaveServerEmblemInfo == "0")
            {
                EmptyCheck = true;
            }

            if(EmptyCheck)
            {
                mMainController.ShowSysMessage(LO.UILabelString("Text_1_753"), 6);
            }
            mFirstSetting = false;
            // Marks the checks as done, which unlocks ButtonActionEnemyFind.
            mInfoCheckState = "Success";

            string GameState = csPlayerSecure.GetInstance().GetString("PvpGameState");
            Debug.Log("PvpGameState === " + GameState);
            // A stored PvpGameState of "Y" means an unfinished match, whose result is reported
            // now.
            if(GameState == "Y")
            {
                GameStateSend();
            }
        }
    }

    public void GameStateSend()
    {
        StartCoroutine(GameStateSendFromServer());
    }

    public IEnumerator GameStateSendFromServer()
    {
        WWWForm form = new WWWForm();
        form.AddField("userId", csStringUtill.GetUniqueKeyCloud());
        // Reports the result with type "P" and the room key stored by PvpStartServer.
        form.AddField("type", "P");
        string RoomKey = csPlayerSecure.GetInstance().GetString("PvpRoomKey");
        RoomKey = RoomKey.Replace("Key_", string.Empty);
        form.AddField("pvpKey", RoomKey);
        Debug.Log("CheckEventHeroFromServer Start");

        WWW Conn = new WWW("http://api.game.example:8888/pvp/setPvpResult", form);

        yield return Conn;

        if (Conn.text != string.Empty)
        {
            JSONObject JsonTemp = new JSONObject(Conn.text, -2, false, false);
            // The new point total is read from result.maxGradeInfo.rankInfo.POINT.
            string ServerPoint = JsonTemp.GetField("result").GetField("maxGradeInfo").GetField("rankInfo").GetField("POINT").ToString().Replace("\"", string.Empty);

            // The flag is cleared so the same match is not reported again.
            csPlayerSecure.GetInstance().SetString("PvpGameState", "N");

            string UserNick = csPlayerSecure.GetInstance().GetString("PvpUserNick");
            string Point = csPlayerSecure.GetInstance().GetString("PvpPoint");

            Point = Point.Replace("Point_", string.Empty);
            int TempPoint = int.Parse(Point);
            int ServerTempPoint = int.Parse(ServerPoint);

            // Lost points are the stored points minus the server points. For example, 1200 minus
            // 1150 gives 50. With emblem "2", that emblem's Value is subtracted as well, so a
            // value of 10 shows 40.
            int GetPoint = TempPoint - ServerTempPoint;
            if(mSaveServerEmblemInfo == "2")
            {
                int APoint = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Emblem", "2", "Value"));
                GetPoint = GetPoint - APoint;
            }
            mGiveUpPopup.SetActive(true);
            // Uses NGUI color tags ([RRGGBBAA] ... [-]) to show the old points, the new points and
            // the loss in red.
            mGiveUpRankLabel.text = "[FFEFC8FF]Rank Point\n" + Point + "-> " + ServerPoint + "[-][C40000FF](-" + GetPoint.ToString() + ")[-]";
        }
    }

    public void ButtonActionGiveUpOk()
    {
        // Closing the result popup reloads the screen from the server.
        mGiveUpPopup.SetActive(false);
        PvpStartSetting();
    }

    public void ButtonActionRankPopup()
    {
        // Creates the rank panel under the center anchor and always registers it in popup slot 2,
        // whatever that slot held before.
        GameObject Temp = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/RankPanel", string.Empty);
        Temp.transform.parent = mMainController.mAnchor_Center;
        Temp.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        Temp.transform.localPosition = Vector3.zero;
        mMainController.mPopupController.mPopupBase_2 = Temp.GetComponent<csRankPopupController>();
        Temp.GetComponent<csRankPopupController>().ShowRankPopup("P");
    }

    public void ButtonActionNotice()
    {
        // Notice popup toggle.
        mNoticePopupObj.SetActive(true);
    }

    public void ButtonActionCloseNotice()
    {
        mNoticePopupObj.SetActive(false);
    }
}
