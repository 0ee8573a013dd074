/*
 * Holds the static data that defines attackers: a base ability type, one definition per attacker,
 * and one stats entry per attacker level. Each definition class fills its private fields in its
 * Deserialize method by pushing each serialized key onto the input, reading the value and popping
 * it, in a fixed order. Required keys use Push. Optional keys use TryPush, so a missing key leaves
 * the field initializer's value in place. A level entry points to its attacker through an id-based
 * Ref, and the static lookups find level entries through the level indexer, keyed by attacker and
 * level.
 */
using System;
using System.Collections.Generic;
using President.Models.abilities;
using UnityEngine;

namespace President.Models.Defs
{
	/// <summary>
	/// Base ability whose hooks are all no-op defaults, so a subclass overrides only the hooks it
	/// needs.
	/// </summary>
	[SuperClass(typeof(AbilityType), "type", SuperClass.Type.STRING)]
	public abstract class AttackerAbility
	{
		protected AttackerAbility()
		{
		}
		/// <summary>
		/// The base returns null, meaning no action is produced, so callers must accept a null
		/// result.
		/// </summary>
		public virtual PresidentAction Invoke(UserModel user, AttackerModel attacker, BuildingModel building, int damage)
		{
			return null; //do nothing
		}
		public virtual void ShowAttackEffect(BuildingModel building)
		{
			//do nothing
		}
		/// <summary>
		/// The base answers false, so an ability that does not override this never applies to any
		/// building.
		/// </summary>
		public virtual bool IsInvokableBuilding(BuildingModel building)
		{
			return false;
		}
		public virtual bool IsCollectAbility()
		{
			return false;
		}
	}

	[StaticSerializable]
	public class AttackerDef : Def<AttackerDef>, IStaticSerializable
	{
		[SerializableField("name", "アタッカー名")]
		private TranslateModel m_name = null;
		/// <summary>
		/// The stored TranslateModel is returned as a string through a conversion, so callers never
		/// see the TranslateModel itself.
		/// </summary>
		public string name { get { return m_name; } }

		/// <summary>
		/// These three defaults only matter before deserialization: the key is required, and an
		/// explicit null in the data replaces the list with null.
		/// </summary>
		[SerializableField("attackableTypes", "攻撃できる建物の種類")]
		private List<AttackerAttackableTypes> m_attackableBuildingTypes = new List<AttackerAttackableTypes>()
		{
			AttackerAttackableTypes.RESIDENTIAL,
			AttackerAttackableTypes.COMMERCIAL,
			AttackerAttackableTypes.HEAD_OFFICE,
		};
		public List<AttackerAttackableTypes> attackableBuildingTypes { get { return m_attackableBuildingTypes; } }

		[SerializableField("canCounterattack", "ディフェンダーに対して反撃するか"), TemporaryOptional]
		private bool m_canCounterattack = true;
		public bool canCounterattack { get { return m_canCounterattack; } }

		[SerializableField("defenceType", "防衛タイプ(一致するものが防衛対象)"), TemporaryOptional]
		private string m_defenseType = null;
		public string defenseType { get { return m_defenseType; } }

		[SerializableField("scale", "アタッカーのサイズ")]
		private int m_scale;
		/// <summary>
		/// Stored as an integer percentage and exposed as a factor, so a stored 150 reads as 1.5f.
		/// </summary>
		public float scale { get { return m_scale / 100f; } }

		[SerializableField("description", "説明"), Optional]
		private TranslateModel m_description;
		public string description { get { return m_description; } }

		[SerializableField("buildingBrokenExt", "壊れた画像の最後につけるext"), Optional]
		private string m_buildingBrokenExt = string.Empty;
		public string buildingBrokenExt { get { return m_buildingBrokenExt; } }

		[SerializableField("isHuman", "人型のアタッカーか(建物攻撃時のポジションに影響)"), Optional]
		protected bool m_isHuman = false;
		public bool isHuman { get { return m_isHuman; } }

		[SerializableField("filePath", "アセットのパス")]
		protected TranslateModel m_filePath;
		public string filePath { get { return m_filePath; } }

		[SerializableField("imageFileName"), TemporaryOptional]
		protected TranslateModel m_imageFile = new TranslateModel("CB_UI_Full_Chara07_A_002");
		protected SpriteRepresentation m_sprite;

