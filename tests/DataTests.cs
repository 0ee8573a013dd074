using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using President;
using President.App;
using President.Models;
using President.Models.Defs;
using President.Tutorial;
using UnityEngine;
using Xunit;

// The master tables are process-wide statics (Def<T>), which other tests load with rows of their
// own; tests therefore run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace President.Tests.Unit
{
	/// <summary>
	/// The data shipped under Resources/: the 54 master tables (Def/&lt;TypeName&gt;.def.bytes made
	/// from Def/&lt;TypeName&gt;.json.txt by build/make-data.cs), the tutorial and mission scripts
	/// (Instructions/*.json), the language packs (LangPacks/*.json) and the Def asset index.
	/// </summary>
	public class DataTests
	{
		const string ExternalResources = "Assets/President/ExternalResources";

		static string resources { get { return Engine.resourcesPath; } }

		static Type[] Masters()
		{
			var field = typeof(DefManager).GetField("masters", BindingFlags.NonPublic | BindingFlags.Static);
			return ((Type[])field.GetValue(null)).Select(x => x.GetGenericArguments()[0]).ToArray();
		}

		static string Source(Type def)
		{
			return File.ReadAllText(Path.Combine(resources, "Def", def.Name + ".json.txt"));
		}

		static int RowCount(Type def)
		{
			return ((IList)MiniJSON.Json.Deserialize(Source(def))).Count;
		}

		static List<object> Loaded(Type def)
		{
			var getAll = typeof(Def<>).MakeGenericType(def).GetMethod("GetAll", BindingFlags.Public | BindingFlags.Static);
			return ((IEnumerable)getAll.Invoke(null, null)).Cast<object>().ToList();
		}

		static void LoadAll()
		{
			Engine.assetFolders[ExternalResources] = resources;
			DefManager.LoadFromExternalResources();
		}

		[Fact]
		public void DefManagerLoadsEveryTableFromTheShippedData()
		{
			Assert.NotNull(resources);
			var masters = Masters();
			Assert.Equal(54, masters.Length);

			LoadAll();

			foreach (var def in masters)
			{
				Assert.True(File.Exists(Path.Combine(resources, "Def", def.Name + ".def.bytes")), def.Name + ".def.bytes is missing");
				Assert.True(RowCount(def) == Loaded(def).Count, def.Name + ": rows loaded differ from the source");
			}
			Assert.NotNull(ConstantsDef.SafeGet(1));
			Assert.NotNull(Def<AreaDef>.SafeGet(1));
			Assert.NotNull(Def<LevelDef>.SafeGet(1));
			Assert.NotEmpty(Def<StoreBuildingDef>.GetAll());
		}

		[Fact]
		public void EveryDefReferenceResolves()
		{
			LoadAll();

			var failures = new List<string>();
			foreach (var def in Masters())
			{
				foreach (var row in Loaded(def))
				{
					var visited = new HashSet<object>(ReferenceEqualityComparer.Instance);
					CheckReferences(row, def.Name + " " + ((Def)row).id, visited, failures, true);
				}
			}
			Assert.True(failures.Count == 0, string.Join("\n", failures));
		}

		/// <summary>
		/// Walks the fields of a row and of the plain objects and lists it holds. Every
		/// Def&lt;T&gt;.Ref must name a loaded row of T (a NullableRef may hold no id), and every
		/// SerializableAsset reference must name a shipped asset.
		/// </summary>
		static void CheckReferences(object obj, string path, HashSet<object> visited, List<string> failures, bool isRow = false)
		{
			if (obj == null || obj is string || obj.GetType().IsPrimitive || obj.GetType().IsEnum || !visited.Add(obj))
			{
				return;
			}
			var type = obj.GetType();

			var reference = obj as President.Ref;
			if (reference != null)
			{
				var outer = type.IsGenericType ? type.GetGenericArguments()[0] : null;
				if (outer == null || !typeof(Def).IsAssignableFrom(outer))
				{
					return;
				}
				var isNullable = type.GetGenericTypeDefinition() == typeof(Def<>.NullableRef);
				if (isNullable && reference.id == 0)
				{
					return;
				}
				var safeGet = typeof(Def<>).MakeGenericType(outer).GetMethod("SafeGet", BindingFlags.Public | BindingFlags.Static);
				if (safeGet.Invoke(null, new object[] { reference.id }) == null)
				{
					failures.Add(path + ": " + outer.Name + " " + reference.id + " not found");
				}
				return;
			}

			if (type.IsGenericType && type.Name == "Ref" && type.DeclaringType != null && type.DeclaringType.IsGenericType
				&& type.DeclaringType.GetGenericTypeDefinition() == typeof(SerializableAsset<>))
			{
				var name = (string)type.GetProperty("name").GetValue(obj);
				if (!string.IsNullOrEmpty(name) && type.GetProperty("value").GetValue(obj) == null)
				{
					failures.Add(path + ": asset " + name + " not found");
				}
				return;
			}

			if (!isRow && obj is Def)
			{
				return;
			}

			var enumerable = obj as IEnumerable;
			if (enumerable != null)
			{
				var i = 0;
				foreach (var item in enumerable)
				{
					CheckReferences(item, path + "[" + i++ + "]", visited, failures);
				}
				return;
			}

			if (type.Namespace == null || !type.Namespace.StartsWith("President", StringComparison.Ordinal))
			{
				return;
			}
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					CheckReferences(field.GetValue(obj), path + "." + field.Name, visited, failures);
				}
			}
		}

		[Fact]
		public void MsgPackTablesMatchTheirJsonSources()
		{
			foreach (var def in Masters())
			{
				var fromJson = MiniJSON.Json.Deserialize(Source(def));
				var fromMsgPack = MsgPack.Deserialize(File.ReadAllBytes(Path.Combine(resources, "Def", def.Name + ".def.bytes")));
				Assert.True(SameTree(fromJson, fromMsgPack), def.Name + ".def.bytes is older than its .json.txt; run build/make-data.cs");

				// The JSON source also reads through the project's JSON path (DefManager.LoadFromJSON).
				var list = (IList)Serializer.jsonSerializer.Deserialize(typeof(List<>).MakeGenericType(def), Source(def));
				Assert.Equal(((IList)fromJson).Count, list.Count);
			}
		}

		static bool SameTree(object a, object b)
		{
			if (a == null || b == null)
			{
				return a == null && b == null;
			}
			if (a is IDictionary && b is IDictionary)
			{
				var da = (IDictionary)a;
				var db = (IDictionary)b;
				return da.Count == db.Count && da.Keys.Cast<object>().All(k => db.Contains(k) && SameTree(da[k], db[k]));
			}
			if (a is IList && b is IList)
			{
				var la = (IList)a;
				var lb = (IList)b;
				return la.Count == lb.Count && Enumerable.Range(0, la.Count).All(i => SameTree(la[i], lb[i]));
			}
			if (a is string || b is string || a is bool || b is bool)
			{
				return a.Equals(b);
			}
			return Convert.ToDouble(a) == Convert.ToDouble(b);
		}

		[Fact]
		public void TutorialAndLanguagePacksLoadThroughSerializableAsset()
		{
			LoadAll();
			SerializableAsset<Instructions>.Flush();
			SerializableAsset<LangPack>.Flush();

			// The first tutorial scene and its first instructions.
			var scene = Def<SceneDef>.Get(1);
			Assert.True(scene.haveInstructions);
			var instructions = scene.instructions;
			Assert.NotNull(instructions);
			Assert.NotEmpty(instructions.instructions);
			Assert.IsType<President.Tutorial.Defs.MessageInstruction>(instructions.instructions[0]);
			Assert.Equal("Tutorial", instructions.langPackName);
			Assert.Equal(scene.name + "_1", instructions.langPack.Get(scene.name + "_1"));

			// Every shipped script loads, with its language pack.
			foreach (var file in Directory.GetFiles(Path.Combine(resources, "Instructions"), "*.json"))
			{
				var name = Path.GetFileNameWithoutExtension(file);
				var asset = SerializableAsset<Instructions>.Get(name);
				Assert.True(asset != null, name);
				Assert.NotEmpty(asset.instructions);
				Assert.NotNull(asset.langPack);
			}
			foreach (var def in Def<SceneDef>.GetAll().Where(x => x.haveInstructions))
			{
				Assert.True(SerializableAsset<Instructions>.Contains(def.name), def.name);
			}
			foreach (var name in new[] { "COMMON_MISSION_CREATE_INSTRUCTION", "PVP_EVENT_0001", "MISSION_1" })
			{
				Assert.True(SerializableAsset<Instructions>.Contains(name), name);
			}

			// The game's texts: one entry per message id.
			var common = SerializableAsset<LangPack>.Get(GameString.LANG_PACK_NAME);
			Assert.NotNull(common);
			foreach (var id in Enum.GetNames(typeof(global::Message.Common_msg)))
			{
				Assert.Equal(id, common.Get(id));
			}
		}

		/// <summary>
		/// A new player's city (the server stand-in's login answer) as the game derives it.
		/// </summary>
		static UserModel NewPlayer()
		{
			Engine.Reset();
			LoadAll();
			// The services of the scene "main" that a session talks to.
			new GameObject("MultiPlayManager").AddComponent<President.Networking.MultiPlayManager>();
			new GameObject("ApiRequester").AddComponent<President.Networking.ApiRequester>();
			var city = new President.Server.Cities().NewCity(new President.Server.UserStore().Create("data"));
			var login = (SingleLoginModel)ObjSerializer.Deserialize(typeof(SingleLoginModel), new DeserializationRoot(city));
			return login.DeriveSession().user;
		}

		/// <summary>
		/// A new player has the coin of the first tutorial scene: each building the shop offers at
		/// the first level costs no more, and works without power and water.
		/// </summary>
		[Fact]
		public void EveryFirstLevelShopBuildingIsAffordableAfterTheFirstScene()
		{
			var user = NewPlayer();
			var coin = user.coin + Def<SceneDef>.Get(1).rewards.OfType<CoinReward>().Sum(x => (long)x.value);
			foreach (var store in Def<StoreBuildingDef>.GetAll().Where(x => x.requiredLevel.id == 1))
			{
				Assert.True(store.GetPrice(user).coin <= coin, store.building.name + " costs more than " + coin);
				var param = store.building.defaultParam;
				Assert.True(param.needElectricity == 0 && param.needWater == 0, store.building.name + " needs power or water");
			}
		}

		/// <summary>
		/// A condition on a completed remodel, given no text of its own, names that remodel.
		/// </summary>
		[Fact]
		public void ARemodelConditionDescribesItsRemodel()
		{
			LoadAll();
			var remodel = Def<BuildingRemodelDef>.GetAll().First();
			var condition = (Condition)ObjSerializer.Deserialize(typeof(Condition), new DeserializationRoot(new Dictionary<string, object> { { "type", "COMPLETE_REMODEL" }, { "remodelId", remodel.id } }));
			Assert.Contains(remodel.name, condition.GetDesc());
		}

		/// <summary>
		/// The people a level needs live in the buildings the shop offers, and lets the player
		/// own, at the level before; a building houses up to its capacity, supplied by itself.
		/// </summary>
		[Fact]
		public void EveryLevelsPeopleFitInTheBuildingsOfTheLevelBefore()
		{
			NewPlayer();
			foreach (var before in Def<LevelDef>.GetAll().Where(x => x.GetNextLevel() != null))
			{
				var level = before.GetNextLevel();
				var people = Def<StoreBuildingDef>.GetAll()
					.Where(x => x.requiredLevel.id <= before.id)
					.Select(x => x.building.defaultParam)
					.Where(x => x.needElectricity == 0 && x.needWater == 0)
					.Sum(x => (long)Math.Min(x.peopleCapacity, x.people) * Math.Min(LevelBuildingGroupDef.GetBuyableNum(x.building, before), 100));
				Assert.True(people >= level.people, "level " + level.id + " needs " + level.people + " people, the buildings of level " + before.id + " house " + people);
			}
		}

		[Fact]
		public void DefAssetIndexListsEveryTable()
		{
			var index = Serializer.msgPackSerializer.Deserialize<President.Assets.AssetIndex>(File.ReadAllBytes(Path.Combine(resources, "Def", "index.bytes")));
			foreach (var def in Masters())
			{
				var entry = index.Get(def.Name);
				Assert.True(entry != null, def.Name);
				Assert.Equal(1, entry.version);
			}
		}
	}
}
