/*
 * Finds a panel by name and disables every collider in it whose name starts with the target
 * string, registering each one with PanelUIColliderManager as a locked UI. Unknown panel names do
 * nothing.
 */
using UnityEngine;
using President.Models;
using President.Views;

namespace President.Tutorial.Defs
{
	[Describe("UI/パネル内の特定のUIを押せないようにする")]
	[SubClass(TutorialInstructionType.LOCK_PANEL_UI_SINGLE)]
	public class LockPanelUISingle : TutorialInstruction
	{
		//パネルの名前
		[SerializableField("panel")]
		private string m_panelName;

		//特定のUIの名前。StartsWithでチェックしてるのでその名前から始まるコライダーは
		//全てロックがかかります。
		[SerializableField("target")]
		private string m_target;
		public LockPanelUISingle()
		{
		}

		public override void Execute(TutorialController controller)
		{
			Panel targetPanel = null;
			// "GameUI" is special-cased to the GameUI singleton; every other name goes through
			// PanelManager.
			if(m_panelName == "GameUI")
			{
				targetPanel = GameUI.Instance;
			}
			else
			{
				targetPanel = PanelManager.Instance.GetPanel(m_panelName);
			}
		
			if (targetPanel != null)
			{
				// パネル内のコライダーのうち対象のものを無効化
				foreach (var touchCollider in targetPanel.GetComponentsInChildren<Collider>())
				{
					// An empty target matches every collider, because any string starts with the
					// empty string. A target of "Btn" would match "BtnOk" but not "Button".
					if(touchCollider.name.StartsWith(m_target))
					{
						PanelUIColliderManager.AddLockUI(touchCollider);
						touchCollider.enabled = false;
					}
				}
			}
		}
	}
}
