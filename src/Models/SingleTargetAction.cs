/*
 * Base for actions on one versioned model identified by hash. The model is cached once it has been
 * retrieved. Its version is recorded and bumped when the action is built from a live object. In
 * Finish, TryRestoreVersion rolls the version back on failure, or records and bumps it for remote
 * actions.
 */
namespace President.Models
{
    using President.Networking;

    public abstract class SingleTargetAction<T> : SingleVersionAction<T>
        where T : class, IHasHash, IHasVersion, new()
    {
        [SerializableField("hash"), Optional]
        public CollectionManager<T>.Ref target;

        /// <summary>
        /// Set by the target constructor or by the first GetValue call; while it is null, Finish
        /// and the version methods pass null or do nothing.
        /// </summary>
        T m_retrievedValue;

        protected SingleTargetAction()
            : base()
        {

        }

        public SingleTargetAction(T target)
            : base()
        {
            m_retrievedValue = target;

            // Records the target's version and bumps it before the reference is built, unless the
            // subclass opts out of version handling.
            StoreAndUpdateVersion(target);
            this.target = new CollectionManager<T>.Ref(target);
        }

        public SingleTargetAction(ModelGeneratingAction<T> pastAction)
            : this()
        {
            // Points at the hash generated by the earlier action, so the model need not exist yet;
            // nothing is cached or versioned here.
            this.target = pastAction.generatedModel;
        }

        protected T GetValue(CollectionManager<T> collection)
        {
            // Only the first lookup reads the collection; later calls return the cached object
            // even if a different collection is passed.
            if (m_retrievedValue == null)
                m_retrievedValue = target.GetValue(collection);

            return m_retrievedValue;
        }

        public override bool Finish(UserModel context)
        {
            TryRestoreVersion(context, m_retrievedValue);

            return base.Finish(context);
        }

        /// <summary>
        /// UpdateManager 専用のメソッド
        /// </summary>
        public void UpdateVersion()
        {
            if (DontManipulateVersion())
                return;

            if (m_retrievedValue != null)
            {
                // Stores the current version before bumping it, as the target constructor does.
                m_version = m_retrievedValue.version;
                m_retrievedValue.UpdateVersion();
            }
        }

        /// <summary>
        /// UpdateManager 専用のメソッド
        /// </summary>
        public void RestoreVersion()
        {
            if (DontManipulateVersion())
                return;

            if (m_retrievedValue != null)
                RestoreVersion(m_retrievedValue);
        }
    }
}
