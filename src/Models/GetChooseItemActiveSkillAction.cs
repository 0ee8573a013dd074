/*
 * Grants a chosen item through a building skill, but not right away. ExecuteImpl wraps the grant
 * in a callback, passes it as the third argument of a SkillInvokeContext and emits SKILL_INVOKE,
 * so the item is added only when a listener runs that callback. When the inventory cannot hold the
 * full count, a multiplayer session fills the remaining capacity. A single-player session adds
 * nothing and increments user.notice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using President.Models.Defs;
using President.Grid;
using President.Models.Skills;


namespace President.Models {
	[PresidentAction(ActionType.BuildingSkill_chooseGetItem)]
	[MultiPlayAction(true)]
	public class GetChooseItemActiveSkillAction : ActiveSkillAction {
		[SerializableField("item")]
		protected ItemModel m_item;
		
		public GetChooseItemActiveSkillAction()
		{
		}

		public GetChooseItemActiveSkillAction(BuildingModel building, ItemModel item)
			: base(building)
		{
			m_item = item;
		}
		
		public override bool ExecuteImpl(UserModel user)
		{
			var building = GetValue(user.buildings);

			var afterMoney = new Action (() => {

				List<Reward> rewards = new  List<Reward>();

				ItemModel item;

				// Example: with capacity 50 and 45 held, choosing 10 fails this check; in
				// multiplayer 5 are added and the star effect below reports 5.
				var addable = user.items.Addable(m_item.item, (UInt32)m_item.Count);
				if( addable == false )
				{
					if( currentSession.isMulti == true )
					{
						item = new ItemModel( m_item.item, user.items.capacity - user.items.GetCount());
						user.items.Add(m_item.item, ((UInt32)user.items.capacity - (UInt32)user.items.GetCount()) );
					}
					else

					{
						item = new ItemModel( m_item.item, m_item.Count);
						user.notice++;
					}
				}
				else
				{
					item = new ItemModel( m_item.item, m_item.count);
					user.items.Add( m_item.item, (UInt32)m_item.count );
				}

				rewards.Add(new ItemReward{ item = item.item, value = (XorInt)item.count });


				// The !addable argument tells the effect that the grant was partial or withheld.
				ExpStarController.I.AddNormalProduceStar (GridFacade.GridToWorld(building.pos), item.count, item.item.id , false, false, !addable ,false,false);
			});

			var context = new SkillInvokeContext(building, null, afterMoney, null);

			user.Emit(UserModel.EventType.SKILL_INVOKE, context);
			return true;
		}
	}

	static class GetChooseItemActiveSkillActionExtensions {
		public static GetChooseItemActiveSkillAction GetChooseItemSkill(this IHasUserExecutor user, BuildingModel building, ItemModel item)
		{
			return user.Execute(new GetChooseItemActiveSkillAction(building, item));
		}
	}
}
