/*
 * Extends IMinimumUserModel with follow and follower flags, a region string and an area id.
 */
using UnityEngine;

namespace President.Models
{
	public interface IUserRelationshipModel : IMinimumUserModel {
		bool follow { get; }
		bool follower { get; }
		string region { get; }
		int areaId { get; }
	}
}
