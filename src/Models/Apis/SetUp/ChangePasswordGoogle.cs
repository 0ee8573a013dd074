/*
 * Same request as ChangePassword, with all three password strings handed unchanged to the base
 * constructor, but sent to /registers/change-pass-google.
 */
using President.Models;
using President.Networking;

namespace President.Models.Apis.SetUp
{
	[EntryPoint ("/registers/change-pass-google")]
	public class ChangePasswordGoogle : ChangePassword
	{
		public ChangePasswordGoogle (string current, string newPassword, string newConfirm) : base (current, newPassword, newConfirm)
		{
		}
	}
}
