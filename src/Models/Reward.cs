/*
 * Defines the reward hierarchy: an abstract Reward whose serialized "type" string picks the
 * concrete subclass, plus subclasses for coins, gold, battle points, buildings, items, staff and
 * pictures. Each subclass reads its fields in a hand-written Deserialize that steps into the
 * source node key by key, and "coefficient" is optional. The amount for a user is the base value
 * plus the coefficient times the user's level id minus one, with the coefficient term truncated.
 * Apply credits the user for coins, battle points, buildings and items. RequestStar asks
 * ExpStarController for the on-screen effect. ForceApply defaults to Apply, but building and item
 * rewards override it to add without their capacity check.
 */
using System;
using President.Models.Defs;
using UnityEngine;

namespace President.Models
{
	/// <summary>
	/// 報酬モデルのスーパークラス。
	/// </summary>
	[SuperClass( typeof( RewardType ), "type", SuperClassAttribute.Type.STRING )]
	public abstract class Reward
	{
		//--------------------
		// 抽象メソッド
		//--------------------

		/// <summary>
		/// 報酬の名前を返す。
		/// </summary>
		public abstract string GetRewardName();

		/// <summary>
		/// ユーザに渡す報酬数を返す。
		/// </summary>
		public abstract int GetAmount( UserModel user );

		/// <summary>
		/// 報酬を配布する。
		/// 報酬は貯蔵量の上限値まで配布を行い、それ以上増えない。
		/// </summary>
		public abstract void Apply( UserModel user );

		/// <summary>
		/// 報酬を配布する。
		/// 報酬は貯蔵量の上限値を超える。
		/// </summary>
		public virtual void ForceApply( UserModel user )
		{
			// Types with no storage limit need no override, so forced and normal distribution are
			// the same for them.
			Apply( user );
		}

		/// <summary>
		/// 報酬のアイコンを返す。
		/// 工場アイテムの場合はアイテムのアイコンを返す。
		/// </summary>
		public abstract SpriteRepresentation GetIcon();

		/// <summary>
		/// 報酬の星を一つ発生させる
		/// </summary>
		/// <param name="trans">発生場所</param>
		/// <param name="offset">発生場所のオフセット</param>
		public abstract void RequestStar( Transform trans, Vector3 offset );

		/// <summary>
		/// 影響係数を返す
		/// </summary>
		public float coefficient
		{
			// When the data has no "coefficient" key this stays at its 0f initializer, and
			// GetAmount then equals the base value at every level.
			get { return m_coefficient;	}
		}

		/// <summary>
		/// 被影響係数。
		/// 実際の報酬に影響がある値
		/// </summary>
		[OptionalAttribute]
		[SerializableField( "coefficient", "影響係数" )]
		protected XorFloat m_coefficient = 0f;
	} // public abstract class Reward



	/// <summary>
	/// コインの報酬モデルクラス。
	/// </summary>
	[StaticSerializable]
	[SubClass( RewardType.COIN )]
	public class CoinReward : Reward, IStaticSerializable
	{
		#region インスタンス変数

		/// <summary>
		/// コイン報酬数。
		/// </summary>
		[SerializableField( "value" )]
		public XorLong value;
		#endregion

		#region メソッド

		/// <summary>
		/// These keys must match the SerializableField names, because Deserialize reads by them,
		/// not by the attributes.
		/// </summary>
		private static DicKey __value = new DicKey( "value" ); private static DicKey __m_coefficient = new DicKey( "coefficient" );
		/// <summary>
		/// "value" is read unconditionally, while "coefficient" is read only when TryPush finds it.
		/// Every successful Push or TryPush is paired with a Pop to return to the reward's own
		/// node.
		/// </summary>
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic){
			var temp = default(IDeserializationRoot);
			// The coin value goes through the generic object deserializer for its long-valued
			// type, not through intValue like the int-valued rewards.
			temp = dic.Push( __value ); value = (XorLong)ObjSerializer.DeserializeIObjSerializable( ctx, typeof(XorLong), temp ); dic.Pop();
			// After a successful TryPush, dic itself points at the child node, which is why temp
			// is set to dic before reading floatValue.
			if(dic.TryPush( __m_coefficient )){ temp = dic; m_coefficient = new XorFloat(temp.floatValue, ctx);dic.Pop();}
		}



