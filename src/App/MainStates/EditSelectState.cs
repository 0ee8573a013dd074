/*
 * Runs the screen for choosing a saved town layout and applying it to the current user's
 * buildings. Loading a layout first asks for confirmation. ApplyExecute then lifts every owned
 * building off the field, puts back the ones that cannot or need not move, places the rest at
 * their layout positions, and pools the leftovers together with storage. If the pool exceeds
 * storage capacity, every building is put back as it was. Otherwise the leftovers become storage,
 * and CreateBuilding (refreshing scene objects) and RequestLayout (sending the layout to the
 * server in chunks) run side by side, handing off through m_waitCalc and m_waitRequest before the
 * state closes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using President.Models;
using President.Models.Apis;
using President.Models.Apis.Responses;
using President.Models.Managers;
using President.Common;
using President.Grid;

namespace President.App.MainStates
{
    public class EditSelectState : PlayingState
    {
        private BasicPanel m_panel;
        private EditPanelViewModel m_view;
        /// <summary>
        /// Stays true from the commit until every layout chunk has been answered; CreateBuilding
        /// waits on it before unlocking the user and closing.
        /// </summary>
        private bool m_waitRequest = false;
        /// <summary>
        /// Holds RequestLayout back until CreateBuilding has rebuilt every updated building.
        /// </summary>
        private bool m_waitCalc = false;


        /// <summary>
        /// The two layout events take different paths: a load must pass a confirmation before
        /// anything changes, while an edit hands the data to another state.
        /// </summary>
        protected override void EnterImpl()
        {
            m_view = new EditPanelViewModel();
            m_panel = this.panels.Show<BasicPanel>("EditPanel", m_view);
            m_view.OnRequestClose += this.Close;
            m_view.OnLoadSaveData += Apply;
            m_view.OnEditSaveData += Edit;
        }

        private void Apply(EditSaveDataModel data)
        {
            string fmt = GameString.GetString(Message.Common_msg.EDIT_CONFIRM_APPLY);
            string str = string.Format(fmt, data.name);
            this.gameUI.ShowConfirmPanel(str, () => ApplyExecute(data), () => { });
        }

        private void ApplyExecute(EditSaveDataModel data)
        {
            // Both refusals happen before any lock is taken, so these early returns need no
            // unlock.
            if (data.buildings.Count == 0)
            {
                string str = GameString.GetString(Message.Common_msg.EDIT_ERROR_NO_SAVEDATA);
                this.gameUI.ShowAlertDialog(str, () => { });
                return;
            }

            if (Session.current.hasSurpriseEvent)
            {
                string str = GameString.GetString(Message.Common_msg.EDIT_ERROR_EVENT);
                this.gameUI.ShowAlertDialog(str, () => { });
                return;
            }

            // From here the panel and user stay locked. The storage rollback unlocks both; on
            // success CreateBuilding unlocks the user and Close hides the panel.
            this.m_panel.Lock();
            this.facade.currentUser.Lock();
            global::Singleton<global::MobController>.Instance.RemoveAllMob();


            // starBuild is computed before FieldBuildings lifts the buildings off, so it lists
            // every owned building that is not storable.
            UserModel user = facade.currentUser;
            //L星を配置から除外する
            List<BuildingModel> starBuild = user.buildings.Own(user).Where(f => !f.IsStorable(user, true)).ToList();
            //外せない建物を配置から除外する
            List<BuildingModel> immovable = user.buildings.Own(user).Where(f => !f.IsMoveable(user)).ToList();


            // TempBuildings only copies the owned list for promotion material lookups.
            // FieldBuildings takes every owned building off the user, so placement checks ignore
            // them until each one is restored.
            TempBuildings temp = new TempBuildings(user);
            FieldBuildings dataf = new FieldBuildings(user);

            // One snapshot per building is taken before anything moves; the storage rollback
            // reapplies these.
            var replaceData = dataf.ToDictionary(b => b, b => new BuildingSaveDataModel(b));

            //上書きにより配置される建物データ
            List<BuildingSaveDataModel> tempdata = data.buildings.ToList();

            bool isEmit = false;

            //一時保存のみ移動する場合
            HashSet<BuildingModel> moveSet = new HashSet<BuildingModel>();
            // A separate copy is consumed here, so two identical non-storable buildings need two
            // matching entries. An unmatched building keeps its place, along with every building
            // tied to it by promotion, and isEmit is raised.
            var tempdata2 = tempdata.ToList();
            foreach (BuildingModel b in starBuild)
            {
                var d = tempdata2.FirstOrDefault(s => s.Hit(b));
                if (d != null)
                {
                    tempdata2.Remove(d);
                    continue;
                }
                moveSet.AddRange(GetCombinedBuildings(b, dataf.ToList()));
                isEmit = true;
            }
            foreach (var b in moveSet)
            {
                starBuild.Remove(b);
                immovable.Remove(b);
                dataf.Restore(b);
            }

            foreach (var b in immovable)
            {
                // A building that cannot move stays where it is, with or without a layout entry.
                var d = tempdata.FirstOrDefault(s => s.Hit(b));
                if (d != null) tempdata.Remove(d);
                starBuild.Remove(b);
                dataf.Restore(b);
                // isEmit is raised only when b.def.isMoveable is true, though the building stays
                // put in either case.
                if (b.def.isMoveable) isEmit = true;
            }

            bool isMove;
            do
            {
                //このループは干渉する建物が見つからなくなるまでループさせるため必要。
                HashSet<BuildingModel> remove = new HashSet<BuildingModel>();

                // IsPlacable and IsValidPromotion remove each entry they match, so each check runs
                // on its own copy and tempdata keeps all its entries.
                var dataList = tempdata.ToList();
                foreach (var b in starBuild.ToList().Where(f => !IsPlacable(f, dataList)))
                {
                    remove.AddRange(GetCombinedBuildings(b, dataf.ToList()));
                }
                var dataList2 = tempdata.ToList();
                foreach (var b in starBuild.Where(f => !IsValidPromotion(f, dataList2, temp)))
                {
                    remove.AddRange(GetCombinedBuildings(b, dataf.ToList()));
                }

                // Each restored building occupies its old cells, which can block a spot that
                // passed earlier. So the passes repeat until one removes nothing.
                isMove = false;
                foreach (var b in remove)
                {
                    var d = tempdata.FirstOrDefault(s => s.Hit(b));
                    if (d != null) tempdata.Remove(d);
                    starBuild.Remove(b);
                    dataf.Restore(b);
                    isMove = true;
                    isEmit = true;
                }
            } while (isMove == true);

            List<BuildingModel> sv_updated = new List<BuildingModel>();
            // A promoted building and its materials still in starBuild are placed together, each
            // at its own entry.
            foreach (var b in starBuild.Where(f => f.toBePromoted).ToList())
            {
                foreach (var w in GetCombinedBuildings(b, starBuild))
                {
                    // Every building left in starBuild matched an entry in the first loop, and
                    // First depends on that.
                    var d = tempdata.First(s => s.Hit(w));
                    tempdata.Remove(d);
                    starBuild.Remove(w);
                    sv_updated.Add(w);
                    d.Apply(w);
                    dataf.Restore(w);
                }
            }

            foreach (var b in starBuild)
            {
                var d = tempdata.First(s => s.Hit(b));
                tempdata.Remove(d);
                sv_updated.Add(b);
                d.Apply(b);
                dataf.Restore(b);
            }


            //優先配置
            //あたってなかったら、星を下にする
            foreach (var s in tempdata.ToList())
            {
                // A leftover building whose hash, position and rotation already equal an entry is
                // put back where it stands, if that spot is free, and the entry is dropped from
                // later placement.
                var b = dataf.FirstOrDefault(f => f.hash == s.building.hash && f.x == s.x && f.y == s.y && f.rotation == s.rotate);
                if (b != null)
                {
                    Vector2 shape = b.GetShape(s.rotate);
                    RectArea rect = new RectArea(s.x, s.y, (int)shape.x, (int)shape.y);
                    if (facade.IsPlacable(rect, new List<IBuildingModel>() { b }))
                    {
                        dataf.Restore(b);
                        tempdata.Remove(s);
                    }
                }
            }

            //一時的に保存
            user.temporaryBuildings = new TemporaryBuildings(dataf, SingletonBehaviour<GridFacade>.Instance.storageBuildings);

            List<BuildingModel> sv_added = new List<BuildingModel>();
            // Each remaining entry takes a building of its kind from the pool, and its hash is
            // reset to the pool's row hash. If a field building carries the unlocked model's hash,
            // that building is reused instead of the new one.
            foreach (var s in tempdata)
            {
                var model = user.temporaryBuildings.Take(s.param, s.x, s.y, s.rotate, user);
                if (model == null) continue;
                var taken = model;
                var uu = user.temporaryBuildings.GetRowHash(model.hash);
                 model.SetHash(uu);

                model = model.GetUnlockedModel();
                var replaceModel = dataf.FirstOrDefault(f => f.hash == model.hash);
                if (replaceModel != null) model = replaceModel;

                Vector2 shape = model.GetShape(s.rotate);
                RectArea rect = new RectArea(s.x, s.y, (int)shape.x, (int)shape.y);
                //あたってたらL星にする
                if (!facade.IsPlacable(rect, new List<IBuildingModel>() { model }))
                {
                    // A blocked spot returns the taken building to the pool, so it ends up in
                    // storage.
                    user.temporaryBuildings.Restore(taken);
                }
                else if (replaceModel != null)
                {
                    sv_updated.Add(replaceModel);
                    s.Apply(replaceModel);
                    dataf.Restore(replaceModel);
                }
                else
                {
                    // Only buildings created from the pool are listed as added; CreateBuilding
                    // uses this list to spare them from removal.
                    sv_added.Add(model);
                    user.buildings.AddWeak(model);
                    user.buildings.Manage(model);
                }
            }

            //ストレージ数オーバー時には一時保存差分が残ったままになるのでロールバック
            if (facade.currentUser.storageBuildings.capacity < user.temporaryBuildings.Count())
            {
                // Rollback: every owned building, including the ones just added, is taken off.
                // Then each original is reset from its snapshot and put back.
                foreach (var b in user.buildings.Own(user).ToList())
                {
                    user.buildings.RemoveWeak(b);
                    user.buildings.Unmanage(b);
                }
                foreach (var pair in replaceData)
                {
                    pair.Value.Apply(pair.Key);
                    user.buildings.AddWeak(pair.Key);
                    user.buildings.Manage(pair.Key);
                }
                this.m_panel.Unlock();
                this.facade.currentUser.Unlock();
                this.gameUI.ShowAlertDialog(GameString.GetString(Message.Common_msg.EDIT_ERROR_STORAGE), () => { });
                return;
            }

            //Once this block is completed, you can't go back.
            {
                // Field buildings never restored get a DELETE event. The pool is then moved into
                // storage param by param, with count read before Take drains it.
                dataf.RemoveAll();
                var starBuild2 = new List<BuildingModel>();

                facade.currentUser.storageBuildings.Clear();
                foreach (var param in facade.currentUser.temporaryBuildings.GetParams().ToList())
                {
                    int count = facade.currentUser.temporaryBuildings.GetCount(param);
                    facade.currentUser.storageBuildings.Add(param.Value, count);
                    BuildingModel b;
                    // Take at 0,0 pulls each remaining building of this param until it returns
                    // null. Each building leaves its area and joins the stored list handed to
                    // CreateBuilding.
                    while ((b = facade.currentUser.temporaryBuildings.Take(param, 0, 0, false, user)) != null)
                    {
                        string row = user.temporaryBuildings.GetRowHash(b.hash);
                        b.SetHash(row);
                        starBuild2.Add(b);
                        facade.session.areas.RemoveByBuilding(b);
                    }
                }
                facade.currentUser.temporaryBuildings = null;

                // Both flags are set before the coroutines start, so each coroutine can wait on
                // the other from its first frame.
                m_waitCalc = true;
                m_waitRequest = true;
                StartCoroutine(RequestLayout());
                StartCoroutine(CreateBuilding(sv_added,sv_updated,starBuild2, isEmit));
            }

        }

        private IEnumerator CreateBuilding(List<BuildingModel> added, List<BuildingModel> updated,List<BuildingModel> stored, bool confirmMovable)
        {
            foreach (var b in stored)
            {
                // A stored building is removed from the scene when it is a road or is also in
                // updated, unless it is in added.
                if (!added.Contains(b) && (b.def.isKindOfRoad || updated.Contains(b))) facade.Remove(b);
            }

            var itr = stored.GetEnumerator();
            while (itr.MoveNext())
            {
                var tracker = itr.Current.GetTrackers().ToList();
                for (int i = 0; i < tracker.Count; i++)
                {
                    facade.tracker.On(tracker[i]);
                }
            }
            this.facade.FindFacilities().ForEach(f => f.Activated());

            // Facilities are activated, then disabled while the updated buildings are rebuilt one
            // per frame. Each rebuild sets the model to null and back to b, then activates the
            // object.
            facade.FindFacilities().ForEach(f => f.enabled = false);
            while (updated.Count > 0)
            {
                var b = updated.First();
                var building = facade.Retrieve(b);
                building.SetModel(null);
                building.SetModel(b);
                building.gameObject.SetActive(true);
                updated.RemoveAt(0);
                yield return null;
            }
            // The layout's requests go on from the buildings made, and this state (destroyed as it
            // is left) stays until they are answered. The user locked at the apply is then released.
            m_waitCalc = false;
            // Clearing m_waitCalc just above releases RequestLayout; this loop then waits for its
            // last answer.
            while (m_waitRequest) { yield return null; }
            this.facade.currentUser.Unlock();

            this.Close();
            yield return null;
        }

        private IEnumerator RequestLayout()
        {
            LayoutStartModel startModel = null;
            // LayoutStart receives the number of owned buildings; its response supplies the chunk
            // size and delay used below.
            Singleton<HttpManager>.I.LayoutStart(
                currentUser.buildings.Own(currentUser).Count(), res => { startModel = res; });
            while (startModel == null) yield return 0;

            // The query is lazy, so the grouping runs at the foreach, after m_waitCalc is cleared.
            // With 25 buildings and sendCount 10, index / sendCount gives groups 0, 1 and 2: three
            // requests of 10, 10 and 5 buildings.
            var buildingSets = currentUser.buildings.Own(currentUser)
                .Select((b, i) => new { b = new LayoutBuildingModel(b), index = i })
                .GroupBy(x => x.index / startModel.sendCount)
                .Select(x => x.Select(xx => xx.b));
            while (m_waitCalc) { yield return 0; }

            //町の情報を作る時にも使用しているため、先に送信したリストの順序を保存しておく
            currentUser.OnPost();

            // The area totals are read once and sent unchanged with every chunk.
            long people = currentUser.area.people;
            long maxCoin = currentUser.area.maxCoin;
            System.TimeSpan increaseTime = currentUser.area.increaseTime;

            bool isFirstRequest = true;
            foreach (var set in buildingSets)
            {
                var sendList = set.ToList();

                // delayTime is in milliseconds: a value of 1500 waits 1.5 seconds before every
                // request except the first.
                if (!isFirstRequest) yield return new WaitForSeconds(startModel.delayTime / 1000f);
                isFirstRequest = false;

                LayoutUpdateModel updateModel = null;
                Singleton<HttpManager>.I.LayoutUpdate(
                    sendList, people, maxCoin, increaseTime,
                    res => { updateModel = res; });
                while (updateModel == null) yield return 0;
            }
            m_waitRequest = false;
        }

        /// <summary>
        /// This returns true for a building not due for promotion, and false when a material has no
        /// entry. It applies the layout positions of the building and its materials only for the
        /// test, and restores them from their snapshots before it returns.
        /// </summary>
        public bool IsValidPromotion(BuildingModel b, List<BuildingSaveDataModel> tempdata, CollectionManager<BuildingModel> temps)
        {
            if (!b.toBePromoted) return true;

            // First requires b to have an entry. That entry and every matched material entry are
            // removed from the caller's list, so later checks in the same pass cannot reuse them.
            var s = tempdata.First(f => f.Hit(b));
            tempdata.Remove(s);
            var tempB = new BuildingSaveDataModel(b);
            s.Apply(b);
            var matdic = new Dictionary<BuildingModel, BuildingSaveDataModel>();
            var result = true;
            foreach (var m0 in b.promotion.GetMaterials(temps))
            {
                var m = m0;
                var mData = tempdata.FirstOrDefault(f => f.Hit(m));
                if (mData == null) { result = false; break; }
                {
                    tempdata.Remove(mData);
                    var tempM = new BuildingSaveDataModel(m);
                    matdic.Add(m, tempM);
                    mData.Apply(m);
                }
            }
            // TestPromotion sees the materials at their applied layout positions. The restore
            // below runs whether the test passed or not.
            result = result && b.TestPromotion(matdic.Keys.ToList());
                tempB.Apply(b);
                foreach (var pair in matdic)
                {
                    pair.Value.Apply(pair.Key);
                }

            return result;
        }

        /// <summary>
        /// Removes the building's entry from the given list, then checks the rectangle that
        /// GetShape gives for the entry's rotation, anchored at the entry's x and y.
        /// </summary>
        public bool IsPlacable(BuildingModel b, List<BuildingSaveDataModel> tempdata)
        {
            var s = tempdata.First(f => f.Hit(b));
            tempdata.Remove(s);
            Vector2 shape = b.GetShape(s.rotate);
            RectArea rect = new RectArea(s.x, s.y, (int)shape.x, (int)shape.y);
            return this.facade.IsPlacable(rect, new List<IBuildingModel>() { b }).succeeded;
        }

        /// <summary>
        /// Returns b with every building in flist that is one of b's promotion materials. It also
        /// adds the first building that lists b as a material, together with that building's own
        /// materials. If X lists b and c as materials, passing b returns b, X and c; the set keeps
        /// each building once.
        /// </summary>
        public List<BuildingModel> GetCombinedBuildings(BuildingModel b, List<BuildingModel> flist)
        {
            HashSet<BuildingModel> result = new HashSet<BuildingModel>() { b };
            if (b.promotion != null)
            {
                foreach (var d in flist.Where(f => b.promotion.materials.Any(m => m.hash == f.hash)))
                {
                    result.Add(d);
                }
            }
            foreach (var d in flist.Where(f => f.promotion != null).Where(f => f.promotion.materials.Any(m => m.hash == b.hash)))
            {
                result.Add(d);
                foreach (var m in flist.Where(f => d.promotion.materials.Any(x => x.hash == f.hash)))
                {
                    result.Add(m);
                }
                break;
            }
            return result.ToList();
        }

        private void Edit(EditSaveDataModel data)
        {
            this.Enter<EditSaveDataState>(s => s.Setup(data));
        }

        public override void OnBack()
        {
            this.Close();
        }

        /// <summary>
        /// Used both for back and at the end of an apply, and always returns to InGameState.
        /// </summary>
        private void Close()
        {
            this.m_panel.Hide();
            this.Enter<InGameState>();
        }

        /// <summary>
        /// Holds every owned building at construction time without taking any off the user;
        /// IsValidPromotion uses it to look up promotion materials.
        /// </summary>
        private class TempBuildings : CollectionManager<BuildingModel>
        {
            public TempBuildings(UserModel user)
            {
                foreach (var b in user.buildings.Own(user).ToList())
                {
                    Add(b);
                }
            }
        }
        /// <summary>
        /// Takes every owned building off the user at construction. m_elements keeps only the ones
        /// not yet put back.
        /// </summary>
        private class FieldBuildings : CollectionManager<BuildingModel>
        {
            UserModel m_user;
            public FieldBuildings(UserModel user)
            {
                m_user = user;
                m_elements = m_user.buildings.Own(user).ToList();
                foreach (var b in m_elements)
                {
                    m_user.buildings.RemoveWeak(b);
                    m_user.buildings.Unmanage(b);
                }
            }

            /// <summary>
            /// Puts the building back on the user at whatever position it holds now, and drops it
            /// from the pending list.
            /// </summary>
            public void Restore(BuildingModel b)
            {
                m_user.buildings.AddWeak(b);
                m_user.buildings.Manage(b);
                m_elements.Remove(b);
            }

            /// <summary>
            /// Only buildings never restored remain here; each gets a DELETE event before the list
            /// is emptied.
            /// </summary>
            public void RemoveAll()
            {
                foreach (var b in m_elements.ToList())
                {
                    m_user.buildings.Emit(global::President.Models.Buildings.EventType.DELETE, b, null);
                }
                m_elements.Clear();
            }
        }
    }
}
