/*
 * Describes how one building becomes another, either by promotion or by rank up. Each definition
 * names the resulting building parameter, the required user level and remodel count, and a list of
 * conditions. The first condition is the building that starts the change; the rest are materials
 * at offsets from it. Costs, time and height are read from the resulting parameter. The static
 * lookups query BuildingIndexer and TargetBuildingIndexer, and GetAllPromoteBuilding and
 * GetLastPromoteBuilding walk chains of promotions. CreatePromotion checks the starting building's
 * state, has CreatePromotionOnSelf try both rotations through TestShape to find the materials on
 * the map, and returns a PromotionContext marked OK or not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.President.Models;
using Assets.President.Models.Skills.Passive;
using UnityEngine;

namespace President.Models.Defs
{
	/// <summary>
	/// 建物が合成または成長する際に不変のパラメータ.
	/// </summary>
	[StaticSerializable]
	public class BuildingPromotionDef : Def<BuildingPromotionDef>, IStaticSerializable, IBelongsToBuilding, IHaveTargetBuilding , IHasPrice
	{
        /// <summary>
        /// When the key is absent, m_type keeps the enum's default value.
        /// </summary>
        [TemporaryOptional, SerializableField("type","成長のタイプ")] private BuildingPromotionType m_type;
		[TemporaryOptional, SerializableField("levelId", "この成長を発動させるのに必要なユーザレベル")] private Def<LevelDef>.Ref m_level;
		/// <summary>
		/// Defaults to 0, so a definition without this key has no remodel requirement.
		/// </summary>
		[SerializableField("remodelCount","開発完了必要数"),Optional] private XorInt m_completeRemodelCount = new XorInt(0);
		/// <summary>
		/// Entry 0 is the building that starts the change (mainBuilding); the later entries are
		/// materials at offsets from its position.
		/// </summary>
		[SerializableField("buildingPromotionTriggers","条件のリスト"),Optional] private List<BuildingPromotionConditionModel> m_combines;
		[SerializableField("buildingParamId","合成結果の建物")] private Def<BuildingParameterDef>.Ref m_to;

		private static DicKey __m_type = new DicKey("type");
		private static DicKey __m_level = new DicKey("levelId");
		private static DicKey __m_combines = new DicKey("buildingPromotionTriggers");
		private static DicKey __m_to = new DicKey("buildingParamId");
		private static DicKey __m_completeRemodelCount = new DicKey("remodelCount");
		private static DicKey __m_id = new DicKey("id");
		private static DicKey __m_compatibleVersion = new DicKey("v");

		BuildingDef IBelongsToBuilding.building
		{
			get { return mainBuilding.building; }
		}

		void IStaticSerializable.Deserialize( SerializationContext ctx , IDeserializationRoot dic )
		{
			if ( dic.TryPush( __m_type ) )
			{
				// The enum is read through DeserializeEnum, then cast to int and back to the enum
				// type.
				m_type = (BuildingPromotionType)(int)ObjSerializer.DeserializeEnum( ctx , typeof(BuildingPromotionType) , dic );
				dic.Pop();
			}

			if ( dic.TryPush( __m_level ) )
			{
				// A null value stores null here, and level then falls back to the LevelDef with id
				// 1.
				m_level = !dic.isNull ? new Def<LevelDef>.Ref( new XorInt( Convert.ToInt32( dic.intValue ) , ctx ) ) : null;
				dic.Pop();
			}

			if ( dic.TryPush( __m_combines ) )
			{
				if ( dic.isNull )
				{
					m_combines = null;
				}
				else
				{
					var length = dic.listCount;
					m_combines = new List<BuildingPromotionConditionModel>( length );
					for ( var i = 0 ; i < length ; ++i )
					{
						dic.Push( i );
						m_combines.Add( (BuildingPromotionConditionModel) ObjSerializer.DeserializeImpl( ctx , typeof(BuildingPromotionConditionModel) , dic ) );
						dic.Pop();
					}
				}
				dic.Pop();
			}

			// Required key; all of the cost, time and height members read from this target
			// parameter.
			var node = dic.Push( __m_to );
			m_to = node != null && !node.isNull ? new Def<BuildingParameterDef>.Ref( new XorInt( Convert.ToInt32( node.intValue ) , ctx ) ) : null;
			dic.Pop();

			if ( dic.TryPush( __m_completeRemodelCount ) )
			{
				m_completeRemodelCount = new XorInt( dic.intValue , ctx );
				dic.Pop();
			}

			m_id = new XorInt( dic.Push( __m_id ).intValue , ctx );
			dic.Pop();

			if ( dic.TryPush( __m_compatibleVersion ) )
			{
				m_compatibleVersion = new XorInt( dic.intValue , ctx );
				dic.Pop();
			}
		}

		#region member

		/// <summary>
		/// 成長のタイプ
		/// </summary>
		public BuildingPromotionType type { get { return m_type; } }

		/// <summary>
		/// ユーザレベル
		/// </summary>
		public LevelDef level { get { return m_level == null ? Def<LevelDef>.Get( 1 ) : m_level.Value; } }


		/// <summary>
		/// 必要素材
		/// </summary>
		public List<ItemModel> items { get { return toParam.GetLevelUpItems().ToList() ; } }

		/// <summary>
		/// 必要とするお金
		/// </summary>
		public int needCoin { get { return toParam.levelUpCoin; } }

		/// <summary>
		/// 必要とするポイント
		/// </summary>
		public int needPoint { get { return toParam.levelUpPoint; } }

		/// <summary>
		/// 必要とする時間
		/// </summary>
		public ScalableTimeSpan needTime { get { return toParam.GetNeedTime(); } }
		/// <summary>
		/// Height of the resulting parameter.
		/// </summary>
		public int wallHeight { get { return toParam.height; } }

		/// <summary>
		/// 合成条件
		/// </summary>
		public List<BuildingPromotionConditionModel> combines { get { return m_combines; } }

		/// <summary>
		/// 開発完了回数
		/// </summary>
		public int completeRemodelCount { get { return m_completeRemodelCount.value; } }

		/// <summary>
		/// ターゲットを取得
		/// </summary>
		public BuildingParameterDef toParam { get { return m_to.Value; } }

		/// <summary>
		/// 合成結果の建物
		/// </summary>
		public BuildingDef to { get { return m_to.Value.building; } }

		/// <summary>
		/// ターゲットになる建物を取得
		/// </summary>
		public BuildingDef target  { get { return to; } }

		/// <summary>
		/// 料金計算.
		/// </summary>
		public PriceModel price { get { return new PriceModel( needCoin , 0 , needPoint , items ); } }

		/// <summary>
		/// Fixed at 1.0, so a RANKUP needs a peopleRate of at least 1.0 from every taking part
		/// building that receives people.
		/// </summary>
		public float promotionthreshold { get { return 1.0f; } }

		/// <summary>
		/// Equal to the number of conditions; the main building plus three materials gives 4.
		/// </summary>
		public float priority { get { return m_combines.Count; } }
		/// <summary>
		/// null when there are no conditions.
		/// </summary>
		public BuildingParameterDef mainBuilding { get { return m_combines.IsNullOrEmpty() ? null : m_combines.First().building; } }

		public IEnumerable<BuildingPromotionConditionModel> materials
		{
			get
			{
				// Skip(1) drops the main building's entry and leaves only the materials.
				return m_combines.IsNullOrEmpty() ? new List<BuildingPromotionConditionModel>() : m_combines.Skip(1);
			}
		}
		#endregion

        /// <summary>
        /// Orders in which to try rotations: a building that is not rotated tries unrotated first,
        /// and a rotated one tries rotated first.
        /// </summary>
        private static readonly bool[] rotations = new[] { false, true };
        private static readonly bool[] revRotations = new[] { true, false };

        public List<string> GenerateHashes()
        {
            // Makes one hash per material; the lambda ignores the material itself, so the hashes
            // do not depend on its content.
            return materials.Select( x => HashGenerator.defaultGenerator.Generate() ).ToList();
        }

		public static BuildingPromotionDef Get(IHasBuildingParameter building)
		{
            // Returns null while the building's parameter still has a next parameter; after that,
            // returns the first promotion of any type filed under its building.
            if (building.buildingParam.GetNext() != null)
            {
			    return null;
            }
		    var d = Indexer<BuildingIndexer>().Get<BuildingPromotionDef>(building.buildingParam.building).FirstOrDefault();
             if (d == null)
             {
                return null;
             }
            return d;
        }

        /// <summary>
        /// Shared list returned for promotions with a single condition; callers must not modify it.
        /// </summary>
        private static readonly List<BuildingModel> empty = new List<BuildingModel>();

		public static IEnumerable<BuildingPromotionDef> GetAll(BuildingDef building)
		{
            return Indexer<BuildingIndexer>().Get<BuildingPromotionDef>(building);
		}

        public static BuildingPromotionDef GetRankUp(IHasBuildingParameter building)
        {
            if (building.buildingParam.GetNext() != null)
            {
                return null;
            }
            // Same gate as Get, but takes only the first RANKUP definition.
            return Indexer<BuildingIndexer>().Get<BuildingPromotionDef>(building.buildingParam.building).FirstOrDefault(x => x.type == BuildingPromotionType.RANKUP);
        }

        public static IEnumerable<BuildingPromotionDef> GetPromotions(IHasBuildingParameter building)
        {
            if (building.buildingParam.GetNext() != null)
            {
                return Enumerable.Empty<BuildingPromotionDef>();
            }
            // The Where is lazy, so the index is filtered each time the result is enumerated.
            return Indexer<BuildingIndexer>().Get<BuildingPromotionDef>(building.buildingParam.building).Where(x => x.type == BuildingPromotionType.PROMOTION);
        }

        public static List<BuildingDef> GetAllPromoteBuilding( BuildingDef building )
	    {
            // A breadth-first walk: builds grows while the loop runs, and every building added is
            // visited later.
            var builds = new List<BuildingDef>
		    {
		        building
		    };
		    for ( var i = 0 ; builds.Count > i ; ++i )
		    {
		        var b = builds[ i ];
		        var promoDefs = Indexer<BuildingIndexer>().Get<BuildingPromotionDef>( b );
		        // Contains skips buildings already collected, so promotions that lead back to an
		        // earlier building end the walk: A→B, B→C and C→A give [A, B, C].
		        var added = promoDefs.Select( p => p.to).Where( pb => !builds.Contains( pb ) );
		        builds.AddRange( added );
		    }
            return builds;
        }
        /// <summary>
        /// 成長を辿った最後の建物を返します。
        /// </summary>
        public static BuildingDef GetLastPromoteBuilding(BuildingDef building)
        {
            BuildingPromotionDef def;
            // Keeps taking the first promotion of the current building until it has none; a
            // building with no promotion is returned unchanged.
            while( ( def = GetAll(building).FirstOrDefault())!= null )
            {
                building = def.to;
            }
            return building;
        }
        /// <summary>
        /// Promotions whose result is this building, found through TargetBuildingIndexer.
        /// </summary>
        public static IEnumerable<BuildingPromotionDef> GetTarget(BuildingDef building)
        {
            return Indexer<TargetBuildingIndexer>().GetTarget<BuildingPromotionDef>(building);
        }

        public PromotionContext CreatePromotion(Buildings buildings, BuildingModel self)
		{
			// Only the building that matches the first condition can start the change; these state
			// checks return null rather than a context with isOK set to false.
			if ( self.buildingParam != mainBuilding )
			{
				return null;
			}
			if ( !self.completed )
			{
				return null;
			}
			if ( self.toBePromotedOrRemoved )
			{
				return null;
			}
			if (self.hasHappeningEffect)
			{
			    return null;
			}
			var r = CreatePromotionOnSelf( buildings , self);
			var flag = r.first;
			var models = r.second;
			// isOK requires the materials to be found and enough remodels; for RANKUP it also
			// requires self and every material that receives people to reach the threshold,
			// because && binds before ||.
			var isOK = models != null && 
			           self.completeRemodelCount >= completeRemodelCount &&
			           ( type != BuildingPromotionType.RANKUP || ( !self.ReceivePeople() || self.peopleRate >= promotionthreshold ) && models.All( x => !x.ReceivePeople() || x.peopleRate >= promotionthreshold ) );

		    var def = this;
            // If materials were found and self has a PromotionAnyPassiveSkill, the first promotion
            // of the first material's def is used in place of this one.
            if ( isOK && models.Any() && self.def.passiveSkills.OfType<PromotionAnyPassiveSkill>().Any() )
			{
				def = GetAll( models.First().def ).First();
			}
			// The context's rotation is the XOR of self.rotation and the chosen rotation; with a
			// single condition flag equals self.rotation, so true ^ true gives false.
			return new PromotionContext( def , self , models , self.rotation ^ flag , isOK );
		}

		public STuple<bool,List<BuildingModel>> CreatePromotionOnSelf( Buildings buildings , BuildingModel self )
		{
		    // A single condition means only the main building is involved, so no shape test is
		    // run.
		    if ( m_combines != null && m_combines.Count == 1 )
		    {
		        return STuple.Create( self.rotation , empty );
		    }
			// Returns the first rotation whose shape test passes, or (false, null) when neither
			// passes.
			var rotes = !self.rotation ? rotations : revRotations;
			foreach ( var rot in rotes )
			{
				List<BuildingModel> models;
				if ( TestShape( buildings , self , rot , out models ) )
				{
					return STuple.Create( rot , models );
				}
			}
			return STuple.Create( false , (List<BuildingModel>)null );
		}

        private bool TestShape(Buildings buildings, BuildingModel self, bool rotateNext, out List<BuildingModel> models)
        {
            models = null;
            var ms = new List<BuildingModel>();
            var pos = self.pos;
            // Footprint of the resulting building placed at self.pos in the tried rotation; every
            // matched building must lie inside it.
            var sharp = new RectArea(pos, to.GetTemporary().GetShape(rotateNext));
            // The loop includes the main building's own condition, and the building it matches is
            // dropped by the Skip(1) below.
            foreach (var m in m_combines)
            {
                var o = buildings.GetAt(pos + m.pos);
                if (o == null)
                {
                    return false;
                }
                if (!m.IsValid(o, self))
                {
                    return false;
                }
                // In NPC multiplayer sessions, buildings owned by the same team count; otherwise
                // only the same user's buildings count.
                if (Session.current.isNpcMulti)
                {
                    if (!o.user.IsSameUserOrTeam(self.user))
                    {
                        return false;
                    }
                }
                else
                {
                    if (!o.user.IsSameUser(self.user))
                    {
                        return false;
                    }
                }
                if (!sharp.Contains(o.GetArea()))
                {
                    return false;
                }
                // Rejects a layout in which one building would satisfy two conditions, for example
                // a large building that covers two offsets.
                if (ms.Contains(o))
                {
                    return false;
                }
                ms.Add(o);
            }
            models = ms.Skip(1).ToList();
            return true;
        }

        /// <summary>
        /// True when every shape lies within shape; an empty sequence also gives true.
        /// </summary>
        private static bool MatchShape(RectArea shape, IEnumerable<RectArea> shapes)
		{
			return shapes.All( x => shape.Contains( x ) );
		}
	}

	/// <summary>
	/// 合成条件定義
	/// </summary>
	public class BuildingPromotionConditionModel : IHasBuildingParameter
	{
		[SerializableField( "buildingParamId", "建物" )] private Def<BuildingParameterDef>.Ref m_buildingParam;
		[SerializableField( "offsetX", "合成を発動する建物から見たオフセット" )] private XorInt m_offsetX;
		[SerializableField( "offsetY", "合成を発動する建物から見たオフセット" )] private XorInt m_offsetY;
		BuildingParameterDef IHasBuildingParameter.buildingParam { get { return building; } }
		public BuildingParameterDef building { get { return m_buildingParam.Value; } }
		public Vector2 pos { get { return new Vector2( (int)m_offsetX , (int)m_offsetY );} }

	    public bool IsValid(BuildingModel target, BuildingModel self)
		{
		    // Locked, unfinished or pending buildings are rejected before any skill is checked.
		    if ( target.IsLocked() || !target.completed || target.toBePromotedOrRemoved )
		    {
		        return false;
		    }

		    // A PromotionAnyPassiveSkill on either the target or self can accept a pair of the
		    // same shape, overriding the exact parameter match below.
		    var passiveSkill = target.def.passiveSkills.OfType<PromotionAnyPassiveSkill>().FirstOrDefault();
            if (passiveSkill != null && target.shape == self.shape && passiveSkill.IsValid(self))
            {
                return true;
            }

            var passiveSkillSelf = self.def.passiveSkills.OfType<PromotionAnyPassiveSkill>().FirstOrDefault();
            if (passiveSkillSelf != null && target.shape == self.shape && passiveSkillSelf.IsValid(target))
            {
                return true;
            }

			return target.buildingParam == building;
		}
	}

	public static class BuildingPromotionDefExtensions
	{
		/// <summary>
		/// A null building gives false instead of reaching the lookup.
		/// </summary>
		public static bool IsPromotable( this IHasBuildingParameter building )
		{
			return building != null && BuildingPromotionDef.GetPromotions( building ).Any();
		}
		
		public static bool IsUpgradeable( this IHasBuildingParameter building )
		{
			return building != null && BuildingPromotionDef.GetRankUp( building ) != null;
		}

		/// <summary>
		/// A starter's last parameter can rank up, and no promotion has this building as its
		/// result.
		/// </summary>
		public static bool IsStarter( this BuildingDef building )
		{
			return building.lastParam.IsUpgradeable() && !BuildingPromotionDef.GetTarget( building ).Any();
		}
	}
}
