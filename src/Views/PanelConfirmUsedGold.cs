/*
 * Gold-spend confirmation with two modes chosen by the Initalize overloads. The fixed-price mode
 * shows one gold cost. The countdown mode subtracts frame time each Update, redraws the time and
 * its gold cost, and cancels when the time runs out. Both modes show the current user's gold once,
 * at initialisation.
 */
using UnityEngine;
using System;
using Message;
using President.Models;
using President.Grid;

namespace President.Views {
    public class PanelConfirmUsedGold : PanelGeneralConfirm {
        [SerializeField]
        private TextMesh m_remainingTimeText;
        [SerializeField]
        private TextMesh m_userGoldText;

        private TimeSpan m_remainingTime = TimeSpan.Zero;
        /// <summary>
        /// Set only by the TimeSpan overload. When true, Update runs the per-frame countdown.
        /// </summary>
        private bool countUp = false;

        protected override void Update ()
        {
            base.Update ();

            if(countUp)
            {
                // Counts down by Time.deltaTime, so time passing while Update does not run is
                // never subtracted.
                m_remainingTime -= TimeSpan.FromSeconds(Time.deltaTime);
                if(m_remainingTime > TimeSpan.Zero)
                {
                    SetRemainingTime();
                    SetButtonMessage();
                }
                else
                {
                    // Reaching zero or below cancels through the shared callback, firing OnCancel.
                    Cancel();
                }
            }
        }

        public void Initalize(PriceModel price)
        {
            countUp = false;

            this.buttonMessageOk = string.Format( GameString.GetString( Message.Common_msg.CONFIRM_BOOST ), price.gold );
            // The time text is hidden only in fixed-price mode.
            m_remainingTimeText.gameObject.SetActive(false);

            SetRemainingGold();
        }

        /// <summary>
        /// The ref parameter is only read; the caller's TimeSpan is copied and never changed. In
        /// this mode the OK text is first set on the next Update.
        /// </summary>
        public void Initalize(ref TimeSpan time)
        {
            countUp = true;

            m_remainingTime = time;

            SetRemainingGold();
        }

        void SetRemainingGold()
        {
            string format = GameString.GetString(Message.Common_msg.CONFIRM_BUILD_BOOST_GOLD_REAMINING);
            m_userGoldText.SetText(string.Format(format, SingletonBehaviour<GridFacade>.Instance.currentUser.gold));
        }

        void SetRemainingTime()
        {
            // Adds the span to DateTime tick 0 and formats the clock time. 1 h 2 min 3 s shows
            // 01:02:03, and spans of a day or more wrap, so 25 h shows 01:00:00.
            m_remainingTimeText.SetText( new DateTime( 0 ).Add( m_remainingTime ).ToString( "HH:mm:ss" ) );
        }
        void SetButtonMessage()
        {
            // The price is recomputed from the shrinking remaining time, so the cost drops as the
            // countdown runs.
            this.buttonMessageOk = string.Format( GameString.GetString( Message.Common_msg.CONFIRM_BOOST ), PriceModel.TimeBoostGold( m_remainingTime ).gold );
        }
    }
}
