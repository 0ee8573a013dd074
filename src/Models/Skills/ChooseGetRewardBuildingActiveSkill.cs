/*
 * Handles a building's active skill that lets the player pick a reward from a short list of drawn
 * items. Deserialize fills the skill fields from keyed data: skillParam, skillId and coolTime are
 * read unconditionally, while price, coefficient, description and enabledSceneType are read only
 * when present. Invoke passes the building to the reward-choice state. The nested parameter class
 * draws up to three items whose current amount is positive.
 */
using President.App;
using MainStates = President.App.MainStates;
using President.Models.Defs;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine;
namespace President.Models.Skills
{
	[StaticSerializable]
	[SubClass(SkillType.CHOOSE_GET_REWARD)]
	public class ChooseGetRewardBuildingActiveSkill : BuildingActiveSkill, IStaticSerializable
	{
		[SerializableField("skillParam", "アクティブスキルパラメーター")]
		protected BuildingsSkillParam m_skillParam;
		
		public ChooseGetRewardBuildingActiveSkill()
		{
		}

		private static DicKey __m_skillParam = new DicKey("skillParam");
		private static DicKey __m_DescDef = new DicKey("skillId");
		private static DicKey __m_coolTime = new DicKey("coolTime");
		private static DicKey __m_price = new DicKey("price");
		private static DicKey __m_coefficient = new DicKey("coefficient");
		private static DicKey __m_description = new DicKey("description");
		private static DicKey __m_enabledSceneType = new DicKey("enabledSceneType");

		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			// Every Push is matched by a Pop before the next key is read, so each key is looked up
			// at the same level of the data.
			IDeserializationRoot data = null;
			data = dic.Push(__m_skillParam);
			m_skillParam = (BuildingsSkillParam)ObjSerializer.DeserializeImpl(ctx, typeof(BuildingsSkillParam), data);
			dic.Pop();
			data = dic.Push(__m_DescDef);
			

			// If the skillId entry is missing or null, m_DescDef becomes null rather than a
			// reference.
			m_DescDef = data != null && !data.isNull ? new Def<ActiveSkillDef>.Ref(new XorInt(Convert.ToInt32(data.intValue), ctx)) : null;
			dic.Pop();
			data = dic.Push(__m_coolTime);
			m_coolTime = (ScalableTimeSpan)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(ScalableTimeSpan), data);
			dic.Pop();

			// TryPush enters the key only when it exists, so data is pointed at dic itself, and
			// Pop runs only inside the branch.
			if (dic.TryPush(__m_price))
			{
				data = dic;
				m_price = (PriceModel)ObjSerializer.DeserializeImpl(ctx, typeof(PriceModel), data);
				dic.Pop();
			}
			if (dic.TryPush(__m_coefficient))
			{
				data = dic;
				m_coefficient = new XorFloat(data.floatValue, ctx);
				dic.Pop();
			}
			if (dic.TryPush(__m_description))
			{
				data = dic;
				m_description = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), data);
				dic.Pop();
			}
			if (dic.TryPush(__m_enabledSceneType))
			{
				data = dic;
				m_enabledSceneType = (SkillInvokeSceneType)(int)ObjSerializer.DeserializeEnum(ctx, typeof(SkillInvokeSceneType), data);
				dic.Pop();
			}
		}

		public BuildingsSkillParam skillParam
		{
			get
			{
				return m_skillParam;
			}
		}

		public override void Invoke(UserModel user, BuildingModel building)
		{
			var state = Main.Instance.GetCurrentState() as MainStates.Base;
			// The building is passed through Set, so the new state knows which building's skill
			// was used.
			state.Enter<MainStates.ActiveSkillChooseRewardState>(x => x.Set(building));
		}

		public class BuildingsSkillParam
		{
			/// <summary>
			/// This is the number of slots to fill. A list shorter than this is logged as an error,
			/// but the draw still returns whatever it can.
			/// </summary>
			private const int CHOOSE_COUNT = 3;
			[SerializableField("panelTitle", "Panelタイトル")]
			protected String m_panelTitle;
			[SerializableField("items")]
			protected List<ItemLevelCount> m_items;

			public BuildingsSkillParam()
			{
			}


			public string panelTitle
			{
				get
				{
					return m_panelTitle;
				}
			}
			public List<ItemLevelCount> items
			{
				get
				{
					return m_items;
				}
			}

			public List<ItemLevelCount> GetItemList(BuildingModel model)
			{
				// Only items whose current amount is above zero can be drawn.
				var list = items.Where(x => x.GetCurrentCount(model) > 0).ToList();
				if (list.Count < CHOOSE_COUNT) 
				{
					logger.Error("抽選対象個数が足りない");
				}

				var choosedItems = new List<ItemLevelCount>();
				// The seed comes only from the building's activeSkillInvokeAt value, so calls made
				// for the same invocation time start from the same seed.
				var seed = new System.Random((int)model.activeSkillInvokeAt.ToBinary());
				// The loop stops after three picks or when the list runs out. Each pick is
				// removed, so the result holds no duplicates.
				for (int i = 0; i < CHOOSE_COUNT && list.Count > 0; ++i)
				{
					var item = list.Choose(seed);

					// In multiplayer a BattlePointReward draw does not fill a slot: the item is
					// taken out of the list and the slot is drawn again.
					if (Session.current.isMulti && item.item is BattlePointReward)
					{
						list.Remove(item);
						// Undoing the increment redraws the slot. For example, with five eligible
						// items in multiplayer and a BattlePointReward drawn first, three picks
						// still come from the remaining four.
						i -= 1;
						continue;
					}
					choosedItems.Add(item);
					list.Remove(item);
				}

				return choosedItems;
			}


			public class ItemLevelCount
			{
				[SerializableField("reward")]
				[Optional]
				protected Reward m_item;
				[SerializableField("title")]
				protected TranslateModel m_title;

				public ItemLevelCount()
				{
				}

				public Reward item
				{
					get
					{
						return m_item;
					}
				}
				public string titleFormat
				{
					get
					{
						return m_title;
					}
				}
				public SpriteRepresentation icon
				{
					get
					{
						return item.GetIcon();
					}
				}

				public string GetCurrentTitle(BuildingModel model)
				{
					// The title format receives the reward name as {0} and the session user's
					// amount as {1}.
					return string.Format(titleFormat, item.GetRewardName(), item.GetAmount(Session.current.user));
				}
				public int GetCurrentCount(BuildingModel model)
				{
					return item.GetAmount(Session.current.user);
				}

			}
		}

	}
}
