/*
 * Confirmation panel for paying gold to skip a wait. A caller picks one target with
 * SetBuildingData, SetSkillBuildingData, SetDateTime or one of the development setters, and each
 * setter also chooses the question message. Every Update recomputes the remaining time for that
 * target, displays it, and prices the OK button through PriceModel.TimeBoostGold next to the
 * user's gold. Once the wait is no longer positive, the panel cancels itself. An optional ticket
 * button enlarges the background, and UseTicket fires OnUseTicket through the shared callback
 * logic.
 */
using UnityEngine;
using System;
using Message;
using President.Models;
using President.Models.Defs;
using President.Grid;
using System.Linq;

namespace President.Views {
    public class PanelConfirmBoostBuilding : PanelGeneralConfirm {

        /// <summary>
        /// Target precedence: m_targetBuilding wins if it is set, then m_targetSkillBuilding.
        /// m_targetTime is used only when both are null. No setter clears the others, so a building
        /// set earlier overrides a later date.
        /// </summary>
        Building m_targetBuilding;
        Building m_targetSkillBuilding;
        DateTime m_targetTime;
        [SerializeField]
        protected TextMeshHelper m_remainingTime;
        [SerializeField]
        protected TextMeshHelper m_remainingGold;
        /// <summary>
        /// Holds the last value written through remainingTime. Update compares it with zero, and
        /// SetButtonMessage prices it.
        /// </summary>
        TimeSpan m_remain;
        [SerializeField]
        protected GameObject m_ticketButton;

        private bool m_isSingleAndMyCity = false;

        /// <summary>
        /// Starts with an empty lambda, so the delegate passed to callback is non-null even when
        /// nobody has subscribed.
        /// </summary>
        private event Action m_onUseTicket = () => {};
        public event Action OnUseTicket
        {
            add     { m_onUseTicket += value; }
            remove  { m_onUseTicket -= value; }
        }

        public bool IsSingleAndMyCity
        {
            get { return this.m_isSingleAndMyCity; }
            set { this.m_isSingleAndMyCity = value; }
        }

        /// <summary>
        /// Write-only property. It formats the span through LanguageHelper with 3 as its second
        /// argument, fills the localized template, and records the raw span in m_remain.
        /// </summary>
        public TimeSpan remainingTime {
            set {
                string format = GameString.GetString (Message.Common_msg.CONFIRM_BUILD_BOOST_TIME_REMAINING);
                string timeRemaining = LanguageHelper.FormatTimeSpan (value, 3);
                this.m_remainingTime.SetText (string.Format (format, timeRemaining));

                this.m_remain = value;
            }
        }

        protected override void Update() {
            base.Update ();

            // Recomputed before the check so the comparison and the price both use this frame's
            // value.
            SetRemainingTime ();

            // If no branch of SetRemainingTime assigned anything, m_remain keeps its earlier
            // value. That value is initially zero, which cancels on the first frame.
            if (this.m_remain > TimeSpan.Zero) {
                SetButtonMessage ();

                int remainingGold = SingletonBehaviour<GridFacade>.Instance.currentUser.gold;
                this.m_remainingGold.SetText (remainingGold.FormatNumericSeparatorForGameUI ());
            } else {
                // Cancel fires OnCancel and, unless dontHideAutomatically is set, hides the panel.
                Cancel ();
            }
        }

        /// <summary>
        /// Only takes effect when no building target is set, because building targets are checked
        /// first. A null or empty msg falls back to the cool-time question.
        /// </summary>
        public void SetDateTime(DateTime date, string msg = null) {
            m_targetTime = date;
            message = !string.IsNullOrEmpty (msg) ? msg : GameString.GetString (Message.Common_msg.CONFIRM_BOOST_QUESTION_COOL_TIME);
        }

        /// <summary>
        /// The branch order matches SetRemainingTime: broken by attacker, under construction,
        /// promotion or removal, item production, item generation, then coins. This keeps the
        /// question in line with the wait being priced.
        /// </summary>
        public void SetBuildingData(Building building) {
            this.m_targetBuilding = building;

            // A building broken by an attacker uses the same promotion question as the promotion
            // case.
            if (building.buildingModel.IsBrokenFromAttacker()) {
                this.message = GameString.GetString (Message.Common_msg.CONFIRM_BOOST_QUESTION_PROMOTE);
            } else if (!building.buildingModel.completed) {
                this.message = GameString.GetString (Message.Common_msg.CONFIRM_BOOST_QUESTION_COMPLETE);
            } else if (building.buildingModel.toBePromotedOrRemoved) {
                this.message = GameString.GetString (Message.Common_msg.CONFIRM_BOOST_QUESTION_PROMOTE);
            } else if (building.buildingModel.HasProductItem()) {
                message = GameString.GetString (Message.Common_msg.CONFIRM_BOOST_QUESTION_PRODUCT_ITEM);
            } else if (building.buildingModel.HasGenerateItem()) {
                message = GameString.GetString (Message.Common_msg.CONFIRM_BOOST_QUESTION_GENERATE_ITEM);
            } else {
                message = GameString.GetString (Message.Common_msg.CONFIRM_BOOST_QUESTION_COIN);
            }
        }

