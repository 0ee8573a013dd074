using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MessagePack;
using MessagePack.Resolvers;
using President;
using President.Models;
using President.Models.Defs;
using Xunit;

namespace President.Tests.Unit
{
	/// <summary>
	/// A master table read and written through the project's Serializer and Def tables, the way
	/// DefManager loads it. BuildingDeleteRewardDef is read field by field (ObjSerializer), with a
	/// Reward field dispatched to its [SubClass] by "type" and optional keys.
	/// </summary>
	public class SerializationTests
	{
		static readonly BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy;

		static Dictionary<string, object> Row(int id)
		{
			var row = new Dictionary<string, object> {
				{ "id", id },
				{ "name", new Dictionary<string, object> { { "ja", "商業" }, { "en", "Commerce" } } },
				{ "viewColor", new List<object> { 10, 20, 30, 255 } },
				{ "effectColor", new List<object> { 1, 2, 3, 4 } },
			};
			foreach (var key in new[] { "isRoad", "isWater", "isBridge", "isObject", "isHead", "isBranch", "moveable", "storable", "isPrevention", "isPark", "isPublic" })
			{
				row[key] = false;
			}
			return row;
		}

		static List<object> Rows()
		{
			var second = Row(2);
			second["v"] = 1;
			second["type"] = "NEGATIVE";
			second["isRoad"] = true;
			second["placementColor"] = new Dictionary<string, object> { { "r", 5 }, { "g", 6 }, { "b", 7 }, { "a", 8 } };
			return new List<object> { Row(1), second };
		}

		/// <summary>
		/// Removal rewards as shipped: "reward" is read as the Reward subclass its "type" names, and
		/// "v" and the reward's "coefficient" are optional (only the second row has them).
		/// </summary>
		static List<object> RewardRows()
		{
			return new List<object> {
				new Dictionary<string, object> {
					{ "id", 1 }, { "buildingId", 301 },
					{ "reward", new Dictionary<string, object> { { "type", "COIN" }, { "value", 10 } } },
				},
				new Dictionary<string, object> {
					{ "id", 2 }, { "v", 1 }, { "buildingId", 302 },
					{ "reward", new Dictionary<string, object> { { "type", "ITEM" }, { "id", 7 }, { "value", 2 }, { "coefficient", 0.5 } } },
				},
			};
		}

		/// <summary>
		/// What DefManager does with a table: Unload, then Load with the list read from the data.
		/// </summary>
		static void LoadAsDefManager(object list)
		{
			typeof(BuildingDeleteRewardDef).GetMethod("Unload", flags).Invoke(null, null);
			typeof(BuildingDeleteRewardDef).GetMethod("Load", flags).Invoke(null, new[] { list });
		}

		static void AssertLoaded()
		{
			var coin = Assert.IsType<CoinReward>(Def<BuildingDeleteRewardDef>.Get(1).reward);
			var item = Assert.IsType<ItemReward>(Def<BuildingDeleteRewardDef>.Get(2).reward);
			Assert.Equal(10L, (long)coin.value);
			Assert.Equal(0f, (float)coin.coefficient);
			Assert.Equal(2, (int)item.value);
			Assert.Equal(0.5f, (float)item.coefficient);
			Assert.Null(Def<BuildingDeleteRewardDef>.SafeGet(3));
		}

		[Fact]
		public void MasterTableReadsFromMsgPackAndJsonAndWritesBack()
		{
			// The table is shared with the tests of the shipped data: its rows are put back at the end.
			var shipped = Def<BuildingDeleteRewardDef>.GetAll().ToList();
			try
			{
				var bytes = MessagePackSerializer.Serialize<object>(RewardRows(), ContractlessStandardResolver.Options);
				var fromMsgPack = Serializer.Deserialize(typeof(List<BuildingDeleteRewardDef>), bytes);
				LoadAsDefManager(fromMsgPack);
				AssertLoaded();

				var written = Serializer.Serialize(fromMsgPack);
				var rows = (object[])MessagePackSerializer.Deserialize<object>(written, ContractlessStandardResolver.Options);
				var reward = (IDictionary<object, object>)((IDictionary<object, object>)rows[1])["reward"];
				Assert.Equal(302, Convert.ToInt32(((IDictionary<object, object>)rows[1])["buildingId"]));
				Assert.Equal("ITEM", reward["type"]);
				Assert.Equal(7, Convert.ToInt32(reward["id"]));
				Assert.Equal("COIN", ((IDictionary<object, object>)((IDictionary<object, object>)rows[0])["reward"])["type"]);
				LoadAsDefManager(Serializer.Deserialize(typeof(List<BuildingDeleteRewardDef>), written));
				AssertLoaded();

				var json = Serializer.jsonSerializer.Serialize(fromMsgPack);
				var fromJson = Serializer.jsonSerializer.Deserialize(typeof(List<BuildingDeleteRewardDef>), json);
				LoadAsDefManager(fromJson);
				AssertLoaded();
			}
			finally
			{
				LoadAsDefManager(shipped);
			}
		}

		[Fact]
		public void MissingRequiredKeyNamesItsPath()
		{
			var rows = Rows();
			((Dictionary<string, object>)rows[1]).Remove("storable");
			var bytes = MessagePackSerializer.Serialize<object>(rows, ContractlessStandardResolver.Options);

			var e = Assert.Throws<FailedToDeserializeException>(() => Serializer.Deserialize(typeof(List<BuildingTypeDef>), bytes));
			Assert.Contains("\"[1].storable\"", e.ToString());
			Assert.IsType<FieldNotFoundException>(e.exception);
		}
	}
}
