/*
 * Holds mining models in a list, with a dictionary index keyed by each model's mining id for
 * lookup by definition. Only the list is serialized. Deserializing passes each model through Add,
 * which rebuilds the index. Building models reach their mining through GetFromBuildingModel, which
 * creates and registers a model on first use. RemoveFromBuildingModel drops the model and purges
 * the building definition's location cache.
 */
using President.Grid;
using President.Models.Defs;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace President.Models
{

    public class Minings : IEnumerable<MiningModel>, IObjSerializable, IObjDeserializable
    {
        Dictionary<int, MiningModel> m_IdIndex = new Dictionary<int, MiningModel>();
        List<MiningModel> m_elements = new List<MiningModel>();

        object IObjSerializable.Serialize(SerializationContext ctx)
        {
            return ObjSerializer.Serialize(m_elements, ctx);
        }

        void IObjDeserializable.Deserialize(SerializationContext ctx, IDeserializationRoot o)
        {
            var minings = o.Deserialize<List<MiningModel>>(ctx);
            // Add is used instead of filling the list directly, so that the id index is rebuilt as
            // well.
            foreach (var model in minings)
                Add(model);
        }

        IEnumerator<MiningModel> IEnumerable<MiningModel>.GetEnumerator()
        {
            return m_elements.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_elements.GetEnumerator();
        }

        public void Add(MiningModel model)
        {
            m_elements.Add(model);
            // If two models share an id, the list keeps both but the index points only at the last
            // one.
            m_IdIndex[model.mining.id] = model;
        }

        public void PurgeMiningsImageCache()
        {
            foreach (var buildingDef in
                Def<BuildingDef>.GetAll().Where(b => b.isMining))
            {
                buildingDef.PurgeLocationCache();
            }
        }

        public void Remove(MiningModel model)
        {
            if (model == null)
                return;

            // Models whose id is not indexed are ignored, so removing a model twice or removing an
            // unknown model does nothing.
            if (!m_IdIndex.ContainsKey(model.mining.id))
                return;

            m_elements.Remove(model);
            m_IdIndex.Remove(model.mining.id);
        }

        public void RemoveFromBuildingModel(BuildingModel model)
        {
            // Buildings that are not minings, and minings with no registered model, are left
            // untouched.
            if (!model.isMining)
                return;

            MiningModel miningModel = Get(model.miningDef);
            if (miningModel == null)
                return;


            model.def.PurgeLocationCache();
            m_elements.Remove(miningModel);

            m_IdIndex.Remove(miningModel.mining.id);

        }

        public MiningModel GetFromBuildingModel(BuildingModel model)
        {
            // Returns null for non-mining buildings; for minings it never returns null, because a
            // missing model is created and added.
            if (!model.isMining)
                return null;

            MiningModel ret = Get(model.miningDef);

            if (ret == null)
            {
                ret = new MiningModel(model.miningDef);
                Add(ret);
            }

            return ret;
        }

        public MiningModel Get(MiningDef def)
        {
            MiningModel ret = null;
            // TryGetValue leaves ret null when the def id is not indexed, so callers must handle
            // null.
            m_IdIndex.TryGetValue(def.id, out ret);
            return ret;
        }

    }

}
