/*
 * Keeps the waiting room running after a match has been entered. It binds a BattleRoomViewModel to
 * the room panel that fits the match format, and it listens on the manager for room refreshes and
 * for matching completion. When the friend team is complete in a 1on1, 2on2 or 3on3 match, it
 * starts that panel's enemy search. After the match interval it sends EntryTeam once. Cancel asks
 * for confirmation and then sends a Cancel request, which leads back to TournamentSelectState.
 * Start-now is sent at most once. Boolean fields keep each of these actions from repeating.
 */
using President.Networking;
using President.Models;
using President.Models.Apis.MatchMaking;
using President.ViewModels;
using President.Binders;
using System.Collections;
using UnityEngine;

namespace President.App.MainStates.MatchingStates
{
    /// <summary>
    /// 大会待機ステート
    /// </summary>
    public class WaitingState : Base
    {
        #region MemberValues

        private BattleRoomViewModel m_roomViewModel;
        /// <summary>
        /// Set once the Cancel request is sent. It blocks a second cancel and is passed to
        /// multi.Release on leave.
        /// </summary>
        private bool m_isCanceled;
        private bool m_isStartNow;
        /// <summary>
        /// A single flag shared by all three formats, so the EntryTeam coroutine starts at most
        /// once.
        /// </summary>
        private bool m_isStartEnterRandomMatch;
        /// <summary>
        /// Matching completion is handled only the first time it is reported.
        /// </summary>
        private bool m_isMatchingComplete;
        /// <summary>
        /// The most recent cancel confirmation panel. OnStartNow and OnBack check it so they can
        /// close it while it is still available.
        /// </summary>
        private Panel m_matchingPanel;

        #endregion

        #region Base Methods

        public override bool CanProcessMsg()
        {
            return true;
        }

        #endregion

        #region implements State class

        protected override void EnterImpl()
        {
            // These subscriptions are the same ones LeaveImpl removes, so they must stay paired.
            manager.onRefreshRoom += OnRefreshRoom;
            manager.onMatchingComplete += OnMatchingComplete;
            Show();
        }

        // 表示するために必要な設定
        private void Show()
        {
            manager.ChangePanel(MatchingState.ChildPanel.Room);

            // ViewModel作成
            m_roomViewModel = new BattleRoomViewModel(manager.match);
            m_roomViewModel.OnRequestBack += OnCancel;
            m_roomViewModel.OnStartNow += OnStartNow;
            m_roomViewModel.OnBackHome += OnBackHome;

            // The formats are tried in order (3on3, 2on2, 1on1, 1on3). If none matches, the
            // generic room panel is used, so exactly one panel receives the view model.
            if (manager.match.Is3on3())
            {
                manager.panel.roomPanelFor3on3.GetComponent<BindingContext>().SetViewModel(m_roomViewModel);
            }
            else if (manager.match.Is2on2())
            {
                manager.panel.roomPanelFor2on2.GetComponent<BindingContext>().SetViewModel(m_roomViewModel);
            }
            else if (manager.match.Is1on1())
            {
                manager.panel.roomPanelFor1on1.GetComponent<BindingContext>().SetViewModel(m_roomViewModel);
            }
            else if (manager.match.Is1on3())
            {
                manager.panel.roomPanelFor1on3.GetComponent<BindingContext>().SetViewModel(m_roomViewModel);
            }
            else
            {
                manager.panel.roomPanel.GetComponent<BindingContext>().SetViewModel(m_roomViewModel);
            }
            // The room is refreshed once directly, so the panel shows the current match before any
            // refresh event arrives.
            OnRefreshRoom();

            m_isCanceled = false;
        }

        // 破棄時処理
        protected override void LeaveImpl()
        {
            manager.onRefreshRoom -= OnRefreshRoom;
            manager.onMatchingComplete -= OnMatchingComplete;
            manager.UnregisterMsgHandler();
            // The release receives whether a cancel was sent from this state.
            multi.Release( m_isCanceled );
        }

        /// <summary>
        /// マッチング状況の更新
        /// </summary>
        private void OnRefreshRoom()
        {
            var matchMaking = manager.match;
            // The view model's matchMaking is set from manager.match again on every refresh.
            m_roomViewModel.matchMaking = matchMaking;
            // In 3on3, 2on2 and 1on1, a complete friend team starts the enemy search on that
            // format's panel. The search is called on every refresh, while the coroutine starts
            // only once. Other formats are just redrawn.
            if (matchMaking.Is3on3() && matchMaking.IsCompleteFriendTeam())
            {
                manager.panel.roomPanelFor3on3.GetComponent<BattleRoomFor3on3>().SearchEnemyTeam();
                if (!m_isStartEnterRandomMatch)
                {
                    m_isStartEnterRandomMatch = true;
                    StartCoroutine(WaitAndEnterRandomMatch());
                }
            }

            if(matchMaking.Is2on2() && matchMaking.IsCompleteFriendTeam())
            {
                manager.panel.roomPanelFor2on2.GetComponent<BattleRoomFor2on2>().SearchEnemyTeam();
                if (!m_isStartEnterRandomMatch)
                {
                    m_isStartEnterRandomMatch = true;
                    StartCoroutine(WaitAndEnterRandomMatch());
                }
            }

            if (matchMaking.Is1on1() && matchMaking.IsCompleteFriendTeam())
            {
                manager.panel.roomPanelFor1on1.GetComponent<BattleRoomFor1on1>().SearchEnemyTeam();
                if (!m_isStartEnterRandomMatch)
                {
                    m_isStartEnterRandomMatch = true;
                    StartCoroutine(WaitAndEnterRandomMatch());
                }
            }
            m_roomViewModel.SetDirty();
        }

