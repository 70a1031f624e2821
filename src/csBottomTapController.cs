/*
 * Drives the three bottom tabs of the main screen. A tap on a tab shows its panel and hides the
 * other two. It then swaps each tab's on and off graphics, resizes their colliders, refreshes that
 * tab's count label and notifies the tutorial listener. The handlers share mSelectIndex, which
 * makes a second tap on the open tab do nothing and tells ButtonActionRePositionEnd which scroll
 * view to move. Each count reads a limit from csPlayerSecure, stored with a "Count_" prefix, and
 * writes "(current/limit)" style text into mListCountLabel at the tab's index.
 */
using UnityEngine;
using System.Collections.Generic;

public class csBottomTapController : csEventReceiver {

    public csMainGameController mMainController;

    public GameObject mHeroObj;
    public GameObject mItemObj;
    public GameObject mMapObj;

    /// <summary>
    /// Index of the open tab: 0 hero, 1 item, 2 map, matching the panel each handler activates. It
    /// starts at 0, so ButtonActionTapHero does nothing until another tab has been opened first.
    /// </summary>
    public int mSelectIndex = 0;

    /// <summary>
    /// Per-tab lists indexed by tab number. The tab loops run over mOnObjList.Count, so mOffObjLsit
    /// and mBoxCollider need at least as many entries. mListCountLabel and mScrollView are read at
    /// fixed indices 0 to 2.
    /// </summary>
    public List<GameObject> mOnObjList = new List<GameObject>();
    public List<GameObject> mOffObjLsit = new List<GameObject>();
    public List<UILabel> mListCountLabel = new List<UILabel>();
    public List<BoxCollider> mBoxCollider = new List<BoxCollider>();
    public List<UIScrollView> mScrollView = new List<UIScrollView>();

    private void Start()
    {
        // Only the hero label is filled at start; the item and map labels are written when their
        // tabs are first opened.
        HeroCount(); 
    }

    public void HeroCount()
    {
        // The stored limit carries a "Count_" prefix that is stripped before display, so "Count_5"
        // with three heroes shows "(3/5)".
        string HeroCount = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlotCount");
        HeroCount = HeroCount.Replace("Count_", string.Empty);

        int PlayerCount = csPlayerInfoManager.GetInstance().GetHeroCount();

        mListCountLabel[0].text = "(" + PlayerCount.ToString() + "/" + HeroCount + ")";
    }

