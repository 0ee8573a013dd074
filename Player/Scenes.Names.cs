// Part of the Player: the panels a player names themself with, which Unity would read from their
// prefabs.
using System;
using System.Reflection;
using UnityEngine;

namespace President.Player
{
	public static partial class Scenes
	{
		/// <summary>
		/// The tutorial's name panel (an input button that opens the keyboard, and OK), the terms
		/// and rename panel (the input button, the agree toggle, and OK with the disabled OK that
		/// stands in for it until the player agrees), and the buttons that lead to it: the profile
		/// button of the settings and the change-name button of the profile. Each button sends its
		/// panel's method or its view model's command, as the prefabs' buttons do.
		/// </summary>
		static void RegisterNamePanels()
		{
			Engine.RegisterPrefab("Panels/InputNamePanel", go =>
			{
				Add(go, "President.Binders.BindingContext");
				var panel = Add(go, "President.Views.PanelInputName");
				if (panel == null) return;
				SendsTo(UIButton(go, "InputButton"), go, "OnInputName", 0);
				SendsTo(UIButton(go, "OkButton"), go, "OnOkName", -150);
				Wire(panel, panel, 0);
				UseUICamera(panel);
			});
			Engine.RegisterPrefab("Panels/InputPlayerName", go =>
			{
				Add(go, "President.Binders.BindingContext");
				var panel = Add(go, "PanelAgreement");
				if (panel == null) return;
				SendsTo(UIButton(go, "InputButton"), go, "OnInputName", 0);
				var ok = UIButton(go, "OkButton");
				var disabledOk = UIButton(go, "DisabledOkButton");
				SendsTo(ok, go, "OnOk", -300);
				SendsTo(disabledOk, go, "OnDisabledOk", -300);
				SetField(panel, "m_buttonOk", ok.GetComponent(FindType("Button", true)));
				SetField(panel, "m_buttonDisabledOk", disabledOk.GetComponent(FindType("Button", true)));
				// The agree toggle hands its new state to OnAgree.
				var agree = new GameObject("AgreeToggle");
				agree.transform.parent = go.transform;
				agree.transform.localPosition = new Vector3(0, -150, 0);
				agree.layer = LayerMask.NameToLayer("GameUI");
				agree.AddComponent<BoxCollider>().size = new Vector3(200, 80, 1);
				Add(agree, "ButtonToggle");
				var sender = agree.AddComponent<ToggleSender>();
				sender.receiver = go;
				sender.method = "OnAgree";
				Wire(panel, panel, 0);
				UseUICamera(panel);
			});
			Engine.RegisterPrefab("Panels/SetUpPanel", go => CommandPanel(go, "President.Views.PanelSetUp", "ProfileButton", "OnProfile"));
			Engine.RegisterPrefab("Panels/MyProfilePanel", go => CommandPanel(go, "PanelMyProfile", "ChangeNameButton", "OnChangeName"));
		}

		/// <summary>
		/// Places the button at height y on its panel and has its click call the receiver's method.
		/// </summary>
		static void SendsTo(GameObject button, GameObject receiver, string method, float y)
		{
			button.transform.localPosition = new Vector3(0, y, 0);
			var component = button.GetComponent(FindType("Button", true));
			component.GetType().GetMethod("InjectHandler", new[] { typeof(GameObject), typeof(string) }).Invoke(component, new object[] { receiver, method });
		}

		/// <summary>
		/// A panel with one button that sends a command to its view model.
		/// </summary>
		static void CommandPanel(GameObject go, string panelType, string button, string command)
		{
			Add(go, "President.Binders.BindingContext");
			var panel = Add(go, panelType);
			if (panel == null) return;
			var commander = Add(UIButton(go, button), "President.Binders.ClickCommander");
			commander.GetType().GetField("m_command", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(commander, command);
			Wire(panel, panel, 0);
			UseUICamera(panel);
		}
	}

	/// <summary>
	/// Hands the new state of the ButtonToggle on its object to receiver's method on each click.
	/// </summary>
	public class ToggleSender : MonoBehaviour
	{
		public GameObject receiver;
		public string method;

		void Awake()
		{
			var toggle = gameObject.GetComponent(Type.GetType("ButtonToggle, President"));
			var state = toggle.GetType().GetProperty("Toggle");
			toggle.GetType().GetEvent("OnClicked").AddEventHandler(toggle, (Action)(() => receiver.SendMessage(method, state.GetValue(toggle))));
		}
	}

	/// <summary>
	/// Hands the Button on its object to receiver's method on each click.
	/// </summary>
	public class ButtonSender : MonoBehaviour
	{
		public GameObject receiver;
		public string method;

		void Awake()
		{
			var button = gameObject.GetComponent(Type.GetType("Button, President"));
			button.GetType().GetEvent("OnClicked").AddEventHandler(button, (Action)(() => receiver.SendMessage(method, button)));
		}
	}
}
