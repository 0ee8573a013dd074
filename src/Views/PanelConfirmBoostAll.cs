/*
 * Confirmation panel for boosting all buildings at once. When shown, it builds a
 * BoostAllCoinAction and puts its gold cost into the OK button text. It also shows the current
 * user's gold and the action's coin value.
 */
using UnityEngine;
using Message;
using President.Models;
using President.Grid;
using System.Linq;

namespace President.Views {
    class PanelConfirmBoostAll : PanelGeneralConfirm {
        [SerializeField]
        protected TextMeshHelper m_boostAllCoin;
        [SerializeField]
        protected TextMeshHelper m_remainingGold;

        BoostAllCoinAction m_boostAllAction;

        public BoostAllCoinAction boostAllAction{ get{ return this.m_boostAllAction; } }

        protected override void OnPanelShowing() {
            base.OnPanelShowing ();

            // 建物全部回収
            var building = SingletonBehaviour<GridFacade>.Instance.currentUser.buildings.GetHead ().First ();
            // The action is kept in m_boostAllAction so callers can read it through boostAllAction
            // after the panel has shown.
            m_boostAllAction = building.GetAllBoostAction(SingletonBehaviour<GridFacade>.Instance.currentUser);
            // Setting buttonMessageOk also hides the OK button's sprite, so the gold cost text
            // takes its place.
            this.buttonMessageOk = string.Format (GameString.GetString (Message.Common_msg.CONFIRM_BOOST), m_boostAllAction.gold);

            int remainingGold = SingletonBehaviour<GridFacade>.Instance.currentUser.gold;
            this.m_remainingGold.SetText (remainingGold.FormatNumericSeparatorForGameUI ());

            int boostAllCoin = m_boostAllAction.coin;
            this.m_boostAllCoin.SetText (boostAllCoin.FormatNumericSeparatorForGameUI ());
        }
    }
}
