/*
 * Base for components that forward a named command to a BindingContext, with an optional argument.
 * The context is the one GetComponentInParents returns from this object. The extension methods add
 * a commander of a chosen type and return it.
 */
using UnityEngine;

namespace President.Binders
{
    public class Commander : MonoBehaviour
    {
        [SerializeField]
        protected string m_command;

        /// <summary>
        /// The form without an argument sends null.
        /// </summary>
        protected void Invoke()
        {
            Invoke(null);

        }

        protected void Invoke(object arg)
        {
            // The context is looked up again on every call, so moving the object under another
            // context changes where commands go.
            BindingContext binder = gameObject.GetComponentInParents<BindingContext>();
            binder.Invoke(m_command, arg);
        }
    }

    static class CommandExtensions
    {
        /// <summary>
        /// Each call adds a new component, even when one of that type is already present.
        /// </summary>
        public static T Command<T>(this Component c) where T : Commander
        {
            return c.gameObject.AddComponent<T>();
        }

        public static T Command<T>(this GameObject go) where T : Commander
        {
            return go.AddComponent<T>();
        }
    }
}
