/*
 * Tracks a user's item stock, held in two lists on the user model, default items and event items,
 * plus a ticket index that mirrors the default list. Capacity limits apply only to default items,
 * and each item id is also capped at a constant maximum. Get and GetPair drop expired items first,
 * using a cached earliest expiry to skip the scan until that time passes. Changes are announced
 * through OnEvent, and event items created with the maximum expiry flag the list for a server
 * refresh through UpdateEventItems.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using President.Models.Defs;
using President.Models.Apis;

namespace President.Models
{
    public class Items
    {

        public enum EventType
        {
            CREATE,
            UPDATE,
            OVER_FLOW,
        }

        public class Event
        {
            public Event(EventType type, ItemModel item)
            {
                this.type = type;
                this.model = item;
            }

            public EventType type { get; private set; }
            public ItemModel model { get; private set; }
        }

        public event Action<Event> OnEvent = (Event x) => { };

        private ItemTypeIndexer m_tickets;
        private UserModel m_user;
        /// <summary>
        /// Earliest expiry among held items; RemoveExpired skips its scan while the current time is
        /// at or before it.
        /// </summary>
        private DateTime m_minExpired;
        private bool m_requireUpdate;

        public Items(UserModel user)
        {
            m_tickets = new ItemTypeIndexer(x => x.Item.type == ItemDef.TYPE.TICKET);
            m_user = user;
            // Every default item is fed to every indexer, so the ticket index starts in step with
            // the default list.
            foreach (var d in defaultItems)
            {
                foreach(var i in m_indexers)
                {
                    i.Add(d);
                }
            }
            {
                // When no items exist, m_minExpired stays at DateTime.MinValue, so the first
                // RemoveExpired call scans and then sets it from the lists.
                var expired = defaultItems.Concat(eventItems).MinOrDefault(d => d.expire);
                if (expired != null)
                {
                    m_minExpired = expired.expire;
                }
            }
        }


        private IEnumerable<IUserItemIndexer> m_indexers
        {
            get
            {
                yield return m_tickets;
            }
        }

        public ItemTypeIndexer tickets
        {
            get
            {
                return m_tickets;
            }
        }

        public int capacity
        {
            get
            {
                return m_user.capacity.itemCapacity;
            }
        }

        private List<ItemModel> defaultItems
        {
            get
            {
                return m_user.defaultItems;
            }
        }

        private List<ItemModel> attackerItems
        {
            get
            {
                return m_user.attackerItems;
            }
        }


        private List<ItemModel> eventItems
        {
            get
            {
                return m_user.eventItems;
            }
        }

        #region public methods

        public void SetCapacity(int cap)
        {
            m_user.capacity.itemCapacity = cap;
            OnEvent(new Event(EventType.UPDATE, null));
        }

        public bool Addable(List<ItemModel> items)
        {
            //所持数以上
            var sum = items.Where(x => !(x.item is EventItemDef)).Select(x => x.count).Sum();
            // The list total, counting only non-event items, is checked first: with capacity 100
            // and 90 held, entries of 5 and 6 give 101 and fail though each fits alone.
            if (sum > 0 && GetCount() + sum > capacity)
            {
                return false;
            }
            return items.All(item => Addable(item.item, (uint)item.count));
        }

        public bool Addable(ItemDef item, uint count)
        {
            if (item.isEvent)
            {
                //行事アイテムの容量上限は考えない
                return true;
            }
            if (count > 0 && GetCount() + count > capacity)
            {
                //所持数以上
                return false;
            }
            // Per-id cap: with maxItemCount 99 and 95 held, adding 5 reaches 100 and fails; an
            // item not yet held fails only when count alone exceeds the cap.
            var current = GetByItemId(item.id);
            if (current != null)
            {
                if (current.count + count > ConstantsDef.Instance.maxItemCount)
                {
                    return false;
                }
            }
            else
            {
                if (count > ConstantsDef.Instance.maxItemCount)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// On failure raises OVER_FLOW with a null model and leaves the stock unchanged.
        /// </summary>
        public bool TryAdd(ItemDef item, uint count)
        {
            if (!Addable(item, count))
            {
                OnEvent(new Event(EventType.OVER_FLOW, null));
                return false;
            }

            Add(item, count);
            return true;
        }

        /// <summary>
        /// Does no capacity check; call Addable or use TryAdd first when limits matter.
        /// </summary>
        public void Add(ItemDef item, uint count)
        {
            var model = GetByItemId(item.id);
            if (model != null)
            {
                //追加
                model.Count += (int)count;
            }
            else
            {
                //新規
                model = new ItemModel(item, (int)count);
                // Event items go only to the event list and are not passed to the indexers.
                if (item.isEvent)
                {
                    eventItems.Add(model);
                    // The flag stays set until UpdateEventItems runs, even if later items do not
                    // have the maximum expiry.
                    m_requireUpdate |= model.expire == DateTime.MaxValue;
                }
                else
                {
                    defaultItems.Add(model);
                    foreach(var i in m_indexers)
                    {
                        i.Add(model);
                    }
                }
            }
            OnEvent(new Event(EventType.UPDATE, model));
        }

        public void Sub(ItemDef item, uint count)
        {
            // GetPair returns the model with the list that owns it, so removal hits the right
            // list; an unheld item returns without raising an event.
            var pair = GetPair(item);
            var model = pair.first;
            if (model == null)
            {
                return;
            }
            model.Count -= (int)count;
            // The count may drop below zero first, e.g. 3 held minus 5 gives -2, and the entry is
            // then removed.
            if (model.Count <= 0)
            {
                pair.second.Remove(model);
                foreach(var i in m_indexers)
                {
                    i.Remove(model);
                }
            }
            OnEvent(new Event(EventType.UPDATE, model));
        }

        public bool HasAll(List<ItemModel> items)
        {
            if (items == null)
            {
                return true;
            }
            // Zero requirements pass even for unheld items; otherwise the held count must reach
            // the required count, and Get drops expired items first.
            return items.Select(x => STuple.Create(x.count, Get(x.item))).All(x => x.first == 0 || x.second != null && x.second.count >= x.first);

        }

        /// <summary>
        /// Throws InvalidOperationException on the first missing or short item after earlier
        /// entries were already deducted, so check HasAll beforehand.
        /// </summary>
        public void Pay(List<ItemModel> items)
        {
            if (items == null)
            {
                return;
            }
            foreach (var itemModel in items)
            {
                if (itemModel.count == 0)
                {
                    continue;
                }
                var pair = GetPair(itemModel.item);
                var model = pair.first;
                if (model == null || model.count < itemModel.count)
                {
                    throw new InvalidOperationException();
                }
                model.count -= itemModel.count;
                if (model.count <= 0)
                {
                    pair.second.Remove(model);
                    foreach(var i in m_indexers)
                    {
                        i.Remove(model);
                    }
                }
            }
        }

        public int GetCount()
        {
            //デフォルトのみのため、追加の必要なし
            return defaultItems.Select(x => x.count).Sum();
        }

        public int GetCount(ItemDef item)
        {
            var model = Get(item);
            return model != null ? model.count : 0;
        }

        public ItemModel Get(ItemDef item)
        {
            RemoveExpired();
            return GetByItemId(item.id);
        }

        public ItemModel GetByItemId(int id)
        {
            return GetPairByItemId(id).first;
        }

        private STuple<ItemModel, List<ItemModel>> GetPair(ItemDef item)
        {
            RemoveExpired();
            return GetPairByItemId(item.id);
        }

        /// <summary>
        /// Default items are searched first, so an id present in both lists resolves to the default
        /// entry; the result is the model with its owning list, or two nulls.
        /// </summary>
        private STuple<ItemModel, List<ItemModel>> GetPairByItemId(int id)
        {
            var model = defaultItems.FirstOrDefault(x => x.Item.id == id);
            if (model != null)
            {
                return STuple.Create(model, defaultItems);
            }

            model = eventItems.FirstOrDefault(x => x.Item.id == id);
            if (model != null)
            {
                return STuple.Create(model, eventItems);
            }
            return STuple.Create<ItemModel, List<ItemModel>>(null, null);
        }

        public List<ItemModel> GetAll()
        {
            return defaultItems.Concat(eventItems).ToList();
        }

        public List<ItemModel> GetDefaults()
        {
            // Returns the user's own list, so changes made to it alter the stock without passing
            // the indexers.
            return defaultItems;
        }

        public List<ItemModel> GetAttackers()
        {
            return attackerItems;
        }

        public List<ItemModel> GetInsufficients(List<ItemModel> items)
        {
            var list = new List<ItemModel>();
            foreach (var item in items)
            {
                var mine = Get(item.item);
                if (mine == null)
                {
                    list.Add(new ItemModel(item.item, item.count));
                }
                else if(item.count - mine.count > 0)
                {
                    // Only the shortfall is listed: needing 5 with 3 held gives an entry of 2.
                    list.Add(new ItemModel(item.item, Mathi.Max(0, item.count - mine.count)));
                }
            }
            return list;
        }

        public void RemoveExpired()
        {
            var time = TimeProvider.time;
            // With the earliest expiry at time T, any call at T or earlier returns at once; only
            // later calls scan.
            if (time <= m_minExpired)
            {
                return;
            }
            {
                // ToList copies the expired entries so the list can be edited inside the loop.
                foreach(var i in defaultItems.Where(i => i.expire <= time).ToList())
                {
                    defaultItems.Remove(i);
                    foreach(var x in m_indexers)
                    {
                        x.Remove(i);
                    }
                }

                foreach(var e in eventItems.Where(i => i.expire <= time).ToList())
                {
                    eventItems.Remove(e);
                }
            }
            var min = defaultItems.Concat(eventItems).MinOrDefault(d => d.expire);
            // With both lists empty this becomes DateTime.MaxValue, so no further scan runs until
            // UpdateEventItems lowers it.
            m_minExpired = min != null ? min.expire : DateTime.MaxValue;
        }

        public void UpdateEventItems()
        {
            if (!m_requireUpdate)
            {
                return;
            }
            // Cleared before the request, so repeated calls while it is pending send nothing more.
            m_requireUpdate = false;
            bool isMulti = Session.current.isMulti;
            HttpManager.I.GetUserEventItems(isMulti, (EventItemResponseModel res) =>
            {
                // Replaces the event list wholesale and only ever lowers m_minExpired, so the next
                // scan happens no later than the earliest new expiry.
                m_user.eventItems = res.eventItems;
                foreach (var eventItem in res.eventItems)
                {
                    if (eventItem.expire < m_minExpired)
                    {
                        m_minExpired = eventItem.expire;
                    }
                }
                OnEvent(new Event(EventType.UPDATE, null));

            });
        }

        #endregion
    }
}
