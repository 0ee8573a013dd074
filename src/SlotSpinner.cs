/*
 * Spins a list of item transforms vertically using a normalized phase, m_currentBasePos. Each
 * item's phase is offset by -1/count per index and wrapped into 0 to 1. It is then mapped through
 * m_positionCurve and scaled by the total spin height. Update advances the phase while the
 * component is enabled. StartSpin enables it at a random phase, and Stop snaps the phase to show a
 * given index and disables the component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SlotSpinner : MonoBehaviour
{
    //------------------------------------
    // def
    //------------------------------------

    [SerializeField]
    float m_itemHeight;             // アイテム一つの高さ
    [SerializeField]
    float m_speed;                  // 外からアクセスしやすくなくもない
    [SerializeField]
    AnimationCurve m_positionCurve; // 回したときの位置の調整に利用するカーブ

    float m_spinHeight;             // 回すときに変わる高さ
    float m_startPos;               // 回し始めの基準位置
    float m_endPos;                 // 回し終わりの基準位置
    float m_posStep;                // 位置の変化に利用するステップ
    float m_currentBasePos;         // 現在の基準位置
    float m_speedMultiplier;
    List<Transform> m_items = new List<Transform>();    // 表現するアイテムのリスト
    //------------------------------------
    // Methodes
    //------------------------------------

    //============================================================

    /// <summary>
    /// srotationで表現するオブジェクトを設置する
    /// </summary>
    /// <param name="items"></param>
    public void SetItems(IEnumerable<GameObject> items)
    {
        foreach(var it in items)
        {
            it.transform.parent = transform;
            m_items.Add(it.transform);
            it.SetActive(true);
        }
        // Parameters and positions are recomputed after every addition, so items added later are
        // spaced again across the whole cycle.
        UpdateParams();
        Reposition();
    }

    /// <summary>
    /// 手元から外す
    /// </summary>
    /// <param name="destroy">オブジェクトの消去を有効にするか</param>
    public void Clear(bool destroy = false)
    {
        if (destroy)
        {
            foreach (var it in m_items)
            {
                Destroy(it.gameObject);
            }
        }
        m_items.Clear();
    }

    /// <summary>
    /// 高さを現在の設定から更新する
    /// </summary>
    void UpdateParams()
    {
        if (m_items.Count == 0) return;
        m_spinHeight = m_itemHeight * m_items.Count;
        // For example, with m_itemHeight 100 and 4 items: spin height 400, start position 300,
        // step -0.25 and speed multiplier 0.6.
        m_startPos = m_spinHeight - m_itemHeight;
        m_posStep = -1.0f / m_items.Count;

        // With spin height 400 and m_speed 1, the phase advances 0.6 per second.
        m_speedMultiplier = 240.0f / m_spinHeight;
    }

    /// <summary>
    /// 実際に回すスタートポイント
    /// </summary>
    public void StartSpin()
    {

        UpdateParams();
        m_currentBasePos = Random.value;
        enabled = true;
        // Calling Update once places the items right away instead of waiting a frame.
        Update();
    }

    /// <summary>
    /// 指定した場所で止めて欲しい時に呼び出して下さい。
    /// </summary>
    /// <param name="index"></param>
    public void Stop(int index)
    {
        // 奥 手前 indexが増えるとposが減る
        if (m_items.Count > 0)
        {
            // Here % and * bind before the subtraction. With 4 items, index 1 gives phase 1, and
            // index 0 gives (-1) % 4 = -1, so phase 0.75.
            float newPos = 1.0f - (index - 1) % m_items.Count * m_posStep;
            m_currentBasePos = newPos;
            Reposition();
        }

        enabled = false;
    }

    /// <summary>
    /// ガラガラうごく
    /// </summary>
    void Update()
    {
        m_currentBasePos += Time.deltaTime * m_speed * m_speedMultiplier;
        // One subtraction is enough because a frame's step is assumed below one full cycle.
        if (m_currentBasePos > 1.0f) m_currentBasePos--;

        Reposition();
    }

    /// <summary>
    /// index から現在の基本場所を算出する
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    float CalcPosition(int index)
    {
        float pos = m_currentBasePos + index * m_posStep;
        // A single wrap each way keeps pos in 0 to 1 for offsets of up to one cycle.
        if (pos > 1.0f) pos -= 1.0f;
        if (pos < 0.0f) pos += 1.0f;
        // With the example numbers, a curve value of 0 places the item at 300 and 1 places it at
        // -100.
        return -m_spinHeight * m_positionCurve.Evaluate(pos) + m_startPos;
    }

    /// <summary>
    /// リールを手動で動かしていますよ。
    /// </summary>
    public void Reposition()
    {
        int i = 0;
        foreach (var it in m_items)
        {
            it.localPosition = new Vector3(0, CalcPosition(i), 0);
            i++;
        }
    }


    //============================================================
    void OnDrawGizmosSelected()
    {
        // The editor box shows the spin height computed by the last UpdateParams.
        Gizmos.DrawWireCube(transform.position, new Vector3(10, m_spinHeight, 10));
    }
}
