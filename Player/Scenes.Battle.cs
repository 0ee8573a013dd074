// Part of the Player: what the prefabs of a PvP battle hold (the battle HUD's rank tabs, ...),
// which Unity would read from those prefabs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using President.Binders;
using UnityEngine;

namespace President.Player
{
	public static partial class Scenes
	{
		static readonly Dictionary<Type, HashSet<Type>> s_takes = new Dictionary<Type, HashSet<Type>>();
		static readonly Dictionary<Type, List<KeyValuePair<MemberInfo, byte>>> s_named = new Dictionary<Type, List<KeyValuePair<MemberInfo, byte>>>();
		static bool s_prefab;

		static void RegisterBattle()
		{
			// The result of a battle against the computer's mayors, with the places of its rewards.
			Engine.RegisterPrefab("Panels/PvPResultNpcMultiPanel", go =>
			{
				Add(go, "President.Binders.BindingContext");
				var panel = Add(go, "President.PanelResultNpcMulti");
				if (panel == null) return;
				Wire(panel, panel, 0);
				UseUICamera(panel);
			});
			// The result of a team battle and of the bet PvP's replay: each side's five score rows, a bar with its
			// number (people, coin, area) and a text (flags, buy-out).
			Engine.RegisterPrefab("Panels/PvPResultTeamMultiPanel", go =>
			{
				Add(go, "President.Binders.BindingContext");
				var panel = Add(go, "President.PanelResultTeamMulti");
				if (panel == null) return;
				foreach (var side in new[] { "m_teamLScore", "m_teamRScore" })
				{
					var rows = new GameObject[5];
					for (var i = 0; i < rows.Length; i++)
					{
						rows[i] = new GameObject(side + i);
						rows[i].transform.parent = go.transform;
						if (i < 3) AddWired(rows[i], "ProgressBar");
						if (i < 3) rows[i].AddComponent<tk2dTextMesh>();
						else rows[i].AddComponent<TextMesh>();
					}
					SetField(panel, side, rows);
				}
				Wire(panel, panel, 0);
				// The totals' texts and the player's total's particles, which its code takes unchecked.
				Func<string, GameObject> part = name => (GameObject)panel.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel);
				part("m_teamLTotalScoreText").AddComponent<tk2dTextMesh>();
				part("m_teamRTotalScoreText").AddComponent<tk2dTextMesh>();
				part("m_personalTotalResult").AddComponent<ParticleRenderer>();
				UseUICamera(panel);
			});
			// The podium of a battle between players: a place for each of its players (four at
			// most, one a building colour), where the result stands their visitors.
			Engine.RegisterPrefab("Panels/PvPResultPodiumPanel", go =>
			{
				Add(go, "President.Binders.BindingContext");
				var panel = Add(go, "President.PanelResultPodium");
				if (panel == null) return;
				var places = new Transform[4];
				for (var i = 0; i < places.Length; i++)
				{
					places[i] = new GameObject("place" + i).transform;
					places[i].parent = go.transform;
				}
				SetField(panel, "modelParents", places);
				Wire(panel, panel, 0);
				UseUICamera(panel);
			});
		}

		/// <summary>
		/// A part that the wiring makes: a component whose code binds a view model through the
		/// BindingContext of its own object (PvPRankTab), or writes through the TextMesh there
		/// (TextMeshHelper, whose `textMesh` its callers read unchecked: the podium's names), gets
		/// it, as its prefab would hold; a prefab (a field named ...Prefab) or a binder
		/// (MultiPlayLogWindowBinder, which its prefab holds whole, with its scroller) whose parts
		/// lie deeper than the wiring goes has them wired as a scene object's (not those of prefabs
		/// or binders within it).
		/// </summary>
		static void PrefabPart(Component c, string field, int depth)
		{
			foreach (var own in new[] { typeof(BindingContext), typeof(TextMesh) })
			{
				if ((Takes(c.GetType(), own) || c is TextMeshHelper && own == typeof(TextMesh)) && c.gameObject.GetComponent(own) == null) c.gameObject.AddComponent(own);
			}
			if (s_prefab || depth + 1 < WIRE_DEPTH || !field.EndsWith("Prefab") && !(c is President.Binders.Binder)) return;
			s_prefab = true;
			Wire(c, c, 0);
			s_prefab = false;
		}

