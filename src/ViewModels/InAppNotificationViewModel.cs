/*
 * Shows one in-app notification at a time, together with a Visitor built from that notification's
 * passport. Set swaps in the notification, destroys any previous Visitor and starts building a new
 * one, and the creation callback marks the view ready. Until Set is called, message and isMale
 * read from a NoneInAppNotificationModel placeholder.
 */
using President.Grid;
using President.Models;
using System;
using UnityEngine;

namespace President.ViewModels
{
    public class InAppNotificationViewModel : ViewModel
    {
        /// <summary>
        /// Incremented on every Set; each creation callback carries the value from its own call, so
        /// only the most recent Visitor can mark the view ready.
        /// </summary>
        int m_context;
        Visitor m_visitor;
        IInAppNotification m_notification = new NoneInAppNotificationModel();
        Boolean m_isReady = false;

        public InAppNotificationViewModel()
        {
        }

        public bool isReady
        {
            get
            {
                return m_isReady;
            }
        }

        public bool isMale
        {
            get
            {
                return m_notification.GetPassport().passportId == 1;
            }
        }

        public String message
        {
            get
            {
                return m_notification.GetMessage();
            }
        }

        public Visitor visitor
        {
            get
            {
                return m_visitor;
            }
        }

        public bool isTouchable
        {
            get
            {
                if (m_notification == null || Session.current == null)
                {
                    return false;
                }

                return m_notification.IsTouchable(Session.current);
            }
        }

        public void Set(IInAppNotification notification)
        {
            m_notification = notification;

            if (m_visitor != null)
            {
                UnityEngine.Object.Destroy(m_visitor.gameObject);
            }

            ++m_context;
            // Copy into a local: the lambda needs this call's value, and the field will have moved
            // on if Set runs again before the callback.
            var ctx = m_context;

            // Ready stays false until the new Visitor's creation callback arrives.
            m_isReady = false;

            m_visitor = Visitor.Create(notification.GetPassport(), (x, y, z) => OnCreateVisitor(ctx, x, y, z));
            m_visitor.transform.localPosition = Vector3.left * 100000;

            SetDirty();
        }

        void OnCreateVisitor(int context, Visitor visitor, MultiAssetBundleHolder holder, bool ret)
        {
            // A late callback from an earlier Set leaves isReady false but still marks the view
            // dirty.
            if (context == m_context)
            {
                m_isReady = true;
            }

            SetDirty();
        }
    }
}
