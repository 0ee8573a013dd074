/*
 * Shows a supply message with one icon for each displayable reserved building when the user's
 * reserved storage updates. Each icon first scales, then moves, then hands its building to the
 * user's storage through OnAddStorage. m_showing counts icons not yet finished. When it reaches
 * zero, the panel hides and clears its list. If more displayable buildings appeared during the
 * animation, the panel shows again and starts their animations at once. OnMessageEnd staggers the
 * icons' start times.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using President.Models;
using UnityEngine;

namespace President.ViewModels
{
    public class PvPSupplyInfoViewModel : ViewModel
    {
        private UserModel m_user;
        private List<PvPSupplyInfoBuildingViewModel> m_buildings;
        /// <summary>
        /// Incremented once per icon when it is created, and decremented when that icon's move
        /// finishes.
        /// </summary>
        private int m_showing;

        public PvPSupplyInfoViewModel(UserModel user)
        {
            m_user = user;
            m_user.OnEvent += OnUserModelEvent;

            message = string.Empty;
        }

        public override void Dispose()
        {
            m_user.OnEvent -= OnUserModelEvent;
        }

        private void OnUserModelEvent(UserModel.Event e)
        {
            // Updates arriving while the panel shows are ignored here and picked up by the
            // re-check once the last icon finishes.
            if (e.type == UserModel.EventType.UPDATE_RESERVED_STORAGE && !shouldShow)
            {
                Show();
            }
        }

        private void Show()
        {
            // Nothing happens, and the panel stays hidden, when no reserved building is
            // displayable.
            if (m_user.reservedBuildings.Where(x => x.displayable).Any())
            {
                // 建物のものを消耗品に加算するメッセージ
                shouldShow = true;
                message = GameString.GetString(Message.Common_msg.PVP_SUPPLY_RESERVED_BUILDINGS_MESSAGE);
                // その時に使う建物を用意する
                m_buildings = m_user.reservedBuildings.Where(x => x.displayable).Select(x => CreateBuildingViewModel(x)).ToList();
                SetDirty();
            }
        }

        private PvPSupplyInfoBuildingViewModel CreateBuildingViewModel(ReservedStorageBuildingModel model)
        {
            ++m_showing;

            var viewModel = new PvPSupplyInfoBuildingViewModel(model);
            viewModel.OnAddStorage += reservedBuilding =>
            {
                --m_showing;
                // Each icon commits its own building to storage as soon as its move ends, not when
                // the whole batch ends.
                m_user.UpdateStorageInPvP(reservedBuilding);

                // 終了判定
                if (m_showing == 0)
                {
                    shouldShow = false;
                    message = string.Empty;
                    m_buildings.Clear();
                    SetDirty();

                    // QA#9127 アニメーション中に未登録のものがあれば再度通知する
                    if (m_user.reservedBuildings.Where(x => x.displayable).Any())
                    {
                        // The second Show is followed directly by OnMessageEnd, so the new icons
                        // get start times without waiting for the message again.
                        Show();
                        OnMessageEnd();
                    }
                }
            };

            return viewModel;
        }

        private void OnMessageEnd()
        {
            // 建物表示のアニメーション開始時間を決める
            if (m_buildings == null)
            {
                return;
            }

            // Starts are 30 ms from now and then 300 ms apart. For example, three icons start at
            // +30, +330 and +630 ms.
            var delta = TimeProvider.time.AddMilliseconds(30);

            foreach (var building in m_buildings)
            {
                building.SetAnimationStartTime(delta);
                delta = delta.AddMilliseconds(300);
            }
        }

        public bool shouldShow { get; private set; }

        public string message { get; private set; }

        public SpriteRepresentation charaIcon
        {
            get { return Models.Defs.StaffDef.Get(StaffID.SYACHIKU).image; }
        }

        /// <summary>
        /// Null until the first Show, and emptied, not nulled, when the panel hides.
        /// </summary>
        public IEnumerable<PvPSupplyInfoBuildingViewModel> buildings
        {
            get { return m_buildings; }
        }
    }

    public class PvPSupplyInfoBuildingViewModel : ViewModel
    {
        public Action<ReservedStorageBuildingModel> OnAddStorage;

        private ReservedStorageBuildingModel m_model;
        private DateTime m_animationStartTime;
        private bool m_playScaling;

        public PvPSupplyInfoBuildingViewModel(ReservedStorageBuildingModel model)
        {
            m_model = model;
            // The maximum value keeps playScaling false until SetAnimationStartTime is called.
            m_animationStartTime = DateTime.MaxValue;
        }

        public void SetAnimationStartTime(DateTime time)
        {
            m_animationStartTime = time;
        }

        public SpriteRepresentation sprite
        {
            get { return m_model.def.building.icon; }
        }

        public bool playScaling
        {
            get
            {
                // Latches to true once the start time has passed, and stays true even if the start
                // time is later moved forward.
                if (!m_playScaling && m_animationStartTime <= TimeProvider.time)
                {
                    m_playScaling = true;
                }

                return m_playScaling;
            }
        }

        public bool playMoving { get; private set; }

        /// <summary>
        /// Called once when scaling ends, which starts the move, and again when the move ends,
        /// which fires OnAddStorage.
        /// </summary>
        private void OnForward()
        {
            if (playMoving == false)
            {
                OnScaleAnimationComplete();
            }
            else
            {
                OnMoveAnimationComplete();
            }
        }

        private void OnScaleAnimationComplete()
        {
            playMoving = true;
            SetDirty();
        }

        private void OnMoveAnimationComplete()
        {
            OnAddStorage.SafeInvoke(m_model);
        }
    }
}
