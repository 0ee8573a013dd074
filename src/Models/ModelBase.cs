/*
 * Common base for persisted models: a hash identity, an integer version counter and a lock object.
 * Every constructor makes sure a hash is set. UpdateVersion and RestoreVersion move the version by
 * one, so a failed change can be rolled back.
 */
using UnityEngine;

namespace President.Models
{
    public class ModelBase : ILockable, IHasHash, IHasVersion, IHashSettable
    {
        [SerializableField("hash")]
        [Optional]
        protected string m_hash;

        /// <summary>
        /// Stored as an XorInt; it starts at that type's default and changes only by one step at a
        /// time.
        /// </summary>
        [SerializableField("version", "version")]
        [Optional]
        protected XorInt m_version;

        public Locker locker = new Locker();
        protected static Logger logger = new Logger("model");
        Locker ILockable.locker { get { return locker; } }

        void IHashSettable.SetHash(string hash)
        {
            m_hash = hash;
        }

        public string hash{ get { return m_hash; }}
        public int version{get { return m_version; }}

        /// <summary>
        /// Pair each call with RestoreVersion when the change it marks is abandoned.
        /// </summary>
        public void UpdateVersion(){
            m_version = m_version + 1;
        }

        public void RestoreVersion(){
            m_version = m_version - 1;
        }

        public ModelBase() {
            ((IHashSettable)this).SetHash(GenerateHash());
        }

        /// <summary>
        /// A null or empty hash is replaced with a freshly generated one, so a model never ends up
        /// without a hash.
        /// </summary>
        public ModelBase(string hash) {
            ((IHashSettable)this).SetHash(!string.IsNullOrEmpty(hash)
                                       ? hash : GenerateHash());
        }

        public static string GenerateHash()
        {
            return HashGenerator.defaultGenerator.Generate();
        }

        public override string ToString()
        {
            // Gives "TypeName#hash", which identifies the instance in logs.
            return string.Format("{0}#{1}", GetType(), m_hash);
        }
    }
}
