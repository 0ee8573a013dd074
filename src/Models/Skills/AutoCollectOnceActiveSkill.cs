/*
 * Implements a one-shot auto-collect skill. GetTargets keeps the user's team buildings that are
 * ready to collect and whose output fits in the inventory. HasEffect and Invoke share that filter.
 * Once the price is paid, a coroutine locks each target and emits a collect event, one every 0.1
 * seconds.
 */
using System;
using System.Linq;
using UnityEngine;
using Assets.President.Models.Actions.Staff;
using President.App;
using System.Collections.Generic;
using System.Collections;
using President.Models.Defs;

namespace President.Models.Skills
{
    [SubClass(SkillType.AUTO_COLLECT_ONECE)]
    [StaticSerializable]
    public class AutoCollectOnceActiveSkill : BuildingActiveSkill
    {
        protected override string GetDescription()
        {
            return string.Format(descDef.description);
        }

        private static IEnumerable<BuildingModel> GetTargets(UserModel user)
        {
            // The filter is lazy, so each call re-checks against the current time and inventory;
            // ToList copies the team list first, so the loop runs over a fixed snapshot.
            foreach (var b in user.buildings.teamBuildings[user].ToList())
            {
                if (b.IsLocked() || !b.available)
                {
                    continue;
                }
                // A building that neither supplies coins nor generates items has nothing to
                // collect.
                if (!b.IsCoinSupplier() && !b.HasGenerateItem())
                {
                    continue;
                }
                // A collectableTime later than now means the output is not ready yet.
                if (b.collectableTime > TimeProvider.time)
                {
                    continue;
                }
                if (b.HasGenerateItem())
                {
                    var generateItem = b.GetGenerateItems().First();
                    // Only the first generate item is checked, for room for the larger of half the
                    // generate count (integer division) and the collectable number; a count of 7
                    // with 2 collectable gives max(3, 2) = 3.
                    var count = Mathf.Max(b.GetGenerateItemCount() / 2, b.GetNumOfCollectableGenerateItem());
                    if (!user.items.Addable(generateItem.item, (uint)count))
                    {
                        continue;
                    }
                }
                yield return b;
            }
        }

        public override bool HasEffect(UserModel user, BuildingModel building)
        {
            return GetTargets(user).Any();
        }

        public override void Invoke(UserModel user, BuildingModel building)
        {
            // The list is built once, so the buildings checked here are the same ones handed to
            // the coroutine after payment.
            var targets = GetTargets(user).ToList();
            if (!targets.Any())
            {
                GameUI.Instance.ShowAlertDialog(descDef.staff.notInvokableMessages[0], () => { });
                building.PrepareActiveSkill();
                return;
            }
            PriceCheck(user, building, () =>
            {
                // This call only does the bookkeeping; the collection itself runs in a coroutine
                // started on the Main singleton, so it continues after Invoke returns.
                user.NoneActiveSkill(building);
                SingletonBehaviour<Main>.Instance.StartCoroutine(Process(targets));
            }, () =>
            {
                building.PrepareActiveSkill();
            });
        }

        public static IEnumerator Process(IEnumerable<BuildingModel> targets)
        {
            foreach (var b in targets)
            {
                // Each target is locked before its event is emitted, so later GetTargets calls
                // skip it while it is locked.
                b.Lock();
                b.Emit(BuildingModel.EventType.SHOT_COLLECT, null);
                // Events are spaced 0.1 s apart; with 5 targets the last one fires about 0.4 s
                // after the first.
                yield return new WaitForSeconds(0.1f);
            }
        }
    }
}