        public void SetSkillBuildingData(Building building) {
            this.m_targetSkillBuilding = building;

			// Only the message changes here. The remaining time is read from the building's
			// activeSkillRemainings on each Update.
			message = GameString.GetString (Message.Common_msg.CONFIRM_BOOST_QUESTION_ACTIVE_SKILL);
        }

        public void SetRemodelData( BuildingRemodelModel remodel ) {
            // Target time is development start plus duration. Started at 10:00 with 30 minutes
            // gives 10:30, so at 10:10 the panel shows 20 minutes. It only applies while no
            // building target is set.
            m_targetTime = remodel.developmentAt + remodel.remodel.developmentTime;

            message = "開発時短を行います";
        }

        public void SetLaboData(BuildingLaboModel labo) {
            // Same start-plus-duration rule as for remodels, but using the labo's own
            // developmentTime.
            m_targetTime = labo.developmentAt + labo.developmentTime;

            message = "開発時短を行います";
        }

        public void SetDevelopBuildingData( DevelopBuildingModel dev ) {
            // Same start-plus-duration rule, using the development building's developmentAt and
            // developmentTime.
            m_targetTime = dev.developmentAt + dev.developmentTime;

            message = "開発時短を行います";
        }

        /// <summary>
        /// Picks the remaining wait for the current target in priority order: building, then skill
        /// building, then plain target time.
        /// </summary>
        void SetRemainingTime() {
            if (m_targetBuilding != null) {

                BuildingModel building = m_targetBuilding.buildingModel;

                if (building.IsBrokenFromAttacker()) {
                    // A broken building counts down to its BrokenBuildingAbilityModel's
                    // completedAt. Without that ability the wait is zero, so the next Update
                    // cancels.
                    var ability = building.abilities.OfType<BrokenBuildingAbilityModel>().FirstOrDefault();
                    if (ability != null) {
                        remainingTime = ability.completedAt - TimeProvider.time;
                    } else {
                        remainingTime = TimeSpan.Zero;
                    }
                } else if (!building.completed) {
                    remainingTime = building.buildingTimeRemainings;
                } else if (building.toBePromotedOrRemoved) {
                    remainingTime = building.promotion.GetRemainingTime (building);
                } else if (building.HasProductItem()) {
                    var productItem = building.productItem;
                    // Elapsed production time since the item started is passed through Mul with
                    // speedForProduce and truncated to whole seconds. The result is then
                    // subtracted from the first item's time.
                    var startedAt = productItem.GetStartedAt(building);
                    int seconds = (int)(((TimeProvider.time - startedAt).Mul(building.speedForProduce)).TotalSeconds);
                    double itemTime = productItem.GetItem (0).time.TotalSeconds;
                    remainingTime = TimeSpan.FromSeconds(itemTime - seconds);
                } else if (building.HasGenerateItem ()) {
                    // A generated item's wait is its time minus the building's
                    // timeElapsedForProduce.
                    var elapsedTime = building.timeElapsedForProduce;
                    remainingTime = building.GetGenerateItem().time - elapsedTime;
                } else if (building.CanProduceCoin()) {
                    // For coins, the wait is increaseTime minus the time since the last
                    // collection. An increaseTime of 10 minutes, collected 4 minutes ago, leaves 6
                    // minutes.
                    var currentTime = TimeProvider.time;
                    var elapsedTime = currentTime - building.collectedAt;
                    UnityEngine.Debug.Log (building.increaseTime);
                    remainingTime = building.increaseTime - elapsedTime;
                }
            } else if (m_targetSkillBuilding != null) {
                BuildingModel building = m_targetSkillBuilding.buildingModel;
                // Skill buildings use the remaining active-skill time directly.
                remainingTime = building.activeSkillRemainings;
            } else {
                // Becomes negative once the target time has passed, which makes Update cancel.
                remainingTime = m_targetTime - TimeProvider.time;
            }
        }

        void SetButtonMessage() {
            // The gold price is derived from m_remain every frame, so it follows the shrinking
            // wait.
            this.buttonMessageOk = string.Format( GameString.GetString( Message.Common_msg.CONFIRM_BOOST ), PriceModel.TimeBoostGold( m_remain ).gold ) ;
        }

        protected void UseTicket() {
            // Routed through callback, so ticket handlers run after the hide unless
            // dontHideAutomatically is set.
            callback (m_onUseTicket);
        }

        public void SetActibeTicketButton( bool active )
        {
            // Assumes Foreground is a tk2dSlicedSprite. With the ticket button active, the height
            // grows from 210 to 293 to fit it; the width stays 356.
            this.m_ticketButton.SetActive(active);
            // チケットあるときは背景をちょっと大きく
            var fore = this.Foreground as tk2dSlicedSprite;
            fore.dimensions = active ? new Vector2(356, 293) : new Vector2(356, 210);
        }
    }
}
