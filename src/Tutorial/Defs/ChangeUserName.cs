/*
 * Puts a temporary display name into the game UI's view model and marks the view model dirty, so
 * the UI shows that name until ResetUserName clears it.
 */
using UnityEngine;
using President.Models;
using President.Grid;

namespace President.Tutorial.Defs
{
	[Describe("UI/表示上のユーザー名を変更する")]
	[SubClass(TutorialInstructionType.CHNAGE_USER_NAME)]
	public class ChangeUserName : TutorialInstruction
	{
        [SerializableField("name")]
        protected string Name;
		public ChangeUserName()
		{
		}
		
		public override void Execute(TutorialController controller)
		{
            GameUI.Instance.viewModel.TempUserName = Name;
            GameUI.Instance.viewModel.SetDirty();
		}
	}
}
