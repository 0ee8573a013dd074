/*
 * Indexes buildings by owner so callers can fetch per-user or per-team building lists, per-owner
 * sub-indexers, or counts of building themes. Each indexer is fed Add and Remove calls per
 * building. Remove finds the bucket from the building's current user or team id, so if that id
 * changed after Add, the wrong bucket is searched. InsufficientResources keeps timing entries
 * keyed by building hash and serializes them as delta-encoded integer groups. After deserializing,
 * its Initialize call binds those entries back to buildings by position. The remaining types model
 * inviolable areas, item id/count pairs with gold pricing, and layout menu settings.
 */
#define ERROR_LOG_ENABLED

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace President.Models
{
	/// <summary>
	/// Groups the buildings that pass the filter given to the constructor into one list per team
	/// id, and also keeps them in one flat list.
	/// </summary>
	public class TeamBuildingIndexer : IUserBuildingIndexer, IUserResolvable {
		System.Func<BuildingModel, bool> m_cond;
		/// <summary>
		/// Reading through the indexer creates and stores an empty list for an unknown team. Any
		/// key read this way stays in the map even if no building is ever added.
		/// </summary>
		Dictionary<int, List<BuildingModel>> m_index = new Dictionary<int, List<BuildingModel>>();
		List<BuildingModel> m_all = new List<BuildingModel>();

		public TeamBuildingIndexer (System.Func<BuildingModel, bool> cond) {
			m_cond = cond;
		}

		public void Dispose () {
			m_all.Clear();
			m_index.Clear();
			m_all = null;
			m_index = null;
			m_cond = null;
		}

		/// <summary>
		/// Both overloads cast to IHasTeamId and forward to the int indexer, so a user and a team
		/// id share the same bucket.
		/// </summary>
		public List<BuildingModel> this[Users.Ref user] {
			get {
				return this[((IHasTeamId)user).teamId];
			}
		}
		public List<BuildingModel> this[UserModel user] {
			get {
				return this[((IHasTeamId)user).teamId];
			}
		}
		/// <summary>
		/// Returns the live stored list, so changes made by a caller alter the index itself.
		/// </summary>
		public List<BuildingModel> this[int teamId] {
			get {
				List<BuildingModel> v = null;
				if (!m_index.TryGetValue(teamId, out v)) {
					v = new List<BuildingModel>();
					m_index[teamId] = v;
				}
				return v;
			}
		}

		public IEnumerable<BuildingModel> Unlocked (Users.Ref user) {
			return this[user].Unlocked();
		}
		public IEnumerable<BuildingModel> Unlocked (UserModel user) {
			return this[user].Unlocked();
		}
		public IEnumerable<BuildingModel> Unlocked (int team) {
			return this[team].Unlocked();
		}

		/// <summary>
		/// m_all is a List, so a building passed to Add twice appears twice. Remove takes out only
		/// one occurrence.
		/// </summary>
		public List<BuildingModel> GetAll () {
			return m_all;
		}

		public void Add(BuildingModel building) {
			// The filter runs again in Remove. If its answer for a building changes between Add
			// and Remove, the building stays indexed.
			if (m_cond(building)) {
				List<BuildingModel> v = null;
				if (!m_index.TryGetValue(((IHasTeamId)building.user).teamId, out v)) {
					v = new List<BuildingModel>();
					m_index[((IHasTeamId)building.user).teamId] = v;
				}
				v.Add(building);
				m_all.Add(building);
			}
		}

		public void Remove(BuildingModel building) {
			if (m_cond(building)) {
				// Uses the dictionary indexer rather than TryGetValue. It throws
				// KeyNotFoundException when the team has never had a matching building added or
				// read.
				var v = m_index[((IHasTeamId)building.user).teamId];
				v.Remove(building);
				m_all.Remove(building);
			}
		}
	}

	/// <summary>
	/// Holds one sub-indexer of type T per team id and forwards every building to the sub-indexer
	/// of its owner's team.
	/// </summary>
	public class TeamBuildingIndexer<T> : IUserBuildingIndexer, IUserResolvable<T> where T : class, IUserBuildingIndexer, new() {
		/// <summary>
		/// Values are stored as object and cast back with "as T" on each access.
		/// </summary>
		Dictionary<int, object> m_indexers = new Dictionary<int, object>();

		public TeamBuildingIndexer() {
			m_constructor = () => new T();
		}

		public TeamBuildingIndexer(System.Func<T> constructor) {
			m_constructor = constructor;
		}

		public void Dispose() {
			foreach (var v in m_indexers.Values) {
				var mgr = v as T;
				mgr.Dispose();
			}
			m_indexers.Clear();
			m_indexers = null;
		}

		/// <summary>
		/// Creates the team's sub-indexer with m_constructor on first use, then delegates. The
		/// sub-indexer applies any filtering itself.
		/// </summary>
		public void Add(BuildingModel building) {
			object v = null;
			if (!m_indexers.TryGetValue(((IHasTeamId)building.user).teamId, out v)) {
				v = m_constructor();
				m_indexers[((IHasTeamId)building.user).teamId] = v;
			}
			var mgr = v as T;
			mgr.Add(building);
		}

		public void Remove(BuildingModel building) {
			// Throws KeyNotFoundException if no sub-indexer exists yet for the building's team.
			var v = m_indexers[((IHasTeamId)building.user).teamId];
			var mgr = v as T;
			mgr.Remove(building);
		}

		System.Func<T> m_constructor;

		public T this[Users.Ref user] {
			get {
				return this[((IHasTeamId)user).teamId];
			}
		}
		public T this[IHasTeamId team] {
			get {
				return this[team.teamId];
			}
		}
		public T this[UserModel user] {
			get {
				return this[((IHasTeamId)user).teamId];
			}
		}

		/// <summary>
		/// A read for an unknown team creates and stores a new T. The returned sub-indexer is
		/// therefore never null while m_constructor returns non-null.
		/// </summary>
		public T this[int teamId] {
			get {
				object v = null;
				if (!m_indexers.TryGetValue(teamId, out v)) {
					var obj = m_constructor();
					m_indexers[teamId] = obj;
					v = obj;
				}
				return v as T;
			}
		}

		/// <summary>
		/// Yields the sub-indexer of every team ever added to or read, including ones that are now
		/// empty.
		/// </summary>
		public IEnumerable<T> GetAll() {
			foreach (var val in m_indexers.Values) {
				yield return (T)val;
			}
		}
	}

	/// <summary>
	/// Counts buildings per theme id so callers can list which themes are present. A theme is
	/// present only while its count is at least one.
	/// </summary>
	public class ThemeCounter : IUserBuildingIndexer {
		Dictionary<int, int> m_themeCounts = new Dictionary<int, int>();

		public ThemeCounter() {
		}

		public void Dispose() {
			m_themeCounts.Clear();
			m_themeCounts = null;
		}

		public void Add(BuildingModel model) {
			Add(model, 1);
		}

		public void Remove(BuildingModel model) {
			Add(model, -1);
		}

		/// <summary>
		/// Each key is resolved through Def&lt;ThemeDef&gt;.Get every time the sequence is
		/// enumerated.
		/// </summary>
		public IEnumerable<Defs.ThemeDef> themes {
			get {
				return m_themeCounts.Keys.Select(x => Def<Defs.ThemeDef>.Get(x));
			}
		}

		public bool Contains(Defs.ThemeDef def) {
			return m_themeCounts.ContainsKey(def.id);
		}

		/// <summary>
		/// Add and Remove pass +1 and -1 here. A theme's key is removed when its count would
		/// fall to zero or below.
		/// </summary>
		public void Add(BuildingModel model, int add) {
			var id = model.def.theme.id;
			int c;
			// A missing id leaves c at 0. For example, Remove on an unseen theme computes 0 + -1 =
			// -1, and the following Remove is a no-op.
			m_themeCounts.TryGetValue(id, out c);
			// Example: a theme with count 1 whose last building is removed gives 1 - 1 = 0, so its
			// key is dropped and Contains then returns false.
			if (c + add <= 0) {
				m_themeCounts.Remove(id);
			}
			else {
				m_themeCounts[id] = c + add;
			}
		}
	}

	/// <summary>
	/// Same scheme as TeamBuildingIndexer, but buckets are keyed by user id.
	/// </summary>
	public class UserBuildingIndexer : IUserBuildingIndexer, IUserResolvable {
		System.Func<BuildingModel, bool> m_cond;
		Dictionary<int, List<BuildingModel>> m_index = new Dictionary<int, List<BuildingModel>>();
		/// <summary>
		/// A HashSet, so adding the same building twice keeps one entry here. The per-user list can
		/// still hold duplicates.
		/// </summary>
		HashSet<BuildingModel> m_all = new HashSet<BuildingModel>();

		public UserBuildingIndexer (System.Func<BuildingModel, bool> cond) {
			m_cond = cond;
		}

		private static readonly Logger logger = new Logger("indexer");

		public void Dispose () {
			m_all.Clear();
			m_index.Clear();
			m_all = null;
			m_index = null;
			m_cond = null;
		}

		public List<BuildingModel> this[Users.Ref user] {
			get {
				return this[user.id];
			}
		}
		public List<BuildingModel> this[UserModel user] {
			get {
				return this[user.id];
			}
		}
		/// <summary>
		/// Like the team version, reading an unknown user id stores a new empty list.
		/// </summary>
		public List<BuildingModel> this[int userId] {
			get {
				List<BuildingModel> v = null;
				if (!m_index.TryGetValue(userId, out v)) {
					v = new List<BuildingModel>();
					m_index[userId] = v;
				}
				return v;
			}
		}

		public IEnumerable<BuildingModel> Unlocked (Users.Ref user) {
			return this[user].Unlocked();
		}
		public IEnumerable<BuildingModel> Unlocked (UserModel user) {
			return this[user].Unlocked();
		}
		public IEnumerable<BuildingModel> Unlocked (int user) {
			return this[user].Unlocked();
		}

		public IEnumerable<BuildingModel> GetAll () {
			return m_all;
		}

		public void Add(BuildingModel building) {
			if (m_cond(building)) {
				List<BuildingModel> v = null;
				if (!m_index.TryGetValue(building.user.id, out v)) {
					v = new List<BuildingModel>();
					m_index[building.user.id] = v;
				}
				v.Add(building);
				m_all.Add(building);
			}
		}

		public void Remove(BuildingModel building) {
			if (m_cond(building)) {
				List<BuildingModel> v = null;
				// Unlike the team version, a missing bucket is logged instead of throwing. The
				// building is still taken out of m_all.
				if (m_index.TryGetValue(building.user.id, out v)) {
					v.Remove(building);
				} else {
					logger.Error("index not found! {0}", building);
				}
				m_all.Remove(building);
			}
		}
	}

	/// <summary>
	/// One sub-indexer of type T per user id, created lazily by m_constructor on Add or on read.
	/// </summary>
	public class UserBuildingIndexer<T> : IUserBuildingIndexer, IUserResolvable<T> where T : class, IUserBuildingIndexer, new() {
		Dictionary<int, object> m_indexers = new Dictionary<int, object>();

		public UserBuildingIndexer() {
			m_constructor = () => new T();
		}

		public UserBuildingIndexer(System.Func<T> constructor) {
			m_constructor = constructor;
		}

		public void Dispose() {
			foreach (var v in m_indexers.Values) {
				var mgr = v as T;
				mgr.Dispose();
			}
			m_indexers.Clear();
			m_indexers = null;
		}

		public void Add(BuildingModel building) {
			object v = null;
			if (!m_indexers.TryGetValue(building.user.id, out v)) {
				v = m_constructor();
				m_indexers[building.user.id] = v;
			}
			var mgr = v as T;
			mgr.Add(building);
		}

		public void Remove(BuildingModel building) {
			// Throws KeyNotFoundException if that user never got a sub-indexer.
			var v = m_indexers[building.user.id];
			var mgr = v as T;
			mgr.Remove(building);
		}

		System.Func<T> m_constructor;

		public T this[Users.Ref user] {
			get {
				return this[user.id];
			}
		}
		public T this[UserModel user] {
			get {
				return this[user.id];
			}
		}

		public T this[int userId] {
			get {
				object v = null;
				if (!m_indexers.TryGetValue(userId, out v)) {
					var obj = m_constructor();
					m_indexers[userId] = obj;
					v = obj;
				}
				return v as T;
			}
		}

		public IEnumerable<T> GetAll() {
			foreach (var val in m_indexers.Values) {
				yield return (T)val;
			}
		}
	}

	/// <summary>
	/// Records, per building, when it became short of resources and an accumulated time offset.
	/// Entries are reachable both by building hash (m_dic) and in order (m_entries).
	/// </summary>
	public class InsufficientResources : ILockable, IObjSerializable, IObjDeserializable {
		public class Entry {
			public BuildingModel cachedBuilding;
			public CollectionManager<BuildingModel>.Ref building;
			public Vector2 pos;
			/// <summary>
			/// Null means no pending shortage. AddOffset resets it to null.
			/// </summary>
			public DateTime? insufficientAt;
			public TimeSpan? collectedAtOffset;
			public InsufficientResources parent;

			public Entry() {
			}

			/// <summary>
			/// Every mutation goes through parent, so parent must be set or a
			/// NullReferenceException follows.
			/// </summary>
			public void Insufficient(DateTime time) {
				insufficientAt = time;
				parent.isDirty = true;
			}

			/// <summary>
			/// Example: offsets of 5 s and then 3 s leave collectedAtOffset at 8 s.
			/// </summary>
			public void AddOffset(TimeSpan offset) {
				insufficientAt = null;
				if (collectedAtOffset.HasValue) {
					collectedAtOffset = collectedAtOffset.Value + offset;
				}
				else {
					collectedAtOffset = offset;
				}
				parent.isDirty = true;
			}

			public override string ToString() {
				return string.Format("{0}, {1}, {2}, {3}", building, pos, insufficientAt, collectedAtOffset);
			}
		}

		Buildings m_buildings;
		List<Entry> m_entries = new List<Entry>();
		Dictionary<string, Entry> m_dic = new Dictionary<string, Entry>();
		Locker m_locker = new Locker();

		public InsufficientResources() {
		}

		private static readonly Logger logger = new Logger("insufficients");
		private static readonly Entry Empty = new Entry();

		/// <summary>
		/// Writes four ints per entry: x, y, time delta, offset. Entries are sorted by serialized
		/// time so each time is stored as the difference from the previous one. Example: times 100
		/// and 250 become 100 and 150. Zero stands for no value, and entries without a time sort
		/// before the rest.
		/// </summary>
		object IObjSerializable.Serialize (SerializationContext ctx) {
			var l = new List<object>();
			var list = from x in m_entries
					   select CTuple.Create<Entry, int>(x, x.insufficientAt.HasValue ? (int)ObjSerializer.Serialize(x.insufficientAt, ctx) : 0);
			var sorted = list.ToList();
			sorted.Sort((x, y) => x.second - y.second);
			var offset = 0;
			foreach (var cur in sorted) {
				// Prefers the bound building's current position over the stored one, so a moved
				// building is saved where it now stands.
				var pos = cur.first.cachedBuilding != null ? cur.first.cachedBuilding.pos : cur.first.pos;
				l.Add((int)pos.x);
				l.Add((int)pos.y);
				l.Add(cur.second - offset);
				l.Add(cur.first.collectedAtOffset.HasValue ? (int)ObjSerializer.Serialize(cur.first.collectedAtOffset, ctx) : 0);
				offset = cur.second;
			}
			return l;
		}

		/// <summary>
		/// Reverses Serialize by adding each delta to the running total. The restored entries carry
		/// only a position and are not in m_dic until Initialize binds them.
		/// </summary>
		void IObjDeserializable.Deserialize (SerializationContext ctx, IDeserializationRoot o) {
			try {
				var root = o;
				var lastTime = 0;
				for (var i = 0; i < root.listCount; i += 4) {
					var serializedTime = lastTime + ObjSerializer.Deserialize<int>(root.Push(i + 2), null);
					root.Pop();
					var serializedOffset = ObjSerializer.Deserialize<int>(root.Push(i + 3), null);
					root.Pop();
					var px = ObjSerializer.Deserialize<int>(root.Push(i + 0), null);
					root.Pop();
					var py = ObjSerializer.Deserialize<int>(root.Push(i + 1), null);
					root.Pop();

					m_entries.Add(new Entry() {
						pos = new Vector2(px, py),
                        insufficientAt = serializedTime != 0 ? new DateTime?(ObjSerializer.Deserialize<DateTime>(new DeserializationRoot(serializedTime), ctx)) : new DateTime?(),
                        collectedAtOffset = serializedOffset != 0 ? new TimeSpan?(ObjSerializer.Deserialize<TimeSpan>(new DeserializationRoot(serializedOffset), ctx)) : new TimeSpan?(),
                        parent = this,
					});
					// The next delta is relative to this entry's time. A zero time keeps the
					// running total unchanged.
					lastTime = serializedTime;
				}
			} catch(Exception e) {
				// On any failure, every entry read so far is discarded instead of being kept
				// half-loaded.
				ExceptionDebugger.DetectUnsupportedException(e);
				m_entries.Clear();
				m_dic.Clear();
				logger.Error("{0}", e);
			}
		}

		public bool isDirty {
			get;
			set;
		}

		public Locker locker {
			get {
				return m_locker;
			}
		}

		/// <summary>
		/// Removes any earlier entry for the same hash first, so each building hash maps to at most
		/// one entry.
		/// </summary>
		public Entry Add(BuildingModel building) {
			Entry v = new Entry() {
				cachedBuilding = building,
				building = new CollectionManager<BuildingModel>.Ref(building),
				pos = building.pos,
				parent = this,
			};
			Remove(building);
			m_entries.Add(v);
			m_dic[building.hash] = v;
			return v;
		}

		public Entry Get(BuildingModel building) {
			Entry v = null;
			m_dic.TryGetValue(building.hash, out v);
			return v;
		}

		public void Remove(BuildingModel building) {
			Entry v = null;
			if (m_dic.TryGetValue(building.hash, out v)) {
				m_entries.Remove(v);
				m_dic.Remove(building.hash);
			}
		}
		public void Dump() {
			foreach (var v in m_entries) {
				Debug.Log("stored insufficient: " + v);
			}
		}

		/// <summary>
		/// Must run after deserialization. It resolves each stored position to the building now
		/// there and registers it under that building's hash.
		/// </summary>
		public void Initialize(Buildings buildings) {
			m_buildings = buildings;
			var list = new List<Entry>();
			foreach (var v in m_entries) {
				var curb = buildings.GetAt(v.pos);
				// An entry is dropped when no building stands at its position or when an earlier
				// entry already claimed that building.
				if (curb == null) {
					list.Add(v);
				} else if (m_dic.ContainsKey(curb.hash)) {
					// すでに領有済みの建物があるので無効にするデータとして
					// 削除対象にする
					list.Add(v);
				} else {
					v.cachedBuilding = curb;
					v.building = new CollectionManager<BuildingModel>.Ref(curb);
					m_dic[curb.hash] = v;
				}
			}
			// Dropped entries are collected first and removed after the loop, because m_entries
			// cannot be changed while the foreach enumerates it. The lambda removes each collected
			// entry from m_entries.
			list.Clear(x => {
				m_entries.Remove(x);
			});
		}
	}

	// 不可侵エリア
	[Describe("不可侵エリア")]
	public class InviolableArea {
		[SerializableField("userId", "ユーザ")]
		Users.Ref m_user;

		[SerializableField("x", "始点x")]
		XorInt m_x;

		[SerializableField("y", "始点y")]
		XorInt m_y;

		[SerializableField("width", "幅")]
		XorInt m_width;

		[SerializableField("height", "高さ")]
		XorInt m_height;

		public InviolableArea() {
		}

		/// <summary>
		/// Stores the rectangle's four components separately. The rect property rebuilds a new
		/// RectArea from them on every access.
		/// </summary>
		public InviolableArea(UserModel user, RectArea rect) {
			m_user = user.Reference; 
			m_x = rect.x;
			m_y = rect.y;
			m_width = rect.width;
			m_height = rect.height;
		}

		private static readonly Logger logger = new Logger("inviolable");

		public Users.Ref user {
			get {
				return m_user;
			}
		}

		/// <summary>
		/// Placement is refused only when the area touches this rectangle (IsConnected) and the
		/// placing user is not the area's owner. The owner can always place.
		/// </summary>
		public bool IsPlacable(UserModel user, RectArea area) {
			if (!user.IsSameUser(m_user) && rect.IsConnected(area)) {
				return false;
			}
			return true;
		}

		public bool Contains(RectArea area) {
			return rect.Contains(area);
		}

		public bool IsOwnedBy(Users.Ref user) {
			// Also matches members of the owner's team, unlike IsPlacable, which compares users
			// only.
			return m_user.IsSameUserOrTeam(user);
		}

		/// <summary>
		/// The building must lie entirely inside the rectangle. After that, in team sessions a
		/// building with no valid team, or one outside the user's team, can be bought out.
		/// Otherwise only a building of a different user can be.
		/// </summary>
		public bool IsPossibleToBuyout(UserModel user, BuildingModel building) {
			if (!rect.IsSuperSetOf(building.GetArea())) {
				return false;
			}
			if (Session.current.isTeamMulti) {
				// チームの集合体にdetachできる
				if (!building.user.HasValidTeam()) {
					return true;
				}
				if (!user.IsSameUserOrTeam(building.user)) {
					return true;
				}
				return false;
			} else {
				if (!user.IsSameUser(building.user)) {
					return true;
				}
				return false;
			}
		}

		public void Set(RectArea rect) {
			m_x = rect.x;
			m_y = rect.y;
			m_width = rect.width;
			m_height = rect.height;
		}

		public RectArea rect {
			get {
				return new RectArea((int)m_x, (int)m_y, (int)m_width, (int)m_height);
			}
		}
	}

	[StaticSerializable]
	[Describe("アイテムのidと個数を表す汎用的なデータ構造です。")]
	public class ItemModel : IStaticSerializable, IHasHash, IHasPrice {
		[SerializableField("itemId")]
		[Optional]
		protected Def<Defs.ItemDef>.Ref m_item;
		[SerializableField("count")]
		protected XorInt m_count;
		[SerializableField("expire")]
		[Optional]
		protected DateTime m_expire = DateTime.MaxValue;

		public ItemModel() {
		}

		public ItemModel(Def<Defs.ItemDef>.Ref item, int count) {
			m_item = item;
			m_count = count;
		}

		public ItemModel(Defs.ItemDef item, int count) : this(item.Reference, count) {
		}

		static DicKey __m_item = new DicKey("itemId");
		static DicKey __m_count = new DicKey("count");
		static DicKey __m_expire = new DicKey("expire");

		void IStaticSerializable.Deserialize (SerializationContext ctx, IDeserializationRoot dic) {
			IDeserializationRoot o = null;
			// itemId and expire are optional and read only if present. expire otherwise stays
			// DateTime.MaxValue. count is pushed unconditionally, so it must be present.
			if (dic.TryPush(__m_item)) {
				o = dic;
				m_item = (o != null && !o.isNull) ? new Def<Defs.ItemDef>.Ref(new XorInt(Convert.ToInt32(o.intValue), ctx)) : null;
				dic.Pop();
			}
			o = dic.Push(__m_count);
			m_count = new XorInt(o.intValue, ctx);
			dic.Pop();
			if (dic.TryPush(__m_expire)) {
				o = dic;
				m_expire = (DateTime)ObjSerializer.DeserializeDateTime(ctx, typeof(DateTime), o);
				dic.Pop();
			}
		}

		public string hash {
			get {
				// The key depends on the item id only, so two stacks of the same item share a hash
				// regardless of count.
				return m_item.id.ToString();
			}
		}

		public Defs.ItemDef Item {
			get {
				return m_item.Value;
			}
		}

		public Defs.ItemDef item {
			get {
				return m_item.Value;
			}
		}

		public int Count {
			get {
				return m_count;
			}
			set {
				m_count = value;
			}
		}

		public int count {
			get {
				return m_count;
			}
			set {
				m_count = value;
			}
		}

		public DateTime expire {
			get {
				return m_expire;
			}
		}

		public float goldPrice {
			get {
				// Example: gold 2.5 with count 3 gives 7.5.
				return item.gold * count;
			}
		}

		public PriceModel price {
			get {
				// Wraps this item as a one-element list through the iterator property below.
				return new PriceModel(0L, 0, 0L, Enumerable.ToList(tempIEnumerable));
			}
		}

		public bool isAttacker { get { return item.isAttacker; } }
		IEnumerable<ItemModel> tempIEnumerable { get { yield return this; } }

		/// <summary>
		/// Compares item id and count. Expiry is not part of the comparison.
		/// </summary>
		public bool Same(object obj) {
			var im = obj as ItemModel;
			if (im == null) return false;
			return item.id == im.item.id && count == im.count;
		}
	}

	static class ItemModelExteisons {
		/// <summary>
		/// Sums gold prices as a double, rounds to four decimal places and then takes the ceiling.
		/// Example: 2.00001 rounds to 2.0000 and stays 2, while 2.3 becomes 3. The rounding keeps
		/// tiny floating-point excess from adding a whole unit.
		/// </summary>
		public static PriceModel GetGoldPrice(this IEnumerable<ItemModel> items) {
			double cost = 0;
			foreach (var item in items) {
				cost += item.goldPrice;
			}
			return new PriceModel(0L, (int)Math.Ceiling(Math.Round((decimal)cost, 4)), 0L);
		}
	}

	public class LayoutInfoModel {
		[SerializableField("showLayoutMenu")]
		protected XorInt m_showLayoutMenu = 1;
		[SerializableField("layoutCount")]
		[Optional]
		protected XorInt m_layoutCount = 1;

		public LayoutInfoModel() {
		}

		/// <summary>
		/// The menu counts as shown only when the stored value is exactly 1. The field starts at 1.
		/// </summary>
		public bool isShowLayoutMenu { get { return m_showLayoutMenu == 1; } }
		public int layoutCount { get { return m_layoutCount; } }
	}
}
