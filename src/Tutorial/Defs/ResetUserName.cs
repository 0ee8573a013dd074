/*
 * Clears the temporary display name set by ChangeUserName and marks the view model dirty, so the
 * normal name shows again.
 */
using UnityEngine;
using President.Models;
using President.Grid;

namespace President.Tutorial.Defs
{
	[Describe("UI/表示上のユーザー名を元に戻す")]
	[SubClass(TutorialInstructionType.RESET_USER_NAME)]
	public class ResetUserName : TutorialInstruction
	{
		public ResetUserName()
		{
		}
		
		public override void Execute(TutorialController controller)
		{
            GameUI.Instance.viewModel.TempUserName = null;
            GameUI.Instance.viewModel.SetDirty();
		}
	}
}
