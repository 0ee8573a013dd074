/*
 * Ties a user's building, by its hash, to a train definition reference. The train property returns
 * the definition through that reference.
 */
using System;

using President.Models.Defs;
using President.Models;

namespace President.Models
{
    public class StationModel : ModelBase
    {
        [SerializableField("userBuildingHash")]
        protected String m_userBuildingHash;

        [SerializableField("train")]
        protected Def<TrainDef>.Ref m_train;
        
        //----------------------------------------------------

        public StationModel()
        {}

        public StationModel(BuildingModel build, TrainDef train)
        {
            // Stores only the building's hash and the train's reference, not the objects
            // themselves.
            this.m_userBuildingHash = build.hash;
            this.m_train = train.Reference;
        }

        public String buildingHash
        {
            get{ return this.m_userBuildingHash;}
        }

        public TrainDef train
        {
            get { return m_train.Value; }
        }
    }
}
