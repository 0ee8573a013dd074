/*
 * Actions for collecting items a building has produced automatically. There is a normal collect,
 * an offline variant that only registers a different action type, and a tutorial variant that
 * clears the building's tutorial flag first. ExecuteImpl applies the count and collection time
 * only when the action's own user is the executing user, and marks the user dirty in every case.
 * The extensions choose the type from the building's tutorial flag.
 */
using System;
using UnityEngine;

namespace President.Models
{
    [PresidentAction(ActionType.Building_collectItemOffline, "自動生産アイテムのオフライン回収")]
    [MultiPlayAction(false)]
    public class CollectItemOfflineAction : CollectItemAction
    {
        public CollectItemOfflineAction()
        {
        }

        public CollectItemOfflineAction(BuildingModel building, Defs.ItemDef.Ref item, int count, DateTime collectedAt) : base(building, item, count, collectedAt)
        {
        }
    }

    [PresidentAction(ActionType.Building_collectItem, "自動生産アイテムを回収")]
    [MultiPlayAction(false)]
    public class CollectItemAction : BuildingAction
    {
        [SerializableField("itemId")]
        protected Defs.ItemDef.Ref m_Items;

        [SerializableField("count")]
        protected int m_count;

        [SerializableField("bonus")]
        protected bool m_bonus;

        /// <summary>
        /// The collection time is chosen by the caller and stored, so execution uses this time
        /// rather than the moment the action runs.
        /// </summary>
        [SerializableField("collectedAt")]
        protected DateTime m_collectedAt;

        public CollectItemAction()
        {
        }

        public CollectItemAction(BuildingModel building, Defs.ItemDef.Ref item, int count, DateTime collectedAt)
            : base(building)
        {
            this.m_Items = item;
            this.m_count = count;
            this.m_collectedAt = collectedAt;
        }

        protected override bool DontManipulateVersionInTeam()
        {
            return true;
        }

        public override bool IsCollectingAction()
        {
            return true;
        }

        public override bool ExecuteImpl(UserModel user)
        {
            var building = this.GetValue(user.buildings);
            // When self is a different user, the building is left unchanged, but the executing
            // user is still marked dirty on the next line.
            if (this.self.id == user.id) building.CollectItem(user, building, m_count, m_collectedAt);
            user.SetDirty(false, false);
            return true;
        }
    }

    [PresidentAction(ActionType.Tutorial_collectItem)]
    public class TutorialCollectItemAction : CollectItemAction
    {
        public TutorialCollectItemAction()
        {
        }

        public TutorialCollectItemAction(BuildingModel building, Defs.ItemDef.Ref item, int count, DateTime collectedAt)
            : base(building, item, count, collectedAt)
        {
        }

        public override bool ExecuteImpl(UserModel user)
        {
            var building = this.GetValue(user.buildings);
            // The flag is cleared before the shared collect logic runs.
            building.modifiedForTutorial = false;
            return base.ExecuteImpl(user);
        }
    }


    static class CollectItemActionExtensions
    {
        public static CollectItemAction CollectItem(this IHasUserExecutor user, BuildingModel model, Defs.ItemDef.Ref item, int count, DateTime collectedAt)
        {
            CollectItemAction action;
            // The flag is also cleared on the model here, at creation. A second call on the same
            // building therefore builds a plain CollectItemAction.
            if (model.modifiedForTutorial)
            {
                action = new TutorialCollectItemAction(model, item, count, collectedAt);
                model.modifiedForTutorial = false;
            }
            else {
                action = new CollectItemAction(model, item, count, collectedAt);
            }
            return UserActionExecutions.Execute(user, action);
        }

        public static CollectItemOfflineAction CollectItemOffline(this IHasUserExecutor user, BuildingModel model, Defs.ItemDef.Ref item, int count, DateTime collectedAt)
        {
            return UserActionExecutions.Execute(user, new CollectItemOfflineAction(model, item, count, collectedAt));
        }
    }

}
