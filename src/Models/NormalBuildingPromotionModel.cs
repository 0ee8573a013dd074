/*
 * A promotion variant, registered under Type.PROMOTION, that combines material buildings into one
 * building described by a BuildingPromotionDef. It stores the def reference, references to the
 * material buildings and a rotation flag. None of the overrides read their IHasBuildingParameter
 * argument. Water, electricity, people capacity and people supply are sums over def.combines,
 * while the next building, wall height and shape come from def.toParam.
 */
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Message;
using President.Models.Defs;

namespace President.Models
{
	[SubClass(BuildingPromotionModel.Type.PROMOTION)]
	public class NormalBuildingPromotionModel : BuildingPromotionModel
	{
		[SerializableField("promotionId", "昇格中に使用しているDef")]
		protected Def<BuildingPromotionDef>.Ref	m_promotionDef;

		[SerializableField("rotation", "完成後に出来上がった建物に対してさらに回転をかける必要があるか")]
		protected bool m_rotation;

		[SerializableField("buildings")]
		protected List<CollectionManager<BuildingModel>.Ref>	m_buildings;

		public NormalBuildingPromotionModel()
		{
		}

		public NormalBuildingPromotionModel(BuildingPromotionDef promotionDef, System.DateTime startedAt, List<BuildingModel> materials, bool rotation)
		: base(startedAt)
		{
			m_promotionDef	= promotionDef.Reference;
			// Stores references rather than the models themselves. GetMaterials resolves them
			// against the collection it is given.
			m_buildings		= materials.References().ToList();
			m_rotation		= rotation;
		}

		public BuildingPromotionDef	def
		{
			get{ return m_promotionDef.Value; }
		}

		public bool	rotation
		{
			get{ return m_rotation; }
		}

		public List<CollectionManager<BuildingModel>.Ref>	buildings
		{
			get{ return m_buildings; }
		}

		public override BuildingPromotionType GetPromotionType()
		{
			return def.type;
		}

		public override int GetWallHeight( IHasBuildingParameter param )
		{
			return def.toParam.height;
		}

		public override System.TimeSpan GetNeedTime( IHasBuildingParameter param )
		{
			return (System.TimeSpan)def.needTime;
		}

		public override System.TimeSpan GetRemainingTime( IHasBuildingParameter param )
		{
			// The result goes negative once needTime has passed. With needTime at 1 hour and a
			// start 90 minutes ago, it returns minus 30 minutes.
			return (System.TimeSpan)def.needTime - ( TimeProvider.time - startedAt );
		}

		public override int GetNeedWater( IHasBuildingParameter param )
		{
			// Each combine's building contributes its own need, so two combines needing 3 and 4
			// water give 7.
			return def.combines.Select( x => x.building.GetNeedWater() ).Sum();
		}

		public override int GetNeedElectricity( IHasBuildingParameter param )
		{
			return def.combines.Select( x => x.building.GetNeedElectricity() ).Sum();
		}

		public override int PromoteBuildingsPeopleSum( IHasBuildingParameter param )
		{
			return def.combines.Select( x => x.GetPeopleCapacity() ).Sum();
		}		

		public override int GetPeopleSupply( IHasBuildingParameter param )
		{
			return def.combines.Select( x => x.GetPeople() ).Sum();
		}

		public override Vector2 GetCombinedShape( IHasBuildingParameter param )
		{
			// Passes the stored rotation flag so the shape reflects any extra rotation applied to
			// the finished building.
			return def.toParam.GetRotatedShape( rotation );
		}

		public override IEnumerable<BuildingModel>	GetMaterials( CollectionManager<BuildingModel> buildings )
		{
			return this.buildings.Values( buildings );
		}

		public override IEnumerable<CollectionManager<BuildingModel>.Ref>	materials
		{
			get{ return buildings; }
		}

		public override BuildingParameterDef GetNextBuilding( IHasBuildingParameter param )
		{
			return def.toParam;
		}
	}
}
