using System.Collections.Generic;
using President.Networking;

namespace President.Models.Apis
{
	/// <summary>
	/// The player's friend page: follows, followers and the related counts.
	/// </summary>
	[EntryPoint("/user-friends/index")]
	public class FriendList : Api<FriendUserModel>
	{
	}

	/// <summary>
	/// length users the player follows, from offset on.
	/// </summary>
	[EntryPoint("/user-friends/follows")]
	public class FollowList : Api<UserMinListModel>
	{
		[PostParam("offset")]
		protected int m_offset;
		[PostParam("length")]
		protected int m_length;

		public FollowList(int offset, int length)
		{
			m_offset = offset;
			m_length = length;
		}
	}

	/// <summary>
	/// length users following the player, from offset on.
	/// </summary>
	[EntryPoint("/user-friends/followers")]
	public class FollowerList : Api<UserMinListModel>
	{
		[PostParam("offset")]
		protected int m_offset;
		[PostParam("length")]
		protected int m_length;

		public FollowerList(int offset, int length)
		{
			m_offset = offset;
			m_length = length;
		}
	}

	/// <summary>
	/// Users the server recommends to follow.
	/// </summary>
	[EntryPoint("/user-friends/recommend")]
	public class RecommendUserList : Api<UserMinListModel>
	{
	}

	/// <summary>
	/// The public data of the given users.
	/// </summary>
	[EntryPoint("/user-friends/users")]
	public class UsersInfo : Api<UserMinListModel>
	{
		[PostParam("userIds")]
		protected List<int> m_userIds;

		public UsersInfo(List<int> userIds)
		{
			m_userIds = userIds;
		}
	}

	[EntryPoint("/user-friends/follow")]
	public class Follow : Api<FriendUserModel>
	{
		[PostParam("userId")]
		protected int m_userId;

		public Follow(int userId)
		{
			m_userId = userId;
		}
	}

	[EntryPoint("/user-friends/unfollow")]
	public class Unfollow : Api<FriendUserModel>
	{
		[PostParam("userId")]
		protected int m_userId;

		public Unfollow(int userId)
		{
			m_userId = userId;
		}
	}

	/// <summary>
	/// Gives a "good" to the city being visited.
	/// </summary>
	[EntryPoint("/user-friends/good")]
	public class Good : Api<UpdateModel>
	{
		[PostParam("userId")]
		protected int m_userId;

		public Good(int userId)
		{
			m_userId = userId;
		}
	}

	/// <summary>
	/// Sends one of the player's items to another user as a present.
	/// </summary>
	[EntryPoint("/user-friends/present-item")]
	public class PresentItem : Api<None>
	{
		[PostParam("userId")]
		protected int m_userId;
		[PostParam("itemId")]
		protected int m_itemId;

		public PresentItem(int userId, int itemId)
		{
			m_userId = userId;
			m_itemId = itemId;
		}
	}

	/// <summary>
	/// Collects the rewards of a visitor's message. itemKind is the matryoshka kind (-1 for none)
	/// and itemNumOffset what its completed form adds.
	/// </summary>
	[EntryPoint("/mob-messages/reward")]
	public class MessageReward : Api<RewardWithEventModel>
	{
		[PostParam("messageId")]
		protected int m_messageId;
		[PostParam("isMulti")]
		protected bool m_isMulti;
		[PostParam("itemKind")]
		protected int m_itemKind;
		[PostParam("itemNumOffset")]
		protected int m_itemNumOffset;

		public MessageReward(int messageId, bool isMulti, int itemKind, int itemNumOffset)
		{
			m_messageId = messageId;
			m_isMulti = isMulti;
			m_itemKind = itemKind;
			m_itemNumOffset = itemNumOffset;
		}
	}
}
