/*
 * Extends BuildingModel with field-driven deserialization, lazy shipping state, build-time
 * boosting and a search for the buildings a change reaches. It also declares the event, reward and
 * status types its callers exchange. GetInfluencedBuildings starts from this building and adds
 * connected stations for railroad types. It then walks the supporters, or every session building
 * in its effect area after REMODEL_COMPLETE, and finally merges what GetChangedResourceBuildings
 * gathered and what the session user reports as affected. GetChangedResourceBuildings records its
 * findings in the shared changedResourceBuildings field, so that field must be reset before each
 * search.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;



using President.Models;
using President.Models.Defs;
using President.Models.Skills;

namespace President.Models
{
	public partial class BuildingModel : BaseBuildingModel, IStaticSerializable
	{
		/// <summary>
		/// Unlike the key-by-key readers of the other building kinds, hands the whole node to
		/// ObjSerializer.DeserializeFields to fill this instance.
		/// </summary>
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			ObjSerializer.DeserializeFields(ctx, this, dic);
		}

		// 輸送
		public Shippings shippings
		{
			// Created on first access and bound to this building; later reads return the same
			// Shippings.
			get { return m_shippings ?? (m_shippings = new Shippings(this)); }
		}

		// 建築時間を短縮する
		public void BoostBuildingTime(DateTime setTime)
		{
			// The event is emitted after the assignment, so listeners already see the new start
			// time.
			buildStartedAt = setTime;
			Emit(EventType.BOOST_BUILDING_TIME);
		}

		// スモッグ能力を持つ場合，影響先の建物に通知する
		public void EmitOther(IEnumerable<BuildingModel> lastSupportings = null)
		{
			// Nothing is emitted unless some ability is a SmogAbilityModel, not even for
			// lastSupportings. Each current supporting gets Emit(EventType.NONE), then each
			// building in lastSupportings does, so a building in both is notified twice.
			if (abilities.OfType<SmogAbilityModel>().Any())
			{
				foreach (var building in supportings)
				{
					building.Emit(EventType.NONE);
				}
				if (lastSupportings != null)
				{
					foreach (var building in lastSupportings)
					{
						building.Emit(EventType.NONE);
					}
				}
			}
		}

		// 影響を受ける建物の一覧を取得する
		public HashSet<BuildingModel> GetInfluencedBuildings(EventType type = EventType.NONE)
		{
			// The set always holds this building, so the result is never empty.
			var result = new HashSet<BuildingModel>();
			result.Add(this);
			bool isRailroad = false;
			// Type ids 34 and 24 set isRailroad: each connected station joins the set together
			// with the buildings that station supports.
			if (def.typeId == 34 || def.typeId == 24)
			{
				isRailroad = true;
				foreach (var station in connectedStations)
				{
					result.Add(station);
					result.AddRange(station.supportings);
				}
			}

			IEnumerable<BuildingModel> sources = null;
			if (type == EventType.REMODEL_COMPLETE)
			{
				// On REMODEL_COMPLETE the sources are every session building whose area collides
				// with this building's effect area, which can include this building; the Where
				// runs lazily inside the loop below. Any other event uses supporters.
				sources = Session.current.buildings.Where(building => this.GetEffectArea().IsCollided(building.GetArea()));
			}
			else
			{
				sources = supporters;
			}

			if (sources != null)
			{
				foreach (var supporter in sources)
				{
					// For a building that is not isRailroad, a supporter of type 25 or 33 is
					// handled differently when two things hold. It must have an available passive
					// skill aimed at RAILROAD_OTHER, and the session user's affected buildings,
					// computed at the supporter's own pos and rotation, must include this exact
					// instance. That supporter contributes its connected stations and their
					// supportings instead, and continue skips adding the supporter and its own
					// supportings.
					if (!isRailroad && (supporter.def.typeId == 25 || supporter.def.typeId == 33))
					{
						if (supporter.availablePassiveSkills.Any(skill => skill.effectedBuildingType == EffectedBuildingType.RAILROAD_OTHER)
							&& Session.current.user.GetAffectedBuildings(supporter, supporter.pos, supporter.rotation).Any(building => ReferenceEquals(building, this)))
						{
							foreach (var station in supporter.connectedStations)
							{
								result.Add(station);
								result.AddRange(station.supportings);
							}
							continue;
						}
					}
					// Default case: the supporter and every building it supports.
					result.AddRange(supporter.supportings);
					result.Add(supporter);
				}
			}

			// Reset first: GetChangedResourceBuildings both adds to and checks against this field.
			// Leftovers from an earlier call would otherwise be merged again and would stop the
			// recursion early.
			changedResourceBuildings = new HashSet<BuildingModel>();
			GetChangedResourceBuildings(this);
			result.AddRange(changedResourceBuildings);
			// Finally adds what the session user reports as affected by this building at its
			// current pos and rotation.
			result.AddRange(Session.current.user.GetAffectedBuildings(this, pos, rotation));
			return result;
		}

		// 電力・水の必要量を変化させる建物を集める
		private void GetChangedResourceBuildings(BuildingModel building)
		{
			// True when any available passive skill raises or lowers the water or electricity
			// need, by count or by percent; these eight identifiers are the only ones checked.
			bool changesResource = building.availablePassiveSkills.Any(skill =>
				skill.descDef.identifier == PassiveSkillType.NEED_ELECTRIC_COUNT_DOWN
				|| skill.descDef.identifier == PassiveSkillType.NEED_ELECTRIC_COUNT_UP
				|| skill.descDef.identifier == PassiveSkillType.NEED_ELECTRIC_PERSENT_DOWN
				|| skill.descDef.identifier == PassiveSkillType.NEED_ELECTRIC_PERSENT_UP
				|| skill.descDef.identifier == PassiveSkillType.NEED_WATER_COUNT_DOWN
				|| skill.descDef.identifier == PassiveSkillType.NEED_WATER_COUNT_UP
				|| skill.descDef.identifier == PassiveSkillType.NEED_WATER_PERSENT_DOWN
				|| skill.descDef.identifier == PassiveSkillType.NEED_WATER_PERSENT_UP);
			// A building without such a skill is neither added nor explored here, though the call
			// for its supporter still adds it below.
			if (changesResource)
			{
				changedResourceBuildings.Add(building);
				// The building is added before recursing, so cycles end. A supporting already in
				// the set is skipped, and Where re-checks Contains while enumerating, so one added
				// by an earlier recursive call in this loop is skipped too. Example: A changes
				// water need and supports B, which changes electricity and supports A. A is added,
				// B is visited and added, and A is then skipped.
				foreach (var supporting in building.supportings.Where(s => !changedResourceBuildings.Contains(s)))
				{
					GetChangedResourceBuildings(supporting);
				}
				// All direct supportings are added at the end, whether or not they have such a
				// skill themselves.
				changedResourceBuildings.AddRange(building.supportings);
			}
		}

		#region StoreData
		public class StoredData {
			// 現住人数
			public long currentPeople { get; set; }
			// 人口供給数
			public long peopleSupply { get; set; }
			// 現在の水使用量
			public int water { get; set; }
			// 水使用率
			public double waterPersent { get; set; }
			// 現在の電力使用量
			public int electricity { get; set; }
			// 電力使用率
			public double electricityPercent { get; set; }
			// お小遣い現在値
			public double increaseCoin { get; set; }
			// お小遣い比率
			public double increaseCoinPersent { get; set; }
			// エリア情報
			public RectArea area { get; set; }
			// 収穫可能個数
			public int totalItem { get; set; }
			// 資源所有量
			public Vector2 range { get; set; }
		}
		#endregion

		#region Event Delegate Class
		/// <summary>
		/// Carries an event's source, type and optional payload; the shorter constructors default
		/// type to NONE and param to null.
		/// </summary>
		public struct Event
		{
			public EventType type;
			public IBuildingModel source;
			public object param;
			public Event(IBuildingModel source, EventType type, object param) { this.type = type; this.source = source; this.param = param; }
			public Event(IBuildingModel source, EventType type) : this(source, type, null) {}
			public Event(IBuildingModel source) : this(source, EventType.NONE, null) {}

			/// <summary>
			/// Direct cast of param: a wrong type throws InvalidCastException, and a null param
			/// with a value-type T throws NullReferenceException.
			/// </summary>
			public T GetParameter<T>() { return (T)param; }
			/// <summary>
			/// Returns default(T) when param is not an object[], for example null or a single
			/// value; an index outside the array still throws IndexOutOfRangeException.
			/// </summary>
			public T GetParameterAt<T>(int index) { var list = param as object[]; return list != null ? (T)list[index] : default(T); }

			public override string ToString() { return string.Format("BuildingModel.Event({0}, {1}, {2})", type, source, param); }
		}
		public enum EventType
		{
			NONE,					// イベントなし
			COMPLETED,				// 建設完了
			SET_SPEED,
			COLLECTED,				// 回収された
			COLLECTEDITEM,
			RANKUP,					// ランクアップ
			HAPPENING_START,		// ハプニング開始
			HAPPENING_RESCUE,		// ハプニング対処
			HAPPENING_UNRESCUE,		// ハプニング未対処
			HAPPENING_COMPLETE,		// ハプニング解除成功
			HAPPENING_FAIL,			// ハプニング解除失敗
			HAPPENING_DAMAGE,	    // 建物が壊れた
			VISIBILITY_CHANGED,		// 表示設定変更
			SPRITE_CHANGED,			// スプライト変更
			BUYOUT,					// 買取
			BUYOUTCOMPLETED,		// 買取完了
			BUYOUT_CANCEL,			// キャンセル
			BUYOUT_OPPOSED,			// 他プレイヤのキャンセル
			CANCEL_PROMOTABLE,		// 昇格条件を満たし，昇格を取り消し
			PROMOTION_START,		// 昇格開始
			PROMOTION_COMPLETABLE,	// 昇格可能になった
			PROMOTION_COMPLETE,		// 昇格．イベントが発火したらm_promotionはnull
			BOOST_COIN,             // 今すぐ回収
			BOOST_PRODUCT,			// 今すぐ収穫
			BOOST_COLLECTITEM,       // 今すぐ回収
			COMPLETABLE,            // 建設完了待ち
			COME_USER_AREA,         // ユーザエリアに登録された時
			START_PRODUCE,			// 生産開始
			COLLECTABLE_ITEM,		// 回収可能になったとき
			COOLTIME,				// 永久施設のクールタイム中
			BOOST_BUYOUT_COOLTIME,	// 今すぐ買取クールタイム短縮
			BROKEN,
			DELETE,
			LEFT,
			RESET_COLLECT_COIN,
			PREPARE_ACTIVE_SKILL,
			HIGH_SPEED_COLLECT,		// 瞬間回収
			CHANGE_OWNER, 			// 建物の新しいオーナーの登録を行う
			RESTORE, 				// 復旧済みに変更
			HUNTING_SET,			// 罠がセットされる
			HUNTING_AWAY,			// 罠の餌が無くなる
			HUNTING_CATCH,			// 獲物を捕まえた
			HUNTING_TAP,			// 仕掛けた罠の確認
			GET_RANDOM_REWARD,		// ランダム報酬を受け取った
			HELP_SEND,				// 助けを求める
			HELP_RECV,				// 助けを求められた
			BOOST_BUILDING_TIME,	// 建築時間を短縮する
			MINING,					// 採掘施設イベント
			MINING_PUBLISH, 		// 採掘報酬イベント
			MINING_FEVER,			// 採掘フィーバーイベント
			MINING_LEVELUP,		// 採掘施設レベルアップ
			FISHING_START, 		// 釣り
			FISHING_BOOST, 		// 釣り瞬間回収
			FISHING_COLLECT, 	// 釣り回収
			SHOT_COLLECT, 		// 射的回収
			BUILDING_ABILITY, 	// 能力使用による生産効果
			REMODEL_START,		// リモデル開始
			REMODEL_COMPLETE,		// リモデル完成
			REMODEL_BOOST,			// 今すぐリモデル完了
			RECOVERY, 		// 復旧援助
			ATTACKER_DAMAGE,
			ATTACKER_REPORT,
			ATTACKER_BREAK,
			ATTACKER_DEFENSE,
			ATTACKER_MINE,
			RAILWAY_UPDATE, 		// 電車施設に駅など変更を加えた際のイベント
			TRAIN_CHANGE, 			// 編成を変えた時のイベント
			BOOST_FROM_TRAIN,  		// 電車通過系施策を判定するイベント
			RESTAURANT_CHECKOUT, 		// 料金回収
			RESTAURANT_COLLECT, 		// 支払い
			RESTAURANT_SET_DIRTY, 		// 汚れている皿を操作
			EDIT_SELECT, 		// 編集モードで建物を選択する
		}
		#endregion

		#region RewardArgs
		// 報酬発火のイベントで使う構造体
		public class RewardEventArgs
		{
			// 称号ポイント
			public int coin;
			// ユーザ経験値
			public int experience;
			// 職員経験値
			public int staffExperience;
			// 補給物資
			public int support;
			// 人口供給
			public int people;
			// 電力供給
			public int electricity;
			// 給水供給
			public int water;
			// 収穫物
			public int itemId;
		}
		/// <summary>
		/// Values are explicit and not contiguous (0, 3, 4, 6), so casting any other integer gives
		/// an unnamed value.
		/// </summary>
		public enum CollectStatus {
			NONE 		= 0,
			OVER_50 	= 3,
			OVER_75 	= 4,
			COMPLETE 	= 6
		}
		/// <summary>買取イベント発火に使う構造体</summary>
		public class BuyoutEventArgs {
			public Users.Ref self;
			public Users.Ref buyoutUser;
			public bool isBuyout;
		}
		/// <summary>昇格結果通知イベントに使う構造体</summary>
		public class PromoteEventArgs {
			public BuildingModel baseModel;
			public BuildingDef pastDef;
			public bool pastRotation;
			public List<BuildingModel> materials;
		}
		// 建物状態
		public enum Status {
			/// <summary>
			/// Numbering starts at 1, so default(Status) is 0 and matches no member.
			/// </summary>
			COMPLETE = 1, 	// 建築完了
			UNFINISHED = 2			// 建築中
		}
		#endregion

	}

	/// <summary>
	/// Registered for BuildingType.NONE; reads only the optional hash and version keys and leaves
	/// every other field at its default.
	/// </summary>
	[StaticSerializable, SubClass(BuildingType.NONE)]
	public class NoneBuildingModel : BaseBuildingModel, IStaticSerializable
	{
		private static DicKey __m_hash = new DicKey("hash");
		private static DicKey __m_version = new DicKey("version");

		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			if (dic.TryPush(__m_hash))
			{
				m_hash = dic.isString ? dic.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), dic);
				dic.Pop();
			}
			if (dic.TryPush(__m_version))
			{
				m_version = new XorInt(dic.intValue, ctx);
				dic.Pop();
			}
		}
	}

	/// <summary>
	/// The "type" string of a serialized building selects the subclass whose SubClass attribute
	/// names that BuildingType, such as OBJECT for BlankBuildingModel and NONE for
	/// NoneBuildingModel.
	/// </summary>
	[SuperClass(typeof(BuildingType), "type", SuperClassAttribute.Type.STRING)]
	public class BaseBuildingModel : ModelBase
	{
		#region コンストラクタ
		public BaseBuildingModel () {}
		public BaseBuildingModel (string hash) : base(hash) {}
		#endregion
	}
}
