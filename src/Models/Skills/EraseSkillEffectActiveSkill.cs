/*
 * Multiplayer-only active building skill that strips ability effects from opponents' buildings.
 * GetEraseBuildingAbilitys collects the opposing buildings that carry abilities and maps each one
 * to the abilities to erase. HasEffect requires that map to be non-empty. Invoke rebuilds the map
 * and passes it to the user model through PriceCheck.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using President.Models.Defs;

namespace President.Models.Skills
{
    [StaticSerializable]
    [SubClass(SkillType.ERASE_SKILL_EFFECT)]
    public class EraseSkillEffectActiveSkill : BuildingActiveSkill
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

            // In team play only the first opposing team returned is searched; if there is none,
            // the list stays empty and nothing can be erased.
            if (Session.current.isTeamMulti)
            {
                var opponents = Session.current.GetOppositeTeams(user);
                var opponent = opponents.FirstOrDefault();
                if (opponent != null)
                {
                    foreach (var aUser in opponent.users)
                    {
                        targetBuildings.AddRange(userAbility.abilitiedBuildings[aUser]);
                    }
                }
            }
            else
            {
                // Outside team play every other user in the session counts as an opponent.
                foreach (var opponent in Session.current.allUsers.Where(x => !x.IsSameUser(user)))
                {
                    targetBuildings.AddRange(userAbility.abilitiedBuildings[opponent]);
                }
            }

            return userAbility.getEraseAbilitiedBuildings(targetBuildings);
        }

        public override bool HasEffect(UserModel user, BuildingModel building)
        {
            // The base check comes first, so the opponent search runs only when it passes.
            return base.HasEffect(user, building) && GetEraseBuildingAbilitys(user, building).Any();
        }

        public override void Invoke(UserModel user, BuildingModel building)
        {
            // Checks again before paying, so when there is nothing to erase the first
            // not-invokable message is shown and the building is reset instead.
            if (HasEffect(user, building))
            {
                var result = GetEraseBuildingAbilitys(user, building);

                PriceCheck(user, building, () =>
                {
                    user.EraseSkillEffectSkillAction(building, result);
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
            // Both checks test only the session mode, so the skill is unavailable outside
            // multiplayer whatever the targets.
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
