/*
 * Adds a GetComponent call that tolerates a missing or destroyed source component.
 */
using UnityEngine;

namespace President
{
    static class ComponentExtensions
    {
        /// <summary>
        /// 対象のコンポーネントが設定されていない場合にnullを返却することで、注意喚起を行う
        /// </summary>
        public static T SafeGetComponent<T>(this Component component) where T : Component
        {
            // Unity's overloaded == also treats a destroyed component as null, so it gives default
            // here instead of throwing.
            if(component == null)
            {
                return default(T);
            }

            return component.GetComponent<T>();
        }
    }
}
