/*
 * When the bound flag is true, this queues each string from the context's "slideInMessages" path
 * onto the CatchingCatInfoAnimator on this object and then plays it. A false flag or a missing
 * animator does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace President.Binders
{
    /// <summary>
    /// 捕獲した猫の情報を表示するウィンドウ
    /// </summary>
    public class CatchingCatInfoBinder : Binder
    {
        [SerializeField] private string m_targetPath;
        
        public override IEnumerable<string> GetTargets()
        {
            yield return m_targetPath;
        }

        public override void Refresh()
        {
            bool caught = this.GetValue<bool>(m_targetPath);
            if (caught)
            {
                CatchingCatInfoAnimator anim = base.GetComponent<CatchingCatInfoAnimator>();
                if (anim != null)
                {
                    var messages = GetValue("slideInMessages");
                    var ms = messages as IEnumerable<string>;
                    // If the value is null or not a sequence of strings, nothing is queued, but
                    // the animator still plays.
                    if (ms != null)
                    {
                        foreach (var m in ms)
                        {
                            anim.Enqueue(m);
                        }
                    }
                    anim.Play();
                }
            }
        }
    }
}
