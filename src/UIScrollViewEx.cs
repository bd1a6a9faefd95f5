using UnityEngine;

/// <summary>
/// NGUI's scroll view with a jump to the end of its content, used by lists that grow at the end
/// (the lightning battle rewards) and want their newest row in view.
/// </summary>
public class UIScrollViewEx : UIScrollView
{
    /// <summary>
    /// Scrolls to the end of the content: the bottom of a vertical list, the right end of a
    /// horizontal one. The bounds are measured again first, so rows added just before count.
    /// </summary>
    public void SetScrollViewToBottom()
    {
        InvalidateBounds();
        Vector2 pivotOffset = NGUIMath.GetPivotOffset(contentPivot);
        float x = movement == Movement.Horizontal ? 1f : pivotOffset.x;
        float y = movement == Movement.Horizontal ? 1f - pivotOffset.y : 1f;
        SetDragAmount(x, y, false);
        SetDragAmount(x, y, true);
    }
}