		public SpriteRepresentation sprite
		{
			// Built on first access from m_imageFile and cached, so later reads return the same
			// instance without rebuilding it.
			get { return m_sprite ?? (m_sprite = SpriteRepresentation.SpecialistFull(m_imageFile)); }
		}

		[SerializableField("attackSoundFile", "攻撃の音"), Optional]
		protected string m_attackSoundFile = "178_e_at_attack";
		public string attackSoundFile { get { return m_attackSoundFile; } }

		[SerializableField("criticalAttackSoundFile", "クリティカル攻撃の音"), Optional]
		protected string m_criticalAttackSoundFile = null;
		public string criticalAttackSoundFile { get { return m_criticalAttackSoundFile; } }

		[SerializableField("attackMotionName", "攻撃モーション名"), Optional]
		protected string m_attackMotionName = "attack_02_loop";
		public string attackMotionName { get { return m_attackMotionName; } }

		[SerializableField("targetingMultiplier", "経路探索時にターゲッティング数にかける係数"), Optional]
		protected float m_targetingMultiplier = 1;
		public float targetingMultiplier { get { return m_targetingMultiplier; } }

		[SerializableField("attackDamageObjectName", "アタッカーが攻撃を受けた際のエフェクト"), Optional]
		protected string m_attackDamageObjectName = "Particle";
		public string attackDamageObjectName { get { return m_attackDamageObjectName; } }

		[SerializableField("searchRange", "アタッカーを攻撃対象とする距離"), Optional]
		protected float m_searchRange = 3f;
		public float searchRange { get { return m_searchRange; } }

		public AttackerDef()
		{
		}

		/// <summary>
		/// One cached key per serialized field. The strings must match the SerializableField names
		/// exactly, including the "defenceType" spelling, which differs from the field name.
		/// </summary>
		private static DicKey __m_name = new DicKey("name");
		private static DicKey __m_attackableBuildingTypes = new DicKey("attackableTypes");
		private static DicKey __m_canCounterattack = new DicKey("canCounterattack");
		private static DicKey __m_defenseType = new DicKey("defenceType");
		private static DicKey __m_scale = new DicKey("scale");
		private static DicKey __m_description = new DicKey("description");
		private static DicKey __m_buildingBrokenExt = new DicKey("buildingBrokenExt");
		private static DicKey __m_isHuman = new DicKey("isHuman");
		private static DicKey __m_filePath = new DicKey("filePath");
		private static DicKey __m_imageFile = new DicKey("imageFileName");
		private static DicKey __m_attackSoundFile = new DicKey("attackSoundFile");
		private static DicKey __m_criticalAttackSoundFile = new DicKey("criticalAttackSoundFile");
		private static DicKey __m_attackMotionName = new DicKey("attackMotionName");
		private static DicKey __m_targetingMultiplier = new DicKey("targetingMultiplier");
		private static DicKey __m_attackDamageObjectName = new DicKey("attackDamageObjectName");
		private static DicKey __m_searchRange = new DicKey("searchRange");
		private static DicKey __m_id = new DicKey("id");
		private static DicKey __m_compatibleVersion = new DicKey("v");

