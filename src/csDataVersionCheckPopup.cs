using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shown when the server holds newer user data than this device: it names the date of the
/// server's last update, and the start of the game stops there.
/// </summary>
public class csDataVersionCheckPopup : MonoBehaviour
{
    public UILabel mDateLabel;

    public void ShowPoup(string _lastUpdate)
    {
        mDateLabel.text = _lastUpdate;
        transform.gameObject.SetActive(true);
    }
}
