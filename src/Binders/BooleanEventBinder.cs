/*
 * Tracks a bound flag and calls OnUp when it turns from false to true and OnDown when it turns
 * from true to false. The first refresh only records the value, so nothing fires for the starting
 * state, and a null value counts as false.
 */
using System.Collections.Generic;
using UnityEngine;

namespace President.Binders
{
    /// <summary>
    /// bool型のデータをバインドし、前回と値が変わったかどうかに応じてイベントを発行する
    /// </summary>
    public abstract class BooleanEventBinder : Binder
    {
        private bool? m_lastValue;

        [SerializeField] private string m_targetPath;

        public override IEnumerable<string> GetTargets()
        {
            yield return m_targetPath;
        }

        public virtual void OnDown()
        {
        }

        public virtual void OnUp()
        {
        }

        public override void Refresh()
        {
            bool value = GetValue<bool>(m_targetPath);

            if (m_lastValue.HasValue)
            {
                if (value && !m_lastValue.Value)
                {
                    OnUp();
                }
                if (!value && m_lastValue.Value)
                {
                    OnDown();
                }
            }

            m_lastValue = value;
        }
    }
}
