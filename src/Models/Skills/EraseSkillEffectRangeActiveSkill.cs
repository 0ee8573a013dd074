/*
 * Multiplayer-only active building skill that erases ability effects from opposing buildings that
 * collide with this building's effect area. GetEraseBuildingAbilitys filters the opponents'
 * ability-bearing buildings by that collision and maps each one to the abilities to erase.
 * HasEffect requires a non-empty map. Invoke rebuilds the map and hands it to the user model
 * through PriceCheck.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using President.Models.Defs;

namespace President.Models.Skills
{
    [StaticSerializable]
    [SubClass(SkillType.ERASE_SKILL_EFFECT_RANGE)]
    public class EraseSkillEffectRangeActiveSkill : BuildingActiveSkill
    {
        protected override string GetDescription()
        {
            return string.Format(descDef.description);
        }

        /// <summary>
        /// 削除対象の建物を取得する
        /// </summary>
        public Dictionary<BuildingModel, List<BuildingAbilityModel>> GetEraseBuildingAbilitys(UserModel user, BuildingModel building)
        {
            var userAbility = Session.current.buildings;

            var targetBuildings = new List<BuildingModel>();

            // In team play only the first opposing team returned is scanned; with none, no
            // building is collected.
            if (Session.current.isTeamMulti)
            {
                var opponents = Session.current.GetOppositeTeams(user);
                var opponent = opponents.FirstOrDefault();
                if (opponent != null)
                {
                    foreach (var aUser in opponent.users)
                    {
                        // The effect area is fetched again for each candidate, and only buildings
                        // whose area collides with it are kept.
                        targetBuildings.AddRange(userAbility.abilitiedBuildings[aUser].Where(x => building.GetEffectArea().IsCollided(x.GetArea())));
                    }
                }
            }
            else
            {
                // Outside team play every user other than the invoker is an opponent.
                foreach (var opponent in Session.current.allUsers.Where(x => !x.IsSameUser(user)))
                {
                    targetBuildings.AddRange(userAbility.abilitiedBuildings[opponent].Where(x => building.GetEffectArea().IsCollided(x.GetArea())));
                }
            }

            return userAbility.getEraseAbilitiedBuildings(targetBuildings);
        }

        public override bool HasEffect(UserModel user, BuildingModel building)
        {
            // The base check runs first, so the opponent scan happens only when it passes.
            return base.HasEffect(user, building) && GetEraseBuildingAbilitys(user, building).Any();
        }

        public override void Invoke(UserModel user, BuildingModel building)
        {
            // Checks again before paying, so when nothing is in range the first not-invokable
            // message is shown and the building is reset.
            if (HasEffect(user, building))
            {
                var result = GetEraseBuildingAbilitys(user, building);

                PriceCheck(user, building, () =>
                {
                    user.EraseSkillEffectRangeSkillAction(building, result);
                }, building.PrepareActiveSkill);
            }
            else
            {
                var notInvokableMessage = descDef.staff.notInvokableMessages[0];
                GameUI.Instance.ShowAlertDialog(notInvokableMessage, () => { });
                building.PrepareActiveSkill();
            }
        }

        /// <summary>
        /// このアクティブスキルが使えるシーンか判定処理
        /// </summary>
        public override bool IsInvocable(UserModel invoker, BuildingModel building)
        {
            // Availability depends only on the session being multiplayer, not on what is in range.
            return Session.current.isMulti;
        }

        /// <summary>
        /// このアクティブスキルが使えるシーンか判定処理
        /// </summary>
        public override bool IsActive()
        {
            return Session.current.isMulti;
        }
    }
}
