// Stand-in for NGUI's UIScrollView: keeps the drag amount the game sets.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    internal float mDragX, mDragY;

    public void SetDragAmount(float x, float y, bool updateScrollbars) { mDragX = x; mDragY = y; }
}
