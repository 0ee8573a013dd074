/*
 * Models placeholder buildings that sit on the map without producing anything, and the factories
 * that create them. LockedBuildingModel reports no collection status and no coins.
 * GetUnlockedModel turns it into an ordinary BuildingModel. Each TemporaryBuilding subclass gets
 * its parameter definition from a different source: a storage model, a bare definition, or an
 * existing field building. CreateBuildingModel turns that definition into a completed
 * LockedBuildingModel stamped with the current time.
 */
using System;
using President.Models.Defs;

using President.Models;

namespace President.Models.Managers
{
    public class LockedBuildingModel : BuildingModel
    {
        public LockedBuildingModel() { }
        public LockedBuildingModel( BuildingParameterDef paramDef, int x, int y, bool rotated, string hash, Users.Ref user, int version = 0 )
            : base( paramDef, x, y, rotated, hash, user, version ) { }

        /// <summary>
        /// Locked placeholders never yield anything, so collection checks can treat them like empty
        /// plots.
        /// </summary>
        public override bool isCollectable
        {
            get { return false; }
        }

        public override CollectStatus GetCollectStatus() {
            return CollectStatus.NONE;
        }

        /// <summary>
        /// Returns 0 for any user and any sourceRate, including a null rate.
        /// </summary>
        public override int GetCollectableCoins( UserModel puser, float? sourceRate = default( float? ) ) {
            return 0;
        }

        /// <summary>
        /// Copies position, rotation, hash, owner and version unchanged. It resets the collect and
        /// skill timers to now, so the unlocked building starts with no accumulated output rather
        /// than output counted from its original timestamps.
        /// </summary>
        public override BuildingModel GetUnlockedModel() {
            var unlock = new BuildingModel( this.buildingParam, this.x, this.y, this.rotation, this.hash, this.user, version );
            unlock.completed = true;
            unlock.collectedAt = TimeProvider.time;
            unlock.activeSkillInvokeAt = TimeProvider.time;


            return unlock;
        }
    }

    abstract class TemporaryBuilding
    {
		protected TemporaryBuilding() {}

        public abstract BuildingParameterDef param { get; }

        /// <summary>
        /// An empty or null hash gets a fresh generated one. The version is left at the constructor
        /// default of 0.
        /// </summary>
        public virtual BuildingModel CreateBuildingModel( int x, int y, bool rotate, UserModel user, string hash = null ) {
            if( string.IsNullOrEmpty( hash ) )
                hash = ModelBase.GenerateHash();

            var result = new LockedBuildingModel( param, x, y, rotate, hash, (Users.Ref)user );
            result.completed = true;
            result.collectedAt = TimeProvider.time;
            result.activeSkillInvokeAt = TimeProvider.time;

            return result;
        }
    }

    class TemporaryStorageBuilding : TemporaryBuilding
    {
        private StorageBuildingModel m_model;

        public TemporaryStorageBuilding( StorageBuildingModel model ) {
            m_model = model;
        }

        public override BuildingParameterDef param { get { return m_model.building; } }
    }

    class TemporaryParamBuilding : TemporaryBuilding
    {
        private BuildingParameterDef m_param;

        public TemporaryParamBuilding( BuildingParameterDef param ) {
            m_param = param;
        }

        public override BuildingParameterDef param { get { return m_param; } }
    }

    class TemporaryFieldBuilding : TemporaryBuilding
    {
        private BuildingModel m_model;

        public TemporaryFieldBuilding( BuildingModel model ) {
            m_model = model;
        }

        public override BuildingParameterDef param { get { return m_model.buildingParam; } }


        public string hash { get { return m_model.hash; } }

        /// <summary>
        /// Unlike the base version, this keeps the source building's hash unless h is non-empty,
        /// and carries over its version. The model it creates can then be matched back to the field
        /// building by hash.
        /// </summary>
        public override BuildingModel CreateBuildingModel( int x, int y, bool rotate, UserModel user, string h = null ) {
            var t = !string.IsNullOrEmpty( h ) ? h : hash;

            var result = new LockedBuildingModel( param, x, y, rotate, t, (Users.Ref)user, m_model.version );
            result.completed = true;
            result.collectedAt = TimeProvider.time;
            result.activeSkillInvokeAt = TimeProvider.time;

            return result;
        }
    }
}
