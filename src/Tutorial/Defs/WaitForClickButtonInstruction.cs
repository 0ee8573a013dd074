/*
 * Waits until the last clicked button has the configured name. Then, if a panel was named, it
 * re-enables every UI element that PanelUIColliderManager had locked. The manager's lock state is
 * reset either way.
 */
namespace President.Tutorial.Defs
{
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;
	using President.Models;
	using President.Views;
	//----------------------------------------------------------------------
	[SubClass(TutorialInstructionType.WAIT_FOR_TOUCH_UI_BUTTON)]
	[Describe("待機/ボタンをタップ")]
	//----------------------------------------------------------------------
	public class WaitForClickButtonInstruction
	: WaitableInstruction
	{
		//----------------------------------------------------------------------
		[Optional]
		[SerializableField("panel", "指定パネルのUI全アンロック")]
		private string m_panelName;

		[SerializableField("buttonName")]
		private string m_button = string.Empty;

		//----------------------------------------------------------------------
		public WaitForClickButtonInstruction()
		{
		}

		//----------------------------------------------------------------------
		public override IEnumerator Wait()
		{
			Panel panel = null;
			if(m_panelName != string.Empty)
			{
				// The name "GameUI" is resolved through GameUI.Instance rather than through the
				// panel manager.
				if(m_panelName == "GameUI")
				{
					panel = GameUI.Instance;
				}
				else
				{
					panel = PanelManager.Instance.GetPanel(m_panelName);
				}
			}

			// Keeps waiting while nothing has been clicked, or while the last click was on a
			// button with a different name.
			while(ButtonBase.LastClickButton == null || (ButtonBase.LastClickButton != null && ButtonBase.LastClickButton.name != m_button))
			{
				yield return 0;
			}

			if(panel != null)
			{
				foreach (var ui in PanelUIColliderManager.GetLockUIList())
				{
					if(ui != null)
					{
						ui.enabled = true;
					}
				}
			}

			PanelUIColliderManager.Reset();

			// One more frame passes after the reset before the step ends.
			yield return 0;
		}
	}
}
