/*
 * Exposes a Locker through ILockable and, each time the component is enabled, calls Unlock until
 * isLocked is false.
 */
using UnityEngine;

/// <summary>
/// ソーシャルが変化したときに新しいイベントメッセージを「アレ」するクラス
/// </summary>
public class SocialMessageEventLock : MonoBehaviour, President.ILockable
{
    /// <summary>
    /// ロックオブジェクト
    /// </summary>
    private President.Locker m_locker = new President.Locker();
    public President.Locker locker { get { return m_locker; } }

    /// <summary>
    /// 有効になったとき、念のためロックをすべて解除する
    /// </summary>
    private void OnEnable()
    {
        while (locker.isLocked)
        {
            locker.Unlock();
        }
    }
}
