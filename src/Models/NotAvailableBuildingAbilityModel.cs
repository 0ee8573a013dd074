/*
 * NotAvailableBuildingAbilityModel is the shared base for states in which a building cannot be
 * used, such as broken or repairable.
 */
using UnityEngine;

namespace President.Models
{
	// 利用できない状態
    public class NotAvailableBuildingAbilityModel : BuildingAbilityModel
    {
		public NotAvailableBuildingAbilityModel(){}
		public NotAvailableBuildingAbilityModel(System.DateTime start, System.DateTime complete, string hash) : base(start, complete, hash){}
	}
}
