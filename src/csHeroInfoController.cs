using UnityEngine;

/// <summary>
/// Attached to a GameObject; Start and Update are empty, so it does nothing.
/// </summary>
public class csHeroInfoController : MonoBehaviour {

	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
