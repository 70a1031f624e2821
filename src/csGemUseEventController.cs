using UnityEngine;

/// <summary>
/// Gem-use event notice (ui/EventPopupPanel), the second popup of the session chain while
/// EVENT_GEMUSE is on (gems spent meanwhile are reported by csCashItemInfoManager). Closing it
/// goes on to the event hero notice, as the Christmas package popup does.
/// </summary>
public class csGemUseEventController : MonoBehaviour
{
	public csMainGameController mMainController;

	public void ButtonActionClose()
	{
		GameObject eventHeroPopupPanel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/EventHeroPopupPanel", string.Empty);
		eventHeroPopupPanel.transform.parent = mMainController.mAnchor_Center;
		eventHeroPopupPanel.transform.localPosition = Vector3.zero;
		eventHeroPopupPanel.transform.localScale = new Vector3(1f, 1f, 1f);
		mMainController.mPopupController.mEventPopupController = eventHeroPopupPanel.GetComponent<csHeroEventPopupController>();
		mMainController.mPopupController.mEventPopupController.mMainController = mMainController;

		Destroy(gameObject);
	}
}
