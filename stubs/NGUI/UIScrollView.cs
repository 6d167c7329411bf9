// Stands in for NGUI's UIScrollView and UIDragScrollView: the scroll view moves its content (its own transform) and
// goes back to where it started; a drag on an object with UIDragScrollView moves that scroll view.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    Vector3 start;

    void Awake()
    {
        start = transform.localPosition;
    }

    public void ResetPosition()
    {
        transform.localPosition = start;
    }

    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
    }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    void OnDrag(Vector2 delta)
    {
        scrollView.MoveRelative(delta);
    }
}
