/*
 * Represents completing a shipping request on a building. The action carries a reference to the
 * shipping entry. Ship builds the action, passes it to UserActionExecutions.Execute and returns
 * the instance it built rather than the result of Execute.
 */
namespace President.Models
{
    /// <summary>
    /// 出荷依頼を完了する
    /// </summary>
    [PresidentAction(ActionType.Building_completeShipping)]
    public class FinishShippingAction : BuildingAction
    {
        [SerializableField("shippingHash")]
        protected CollectionManager<ShippingModel>.Ref m_shipping;

        public FinishShippingAction()
        {
        }

        public FinishShippingAction(BuildingModel building, ShippingModel shipping)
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

    static class FinishShippingActionExtensions
    {
        public static FinishShippingAction Ship(this IHasUserExecutor user, BuildingModel model, ShippingModel shipping, Features features = null)
        {
            FinishShippingAction act = new FinishShippingAction(model, shipping);
            UserActionExecutions.Execute(user, act);
            return act;
        }
    }
}
