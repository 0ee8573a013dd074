/*
 * Runs the present box screen. On entry it marks the user's notice count as seen, shows the
 * present panel and binds a fresh PresentListViewModel. It then loads presents in pages of
 * FETCH_LIMIT, using the current list length as the offset, so reaching the end of the scroll
 * appends the next page. Accepting one present or all of them goes through HttpManager, and
 * UpdateUser applies the reply: it copies coins, points, notice and items onto currentUser, merges
 * storage buildings into GridFacade, then removes the accepted entry or rebuilds the whole list.
 * m_fetching and m_hasLast gate paging, and m_lastAcceptedPresent links a single accept to the
 * later list removal and to the dialog's build-now option.
 */
using System.Collections.Generic;
using System.Linq;
using President.App;
using President.Binders;
using President.Common;
using President.Grid;
using President.Models;
using President.Models.Apis;
using President.Networking;
using President.ViewModels;
using UnityEngine;

namespace President.App.MainStates
{
    /// <summary>
    /// プレゼント状態
    /// </summary>
    public class PresentState : PlayingState
    {
        /// <summary>
        /// 一度のAPIリクエストでの取得上限数
        /// </summary>
        const int FETCH_LIMIT = 5;

        /// <summary>
        /// プレゼントパネル
        /// </summary>
        PanelPresent m_panel;

        /// <summary>
        /// プレゼント取得実行中か
        /// </summary>
        bool m_fetching = false;

        /// <summary>
        /// 最後まで取得済みか
        /// </summary>
        bool m_hasLast = false;

        /// <summary>
        /// 最後に受け取ったプレゼント
        /// </summary>
        PresentModel m_lastAcceptedPresent;

        /// <summary>
        /// ビューモデル
        /// </summary>
        PresentListViewModel m_viewModel = new PresentListViewModel();

        protected override void EnterImpl()
        {
            // Copying notice into checkedNotice treats every present counted so far as seen;
            // SetDirty(false, false) follows each such change in this class.
            currentUser.checkedNotice = currentUser.notice;
            currentUser.SetDirty( false, false );

            // Paging state is reset on each entry, so a revisit starts again from offset zero
            // instead of keeping an earlier end-of-list flag.
            m_lastAcceptedPresent = null;
            m_hasLast = false;
            m_basePanel = m_panel = GameUI.Instance.ShowPresent();
            panels.Manage(m_panel);
            // The view model must be bound before the first fetch, because FetchPresentList reads
            // m_viewModel.count as the offset.
            InitViewModel();
            FetchPresentList(true);

            // 登録しておかないと、戻るボタンの挙動がおかしくなる
            panels.Manage( m_basePanel );
        }

        public override void OnBack()
        {
            if (!ViewPanelsHide())
            {
                Close();
            }
        }

        /// <summary>
        /// Replaces the view model with an empty one, hooks its four events to this state and binds
        /// it to the panel's BindingContext, so the panel switches to the new, empty list; used on
        /// entry and when the list is rebuilt after accept-all.
        /// </summary>
        void InitViewModel()
        {
            m_viewModel = new PresentListViewModel();
            m_viewModel.OnAcceptAll += OnAcceptAll;
            m_viewModel.OnAccept += OnAccept;
            m_viewModel.OnScrollEnd += OnScrollEnd;
            m_viewModel.OnRequestClose += Close;
            m_panel.GetComponent<BindingContext>().SetViewModel(m_viewModel);
        }

        void FetchPresentList(bool showLoading = false)
        {
            // Set before the request so OnScrollEnd cannot start a second overlapping fetch; e.g.
            // with 10 presents listed this asks for offset 10, limit 5.
            m_fetching = true;

            var presentList = new PresentList(m_viewModel.count, FETCH_LIMIT);

            // Entry, list rebuilds and refills after a removal pass true and go through
            // WithNetwork; scroll-end fetches call RequestWithRetry directly.
            if (showLoading)
            {
                WithNetwork(
                    presentList.RequestWithRetry(OnReceivePresentList)
                    );
            }
            else
            {
                presentList.RequestWithRetry(OnReceivePresentList);
            }
        }

