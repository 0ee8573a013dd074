/*
 * Scales a happening completion rate by the percent-up passive skills of all the user's boost
 * buildings. It then applies the rate to the area, marks the user dirty and runs a completion
 * action for the area.
 */
using System;
using System.Linq;
using UnityEngine;
using DateTime = System.DateTime;
using TimeSpan = System.TimeSpan;

namespace President.Models.Actions.Building.Happening
{
	internal static class InnerAreaHappeningCompleteActionExtension
	{
		public static InnerAreaHappeningCompleteAction CompleteInnerAreaHappening(this UserModel user, int rate)
		{
			// 技能による発生施設の収益割合の上昇
			int totalUpRate = (from p in user.buildings.innerAreaBoostPassiveSkills.GetAll().SelectMany(b => b.availablePassiveSkills).OfType<Skills.InnerAreaBoostPersentUpPassiveSkill>() select p.GetRate()).Sum();
			// Example: rate 50 with skill rates summing to 20 gives (100 + 20) * 50 = 6000.
			rate = (100 + totalUpRate) * rate;

			user.area.CompleteInnerAreaHappening(rate);

			user.SetDirty(true, true);

			var action = new InnerAreaHappeningCompleteAction(user.area);
			return UserActionExecutions.Execute(user, action);
		}
	}
}
