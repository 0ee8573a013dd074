/*
 * Keeps a singleton list of multiplayer log entries. Each added entry is appended and announced
 * through OnAddLog, and SetPastLogs swaps in a whole earlier list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using President.Models;
using President.ViewModels;

namespace President.Networking
{
    public class MultiPlayLogManager : SingletonBehaviour<MultiPlayLogManager>
    {
        public static MultiPlayLogManager I
        {
            get { return Instance; }
        }

        public event Action<LogModel> OnAddLog = delegate { };

        /// <summary>
        /// Returns the live list, not a copy.
        /// </summary>
        public IEnumerable<LogModel> recentLogs
        {
            get { return m_logs.AsEnumerable(); }
        }

        /// <summary>
        /// True while the game UI is locked or the PVP log element's visibility controller is
        /// locked.
        /// </summary>
        public bool silent
        {
            get
            {
                return GameUI.Instance.IsLocked() || GameUI.Instance.GetVisibilityController(GameUIElement.Behaviour.PVP_LOG).isLocked;
            }
        }

        private List<LogModel> m_logs = new List<LogModel>();

        public void ShowLogMessages(string message)
        {
            // Stamps the entry with TimeProvider.time.
            AddMessage(message, TimeProvider.time);
        }

        public void SetPastLogs(List<LogModel> logs)
        {
            // A null list becomes an empty one, so later adds never hit null.
            m_logs = logs ?? new List<LogModel>();
        }

        public ViewModel CreateViewModel()
        {
            return new LogMessageListViewModel(this);
        }

        private void AddMessage(string message, DateTime time)
        {
            var model = new LogModel(message, time);

            m_logs.Add(model);

            OnAddLog.SafeInvoke(model);
        }

        public void AddMessage(LogModel log)
        {
            m_logs.Add(log);
            OnAddLog.SafeInvoke(log);
        }
    }
}
