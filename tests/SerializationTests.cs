using System;
using System.Collections.Generic;
using System.Reflection;
using MessagePack;
using MessagePack.Resolvers;
using President;
using President.Models.Defs;
using Xunit;

namespace President.Tests.Unit
{
	/// <summary>
	/// A master table read and written through the project's Serializer and Def tables, the way
	/// DefManager loads it. BuildingTypeDef is read field by field (ObjSerializer), with
	/// IObjDeserializable members (TranslateModel, ColorModel), an enum by name and optional keys.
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
		/// What DefManager does with a table: Unload, then Load with the list read from the data.
		/// </summary>
		static void LoadAsDefManager(object list)
		{
			typeof(BuildingTypeDef).GetMethod("Unload", flags).Invoke(null, null);
			typeof(BuildingTypeDef).GetMethod("Load", flags).Invoke(null, new[] { list });
		}

		static void AssertLoaded()
		{
			var first = Def<BuildingTypeDef>.Get(1);
			var second = Def<BuildingTypeDef>.Get(2);
			Assert.False(first.isRoad);
			Assert.True(second.isRoad);
			Assert.Equal(FeelingType.POSITIVE, first.type);
			Assert.Equal(FeelingType.NEGATIVE, second.type);
			// placementColor is optional and falls back to the view colour.
			Assert.Equal(10, ((UnityEngine.Color32)first.placementColor.color).r);
			Assert.Equal(5, ((UnityEngine.Color32)second.placementColor.color).r);
			Assert.Same(second, second.Reference.Value);
			Assert.Null(Def<BuildingTypeDef>.SafeGet(3));
		}

		[Fact]
		public void MasterTableReadsFromMsgPackAndJsonAndWritesBack()
		{
			var bytes = MessagePackSerializer.Serialize<object>(Rows(), ContractlessStandardResolver.Options);
			var fromMsgPack = Serializer.Deserialize(typeof(List<BuildingTypeDef>), bytes);
			LoadAsDefManager(fromMsgPack);
			AssertLoaded();

			var written = (object[])MessagePackSerializer.Deserialize<object>(Serializer.Serialize(fromMsgPack), ContractlessStandardResolver.Options);
			var row = (IDictionary<object, object>)written[1];
			Assert.Equal(2, Convert.ToInt32(row["id"]));
			Assert.Equal("NEGATIVE", row["type"]);
			Assert.Equal(true, row["isRoad"]);
			Assert.Equal(5, Convert.ToInt32(((object[])row["placementColor"])[0]));

			var json = Serializer.jsonSerializer.Serialize(fromMsgPack);
			var fromJson = Serializer.jsonSerializer.Deserialize(typeof(List<BuildingTypeDef>), json);
			LoadAsDefManager(fromJson);
			AssertLoaded();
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
