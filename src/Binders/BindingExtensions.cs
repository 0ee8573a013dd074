/*
 * Adds a binder component of the given type to a component's object or to a game object, and
 * returns the new binder.
 */
using UnityEngine;

namespace President.Binders
{
    static class BindingExtensions
    {
        public static T Bind<T>(this Component c)
            where T : Binder
        {
            return c.gameObject.AddComponent<T>();
        }

        public static T Bind<T>(this GameObject go)
            where T : Binder
        {
            return go.AddComponent<T>();
        }
    }
}
