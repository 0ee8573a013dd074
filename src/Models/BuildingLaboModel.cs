/*
 * Tracks one development step for a building (laboId, buildingId, level): the coin, gold, point
 * and item costs it needs, what has been delivered so far, when development started and whether it
 * finished. Delivery adds payments to the delivered totals, and isDeliveried compares those totals
 * with the needs. Develop records a start time, which makes isdeveloping true and lets
 * remainingTime count down against TimeProvider.time. DevelopBoost rewrites that start time, and
 * once remainingTime is negative, isCompletable allows DevelopComplete to set the finished flag.
 * The mutators do no checks of their own, so callers rely on these flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace President.Models
{
    public class BuildingLaboModel
    {
        [SerializableField("laboId")]
        protected XorLong m_laboId;

        [SerializableField("buildingId")]
        protected XorInt m_buildingId;

        [SerializableField("level")]
        protected XorInt m_level;

        [SerializableField("needCoin")]
        protected XorLong m_needCoin;

        [SerializableField("needGold")]
        protected XorInt m_needGold;

        [SerializableField("needPoint")]
        protected XorLong m_needPoint;

        [SerializableField("needItems")]
        protected List<ItemModel> m_needItems;

        [SerializableField("developmentTime"), Optional]
        protected TimeSpan m_developmentTime;

        /// <summary>
        /// Only DevelopComplete sets this. Once it is true, isdeveloping, isCompletable and
        /// isDevelopmentable all report false.
        /// </summary>
        [SerializableField("isCompleted")]
        protected bool m_isCompleted;

        [SerializableField("deliveredCoin")]
        protected XorLong m_deliveredCoin;

        [SerializableField("deliveredGold")]
        protected XorLong m_deliveredGold;

        [SerializableField("deliveredPoint")]
        protected XorLong m_deliveredPoint;

        /// <summary>
        /// Must be non-null before Delivery adds items or isDeliveried inspects it. Entries added
        /// through Delivery are merged by item.id.
        /// </summary>
        [SerializableField("deliveredItems")]
        protected List<ItemModel> m_deliveredItems;

        /// <summary>
        /// DateTimeUtil.IsValid on this value is what separates not started from in progress in the
        /// flags below.
        /// </summary>
        [SerializableField("developmentAt"), Optional]
        protected DateTime m_developmentAt;

        public BuildingLaboModel()
        {
        }

        public long laboId
        {
            get
            {
                return this.m_laboId;
            }
        }

        public int buildingId
        {
            get
            {
                return this.m_buildingId;
            }
        }

        public int level
        {
            get
            {
                return this.m_level;
            }
        }

        public long needCoin
        {
            get
            {
                return this.m_needCoin;
            }
        }

        public int needGold
        {
            get
            {
                return this.m_needGold;
            }
        }

        public long needPoint
        {
            get
            {
                return this.m_needPoint;
            }
        }

        public List<ItemModel> needItems
        {
            get
            {
                return this.m_needItems;
            }
        }

        public TimeSpan developmentTime
        {
            get
            {
                return this.m_developmentTime;
            }
        }

        public bool isCompleted
        {
            get
            {
                return this.m_isCompleted;
            }
        }

        public long deliveredCoin
        {
            get
            {
                return this.m_deliveredCoin;
            }
        }

        public long deliveredGold
        {
            get
            {
                return this.m_deliveredGold;
            }
        }

        public long deliveredPoint
        {
            get
            {
                return this.m_deliveredPoint;
            }
        }

        public List<ItemModel> deliveredItems
        {
            get
            {
                return this.m_deliveredItems;
            }
        }

        public DateTime developmentAt
        {
            get
            {
                return this.m_developmentAt;
            }
        }

        /// <summary>
        /// Adds only strictly positive coin, gold and point amounts, so these delivered totals
        /// never decrease here.
        /// </summary>
        public void Delivery(PriceModel price)
        {
            if (price.coin > 0L)
            {
                this.m_deliveredCoin = this.m_deliveredCoin + price.coin;
            }
            if (price.gold > 0)
            {
                // Gold is cast to int before it is added, although the delivered total is stored
                // as a long.
                this.m_deliveredGold = this.m_deliveredGold + (int)price.gold;
            }

            if (price.point > 0L)
            {
                this.m_deliveredPoint = this.m_deliveredPoint + price.point;
            }

            // A null or empty item list leaves the delivered items untouched.
            if (!price.items.IsNullOrEmpty<ItemModel>())
            {
                foreach (ItemModel item in price.items)
                {
                    ItemModel itemModel = null;
                    // Items merge by item.id. If id 5 already holds 2 and the price brings 3 of id
                    // 5, that entry becomes 5; an id not yet present gets a new entry.
                    if (this.deliveredItems.Any<ItemModel>((ItemModel x) => x.item.id == item.item.id))
                    {
                        itemModel = this.deliveredItems.FirstOrDefault<ItemModel>((ItemModel x) => x.item.id == item.item.id);
                        itemModel.Count += item.Count;
                    }
                    else
                    {
                        // A fresh ItemModel is added instead of the price's own instance, so later
                        // Count increments land on this new object.
                        itemModel = new ItemModel(item.item, item.count);
                        this.m_deliveredItems.Add(itemModel);
                    }
                }
            }
        }

        /// <summary>
        /// Storing a valid time here is what turns isdeveloping on. isDevelopmentable is not
        /// checked first.
        /// </summary>
        public void Develop(DateTime time)
        {
            this.m_developmentAt = time;
        }

        public void DevelopComplete()
        {
            this.m_isCompleted = true;
        }

        /// <summary>
        /// Moving the start time moves the deadline. With a 1 h developmentTime, a start 2 h before
        /// now gives remainingTime of -1 h, so isCompletable turns true.
        /// </summary>
        public void DevelopBoost(DateTime resetTime)
        {
            this.m_developmentAt = resetTime;
        }

        public bool isRelease
        {
            get
            {
                return true;
            }
        }

        public bool isDevelopmentable
        {
            get
            {
                // Startable only when development is not finished, no valid start time has been
                // recorded, and every requirement has been delivered.
                return !this.isCompleted && !DateTimeUtil.IsValid(this.developmentAt) && this.isDeliveried;
            }
        }

        public bool isDeliveried
        {
            get
            {
                // Each scalar need must be at most its delivered total. Every needed item also
                // needs a delivered entry with the same id and at least the needed count: needing
                // 4 of id 3 passes with 4 delivered and fails with 3. An empty needItems list
                // satisfies the item part.
                return this.needCoin <= this.deliveredCoin && this.needGold <= this.deliveredGold && this.needPoint <= this.deliveredPoint && this.needItems.All<ItemModel>((ItemModel x) => this.deliveredItems.Any<ItemModel>((ItemModel y) => y.item.id == x.item.id && x.count <= y.count));
            }
        }

        public bool isdeveloping
        {
            get
            {
                return !this.isCompleted && DateTimeUtil.IsValid(this.developmentAt);
            }
        }

        public bool isCompletable
        {
            get
            {
                // The remaining time must be strictly below zero, so exactly at the deadline the
                // step is not yet completable.
                return !this.isCompleted && this.isdeveloping && this.remainingTime.TotalSeconds < 0.0;
            }
        }

        public TimeSpan remainingTime
        {
            get
            {
                // Remaining time is developmentTime minus the time elapsed since developmentAt:
                // needing 10 min and starting 12 min ago gives -2 min. When not developing it
                // returns TimeSpan.MaxValue, which keeps isCompletable false.
                return (!this.isdeveloping) ? TimeSpan.MaxValue : (this.developmentTime - (TimeProvider.time - this.developmentAt));
            }
        }
    }
}