        /// <summary>
        /// Appends a received page and decides whether more pages exist; when an error is reported
        /// nothing here changes, m_fetching included.
        /// </summary>
        void OnReceivePresentList(Error error, List<PresentModel> presents)
        {
            if (!error.hasError)
            {
                m_fetching = false;

                // A short page marks the end: 3 presents for a limit of 5 sets m_hasLast, while a
                // full page of exactly 5 leaves it false, so the next scroll end asks again and
                // may get an empty page, which then sets it.
                if (presents.Count < FETCH_LIMIT)
                {
                    m_hasLast = true;
                }

                m_viewModel.AppendPresent(presents);
            }
        }

        void OnScrollEnd()
        {
            // Fetches the next page only when no request is pending and the end has not been
            // reached.
            if (m_fetching == false && m_hasLast == false)
            {
                FetchPresentList();
            }
        }

        void OnAcceptAll()
        {
            // Cleared so the dialog shown after accept-all does not offer to place a building.
            m_lastAcceptedPresent = null;
            WithNetwork(
                HttpManager.Instance.AcceptAllPresent(OnAcceptAllFinish)
                );
        }

        void OnAccept(object obj)
        {
            // The view model passes the tapped entry as object; anything that is not a
            // PresentModel is ignored.
            var present = obj as PresentModel;
            if (present == null) return;

            // Kept so UpdateUser can remove this entry by id and ShowPresentDialog can check
            // whether it was a building.
            m_lastAcceptedPresent = present;
            var id = present.id;

            WithNetwork(
                HttpManager.Instance.AcceptPresent(id, OnAcceptFinish)
                );
        }

        void OnAcceptFinish(AcceptModel model)
        {
            // The reply is applied before any feedback; a dialog with the error text appears only
            // when accpetNum is 0, and on success only the get-present sound plays.
            UpdateUser(model);

            var message = model.accpetNum > 0 ?
                GameString.GetString(Message.Common_msg.PRESENT_ACCEPT_ITEM_CONFIRM)
                :
                GameString.GetString(Message.Common_msg.PRESENT_ACCEPT_ITEM_ERROR);
            if (model.accpetNum == 0)
            {
                ShowPresentDialog(message, model);
            }
            else
            {
                SoundManager.Instance.PlaySE("182_e_get_present", -1f, 0f, false);
            }
        }

        void OnAcceptAllFinish(AcceptModel model)
        {
            string message;
            // A notice of 0 or less means nothing is left to receive, so only the accepted count
            // is formatted in; otherwise the accepted count and the remaining notice count go in
            // as arguments 0 and 1, e.g. 8 and 2.
            if (model.notice <= 0)
            {
                message = GameString.GetString(Message.Common_msg.PRESENT_ACCEPT_ALL_ITEM_CONFIRM);
                message = string.Format(message, model.accpetNum); // このメッセージはi2Loc未設定のためstring.Formatでやる
            }
            else
            {
                message = GameString.GetString(Message.Common_msg.PRESENT_ACCEPT_ALL_ITEM_ERROR);
                message = string.Format(message, model.accpetNum, model.notice); // このメッセージはi2Loc未設定のためstring.Formatでやる
            }

            // receivedAll is true so, when anything was accepted, UpdateUser rebuilds the list
            // from the first page.
            UpdateUser(model, true);
            ShowPresentDialog(message, model);
        }

        /// <summary>
        /// Shows the result dialog and registers it with panels; OK closes the whole state once the
        /// list is empty, and build-now is enabled only after a successful single accept of a
        /// BuildingPresent.
        /// </summary>
        void ShowPresentDialog(string message, AcceptModel model)
        {
            //成功した場合のみ「今すぐ置く」を表示
            bool available = model.accpetNum > 0
                && m_lastAcceptedPresent != null
                && m_lastAcceptedPresent.item is BuildingPresent;

            var dialogP = GameUI.Instance.ShowPresentDialog(
                            message,
                            onOk: () => { if (m_viewModel.count == 0) Close(); },
                            onBuildImmediately: BuildStart,
                            buildable: available);
            panels.Manage(dialogP);
        }

