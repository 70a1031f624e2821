using UnityEngine;

/// <summary>
/// Scrolls the material texture diagonally by the same amount on both axes, drawn on the Foreground
/// sorting layer.
/// </summary>
public class csAnimateUVs : MonoBehaviour {

    public float mSpeed;

	// Use this for initialization
	void Start () {
        this.GetComponent<Renderer>().sortingLayerName = "Foreground";
	}
	
	// Update is called once per frame
	void Update () {
        // The offset grows with Time.time, so with mSpeed 0.5 it is (5, 5) after ten seconds and
        // depends on texture wrapping to repeat.
        this.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(Time.time * mSpeed, Time.time * mSpeed);
	}
}
