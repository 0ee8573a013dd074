/*
 * Confirmation panel for buying a building. Back and close only hide it. OK buys the building
 * currently selected in GridInput for the current user, then hides the panel.
 */
using UnityEngine;
using President.Models;
using President.Grid;
using President.ViewModels;

namespace President.Views
{
    public class PanelBuyBuilding : Panel
    {
        private void OnBack()
        {
            Hide();
        }

        private void OnClose()
        {
            Hide();
        }

        private void OnOk()
        {
            // The selection is read when OK is pressed, so whatever building is selected at that
            // moment is bought.
            var building = SingletonBehaviour<GridInput>.Instance.selectedBuilding.buildingModel;
            this.GetCurrentUser ().BuyBuilding (building);
            Hide();
        }
    }
}
