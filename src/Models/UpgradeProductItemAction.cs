/*
 * Applies a list of product upgrades to a building. The only constructor sets nothing, so the list
 * arrives solely through the serialized field. ExecuteImpl applies the list inside a Modify scope
 * for the owning user, then refreshes the UI view model and marks the user dirty.
 */
using System.Collections.Generic;
using President.Models.Defs;

namespace President.Models
{
    [PresidentAction(ActionType.Product_upgrade)]
    public class UpgradeProductItemAction : BuildingAction
    {
        [SerializableField("productItems")]
        protected List<ProductUpgradeItemModel> m_products;


        public UpgradeProductItemAction() { }

        public override bool ExecuteImpl(UserModel user)
        {
            var building = this.GetValue(user.buildings);

            // Only the action's own user has the upgrades applied; the UI refresh and dirty mark
            // below run for every executing user.
            if (this.self.id == user.id)
            {
                using (user.buildings.Modify(building, true, BuildingModel.EventType.NONE))
                {
                    building.UpdateProduct(m_products);
                }
            }
            GameUI.Instance.viewModel.SetDirty();
            user.SetDirty(false, false);
            return true;
        }
    }
}
