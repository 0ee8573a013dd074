/*
 * Obsolete buyout panel. It captures the building selected in GridInput when the component wakes.
 * On StartBuyout it asks the current user from GridFacade to buy that building out, then hides.
 */
using System;
using Message;
using President.Models;
using President.Grid;
using President.ViewModels;

namespace President.Views
{
    [UnselectGrid]
    [IgnoreWhenNotReady]
    [System.Obsolete]
    public class PanelBuyout : BasicPanel
    {
        BuildingModel selectedBuilding;

        void Awake()
        {
            // The selection is read only once, at Awake. A later change of selection does not
            // reach StartBuyout.
            selectedBuilding = SingletonBehaviour<GridInput>.Instance.selectedBuilding.buildingModel;
        }

        protected override void OnPanelShowing()
        {
        }

        // 買収開始
        public void StartBuyout()
        {
            SingletonBehaviour<GridFacade>.Instance.currentUser.Buyout (selectedBuilding);
            Hide ();
        }
    }
}
