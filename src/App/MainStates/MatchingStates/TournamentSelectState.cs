/*
 * Runs the tournament-selection part of matchmaking. On entry it requests the tournament list. As
 * the user moves between the list, select, input and preview child panels, it builds a new view
 * model for each panel and wires that model's events to the next step. It hands control on through
 * manager transitions to EntryState, CreateState, JoinState or DeckState. Most battle entries
 * first pass through ShowDeckSelectPanel, which checks PvP unlock and the deck cost limit and then
 * calls an OK or a cancel callback. The steps share two values: selectedTournament, and
 * partyNumber, which holds the room digits typed on the input panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using President.Networking;
using President.Models;
using President.Models.Defs;
using President.ViewModels;
using President.Binders;

namespace President.App.MainStates.MatchingStates
{
    /// <summary>
    /// 大会選択ステート
    /// </summary>
    public class TournamentSelectState : Base
    {
        private const int roomNum = 5;

        // ListPanel関連
        private BattleListViewModel m_listViewModel;

        // SelectRoomPanel関連
        private BattleSelectViewModel m_selectViewModel;

        // InputPanel関連
        private BattleInputNumberViewModel m_inputViewModel;

        // PreviewPanel関連
        private BattlePreviewViewModel m_previewViewModel;

        //RoomPanel関連
        private BattleRoomViewModel m_roomViewModel;

        /// <summary>
        /// Set in OnSelectList from the list view model's current choice. OnSelect, OnPreview and
        /// ShowDeckSelectPanel then read it; ShowDeckSelectPanel uses its id to remember the deck
        /// per tournament.
        /// </summary>
        private TournamentModel selectedTournament;
        /// <summary>
        /// Filled by OnGetTournament. Each time OnList runs, it builds a new BattleListViewModel
        /// from this list.
        /// </summary>
        private List<TournamentModel> tournamentList;
        private MatchMakingModel match;
        /// <summary>
        /// Digits typed on the input panel, up to five. It stays null until OnInput calls
        /// ClearPatryNum, which sets it to empty.
        /// </summary>
        private string partyNumber;

        // 報酬情報ウィンドウ関連
        private BattleRewardInfoViewModel m_rewardInfoViewModel;
        /// <summary>
        /// True while the reward info window lies over the list panel, so OnBack closes that window
        /// instead of leaving the list.
        /// </summary>
        private bool m_isOpenningRewardInfo;

        /// <summary> 通信ロック用の配列 </summary>
        private List<LockerController> m_locks = new List<LockerController>();

        #region Getter/Setters

        /// <summary> UI全体 </summary>
        private PanelBattle panel { get { return manager.panel; } }

        #endregion

        #region Flow

        /// <summary>
        /// 状態遷移
        /// </summary>
        public TournamentSelectState()
        {
        }

        #endregion

        #region implements State class

        /// <summary>大会リストから開始する</summary>
        protected override void EnterImpl()
        {
            // The list panel appears only after this request returns, through OnGetTournament.
            ProcessApi<List<TournamentModel>>(new President.Models.Apis.Tournament.List(), OnGetTournament);
        }

        /// <summary>
        /// どの子パネルの時の戻るかによって処理を分ける.
        /// 次の遷移先は, パネル側にきちんと書く.
        /// </summary>
        public override bool OnBack()
        {
            // Where a panel has its own back handling, OnBack forwards the request to that view
            // model's OnRequestBack and returns false. The Room panel returns false without
            // forwarding anything.
            switch (manager.currentChildPanel)
            {
                case MatchingState.ChildPanel.Input:
                    m_inputViewModel.OnRequestBack.SafeInvoke();
                    return false;
                case MatchingState.ChildPanel.List:
                    // A back press on the list panel first closes the reward window if it is open.
                    // Only when it is closed does OnBack return true.
                    if (m_isOpenningRewardInfo)
                    {
                        m_rewardInfoViewModel.OnRequestBack.SafeInvoke();
                        return false;
                    }
                    return true;
                case MatchingState.ChildPanel.Preview:
                    m_previewViewModel.OnRequestBack.SafeInvoke();
                    return false;
                case MatchingState.ChildPanel.Room:
                    return false;
                case MatchingState.ChildPanel.Select:
                    m_selectViewModel.OnRequestBack.SafeInvoke();
                    return false;
            }
            return true;
        }

        #endregion

        #region Method

        #region Panel

        /// <summary>
        /// 大会一覧取得
        /// </summary>
        /// <param name="list"></param>
        private void OnGetTournament(List<TournamentModel> list)
        {
            // The list is stored before ChangePanel and OnList, because OnList builds its view
            // model from this field.
            tournamentList = list;
            manager.ChangePanel(MatchingState.ChildPanel.List);
            OnList();
        }

        /// <summary>
        /// 大会一覧表示
        /// </summary>
        private void OnList()
        {
            // ViewModel作成
            m_listViewModel = new BattleListViewModel(tournamentList);
            // Every panel handler in this class checks currentChildPanel first. That way an event
            // from a view model whose panel is no longer active does nothing.
            m_listViewModel.OnForward += () =>
            {
                if (manager.currentChildPanel == MatchingState.ChildPanel.List) { OnSelectList(); }
            };
            m_listViewModel.OnDeckEdit += () =>
            {
                manager.Enter<DeckState>();
            };
            m_listViewModel.OnInfo += () =>
            {
                // The flag is set before the window is shown, so a back press routes to the window
                // at once.
                m_isOpenningRewardInfo = true;
                manager.CloseEventBalloon();

                // Both window handlers below capture infoPanel, so each one hides this same
                // instance.
                var infoPanel = panels.Show<BasicPanel>("BattleRewardInfoWIndowPanel");
                m_rewardInfoViewModel = new BattleRewardInfoViewModel(m_listViewModel.selectedTournament, Session.current.user);
                m_rewardInfoViewModel.OnRequestBack += () => {
                    m_isOpenningRewardInfo = false;
                    panels.Hide(infoPanel);
                };
                // Forward closes the window and then reuses the list's forward handler. That
                // handler goes on to OnSelectList only while the list panel is current.
                m_rewardInfoViewModel.OnFoward += () =>
                {
                    m_isOpenningRewardInfo = false;
                    panels.Hide(infoPanel);
                    m_listViewModel.OnForward.Invoke();
                };
                infoPanel.GetComponent<BindingContext>().SetViewModel(m_rewardInfoViewModel);
            };
            //下部のボタンを消しながら出現。
            m_listViewModel.onPlayStartComplete = () => { panel.Hide(); };

            // The view model is bound only after all of its handlers are attached.
            panel.listPanel.GetComponent<BindingContext>().SetViewModel(m_listViewModel);

            // キャラのメッセージ設定
            manager.SetMsg(null);

            // イベントバルーンの表示
            manager.ShowEventBalloon();

            // 喋りをランダムで設定
            float n = UnityEngine.Random.value;
            // Random.value lies in 0..1. The first four voice keys each get a 0.2 share and the
            // last two a 0.1 share each. For example, n = 0.85 picks the fifth key.
            manager.Say(
                n < 0.2f ? "pa_085" :
                n < 0.4f ? "pa_226" :
                n < 0.6f ? "pa_095" :
                n < 0.8f ? "pa_092" :
                n < 0.9f ? "pa_094" :
                "pa_024");
        }

        /// <summary>
        /// 大会一覧から, もう一段階選択
        /// </summary>
        private void OnSelectList()
        {
            // 大会情報を記録しておく
            selectedTournament = m_listViewModel.selectedTournament;
            // The choice is stored on the manager as well as in this class.
            manager.SetTournament(selectedTournament);

            // プラクティスの場合だけは別扱い
            if (selectedTournament.isPractice)
            {
                // Practice tournaments open an NPC panel instead of the select panel. The NPC list
                // is fetched for the selected tournament's id.
                manager.CloseEventBalloon();
                var npcPanel = panels.Show<BasicPanel>("NpcPanel");
                var viewModel = new NpcPanelViewModel();
                viewModel.OnRequestClose += () => {
                    panels.Hide(npcPanel);
                };
                viewModel.StartNpcQuest += (x) => {
                    // The NPC quest's tournament x replaces the one on the manager. A 1on1 quest
                    // goes through deck selection to EntryState and hides the NPC panel only on
                    // OK; if the user cancels, the NPC panel stays open. Any other quest goes on
                    // to the select panel.
                    manager.SetTournament(x);
                    if (x.Is1on1())
                    {
                        ShowDeckSelectPanel(//OK
                            () =>
                            {
                                panels.Hide(npcPanel);
                                manager.State().Enter<EntryState>();
                            },
                            () =>//NG
                            {
                            }) ;
                    }
                    else
                    {
                        panels.Hide(npcPanel);
                        manager.ChangePanel(MatchingState.ChildPanel.Select);
                        OnSelect();
                    }
                };
                viewModel.OnFetchStart += () =>
                {
                    // OnFetchStart and OnFetchComplete come as a pair. Between them, both the
                    // connecting lock and the NPC panel stay locked while the fetch runs.
                    m_locks.Lock(Fade.Instance.VisibleConnectingLock);
                    npcPanel.Lock();
                };
                viewModel.OnFetchComplete += () =>
                {
                    m_locks.Unlock(Fade.Instance.VisibleConnectingLock);
                    npcPanel.Unlock();
                };
                viewModel.FetchNpcs(selectedTournament.id);
                npcPanel.GetComponent<BindingContext>().SetViewModel(viewModel);
            }
            else if (selectedTournament.Is1on1())
            {
                // A 1on1 tournament skips the select panel and goes straight to deck selection,
                // then to EntryState.
                manager.CloseEventBalloon();
                ShowDeckSelectPanel(//OK
                    () =>
                    {
                        manager.State().Enter<EntryState>();
                    },
                    () =>//NG
                    {
                    });
            }
            else
            {
                // Every other tournament goes to the select panel.
                manager.ChangePanel(MatchingState.ChildPanel.Select);
                OnSelect();
            }
        }

        /// <summary>
        /// 大会選択
        /// </summary>
        private void OnSelect()
        {
            // The three actions (tournament entry, create room, join room) each go through deck
            // selection first. Their OK callbacks lead to EntryState, to CreateState, or to the
            // room-number input panel.
            m_selectViewModel = new BattleSelectViewModel(selectedTournament);
            m_selectViewModel.OnTournament += () =>
            {
                if (manager.currentChildPanel == MatchingState.ChildPanel.Select)
                {
                    ShowDeckSelectPanel(//OK
                        () =>
                        {
                            manager.State().Enter<EntryState>();
                        },
                        () =>//NG
                        {
                        });
                }
            };
            m_selectViewModel.OnCreateRoom += () =>
            {
                if (manager.currentChildPanel == MatchingState.ChildPanel.Select)
                {
                    ShowDeckSelectPanel(//OK
                        () =>
                        {
                           manager.State().Enter<CreateState>();

                        },
                        () =>//NG
                        {
                        });
                }
            };
            m_selectViewModel.OnJoinRoom += () =>
            {
                if (manager.currentChildPanel == MatchingState.ChildPanel.Select)
                {
                    ShowDeckSelectPanel(//OK
                        () =>
                        {
                            // The number input panel is reached only after the deck check
                            // succeeds.
                            manager.ChangePanel(MatchingState.ChildPanel.Input);
                            OnInput();
                        },
                        () =>//NG
                        {
                        });
                }
            };
            m_selectViewModel.OnRequestBack += () =>
            {
                // Going back rebuilds the list panel with a new list view model through OnList.
                if (manager.currentChildPanel == MatchingState.ChildPanel.Select) { manager.ChangePanel(MatchingState.ChildPanel.List); OnList(); }
            };

            panel.selectPanel.GetComponent<BindingContext>().SetViewModel(m_selectViewModel);

            // イベントバルーンを閉じる
            manager.CloseEventBalloon();
        }

        /// <summary>
        /// Until the PvP-unlock tutorial step is finished, onOk runs at once with no deck check.
        /// After that, the method fetches the deck cost limit and shows the deck picker. It then
        /// calls onOk or onCancel depending on how the picker is left.
        /// </summary>
        private void ShowDeckSelectPanel(Action onOk,Action onCancel)
        {
            //PvPロック解除しているかどうか
            var user = Session.current.user;
            var pvpUnlocked = SceneDef.Get("TUTORIAL_PVP_UNLOCK_INSTRUCTION").IsFinish(user);
            if (!pvpUnlocked)
            {
                onOk.SafeInvoke();
                return;
            }

            //デッキコストリミット取得
            List<string> deckFieldHashes = user.decks.SelectMany(d => d.fields).Distinct().ToList();
            // The request carries the distinct field hashes gathered from all of the user's decks.
            President.Models.Apis.DeckCostLimit deckCostLimitApi = new President.Models.Apis.DeckCostLimit
            {
                m_hashList = deckFieldHashes
            };

            // The request runs with retry under manager.WithNetwork, and the network-error warning
            // is turned off. A failed result goes to onCancel.
            manager.WithNetwork(
                deckCostLimitApi.RequestWithRetry((_e, limit) =>
                {
                    if (!_e.hasError)
                    {
                        // The deck index saved for this tournament id preselects the deck in the
                        // picker.
                        var selectedDeckIndex = SingletonBehaviour<Main>.Instance.playerPrefsModel.GetSelectedDeckIndex(selectedTournament.id);

                        // デッキ編成
                        var view = new DeckViewModel(Session.current.user, limit.deckCostLimit, limit.otherAreaBuildings, limit.stockBuildings);
                        //デフォルトデッキ指定
                        view.selectDeckIndex = selectedDeckIndex;
                        var p = GameUI.Instance.ShowSelectDeck();
                        p.GetComponent<BindingContext>().SetViewModel(view);
                        // On close, the picker hides and the chosen index is saved for this
                        // tournament. Then user.deck is checked. An empty deck shows an alert, and
                        // once the alert is confirmed the recommended deck is applied and onOk
                        // runs. A total cost above the limit shows an alert and cancels. Otherwise
                        // onOk runs. For example, with a limit of 30, a cost of 32 cancels, while
                        // exactly 30 passes because the test is strictly less-than.
                        view.OnClose += () =>
                        {
                            p.Hide();
                            SingletonBehaviour<Main>.Instance.playerPrefsModel.AddSelectedDeckIndex(selectedTournament.id, view.selectDeckIndex);
                            SingletonBehaviour<Main>.Instance.playerPrefsModel.Save();
                            if (user.deck.IsEmpty())
                            {
                                var message = GameString.GetString(Message.Common_msg.CONFIRM_DECK_IS_EMPTY_BEFORE_PVP);
                                GameUI.Instance.ShowAlertDialog(message, () => 
                                {
                                    view.OnRecommend();
                                    user.ApplyDeck(Deck.CreateDeckList(view));
                                    onOk.SafeInvoke();
                                });
                            }
                            else if (limit.deckCostLimit < user.deck.GetTotalCost(user))
                            {
                                var message = GameString.GetString(Message.Common_msg.CONFIRM_DECK_COST_OVER_BEFORE_PVP);
                                GameUI.Instance.ShowAlertDialog(message, () =>
                                {

                                });
                                // onCancel runs right away and does not wait for the alert to be
                                // dismissed.
                                onCancel.SafeInvoke();
                            }
                            else
                            {
                                onOk.SafeInvoke();
                            }
                        };
                        // Editing moves to DeckState, and neither onOk nor onCancel is called.
                        view.OnEdit += () => { this.manager.Enter<DeckState>(); };
                        view.OnRequestBack += () =>
                        {
                            p.Hide();
                            onCancel.SafeInvoke();
                        };
                        panels.Manage(p);
                    }
                    else
                    {
                        onCancel.SafeInvoke();
                    }
                }),showWarningWhenNetworkError:false
            );
        }

        /// <summary>
        /// 合言葉の入力
        /// </summary>
        private void OnInput()
        {
            // Forward joins only when exactly five digits are present. It copies them to
            // manager.partyNumber before entering JoinState. For example, "123" does nothing.
            m_inputViewModel = new BattleInputNumberViewModel();
            m_inputViewModel.OnForward += () => {
                if (manager.currentChildPanel == MatchingState.ChildPanel.Input && partyNumber.Length == 5) { manager.partyNumber = partyNumber; manager.State().Enter<JoinState>(); }
            };
            m_inputViewModel.OnZero += () => { InputPartyNum(0); };
            m_inputViewModel.OnOne += () => { InputPartyNum(1); };
            m_inputViewModel.OnTwo += () => { InputPartyNum(2); };
            m_inputViewModel.OnThree += () => { InputPartyNum(3); };
            m_inputViewModel.OnFour += () => { InputPartyNum(4); };
            m_inputViewModel.OnFive += () => { InputPartyNum(5); };
            m_inputViewModel.OnSix += () => { InputPartyNum(6); };
            m_inputViewModel.OnSeven += () => { InputPartyNum(7); };
            m_inputViewModel.OnEight += () => { InputPartyNum(8); };
            m_inputViewModel.OnNine += () => { InputPartyNum(9); };
            m_inputViewModel.OnClear += () => { ClearPatryNum(); };
            m_inputViewModel.OnRequestBack += () =>
            {
                // Unlike the other handlers, back here goes to the select panel without checking
                // the current child panel.
                manager.ChangePanel(MatchingState.ChildPanel.Select); OnSelect();
            };

            // 一度だけ呼び出して状態を初期化
            ClearPatryNum();
            // Before binding, partyNumber is non-null and the display shows "-----". This matters
            // because the Forward handler reads partyNumber.Length.
            RefreshPartyNumber();

            panel.inputPanel.GetComponent<BindingContext>().SetViewModel(m_inputViewModel);
        }

        // 入力中の数字を表示に反映
        private void RefreshPartyNumber()
        {
            // 5文字になるように残りはハイフンで埋める
            string s = partyNumber.PadRight(5, '-');

            // The display always shows five characters. For example, "12" becomes "12---".
            m_inputViewModel.partyNumber = s;
            m_inputViewModel.SetDirty();
        }

        // 指定した数字を追加
        private void InputPartyNum(int num)
        {
            // A sixth digit is ignored once five are present.
            if (partyNumber.Length < 5)
            {
                // The int is appended as text. For example, "12" plus 3 gives "123".
                partyNumber += num;
                RefreshPartyNumber();
            }
        }

        // 数字入力をクリアする
        private void ClearPatryNum()
        {
            // The field is reset to empty, not null, so the Length checks in InputPartyNum and the
            // Forward handler keep working.
            partyNumber = string.Empty;
            RefreshPartyNumber();
        }

        /// <summary>
        /// プレビュー
        /// </summary>
        private void OnPreview()
        {
            // Forward enters EntryState and back returns to the select panel. Each acts only while
            // the preview panel is current.
            m_previewViewModel = new BattlePreviewViewModel(selectedTournament, Session.current.user);
            m_previewViewModel.OnForward += () =>
            {
                if (manager.currentChildPanel == MatchingState.ChildPanel.Preview) { manager.State().Enter<EntryState>(); }
            };
            m_previewViewModel.OnRequestBack += () =>
            {
                if (manager.currentChildPanel == MatchingState.ChildPanel.Preview) { manager.ChangePanel(MatchingState.ChildPanel.Select); OnSelect(); }
            };

            panel.previewPanel.GetComponent<BindingContext>().SetViewModel(m_previewViewModel);

            // キャラのメッセージ設定
            manager.SetMsg(GameString.GetString(Message.Common_msg.PVP_SELECT_ROOM));

            // イベントバルーンの表示
            manager.ShowEventBalloon();

            // 喋りをランダムで設定
            float n = UnityEngine.Random.value;
            // These keys follow the same split as in OnList: a 0.2 share for each of the first
            // four and 0.1 for each of the last two.
            manager.Say(
                n < 0.2f ? "pa_002" :
                n < 0.4f ? "pa_220" :
                n < 0.6f ? "pa_106" :
                n < 0.8f ? "pa_230" :
                n < 0.9f ? "pa_084" :
                "pa_019");
        }

        #endregion

        #endregion
    }
}
