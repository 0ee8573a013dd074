namespace President.Models
{
	/// <summary>
	/// One part of a price (coin, gold, battle points or one item) as the delivery screens show
	/// it: the amount asked, its icon and name, and how much of it a user holds. The screens tell
	/// the parts apart by subclass.
	/// </summary>
	public abstract class PriceSpriteRepresentation
	{
		protected PriceSpriteRepresentation(long num)
		{
			this.num = num;
		}

		/// <summary>
		/// The amount the price asks for.
		/// </summary>
		public long num { get; private set; }

		public abstract SpriteRepresentation icon { get; }

		public abstract string name { get; }

		/// <summary>
		/// How much of this part the user holds.
		/// </summary>
		public abstract long GetTargetValue(UserModel user);
	}

	public class CoinSpriteRepresentation : PriceSpriteRepresentation
	{
		public CoinSpriteRepresentation(long num) : base(num)
		{
		}

		public override SpriteRepresentation icon { get { return SpriteRepresentation.UI("CB_UI_Icon_Coin02_A_001"); } }

		public override string name { get { return GameString.GetString(Message.Common_msg.COIN); } }

		public override long GetTargetValue(UserModel user)
		{
			return user.coin;
		}
	}

	public class GoldSpriteRepresentation : PriceSpriteRepresentation
	{
		public GoldSpriteRepresentation(long num) : base(num)
		{
		}

		public override SpriteRepresentation icon { get { return SpriteRepresentation.UI("CB_UI_Icon_Cash01_A_001"); } }

		public override string name { get { return GameString.GetString(Message.Common_msg.GOLD); } }

		public override long GetTargetValue(UserModel user)
		{
			return user.gold;
		}
	}

	public class PointSpriteRepresentation : PriceSpriteRepresentation
	{
		public PointSpriteRepresentation(long num) : base(num)
		{
		}

		public override SpriteRepresentation icon { get { return SpriteRepresentation.UI("CB_UI_Icon_Bp01_A_001"); } }

		public override string name { get { return GameString.GetString(Message.Common_msg.BATTLE_POINT); } }

		public override long GetTargetValue(UserModel user)
		{
			return user.battlePoint;
		}
	}

	public class ItemSpriteRepresentation : PriceSpriteRepresentation
	{
		private ItemModel m_item;

		public ItemSpriteRepresentation(ItemModel item) : base(item.count)
		{
			m_item = item;
		}

		/// <summary>
		/// The item and count the price asks for.
		/// </summary>
		public ItemModel GetItemModel()
		{
			return m_item;
		}

		public override SpriteRepresentation icon { get { return m_item.item.icon; } }

		public override string name { get { return m_item.item.name; } }

		public override long GetTargetValue(UserModel user)
		{
			return user.items.GetCount(m_item.item);
		}
	}
}
