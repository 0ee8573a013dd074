/*
 * Declares a request to /users/confirm-message with no posted fields, typed to return BirthModel.
 */
namespace President.Models.Apis
{
	[President.Networking.EntryPoint("/users/confirm-message")]
	public class SetChatConfirmMessage : President.Networking.Api<BirthModel>
    {

	}
}
