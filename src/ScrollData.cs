/*
 * Keeps a list of child objects laid out end to end under ScrollTarget, along y when Vartical is
 * set or along x otherwise, and turns drag input into inertial scrolling. The ScrollControl
 * overrides set m_speed from each frame's drag in world space. Update applies that speed,
 * hard-clamps the target to the damper bounds m_minD and m_maxD, springs it back toward m_min and
 * m_max, and decays the speed every frame. ResetSize derives those four bounds from the
 * BoxCollider, the content size and the Centering and Reverse flags. Reset also moves the target
 * to its start position, so any change to the content or the collider needs Reset or ResetSize.
 * Scroll start and end are passed on to each child's ScrollObject, and an optional x window turns
 * off children outside it.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using President;

/// <summary>
/// スクロールコントロール
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class Scroller : ScrollControl
{

    //===データ=====
    public GameObject ScrollTarget;
    /// <summary>
    /// Each entry keeps the size and offset it was added with, so Reposition can lay the objects
    /// out again after one is removed.
    /// </summary>
    protected List<ScrollData> Objects = new List<ScrollData>();

    public Vector3 LastPosition;
    /// <summary>
    /// DamperSize is how far past m_min or m_max the target can be dragged before it is
    /// hard-clamped.
    /// </summary>
    public float DamperSize = 50f;
    public float ScrollSize;
    /// <summary>
    /// CapacitySize acts as a minimum content size: wherever a content size is needed, the larger
    /// of it and ScrollSize is used.
    /// </summary>
    public float CapacitySize;
    /// <summary>
    /// A DefaultPos of exactly 0 makes Reset derive the start position from the collider instead.
    /// </summary>
    public float DefaultPos;
    public bool Vartical = false;  //縦か横か
    public bool Centering = false; //中央配置か否か
    public bool Reverse = false;   //逆順並び
    public bool isUseActiveLimitterX = false;

    public float activeLimitterXmin;
    public float activeLimitterXmax;

    /// <summary>
    /// userCallback starts as an empty delegate that outside code cannot remove, so Update calls it
    /// without a null check.
    /// </summary>
    public event Action OnScrollEnd
    {
        add { userCallback += value; }
        remove { userCallback -= value; }
    }

    public event Action OnStartScroll
    {
        add { scrollStart += value; }
        remove { scrollStart -= value; }
    }

    public event Action OnEndScroll
    {
        add { scrollEnd += value; }
        remove { scrollEnd -= value; }
    }
    //===プロパティ===
    public int ObjectCount
    {
        get { return Objects.Count; }
    }

    //===プロパティ（非公開）===
    protected float m_speed = 0;
    protected float m_min = 0;
    protected float m_minD = 0;

    protected float m_max = 0;
    protected float m_maxD = 0;

    //===フィールド（非公開）===
    private bool m_enableScrollEvent = false; // endイベント制御フラグ
    private int m_stopFrame = 0;              // 慣性ストップ用カウント(フレーム)
    private Action userCallback = () => { }; //user result callback
    private Action scrollStart; //user result callback
    private Action scrollEnd; //user result callback

    public float ContentSize
    {
        get
        {
            // For example, with m_min at -800 and m_max at -200, ContentSize is 600.
            return Math.Abs(m_max - m_min);
        }
    }

    // オブジェクトリストを取得する
    public IEnumerable<GameObject> GetObjects()
    {
        return Objects.Select(o => o.obj);
    }

    // オブジェクトをマッチングして返す
    // ※見つからなかった時は-1
    public int FindIndex(Predicate<ScrollData> match)
    {
        return Objects.FindIndex(match);
    }

    //===メソッド===
    // データの消去/初期化
    public void Clear()
    {
        // Clear also zeroes the sizes and DefaultPos, so the Reset that follows derives the start
        // position from the collider again.
        foreach (var d in Objects)
        {
            DestroyObject(d.obj);
        }

        Objects.Clear();
        ScrollSize = 0;
        CapacitySize = 0;
        DefaultPos = 0;
        Reset();
    }

    private void DestroyObject(GameObject go)
    {
        // Objects that implement IScrollHandler get Discard instead of Destroy, which leaves their
        // lifetime to the handler.
        var handler = go.GetComponent(typeof(IScrollHandler)) as IScrollHandler;
        if (handler != null)
        {
            handler.Discard();
        }
        else
        {
            Destroy(go);
        }
    }

    // 再配置して整える
    public void Reposition()
    {
        // ScrollSize is rebuilt from zero because Add both places each object at the running total
        // and adds the object's size to it.
        ScrollSize = 0;
		
        foreach (var d in Objects)
        {
            var size = d.obj.GetComponent<ScrollObject>();
            if (size)
            {
                // A ScrollObject reporting a nonzero GetSize overrides the stored size for this
                // layout; the ScrollData entry itself keeps its old size.
                if (!size.GetSize().Equals(0.0f))
                {
                    Add(d.obj, size.GetSize(),d.offset);
                    continue;
                }
            }
            Add(d.obj, d.size, d.offset);
        }

        // Only the bounds are recomputed; unlike Reset, the target is not moved.
        ResetSize();
    }

    // リセット
    public void Reset()
    {
        //あたり
        var collider = GetComponent<BoxCollider>();

        //サイズ
        var scrollsize = Mathf.Max(ScrollSize, CapacitySize);

        //ポジション
        var pos = ScrollTarget.transform.localPosition;

        //Defalt
        if (DefaultPos.Equals(0.0f))
        {
            if (Vartical)
            {
                if (Centering)
                {
                    // For example, with a collider size.y of 400, center 0 and content 1000, y =
                    // min(200, 600) / 2 = 100; with content 500 it is min(200, 100) / 2 = 50.
                    pos.y = Mathf.Min((collider.size.y / 2), scrollsize - collider.size.y) /2 + collider.center.y;
                }
                else
                {
                    // Without centering the target starts at the collider's top edge (y 200 for
                    // size 400 and center 0), and Add lays children downward from there.
                    pos.y = collider.size.y / 2 + collider.center.y;
                }
            }
            else
            {

                if (Centering)
                {
                    // This is the horizontal mirror: the target starts left of center, and
                    // children are laid out toward +x.
                    pos.x = -Mathf.Min(collider.size.x / 2, scrollsize - collider.size.x) / 2 + collider.center.x;
                }
                else
                {
                    pos.x = -collider.size.x / 2 + collider.center.x;
                }
            }
            ScrollTarget.transform.UpdateLocalPosition(pos);
        }
        else
        {
            if (Vartical)
            {
                pos.y = DefaultPos;
            }
            else
            {
                pos.x = DefaultPos;
            }
            ScrollTarget.transform.UpdateLocalPosition(pos);
        }

        // Zeroing the speed drops any leftover inertia, so the new position is not immediately
        // moved.
        m_speed = 0;
        ResetSize();
    }

    //場所の更新
    public void ResetSize()
    {
        // あたり判定をいろんな場所で使っているので・・・
        var collider = GetComponent<BoxCollider>();
        var scrollsize = Mathf.Max(ScrollSize, CapacitySize);


        if (Vartical)
        {
            if (Reverse == false)
            {
                // For example, with collider size.y 400, center 0, content 1000 and damper 50:
                // m_min = 200, m_max = 800, m_minD = 150 and m_maxD = 850. When content is no
                // taller than the collider, m_min equals m_max, leaving only the damper travel.
                m_minD = (collider.size.y / 2 + collider.center.y - DamperSize) - (!Centering ? 0 : collider.size.y / 2);
                m_maxD = m_minD + Mathf.Max(0, scrollsize - collider.size.y) + DamperSize * 2 + (!Centering ? 0 : scrollsize);

                m_min = (collider.size.y / 2 + collider.center.y) - (!Centering ? 0 : collider.size.y / 2); ;
                m_max = m_min + Mathf.Max(0, scrollsize - collider.size.y) + (!Centering ? 0 : scrollsize);
            }
            else
            {
                // With Reverse set, the vertical bounds are mirrored into negative y, matching
                // children laid out upward by Add.
                m_maxD = (-collider.size.y / 2 - collider.center.y + DamperSize) + (!Centering ? 0 : collider.size.y / 2);
                m_minD = m_maxD - Mathf.Max(0, scrollsize - collider.size.y) - DamperSize * 2 - (!Centering ? 0 : scrollsize);

                m_max = (-collider.size.y / 2 - collider.center.y) + (!Centering ? 0 : collider.size.y / 2); ;
                m_min = m_max - Mathf.Max(0, scrollsize - collider.size.y) - (!Centering ? 0 : scrollsize);
            }
        }
        else
        {
            if (Reverse == false)
            {
                // Children extend toward +x, so the target moves negative. For example, with
                // size.x 400, center 0, content 1000 and damper 50: m_max = -200, m_min = -800,
                // m_maxD = -150 and m_minD = -850.
                m_maxD = (-collider.size.x / 2 + collider.center.x + DamperSize) + (!Centering ? 0 : collider.size.x / 2);
                m_minD = m_maxD - Mathf.Max(0, scrollsize - collider.size.x) - DamperSize * 2 - (!Centering ? 0 : scrollsize);

                m_max = -collider.size.x / 2 + collider.center.x + (!Centering ? 0 : collider.size.x / 2);
                m_min = m_max - Mathf.Max(0, scrollsize - collider.size.x) - (!Centering ? 0 : scrollsize);
            }
            else
            {
                // Reverse horizontal mirrors the layout above into positive x.
                m_minD = (collider.size.x / 2 + collider.center.x - DamperSize) - (!Centering ? 0 : collider.size.x / 2);
                m_maxD = m_minD + Mathf.Max(0, scrollsize - collider.size.x) + DamperSize * 2 + (!Centering ? 0 : scrollsize);

                m_min = (collider.size.x / 2 + collider.center.x) - (!Centering ? 0 : collider.size.x / 2);
                m_max = m_min + Mathf.Max(0, scrollsize - collider.size.x) + (!Centering ? 0 : scrollsize);
            }
        }
    }

    // オブジェクトを追加して再配置
    public T AddObject<T>(GameObject setObj, float size, Vector3 offset, bool reset = true) where T : Component
    {
        var obj = AddObject(setObj, size, offset, reset);
        return obj.GetComponent<T>();
    }

    // setobjを指定座標sizeでスプレッドし、返す
    public GameObject AddObject(GameObject setobj, float size, Vector3 offset, bool reset = true)
    {
        // The clone is created at the target's world position; AddClonedObject then reparents it
        // and sets its local position.
        var obj = Instantiate(setobj, ScrollTarget.transform.position, Quaternion.identity) as GameObject;
        return AddClonedObject(obj, size, offset, reset);
    }

    // すでにインスタンス化している物を
    public GameObject AddClonedObject(GameObject obj, float size, Vector3 offset, bool reset = true)
    {
        obj.SetActiveWeak(true);
        // Setting parent in Unity keeps the world transform and adjusts localScale, so the
        // original local scale is saved and put back.
        var s = obj.transform.localScale; // 引き継ぐ
        obj.transform.parent = ScrollTarget.transform;
        obj.transform.localScale = s;

        Objects.Add(new ScrollData(obj, size, offset));
        // Add places the object after all existing ones at the current ScrollSize, so objects
        // appear in the order they were added.
        Add(obj, size, offset);

        // Passing reset false while adding many objects avoids repeated layouts; the caller then
        // calls Reset once, which also moves the target back to its start.
        if (reset) Reset();
        return obj;
    }

    // オブジェクト一覧を凍結する
    public void Freeze()
    {
        foreach (var view in GetObjects())
        {
            var viewContent = view.GetComponent<President.Views.DynamicScrollContent>();
            if (viewContent)
            {
                viewContent.Freeze();
            }
        }
    }

    /// <summary>
    /// Unlike Clear, Discard leaves the Objects list and all sizes as they are.
    /// </summary>
    public void Discard()
    {
        foreach (var view in GetObjects())
        {
            DestroyObject(view);
        }
    }

    // 値セッター
    public void SetDefaultPos(float pos, float size)
    {
        // A pos of 0 still means Reset derives the start from the collider, even when it is passed
        // here on purpose.
        DefaultPos = pos;
        CapacitySize = size;
        Reset();
    }

    //サイズを指定してオブジェクトを追加
    private void Add(GameObject obj, float size, Vector3 offset)
    {
        //縦かどうか
        var pos = Vector3.zero;
        if (Vartical)
        {
            // Each object is centered half its size past the running total. For example, two
            // vertical objects of size 100 land at y -50 and -150, and ScrollSize becomes 200;
            // Reverse flips the sign.
            pos.y -= (ScrollSize + size / 2) * (!Reverse ? 1 : -1);
        }
        else
        {
            pos.x += (ScrollSize + size / 2) * (!Reverse ? 1 : -1);
        }

        obj.transform.localPosition = pos + offset;
        ScrollSize += size;
    }

    // オブジェクトを削除する
    public void RemoveObject(GameObject obj, bool reposition = true)
    {
        // Entries are matched by reference. The object is destroyed even if it was not in the
        // list.
        Objects.RemoveAll(d => d.obj == obj);
        DestroyObject(obj);

        if (reposition) Reposition();
    }

    //スクロール中か否か
    public bool scrolling { get; private set; }

    public override void OnScrollStart(Vector2 beginPosition)
    {
        // The start point is kept in world space, so OnScrolling can take differences between
        // frames.
        LastPosition = DisplayManager.Instance.UICamera.ScreenToWorldPoint(beginPosition);
        scrolling = false;
        m_enableScrollEvent = true;
        m_stopFrame = 0;
    }

    public override void OnScrolling(Vector2 beginPosition, Vector2 position)
    {
        Vector3 end = DisplayManager.Instance.UICamera.ScreenToWorldPoint(position);
        // move is previous minus current. Dragging up by 5 units gives m_speed -5, and Update then
        // adds 5 to the target's y, so the content follows the finger.
        var move = (Vector2)(LastPosition - end);

        m_speed = Vartical ? move.y : move.x;

        // Scrolling starts on the first frame with any movement, and every moving frame resets the
        // still-frame count.
        if (Math.Abs(m_speed) > float.Epsilon)
        {
            if (!scrolling)
            {
                StartScroll();
                scrolling = true;
            }
            m_stopFrame = 0;
        }
        else if (Math.Abs(m_speed) < float.Epsilon && scrolling)
        {
            // If the finger stays still for more than 30 frames in a row while scrolling, the
            // scroll ends even though the drag continues.
            ++m_stopFrame;
            if (m_stopFrame > 30)
            {
                EndScroll();
                scrolling = false;
                m_stopFrame = 0;
            }
        }
        LastPosition = end;
    }

    private void StartScroll()
    {
        // Outside listeners run before the children's ScrollObject.ScrollStart.
        scrollStart.SafeInvoke();
        foreach (var d in Objects)
        {
            var o = d.obj.GetComponent<ScrollObject>();
            if (o != null)
            {
                o.ScrollStart();
            }
        }
    }

    private void EndScroll()
    {
        scrollEnd.SafeInvoke();
        foreach (var d in Objects)
        {
            var obj = d.obj.GetComponent<ScrollObject>();
            if (obj != null)
            {
                obj.ScrollFinish();
            }
        }
    }

    public override void OnScrollFinish(Vector2 beginPosition, Vector2 position)
    {
        // EndScroll runs only if a scroll had started, so a tap without movement raises neither
        // event.
        if (scrolling)
        {
            EndScroll();
        }
        scrolling = false;
        m_stopFrame = 0;
    }

    public void ScrollToTop()
    {
        // The forward top is 0. With Reverse set, it is minus the larger of ScrollSize and
        // CapacitySize.
        var topPosition = !Reverse ? 0 : -Mathf.Max(ScrollSize, CapacitySize);

        //縦かどうか
        if (Vartical)
        {
            ScrollTarget.transform.SetLocalY(topPosition);
        }
        else
        {
            ScrollTarget.transform.SetLocalX(topPosition);
        }
    }
 
    public override void ScrollTo(int index, bool immediate)
    {
        // Indexes at or past the end are ignored; List indexing throws on a negative index.
        if (index >= Objects.Count) return;

        //縦かどうか
        if (Vartical)
        {
            // Setting the target to minus the child's local position puts that child at the
            // target's parent origin. This is not clamped here, so Update's spring then pulls the
            // target back inside the bounds.
            ScrollTarget.transform.SetLocalY(-Objects[index].obj.transform.localPosition.y);
        }
        else
        {
            ScrollTarget.transform.SetLocalX(-Objects[index].obj.transform.localPosition.x);
        }

        m_speed = 0;
    }

    public void StopScroll()
    {
        m_speed = 0;
    }

    // スクロール位置
    public Vector3 ScrollPosition
    {
        get { return ScrollTarget.transform.localPosition; }
        set { ScrollTarget.transform.localPosition = value; }
    }

    // スクロール領域かどうか
    // ※初期配置でスクロール領域に入れないオブジェクトの確認用ふらぐ
    public bool IsScrollableSize()
    {
        if (Centering)
        {
            // Centered content always counts as scrollable.
            return true;
        }

        var collider = GetComponent<BoxCollider>();
        // The test is strict, so content exactly as long as the collider does not count as
        // scrollable.
        return ScrollSize - (Vartical ? collider.size.y : collider.size.x) > 0;
    }


    protected virtual void Start()
    {
        Reset();
    }

    public float ScrollPositionClamp(float pos,float margin = 0)
    {
        // The margin widens both sides; with m_min -800, m_max -200 and margin 50, the allowed
        // range is -850 to -150.
        return Mathf.Clamp(pos, m_min - margin, m_max + margin);
    }

    protected virtual void Update()
    {
        // move
        var pos = ScrollTarget.transform.localPosition;
        var isMax = false;
        if (Vartical)
        {
            pos.y -= m_speed;
            // The target is first clamped to the damper range, then half of any overshoot becomes
            // a speed that pulls it back. For example, with m_max 800, y 850 gives speed 25,
            // decayed to 22.5, so the next frame y is 827.5.
            pos.y = Mathf.Max(m_minD, Mathf.Min(m_maxD, pos.y));
            if (pos.y > m_max)
            {
                m_speed = (pos.y - m_max) / 2;
                // Vertically, passing m_max is the end where the last child lies; horizontally
                // that end is m_min, which is why isMax is set in the lower branch there.
                isMax = true;
            }
            if (pos.y < m_min)
            {
                m_speed = (pos.y - m_min) / 2;
            }
        }
        else
        {
            pos.x -= m_speed;
            pos.x = Mathf.Max(m_minD, Mathf.Min(m_maxD, pos.x));
            if (pos.x > m_max) m_speed = (pos.x - m_max) / 2;
            if (pos.x < m_min)
            {
                m_speed = (pos.x - m_min) / 2;
                isMax = true;
            }
        }
        ScrollTarget.transform.UpdateLocalPosition(pos);

        // The speed decays by 10% every frame, so 10 becomes 9, then 8.1, which gives the inertia
        // after release.
        m_speed *= 0.9f;

        // call user
        if (isMax && m_enableScrollEvent)
        {
            // The flag is cleared after this call and set again only by OnScrollStart, so
            // OnScrollEnd fires at most once per drag.
            userCallback();
            m_enableScrollEvent = false;
        }
        //================================================
        if (isUseActiveLimitterX)
        {
            // The window is measured from this object's world x against each child's world x. Both
            // bounds are strict, so a child exactly on an edge is turned off.
            var CenterX = transform.position.x;
            foreach (var d in Objects)
            {
                float Xpos = d.obj.transform.position.x;
                bool xactive = CenterX + activeLimitterXmin < Xpos && Xpos < CenterX + activeLimitterXmax;

                // SetActive is called only when the state changes, which avoids a call per child
                // every frame.
                if (d.obj.activeSelf != xactive)
                {
                    d.obj.SetActive(xactive);
                }
            }
        }

    }

    protected void OnDrawGizmos()
    {
        if (!isUseActiveLimitterX)
        {
            return;
        }

        Gizmos.color = Color.red;
        // Draws the active x window as a red line in the editor.
        Gizmos.DrawLine(transform.position + Vector3.right * activeLimitterXmin, transform.position + Vector3.right * activeLimitterXmax);
    }

    //ちょうど最後まで移動したか
    //継承先のUpdateから最後最初の判定
    /// <param name="margin">ちょうど最後から抑えるマージン。0で普通に最後</param>
    public bool IsPositionNearLast(float margin = 0)
    {
        // len is the target's coordinate on the scroll axis. For example, with vertical scrolling,
        // m_max 800 and margin 10, the result is true from 790 to 810.
        var len = Vartical ?
            ScrollPosition.y :
            ScrollPosition.x;

        // Compares against the last-item bound (m_max when vertical, m_min when horizontal), within margin on either side.
        return Mathf.Abs(len - (Vartical ? this.m_max : this.m_min)) <= margin;
    }

    // ==============================================================================
    //
    // スクロールオブジェクト用スクリプト
    // スクロールの制御を行うスクリプトにScrollObjectに継承する
    // ==============================================================================
    public abstract class ScrollObject : MonoBehaviour
    {
        /// <summary>
        /// Scroller calls ScrollStart and ScrollFinish on every child that has this component when
        /// a drag starts and when it ends.
        /// </summary>
        public abstract void ScrollStart();
        public abstract void ScrollFinish();
        public abstract void Scrolling();

        /// <summary>
        /// Returning 0 makes Reposition use the size stored in ScrollData instead.
        /// </summary>
        public virtual float GetSize()
        {
            return 0;
        }
    }

    // ==============================================================================
    //
    // スクロールから持つデータ
    //
    // ==============================================================================
    public class ScrollData
    {
        /// <summary>
        /// The size and offset are the values passed when the object was added; Reposition reuses
        /// them.
        /// </summary>
        public GameObject obj;
        public float size;
        public Vector3 offset;

        public ScrollData(GameObject obj, float size, Vector3 offset)
        {
            this.obj = obj;
            this.size = size;
            this.offset = offset;
        }
    }
}
