/*
 * Social screen view model whose close command does nothing by default.
 */
using President.Models;

namespace President.ViewModels
{
	public class SocialViewModel : ViewModel
	{
        public Command OnClose = ()=>
        {

        };
		public SocialViewModel(UserModel user)
		{
		}
	}
}
