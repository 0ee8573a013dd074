using System.Collections;
using System.Collections.Generic;
using System.Linq;
using President.Models.Defs;

namespace President.Models
{
    /// <summary>
    /// The user's remodels, one per remodel def. A remodel not started yet has no entry from the
    /// server; Get creates it on first use, so it can take deliveries like the others.
    /// </summary>
    public class Remodels : IEnumerable<BuildingRemodelModel>, IObjSerializable, IObjDeserializable
    {
        List<BuildingRemodelModel> m_remodels = new List<BuildingRemodelModel>();

        public Remodels()
        {
        }

        public BuildingRemodelModel Get(BuildingRemodelDef def)
        {
            if (def == null)
            {
                return null;
            }
            var model = m_remodels.FirstOrDefault(x => x.remodel.id == def.id);
            if (model == null)
            {
                model = new BuildingRemodelModel(def);
                m_remodels.Add(model);
            }
            return model;
        }

        /// <summary>
        /// The remodels of every remodel def of the building.
        /// </summary>
        public List<BuildingRemodelModel> GetFromBuildingModel(IHasBuildingDef building)
        {
            return BuildingRemodelDef.Get(building.def).Select(x => Get(x)).ToList();
        }

        object IObjSerializable.Serialize(SerializationContext ctx)
        {
            return ObjSerializer.Serialize(m_remodels, ctx);
        }

        void IObjDeserializable.Deserialize(SerializationContext ctx, IDeserializationRoot o)
        {
            m_remodels = ObjSerializer.Deserialize<List<BuildingRemodelModel>>(o, ctx) ?? new List<BuildingRemodelModel>();
        }

        public IEnumerator<BuildingRemodelModel> GetEnumerator()
        {
            return m_remodels.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
