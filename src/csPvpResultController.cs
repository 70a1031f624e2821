using UnityEngine;

/// <summary>
/// PvP result panel (ui/PvpResultPanel): win or lose, both nick names and the rank point change.
/// Its button hands over to csPvPController.RankUpState, which shows a rank-up or goes home.
/// </summary>
public class csPvpResultController : MonoBehaviour
{
	public csPvPController mPvpController;

	public GameObject mWinObj;
	public GameObject mLoseObj;
	public UILabel mHeroNickLabel;
	public UILabel mEnemyNickLabel;
	public UILabel mPointLabel;

	/// <summary>
	/// _gameState 1 is a win, 2 a loss or draw. _getPoint is the size of the change, so it is
	/// added on a win and taken away otherwise.
	/// </summary>
	public void SettingResult(int _gameState, string _point, string _getPoint, string _heroNick, string _enemyNick)
	{
		mWinObj.SetActive(_gameState == 1);
		mLoseObj.SetActive(_gameState != 1);
		mHeroNickLabel.text = _heroNick;
		mEnemyNickLabel.text = _enemyNick;

		int point = int.Parse(_point);
		int getPoint = int.Parse(_getPoint);
		if (_gameState == 1)
		{
			mPointLabel.text = "Rank Point " + _point + " -> " + (point + getPoint).ToString() + " (+" + _getPoint + ")";
		}
		else
		{
			mPointLabel.text = "Rank Point " + _point + " -> " + (point - getPoint).ToString() + " (-" + _getPoint + ")";
		}
	}

	public void ButtonActionOk()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		mPvpController.RankUpState();
		Destroy(gameObject);
	}
}
