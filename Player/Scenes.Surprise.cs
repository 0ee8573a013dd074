// Part of the Player: the login's surprise (the gold mine) and what its completion shows, the login
// bonus and login slot panels' parts and the battle panel's rooms, which Unity would read from their prefabs.
using System.Reflection;
using UnityEngine;

namespace President.Player
{
	public static partial class Scenes
	{
		static void RegisterSurprise()
		{
			// The gold mine: its BindingContext holds the SurpriseViewModel; one mine a facing, the
			// odd one flipped, of which the mine's side picks one.
			Engine.RegisterPrefab("Etc/SurpriseGoldMine", go =>
			{
				Add(go, "President.Binders.BindingContext");
				go.AddComponent<CommandButtons>().city = true;
				var type = FindType("President.Grid.GoldMine", true);
				var mines = System.Array.CreateInstance(type, 2);
				for (int i = 0; i < mines.Length; i++)
				{
					var mine = new GameObject("Mine" + i);
					mine.transform.parent = go.transform;
					mines.SetValue(mine.AddComponent(type), i);
				}
				SetField(Add(go, "President.Grid.SurpriseGoldMine"), "mines", mines);
				AddWired(go, "President.Grid.SurpriseGoldMine");
			});
			Engine.RegisterPrefab("Effects/ef_goldmine_complete", go => { });
			// The treasure box a dug-out mine turns into (SurpriseBase.ShowTreasureBox): the Animator
			// its opening triggers.
			Engine.RegisterPrefab("MapCharacter/Chara_Mob_P_Present_A_001", go => go.AddComponent<Animator>());
			// The opened surprise's message writes its text into every TextMesh under it.
			Engine.RegisterPrefab("Etc/SurpriseMessage", go => new GameObject("Text").AddComponent<TextMesh>().transform.parent = go.transform);
			Engine.RegisterPrefab("UI/PresentInsideItem", go => AddWired(go, "President.Grid.VisitorCapsuleInsideItem"));
			Engine.RegisterPrefab("Panels/LoginBonusPanel", LoginBonusPanel);
			Engine.RegisterPrefab("Panels/LoginSlotPanel", LoginSlotPanel);
			Engine.RegisterPrefab("Panels/BattlePanel", BattlePanel);
		}

		/// <summary>
		/// The battle panel: each room of a format (roomPanelForX) is bound to the room's view model
		/// with the buttons of its commands, and holds its BattleRoomForX, whose start animation
		/// plays a clip before the match goes on to the battle.
		/// </summary>
		static void BattlePanel(GameObject go)
		{
			Add(go, "President.Binders.BindingContext");
			var panel = Add(go, "PanelBattle");
			if (panel == null) return;
			foreach (var field in panel.GetType().GetFields())
			{
				if (!field.Name.StartsWith("roomPanelFor")) continue;
				var part = new GameObject(field.Name);
				part.transform.parent = go.transform;
				field.SetValue(panel, part);
				part.AddComponent<President.Binders.BindingContext>();
				part.AddComponent<CommandButtons>();
				var room = FindType("President.BattleRoom" + field.Name.Substring("roomPanel".Length), false);
				if (room == null) continue;
				AddWired(part, room.FullName);
				part.GetComponentInChildren<Animation>(true).clip = new AnimationClip { name = "StartBattle" };
			}
			Wire(panel, panel, 0);
			UseUICamera(panel);
		}

		/// <summary>
		/// The login bonus: the box and Penny it copies along the road (each GameObject field the
		/// panel copies, with the component its code takes from the copy), the sprites whose
		/// materials it tints, and the close button, which sends OnClose to the panel.
		/// </summary>
		static void LoginBonusPanel(GameObject go)
		{
			Add(go, "President.Binders.BindingContext");
			var panel = Add(go, "PanelLoginBonus");
			if (panel == null) return;
			foreach (var part in new[] { "presentBox:LoginBonusPresentBox", "pennyObj:LoginBonusPenny" })
			{
				var names = part.Split(':');
				var copied = new GameObject(names[0]);
				copied.transform.parent = go.transform;
				AddWired(copied, names[1]);
				SetField(panel, names[0], copied);
			}
			var close = UIButton(go, "closeButton");
			close.GetComponent<Button>().InjectHandler(go, "OnClose");
			SetField(panel, "closeButton", close);
			Wire(panel, panel, 0);
			foreach (var sprite in new[] { "archGroundSprite", "skySprite", "star" })
			{
				var field = panel.GetType().GetField(sprite, BindingFlags.Instance | BindingFlags.NonPublic);
				var value = field.GetValue(panel);
				(value as GameObject ?? ((Component)value).gameObject).AddComponent<MeshRenderer>();
			}
			UseUICamera(panel);
		}

		/// <summary>
		/// The login slot: the reel it stops (reel 0), which copies its bound chip for each face and
		/// spins up and stops along its curves.
		/// </summary>
		static void LoginSlotPanel(GameObject go)
		{
			Add(go, "President.Binders.BindingContext");
			var panel = Add(go, "Game.Scripts.UI.PanelLoginSlot");
			if (panel == null) return;
			var reel = new GameObject("reel");
			reel.transform.parent = go.transform;
			var chip = new GameObject("chip");
			chip.transform.parent = go.transform;
			var slotReel = Add(reel, "President.Grid.Slot.SlotReel");
			SetField(slotReel, "m_chip", chip.AddComponent<President.Binders.BindingContext>());
			SetField(slotReel, "m_startCurve", AnimationCurve.Linear(0, 0, 0.5f, 1));
			SetField(slotReel, "m_stopCurve", AnimationCurve.Linear(0, 1, 0.5f, 0));
			var reels = System.Array.CreateInstance(slotReel.GetType(), 1);
			reels.SetValue(slotReel, 0);
			SetField(panel, "m_reels", reels);
			Wire(panel, panel, 0);
			UseUICamera(panel);
		}
	}
}
