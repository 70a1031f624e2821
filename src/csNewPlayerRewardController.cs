using UnityEngine;

/// <summary>
/// New-player reward popup (ui/NewUserCheckPopupPanel); csLoginCheckController hands it the main controller.
/// </summary>
public class csNewPlayerRewardController : MonoBehaviour
{
	public csMainGameController mMainController;
}
