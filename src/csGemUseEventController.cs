using UnityEngine;

/// <summary>
/// Gem-use event popup (ui/EventPopupPanel); csValentinePopupController hands it the main controller.
/// </summary>
public class csGemUseEventController : MonoBehaviour
{
	public csMainGameController mMainController;
}
