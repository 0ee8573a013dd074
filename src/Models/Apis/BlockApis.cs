using President.Networking;

namespace President.Models.Apis
{
	/// <summary>
	/// Blocks the given user; the answer is the player's friend page after the change.
	/// </summary>
	[EntryPoint("/user-friends/block")]
	public class Block : Api<FriendUserModel>
	{
		[PostParam("userId")]
		protected int m_userId;

		public Block(int userId)
		{
			m_userId = userId;
		}
	}

	/// <summary>
	/// Lifts the block of the given user; the answer is the player's friend page after the change.
	/// </summary>
	[EntryPoint("/user-friends/cancel-block")]
	public class CancelBlock : Api<FriendUserModel>
	{
		[PostParam("userId")]
		protected int m_userId;

		public CancelBlock(int userId)
		{
			m_userId = userId;
		}
	}
}
