using President.Models;
using President.Models.Defs;
using UnityEngine;

namespace President.Common
{
    /// <summary>
    /// Where one building stands in a saved layout. An empty building hash means the slot waits
    /// for a building of param to come out of storage.
    /// </summary>
    public class BuildingSaveDataModel
    {
        [SerializableField("hash", "建物")]
        public CollectionManager<BuildingModel>.Ref building;

        [SerializableField("param", "建物のパラメータ")]
        public Def<BuildingParameterDef>.Ref param;

        [SerializableField("x")]
        public int x;

        [SerializableField("y")]
        public int y;

        [SerializableField("rotate")]
        public bool rotate;

        public BuildingSaveDataModel()
        {
        }

        /// <summary>
        /// Records where the building stands now.
        /// </summary>
        public BuildingSaveDataModel(BuildingModel model)
        {
            building = new CollectionManager<BuildingModel>.Ref(model);
            param = model.buildingParam.Reference;
            x = model.x;
            y = model.y;
            rotate = model.rotation;
        }

        /// <summary>
        /// Whether this entry is the one saved for the building.
        /// </summary>
        public bool Hit(BuildingModel model)
        {
            return building != null && building.hash == model.hash;
        }

        /// <summary>
        /// Moves the building to the saved cell and rotation.
        /// </summary>
        public void Apply(BuildingModel model)
        {
            model.Modify(new Vector2(x, y), rotate, false);
        }
    }
}
