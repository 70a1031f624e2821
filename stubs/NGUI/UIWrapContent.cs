// Stand-in for NGUI's UIWrapContent: lays its children out in a column of itemSize and asks UpdateItem to fill each one at Start.
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
    public int itemSize = 100;

    protected virtual void Start()
    {
        int i = 0;
        foreach (Transform child in transform.mChildren.ToArray())
        {
            child.localPosition = new Vector3(0f, -i * itemSize, 0f);
            UpdateItem(child, i);
            i++;
        }
    }

    protected virtual void UpdateItem(Transform item, int index) { }
}
