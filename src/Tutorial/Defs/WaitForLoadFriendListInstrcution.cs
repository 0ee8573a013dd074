/*
 * Waits for the friend panel's view model to finish loading; the view model is found through the
 * BindingContext on the panel named FriendPanel2.
 */
namespace President.Tutorial.Defs
{
	using UnityEngine;
	using System.Collections;
	using President.ViewModels;
	using President.Binders;
	using President.Views;
	//----------------------------------------------------------------------
	[SubClass(TutorialInstructionType.WAIT_FOR_LOAD_FRIEND_LIST)]
	[Describe("待機/フレンドリストのロードが終わるまで")]
	//----------------------------------------------------------------------
	public class WaitForLoadFriendListInstrcution
	: WaitableInstruction
	{
		//----------------------------------------------------------------------
		public WaitForLoadFriendListInstrcution()
		{
		}

		//----------------------------------------------------------------------
		public override IEnumerator Wait()
		{
			var panel = PanelManager.Instance.GetPanel("FriendPanel2");
			var binder = panel.GetComponent<BindingContext>();

			// If the panel has no BindingContext, the step ends immediately instead of waiting.
			if(binder != null)
			{
				// The view model is cast with as, so it must be a FriendViewModel for isLoading to
				// be read.
				var vm = binder.viewModel as FriendViewModel;
				// Yields frame by frame until loading has finished.
				while(vm.isLoading)
				{
					yield return 0;
				}
			}
		}
	}
}
