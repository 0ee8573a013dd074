/*
 * Runs the skill that places new buildings. The constructor turns a position-to-definition map
 * into serializable entries, each with the definition's default parameter and a fresh hash.
 * ExecuteImpl builds a model for each entry and registers it with the user's buildings. It also
 * creates the grid object, plays its drop animation and shows smoke. It then emits a skill-invoke
 * context whose camera moves to the first entry. The context callback does nothing, because the
 * buildings already exist by then.
 */
using System.Collections.Generic;
using System.Linq;
using President.Models.Managers;

namespace President.Models
{
    [MultiPlayAction(true)]
    [PresidentAction(ActionType.BuildingSkill_createBuildings)]
    public class CreateBuildingObjectRandomAction : ActiveSkillAction
    {
        [SerializableField("buildings")]
        protected List<SetBuildingData> m_createBuildings = new List<SetBuildingData>();

        public CreateBuildingObjectRandomAction()
        {
        }

        public CreateBuildingObjectRandomAction(BuildingModel building, Dictionary<UnityEngine.Vector2, President.Models.Defs.BuildingDef> createBuildings)
            : base(building)
        {
            // Entries follow the dictionary's enumeration order, and that order decides which
            // entry the camera later focuses on.
            m_createBuildings = createBuildings.Select(kv => new SetBuildingData(kv.Value, kv.Key)).ToList();
        }

        public override bool PrepareImpl(UserModel user)
        {
            return true;
        }

        public override bool ExecuteImpl(UserModel user)
        {
            var building = GetValue(user.buildings);
            var models = new List<BuildingModel>();
            foreach (var place in m_createBuildings) {
                var tmp = new TemporaryParamBuilding(place.param.Value);
                // The stored hash is passed in, so the new model gets the identity fixed when the
                // action was built.
                var model = tmp.CreateBuildingModel(place.x, place.y, false, user, place.hash);
                // The model is added to the collection and then put under management, in that
                // order, before the grid view is created from it.
                user.buildings.AddWeak(model);
                user.buildings.Manage(model);
                var populateGrid = SingletonBehaviour<President.Grid.GridFacade>.Instance;
                var gridObject = populateGrid.CreateBuilding(model, President.Grid.BuildingConfig.GetNormal(model), false);
                populateGrid.AddBuilding(gridObject);
                models.Add(model);
                gridObject.animationPlayer.PlayDropAnimation();
                Singleton<SmokeEffectController>.I.Show(gridObject.transform, model.GetRotatedShape(), false);
            }
            var activeSkillAction = GetValue(user.buildings);
            // The callback is empty, so the context only drives the camera and the event. All
            // model and grid changes have already happened above.
            var context = new President.Grid.SkillInvokeContext(activeSkillAction, models, () => {
            }, null);
            var pos = new UnityEngine.Vector2(m_createBuildings[0].x, m_createBuildings[0].y);
            // The camera takes half a second to reach the first entry and spends half a second on
            // removal.
            context.SetCameraMove(0.5f, pos, 0.5f);
            // The event is sent whether or not the user is controllable.
            user.Emit(UserModel.EventType.SKILL_INVOKE, context);
            return true;
        }

        /// <summary>
        /// One serialized placement, holding the parameter reference, grid coordinates and identity
        /// hash.
        /// </summary>
        public class SetBuildingData
        {
            [SerializableField("buildingParamId")]
            protected Def<Defs.BuildingParameterDef>.Ref m_param;
            [SerializableField("x")]
            protected int m_x;
            [SerializableField("y")]
            protected int m_y;
            [SerializableField("rotation")]
            protected bool m_rotation;
            [SerializableField("hash")]
            protected string m_hash;

            public SetBuildingData()
            {
            }

            public SetBuildingData(President.Models.Defs.BuildingDef building, UnityEngine.Vector2 pos)
            {
                m_param = building.defaultParam.Reference;
                // Coordinates are truncated to ints, so a position of (3.7, 2.2) becomes (3, 2).
                m_x = (int)pos.x;
                m_y = (int)pos.y;
                m_hash = HashGenerator.defaultGenerator.Generate();
            }

            public Def<Defs.BuildingParameterDef>.Ref param { get { return m_param; } }

            public int x { get { return m_x; } }

            public int y { get { return m_y; } }

            public string hash { get { return m_hash; } }
        }
    }

    static class CreateBuildingObjectRandomActionExtensions
    {
        public static CreateBuildingObjectRandomAction GetCreateBuildingObjectRandomActiveSkill(this IHasUserExecutor user, BuildingModel building, Dictionary<UnityEngine.Vector2, President.Models.Defs.BuildingDef> createBuildings)
        {
            return user.Execute(new CreateBuildingObjectRandomAction(building, createBuildings));
        }
    }
}
