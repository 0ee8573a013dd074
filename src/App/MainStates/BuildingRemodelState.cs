/*
 * Shows the remodel panel for a building and maps its view-model events to user actions. Delivery
 * pays a price, develop starts a development, boost is handed to gameUI, and complete finishes the
 * development and closes the screen. The building comes from Setup or from the grid selection. An
 * optional completed remodel is passed to the view model so it can be shown as cleared.
 */
using System.Linq;

using President.Models;
using President.Grid;
using President.Views;
using President.ViewModels;

namespace President.App.MainStates{
    public class BuildingRemodelState : PlayingState
    {
        BuildingModel m_building;
        BuildingRemodelViewModel m_viewModel;
        /// <summary>
        /// Optional; when it is set at entry, the view model marks this remodel as cleared.
        /// </summary>
        BuildingRemodelModel m_completeRemodel;
        
        public BuildingRemodelState():base(){
            
        }

        public void Setup(BuildingModel build, BuildingRemodelModel completeRemodel = null){
            m_building = build;
            m_completeRemodel = completeRemodel;
        }

        protected override void EnterImpl(){
            // Without Setup, the grid selection is used; with no selection, the state returns to
            // InGameState without a panel.
            if(m_building == null){
                var grid = GridInput.Instance.selectedBuilding;
                if(grid == null || grid.buildingModel == null){
                    Enter<InGameState>();
                    return;
                }
                m_building = grid.buildingModel;
            }
            
            m_viewModel = new BuildingRemodelViewModel(m_building, Session.current.user);
            m_viewModel.OnRemodelDelivery += OnRemodelDelivery;
            m_viewModel.OnRemodelDevelop += OnRemodelDevelop;
            m_viewModel.OnRemodelDevelopBoost += OnRemodelDevelopBoost;
            m_viewModel.OnRemodelDevelopComplete += OnRemodelDevelopComplete;
            m_viewModel.OnRequestClose += Close;

            if (m_completeRemodel != null){
                m_viewModel.SetClearRemodel(m_completeRemodel);
            }

            //パネル表示
            m_basePanel = panels.Show<BasicPanel>("BuildingRemodelPanel", m_viewModel);
            
        }

        public override void OnBack()
        {
            if(!ViewPanelsHide()){
                Close();
            }
        }

        void OnRemodelDevelop(BuildingRemodelModel remodel){
            // Only one remodel per building may be in development. While any is developing, an
            // alert is shown instead.
            if (m_building.remodels.Any(x => x.isdeveloping == true) == false)
            {
                Singleton<SoundManager>.I.PlaySE("031_e_coin_time_crunch");
                currentUser.RemodelDevelopStart(remodel, m_building);
            }
            else
            {
                gameUI.ShowAlertDialog(GameString.GetString(Message.Common_msg.REMODEL_OTHER_DEVELOPPING), () => { });
            }
        }


        void OnRemodelDevelopBoost(BuildingRemodelModel remodel)
        {
            gameUI.RemodelDevelopBoostBuilding(m_building, remodel);
        }

        /// <summary>
        /// Closes straight after completing, so the panel is not shown again for this building.
        /// </summary>
        void OnRemodelDevelopComplete(BuildingRemodelModel remodel){
            currentUser.RemodelDevelopComplete(remodel, m_building);
            Close();
        }

        void OnRemodelDelivery(BuildingRemodelModel remodel, PriceModel price){
            var isPayable = currentUser.IsPayable(price);
            // The price is checked before paying; a shortfall shows the insufficient message
            // instead.
            if ((bool)isPayable)
            {
                Singleton<SoundManager>.I.PlaySE("027_tap_bcoin_get");
                currentUser.RemodelDelivery(remodel, price, m_building);
            }
            else
            {
                gameUI.ShowInsufficient(isPayable);
            }
            // Runs whether or not the delivery happened, so the panel refreshes its displayed
            // state either way.
            m_viewModel.SetDirty();
        }

        void Close()
        {
            Enter<InGameState>();
        }

    }
}