		/// <summary>
		/// Reads a plain string node directly and hands any other node shape to the general
		/// deserializer.
		/// </summary>
		private static string ReadString(SerializationContext ctx, IDeserializationRoot node)
		{
			return node.isString ? node.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), node);
		}

		/// <summary>
		/// Every Push is matched by a Pop before the next key is read. TryPush pushes only when the
		/// key exists, which is why each Pop sits inside its if.
		/// </summary>
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			IDeserializationRoot node = dic.Push(__m_name);
			m_name = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), node);
			dic.Pop();

			node = dic.Push(__m_attackableBuildingTypes);
			// An explicit null in the data gives a null list, not the default three types.
			if (node.isNull) {
				m_attackableBuildingTypes = null;
			} else {
				int count = node.listCount;
				m_attackableBuildingTypes = new List<AttackerAttackableTypes>(count);
				for (int i = 0; i < count; i++) {
					// Steps into element i, reads it as an enum through an int cast, and steps
					// back out before adding it.
					node.Push(i);
					var type = (AttackerAttackableTypes)(int)ObjSerializer.DeserializeEnum(ctx, typeof(AttackerAttackableTypes), node);
					node.Pop();
					m_attackableBuildingTypes.Add(type);
				}
			}
			dic.Pop();

			// When the key is absent the field stays true from its initializer.
			if (dic.TryPush(__m_canCounterattack)) {
				m_canCounterattack = dic.boolValue;
				dic.Pop();
			}
			if (dic.TryPush(__m_defenseType)) {
				m_defenseType = ReadString(ctx, dic);
				dic.Pop();
			}

			node = dic.Push(__m_scale);
			m_scale = node.intValue;
			dic.Pop();

			if (dic.TryPush(__m_description)) {
				m_description = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), dic);
				dic.Pop();
			}
			if (dic.TryPush(__m_buildingBrokenExt)) {
				m_buildingBrokenExt = ReadString(ctx, dic);
				dic.Pop();
			}
			if (dic.TryPush(__m_isHuman)) {
				m_isHuman = dic.boolValue;
				dic.Pop();
			}

			node = dic.Push(__m_filePath);
			m_filePath = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), node);
			dic.Pop();

			if (dic.TryPush(__m_imageFile)) {
				m_imageFile = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), dic);
				dic.Pop();
			}
			if (dic.TryPush(__m_attackSoundFile)) {
				m_attackSoundFile = ReadString(ctx, dic);
				dic.Pop();
			}
			if (dic.TryPush(__m_criticalAttackSoundFile)) {
				m_criticalAttackSoundFile = ReadString(ctx, dic);
				dic.Pop();
			}
			if (dic.TryPush(__m_attackMotionName)) {
				m_attackMotionName = ReadString(ctx, dic);
				dic.Pop();
			}
			if (dic.TryPush(__m_targetingMultiplier)) {
				m_targetingMultiplier = dic.floatValue;
				dic.Pop();
			}
			if (dic.TryPush(__m_attackDamageObjectName)) {
				m_attackDamageObjectName = ReadString(ctx, dic);
				dic.Pop();
			}
			if (dic.TryPush(__m_searchRange)) {
				m_searchRange = dic.floatValue;
				dic.Pop();
			}

			node = dic.Push(__m_id);
			// m_id and m_compatibleVersion are not declared in this class, so they come from Def.
			// The id is required, but the version key may be missing.
			m_id = new XorInt(node.intValue, ctx);
			dic.Pop();

			if (dic.TryPush(__m_compatibleVersion)) {
				m_compatibleVersion = new XorInt(dic.intValue, ctx);
				dic.Pop();
			}
		}
	}

	[StaticSerializable]
	public class AttackerLevelDef : Def<AttackerLevelDef>, IStaticSerializable, ILevelable
	{
		[SerializableField("attackerId", "アタッカーID")]
		private AttackerDef.Ref m_attacker = null;
		/// <summary>
		/// Dereferences the Ref directly, so it needs a non-null attackerId in the data.
		/// </summary>
		public AttackerDef attacker { get { return m_attacker.Value; } }

		[SerializableField("level")]
		protected XorInt m_level;
		public int level { get { return m_level; } }

		[SerializableField("hp", "アタッカーの体力")]
		private int m_hp;
		public int hp { get { return m_hp; } }

		[SerializableField("attackInterval", "１建物に攻撃する間隔")]
		protected TimeSpan m_attackInterval;
		public TimeSpan attackInterval { get { return m_attackInterval; } }

		/// <summary>
		/// A percentage per hit, not an absolute amount.
		/// </summary>
		[SerializableField("attackDamage", "１回の攻撃で与えるダメージ[%]")]
		protected int m_attackDamage;
		public int attackDamage { get { return m_attackDamage; } }

		[SerializableField("ability", "アビリティ")]
		private AttackerAbility m_ability;
		public AttackerAbility ability { get { return m_ability; } }

		[SerializableField("speed", "移動スピード")]
		protected int m_speed;
		public int speed { get { return m_speed; } }

		[SerializableField("lifeSpan", "生存時間"), TemporaryOptional]
		protected TimeSpan m_lifeSpan = TimeSpan.FromMinutes(1);
		public TimeSpan lifeSpan { get { return m_lifeSpan; } }

		/// <summary>
		/// Rounds damage per second to the nearest half. For damage 10 every 3 seconds: 3.333,
		/// doubled 6.667, rounded 7, halved 3.5. A zero interval with positive damage divides to
		/// positive infinity, which rounding leaves unchanged.
		/// </summary>
		public float GetDPS()
		{
			// Uses TimeSpan.TotalSeconds, the whole interval including fractions: an interval
			// of 1 minute 30 seconds divides by 90.
			var dps = attackDamage / (float)attackInterval.TotalSeconds;
			// AwayFromZero sends exact halves upward. For damage 5 every 4 seconds: 1.25 doubles
			// to 2.5, rounds to 3, and the result is 1.5 rather than the 1.0 that banker's
			// rounding would give.
			dps = (float)System.Math.Round(dps * 2, MidpointRounding.AwayFromZero);
			return (dps / 2);
		}

		public AttackerLevelDef()
		{
		}

		private static DicKey __m_attacker = new DicKey("attackerId");
		private static DicKey __m_level = new DicKey("level");
		private static DicKey __m_hp = new DicKey("hp");
		private static DicKey __m_attackInterval = new DicKey("attackInterval");
		private static DicKey __m_attackDamage = new DicKey("attackDamage");
		private static DicKey __m_ability = new DicKey("ability");
		private static DicKey __m_speed = new DicKey("speed");
		private static DicKey __m_lifeSpan = new DicKey("lifeSpan");
		private static DicKey __m_id = new DicKey("id");
		private static DicKey __m_compatibleVersion = new DicKey("v");

		/// <summary>
		/// The ILevelable members expose the def id as the value, the level as the target, and the
		/// owning attacker as the tag. The attacker is the same object that Get passes to the level
		/// indexer.
		/// </summary>
		int ILevelable.GetValue()
		{
			return id;
		}

		long ILevelable.GetTargetValue()
		{
			return m_level;
		}

		object ILevelable.tag
		{
			get { return m_attacker.Value; }
		}

		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			IDeserializationRoot node = dic.Push(__m_attacker);
			// A missing or null attackerId node leaves m_attacker null instead of building a Ref.
			m_attacker = node != null && !node.isNull ? new AttackerDef.Ref(new XorInt(Convert.ToInt32(node.intValue), ctx)) : null;
			dic.Pop();

			node = dic.Push(__m_level);
			m_level = new XorInt(node.intValue, ctx);
			dic.Pop();

			node = dic.Push(__m_hp);
			m_hp = node.intValue;
			dic.Pop();

			node = dic.Push(__m_attackInterval);
			m_attackInterval = (TimeSpan)ObjSerializer.DeserializeTimeSpan(ctx, typeof(TimeSpan), node);
			dic.Pop();

			node = dic.Push(__m_attackDamage);
			m_attackDamage = node.intValue;
			dic.Pop();

			node = dic.Push(__m_ability);
			// The ability is read through the general object deserializer as an AttackerAbility.
			m_ability = (AttackerAbility)ObjSerializer.DeserializeObject(ctx, typeof(AttackerAbility), node);
			dic.Pop();

			node = dic.Push(__m_speed);
			m_speed = node.intValue;
			dic.Pop();

			// An absent lifeSpan keeps the one-minute default.
			if (dic.TryPush(__m_lifeSpan)) {
				m_lifeSpan = (TimeSpan)ObjSerializer.DeserializeTimeSpan(ctx, typeof(TimeSpan), dic);
				dic.Pop();
			}

			node = dic.Push(__m_id);
			m_id = new XorInt(node.intValue, ctx);
			dic.Pop();

			if (dic.TryPush(__m_compatibleVersion)) {
				m_compatibleVersion = new XorInt(dic.intValue, ctx);
				dic.Pop();
			}
		}

		/// <summary>
		/// Any level with no exact entry, such as one above the highest defined, falls back to the
		/// attacker's last level entry. The result is null only if that lookup also finds nothing.
		/// </summary>
		public static AttackerLevelDef Get(AttackerDef attacker, int level)
		{
			var def = Indexer<LevelIndexer>().Get<AttackerLevelDef>(level, attacker);
			if (def == null) {
				def = GetLast(attacker);
			}

			return def;

		}
		/// <summary>
		/// Returns the attacker's first level entry from the same indexer that GetLast reads.
		/// </summary>
		public static AttackerLevelDef GetDefault(AttackerDef attacker)
		{
			return Indexer<LevelIndexer>().GetFirst<AttackerLevelDef>(attacker);
		}
		public static AttackerLevelDef GetLast(AttackerDef attacker)
		{
			return Indexer<LevelIndexer>().GetLast<AttackerLevelDef>(attacker);
		}
	}

}