    public void ItemCount()
    {
        string ItemCount = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
        ItemCount = ItemCount.Replace("Count_", string.Empty);

        // Item and box counts arrive as strings and are summed, so four items and two boxes under
        // "Count_10" show "(6/10)". int.Parse throws if either string is not an integer.
        int ItemCountNumber = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));
        int BoxCountNumber = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));

        int ItemCountPlus = ItemCountNumber + BoxCountNumber;

        mListCountLabel[1].text = "(" + ItemCountPlus.ToString() + "/" + ItemCount + ")";
    }

    public void MapCount()
    {
        string MapCount = csPlayerSecure.GetInstance().GetString("MapOpenCount");
        MapCount = MapCount.Replace("Count_", string.Empty);

        // The map total is written as a literal 7, so "Count_3" shows "( 3 / 7 )", spaced unlike
        // the other two labels.
        mListCountLabel[2].text = "( " + MapCount + " / 7 )";
    }

    public void ButtonActionRePositionEnd()
    {
        // Moves the open tab's scroll view to drag amount 1 on both axes, the far end of its
        // content in NGUI terms.
        mScrollView[mSelectIndex].SetDragAmount(1.0f, 1.0f, false);
    }
    
	public void ButtonActionTapHero()
    {
        // A repeated tap on the open tab is silent: no sound, no layout change, no count refresh
        // and no tutorial call.
        if(mSelectIndex != 0)
        {
			csBGMManager.PlayEffect("Sound_0_01_button1");
			
            mHeroObj.SetActive(true);
            mItemObj.SetActive(false);
            mMapObj.SetActive(false);
            mSelectIndex = 0;

            for (int i = 0; i < mOnObjList.Count; i++)
            {
                if (mSelectIndex == i)
                {
                    mOnObjList[i].SetActive(true);
                    mOffObjLsit[i].SetActive(false);

                    // The open tab's collider is 120 by 110 and centered. Closed tabs shrink to
                    // 120 by 70 below.
                    mBoxCollider[i].size = new Vector3(120.0f, 110.0f, 1.0f);
                    mBoxCollider[i].center = new Vector3(0.0f, 0.0f, 0.0f);
                }
                else
                {
                    // A closed tab keeps the collider center it already had unless a case sets it.
                    // Here only index 1 is reset, which clears the y offsets of 37 and 40 that
                    // ButtonActionTapMap gives it.
                    mBoxCollider[i].size = new Vector3(120.0f, 70.0f, 1.0f);

                    mOnObjList[i].SetActive(false);
                    mOffObjLsit[i].SetActive(true);

                    if(i == 1)
                    {
                        mOffObjLsit[i].transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                        mBoxCollider[i].center = new Vector3(0.0f, 0.0f, 0.0f);
                    }
                }
            }
            // Any value other than "Y" under this key counts as the tutorial still running, and
            // the listener receives "HeroTapClick".
            string TutorialState = csPlayerSecure.GetInstance().GetString("TutorialSate");
            if (TutorialState != "Y")
            {
                mMainController.mTutorialListener.Listener("HeroTapClick", null);
            }

            HeroCount();
        }
    }

    public void ButtonActionTapItem()
    {
        if (mSelectIndex != 1)
        {
            // Hides the item tab's new-item marker as soon as the tab is opened.
            mMainController.mTapItemNewObj.SetActive(false);
			csBGMManager.PlayEffect("Sound_0_01_button1");

            mHeroObj.SetActive(false);
            mItemObj.SetActive(true);
            mMapObj.SetActive(false);
            mSelectIndex = 1;

            for (int i = 0; i < mOnObjList.Count; i++)
            {
                if (mSelectIndex == i)
                {
                    mOnObjList[i].SetActive(true);
                    mOffObjLsit[i].SetActive(false);

                    mBoxCollider[i].size = new Vector3(120.0f, 110.0f, 1.0f);
                    mBoxCollider[i].center = new Vector3(0.0f, 0.0f, 0.0f);
                }
                else
                {
                    mBoxCollider[i].size = new Vector3(120.0f, 70.0f, 1.0f);

                    mOnObjList[i].SetActive(false);
                    mOffObjLsit[i].SetActive(true);

                    // With the item tab open, the closed hero tab's collider center is raised to y
                    // 20, while index 2 keeps its center.
                    if (i == 0)
                    {
                        mBoxCollider[i].center = new Vector3(0.0f, 20.0f, 0.0f);
                    }
                }
            }
            ItemCount();

            string TutorialState = csPlayerSecure.GetInstance().GetString("TutorialSate");
            if (TutorialState != "Y")
            {
                mMainController.mTutorialListener.Listener("ItemTapClick", null);
            }
        }
    }

    public void ButtonActionTapMap()
    {
        if (mSelectIndex != 2)
        {
            mMainController.mTapMapNewObj.SetActive(false);
			csBGMManager.PlayEffect("Sound_0_01_button1");

            mHeroObj.SetActive(false);
            mItemObj.SetActive(false);
            mMapObj.SetActive(true);
            mSelectIndex = 2;

            for (int i = 0; i < mOnObjList.Count; i++)
            {
                if (mSelectIndex == i)
                {
                    mOnObjList[i].SetActive(true);
                    mOffObjLsit[i].SetActive(false);
                    // The open map tab sets only its size. No handler ever writes index 2's
                    // collider center, so it keeps its scene value.
                    mBoxCollider[i].size = new Vector3(120.0f, 110.0f, 1.0f);
                }
                else
                {
                    mBoxCollider[i].size = new Vector3(120.0f, 70.0f, 1.0f);
                    mOnObjList[i].SetActive(false);
                    mOffObjLsit[i].SetActive(true);

                    if (i == 0)
                    {
                        mBoxCollider[i].center = new Vector3(0.0f, 20.0f, 0.0f);
                    }
                    else if (i == 1)
                    {
                        // With the map tab open, the closed item tab's off graphic moves to y 37
                        // and its collider center to y 40. ButtonActionTapHero puts both back to
                        // zero, and ButtonActionTapItem re-centers the collider when it opens
                        // index 1.
                        mOffObjLsit[i].transform.localPosition = new Vector3(0.0f, 37.0f, 0.0f);
                        mBoxCollider[i].center = new Vector3(0.0f, 40.0f, 0.0f);
                    }
                }
            }

            MapCount();

            string TutorialState = csPlayerSecure.GetInstance().GetString("TutorialSate");
            if (TutorialState != "Y")
            {
                // The map tab sends "TutorialGoTown" instead of a tap tag like the other two tabs.
                mMainController.mTutorialListener.Listener("TutorialGoTown", null);
            }
        }
    }
}
