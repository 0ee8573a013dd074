/*
 * Shows the current population for a user, or for that user's team. The constructor subscribes
 * either to the single user or to every team member, and Dispose unsubscribes the same set, chosen
 * by the team flag. A PLAY_EFFECT from any watched user starts a coroutine that waits for the
 * population animation to finish, then re-reads the count and marks the view dirty.
 */
using UnityEngine;
using System.Collections;
using President.Models;
using System.Collections.Generic;
using System.Linq;
using President.Grid;

namespace President.ViewModels
{
    public class PvPRankViewModel : ViewModel
    {
        private int m_prevPeople;
        private int m_prevPeopleOffset;
        private bool m_changed;
        private bool m_isPlayer;
        private UserModel m_user;
        private bool m_isTeam;

        private List<UserModel> m_users = new List<UserModel>();

        public PvPRankViewModel(UserModel userModel, bool isPlayer, bool isTeam)
        {
            m_isPlayer = isPlayer;
            m_user = userModel;
            m_isTeam = isTeam;
            if (isTeam)
            {
                // Team members are resolved against the current session once, at construction, so
                // later team changes are not watched.
                m_users.AddRange(userModel.GetTeam().users.Select((x)=> x.GetValue(Session.current)));
                foreach(var user in m_users)
                {
                    user.OnEvent += OnUserEvent;
                }
            }
            else
            {
                m_user.OnEvent += OnUserEvent;
            }
            // In team mode too, the count is read through TeamModel from the user passed in.
            people = TeamModel.GetCurrentPeople(m_user);
        }

        private void OnUserEvent(UserModel.Event e)
        {
            if (e.type == UserModel.EventType.PLAY_EFFECT)
            {
                // Each PLAY_EFFECT starts its own coroutine, so overlapping effects each trigger
                // one refresh.
                GridFacade.Instance.StartCoroutine(UpdatePeople());
            }
        }
        /// <summary>
        /// 人数が変化するタイミングをコールバックで取れないため、処理完了まで待ってから最新人数で表示を更新する。
        /// </summary>
        private IEnumerator UpdatePeople()
        {
            // In a Unity coroutine, yielding a plain value resumes on the next frame. This gives
            // the effect a frame before idleness is checked.
            yield return 2;

            yield return UnityUtils.WaitUntil(GridFacade.Instance, () => PopulationVisualizationController.Instance.IsIdle());

            people = TeamModel.GetCurrentPeople(m_user);
            SetDirty();
        }

        public override void Dispose()
        {
            if (m_isTeam)
            {
                foreach(var user in m_users)
                {
                    user.OnEvent -= OnUserEvent;
                }
            }
            else
            {
                m_user.OnEvent -= OnUserEvent;
            }
        }

        public long people { get; private set; }
    }
}
