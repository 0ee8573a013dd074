/*
 * Spawns coin stars on the UI at this object when the bound integer is positive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace President.Binders
{
    public class CoinEffectBinder : Binder
    {
        [SerializeField]
        protected string m_target;

        public override IEnumerable<string> GetTargets()
        {
            yield return m_target;
        }

        public override void Refresh()
        {
            int value = GetValue<int>(m_target);
            if (value <= 0)
                return;

            // One star per hundred, kept between 1 and 30: 250 gives 2, 50 gives 1, and 5000 gives
            // 30.
            int num = Mathf.Clamp(value / 100, 1, 30);
            Singleton<ExpStarController>.Instance.AddCoinUIStar(transform,num);
        }
    }
}
