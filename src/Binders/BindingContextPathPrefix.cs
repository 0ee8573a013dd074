/*
 * Reads every value from the BindingContext on its parent or nearest ancestor with pathPrefix
 * joined on, so a prefix of "player" turns "name" into "player.name"; it never consults its own
 * view model.
 */
using UnityEngine;

namespace President.Binders
{
    public class BindingContextPathPrefix : BindingContext
    {
        // iOS フルビルドで二段重なると動作しないため，private にしておく．
        [SerializeField] private string pathPrefix;

        public override object GetValueImpl(string path)
        {
            // ここでは BindingContext を持つ親が 1 つの場合を想定する．
            // 他に方法もなさそうなので，とりあえず，このまま．
            var context = transform.parent.GetComponentInParent<BindingContext>();
            if (context != null)
            {
                return context.GetValue(pathPrefix + "." + path);
            }
            return null;
        }
    }
}
