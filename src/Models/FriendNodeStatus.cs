/*
 * NONE is the only member, so every value of the type equals the default value 0.
 */
namespace President.Models {
	
	public enum FriendNodeStatus {
		NONE,
	}
}
