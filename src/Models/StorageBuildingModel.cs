/*
 * Keeps a building entry as a building definition reference, a level and a count, and looks up its
 * parameter definition from the reference and level on demand. An entry is built either from a
 * placed BuildingModel with a count of 1, or from a parameter definition with a given count, and
 * both constructors stamp the local current time. Entries sort by a fixed series of yes/no traits.
 * CompareList yields the pairs in priority order, and CompareTo returns the first nonzero
 * BoolCompare result, so an entry that has a trait sorts before one that lacks it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using President.Models.Defs;
using Packet = System.Collections.Generic.Dictionary<string, object>;

namespace  President.Models
{
	public class StorageBuildingModel : ModelBase, IHasBuildingParameter, IComparable<StorageBuildingModel>
	{
		[SerializableField("buildingId")]protected Def<BuildingDef>.Ref                        m_def;
		[SerializableField("level")]protected XorInt                                                               m_level;
		[OptionalAttribute][SerializableField("updatedAt")]protected DateTime                                      m_updatedAt;

		/// <summary>
		/// Starts at 1, so an instance has a count of 1 unless a constructor or the mapped field
		/// sets another value.
		/// </summary>
		[SerializableField("count")][OptionalAttribute]
		public XorInt count = 1;

		public StorageBuildingModel(){}

		public StorageBuildingModel( BuildingModel model )
		{
			m_def = model.buildingParam.building.Reference ;
			m_level = model.buildingParam.level;
			count = 1;
			m_updatedAt = DateTime.Now;
		}

		public StorageBuildingModel( BuildingParameterDef def, int num )
		{
			m_def = def.building.Reference ;
			m_level = def.level;
			count = num;
			m_updatedAt = DateTime.Now;
		}
		
		BuildingParameterDef IHasBuildingParameter.buildingParam {
			get {
				return def;
			}
		}

		public BuildingParameterDef def{
			get	{
				// Nothing is cached, so def, building and the interface property each repeat this
				// lookup on every read.
				return BuildingParameterDef.Get( m_def.Value, m_level ) ;
			}
		}

		public BuildingParameterDef building{
			get	{
				return def ;
			}
		}

		public DateTime updatedAt{
			get	{
				return m_updatedAt;
			}
		}

		/// <summary>
		/// For example, a road compared with a non-road gives the pair (true, false) at the first
		/// step, and BoolCompare returns -1, so the road sorts first. Two entries that match on
		/// every pair compare as 0.
		/// </summary>
		public int CompareTo(StorageBuildingModel model){
			var result = 0;
			foreach(var pair in CompareList(model)){
				result = BoolCompare(pair.first, pair.second);
				if(result != 0)
				{
					return result;
				}
			}

			return 0;
		}

		private int BoolCompare(bool a, bool b){
			if(a && !b){ return -1; }
			if(!a && b){ return 1; }
			return 0;
		}

		private IEnumerable<ComparePair> CompareList(StorageBuildingModel model)
		{
			yield return new ComparePair(def.building.isKindOfRoad , model.def.building.isKindOfRoad);
			yield return new ComparePair(this.IsElectricitySupplier() , model.IsElectricitySupplier());
			yield return new ComparePair(this.IsWaterSupplier() , model.IsWaterSupplier());
			yield return new ComparePair(this.IsPeopleSupplier() , model.IsPeopleSupplier());
			yield return new ComparePair(this.IsCoinSupplier() , model.IsCoinSupplier());
			yield return new ComparePair(def.HasGenerateItem() || def.HasProductItem(), model.def.HasGenerateItem() || model.def.HasProductItem());
			// The flag is negated, so entries whose type is not a prevention type sort ahead of
			// those that are.
			yield return new ComparePair(!def.building.type.isPrevention,  !model.def.building.type.isPrevention);
		}

		public class ComparePair
		{
			public bool first;
			public bool second;

			public ComparePair(bool f, bool s)
			{
				first = f;
				second = s;
			}
		}
	}
}