        /// <summary>
        /// Leaves for InGameState first and only there reads m_lastAcceptedPresent; a single accept
        /// keeps that field set after its entry leaves the list, so the building is still known
        /// here.
        /// </summary>
        void BuildStart()
        {
            Close(() =>
            {
                var building = m_lastAcceptedPresent.item as BuildingPresent;
                if (building != null)
                {
                    GridFacade.Instance.StartMoveFromStorage(building.building, () => { }, false, Vector2.zero);
                }
            });
        }

        /// <summary>
        /// Applies an accept reply to local state in three steps: user values, storage buildings,
        /// then the present list. notice and checkedNotice both take the server's remaining count,
        /// so remaining presents count as seen.
        /// </summary>
        void UpdateUser(AcceptModel model, bool receivedAll = false)
        {
            var user = model.user;
            if (user != null)
            {
                currentUser.coin = user.coin;
                currentUser.battlePoint = user.battlePoint;
                currentUser.notice = model.notice;
                currentUser.checkedNotice = model.notice;
				currentUser.SetDirty( false, false );

                // Item lists are replaced only when the reply carries them, and UpdateItems runs
                // only if at least one of them was replaced.
                if (user.defaultItems != null)
                {
                    currentUser.defaultItems = user.defaultItems;
                }

                if (user.eventItems != null)
                {
                    currentUser.eventItems = user.eventItems;
                }

                if (user.defaultItems != null || user.eventItems != null)
                {
                    currentUser.UpdateItems();
                }
            }
            // 建物を更新
            if (model.storages != null)
            {
                // Each storage entry is taken as a total per building: a building not stored yet
                // is added with that count, otherwise only the increase is added. Example: 2
                // stored locally and 5 in the reply adds 3; a reply of 2 or less adds nothing.
                foreach (var addStorageBuilding in model.storages)
                {
                    if (GridFacade.Instance.storageBuildings.All(x => x.building != addStorageBuilding.building))
                    {
                        // 存在していないので新規に追加する
                        GridFacade.Instance.storageBuildings.Add(addStorageBuilding.building, (int)addStorageBuilding.count);
                    }
                    else
                    {
                        // 増加分のみ加算する
                        var targetStorageBuilding = GridFacade.Instance.storageBuildings.FirstOrDefault(x => x.building == addStorageBuilding.building);
                        var currentCount = targetStorageBuilding != null ? (int)targetStorageBuilding.count : 0;
                        if (currentCount < (int)addStorageBuilding.count)
                        {
                            GridFacade.Instance.storageBuildings.Add(
                                param: addStorageBuilding.building,
                                count: (int)addStorageBuilding.count - currentCount);
                        }
                    }
                }
            }

            // リストからプレゼントを削除する
            if (model.accpetNum > 0)
            {
                // After accept-all the list is rebuilt from offset 0 instead of patched, with the
                // paging flags reset as on entry.
                if (receivedAll)
                {
                    // 受け取った数が０になったら次は通知０
                    currentUser.checkedNotice = currentUser.notice;
					currentUser.SetDirty( false, false );
                    // リスト再作成
                    m_lastAcceptedPresent = null;
                    m_hasLast = false;
                    InitViewModel();
                    FetchPresentList(true);
                }
                else
                {
                    // 特定のプレゼントを受け取った場合
                    var presentId = m_lastAcceptedPresent.id;
                    // Single accept: the id comes from the present kept by OnAccept.
                    m_viewModel.RemovePresent(presentId);

                    // リストの残り数が足りない場合
                    if (m_viewModel.count < FETCH_LIMIT && m_viewModel.count < model.notice)
                    {
                        FetchPresentList(true);
                    }
                }
            }
        }

        /// <summary>
        /// Parameterless overload so Close can be attached to the view model's close event and to
        /// OnBack.
        /// </summary>
        void Close()
        {
            Close(null);
        }

        /// <summary>
        /// ゲーム画面へ戻る
        /// </summary>
        /// <param name="onEnterInGame"></param>
        void Close(System.Action onEnterInGame)
        {
            // The callback runs from Enter's completion handler, after InGameState is entered, so
            // work such as BuildStart's storage move happens in the game state.
            Enter<InGameState>((state) =>
            {
                if (onEnterInGame != null) onEnterInGame();
            });
        }
    }
}
