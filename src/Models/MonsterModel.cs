/*
 * Models one monster in the rumble panic mode. It drifts left across the map at a speed set by its
 * definition and breaks or attacks the buildings it overlaps. Position is stored as the x and y at
 * the last update time, and the current position adds the drift since then; Pass and Attack fold
 * that drift into x and restart the clock. Every state change is announced through OnEvent with an
 * EventType, and listeners react to those events.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using President.Models.Defs;
using System;

namespace President.Models {
    [Describe("ランブルパニックの一カテゴリである怪獣についてのModelです。")]
    public class MonsterModel : ModelBase {
        public class Event {
            public EventType type;
            public MonsterModel source;
            public object param;

            public Event(EventType type, MonsterModel source, object param = null) {
                this.type = type;
                this.source = source;
                this.param = param;
            }
        }

        public enum EventType {
            CREATE,
            MOVE,
            ATTACK,
            PASS,
            DESTRUCTION,
            BEAT,
            LEFT,
            REMOVE,
        }

        // 怪獣の種類
        [SerializableField("monsterId")]
        protected Def<MonsterDef>.Ref m_monsterId;

        // 最終更新時の位置
        [SerializableField("x")]
        protected XorFloat m_x;
        [SerializableField("y")]
        protected XorFloat m_y;

        /// <summary>
        /// Not serialized. It records the integer cell last checked, and the default constructor
        /// leaves it at zero.
        /// </summary>
        private Vector2 m_gridPos;

        // 生成時間
        [SerializableField("startedAt", "生成時間")]
        protected DateTime m_startedAt;

        // 最終更新時間
        [SerializableField("lastExecTime", "最終更新時間")]
        protected DateTime m_lastExecTime;

        // ターゲット計算用Seed
        [SerializableField("seed", "ターゲット計算用Seed")]
        protected XorInt m_seed;

        // 破壊行動中の建物
        [SerializableField("actBuilding", "破壊行動中の建物")]
        protected CollectionManager<BuildingModel>.Ref m_actBuilding;

        // ぶつかって壊した建物一覧
        [Optional]
        [SerializableField("collidedBuildings", "ぶつかって壊した建物一覧")]
        protected List<CollectionManager<BuildingModel>.Ref> m_collidedBuildings;

        public MonsterModel() {
            m_collidedBuildings = new List<CollectionManager<BuildingModel>.Ref>();
        }
        public MonsterModel(MonsterDef def, Vector2 pos, DateTime start, int seed) {
            m_collidedBuildings = new List<CollectionManager<BuildingModel>.Ref>();
            
            m_monsterId = def.Reference;

            m_x = (XorFloat)pos.x;
            m_y = (XorFloat)pos.y;
            m_gridPos = new Vector2((int)pos.x, (int)pos.y);

            // Both timestamps start equal, so the drift is zero at creation.
            m_startedAt = m_lastExecTime = start;

            m_seed = (XorInt)seed;
        }

        /// <summary>
        /// Starts with an empty handler, so it can be raised without a null check.
        /// </summary>
        public event Action<Event> OnEvent = _ => {};

        public MonsterDef def { get { return m_monsterId.Value; } }

        /// <summary>
        /// The position is recomputed from the clock on every read, so two reads can differ.
        /// </summary>
        public Vector2 pos { get { return new Vector2(m_x, m_y) + movingDistance; } }

        public RectArea rect { get {
            return new RectArea(pos, def.shape);
        }}

        /// <summary>
        /// A new generator is built from the stored seed on each access, so every use replays the
        /// same sequence.
        /// </summary>
        public System.Random rand { get { return new System.Random(m_seed); } }
        /// <summary>
        /// Resolved against Session.current.user.buildings, while collidedBuildings resolves
        /// against Session.current.buildings.
        /// </summary>
        public BuildingModel actBuilding { get { return m_actBuilding == null ? null : m_actBuilding.GetValue(Session.current.user.buildings); } }
        public List<BuildingModel> collidedBuildings {
            get { return m_collidedBuildings.Select(x => x.GetValue(Session.current.buildings)).ToList(); }
        }

        public bool isAttack { get { return actBuilding != null; } }
        public bool isMove { get { return actBuilding == null; } }

        public Vector2 movingDistance {
            get {
                // Elapsed seconds divided by the negated seconds per unit: with a speed of 2
                // seconds, 6 seconds after the last update the offset is -3 on the x axis.
                return Vector2.right * (float)((TimeProvider.time - m_lastExecTime).TotalSeconds / -(def.speed.TotalSeconds));
            }
        }

        public BuildingModel ChooseBuilding(UserModel user) {
            // Because rand is reseeded each time, the same seed and building order pick the same
            // building.
            return UnityUtils.Choose(
                user.buildings.Where(x => def.targetType == x.def.type)
                , rand);
        }

        public void CheckGridPos(UserModel user){
            // Casting to int truncates, so a move from x 4.9 to 4.1 stays in cell 4 and raises
            // nothing.
            var gridPos = new Vector2((int)pos.x, (int)pos.y);
            if(m_gridPos != gridPos){
                m_gridPos = gridPos;
                MoveCollide(user);
                OnEvent(new Event(EventType.MOVE, this));
            }
        }

        /// <summary>
        /// A building already in the collided list is skipped, so each building is hit at most
        /// once. Buildings of the target type are attacked; all others are passed and broken with a
        /// new hash.
        /// </summary>
        private void MoveCollide(UserModel user){

            var buildingList = user.buildings.Where(x => x.GetArea().IsCollided(rect));

            foreach (var building in buildingList)
            {
                if (collidedBuildings.Contains(building))
                {
                    continue;
                }

                if (def.targetType == building.def.type)
                {
                    Attack(building, TimeProvider.time);
                }
                else
                {
                    Pass(building, TimeProvider.time, HashGenerator.defaultGenerator.Generate());
                }

            }
        }

        public void Appear() {
            OnEvent(new Event(EventType.CREATE, this));
        }

        /// <summary>
        /// Breaks the building, records it as actBuilding and as collided, and moves the stored x
        /// forward to time so the position stays continuous.
        /// </summary>
        public void Pass(BuildingModel building, DateTime time, string abilityHash) {
            building.Broken(abilityHash);
            m_actBuilding = new CollectionManager<BuildingModel>.Ref(building);
            m_x = (XorFloat)(m_x + (float)((time - m_lastExecTime).TotalSeconds / -(def.speed.TotalSeconds)));
            m_lastExecTime = time;
            m_collidedBuildings.Add(new CollectionManager<BuildingModel>.Ref(building));
            OnEvent(new Event(EventType.PASS, this, building));
        }

        public void Attack(BuildingModel building, DateTime time) {
            // Folds the drift up to time into m_x before resetting the clock; doing it in the
            // other order would lose that movement.
            m_x = (XorFloat)(m_x + (float)((time - m_lastExecTime).TotalSeconds / -(def.speed.TotalSeconds)));
            m_lastExecTime = time;
            m_collidedBuildings.Add(new CollectionManager<BuildingModel>.Ref(building));

            m_actBuilding = new CollectionManager<BuildingModel>.Ref(building);
            OnEvent(new Event(EventType.ATTACK, this, building));
        }

        public void Destruction(BuildingModel building) {
            OnEvent(new Event(EventType.DESTRUCTION, this, building));
        }

        public void Beat() {
            OnEvent(new Event(EventType.BEAT, this));
        }

        public void Left() {
            OnEvent(new Event(EventType.LEFT, this));
        }

        public void Remove() {
            OnEvent(new Event(EventType.REMOVE, this));
        }
    }
}
