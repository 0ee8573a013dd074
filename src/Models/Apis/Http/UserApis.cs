using System.Collections.Generic;
using President.Networking;

namespace President.Models.Apis
{
	/// <summary>
	/// Creates a user for this device and logs it in. The answer carries the new user's city and
	/// key; the user's token comes in the X-BRAROVIK-PRESIDENT-TOKEN header.
	/// </summary>
	[EntryPoint("/users/create")]
	public class CreateUser : Api<UserCreateResponse>
	{
		[PostParam("deviceId")]
		protected string m_deviceId;
		[PostParam("boot")]
		protected bool m_boot;

		public CreateUser(string deviceId, bool boot)
		{
			m_deviceId = deviceId;
			m_boot = boot;
		}
	}

	/// <summary>
	/// Logs the player (the token of the request headers) into their current city. boot marks the
	/// login of an application start, as opposed to a return from another city.
	/// </summary>
	[EntryPoint("/users/login")]
	public class Login : Api<SingleLoginModel>
	{
		[PostParam("boot")]
		protected bool m_boot;

		public Login(bool boot)
		{
			m_boot = boot;
		}

		/// <summary>
		/// A login sets the authorized clock from its answer.
		/// </summary>
		public override bool forceAdjustTime
		{
			get { return true; }
		}
	}

	/// <summary>
	/// Sends the actions the player ran, for the server to apply to its copy of the city.
	/// </summary>
	[EntryPoint("/user-actions/send")]
	public class SendAction : Api<None>
	{
		[PostParam("data")]
		protected ActionListModel m_list;
		[PostParam("multiAreaId")]
		protected int m_multiAreaId;

		public SendAction(ActionListModel list, int multiAreaId)
		{
			m_list = list;
			m_multiAreaId = multiAreaId;
		}
	}

	/// <summary>
	/// Tells the server the client dropped its master data as the login asked (defClear).
	/// </summary>
	[EntryPoint("/users/def-cleared")]
	public class DefCleared : Api<None>
	{
	}

	/// <summary>
	/// Today's login bonus, or none.
	/// </summary>
	[EntryPoint("/login-bonus/index")]
	public class LoginBonus : Api<LoginBonusModel>
	{
	}

	/// <summary>
	/// The player's event items (in a battle, those of the battle).
	/// </summary>
	[EntryPoint("/users/event-items")]
	public class UserEventItems : Api<EventItemResponseModel>
	{
		[PostParam("isMulti")]
		protected bool m_isMulti;

		public UserEventItems(bool isMulti)
		{
			m_isMulti = isMulti;
		}
	}

	/// <summary>
	/// The missions the player has now.
	/// </summary>
	[EntryPoint("/missions/index")]
	public class MissionList : Api<List<MissionModel>>
	{
	}
}
