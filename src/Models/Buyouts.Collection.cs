/*
 * Holds buyout records and answers which buildings a buyout links. OnAddElement and
 * OnRemoveElement raise OnEvent with CREATE or DELETE after the base hook runs. The lookups tie
 * buildings to buyouts in two ways: through IsOwned for the owning branch, and through
 * targetHash.hash for the target.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace President.Models
{
    public class Buyouts : CollectionManager<BuyoutBuildingModel>
    {
        public enum EventType
        {
            CREATE,
            DELETE,
        }
        public class Event
        {
            public Event(EventType type, BuyoutBuildingModel buyout)
            {
                this.type = type;
                model = buyout;
            }
            public EventType type { get; private set; }
            public BuyoutBuildingModel model { get; private set; }
        }

        /// <summary>
        /// Starts as a no-op handler, so raising the event with no subscribers never meets a null
        /// delegate.
        /// </summary>
        Action<Event> _OnEvent = x => { };
        public event Action<Event> OnEvent
        {
            // Synchronized add and remove lock on the instance, so concurrent subscriptions do not
            // overwrite each other.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _OnEvent += value;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _OnEvent -= value;
            }
        }

        public void Add(BuyoutBuildingModel model)
        {
            base.Add(model);
        }
        public void Remove(BuyoutBuildingModel model)
        {
            base.Remove(model);
        }

        protected override void OnAddElement(BuyoutBuildingModel element)
        {
            base.OnAddElement(element);

            _OnEvent(new Event(EventType.CREATE, element));
        }

        protected override void OnRemoveElement(BuyoutBuildingModel element)
        {
            base.OnRemoveElement(element);

            _OnEvent(new Event(EventType.DELETE, element));
        }

        /// <summary>
        /// Only unfinished buyouts count, here and in IsBuyouting.
        /// </summary>
        public bool IsTargeting(BuildingModel model)
        {
            return this.Any(x => x.targetHash.hash == model.hash && !x.isFinish);
        }

        public bool IsBuyouting(BuildingModel model)
        {
            return this.Any(x => x.IsOwned(model) && !x.isFinish);
        }

        /// <summary>
        /// Uses the first buyout owned by branch, finished or not, then finds the building with its
        /// target hash in Session.current.buildings. Returns null if either lookup fails.
        /// </summary>
        public BuildingModel TargetModel(BuildingModel branch)
        {
            var owned = this.Where(x => x.IsOwned(branch)).FirstOrDefault();
            if (owned == null)
                return null;
            var targetHash = owned.targetHash;

            var model = Session.current.buildings
                .Where(x => x.hash == targetHash.hash)
                .FirstOrDefault();

            return model;
        }

        /// <summary>
        /// The inverse of TargetModel: goes from a target's hash to the first building that owns
        /// that buyout.
        /// </summary>
        public BuildingModel BranchModel(BuildingModel target)
        {
            var buyout = this.Where(x => x.targetHash.hash == target.hash).FirstOrDefault();
            if (buyout == null)
                return null;

            var model = Session.current.buildings
                .Where(x => buyout.IsOwned(x))
                .FirstOrDefault();

            return model;
        }

        public BuyoutBuildingModel GetLatestBuyoutModel(BuildingModel model)
        {
            return GetBuyoutModels(model).MaxOrDefault(x => x.startedAt);
        }

        /// <summary>
        /// Matches buyouts in which the building is either the owner or the target.
        /// </summary>
        IEnumerable<BuyoutBuildingModel> GetBuyoutModels(BuildingModel model)
        {
            return this.Where(x => x.IsOwned(model) || x.targetHash.hash == model.hash);
        }
    }
}
