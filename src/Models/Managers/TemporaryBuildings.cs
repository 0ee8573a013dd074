/*
 * Keeps a pool of temporary building entries grouped by parameter id, built from storage counts
 * and field buildings. Take and TakeFromField remove one entry from the pool and produce a placed
 * LockedBuildingModel. They record which entry each model came from, and they prefix the model's
 * hash with "temp_". Restore puts that entry back into its group, and GetRowHash strips the prefix
 * off again.
 */
using System.Linq;
using System.Collections.Generic;

using President.Models.Defs;

namespace President.Models.Managers
{
    public class TemporaryBuildings
    {
        /// <summary>
        /// Available entries keyed by parameter id. A group's list may become empty, but its key is
        /// never removed.
        /// </summary>
        Dictionary<int, List<TemporaryBuilding>> m_temporaryBuildings;
        /// <summary>
        /// Models currently handed out, mapped to the pool entry they were made from, so Restore
        /// can return the right entry.
        /// </summary>
        Dictionary<BuildingModel, TemporaryBuilding> m_usingBuildings;

        public TemporaryBuildings() {
            m_temporaryBuildings = new Dictionary<int, List<TemporaryBuilding>>();
            m_usingBuildings = new Dictionary<BuildingModel, TemporaryBuilding>();
        }

        /// <summary>
        /// Each storage adds one entry per unit of its count. For example, a storage of id 7 with
        /// count 3 plus one field building of id 7 gives a list of 4 under key 7, with the storage
        /// entries first.
        /// </summary>
        public TemporaryBuildings( IEnumerable<BuildingModel> fields, IEnumerable<StorageBuildingModel> storages ) {
            var fieldTemporaries = fields.Select( b => new TemporaryFieldBuilding( b ) ).OfType<TemporaryBuilding>().ToList();

            var storageTemporaries = new List<TemporaryBuilding>();
            foreach( var storage in storages ) {
                for( int i = 0; i < storage.count; ++ i ) {
                    var temp = new TemporaryStorageBuilding( storage );
                    storageTemporaries.Add( temp );
                }
            }

            m_temporaryBuildings = storageTemporaries.Concat( fieldTemporaries )
                .GroupBy( v => v.param.id )
                .ToDictionary( s => s.Key, s => s.ToList() );

            m_usingBuildings = new Dictionary<BuildingModel, TemporaryBuilding>();
        }



        /// <summary>
        /// Includes ids whose lists are now empty, because taking an entry never removes its key.
        /// </summary>
        public IEnumerable<Def<BuildingParameterDef>.Ref> GetParams() {
            return m_temporaryBuildings.Select( p => new Def<BuildingParameterDef>.Ref( p.Key ) );
        }


        public int Count() {
            return m_temporaryBuildings.Sum( temp => temp.Value.Count );
        }

        public int GetCount( Def<BuildingParameterDef>.Ref param ) {
            List<TemporaryBuilding> buildings;
            m_temporaryBuildings.TryGetValue( param.id, out buildings );

            return buildings != null ? buildings.Count : 0;
        }


        /// <summary>
        /// Only field-derived entries are used, and the new model is placed at the position and
        /// rotation of the live field building with the same hash. If no field entry exists or no
        /// field building matches, null is returned and the pool is untouched.
        /// </summary>
        public BuildingModel TakeFromField( Def<BuildingParameterDef>.Ref param, IEnumerable<BuildingModel> fields, UserModel user ) {
            List<TemporaryBuilding> buildings;
            m_temporaryBuildings.TryGetValue( param.id, out buildings );

            if( buildings == null || buildings.Count <= 0 )
                return null;

            var def = buildings.OfType<TemporaryFieldBuilding>().FirstOrDefault();
            if( def == null )
                return null;

            var field = fields.FirstOrDefault( f => f.hash == def.hash );
            if( field == null )
                return null;

            buildings.Remove( def );
            var building = def.CreateBuildingModel( field.x, field.y, field.rotation, user );

            m_usingBuildings.Add( building, def );

            ((IHashSettable)building).SetHash( "temp_" + building.hash );
            return building;
        }


        /// <summary>
        /// Field-derived entries are preferred. Otherwise the first entry is used, which in a
        /// constructor-built list is a storage entry.
        /// </summary>
        public BuildingModel Take( Def<BuildingParameterDef>.Ref param, int x, int y, bool rotate, UserModel user ) {
            List<TemporaryBuilding> buildings;
            m_temporaryBuildings.TryGetValue( param.id, out buildings );

            if( buildings == null || buildings.Count <= 0 )
                return null;

            var def = ( buildings.OfType<TemporaryFieldBuilding>().FirstOrDefault() ?? buildings[0] );
            buildings.Remove( def );

            var building = def.CreateBuildingModel( x, y, rotate, user );

            m_usingBuildings.Add( building, def );

            ((IHashSettable)building).SetHash( "temp_" + building.hash );
            return building;
        }

        /// <summary>
        /// The model must have come from Take or TakeFromField and not yet been restored. Otherwise
        /// the dictionary indexer throws. The group key always exists, because the entry was taken
        /// from it.
        /// </summary>
        public void Restore( BuildingModel model ) {
            var temp = m_usingBuildings[model];
            m_usingBuildings.Remove( model );

            m_temporaryBuildings[temp.param.id].Add( temp );
        }


        /// <summary>
        /// Drops the first 5 characters, the length of "temp_". For example, "temp_abc" gives
        /// "abc", and a string shorter than 5 characters makes Substring throw.
        /// </summary>
        public string GetRowHash( string hash ) {
            return hash.Substring( 5 );
        }
    }
}
