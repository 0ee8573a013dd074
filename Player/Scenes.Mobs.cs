// Part of the Player: the map characters of the mobs, which Unity would read from their prefabs.
using System.Reflection;
using UnityEngine;

namespace President.Player
{
	public static partial class Scenes
	{
		/// <summary>
		/// MobController copies its mob prefab for each mob: a Mob over the box collider that the
		/// grid input's taps hit (the mob sizes it and turns it off as it hides). The mob copies its
		/// message and event prefabs and binds them through the BindingContext they carry; the
		/// message's box is a button over the UI, whose collider and Button it turns on as it speaks
		/// and off as it closes. The map characters that Mob loads from Resources (its
		/// TutorialModelPath) each carry the Animator that Mob.InitMob gives its animator controller.
		/// (And the mark of a trouble, which stands over a building as a mob's message does.)
		/// </summary>
		static void RegisterMobs()
		{
			Engine.RegisterPrefab("Player/MobMessage", go =>
			{
				Add(go, "President.Binders.BindingContext");
				var message = Add(go, "President.Grid.MobMessage");
				if (message == null) return;
				Wire(message, message, 0);
				var box = ((Transform)message.GetType().GetField("m_messageBox", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(message)).gameObject;
				box.layer = LayerMask.NameToLayer("GameUI");
				box.AddComponent<BoxCollider>().size = new Vector3(200, 80, 1);
				Add(box, "Button");
			});
			Engine.RegisterPrefab("Player/MobEvent", go => Add(go, "President.Binders.BindingContext"));
			Engine.RegisterPrefab("Player/Mob", go =>
			{
				go.layer = LayerMask.NameToLayer("Grid");
				go.AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
				var mob = Add(go, "President.Grid.Mob");
				if (mob == null) return;
				SetField(mob, "MessagePrefab", Resources.Load("Player/MobMessage", FindType("President.Grid.MobMessage", false)));
				mob.GetType().GetField("EventPrefab").SetValue(mob, Resources.Load("Player/MobEvent"));
				Wire(mob, mob, 0);
			});
			// A trouble's mark over its building (HappeningDef's effect, "FX/" and its file name, for
			// the placeholder data's three troubles): its TroubleEffect, whose panic bar prefab holds
			// the PanicBar (and its progress bar); its message is the template of the damage it shows.
			foreach (var effect in new[] { "effect_fire", "effect_disease", "effect_crime" })
			{
				Engine.RegisterPrefab("FX/" + effect, go =>
				{
					var trouble = Add(go, "President.Grid.TroubleEffect");
					if (trouble == null) return;
					var panic = new GameObject("ProgressPrefab");
					panic.transform.parent = go.transform;
					AddWired(panic, "President.Grid.PanicBar");
					SetField(trouble, "m_ProgressPrefab", panic);
					Wire(trouble, trouble, 0);
					var text = (Component)trouble.GetType().GetField("TextMessage", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(trouble);
					AddWired(text.gameObject, "TextMeshHelper");
					AddWired(text.gameObject, "President.Grid.TroubleDamageFont");
				});
			}
			// A railway depot's train (TrainController), whose cars it loads as map characters.
			Engine.RegisterPrefab("MapCharacter/MobTrain", go => Add(go, "President.Grid.MobTrain"));
			var mob = FindType("President.Grid.Mob", true);
			var paths = mob == null ? null : mob.GetField("TutorialModelPath", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null) as string[];
			foreach (var name in paths ?? new string[0])
			{
				Engine.RegisterPrefab("MapCharacter/" + name, go => go.AddComponent<Animator>());
			}
		}
	}
}
