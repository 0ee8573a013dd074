/*
 * Holds the state of one attacker unit on the grid (owner, definition and level, hit points,
 * position, target, path and timing) and answers the movement and attack questions asked about it.
 * The level definition is looked up lazily from the definition and level and then cached, so those
 * two must be set before hp is filled from it. Targeting goes through an AttackTargetModel built
 * from a building reference or, in the defender constructor, an attacker reference, and every
 * target change drops the current path. Path search, path checks and attack readiness read the
 * session's buildings and attackers, and changes are announced to OnEvent subscribers through
 * Emit.
 */
namespace President.Models
{
    using System.Collections.Generic;
    using System.Linq;
    using President.Models.Defs;
    using UnityEngine;

    /// <summary>
    /// アタッカー1体の情報を保持するモデル
    /// </summary>
    public class AttackerModel : ModelBase
    {
        /// <summary>
        /// アタッカー用イベント送出用のイベントハンドラー
        /// </summary>
        private System.Action<AttackerModel.Event> ebb;
        /// <summary>
        /// このアタッカーを所持しているユーザ
        /// </summary>
        [SerializableField("userId", "このアタッカーを所持しているユーザ")]
        protected Users.Ref m_owner;
        /// <summary>
        /// アタッカー定義
        /// </summary>
        [SerializableField("attackerId", "Def")]
        protected Def<AttackerDef>.Ref m_def;
        /// <summary>
        /// アタッカーレベル
        /// </summary>
        [SerializableField("level", "level")]
        protected XorInt m_level;
        /// <summary>
        /// アタッカーのレベル定義
        /// </summary>
        private Def<AttackerLevelDef>.Ref m_levelDef;
        /// <summary>
        /// アタッカーの体力
        /// </summary>
        [SerializableField("hp", "アタッカーの体力")]
        protected int m_hp;
        /// <summary>
        /// 攻撃する対象
        /// </summary>
        [SerializableField("target", "攻撃する対象")]
        protected AttackTargetModel m_target;
        /// <summary>
        /// 現在位置(X)
        /// </summary>
        [SerializableField("x", "現在位置"), TemporaryOptional]
        protected XorFloat m_x;
        /// <summary>
        /// 現在位置(Y)
        /// </summary>
        [SerializableField("y", "現在位置"), TemporaryOptional]
        protected XorFloat m_y;
        /// <summary>
        /// アタッカーが場に出た時刻
        /// </summary>
        [SerializableField("appearAt", "アタッカーが場に出た時刻")]
        protected System.DateTime m_appearAt;
        /// <summary>
        /// 最後に攻撃した時刻
        /// </summary>
        [SerializableField("lastAttackAt", "最後に攻撃した時刻"), TemporaryOptional]
        protected System.DateTime m_lastAttackAt = System.DateTime.MinValue;
        /// <summary>
        /// 最後にパスをセットした時刻
        /// </summary>
        [SerializableField("lastPathAt", "最後にパスをセットした時刻"), Optional]
        protected System.DateTime m_lastPathAt;
        /// <summary>
        /// 現在のパス
        /// </summary>
        [SerializableField("path", "現在のパス"), Optional]
        protected System.Collections.Generic.List<UnityEngine.Vector2> m_path;
        /// <summary>
        /// アタッカーが出現した建物
        /// </summary>
        [SerializableField("appearBuilding", "アタッカーが出現した建物"), Optional]
        protected CollectionManager<BuildingModel>.Ref m_appearBuilding;
        /// <summary>
        /// アタッカーが出現した建物(ディフェンダー判定用)
        /// </summary>
        [SerializableField("createBy", "アタッカーが出現した建物(ディフェンダー判定用)"), Optional]
        protected CollectionManager<BuildingModel>.Ref m_createBy;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AttackerModel()
        {
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="hash">ハッシュキー</param>
        /// <param name="def">アタッカー定義</param>
        ///  <param name="level">レベル</param>
        /// <param name="owner">所有者</param>
        /// <param name="x">現在位置(X)</param>
        /// <param name="y">現在位置(Y)</param>
        /// <param name="target">ターゲット</param>
        public AttackerModel(string hash, AttackerDef def, int level, UserModel owner, float x, float y, CollectionManager<BuildingModel>.Ref target, CollectionManager<BuildingModel>.Ref appearBuilding)
            : base(hash)
        {
            // The definition and level are assigned before hp because levelDef resolves from m_def
            // and m_level on first access and caches the result, so reading it earlier would
            // resolve and cache from unassigned fields.
            this.m_def = def.Reference;
            this.m_level = level;
            this.m_owner = owner.Reference;
            // hp starts at the full value of the level definition; this is also the first read of
            // levelDef, so its reference is cached from here on.
            this.m_hp = this.levelDef.hp;
            this.m_x = x;
            this.m_y = y;
            // The building reference becomes the target and createBy stays unset, so IsDefender
            // reports false for attackers built by this constructor.
            this.m_target = new AttackTargetModel(target);
            this.m_appearBuilding = appearBuilding;
            // The appearance time comes from TimeProvider, and in multiplayer sessions deadTime
            // counts lifeSpan from it.
            this.m_appearAt = TimeProvider.time;
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="hash">ハッシュキー</param>
        /// <param name="def">アタッカー定義</param>
        ///  <param name="level">レベル</param>
        /// <param name="owner">所有者</param>
        /// <param name="x">現在位置(X)</param>
        /// <param name="y">現在位置(Y)</param>
        /// <param name="target">ターゲット</param>
        public AttackerModel(string hash, AttackerDef def, int level, UserModel owner, float x, float y, CollectionManager<AttackerModel>.Ref target, CollectionManager<BuildingModel>.Ref createBy)
            : base(hash)
        {
            // Same order as the building-target constructor: definition and level first, so that
            // levelDef can resolve when hp is read.
            this.m_def = def.Reference;
            this.m_level = level;
            this.m_owner = owner.Reference;
            this.m_hp = this.levelDef.hp;
            this.m_x = x;
            this.m_y = y;
            // This overload targets another attacker instead of a building.
            this.m_target = new AttackTargetModel(target);
            this.m_appearAt = TimeProvider.time;
            // The creating building fills both appearBuilding and createBy; a non-null createBy is
            // what makes IsDefender true.
            this.m_appearBuilding = createBy;
            this.m_createBy = createBy;
        }

        /// <summary>
        /// 複数アタッカー時に活用できるイベントハンドラー
        /// </summary>
        public event System.Action<AttackerModel.Event> OnEvent
        {
            add
            {
                // Subscribers are kept in the private delegate ebb, which Emit invokes.
                this.ebb += value;
            }
            remove
            {
                this.ebb -= value;
            }
        }

        /// <summary>
        /// 所有者
        /// </summary>
        public Users.Ref owner
        {
            get
            {
                return this.m_owner;
            }
        }

        /// <summary>
        /// アタッカー定義
        /// </summary>
        public AttackerDef def
        {
            get
            {
                // Resolves the stored reference to the definition on every read.
                return this.m_def.Value;
            }
        }
        /// <summary>
        /// 現在のレベル
        /// </summary>
        public int level
        {
            get
            {
                return this.m_level;
            }
        }

        /// <summary>
        /// 体力
        /// </summary>
        public int hp
        {
            get
            {
                return this.m_hp;
            }
            set
            {
                this.m_hp = value;
            }
        }
        /// <summary>
        /// 出現日時
        /// </summary>
        public System.DateTime appearAt
        {
            get
            {
                return this.m_appearAt;
            }
        }

        /// <summary>
        /// 最後に攻撃した時刻
        /// </summary>
        public System.DateTime lastAttackAt
        {
            get
            {
                // Starts at DateTime.MinValue when the attacker has never attacked, which puts
                // nextAttackableAt far in the past.
                return this.m_lastAttackAt;
            }
            set
            {
                this.m_lastAttackAt = value;
            }
        }

        /// <summary>
        /// 最後にパスをセットした時刻
        /// </summary>
        public System.DateTime lastPathAt
        {
            get
            {
                return this.m_lastPathAt;
            }
            set
            {
                // Also written by SetPath; GetNextChangePathTime reads it to space out path
                // changes.
                this.m_lastPathAt = value;
            }
        }

        /// <summary>
        /// 現在のパス
        /// </summary>
        public List<Vector2> path
        {
            get
            {
                // Returns the stored list itself, so a caller that changes it changes the
                // attacker's path; it is null after a target change until SetPath runs again.
                return this.m_path;
            }
        }

        /// <summary>
        /// アタッカーが出現した建物
        /// </summary>
        public CollectionManager<BuildingModel>.Ref appearBuilding
        {
            get
            {
                return m_appearBuilding;
            }
        }

        /// <summary>
        /// アタッカーが出現した建物(ディフェンダー判定用)
        /// </summary>
        public CollectionManager<BuildingModel>.Ref createBy
        {
            get
            {
                return m_createBy;
            }
        }

        /// <summary>
        /// PresidentActionが遅延して一覧に追加された時の遅延時間（秒）
        /// </summary>
        public float delay { get; set; }

        /// <summary>
        /// レベル定義
        /// </summary>
        public AttackerLevelDef levelDef
        {
            get
            {
                // m_levelDef is not a serialized field, so after loading it is null; it is
                // resolved here from the definition and level on the first read and reused
                // afterwards.
                if (this.m_levelDef == null)
                {
                    this.m_levelDef = AttackerLevelDef.Get(this.m_def.Value, this.m_level).Reference;
                }

                return this.m_levelDef.Value;
            }
            set
            {
                // Setting a level definition rewrites the definition, the level and the cached
                // reference together, keeping the three consistent; hp is left unchanged.
                this.m_def = value.attacker.Reference;
                this.m_level = value.level;
                this.m_levelDef = value.Reference;
            }
        }

        /// <summary> グリッド座標 </summary>
        public Vector2 gridPos
        {
            // A new Vector2 is built on every read, so changing the returned value does not move
            // the attacker; assigning gridPos does.
            get { return new Vector2(m_x, m_y); }
            set{
			    m_x = value.x;
			    m_y = value.y;
		    }
        }

        /// <summary> 切り捨しグリッド座標 </summary>
        public Vector2 fixedGridPos
        {
            // Casting to int truncates toward zero, so (3.7, 5.2) gives (3, 5); building lookups
            // use this cell form.
            get { return new Vector2((int)(float)m_x, (int)(float)m_y); }
        }
        /// <summary>
        /// 次に攻撃可能になる時刻
        /// </summary>
        public System.DateTime nextAttackableAt
        {
            // Example: a last attack at t = 10 s with a 2-second attackInterval gives t = 12 s;
            // with no attack yet, the base is DateTime.MinValue.
            get { return this.lastAttackAt + this.levelDef.attackInterval; }
        }

        /// <summary>
        /// 死亡する時刻
        /// </summary>
        public System.DateTime deadTime
        {
            // Outside multiplayer sessions an attacker never expires; in multiplayer it dies
            // lifeSpan after appearAt.
            get { return !(Session.current.isMulti) ? DateTimeUtil.Never : this.appearAt + this.levelDef.lifeSpan; }
        }

        /// <summary>
        /// 現在座標から近い施設検索
        /// </summary>
        /// <param name="buildings">所持施設</param>
        /// <returns>次の攻撃目標</returns>
        public BuildingModel GetNextTargetBuilding(Buildings buildings)
        {
            // The owner reference is resolved against Session.current, and the search starts from
            // the truncated cell position.
            var user = this.owner.GetValue(Session.current);
            return Attackers.GetTargetBuilding(user, this.def, this.fixedGridPos, buildings);
        }

        /// <summary>
        /// 現在地にある建物を取得
        /// </summary>
        /// <param name="buildings">所持施設</param>
        /// <returns>現在地の建物</returns>
        public BuildingModel GetBuildingAtCurrent(Buildings buildings)
        {
            // Looks up by the truncated cell, so a position of (3.9, 2.1) checks cell (3, 2).
            return Attackers.GetTargetBuildingAtPos(this.fixedGridPos, buildings);
        }

        /// <summary>
        /// 攻撃目標を取得
        /// </summary>
        /// <param name="buildings">建物一覧</param>
        /// <returns>攻撃目標</returns>
        public BuildingModel GetTargetBuilding(Buildings buildings)
        {
            // The target model resolves its stored reference in the given building list.
            return this.m_target.GetTargetBuilding(buildings);
        }

        /// <summary>
        /// The buildings one attack damages: the target building alone.
        /// </summary>
        public List<BuildingModel> GetTargetBuildings(Session session)
        {
            // The list always holds exactly one entry, whatever GetTargetBuilding returns.
            return new List<BuildingModel> { this.GetTargetBuilding(session.buildings) };
        }

        /// <summary>
        /// 攻撃目標を取得（Defender用）
        /// </summary>
        /// <param name="attackers">アタッカー一覧</param>
        /// <returns>アタッカー</returns>
        public AttackerModel GetTargetAttacker(Attackers attackers)
        {
            return this.m_target.GetTargetAttacker(attackers);
        }

        /// <summary>
        /// 攻撃目標の位置情報を取得
        /// </summary>
        /// <param name="session">セッション</param>
        /// <returns>攻撃目標の位置情報</returns>
        public UnityEngine.Vector2 GetTargetGridPos(Session session)
        {
            // The target model works out the position of whichever target it holds, using the
            // session.
            return this.m_target.GetTargetGridPos(session);
        }

        /// <summary>
        /// 攻撃目標をセットする
        /// </summary>
        /// <param name="building">建物</param>
        public void SetTargetBuilding(BuildingModel building)
        {
            // The path was searched toward the previous target, so it is cleared along with the
            // target change.
            this.m_target.SetTargetBuilding(building);
            this.m_path = null;
        }

        /// <summary>
        /// 攻撃目標をセットする（Defender用）
        /// </summary>
        /// <param name="attacker">ターゲットにするアタッカー</param>
        public void SetTargetAttacker(AttackerModel attacker)
        {
            // As with buildings, the old path was searched toward the old target and is dropped.
            this.m_target.SetTargetAttacker(attacker);
            this.m_path = null;
        }

        /// <summary>
        /// ターゲットが有効かどうか
        /// </summary>
        /// <param name="session">セッション</param>
        /// <returns>判定</returns>
        public bool HasValidTarget(Session session)
        {
            // With no target model at all there is nothing to attack.
            if (this.m_target == null)
            {
                return false;
            }

            // 施設の場合は所有者で弾く
            var building = this.m_target.GetTargetBuilding(session.buildings);
            // A building owned by the same user or team is never a valid target, except in pseudo
            // sessions, where this ownership check is skipped.
            if (building != null &&
                building.user.IsSameUserOrTeam(this.owner) &&
                session.isPseudo == false)
            {
                return false;
            }

            // Beyond the ownership rule, validity is decided by the target model itself.
            return this.m_target.HasValidTarget(session);
        }

        /// <summary>
        /// 具体的なターゲットを保持しないターゲットにリセットする
        /// </summary>
        public void ResetTarget()
        {
            if (this.m_target == null)
            {
                return;
            }

            // The same target model object stays in place and is reset in place.
            this.m_target.Reset();
        }

        /// <summary>
        /// ターゲットのハッシュを取得する
        /// </summary>
        /// <returns>ターゲットのハッシュ値。設定されていなければ空文字列を返す</returns>
        public string GetTargetHash()
        {
            if (this.m_target == null)
            {
                return string.Empty;
            }

            return this.m_target.GetTargetHash();
        }

        /// <summary>
        /// 削除を通知する
        /// </summary>
        public void Delete()
        {
            // Deletion here only emits a DELETE event to listeners; it does not itself remove the
            // attacker from any collection.
            this.Emit(EventType.DELETE);
        }

        /// <summary>
        /// ディフェンダーかどうか
        /// </summary>
        public bool IsDefender
        {
            get
            {
                // Only the defender constructor or loaded data sets createBy, so attackers created
                // with a building target report false.
                return this.createBy != null;
            }
        }


        /// <summary>
        /// 指定位置から攻撃可能か
        /// </summary>
        /// <param name="session">セッション</param>
        /// <returns>判定</returns>
        public bool IsReadyForAttack(Session session)
        {
            // Uses the exact grid position, not the truncated cell used for building lookups.
            return this.m_target.IsReadyForAttack(session, this.gridPos);
        }

        /// <summary>
        /// ターゲットの建物に付いたことを通知する
        /// </summary>
        public void ReachedToTargetBuilding()
        {
            // Like Delete, this only raises an event and changes no state.
            this.Emit(EventType.REACH_TARGET);
        }

        /// <summary>
        /// 指定した長方形(のガワの部分)が含まれる建物一覧を取得する
        /// </summary>
        /// <param name="buildings">建物一覧</param>
        /// <param name="rect">矩形（自身の位置が中心になるように変形される）</param>
        /// <returns>指定した長方形が含まれる建物一覧</returns>
        public IEnumerable<BuildingModel> GetBuildingsInRect(Buildings buildings, Vector2 rect)
        {
            // The origin moves back by half the rectangle, rounded down, to centre the area on the
            // attacker. Example: at (5, 5) with rect (3, 3) the origin becomes (4, 4).
            var point = this.gridPos;
            point.x -= Mathf.Floor(rect.x / 2);
            point.y -= Mathf.Floor(rect.y / 2);
            var area = new RectArea(point, rect);

            // Distinct leaves each building at most once in the result.
            return buildings.Map(area).Distinct();
        }

        /// <summary>
        /// アタッカーが占める領域を返す
        /// </summary>
        /// <returns>アタッカーが占める領域</returns>
        public RectArea GetArea()
        {
            // A 1×1 area at the exact, unrounded position.
            return new RectArea(this.gridPos, Vector2.one);
        }

        /// <summary>
        /// パスをセットする
        /// </summary>
        /// <param name="path">パス</param>
        /// <param name="at">そのパスを求めた時刻</param>
        public void SetPath(System.Collections.Generic.List<UnityEngine.Vector2> path, System.DateTime at)
        {
            // The list is stored as passed, not copied, and the given time gates the next change
            // through GetNextChangePathTime.
            this.m_path = path;
            this.m_lastPathAt = at;
        }

        /// <summary>
        /// 有効なパスであるかを取得する（攻撃対象に対してたどり着ける道かどうか）
        /// </summary>
        /// <returns>判定は<c>true</c>有効なパスである。<c>false</c>有効なパスではない。</returns>
        public bool HasValidPath()
        {
            // The target is looked up in Session.current, not in a session passed by the caller.
            BuildingModel building = this.GetTargetBuilding(Session.current.buildings);

            // The path counts as valid only if it is non-empty and its rounded last point, or a
            // point that ExpandFourDirectionsIncludeSelf yields around it, lies inside the target
            // building's area; this matches SearchPathToTarget, which aims at the cells
            // neighbouring the building.
            return !CollectionExtension.IsNullOrEmpty<Vector2>(m_path) &&
                m_path.Last().Rounded().ExpandFourDirectionsIncludeSelf().Any(x => building.GetArea().Contains(x));
        }

        /// <summary>
        /// 現在地から攻撃対象までのパスを求める
        /// </summary>
        /// <param name="session">セッション</param>
        /// <param name="pointCost">それぞれのマスが通る場合のコスト</param>
        /// <returns>パス</returns>
        public List<Vector2> SearchPathToTarget(Session session, Dictionary<Vector2, int> pointCost)
        {
            // target
            var target = this.GetTargetBuilding(session.buildings);
            var targetAttacker = this.GetTargetAttacker(session.attackers);
            IEnumerable<Vector2> to;
            // For a building target the goal is the set of cells neighbouring its area, not the
            // area itself.
            if (target != null)
            {
                var area = target.GetArea();
                var hoods = area.GetNeighboringPositions();
                to = hoods;
            }
            else
            {
                // Without a building target, the goal is the 1×1 area of the targeted attacker.
                to = targetAttacker.GetArea();
            }

            // current
            var from = this.gridPos;
            // The exact position is kept before rounding so that it can be put back onto the path.
            var floorPos = from;
            from = from.Rounded();

            // The search runs from the rounded cell, using the per-cell costs passed in.
            var path = session.buildings.SearchAttackerPath(from, to, pointCost);
            // The exact current position is appended and the list is then reversed, so that
            // position becomes the first element and the order of the other points is flipped.
            path.Add(floorPos);
            path.Reverse();

            return path;
        }

        /// <summary>
        /// 次にパスを変更できる時刻
        /// </summary>
        /// <returns>次の時刻</returns>
        public System.DateTime GetNextChangePathTime()
        {
            // Path changes are spaced at least 0.15 seconds apart. Example: set at t = 10.00 s and
            // asked at 10.05 s gives 10.15 s; asked at 11.00 s it gives the current time.
            return DateTimeUtil.Max(this.lastPathAt + System.TimeSpan.FromSeconds(0.15f), TimeProvider.time);
        }

        /// <summary>
        /// 次に攻撃できる時刻
        /// </summary>
        /// <returns>次の時刻</returns>
        public System.DateTime GetNextAttackableAt()
        {
            // Clamped to the current time, so an attack time already in the past yields now.
            return DateTimeUtil.Max(this.nextAttackableAt, TimeProvider.time);
        }

        /// <summary>
        /// イベント発行
        /// </summary>
        /// <param name="evt">イベント情報</param>
        public void Emit(AttackerModel.Event evt)
        {
            // All OnEvent subscribers receive the same event object.
            this.ebb.SafeInvoke(evt);
        }

        /// <summary>
        /// イベント発行(オブジェクト付き）
        /// </summary>
        /// <param name="type">イベント種別</param>
        public void Emit(AttackerModel.EventType type)
        {
            // Wraps the type in an Event with this attacker as the source and no args.
            this.Emit(new Event(type, this));
        }

        /// <summary>
        /// イベント情報
        /// </summary>
        public class Event
        {

            /// <summary>
            /// コンストラクター
            /// </summary>
            /// <param name="type">タイプ</param>
            /// <param name="source">アタッカーモデル</param>
            /// <param name="args">任意のオブジェクト</param>
            public Event(AttackerModel.EventType type, AttackerModel source, object args = null)
            {
                // The properties have private setters, so an event cannot change once it is built.
                this.type = type;
                this.source = source;
                this.args = args;
            }

            /// <summary>
            /// 種別
            /// </summary>
            public EventType type { get; private set; }

            /// <summary>
            /// アタッカー
            /// </summary>
            public AttackerModel source { get; private set; }

            /// <summary>
            /// 任意のオブジェクト
            /// </summary>
            public object args { get; private set; }

        }

        /// <summary>
        /// アタッカーのイベント種別
        /// </summary>
        public enum EventType
        {
            /// <summary> ターゲット変更 </summary>
            CHANGE_TARGET,
            /// <summary> ターゲット変更(ディフェンダー) </summary>
            CHANGE_TARGET_DEFENDER,
            /// <summary> パス変更 </summary>
            CHANGE_PATH,
            /// <summary> ターゲットに付いた </summary>
            REACH_TARGET,
            /// <summary> 攻撃 </summary>
            ATTACK,
            /// <summary> クリティカル攻撃 </summary>
            ATTACK_CRITICAL,
            /// <summary> 攻撃(ディフェンダー) </summary>
            ATTACK_DEFENDER,
            /// <summary> ダメージを受けた </summary>
            DAMAGE,
            /// <summary> 削除 </summary>
            DELETE,
        }

        /// <summary>
        /// Actions keep the attacker as a reference by hash; a null attacker gives a null reference.
        /// </summary>
        public static implicit operator CollectionManager<AttackerModel>.Ref(AttackerModel attacker)
        {
            // Converts by wrapping the attacker in a new Ref; a null attacker passes through as
            // null.
            return attacker == null ? null : new CollectionManager<AttackerModel>.Ref(attacker);
        }
    }
}
