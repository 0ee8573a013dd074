/*
 * Tracks one building development: what it needs, what has been delivered toward it, when it
 * started and how long it takes, and derives from these whether it can start, is running or can be
 * completed. Delivery adds payments to the delivered totals, and isDeliveried compares those
 * totals with the needs. Develop records a start time, after which isdeveloping and remainingTime
 * measure elapsed time against TimeProvider.time. DevelopBoost moves the start time and
 * DevelopComplete sets the finished flag, and either can make isCompletable true. Numeric fields
 * are held in Xor wrapper types and read back through implicit conversion in the getters.
 */
using System;
using DateTime = System.DateTime;
using TimeSpan = System.TimeSpan;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace President.Models
{
    /// <summary>
    /// One development's requirements, delivery progress and timing, with properties that derive
    /// its current phase.
    /// </summary>
    public class DevelopBuildingModel
    {
        [SerializableField("developId")]
        protected XorInt m_developId;

        [SerializableField("buildingParamId")]
        protected XorInt m_buildingParamId;

        [SerializableField("level")]
        protected XorInt m_level;

        [SerializableField("count")]
        protected XorLong m_count;

        [SerializableField("needCoin")]
        protected XorLong m_needCoin;

        [SerializableField("needGold")]
        protected XorInt m_needGold;

        [SerializableField("needPoint")]
        protected XorLong m_needPoint;

        [SerializableField("needItems")]
        protected List<ItemModel> m_needItems = null;

        /// <summary>
        /// Duration counted from developmentAt; remainingTime subtracts the elapsed time from it.
        /// </summary>
        [SerializableField("developmentTime")]
        [Optional]
        protected TimeSpan m_developmentTime;

        protected bool m_isCompleted = false;

        /// <summary>
        /// Set by DevelopComplete, or by DevelopBoost when no time remains; once true,
        /// isCompletable no longer depends on the clock.
        /// </summary>
        protected bool m_isFinished = false;

        [SerializableField("deliveredCoin")]
        protected XorLong m_deliveredCoin;

        [SerializableField("deliveredGold")]
        protected XorLong m_deliveredGold;

        [SerializableField("deliveredPoint")]
        protected XorLong m_deliveredPoint;

        [SerializableField("deliveredItems")]
        protected List<ItemModel> m_deliveredItems = null;

        /// <summary>
        /// A start time that DateTimeUtil.IsValid accepts means development has begun;
        /// isdeveloping, isDevelopmentable and remainingTime all branch on it.
        /// </summary>
        [SerializableField("developmentAt")]
        [Optional]
        protected DateTime m_developmentAt;

        [SerializableField("isNew")]
        [Optional]
        protected bool m_isNew = false;

        public DevelopBuildingModel()
        {
        }

        public int developId
        {
            get
            {
                return m_developId;
            }
        }

        public int buildingParamId
        {
            get
            {
                return m_buildingParamId;
            }
        }

        public int level
        {
            get
            {
                return m_level;
            }
        }

        public long count
        {
            get
            {
                return m_count;
            }
        }

        public long needCoin
        {
            get
            {
                return m_needCoin;
            }
        }

        public int needGold
        {
            get
            {
                return m_needGold;
            }
        }

        public long needPoint
        {
            get
            {
                return m_needPoint;
            }
        }

        public List<ItemModel> needItems
        {
            get
            {
                return m_needItems;
            }
        }

        public TimeSpan developmentTime
        {
            get
            {
                return m_developmentTime;
            }
        }

        public bool isCompleted
        {
            get
            {
                return m_isCompleted;
            }
        }

        public bool isFinished
        {
            get
            {
                return m_isFinished;
            }
        }

        public long deliveredCoin
        {
            get
            {
                return m_deliveredCoin;
            }
        }

        public long deliveredGold
        {
            get
            {
                return m_deliveredGold;
            }
        }

        public long deliveredPoint
        {
            get
            {
                return m_deliveredPoint;
            }
        }

        public List<ItemModel> deliveredItems
        {
            get
            {
                return m_deliveredItems;
            }
        }

        public DateTime developmentAt
        {
            get
            {
                return m_developmentAt;
            }
        }

        public bool isNew
        {
            get
            {
                return m_isNew;
            }
        }

        /// <summary>
        /// Adds one payment to the delivered totals, counting only positive amounts.
        /// </summary>
        public void Delivery(PriceModel price)
        {
            // The comparisons run on the Xor wrapper types, so zero or negative amounts leave the
            // matching total unchanged.
            if (price.coin > new XorLong(0L))
            {
                m_deliveredCoin += price.coin;
            }
            if (price.gold > new XorInt(0))
            {
                m_deliveredGold += price.gold;
            }
            if (price.point > new XorLong(0L))
            {
                m_deliveredPoint += price.point;
            }
            // A null or empty item list skips the item merge entirely.
            if (!price.items.IsNullOrEmpty())
            {
                foreach (var item in price.items)
                {
                    ItemModel hasItemModel = null;
                    // Items are merged by item id. For example, delivering 3 of id 5 and later 2
                    // more of id 5 leaves one entry with 5. This step requires m_deliveredItems to
                    // be non-null, and the field starts as null.
                    if (deliveredItems.Any(x => x.item.id == item.item.id))
                    {
                        hasItemModel = deliveredItems.FirstOrDefault(x => x.item.id == item.item.id);
                        hasItemModel.Count += item.Count;
                    }
                    else
                    {
                        // A new id gets its own ItemModel built from the incoming item and count
                        // and is appended to the delivered list.
                        hasItemModel = new ItemModel(item.item, item.count);
                        m_deliveredItems.Add(hasItemModel);
                    }
                }
            }
        }



        public void Develop(DateTime time)
        {
            // Only records the start time and does not check isDevelopmentable, so callers decide
            // whether starting is allowed.
            m_developmentAt = time;
        }

        public void DevelopComplete()
        {
            // Makes isCompletable true without waiting for remainingTime to run out.
            m_isFinished = true;
        }

        public void DevelopBoost(System.DateTime resetTime)
        {
            // Replaces the start time, so remainingTime is recomputed from resetTime. For example,
            // with a 1 h developmentTime and a resetTime 1 h ago, remaining is 0 and the
            // development is marked finished. If resetTime is not valid, remainingTime is MaxValue
            // and nothing is marked.
            m_developmentAt = resetTime;
            if (remainingTime.TotalSeconds <= 0)
            {
                m_isFinished = true;
            }
        }

        public bool isRelease
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// True only when the development is not completed, has no valid start time yet, and every
        /// requirement has been delivered.
        /// </summary>
        public bool isDevelopmentable
        {
            get
            {
                if (isCompleted)
                {
                    return false;
                }
                if (DateTimeUtil.IsValid(developmentAt))
                {
                    return false;
                }
                if (!this.isDeliveried)
                {
                    return false;
                }
                return true;
            }
        }

        public bool isDeliveried
        {
            get
            {
                // Each delivered amount must reach its need. Surplus is allowed, and a shortfall
                // in any one resource fails the whole check.
                if (this.needCoin > this.deliveredCoin)
                {
                    return false;
                }
                if (this.needGold > this.deliveredGold)
                {
                    return false;
                }
                if (this.needPoint > this.deliveredPoint)
                {
                    return false;
                }

                // Every needed item needs a delivered entry with the same id and at least the
                // needed count. For example, needing 4 of id 7 with 3 delivered fails. An empty
                // needItems list passes.
                if (!this.needItems.All(x =>
                   this.deliveredItems.Any(y =>
                       y.item.id == x.item.id &&
                       x.count <= y.count
                       )))
                {
                    return false;
                }
                return true;
            }
        }

        public bool isdeveloping
        {get{
            if (isCompleted)
            {
                return false;
            }
            // Remains true after the time has run out and only turns false once isCompleted is
            // set.
            return DateTimeUtil.IsValid(developmentAt);
        }}

        public bool isCompletable
        {get{
            if (isCompleted)
            {
                return false;
            }
            if (isFinished)
            {
                return true;
            }
            // Uses a strict < 0, so exactly zero remaining does not qualify here, while
            // DevelopBoost uses <= 0 and sets isFinished instead.
            if (isdeveloping && remainingTime.TotalSeconds < 0)
            {
                return true;
            }
            return false;
        }}


        public TimeSpan remainingTime
        {get{
            if (!isdeveloping)
            {
                // MaxValue before the start, so any remaining-time check fails until Develop or
                // DevelopBoost sets a valid start.
                return TimeSpan.MaxValue;
            }
            // For example, a 2 h developmentTime started 30 min ago gives 1 h 30 min; the result
            // turns negative once the duration has passed.
            return developmentTime - (TimeProvider.time - developmentAt);
        }}
    }
}
