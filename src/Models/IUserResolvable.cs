/*
 * Two contracts that look up per-user data by Users.Ref or UserModel; the plain form yields
 * building lists, and the generic form yields a T that must be a class implementing
 * IUserBuildingIndexer.
 */
using System.Collections.Generic;
using UnityEngine;

namespace President.Models
{
	public interface IUserResolvable : IUserBuildingIndexer
	{
		List<BuildingModel> this [Users.Ref user] { get; }
		List<BuildingModel> this [UserModel user] { get; }
	}

	public interface IUserResolvable<T> : IUserBuildingIndexer where T : class,IUserBuildingIndexer
	{
		T this [Users.Ref user]{ get; }
		T this [UserModel user]{ get; }
	}
}
