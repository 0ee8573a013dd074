// Part of the Player: the roulette's manager, stage, logos and result background, which Unity
// would read from their prefabs (blank art, blank animations), and the chat of a visit.
using UnityEngine;

namespace President.Player
{
	public static partial class Scenes
	{
		static void RegisterGacha()
		{
			// The manager: the plane it draws the captured city on (a renderer it tints), with its
			// cameras, blur and anchors as the wiring leaves them.
			Engine.RegisterPrefab("Common/GachaManager", go =>
			{
				var manager = Add(go, "President.GachaManager");
				if (manager == null) return;
				Wire(manager, manager, 0);
				var plane = (GameObject)manager.GetType().GetField("capturedImageRenderingPlane", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(manager);
				plane.AddComponent<MeshRenderer>();
			});
			// The stage: its reveal animation, and the parts the manager finds by name: the camera
			// whose animation's events it receives, and item_fix, where the won building stands,
			// drawn with the material it shows the won item's icon on. The animations hold no clip
			// (blank), so they end at once and send no events.
			Engine.RegisterPrefab("Gacha/Prefabs/Gacha_all", go =>
			{
				AddWired(go, "President.GachaAll");
				GachaCamera(go);
				var fix = new GameObject("item_fix");
				fix.transform.parent = go.transform;
				fix.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { name = "mat_item_fix" };
			});
			// The result's background: its camera, the camera below it that draws it, and the six
			// items around it, drawn with the materials the manager shows the won item's icon on.
			Engine.RegisterPrefab("Gacha/Prefabs/Gacha_result_loop", go =>
			{
				var camera = new GameObject("Main Camera");
				camera.transform.parent = GachaCamera(go).transform;
				camera.AddComponent<Camera>();
				for (int i = 1; i <= 6; i++)
				{
					var item = new GameObject("item0" + i);
					item.transform.parent = go.transform;
					item.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { name = "mat_item0" + i };
				}
			});
			// The get and rare logos play the animation below them.
			foreach (var logo in new[] { "Gacha/Prefabs/Gacha_get", "Gacha/Prefabs/Gacha_rare" })
			{
				Engine.RegisterPrefab(logo, go => go.AddComponent<Animation>());
			}
			Engine.RegisterPrefab("Common/GachaResult", go => AddWired(go, "President.GachaResult"));
			// The result panel: the specialist's picture (a renderer it hides or textures), the
			// building groups, and the retry and back buttons, whose receiver GachaResult sets to
			// itself: they call its OnClickRetry and OnClickExit. The retry button lies in the row
			// the panel shows only when a retry is offered.
			Engine.RegisterPrefab("Panels/GachaResultPanel", go =>
			{
				Add(go, "President.Binders.BindingContext");
				var panel = Add(go, "President.GachaResultPanel");
				if (panel == null) return;
				SetField(panel, "retryButtonRoot", Part(go, "retryButtonRoot"));
				foreach (var button in new[] { "retryButton:OnClickRetry:-350", "backButton:OnClickExit:-450" })
				{
					var part = button.Split(':');
					var made = UIButton(part[0] == "retryButton" ? Part(go, "retryButtonRoot") : go, part[0]);
					made.transform.localPosition = new Vector3(0, float.Parse(part[2]), 0);
					var component = made.GetComponent(FindType("Button", true));
					component.GetType().GetField("Method").SetValue(component, part[1]);
					SetField(panel, part[0], component);
				}
				Part(go, "specialistImage").AddComponent<MeshRenderer>();
				SetField(panel, "specialistImage", Part(go, "specialistImage"));
				// The single and the multiple result each lie in a group of their own, which the
				// panel hides for the other.
				foreach (var root in new[] { "buildingRoot", "multipleBuildingRoot" })
				{
					SetField(panel, root, Part(go, root.Replace("Root", "Group") + "/" + root));
				}
				Wire(panel, panel, 0);
				UseUICamera(panel);
			});
		}

		/// <summary>
		/// The chat of a visit: a part of the HUD (GameUI, the panel whose touches reach its
		/// buttons), which the scene's FriendSocialManager names: the log as the wiring leaves it,
		/// its scroll area behind, and its input form, a button that calls OnInputMessage (the
		/// keyboard, or the templates for a player kept to them), in the screen's bottom corner.
		/// </summary>
		static void ChatLog(GameObject gameUI)
		{
			var managerType = FindType("President.Networking.FriendSocialManager", true);
			if (gameUI == null || managerType == null) return;
			var log = new GameObject("FriendMessageLog");
			log.SetActive(false);
			log.transform.parent = gameUI.transform;
			var component = Add(log, "FriendMessageLog");
			if (component == null) return;
			Wire(component, component, 0);
			SetField((Component)UnityEngine.Object.FindObjectOfType(managerType), "m_friendMessageLog", component);
			SendsTo(UIButton(log, "Input Form"), log, "OnInputMessage", -500);
			log.transform.Find("Input Form").localPosition += new Vector3(265, 0, 0);
			((Component)component.GetType().GetField("scrollCollider", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(component)).transform.localPosition = new Vector3(0, 0, 1);
			log.SetActive(true);
		}

		/// <summary>
		/// A stage's animated camera, whose animation events go on through its listener and whose
		/// keyed scale its converter applies to the camera it is given.
		/// </summary>
		static GameObject GachaCamera(GameObject stage)
		{
			var camera = new GameObject("gacha_camera");
			camera.transform.parent = stage.transform;
			camera.AddComponent<Animation>();
			Add(camera, "AnimationEventListener");
			Add(camera, "MayaCameraConverter");
			return camera;
		}
	}
}
