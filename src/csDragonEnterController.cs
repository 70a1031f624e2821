/*
 * Dragon dungeon level selection panel. On each enable it reads the chosen dragon type, labels
 * every level entry with the localized dragon name and level number, and hides the cover on each
 * level whose yearly salary threshold is exceeded. A "DragonEnter" event spends a dungeon ticket,
 * sets the house and dragon flags and the chosen level, then loads the dragon scene. Back hides
 * this panel and shows the dungeon selection again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class csDragonEnterController : csEventReceiver {
    
    public List<GameObject> mCoverObjList = new List<GameObject>();
    public csDungeonPopupController mDungeonController;
    public csMainGameController mMainController;
    public List<UILabel> mDragonNameList = new List<UILabel>();

    private string mSelectType = "R";
    private string mDragonName = string.Empty;

    void OnEnable()
    {
        // The main controller is taken from the dungeon controller each time the panel is enabled.
        mMainController = mDungeonController.mMainController;
        mSelectType = csPlayerSecure.GetInstance().GetString("DragonDungeonType");

        // A type other than R, B, W or G leaves mDragonName at its previous value.
        if (mSelectType == "R")
        {
            mDragonName = LO.UILabelString("Text_1_674");
        }
        else if (mSelectType == "B")
        {
            mDragonName = LO.UILabelString("Text_1_675");
        }
        else if (mSelectType == "W")
        {
            mDragonName = LO.UILabelString("Text_1_676");
        }
        else if (mSelectType == "G")
        {
            mDragonName = LO.UILabelString("Text_1_677");
        }

        for (int i = 0; i < mDragonNameList.Count; i++)
        {
            // Uses i + 1 so the first entry reads "Lv.1".
            mDragonNameList[i].text = mDragonName + " Lv." + (i + 1).ToString();
        }
        string state = csCashItemInfoManager.GetInstance().GetItemCount("YearSalary");
        int nstate = int.Parse(state);

        

        // Thresholds are strictly greater-than and cumulative; e.g. 20,000,000 uncovers the first
        // two levels. Covers are only hidden here and never shown again.
        if (nstate > 5000000)
        {
            mCoverObjList[0].SetActive(false);
        }
        if (nstate > 15000000)
        {
            mCoverObjList[1].SetActive(false);
        }
        if (nstate > 40000000)
        {
            mCoverObjList[2].SetActive(false);
        }
        if (nstate > 100000000)
        {
            mCoverObjList[3].SetActive(false);
        }
        if (nstate > 300000000)
        {
            mCoverObjList[4].SetActive(false);
        }
        if (nstate > 800000000)
        {
            mCoverObjList[5].SetActive(false);
        }
        if (nstate > 1200000000)
        {
            mCoverObjList[6].SetActive(false);
        }

    }

    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        if (_tag == "DragonEnter")
        {
            // RESULT carries the selected level and is stored as "Level_" plus that value; an
            // indexer lookup throws if the key is missing.
            string result = _info["RESULT"];

            string dungeonTicket = csPlayerSecure.GetInstance().GetString("DungeonTicketCount");
            dungeonTicket = dungeonTicket.Replace("Count_", string.Empty);
            
            int nDungeonTicket = int.Parse(dungeonTicket);

            // Entry needs at least one ticket, which is spent before the scene loads.
            if (nDungeonTicket >= 1)
            {
                nDungeonTicket--;
                csPlayerSecure.GetInstance().SetString("DungeonTicketCount", "Count_"+nDungeonTicket);

                // The flags are written before LoadScene so the dragon scene can read them.
                csPlayerSecure.GetInstance().SetString("HouseState", "N");
                csPlayerSecure.GetInstance().SetString("DragonState", "Y");
                csPlayerSecure.GetInstance().SetString("DragonDungeonLevel", "Level_" + result);

                SceneManager.LoadScene("SceneDragon");
            }
            else
            {
                mMainController.ShowSysMessage(LO.UILabelString("Text_1_563"), 3f);
            }
        }
    }

    public void ButtonActionBack()
    {
        // Hides this panel and brings back the dungeon selection base.
        this.gameObject.SetActive(false);
        mDungeonController.mSelectBaseObj.SetActive(true);
    }
 
}
