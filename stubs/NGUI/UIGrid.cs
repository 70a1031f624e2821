// Stand-in for NGUI's UIGrid: Reposition lays out the active children in a row (or a column) by cell size.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public float cellWidth = 200f;
    public float cellHeight = 200f;

    public void Reposition()
    {
        int i = 0;
        foreach (Transform child in transform.mChildren)
        {
            if (!child.gameObject.activeSelf) continue;
            child.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(i * cellWidth, 0f, 0f)
                : new Vector3(0f, -i * cellHeight, 0f);
            i++;
        }
    }
}