		/// <summary>
		/// 報酬の名前を返す。
		/// </summary>
		public override string GetRewardName()
		{
			return GameString.GetString( Message.Common_msg.COIN );
		}
		
		/// <summary>
		/// ユーザに渡す報酬数を返す。
		/// </summary>
		public override int GetAmount( UserModel user )
		{
			// Worked example: value 100, coefficient 2.5, level id 5 gives (int)(2.5 × 4) = 10, so
			// 110. At level id 1 the term is 0. The total is narrowed to int, while GetAmountLong
			// keeps it long.
			return ( int )( value + ( int )( m_coefficient * ( user.level.id - 1 ) ) );
		}
		/// <summary>
		/// ユーザに渡す報酬数を返す。
		/// </summary>
		public long GetAmountLong( UserModel user )
		{
			// This uses the same formula without the final narrowing to int, so coin totals beyond
			// the int range stay intact.
			return value + ( long )( m_coefficient * ( user.level.id - 1 ) );
		}
		
		/// <summary>
		/// 報酬のアイコンを返す。
		/// </summary>
		public override SpriteRepresentation GetIcon()
		{
			return SpriteRepresentation.UI( "CB_UI_Icon_Coin02_A_001" );
		} 
		
		/// <summary>
		/// 報酬を配布する。
		/// </summary>
		public override void Apply( UserModel user )
		{
			// The user is credited with the level-scaled amount, not the raw value.
			user.coin += GetAmount( user );
		}
		
		/// <summary>
		/// 報酬にリクエストを送る。
		/// </summary>
		/// <param name="trans">発生場所</param>
		/// <param name="offset">発生場所のオフセット</param>
		public override void RequestStar( Transform trans, Vector3 offset )
		{
			// The star receives the base value cast to int, without the level term.
			ExpStarController.Instance.AddCoinStar( trans, offset, ( int )( value ) );
		}
		
