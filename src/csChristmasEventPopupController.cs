/*
 * Shows a seasonal package offer popup. OnEnable fills the price label from the in-app manager,
 * and the buy button starts the purchase only when it finds free room either in the add-box slots
 * (checked only when incentive state "GetIncentiveState_12" is "Y") or in the hero item slots;
 * otherwise it shows a system message. Closing first spawns the hero event popup under the main
 * controller's center anchor and registers it, then destroys this popup. mMainController must be
 * assigned before either button is used.
 */
using System;
using UnityEngine;

public class csChristmasEventPopupController : MonoBehaviour
{
    public csMainGameController mMainController;
    public UILabel mBuyPriceLabel;
    
    void OnEnable()
    {
        // The price is fetched again on every enable, using the same product ID that
        // ButtonActionBuy purchases.
        mBuyPriceLabel.text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_package_xmas2016");
    }
    public void ButtonActionBuy()
    {
        // Stays empty while no slot kind with free room has been found; any non-empty value allows
        // the purchase.
        string checkBoxSlot = string.Empty;

        string getIncentiveState = csPlayerSecure.GetInstance().GetString("GetIncentiveState_12");

        if (getIncentiveState == "Y")
        {
            string state = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");
            state = state.Replace("Count_", string.Empty);
            // An empty stored count is treated as one open add-box slot.
            if(state == string.Empty)
            {
                state = "1";
            }
            int nstate = int.Parse(state);
            int itemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("AddBox"));

            // Room exists when the open slot count is greater than the item count plus one; e.g. 3
            // open slots and 1 AddBox item gives 3 > 2, so the check passes.
            if (nstate > itemCount + 1)
            {
                checkBoxSlot = "AddBox";
            }
        }

        // The hero slot check runs only when the add-box check did not already find room.
        if (checkBoxSlot == string.Empty)
        {
            string state = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
            state = state.Replace("Count_", string.Empty);
            int nstate = int.Parse(state);
            int itemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
            int itemCount2 = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));

            // Box and Item counts share these slots; e.g. 5 open slots with 2 Box and 1 Item gives
            // 5 > 4, which leaves room.
            if (nstate > itemCount + itemCount2+1)
            {
                checkBoxSlot = "Box";
            }
        }

        if (checkBoxSlot != string.Empty)
        {
            csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_package_xmas2016");
        }
        else
        {
            mMainController.ShowSysMessage(LO.UILabelString("Text_1_122"), 3f);
        }
    }
    public void ButtonActionClose()
    {
        // The next event popup is created before this object is destroyed, so the popup chain
        // continues.
        NextEventPopup();

        UnityEngine.GameObject.Destroy(this.gameObject);
    }
    void NextEventPopup()
    {
        GameObject dragonPopupController = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/EventHeroPopupPanel", string.Empty);
        // Parented under the center anchor with position and scale reset so it appears centered at
        // unit size.
        dragonPopupController.transform.parent = mMainController.mAnchor_Center;
        dragonPopupController.transform.localPosition = Vector3.zero;
        dragonPopupController.transform.localScale = new Vector3(1f, 1f, 1f);
        // Registers the new popup as the popup controller's current event popup and hands it the
        // same main controller.
        mMainController.mPopupController.mEventPopupController = dragonPopupController.GetComponent<csHeroEventPopupController>();
        mMainController.mPopupController.mEventPopupController.mMainController = mMainController;
    }
}
