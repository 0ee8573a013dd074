/*
 * Drives the building level-up screen. Entering takes the target building from SetUp, or else from
 * the grid selection, and falls back to InGameState when there is none. It then reads the next
 * level's definition and shows a panel whose view model raises upgrade, info and close events.
 * Upgrade checks whether the user can pay the next level's price and asks for confirmation when
 * battle points are spent. When items are short, it routes them through an item-purchase panel.
 * LevelUp then starts the level-up and returns to InGameState.
 */
using System.Linq;

using President.Models;
using President.Views;
using President.ViewModels;
using President.Grid;
using President.Models.Defs;

namespace President.App.MainStates{
    public class BuildingLevelUpState : PlayingState
    {
        BuildingModel m_building;
        LevelUpViewModel m_viewModel;
        /// <summary>
        /// Set once in EnterImpl; Upgrade reads its levelUpPrice, so Upgrade depends on EnterImpl
        /// having run first.
        /// </summary>
        BuildingParameterDef m_nextBuilding;


        public BuildingLevelUpState():base(){
            
        }
        

        public void SetUp(BuildingModel model){
            m_building = model;
        }


        protected override void EnterImpl(){

            // With no building from SetUp, the grid's current selection is used; with no
            // selection, the panel is never shown and the state moves straight to InGameState.
            if(m_building == null){
                var grid = GridInput.Instance.selectedBuilding;
                if(grid == null || grid.buildingModel == null){
                    Enter<InGameState>();
                    return;
                }
                m_building = grid.buildingModel;
            }
            

            var def = m_building.buildingParam;
            m_nextBuilding = def.GetNext();

            m_viewModel = new LevelUpViewModel(m_building, facade.currentUser);
            m_viewModel.OnClickUpgrade += Upgrade;
            m_viewModel.OnClickInfo += ShowBuildingInfo;
            m_viewModel.OnClose += Close;

            //パネル表示
            m_basePanel = panels.Show<PanelBuildingLevelUp>("BuildingLevelUpPanel",m_viewModel);
        }

        public override void OnBack()
        {
            if(!ViewPanelsHide()){
                Close();
            }
        }

        void ShowBuildingInfo()
        {
            // Looks up the next level again and shows the info window for that level, not for the
            // current building.
            var nextBuildDef = m_building.buildingParam.GetNext();
            var viewModel = new InfoWindowViewModel(nextBuildDef.GetTemporary());
            SingletonBehaviour<PanelManager>.Instance.Show<BasicPanel>("InfoWindowPanel", viewModel);
        }


        void Upgrade()
        {

            var user = facade.currentUser;
            var price = m_nextBuilding.levelUpPrice;
            var isPayable = user.IsPayable(price);
            // A true cast means the full price can be paid now.
            if (((bool)isPayable) == true)
            {
                var gui = SingletonBehaviour<PanelManager>.Instance;

                // When the price includes battle points, LevelUp runs only after the player
                // confirms on the panel.
                if (price.point > 0L)
                {
                    gui.Show<ConfirmGoldPanel>("ConfirmBPPanel", (p) =>
                    {
                        p.message = GameString.GetString(Message.Common_msg.CONFIRM_CONSUME_BP_FOR_LEVELUP);
                        p.goldCost = price.point;
                        p.currentGold = currentUser.battlePoint;
                        p.OnOk += () => {
                            LevelUp(price);
                        };
                    });
                }
                else
                {
                    LevelUp(price);
                }

            }
            else if (isPayable == President.Models.PayableResult.InsufficientCoin
             || isPayable == President.Models.PayableResult.InsufficientGold
             || isPayable == President.Models.PayableResult.InsufficientBattlePoint)
            {
                // Shortages of coin, gold or battle points cannot be bought here, so only a
                // message is shown.
                gameUI.ShowInsufficient(isPayable);
            }
            else
            {
                // Any other unpayable result is handled as missing items, which the player can buy
                // with gold.
                var gui = SingletonBehaviour<PanelManager>.Instance;

                if (price.point > 0L){
                    gui.Show<ConfirmGoldPanel>("ConfirmBPPanel", (p) =>
                    {
                        p.message = GameString.GetString(Message.Common_msg.CONFIRM_CONSUME_BP_FOR_LEVELUP);
                        p.goldCost = price.point;
                        p.currentGold = currentUser.battlePoint;
                        p.OnOk += () =>
                        {
                            // The items are removed from the price and bought separately. For
                            // example, 100 coin plus two items becomes 100 coin plus whatever gold
                            // the buy panel reports for those items.
                            var items = price.items.ToList();
                            var vbPrice = new PriceModel(0, 0, 0, items);
                            var finalPrice = price.Sub(vbPrice);
                            this.ShowBuyItemPanel(items, (goldPrice) =>
                            {
                                LevelUp(finalPrice.Add(goldPrice));
                            }, null);
                        };
                    });
                }
                else
                {
                    var items = price.items.ToList();
                    var vbPrice = new PriceModel(0, 0, 0, items);
                    var finalPrice = price.Sub(vbPrice);
                    this.ShowBuyItemPanel(items, (goldPrice) =>
                    {
                        LevelUp(finalPrice.Add(goldPrice));
                    }, null);
                }
            }
        }

        /// <summary>
        /// The price passed in may be the adjusted one from the item purchase, not the level's
        /// listed price.
        /// </summary>
        void LevelUp(PriceModel price){
            UserModel user = facade.currentUser;
            user.LevelUpStart(price, m_building);
            Close();
        }

        void Close()
        {
            Enter<InGameState>();
        }

    }
}