		#endregion
	} // public class CoinReward
	
	
	
	/// <summary>
	/// 金塊の報酬モデルクラス。
	/// </summary>
	[StaticSerializable]
	[SubClass( RewardType.GOLD )]
	public class GoldReward : Reward, IStaticSerializable
	{
		#region インスタンス変数

		/// <summary>
		/// 金塊報酬数。
		/// </summary>
		[SerializableField( "value" )]
		public XorInt value;
		#endregion
		#region メソッド

		private static DicKey __value = new DicKey( "value" ); private static DicKey __m_coefficient = new DicKey( "coefficient" );
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic){
			var temp = default(IDeserializationRoot);
			// Built directly from intValue with the context, unlike the coin value.
			temp = dic.Push( __value ); value = new XorInt(temp.intValue, ctx);dic.Pop();
			if(dic.TryPush( __m_coefficient )){ temp = dic; m_coefficient = new XorFloat(temp.floatValue, ctx);dic.Pop();}
		}
		
		/// <summary>
		/// 報酬の名前を返す。
		/// </summary>
		public override string GetRewardName()
		{
			return GameString.GetString( Message.Common_msg.GOLD );
		}
		
		/// <summary>
		/// ユーザに渡す報酬数を返す。
		/// </summary>
		public override int GetAmount( UserModel user )
		{
			// This is the same formula as the coin reward, computed in int. For example, value 10,
			// coefficient 1, level id 3 gives 12.
			return value + ( int )( m_coefficient * ( user.level.id - 1 ) );
		}
		
		/// <summary>
		/// 報酬のアイコンを返す。
		/// </summary>
		public override SpriteRepresentation GetIcon()
		{
			return SpriteRepresentation.UI( "CB_UI_Icon_Cash01_A_001" );
		}
		
		/// <summary>
		/// 報酬を配布する。
		/// </summary>
		public override void Apply( UserModel user )
		{
		}
		
		/// <summary>
		/// 報酬にリクエストを送る。
		/// </summary>
		/// <param name="trans">発生場所</param>
		/// <param name="offset">発生場所のオフセット</param>
		public override void RequestStar( Transform trans, Vector3 offset )
		{
		}
		
		#endregion
	} // public class GoldReward
	
	
	
	/// <summary>
	/// バトルポイントの報酬モデルクラス。
	/// </summary>
	[StaticSerializable]
	[SubClass( RewardType.POINT )]
	public class BattlePointReward : Reward, IStaticSerializable
	{
		#region インスタンス変数
		
		/// <summary>
		/// バトルポイント報酬数。
		/// </summary>
		[SerializableField( "value" )]
		public XorInt value;
		#endregion
		#region メソッド

		private static DicKey __value = new DicKey( "value" ); private static DicKey __m_coefficient = new DicKey( "coefficient" );
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic){
			var temp = default(IDeserializationRoot);
			temp = dic.Push( __value ); value = new XorInt(temp.intValue, ctx);dic.Pop();
			if(dic.TryPush( __m_coefficient )){ temp = dic; m_coefficient = new XorFloat(temp.floatValue, ctx);dic.Pop();}
		}
		
		/// <summary>
		/// 報酬の名前を返す。
		/// </summary>
		public override string GetRewardName()
		{
			// The name comes from the shared message table, not from the data.
			return GameString.GetString( Message.Common_msg.BATTLE_POINT );
		}
		
		/// <summary>
		/// ユーザに渡す報酬数を返す。
		/// </summary>
		public override int GetAmount( UserModel user )
		{
			return value + ( int )( m_coefficient * ( user.level.id - 1 ) );
		}
		
		/// <summary>
		/// 報酬のアイコンを返す。
		/// </summary>
		public override SpriteRepresentation GetIcon()
		{
			return SpriteRepresentation.UI( "CB_UI_Icon_Bp01_A_001" );
		}
		
		/// <summary>
		/// 報酬を配布する。
		/// </summary>
		public override void Apply( UserModel user )
		{
			// Credits the level-scaled amount to the user's battle points.
			user.battlePoint += GetAmount( user );
		}
		
		/// <summary>
		/// 報酬にリクエストを送る。
		/// </summary>
		/// <param name="trans">発生場所</param>
		/// <param name="offset">発生場所のオフセット</param>
		public override void RequestStar( Transform trans, Vector3 offset )
		{
			// Like coins, the star shows the base value, not GetAmount.
			ExpStarController.Instance.AddBattlePointStar( trans, offset, ( int )( value ) );
		}
		
		#endregion
	} // public class BattlePointReward
	
	
	
	/// <summary>
	/// 建物の報酬モデルクラス。
	/// </summary>
	[SubClass( RewardType.BUILDING )]
	[StaticSerializable]
	public class BuildingReward : Reward, IStaticSerializable
	{
		#region インスタンス変数
		
		/// <summary>
		/// 建物定義インスタンスへの参照。
		/// </summary>
		[SerializableField( "id" )]
		protected Def<BuildingParameterDef>.Ref m_building;
		
		/// <summary>
		/// 建物報酬数。
		/// </summary>
		[SerializableField( "value" )]
		public XorInt value;
		#endregion
		#region プロパティ
		
		/// <summary>
		/// The getter resolves the reference through Value on each access. The setter keeps only
		/// the def's id in a new Ref.
		/// </summary>
		public BuildingParameterDef building
		{
			get { return m_building.Value; }
			set { m_building = new Def<BuildingParameterDef>.Ref( value.id ); }
		}
		
		
		#endregion
		#region メソッド

		private static DicKey __m_building = new DicKey( "id" ); private static DicKey __value = new DicKey( "value" ); private static DicKey __m_coefficient = new DicKey( "coefficient" );
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic){
			var temp = default(IDeserializationRoot);
			// The "id" node is read as an int. A missing node or a JSON null leaves m_building
			// null, and then the building property cannot be resolved.
			temp = dic.Push( __m_building );m_building = (temp != null && !temp.isNull)?new Def<BuildingParameterDef>.Ref(new XorInt(Convert.ToInt32(temp.intValue), ctx)):null;dic.Pop();
			temp = dic.Push( __value ); value = new XorInt(temp.intValue, ctx);dic.Pop();
			if(dic.TryPush( __m_coefficient )){ temp = dic; m_coefficient = new XorFloat(temp.floatValue, ctx);dic.Pop();}
		}
		
		/// <summary>
		/// 報酬の名前を返す。
		/// </summary>
		public override string GetRewardName()
		{
			// Resolves the def first, then reads the name from its nested building object.
			return building.building.name;
		}
		
		/// <summary>
		/// ユーザに渡す報酬数を返す。
		/// </summary>
		public override int GetAmount( UserModel user )
		{
			return value + ( int )( m_coefficient * ( user.level.id - 1 ) );
		}
		
		/// <summary>
		/// 報酬のアイコンを返す。
		/// </summary>
		public override SpriteRepresentation GetIcon()
		{
			return building.building.icon;
		}
		
		/// <summary>
		/// 報酬を配布する。
		/// </summary>
		public override void Apply( UserModel user )
		{
			// Apply passes the base value, not GetAmount. When storage cannot take it, the count
			// is added to user.notice instead, and the user is marked dirty with both flags false.
			if( user.storageBuildings.Addable( building, value ) )
			{
				user.storageBuildings.Add( building, value );
			}
			else
			{
				user.notice += value;
				user.SetDirty( false, false );
			}
		}
		
		/// <summary>
		/// 報酬を配布する。
		/// </summary>
		public override void ForceApply( UserModel user )
		{
			// Adds without asking Addable first, so storage may go beyond its limit.
			user.storageBuildings.Add( building, value );
		}
		
		/// <summary>
		/// 報酬にリクエストを送る。
		/// </summary>
		/// <param name="trans">発生場所</param>
		/// <param name="offset">発生場所のオフセット</param>
		public override void RequestStar( Transform trans, Vector3 offset )
		{
			// Uses only trans.position and ignores offset. The count is the base value, keyed by
			// the nested building id.
			ExpStarController.Instance.AddNormalBuildingStar( trans.position, value, building.building.id );
		}
		
		#endregion
	} // public class BuildingReward
	
	
	
	/// <summary>
	/// アイテムの報酬モデルクラス。
	/// </summary>
	[StaticSerializable]
	[SubClass( RewardType.ITEM )]
	public class ItemReward : Reward, IStaticSerializable
	{
		#region インスタンス変数
		
		/// <summary>
		/// アイテム定義インスタンスへの参照。
		/// </summary>
		[SerializableField( "id" )]
		protected Def<ItemDef>.Ref m_item;
		
		/// <summary>
		/// アイテム報酬数。
		/// </summary>
		[SerializableField( "value" )]
		public XorInt value;
		#endregion
		#region プロパティ
		
		/// <summary>
		/// Same pattern as BuildingReward.building: the getter resolves the reference, and the
		/// setter stores only the id.
		/// </summary>
		public ItemDef item
		{
			get { return m_item.Value; }
			set { m_item = new Def<ItemDef>.Ref( value.id ); }
		}
		#endregion
		#region メソッド

		private static DicKey __m_item = new DicKey( "id" ); private static DicKey __value = new DicKey( "value" ); private static DicKey __m_coefficient = new DicKey( "coefficient" );
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic){
			var temp = default(IDeserializationRoot);
			// A null or missing "id" leaves m_item null, just as for buildings.
			temp = dic.Push( __m_item );m_item = (temp != null && !temp.isNull)?new Def<ItemDef>.Ref(new XorInt(Convert.ToInt32(temp.intValue), ctx)):null;dic.Pop();
			temp = dic.Push( __value ); value = new XorInt(temp.intValue, ctx);dic.Pop();
			if(dic.TryPush( __m_coefficient )){ temp = dic; m_coefficient = new XorFloat(temp.floatValue, ctx);dic.Pop();}
		}
		
		/// <summary>
		/// 報酬の名前を返す。
		/// </summary>
		public override string GetRewardName()
		{
			// Reads through m_item.Value directly, which is equivalent to the item property.
			return m_item.Value.name;
		}
		
		/// <summary>
		/// ユーザに渡す報酬数を返す。
		/// </summary>
		public override int GetAmount( UserModel user )
		{
			return value + ( int )( m_coefficient * ( user.level.id - 1 ) );
		}
		
		/// <summary>
		/// 報酬のアイコンを返す。
		/// </summary>
		public override SpriteRepresentation GetIcon()
		{
			return m_item.Value.icon;
		}
		
		/// <summary>
		/// 報酬を配布する。
		/// </summary>
		public override void Apply( UserModel user )
		{
			// GetAmount is recomputed for the check and again for the add, cast to uint both
			// times. Unlike buildings, items use the level-scaled amount.
			if( user.items.Addable( item, ( uint )GetAmount( user ) ) )
			{
				user.items.Add( item, ( uint )GetAmount( user ) );
			}
			else
			{
				// The notice count also receives the scaled amount when the inventory cannot
				// accept it.
				user.notice += GetAmount( user );
				user.SetDirty( false, false );
			}
		}
		
		/// <summary>
		/// 報酬を配布する。
		/// </summary>
		public override void ForceApply( UserModel user )
		{
			// The forced path skips Addable and adds the scaled amount regardless of capacity.
			user.items.Add( item, ( uint )GetAmount( user ) );
		}
		
		/// <summary>
		/// 報酬にリクエストを送る。
		/// </summary>
		/// <param name="trans">発生場所</param>
		/// <param name="offset">発生場所のオフセット</param>
		public override void RequestStar( Transform trans, Vector3 offset )
		{
			// The star count is the base value, paired with the item def id.
			ExpStarController.Instance.AddNormalProduceStar( trans, offset, value, item.id );
		}
		
		/// <summary>
		/// 星のリクエストを送る(ハロー有り)
		/// </summary>
		/// <param name="trans">発生場所</param>
		/// <param name="offset">発生場所のオフセット</param>
		/// <param name="withHalo">ハローを付けるかどうか</param>
		public void RequestStar( Transform trans, Vector3 offset, bool withHalo )
		{
			// This is an overload, not an override, so callers need an ItemReward-typed reference
			// to pass withHalo.
			ExpStarController.Instance.AddNormalProduceStar( trans, offset, value, item.id, withHalo );
		}
		#endregion
	} // public class ItemReward
	
	
	
	/// <summary>
	/// スタッフレベルの報酬モデルクラス。
	/// </summary>
	[StaticSerializable]
	[SubClass( RewardType.STAFF )]
	public class StaffReward : Reward, IStaticSerializable
	{
		#region インスタンス変数
		
		/// <summary>
		/// スタッフ報酬数。
		/// </summary>
		[SerializableField( "value" )]
		public XorInt value;
		#endregion
		#region メソッド
		
		private static DicKey __value = new DicKey( "value" ); private static DicKey __m_coefficient = new DicKey( "coefficient" );
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic){
			var temp = default(IDeserializationRoot);
			// Same required-value and optional-coefficient shape as the other int-valued rewards.
			temp = dic.Push( __value ); value = new XorInt(temp.intValue, ctx);dic.Pop();
			if(dic.TryPush( __m_coefficient )){ temp = dic; m_coefficient = new XorFloat(temp.floatValue, ctx);dic.Pop();}
		}
		
		/// <summary>
		/// 報酬の名前を返す。
		/// </summary>
		public override string GetRewardName()
		{
			return GameString.GetString( Message.Common_msg.COIN );
		}
		
		/// <summary>
		/// ユーザに渡す報酬数を返す。
		/// </summary>
		public override int GetAmount( UserModel user )
		{
			return value + ( int )( m_coefficient * ( user.level.id - 1 ) );
		}
		
		/// <summary>
		/// 報酬のアイコンを返す。
		/// </summary>
		public override SpriteRepresentation GetIcon()
		{
			return SpriteRepresentation.UI( "CB_UI_Icon_Coin02_A_001" );
		}
		
		/// <summary>
		/// 報酬を配布する。
		/// </summary>
		public override void Apply( UserModel user )
		{
		}
		
		/// <summary>
		/// 報酬にリクエストを送る。
		/// </summary>
		/// <param name="trans">発生場所</param>
		/// <param name="offset">発生場所のオフセット</param>
		public override void RequestStar( Transform trans, Vector3 offset )
		{
		}
		#endregion
	} // public class StaffReward
	
	
	
	/// <summary>
	/// 画像の報酬モデルクラス。
	/// </summary>
	[StaticSerializable]
	[SubClass( RewardType.PICTURE )]
	public class PictureReward : Reward, IStaticSerializable
	{
		#region インスタンス変数
		
		/// <summary>
		/// ポイント数。
		/// </summary>
		[SerializableField( "value" )]
		public XorInt value;
		
		/// <summary>
		/// 画像のファイル名。
		/// </summary>
		[SerializableField( "imageFileName" )]
		public string fileName;
		
		/// <summary>
		/// 進化画面フラグ。
		/// true:進化後の画面を表示する。
		/// </summary>
		[SerializableField( "evolved" ), TemporaryOptionalAttribute()]
		public bool evolved;
		#endregion
		#region メソッド

		/// <summary>
		/// Four keys: "value" and "imageFileName" are required, while "evolved" and "coefficient"
		/// are optional.
		/// </summary>
		private static DicKey __value = new DicKey( "value" ); private static DicKey __fileName = new DicKey( "imageFileName" ); private static DicKey __evolved = new DicKey( "evolved" ); private static DicKey __m_coefficient = new DicKey( "coefficient" );
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic){
			var temp = default(IDeserializationRoot);
			temp = dic.Push( __value ); value = new XorInt(temp.intValue, ctx);dic.Pop();
			// A string node is taken as is. Any other node goes through the generic deserializer
			// and is cast to string.
			temp = dic.Push( __fileName ); fileName = (!temp.isString)?(string)ObjSerializer.DeserializeImpl( ctx, typeof(string), temp ):temp.stringValue;dic.Pop();
			// When "evolved" is absent the field stays false.
			if(dic.TryPush( __evolved )){ temp = dic; evolved = temp.boolValue;dic.Pop();}
			if(dic.TryPush( __m_coefficient )){ temp = dic; m_coefficient = new XorFloat(temp.floatValue, ctx);dic.Pop();}
		}
		
		public override string GetRewardName()
		{
			return GameString.GetString( Message.Common_msg.COIN );
		}

		public override int GetAmount(UserModel user)
		{
			// Same level formula as the other rewards, even though Apply gives nothing.
			return value + ( int )( m_coefficient * ( user.level.id - 1 ) );
		}

		public override SpriteRepresentation GetIcon()
		{
			// The icon comes from the data's file name, not from a fixed sprite.
			return SpriteRepresentation.Item( fileName );
		}

		public override void Apply(UserModel user)
		{
		}
		
		public override void RequestStar(Transform trans, Vector3 offset)
		{}
		#endregion
	} // public class PictureReward
} // namespace President.Models
