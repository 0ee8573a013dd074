using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using President.Models.Defs;

namespace President.Models
{
    /// <summary>
    /// 出荷依頼の一覧
    /// The delivery orders of one building. The list comes from the server for the building's
    /// current parameter; each operation runs its action for the sync log, asks the server, and
    /// puts the order the server answers with in place of the old one.
    /// </summary>
    public class Shippings : IEnumerable<ShippingModel>
    {
        static Logger logger = new Logger("shippings");

        BuildingModel m_building;
        List<ShippingModel> m_shippings = new List<ShippingModel>();

        /// <summary>
        /// Raised whenever the list changes.
        /// </summary>
        public event Action OnUpdate = delegate { };

        public Shippings(BuildingModel building)
        {
            m_building = building;
        }

        /// <summary>
        /// The building parameter the current list was requested for; null before the first
        /// request.
        /// </summary>
        public BuildingParameterDef requestedParam { get; private set; }

        public void RequestShippingList(Action onComplete)
        {
            var param = m_building.buildingParam;
            new Apis.Shipping.ShippingList(m_building).Request((error, list) =>
            {
                if (error.hasError)
                {
                    logger.Error("failed to get shipping list: {0}", error);
                    return;
                }
                m_shippings = list ?? new List<ShippingModel>();
                requestedParam = param;
                OnUpdate();
                if (onComplete != null)
                {
                    onComplete();
                }
            });
        }

        /// <summary>
        /// Delivers the order with the user's items and gives its rewards.
        /// </summary>
        public void Ship(UserModel user, ShippingModel shipping)
        {
            user.Ship(m_building, shipping);
            Deliver(user, shipping, shipping.price);
            Replace(shipping, new Apis.Shipping.Ship(m_building, shipping));
        }

        /// <summary>
        /// Delivers the order paying gold (price) in place of the missing items.
        /// </summary>
        public void ShipWithGold(UserModel user, ShippingModel shipping, PriceModel price)
        {
            user.ShipNow(m_building, shipping, price);
            // The gold is paid by the action; the items the user has are still handed over.
            var items = shipping.price.items
                .Select(x => new ItemModel(x.item, Math.Min(x.count, user.items.GetCount(x.item))))
                .Where(x => x.count > 0)
                .ToList();
            Deliver(user, shipping, new PriceModel(0, 0, 0, items));
            Replace(shipping, new Apis.Shipping.ShipWithGold(m_building, shipping, (int)price.gold));
        }

        public void Cancel(ShippingModel shipping)
        {
            Session.current.user.CancelShip(m_building, shipping);
            Replace(shipping, new Apis.Shipping.Cancel(m_building, shipping));
        }

        /// <summary>
        /// Ends the wait for the next order with gold.
        /// </summary>
        public void BoostWaitTime(UserModel user, ShippingModel shipping, PriceModel price)
        {
            user.ShipUpdateNow(m_building, shipping, price);
            Replace(shipping, new Apis.Shipping.BoostWaitTime(m_building, shipping, (int)price.gold));
        }

        /// <summary>
        /// Ends the wait for the next order with tickets (the items of price).
        /// </summary>
        public void BoostWaitTimeTickets(UserModel user, ShippingModel shipping, PriceModel price)
        {
            var items = price.items.ToList();
            Replace(shipping, new Apis.Shipping.BoostWaitTimeWithTickets(m_building, shipping, items), () =>
            {
                user.Pay(price);
                user.SetDirty(true);
            });
        }

        void Deliver(UserModel user, ShippingModel shipping, PriceModel price)
        {
            user.Pay(price);
            foreach (var reward in shipping.rewards)
            {
                reward.Apply(user);
            }
            user.SetDirty(true);
        }

        void Replace(ShippingModel old, Networking.Api<ShippingModel> api, Action onSuccess = null)
        {
            api.Request((error, next) =>
            {
                if (error.hasError)
                {
                    logger.Error("shipping request failed: {0}", error);
                    return;
                }
                if (onSuccess != null)
                {
                    onSuccess();
                }
                var index = m_shippings.IndexOf(old);
                if (index < 0)
                {
                    return;
                }
                if (next != null)
                {
                    m_shippings[index] = next;
                }
                else
                {
                    m_shippings.RemoveAt(index);
                }
                OnUpdate();
            });
        }

        public IEnumerator<ShippingModel> GetEnumerator()
        {
            return m_shippings.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
