// Stand-in for NGUI's UIButton: the normal sprite name and the enabled state.
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public string normalSprite { get; set; } = "";

    public override string DescribeForConsole() { return "button=" + normalSprite + (enabled ? "" : " disabled"); }
}
