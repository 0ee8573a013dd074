/*
 * RepairableAbilityModel is an unavailable state with no scheduled end. Both its stored and
 * reported completion time are DateTimeUtil.Never.
 */
using UnityEngine;

namespace President.Models
{
	public class RepairableAbilityModel : NotAvailableBuildingAbilityModel
	{
		public RepairableAbilityModel(){}
		public RepairableAbilityModel(System.DateTime start, string hash) : base(start, DateTimeUtil.Never, hash){}

		public override System.DateTime completedAt
		{
			get { return DateTimeUtil.Never; }
		}
	}
}
