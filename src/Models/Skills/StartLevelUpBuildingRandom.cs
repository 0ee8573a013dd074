/*
 * Charges a coin cost, picks one random building that can level up, and passes it to the user
 * model. GetCanLevelUpBuilding supplies candidates from team buildings in team multiplayer, or
 * from the user's own buildings otherwise. HasEffect and Invoke both check affordability first and
 * candidate existence second. Invoke re-prepares the skill on every path that stops early.
 */
using President.Models.Defs;
using System.Collections.Generic;
using System.Linq;

namespace President.Models.Skills
{
    [StaticSerializable]
    [SubClass(SkillType.START_LEVEL_UP_BUILDING_RANDOM)]
    public class StartLevelUpBuildingRandom : BuildingActiveSkill
    {
        [SerializableField("skillParam", "アクティブスキルパラメーター")]
        protected BuildingsSkillParam m_skillParam;
        /// <summary>
        /// Values are stored as XorInt and cast to int when read. needCoin becomes the coin amount
        /// of the PriceModel built in HasEffect and Invoke.
        /// </summary>
        public class BuildingsSkillParam
        {
            [SerializableField("cameraTime", "カメラの移動タイム")]
            protected XorInt m_cameraTime;

            [SerializableField("removeTime", "完成遅延タイム")]
            protected XorInt m_removeTime;

			[SerializableField("needCoin", "必要なお金")]
			protected XorInt m_needCoin;

            public int cameraTime { get { return (int)m_cameraTime; } }

            public int removeTime { get { return (int)m_removeTime; } }

			public int needCoin { get { return (int)m_needCoin; } }
        }

		public BuildingsSkillParam skillParam{get{return m_skillParam;}}
        protected override string GetDescription()
        {
            return string.Format(descDef.description);
        }

        public override SkillTargetType skillTargetType
        {
            get
            {
                return SkillTargetType.NONE;
            }
        }
			
        /// <summary>
        /// A candidate is completed, not being promoted, has no promotion context and has a next
        /// level in its buildingParam. The query is lazy, so it is re-evaluated on each
        /// enumeration.
        /// </summary>
        private static IEnumerable<BuildingModel> GetCanLevelUpBuilding(UserModel user)
        {
			if(Session.current.isTeamMulti)
			{
				var team = user.buildings.teamBuildings [user];
				return team.Where (x => x.completed)
					.Where (x => !x.isPromoting)
					.Where (x => x.promotionContext == null)
					.Where (x => x.buildingParam.GetNext () != null);
			}

			var userBuildings = user.buildings.userBuildings [user];
			return userBuildings.Where (x => x.completed)
				.Where (x => !x.isPromoting)
				.Where (x => x.promotionContext == null)
				.Where (x => x.buildingParam.GetNext () != null);
		}
			
        public override bool HasEffect(UserModel user, BuildingModel building)
        {    
			// Only the first PriceModel argument is set, so the cost is needCoin with the other
			// two amounts at zero.
			var skillCost = new PriceModel(skillParam.needCoin, 0, 0);
			var hasMoney = user.IsPayable(skillCost);
			if (!hasMoney) {
				return false;
			}					

            var canLevelUpBuildingExist = GetCanLevelUpBuilding(user).Any();
			return canLevelUpBuildingExist && base.HasEffect (user, building);
        }

        public override void Invoke(UserModel user, BuildingModel building)
        {			
			var skillCost = new PriceModel(skillParam.needCoin, 0, 0);
			var hasMoney = user.IsPayable(skillCost);
			if (!hasMoney) {
				GameUI.Instance.ShowInsufficient (hasMoney);
				building.PrepareActiveSkill ();
				return;
			}	

			// Materialized once so that the empty check and the random pick work on the same
			// snapshot.
			List<BuildingModel> level = GetCanLevelUpBuilding (user).ToList ();
			if(!level.Any() ) {
				var message = descDef.staff.notInvokableMessages [0];
				GameUI.Instance.ShowAlertDialog (message, () => {
				});

				building.PrepareActiveSkill ();
				return;
			}

			// The target is fixed before PriceCheck, so the success callback receives this exact
			// building together with the same skillCost that was checked above.
			var targetBuilding = level.Choose ();	

			PriceCheck (user, building, () => {
				user.GetStartLevelUpBuildingRandomActiveSkill(building, targetBuilding, skillCost);
			}, () => {
				building.PrepareActiveSkill();
			});           
        }
    }
}
