/*
 * Maps one area to a grid of field types and checks whether a building may be placed on given
 * cells. Deserialization reads the area reference, the tile grid as nested integer lists, the id
 * and an optional version. The nested FieldTypeData turns each id into a field type reference and
 * resolves them lazily on first use. GetArea finds the definition for an area through
 * AreaFieldTypeIndexer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace President.Models.Defs
{
	[StaticSerializableAttribute()]
	public class AreaFieldTypeDef: Def<AreaFieldTypeDef>, IStaticSerializable
	{
		
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			IDeserializationRoot d = null;
			d = dic.Push(__m_area);
			// A missing or null areaId leaves m_area null instead of holding a reference.
			m_area = ((d != null) && !d.isNull) ? new Def<AreaDef>.Ref(new XorInt(Convert.ToInt32(d.intValue), ctx)) : null;
			dic.Pop();
			d = dic.Push(__m_maps);
			m_maps = (AreaFieldTypeDef.FieldTypeData)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(AreaFieldTypeDef.FieldTypeData), d);
			dic.Pop();
			d = dic.Push(__m_id);
			m_id = new XorInt(d.intValue, ctx);
			dic.Pop();
			if (dic.TryPush(__m_compatibleVersion))
			{
				d = dic;
				m_compatibleVersion = new XorInt(d.intValue, ctx);
				dic.Pop();
			}
		}
		public AreaDef area
		{
			get
			{
				return m_area.Value;
			}
		}
		/// <summary>
		/// Walks every point of the rectangle and stops at the first failing cell. A point outside
		/// the grid yields FailedByInviolableArea, and a point whose field type is not in the
		/// building's placable list yields a failure whose display text names that field type.
		/// Succeeded is returned only when all points pass.
		/// </summary>
		public CheckPlacableResult PlacableBuilding(RectArea area, IHasBuildingDef def)
		{
			List<FieldTypeDef> placableList = def.def.placableFieldType;
			int[] pos = new int[2];
			foreach (Vector2 p in area)
			{
				// Points are rounded to the nearest cell, so a coordinate of 1.6 maps to cell 2.
				pos[0] = Mathf.RoundToInt(p.x);
				pos[1] = Mathf.RoundToInt(p.y);
				if (!this.m_maps.InField(pos))
				{
					return CheckPlacableResult.FailedByInviolableArea;
				}
				FieldTypeDef ftype = this.m_maps.GetFieldType(pos);
				if (!placableList.Contains(ftype))
				{
					string disp = string.Format("{0}にはこの建物はおけません", ftype.name);
					return new CheckPlacableResult(false, false, false, false, global::Message.Common_msg.BUILD_ERROR_FAILED_BY_BUYABLE_LIMIT, disp);
				}
			}
			return CheckPlacableResult.Succeeded;
		}
		public FieldTypeDef GetFieldType(int x, int y)
		{
			return this.m_maps.GetFieldType(new int[]{
				x,
				y
			});
		}
		public static AreaFieldTypeDef GetArea(AreaDef area)
		{
			return Def<AreaFieldTypeDef>.Indexer<AreaFieldTypeIndexer>().Get(area);
		}
		/// <summary>
		/// Builds a 2 by 4 grid from JSON and loads four field types into Def&lt;FieldTypeDef&gt;;
		/// it asserts nothing.
		/// </summary>
		[UnitTestAttribute()]
		public static void Test()
		{
			object fielddat = MiniJSON.Json.Deserialize("[[1,1,2,3],[1,2,3,4]]");
			FieldTypeData dat = ObjSerializer.Deserialize<FieldTypeData>(new DeserializationRoot(fielddat), null);
			object list = MiniJSON.Json.Deserialize("[{\"id\":1,\"name\":\"陸\"},{\"id\":2,\"name\":\"海\"},{\"id\":3,\"name\":\"空\"},{\"id\":4,\"name\":\"砂\"}]");
			List<FieldTypeDef> l = ObjSerializer.Deserialize<List<FieldTypeDef>>(new DeserializationRoot(list), null);
			Def<FieldTypeDef>.Load(l);
		}
		[SerializableFieldAttribute("areaId")]
		protected Def<AreaDef>.Ref m_area;
		[SerializableFieldAttribute("tileData")]
		private AreaFieldTypeDef.FieldTypeData m_maps;
		private static DicKey __m_area = new DicKey("areaId");
		private static DicKey __m_maps = new DicKey("tileData");
		private static DicKey __m_id = new DicKey("id");
		private static DicKey __m_compatibleVersion = new DicKey("v");
		public AreaFieldTypeDef()
		{
		}
		public class FieldTypeData: IObjSerializable, IObjDeserializable
		{
			public FieldTypeData()
			{
			}
			public FieldTypeDef[,] fields
			{
				get
				{
					if (this.m_fields == null)
					{
						return null;
					}
					if (this.m_fieldsTemp == null)
					{
						// Resolves every reference once and caches the result, so later reads
						// return the same array.
						this.m_fieldsTemp = new FieldTypeDef[this.m_fields.GetLength(0), this.m_fields.GetLength(1)];
						for (int x = 0; x < this.m_fields.GetLength(0); x++)
						{
							for (int y = 0; y < this.m_fields.GetLength(1); y++)
							{
								this.m_fieldsTemp[x, y] = this.m_fields[x, y].Value;
							}
						}
					}
					return this.m_fieldsTemp;
				}
			}
			public object Serialize(SerializationContext ctx)
			{
				var list = new List<List<int>>();
				for (int x = 0; x < this.m_fields.GetLength(0); x++)
				{
					list.Add(new List<int>());
					for (int y = 0; y < this.m_fields.GetLength(1); y++)
					{
						list[x].Add(this.m_fields[x, y].id);
					}
				}
				return ObjSerializer.Serialize(list, ctx);
			}
			public void Deserialize(SerializationContext ctx, IDeserializationRoot o)
			{
				var arr = ObjSerializer.Deserialize<List<List<int>>>(o, ctx);
				// Each inner list becomes one first-index row, and the second dimension is sized
				// from the first row.
				this.m_fields = new Def<FieldTypeDef>.Ref[arr.Count, arr[0].Count];
				for (int x = 0; x < arr.Count; x++)
				{
					for (int y = 0; y < arr[x].Count; y++)
					{
						this.m_fields[x, y] = new Def<FieldTypeDef>.Ref(new XorInt(arr[x][y], ctx));
					}
				}
			}
			public FieldTypeDef GetFieldType(int[] pos)
			{
				if (pos.Length != 2)
				{
					throw new InvalidReferenceException("position format Error:" + pos);
				}
				// Out-of-grid positions are clamped to the nearest edge cell, and the caller's
				// array is changed in place; with the 2 by 4 test grid, (5, -1) becomes (1, 0).
				if (!this.InField(pos))
				{
					if (pos[0] < 0)
					{
						pos[0] = 0;
					}
					if (pos[1] < 0)
					{
						pos[1] = 0;
					}
					if (pos[0] >= this.fields.GetLength(0))
					{
						pos[0] = this.fields.GetLength(0) - 1;
					}
					if (pos[1] >= this.fields.GetLength(1))
					{
						pos[1] = this.fields.GetLength(1) - 1;
					}
				}
				return this.fields[pos[0], pos[1]];
			}
			public bool InField(int[] pos)
			{
				// Bounds are taken from the resolved fields array, so this call also triggers the
				// lazy resolution.
				return ((pos[0] >= 0) && (pos[1] >= 0)) && ((pos[0] < this.fields.GetLength(0)) && (pos[1] < this.fields.GetLength(1)));
			}
			private Def<FieldTypeDef>.Ref[,] m_fields;
			private FieldTypeDef[,] m_fieldsTemp = null;
		}
	}
}
