/*
 * A variant of the instant-completion skill that costs items. It pays m_price first, then takes
 * its camera and timing parameters from the item-needing skill definition. It then runs the same
 * context and operation path as its base. For a controllable user it also plays a coin effect at
 * the building's balloon.
 */
using System;
using System.Linq;

namespace President.Models
{
    [MultiPlayAction(false)]
    [PresidentAction(ActionType.BuildingSkill_completeBuildingRandomWithItem)]
    public class CompleteBuildingRandomWithItemAction : CompleteBuildingRandomAction
    {
        [SerializableField("price")]
        protected PriceModel m_price;

        public CompleteBuildingRandomWithItemAction()
        {
        }

        public CompleteBuildingRandomWithItemAction(BuildingModel building, BuildingModel targetModel, PriceModel price)
			: base(building, targetModel)
        {
            m_price = price;
        }

        public override bool ExecuteImpl(UserModel user)
        {
            var building = GetPrimaryValue(user.buildings);
            var skill = building.activeSkill as President.Models.Skills.CompleteBuildingRandomNeedItem;
            // Payment happens before the operation is scheduled. For a controllable user that
            // operation may run later through the context, but the price is already taken.
            user.Pay(m_price);
            BuildingModel m_targetBuilding = null;
            if (secondaryTarget.isValid) {
                m_targetBuilding = GetSecondaryValue(user.buildings);
            } else {
                m_targetBuilding = building;
            }
            Action invoke = () => SkillOperation(user, m_targetBuilding);
            InvokeWithContext(user, skill.skillParam.cameraTime, skill.skillParam.removeTime, building, m_targetBuilding, invoke);
            if (IsManageable(user)) {
                // The effect starts at the building's balloon root and shows the price's Reverse()
                // value.
                Singleton<CollectCoinEffect>.I.Shot(SingletonBehaviour<President.Grid.GridFacade>.Instance.Retrieve(building).balloonRoot.position, m_price.Reverse());
            }
            return true;
        }
    }

}
