/*
 * Defines a multiplayer-only skill that takes buildings belonging to other players or teams near
 * the invoking building. Invoke first narrows the candidates to buildings outside the user's team,
 * or to buildings not owned by the user when there is no team. It then keeps only movable,
 * non-head, idle, undefended buildings of the allowed types whose area collides with the skill's
 * effect area. It draws up to the building's maximum count at random and passes them to
 * GetSnatchBuildings through PriceCheck. Every failed check shows an alert and calls
 * PrepareActiveSkill instead.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using President.Models.Defs;


namespace President.Models.Skills
{
    [SubClass(SkillType.SNATCH_BUILDINGS)]
    [StaticSerializable]
    public class SnatchBuildingActiveSkill : BuildingActiveSkill, IStaticSerializable
    {
        public SnatchBuildingActiveSkill()
        {
        }

        private static DicKey __m_DescDef = new DicKey("skillId");
        private static DicKey __m_coolTime = new DicKey("coolTime");
        private static DicKey __m_price = new DicKey("price");
        private static DicKey __m_coefficient = new DicKey("coefficient");
        private static DicKey __m_description = new DicKey("description");
        private static DicKey __m_enabledSceneType = new DicKey("enabledSceneType");

        /// <summary>
        /// Reads the shared skill keys; skillId and coolTime are required and the rest are
        /// optional.
        /// </summary>
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            var tmp = dic.Push(__m_DescDef); m_DescDef = tmp != null && !tmp.isNull ? new Def<ActiveSkillDef>.Ref(new XorInt(System.Convert.ToInt32(tmp.intValue), ctx)) : null; dic.Pop();
            tmp = dic.Push(__m_coolTime); m_coolTime = (ScalableTimeSpan)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(ScalableTimeSpan), tmp); dic.Pop();
            if (dic.TryPush(__m_price)) { var tmp1 = dic; m_price = (PriceModel)ObjSerializer.DeserializeImpl(ctx, typeof(PriceModel), tmp1); dic.Pop(); }
            if (dic.TryPush(__m_coefficient)) { var tmp2 = dic; m_coefficient = new XorFloat(tmp2.floatValue, ctx); dic.Pop(); }
            if (dic.TryPush(__m_description)) { var tmp3 = dic; m_description = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), tmp3); dic.Pop(); }
            if (dic.TryPush(__m_enabledSceneType)) { var tmp4 = dic; m_enabledSceneType = (President.Models.Defs.SkillInvokeSceneType)(int)ObjSerializer.DeserializeEnum(ctx, typeof(President.Models.Defs.SkillInvokeSceneType), tmp4); dic.Pop(); }
        }

        protected override string GetDescription()
        {
            return string.Format(descDef.description
                                 );
        }

        /// <summary>
        /// The three early exits run in a fixed order: allowed types, then maximum count, then
        /// candidates. So the alert shown is the first check that fails.
        /// </summary>
        public override void Invoke(UserModel user, BuildingModel building)
        {
            IEnumerable<BuildingModel> buildings;
            // With a valid team, buildings of any teammate are excluded, not only the user's own.
            if (user.HasValidTeam())
            {
                buildings = user.buildings.Where(x => !x.user.IsSameTeam(user.GetTeam()));
            }
            else
            {
                buildings = user.buildings.Where(x => !x.IsOwned(user));
            }

            // An empty type list and a zero maximum both show message 1; an empty candidate list
            // further down shows message 0.
            var targetTypes = building.GasSnatchSkillBuildingTypes();

            if (!targetTypes.Any())
            {
                var message = descDef.staff.notInvokableMessages[1];
                GameUI.Instance.ShowAlertDialog(message, () => { });
                building.PrepareActiveSkill();
                return;
            }

            var count = building.GasSnatchSkillMaxValue();

            if (count == 0)
            {
                var message = descDef.staff.notInvokableMessages[1];
                GameUI.Instance.ShowAlertDialog(message, () => { });
                building.PrepareActiveSkill();
                return;
            }

            // The result is materialized with ToList because the draw below removes each picked
            // entry from it.
            var snatchableBuildings = buildings
                .Where(x => !x.IsHead() && x.def.isMoveable)
                .Where(x => !x.IsTargeting() && !x.isPromoting)
                .Where(x => !x.isDefended)
                .Where(x => targetTypes.Contains(x.def.type))
                .Where(x => x.GetArea().IsCollided(building.GetEffectArea()))
                .ToList();

            if (!snatchableBuildings.Any())
            {
                var message = descDef.staff.notInvokableMessages[0];
                GameUI.Instance.ShowAlertDialog(message, () => { });
                building.PrepareActiveSkill();
                return;
            }

            var chooseBuildings = new List<BuildingModel>();
            // Draws without repeats. With a maximum of 3 and only 2 candidates, both are taken and
            // the loop breaks once the list is empty. A negative maximum takes none.
            for (int i = 0; i < count; i++)
            {
                var chooseModel = snatchableBuildings.Choose();
                chooseBuildings.Add(chooseModel);
                snatchableBuildings.Remove(chooseModel);
                if (!snatchableBuildings.Any())
                {
                    break;
                }
            }

            // The lambda captures chooseBuildings, so the buildings picked here are the ones
            // passed to GetSnatchBuildings when PriceCheck runs it.
            PriceCheck
            (
                user, building,
                () => user.GetSnatchBuildings(building, chooseBuildings),
                building.PrepareActiveSkill
            );
        }

        /// <summary>
        /// Both IsInvocable and IsActive depend only on whether the session is multiplayer; the
        /// invoker and building are ignored.
        /// </summary>
        public override bool IsInvocable(UserModel invoker, BuildingModel building)
        {
            return Session.current.isMulti;
        }

        public override bool IsActive()
        {
            return Session.current.isMulti;
        }

    }
}
