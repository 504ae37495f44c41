// Stand-in for the UI extension ScrollSnap (a scroll view snapping to one child): keeps the snapped index.
using UnityEngine;

public class ScrollSnap : MonoBehaviour
{
    public int CurrentIndex { get; private set; }

    public void MoveToIndex(int index)
    {
        CurrentIndex = index;
    }
}
