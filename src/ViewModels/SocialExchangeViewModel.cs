/*
 * Shows one exchange request and whether the current user can donate to it. Counts come from the
 * model plus local offsets. PrepareDonate applies a pending donation to the displayed counts and
 * CompleteDonate reverses exactly that change, so each prepare pairs with one complete for the
 * same source. Both take the request being donated to as source, so the same call can be made on
 * every request view. Only the source's own counts move, while any view for the same item
 * subtracts that request's unit from the held amount.
 */
using UnityEngine;
using System;
using President.Models;

namespace President.ViewModels
{
    public class SocialExchangeViewModel : ViewModel
    {
        SocialExchangeModel m_model;

        /// <summary>
        /// Local adjustments added to the model's counts while donations are pending. They return
        /// to zero once every PrepareDonate is matched by a CompleteDonate.
        /// </summary>
        int m_donatableCountOffset;
        int m_currentCountOffset;
        int m_havingItemOffset;

        CommandWithArg m_OnDonate;

        public event CommandWithArg OnDonate {
            add {
                m_OnDonate += value;
            }
            remove {
                m_OnDonate -= value;
            }
        }

        public SocialExchangeViewModel (SocialExchangeModel model)
        {
            m_model = model;
            // Wraps the requester in a rank model with both numbers set to 0, so the shared player
            // view model can display them.
            var rank = new UserRankModel (0, 0, model.user);
            user = new UserPlayerViewModel (rank);
        }

        public SocialExchangeModel model {
            get {
                return m_model;
            }
        }

        public string name {
            get {
                return m_model.user.name;
            }
        }

        public SpriteRepresentation itemIcon {
            get {
                return m_model.item.icon;
            }
        }

        public PassportModel visitor {
            get {
                return m_model.user.passport;
            }
        }

        public UserPlayerViewModel user { get; set; }

        public bool isMyRequest {
            get {
                return m_model.user.id == Session.current.user.id;
            }
        }

        public bool isDoubleCampaign {
            get {
                return Session.current.exchangeRatioValue == 2;
            }
        }

        /// <summary>
        /// Model counts are in donation units, so multiplying by donateUnit gives items. For
        /// example, current 3 with unit 5 shows 15.
        /// </summary>
        public int curItem {
            get {
                return currentItemCount * model.donateUnit;
            }
        }

        public int maxItem {
            get {
                return m_model.max * model.donateUnit;
            }
        }

        public bool isMaxItem {
            get {
                return m_model.max == currentItemCount;
            }
        }

        public string youHave {
            get {
                return havingItemCount.ToString ();
            }
        }

        public string itemCurrent {
            get {
                return string.Format ("{0}/{1}", currentItemCount * model.donateUnit, m_model.max * model.donateUnit);
            }
        }

        public int rewardPoint {
            get {
                return m_model.rewardPoint;
            }
        }

        /// <summary>
        /// Closed after the deadline, when no donations remain for this request, or when the
        /// current count reaches max. Whether the user holds enough items is checked separately by
        /// haveDonatableItems.
        /// </summary>
        public bool donatable {
            get {
                if (TimeProvider.time > m_model.deadline)
                    return false;
                if (donatableCount <= 0)
                    return false;
                if (currentItemCount >= model.max)
                    return false;
                return true;
            }
        }

        public bool haveDonatableItems {
            get {
                return havingItemCount >= model.donateUnit;
            }
        }

        public int donateUnit {
            get {
                return model.donateUnit;
            }
        }

        public bool timeExpired {
            get{ return TimeProvider.time > m_model.deadline; }
        }
        public string timeRemainings {
            get {
                return LanguageHelper.FormatTimeSpanSimple(model.deadline - TimeProvider.time);
            }
        }

        int donatableCount {
            get {
                return model.count + m_donatableCountOffset;
            }
        }

        int currentItemCount {
            get {
                return m_model.current + m_currentCountOffset;
            }
        }

        public string donateLabel {
            get {
                return string.Format("{0}個 納品", model.donateUnit);
            }
        }

        /// <summary>
        /// Held amount from the session inventory, lowered by the item's unit for each pending
        /// donation of the same item.
        /// </summary>
        public int havingItemCount {
            get {
                return Session.current.user.items.GetCount (m_model.item) + m_havingItemOffset;
            }
        }

        /// <summary>
        /// Example: preparing a donation to a request with unit 5 moves that request to current+1
        /// and remaining−1, and each view for the same item shows 5 fewer held.
        /// </summary>
        public void PrepareDonate (SocialExchangeViewModel source)
        {
            if (source == this) {
                m_donatableCountOffset--;
                m_currentCountOffset++;
            }

            if (source.model.item == model.item) {
                m_havingItemOffset -= source.model.donateUnit;
            }

            SetDirty ();
        }

        /// <summary>
        /// Undoes PrepareDonate for the same source, restoring the offsets to their earlier values.
        /// SetDirty makes the view reread the counts.
        /// </summary>
        public void CompleteDonate (SocialExchangeViewModel source)
        {
            if (source == this) {
                m_donatableCountOffset++;
                m_currentCountOffset--;
            }

            if (source.model.item == model.item) {
                m_havingItemOffset += source.model.donateUnit;
            }

            SetDirty ();
        }
    }
}
