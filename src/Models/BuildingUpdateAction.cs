/*
 * Moves and rotates one or more buildings as a single action with a coin cost. Each Entry
 * snapshots a building's version, bumps it, and records a reference, an integer position and a
 * rotation. The action charges coins in preparation, and binds entries to live buildings and
 * applies them in execution. In finishing it calls RestoreVersion on failure, or bumps versions
 * for remote actions. Visualization shows virtual buildings at the entry positions while the real
 * ones are hidden, until execution completes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


using President.Grid;

namespace President.Models {

    /// <summary>配置の更新</summary>
    [PresidentAction(ActionType.Building_update)]
    [MultiPlayAction(true)]
    public class BuildingUpdateAction : PresidentAction {
        /// <summary>建物エントリ</summary>
        public class Entry {
            /// <summary>バインド済みの建物</summary>
            public BuildingModel boundBuilding;

            //*********************************
            [SerializableField("hash")]
            public CollectionManager<BuildingModel>.Ref building;
            [SerializableField("version")]
            public XorInt version;
            [SerializableField("x")]
            public XorInt x;
            [SerializableField("y")]
            public XorInt y;
            [SerializableField("rotation")]
            public bool rotation;
            //*********************************

            public Entry() {
            }

            /// <summary>
            /// Saves the current version before UpdateVersion runs, so the entry carries the
            /// version the move was based on. Positions are truncated to int, so 3.7 becomes 3.
            /// </summary>
            public Entry(BuildingModel building, Vector2 pos, bool rotation) {
                this.version = building.version;
                building.UpdateVersion();
                this.building = building.Reference();
                this.x = (int)pos.x;
                this.y = (int)pos.y;
                this.rotation = rotation;
            }

            /// <summary>位置</summary>
            public Vector2 pos { get { return new Vector2(x, y); } }

            /// <summary>建物バインド</summary>
            /// <param name="buildings">建物一覧</param>
            public void Bind(Buildings buildings) {
                // Must run before boundBuilding is used; execution binds every entry before
                // touching any of them.
                boundBuilding = building.GetValue(buildings);
            }

        }

        /// <summary>変更でかかったコイン</summary>
        [SerializableField("coin", "消費したコイン")]
        protected long coin;

        /// <summary>更新一覧</summary>
        [SerializableField("updates", "更新する建物")]
        protected List<Entry> m_updates;

        public BuildingUpdateAction() {
        }

        public BuildingUpdateAction(IEnumerable<Entry> updates, PriceModel price) {
            m_updates = updates.ToList();
            // Only the coin part of the price is kept, stored as a long.
            coin = (long)price.coin;
        }

        public override bool PrepareImpl(UserModel context) {
            // 代理管理対象なら支払い可能判定
            if (IsManageable(context)) {
                // Coins are subtracted directly from the user rather than through Pay.
                context.coin -= coin;
            }
            return base.PrepareImpl(context);
        }

        public override bool ExecuteImpl(UserModel user) {
            m_updates.ForEach(x => x.Bind(user.buildings));
            // Store runs before Modify so each building keeps its prior state, which the area
            // comparison below reads through last.
            m_updates.ForEach(x => x.boundBuilding.Store());
            user.buildings.Modify(m_updates);
            foreach (var entry in m_updates) {
                // A mission move is reported only when the building's area actually changed and
                // the user has missions.
                if (!entry.boundBuilding.last.area.Equals(entry.boundBuilding.GetArea()) && user.missions != null) {
                    user.missions.MoveBuilding(entry.boundBuilding.def);
                }
            }
            currentSession.SetDirty();
            return true;
        }

        public override bool FinishImpl(UserModel context) {
            // On failure, RestoreVersion is called on every referenced building still found, and
            // buildings that are no longer present are skipped.
            if (failed) {
                m_updates.ForEach(x => {
                    var b = x.building.GetValue(context.buildings);
                    if (b != null) {
                        b.RestoreVersion();
                    }
                });
            } else {
                if (isRemoteAction) {
                    m_updates.ForEach(x => {
                        // リモートの場合はここでバージョンを更新
                        var b = x.building.GetValue(context.buildings);
                        b.UpdateVersion();
                    });
                }
            }
            return true;
        }

        public override IEnumerable<Event> Visualize(UserModel user) {

            var virtualBuildings = new List<Building>();
            // Each entry gets a virtual building at its stored coordinates, using the model's
            // definition and completion state, and the real model's visibility is locked.
            foreach (var target in m_updates) {
                var model = target.building.GetValue(user.buildings);
                // 古い位置にバーチャル建物を生成
                var tmp = SingletonBehaviour<GridFacade>.Instance.virtualBuildings.AcquireForVisualization(user, model.def, new UnityEngine.Vector2(target.x, target.y), target.rotation, model.completed);
                model.visibilityLock.Lock();
                virtualBuildings.Add(tmp);
            }

            // バーチャル移動情報、生成完了待ち
            yield return Event.WaitForCompletePrepare;
            // パケット送信
            yield return Event.WaitForCompleteExecute;

            // Once execution completes, every virtual building is released before the real models
            // are unlocked, and models that no longer exist are skipped.
            foreach (var v in virtualBuildings) {
                SingletonBehaviour<GridFacade>.Instance.virtualBuildings.Release(v);
            }

            foreach (var target in m_updates) {
                // 表示切り替え
                var model = target.building.GetValue(user.buildings);
                if (model != null) {
                    model.visibilityLock.Unlock();
                }
            }
        }
    }

    /// <summary>配置変更</summary>
    static class BuildingUpdateActionExtensions {

        /// <summary>配置変更</summary>
        public static BuildingUpdateAction Modify(this IHasUserExecutor user, BuildingModel model, Vector2 pos, bool rotate, PriceModel price) {
            // Returns null without executing anything when neither position nor rotation changes.
            if (model.pos == pos && model.rotation == rotate) {
                return null;
            }

            var e = new BuildingUpdateAction.Entry(model, pos, rotate);
            var action = new BuildingUpdateAction(new[] { e }, price);
            return user.Execute(action);
        }

        /// <summary>配置変更</summary>
        public static BuildingUpdateAction Modify(this IHasUserExecutor user, List<CTuple<BuildingModel, TemporaryBuildingModel>> updates, PriceModel price) {
            // 変化している場所のみ適用する
            if (updates.All(x => x.first.pos == x.second.pos && x.first.rotation == x.second.rotation)) {
                // Nothing is sent only when every pair is unchanged. Otherwise every pair becomes
                // an entry, including unchanged ones.
                return null;
            }

            // Select is lazy, so the entries and their version bumps are created only when the
            // action constructor calls ToList.
            var entries = updates.Select(x => new BuildingUpdateAction.Entry(x.first, x.second.pos, x.second.rotation));

            var action = new BuildingUpdateAction(entries, price);
            return user.Execute(action);
        }
    }
}
