/*
 * Looks up the target user by id, asks the session to invoke an event panel of the configured type
 * for that user, then executes each returned user action.
 */
using UnityEngine;
using President.Models;
using President.Models.Defs;

namespace President.Tutorial.Defs {
	[Describe("イベントパネル/指定して起動")]
	[SubClass(TutorialInstructionType.INVOKE_EVENT_PANEL)]
	public class InvokeEventPanelInstruction : TutorialInstruction {
		
		[SerializableField("userId","ターゲットユーザ")]
		private Models.Users.Ref m_user;

		[SerializableField("panelType","イベントパネルのタイプ")]
		private EventPanelType m_type;
		
		public InvokeEventPanelInstruction() {
		}

		public override void Execute(TutorialController controller) {

			var user = Session.current.RetrieveUser(m_user.id);
			var action = Session.current.InvokeEventPanel(user, m_type);
			// Each action runs against the session's own user, not the looked-up target. An empty
			// result executes nothing.
			foreach(var a in action) {
				UserActionExecutions.Execute(Session.current.user, a);
			}
		}
	}
}
