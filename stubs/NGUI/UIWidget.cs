// Stand-in for NGUI's widgets: UIWidget (color, size), UIBasicSprite, UISprite (sprite name) and UILabel (text).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
    public int width { get; set; } = 100;
    public int height { get; set; } = 100;

    /// <summary>
    /// Does nothing in this stub, unlike NGUI, which snaps the widget to whole pixels.
    /// </summary>
    public virtual void MakePixelPerfect() { }
}

public class UIBasicSprite : UIWidget { }

public class UISprite : UIBasicSprite
{
    public string spriteName { get; set; } = "";

    public override string DescribeForConsole() { return "sprite=" + spriteName; }
}

public class UILabel : UIWidget
{
    string mText = "";

    public string text { get { return mText; } set { mText = value ?? ""; } }

    public override string DescribeForConsole() { return "\"" + mText.Replace("\n", "\\n") + "\""; }
}
