/*
 * A Scroller that calls Reposition in every LateUpdate and can move its scroll target partway
 * toward a given item.
 */
using UnityEngine;

//
// 注意 : 位置がおかしくなるのは、ローカル座標を変更しているんじゃないんだよ！！！
// なので、呼び出し側でポジション指定しても無駄だよ.
//

public class ScaleScroller : Scroller
{
    public void LateUpdate()
    {
        Reposition();
    }

    public void Scroll(global::Scroller.ScrollObject o)
    {
        if (Vartical)
        {
            var y = ScrollTarget.transform.localPosition.y;
            var targetY = -o.transform.localPosition.y;
            // Moves one third of the way per call: from y 0 toward a target of -90 it gives -30.
            y = (y * 2 + targetY) / (2 + 1);
            ScrollTarget.transform.SetLocalY(y);
        }
        else
        {
            var x = ScrollTarget.transform.localPosition.x;
            var targetX = -o.transform.localPosition.x;

            x = (x * 2 + targetX) / (2 + 1);
            ScrollTarget.transform.SetLocalX(x);
        }

        // Clears the scroll speed after the move.
        m_speed = 0;
    }
}
