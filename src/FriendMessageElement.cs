/*
 * A scroll list entry for a friend message whose height depends on which of several alternative
 * window sprites is active; the scroll callbacks do nothing.
 */
using UnityEngine;

public class FriendMessageElement : Scroller.ScrollObject
{
    [SerializeField]
    private tk2dSlicedSprite[]  windows;
    [SerializeField]
    private float[]             windowSizeMargin;
    [SerializeField]
    private float[]             minSize;

    public override void ScrollStart()
    {

    }

	public override void ScrollFinish()
    {

    }

    public override void Scrolling()
    {

    }

    public override float GetSize()
    {
        // Index i pairs each window with its margin and minimum, and the first active window
        // decides. For example, height 40 plus margin 10 against a minimum of 60 gives 60. With no
        // window active the size is 0.
        for (int i = 0; i < windows.Length; ++i)
        {
            var window = windows[i];
            if (window.gameObject.activeInHierarchy)
            {
                return Mathf.Max(window.dimensions.y + windowSizeMargin[i], minSize[i]);
            }
        }
        return 0;
    }
}
