/*
 * Defines a scene loaded from data with rewards, trigger conditions and an optional file name,
 * plus an indexer that finds scenes by that file name. The file name has three roles: it is the
 * scene's name, the key in SceneIndexer, and the asset name for its instructions, and
 * haveInstructions checks that it is present. SceneIndexer keeps its dictionary in step through
 * its add and remove hooks, and SceneDef.Get reads from it.
 */
using System.Linq;
using System.Collections.Generic;
using President.Tutorial;

namespace President.Models.Defs
{
    [StaticSerializable, Indexed(IndexerType = typeof(SceneIndexer))]
    public class SceneDef : Def<SceneDef>, IValidatable
    {
        [SerializableField("rewards"),Optional]
        protected List<Reward> m_rewards = new List<Reward>();

        [SerializableField("triggers"),Optional]
        protected List<Condition> m_conditions = new List<Condition>();

        [SerializableField("fileName"), Optional]
        protected TranslateModel m_fileName;

        public List<Reward> rewards
        {
            get { return this.m_rewards; }
        }

        /// <summary>
        /// Builds a new list on every call and keeps only the TargetUserCondtion entries from the
        /// stored triggers, so editing the result does not change the def.
        /// </summary>
        public List<TargetUserCondtion> conditions
        {
            get { return m_conditions.IsNullOrEmpty() ? Enumerable.Empty<TargetUserCondtion>().ToList() : m_conditions.OfType<TargetUserCondtion>().ToList(); }
        }

        public string name { get { return this.m_fileName; } }

        public bool haveInstructions { get { return !string.IsNullOrEmpty(this.m_fileName); } }
        public Instructions instructions { get { return SerializableAsset<Instructions>.Get(this.m_fileName); } }


        #region Indexer

        public static SceneDef Get(string name)
        {
            return Indexer<SceneIndexer>().Get(name);
        }

        #endregion

        #region IValidatable implementation

        void IValidatable.Validate()
        {

        }

        #endregion
    }

    public class SceneIndexer : Indexer<SceneDef>
    {
        Dictionary<string, object> m_dic = new Dictionary<string, object>();

        /// <summary>
        /// Returns null when no scene has this name, because TryGetValue leaves o null and the cast
        /// passes null through.
        /// </summary>
        public SceneDef Get(string name)
        {
            object o = null;
            this.m_dic.TryGetValue(name, out o);
            return o as SceneDef;
        }

        /// <summary>
        /// Scenes with an empty name are never indexed, and a later scene with the same name
        /// replaces the earlier entry.
        /// </summary>
        public override void OnAddElement(SceneDef o)
        {
            if (!string.IsNullOrEmpty(o.name))
            {
                this.m_dic[o.name] = o;
            }
        }

        public override void OnRemoveElement(SceneDef o)
        {
            if (!string.IsNullOrEmpty(o.name))
            {
                this.m_dic.Remove(o.name);
            }
        }
    }
}
