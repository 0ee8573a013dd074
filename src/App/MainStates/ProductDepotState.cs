/*
 * Shows the product depot panel with a storage view model built from the current user. It returns
 * to InGameState when the panel asks to close, when back finds no view panel to hide, or after an
 * item is used, which first opens the product-use UI.
 */
using President.Common;
using President.Grid;
using President.ViewModels;
using UnityEngine;
using President.Views;

namespace President.App.MainStates
{
    public class ProductDepotState : InGameState
    {
        protected override void EnterImpl()
        {
            var vm = new StorageViewModel(facade.currentUser);
            vm.OnRequestClose += Close;

            // Only entries that are StorageItemViewModel get the use handler; other entries in
            // vm.items are shown without one.
            foreach (var item in vm.items)
            {
                var storageItem = item as StorageItemViewModel;
                if (storageItem != null)
                {
                    storageItem.OnUseItem += OnUse;
                }
            }

            m_basePanel = panels.Show<PanelStorageItem>("ProductDepotPanel", vm);
        }

        public override void OnBack()
        {
            if (!ViewPanelsHide())
            {
                Close();
            }
        }

        void OnUse(Models.ItemModel item)
        {
            GameUI.Instance.ShowProductUse(item);
            Close();
        }

        void Close()
        {
            Enter<InGameState>();
        }
    }
}
