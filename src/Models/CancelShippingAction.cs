/*
 * Represents cancelling a shipping request on a building. The action carries a reference to the
 * shipping entry. CancelShip builds the action, passes it to UserActionExecutions.Execute and
 * returns the instance it built rather than the result of Execute.
 */
namespace President.Models
{
    /// <summary>
    /// 出荷依頼をキャンセルする
    /// </summary>
    [PresidentAction(ActionType.Building_cancelShipping)]
    public class CancelShippingAction : BuildingAction
    {
        [SerializableField("shippingHash")]
        protected CollectionManager<ShippingModel>.Ref m_shipping;

        public CancelShippingAction()
        {
        }

        public CancelShippingAction(BuildingModel building, ShippingModel shipping)
        : base(building)
        {
            m_shipping = new CollectionManager<ShippingModel>.Ref(shipping);
        }

        /// <summary>
        /// Changes no local state and reports success.
        /// </summary>
        public override bool ExecuteImpl(UserModel user)
        {
            return true;
        }
    }

    static class CancelShippingActionExtensions
    {
        public static CancelShippingAction CancelShip(this IHasUserExecutor user, BuildingModel model, ShippingModel shipping, Features features = null)
        {
            CancelShippingAction act = new CancelShippingAction(model, shipping);
            UserActionExecutions.Execute(user, act);
            return act;
        }
    }
}