		/// <summary>
		/// An array of parts that the code sizes itself (PanelResultNpcMulti's five pvpRewards, the three stars of a rating): its
		/// prefab holds a part in each place.
		/// </summary>
		static void Slots(Array parts, string field, Component owner, int depth)
		{
			var type = parts == null ? null : parts.GetType().GetElementType();
			if (type == null || !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject)) return;
			for (var i = 0; i < parts.Length; i++)
			{
				if (parts.GetValue(i) == null) parts.SetValue(Placeholder(type, field + i, owner, depth), i);
			}
		}

		/// <summary>
		/// Whether the type's own methods call GetComponent&lt;T&gt;() for that T and use it
		/// unchecked: one that tests it for null first (StorageButtons' `if(!context) return;`)
		/// goes without it, which its prefab may (the HUD's storage lists, which GridFacade.Activate
		/// starts before the session their Reset reads).
		/// </summary>
		static bool Takes(Type type, Type component)
		{
			HashSet<Type> takes;
			if (!s_takes.TryGetValue(type, out takes))
			{
				s_takes[type] = takes = new HashSet<Type>();
				var tested = new HashSet<Type>();
				Type last = null;
				const BindingFlags DECLARED = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				foreach (var method in type.GetMethods(DECLARED).Cast<MethodBase>().Concat(type.GetConstructors(DECLARED)))
				{
					var il = method.GetMethodBody() == null ? null : method.GetMethodBody().GetILAsByteArray();
					for (var i = 0; il != null && i + 4 < il.Length; i++)
					{
						// call and callvirt, and the method token after them
						if (il[i] != 0x28 && il[i] != 0x6F) continue;
						try
						{
							var called = type.Module.ResolveMethod(BitConverter.ToInt32(il, i + 1)) as MethodInfo;
							if (called != null && called.IsGenericMethod && called.Name == "GetComponent") takes.Add(last = called.GetGenericArguments()[0]);
							else if (called != null && last != null && (called.Name == "op_Implicit" || called.Name == "op_Equality")) tested.Add(last);
							if (called != null && !called.IsGenericMethod) last = null;
						}
						catch (Exception) { }
					}
				}
				takes.ExceptWith(tested);
			}
			return takes.Contains(component);
		}

		/// <summary>
		/// The fields that the type's own methods load and the methods they call, in order, each with
		/// the byte of code after it (0x17 passes a true, 0x6F calls a method on it).
		/// </summary>
		static List<KeyValuePair<MemberInfo, byte>> Named(Type type)
		{
			List<KeyValuePair<MemberInfo, byte>> named;
			if (s_named.TryGetValue(type, out named)) return named;
			s_named[type] = named = new List<KeyValuePair<MemberInfo, byte>>();
			const BindingFlags DECLARED = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			foreach (var method in type.GetMethods(DECLARED))
			{
				var il = method.GetMethodBody() == null ? null : method.GetMethodBody().GetILAsByteArray();
				for (var i = 0; il != null && i + 5 < il.Length; i++)
				{
					// call, callvirt and ldfld, and the token after them
					if (il[i] != 0x28 && il[i] != 0x6F && il[i] != 0x7B) continue;
					try
					{
						var token = BitConverter.ToInt32(il, i + 1);
						named.Add(new KeyValuePair<MemberInfo, byte>(il[i] == 0x7B ? (MemberInfo)type.Module.ResolveField(token) : type.Module.ResolveMethod(token), il[i + 5]));
					}
					catch (Exception) { }
				}
			}
			return named;
		}

		/// <summary>
		/// Whether the type's code reads whether the part is shown and shows it itself (PanelBuild's
		/// ExchangeContext, which ShowExchangeCash shows unless it is shown): its prefab holds it hidden.
		/// </summary>
		static bool StartsHidden(FieldInfo field)
		{
			var named = field.FieldType == typeof(GameObject) ? Named(field.DeclaringType) : new List<KeyValuePair<MemberInfo, byte>>();
			Func<string, byte, bool> next = (called, after) => Enumerable.Range(0, Math.Max(0, named.Count - 1))
				.Any(i => named[i].Key == field && named[i].Value == after && named[i + 1].Key.Name == called);
			return next("get_activeSelf", 0x6F) && next("SetActive", 0x17);
		}

		/// <summary>
		/// The ids of the master data's table whose rows the model's own code gets (Def&lt;T&gt;.Get:
		/// VisitorSettingViewModel's visitors), none where it gets none.
		/// </summary>
		static IEnumerable<string> Ids(Type model)
		{
			var table = Named(model).Select(n => n.Key).FirstOrDefault(m => m.Name == "Get" && m.DeclaringType.IsGenericType && m.DeclaringType.GetGenericTypeDefinition() == typeof(Def<>));
			return table == null ? new string[0] : ((IEnumerable<Def>)table.DeclaringType.GetMethod("GetAll").Invoke(null, null)).Select(d => d.id.ToString()).ToList();
		}
	}
}
