/*
 * Shows a mob's speech balloon through data binding. Refresh opens it once when the showDetail
 * target becomes true, fills every speech box with the message, and latches m_isSpeech so later
 * refreshes are ignored until Close. While open, Update moves the box under GameUI every frame at
 * the mob's screen position. Close moves it back and disables its input.
 */
using UnityEngine;
using System.Collections.Generic;
using President.Binders;
using President.ViewModels;

namespace President.Grid
{
	public class MobMessage : Binder
	{

		private const string TriggerTarget = "showDetail";
		private const string MessageTarget = "message";

		[SerializeField] private TextSpeechBox[] speechBoxs;

		[SerializeField] private Transform m_messageBox;

		private bool m_isSpeech;

		public override IEnumerable<string> GetTargets()
		{
			yield return TriggerTarget;
			yield return MessageTarget;
		}

		public override void Refresh()
		{
			if (m_isSpeech)
			{
				return;
			}

			var trigger = GetValue<bool>(TriggerTarget);
			if (!trigger)
			{
				return;
			}

			var message = GetValue<string>(MessageTarget);
			if (message == null)
			{
				message = string.Empty;
			}

			m_isSpeech = true;

			foreach (var box in speechBoxs)
			{
				// "<BR>" becomes a line break and "<CM>" becomes a comma before the text is shown.
				box.SetText(message.Replace("<BR>", "\n").Replace("<CM>", ","), true, false);
			}

			m_messageBox.transform.localPosition = Vector3.zero;

			var component = m_messageBox.GetComponentInChildren<CameraScreenEvent>();
			if (component != null)
			{
				component.FrameIn();
			}
		}

		public void Update()
		{
			var current = SingletonBehaviour<App.Main>.Instance.GetCurrentState();
			// The box is visible only in the mob-message and in-game app states.
			m_messageBox.gameObject.SetActiveWeak(current is App.MainStates.MobMessageState || current is App.MainStates.InGameState);

			if (m_isSpeech)
			{
				SetMessaePosition();
			}

		}

		private void SetMessaePosition()
		{
			// Converts the mob's world position to the grid camera's screen point, then to a
			// UI-camera world point at depth -100.
			Vector2 screenPos = SingletonBehaviour<GridCamera>.Instance.WorldToScreen(transform.position);
			Vector3 uiPos = SingletonBehaviour<Views.UICamera>.Instance.mainCamera.camera.ScreenToWorldPoint(screenPos);
			uiPos.z = -100;

			m_messageBox.transform.position = uiPos;
			m_messageBox.parent = GameUI.Instance.transform;
			m_messageBox.collider.enabled = true;
			m_messageBox.GetComponent<Button>().enabled = true;
		}

		protected void OnOK()
		{
			var viewModel = GetComponent<BindingContext>().viewModel as MobMessageViewModel;
			if (viewModel != null)
			{
				viewModel.OnOK();
			}
		}

		protected void OnCancel()
		{
			Close();
		}

		public void OnClose(bool force = false)
		{
			var viewModel = GetComponent<BindingContext>().viewModel as MobMessageViewModel;
			// Travel and help balloons stay open unless force is set.
			if (!force && viewModel != null)
			{
				// 移動関連は非表示に変更しない
				if (viewModel.isTravel || viewModel.isHelp)
				{
					return;
				}
			}

			Close();
		}

		private void Close()
		{
			var viewModel = GetComponent<BindingContext>().viewModel as MobMessageViewModel;

			if (viewModel != null)
			{
				viewModel.OnClose();
			}

			m_messageBox.parent = transform;
			m_messageBox.collider.enabled = false;
			m_messageBox.GetComponent<Button>().enabled = false;
			m_isSpeech = false;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			OnClose();
			if (m_messageBox != null)
			{
				// The box is destroyed explicitly because it may still be parented under GameUI
				// rather than under this object.
				Destroy(m_messageBox.gameObject);
			}
		}
	}
}