        // マッチング完了時処理
        private void OnMatchingComplete(Command c)
        {
            if( m_isMatchingComplete ) return;
            // The flag is set before any animation starts, so a second notification during
            // StartBattle returns at once.
            m_isMatchingComplete = true;

            // 3on3, 2on2 and 1on1 play StartBattle and run the command when it ends. 1on3 and the
            // remaining formats run it immediately.
            if (manager.match.Is3on3())
            {
                manager.panel.roomPanelFor3on3.GetComponent<BattleRoomFor3on3>()
                    .StartBattle(() => { c.Invoke(); } );
            }
            else if (manager.match.Is2on2())
            {
                manager.panel.roomPanelFor2on2.GetComponent<BattleRoomFor2on2>()
                    .StartBattle(() => { c.Invoke(); });
            }
            else if (manager.match.Is1on1())
            {
                manager.panel.roomPanelFor1on1.GetComponent<BattleRoomFor1on1>()
                    .StartBattle(() => { c.Invoke(); });
            }
            else
            {
                c.Invoke();
            }
        }

        // ホーム画面に戻る
        private void OnBackHome()
        {
            manager.Close();
        }

        /// <summary>
        /// キャンセル
        /// </summary>
        private void OnCancel()
        {
            //マッチング終了確認
            m_matchingPanel = GameUI.Instance.ShowConfirmPanel(GameString.GetString(Message.Common_msg.PVP_MATCHING_END), () => {
                //OK
                if (manager.currentChildPanel == MatchingState.ChildPanel.Room && !m_isCanceled)
                {
                    // The blocker stays on until OnCompleteCancel turns it off.
                    manager.BlockerSetActive(true);
                    ProcessApi<UpdateModel>(new Cancel(), OnCompleteCancel);
                    // The flag is set as soon as the request is issued, so a second confirmation
                    // cannot send another Cancel before the response.
                    m_isCanceled = true;
                }
            }, () => {
                //NG
                m_matchingPanel.Hide();
            });
            panels.Manage(m_matchingPanel);
        }

        /// <summary>
        /// マッチング即開始
        /// </summary>
        private void OnStartNow()
        {
            if (!m_isStartNow)
            {
                //すでに確認パネルが開いていたら閉じる
                if(m_matchingPanel != null && m_matchingPanel.isAvailable)
                {
                    // The cancel confirmation is closed so it cannot be confirmed after start-now.
                    panels.Hide(m_matchingPanel);
                }

                // The response is not used.
                ProcessApi<Empty>(new StartNow(), (Empty m) => {});
                m_isStartNow = true;
            }

        }

        private void OnCompleteCancel(UpdateModel model)
        {
            manager.BlockerSetActive(false);
            // TournamentSelectState requests the tournament list again when it is entered.
            manager.State().Enter<TournamentSelectState>();
        }

        /// <summary>
        /// 戻る
        /// </summary>
        public override bool OnBack()
        {
            //マッチング終了確認が開いていたらそれを閉じる
            if (m_matchingPanel != null && m_matchingPanel.isAvailable)
            {
                // The first back press only closes an open cancel confirmation.
                panels.Hide(m_matchingPanel);
                return false;
            }

            //フレンド対戦でマッチング終了してたら戻れない
            if(manager.match.IsFriendMatch() && manager.match.IsCompleteFriendTeam())
            {
                // Once a friend match has its team complete, back does nothing.
                return false;
            }

            // Any other back press opens the cancel confirmation, and the method returns false in
            // every case.
            OnCancel();
            return false;
        }

        //指定秒後にランダムマッチを開始
        private IEnumerator WaitAndEnterRandomMatch()
        {
            // The wait is match.interval seconds. For example, an interval of 3 sends EntryTeam 3
            // seconds after the first complete-team refresh.
            yield return new WaitForSeconds(manager.match.interval);

            if (manager.match.IsFriendMatch())
            {
                // Only friend matches send EntryTeam, using the tournament id. The result is
                // ignored.
                ProcessApi<None>(new EntryTeam(manager.match.tournament.id), (None n) => { });
            }
        }
           
        #endregion
    }
}
