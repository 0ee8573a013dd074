/*
 * Holds the version of the model an action changes and the rules for moving it: record then bump,
 * restore on failure, and describe the versioned target. The non-generic class only hosts
 * TargetAttribute, which names the versioned target for GetVersionInfo.
 */
namespace President.Models
{
    using President.Networking;
    using System;

    public class SingleVersionAction : PresidentAction
    {
        public class TargetAttribute : Attribute
        {
            public TargetAttribute(string str) { target = str; }

            public String target { get; set; }
        }
    }

    public class SingleVersionAction<T> : SingleVersionAction where T : IHasVersion
    {

        [SerializableField("version")]
        protected XorInt m_version;

        protected SingleVersionAction() { }

        /// <summary>
        /// Subclasses return true to turn off every bump and restore below; the version is still
        /// recorded.
        /// </summary>
        protected virtual bool DontManipulateVersion()
        {
            return false;
        }

        protected void StoreAndUpdateVersion(T obj)
        {
            if (obj != null)
            {
                // The version is recorded even when manipulation is off; only the bump is skipped.
                m_version = obj.version;

                if (!DontManipulateVersion())
                    obj.UpdateVersion();
            }
        }

        protected void TryRestoreVersion(UserModel context, T obj)
        {
            if (DontManipulateVersion())
                return;

            // A failed action restores the version, a successful remote one records and bumps it,
            // and a successful local one is left as is.
            if (failed)
            {
                RestoreVersion(obj);
            }
            else if (isRemoteAction)
            {
                StoreAndUpdateVersion(obj);
            }
        }

        public void RestoreVersion(T obj)
        {
            if (DontManipulateVersion())
                return;

            if (obj != null)
                obj.RestoreVersion();
        }

        static string GetTarget(Type t)
        {
            // Falls back to the type name of T when the class has no TargetAttribute.
            var attr = t.GetAttribute<TargetAttribute>();
            if (attr != null)
                return attr.target;
            else
                return typeof(T).ToString();
        }

        public static string[] GetVersionInfo(Type type)
        {
            // Returns a single-element array whose text states that the target's version is
            // raised.
            return new[] { string.Format("{0}のバージョンを上げます", GetTarget(type)) };
        }
    }
}
