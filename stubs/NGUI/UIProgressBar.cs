// Stand-in for NGUI's UIProgressBar and UISlider: a value between 0 and 1.
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    float mValue = 1f;

    public float value { get { return mValue; } set { mValue = value < 0f ? 0f : value > 1f ? 1f : value; } }

    public override string DescribeForConsole() { return "value=" + mValue.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture); }
}

public class UISlider : UIProgressBar { }
