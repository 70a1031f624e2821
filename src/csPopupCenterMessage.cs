/*
 * Holds a popup's message label and background sprite; its callbacks are empty.
 */
using UnityEngine;

public class csPopupCenterMessage : MonoBehaviour {

	public UILabel mMessageLabel;
	public UISprite mBackGroundSprite;
	void Start () 
	{
		
	}
	
	void Update ()
	{
		
	}	
}
