/*
 * Shows queued in-app notifications one at a time as a banner that slides between two Y positions.
 * Notify stamps each notification and enqueues it. Update dequeues only when Main is ready to
 * notify and the m_processing lock is free. Process then runs the _Process coroutine under that
 * lock. While a banner is up, a tap can open a confirmation that returns home or visits the
 * sender.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using President.App;
using President.App.MainStates;
using President.ViewModels;
using President.Models;

using System.Collections;
using President.Tweening;

namespace President
{

    public class InAppNotificationController : SingletonBehaviour<InAppNotificationController>
    {
        [SerializeField]
        private Transform m_notificationTransform;

        [SerializeField]
        private TextMesh m_text;

        [Header("フェードイン")]
        [SerializeField]
        [Tooltip("フェードインにかける時間")]
        private float m_fadeInDuration;

        [Tooltip("フェードインの関数")]
        [SerializeField]
        private EaseType m_fadeInType;

        [Tooltip("フェードアウトにかける時間")]
        [Header("フェードアウト")]
        [SerializeField]
        private float m_fadeOutDuration;

        [SerializeField]
        [Tooltip("フェードアウトの関数")]
        private EaseType m_fadeOutType;

        [Header("表示")]
        [Tooltip("表示時間")]
        [SerializeField]
        private float m_stayDuration;

        [SerializeField]
        [Tooltip("表示完了後の待機時間")]
        private float m_endStayDuration;

        [SerializeField]
        [Tooltip("隠れている状態のY座標")]
        private float m_fromY;

        [Tooltip("表示されている状態のY座標")]
        [SerializeField]
        private float m_toY;

        /// <summary>
        /// A notification that waited longer than this is dropped, and the rest of the queue with
        /// it.
        /// </summary>
        private static readonly TimeSpan SkipTime = TimeSpan.FromSeconds(30);

        /// <summary>
        /// The notification now on screen; set at the start of _Process and read by OnTap.
        /// </summary>
        private IInAppNotification m_current;
        private Locker m_processing = new Locker().SetLabel("notification");
        private Queue<IInAppNotification> m_queue = new Queue<IInAppNotification>();

        private InAppNotificationViewModel m_viewModel;

        private void Awake()
        {
            m_viewModel = new InAppNotificationViewModel();
            GetComponent<Binders.BindingContext>().SetViewModel(m_viewModel);
        }

        public void Notify(IInAppNotification notif)
        {
            // Stamped on enqueue, so the age checked in Update counts time spent waiting in the
            // queue.
            notif.notifiedAt = TimeProvider.time;
            m_queue.Enqueue(notif);
        }

        protected void OnTap()
        {
            // Taps count only while a notification is being processed, which is when the lock is
            // held.
            if (m_processing.isLocked)
            {
                var state = SingletonBehaviour<Main>.Instance.GetState();
                var notif = m_current as InAppNotificationModel;

                if (!notif.IsTouchable(Session.current)) { return; }

                //他の人のところに行く
                var messageString = GameString.GetString (
                    notif.ShouldReturn () ?
                    Message.Common_msg.CONFIRM_RETURN_PAGER
                    : Message.Common_msg.CONFIRM_VIEW_IN_APP_MESSAGE
                );
                
                GameUI.Instance.ShowConfirmPanel(
                    string.Format (messageString, (string)notif.name),
                    () => {

                        // A notification that should return goes to GoToSingle rather than
                        // visiting.
                        if (notif.ShouldReturn ()) {
                            state.GoToSingle ();
                            return;
                        }

                        // When notif.acv is not compatible with this application, the
                        // update-required panel is shown instead of a visit.
                        if (!VersionContext.IsApplicationCompatibleWith(notif.acv))
                        {
                            state.ShowUpdateRequiredPanel(() => { });
                            return;
                        }


                        state.Enter<VisitFriendConnectionState>(s =>
                        {
                            s.SetUserModel(new UserRelationshipModel(notif.userId, notif.region), false);
                        });
                    },
                    () => {}
                );
            }
        }

        private void Update(){
            if (!SingletonBehaviour<Main>.Instance.settingModel.enableInAppNotification) {
                // With notifications switched off in settings, the queue is emptied every frame so
                // nothing piles up for later.
                while (m_queue.Count > 0) { m_queue.Dequeue (); }
            }

            if (SingletonBehaviour<Main>.Instance.isReadyForNotify && !m_processing.isLocked && m_queue.Count > 0)
            {
                var n = m_queue.Dequeue();

                // Example: a notification stamped at 10s and dequeued at 45s is 35s old, over the
                // 30s limit, so it and everything queued behind it are discarded.
                if (TimeProvider.time - n.notifiedAt > SkipTime)
                {
                    m_queue.Clear();
                    return;
                }

                Process(n);
            }
        }

        private void Process(IInAppNotification notification)
        {
            // Locking before the coroutine starts stops Update from starting a second one on the
            // next frame; the finalizer passed below unlocks it.
            m_processing.Lock();

            this.StartCoroutineWithFinalizer(
                _Process(notification),
                e => m_processing.Unlock()
            );
        }

        private void UpdatePosition(float x)
        {
            // An x of 0 puts the banner at m_fromY, the hidden position, and an x of 1 at m_toY,
            // the shown position; the fade-out passes 1 - x so the banner moves back.
            m_notificationTransform.SetLocalY(Mathf.Lerp(m_fromY, m_toY, x));
        }

        private IEnumerator _Process(IInAppNotification notification)
        {
            m_current = notification;

            m_viewModel.Set(notification);

            // Waits for the view model to get ready, giving up after 10 seconds so the banner
            // still runs.
            yield return UnityUtils.WaitUntilOrTimeout(this, () => m_viewModel.isReady, 10f);

            yield return this.Tween01(m_fadeInDuration, UpdatePosition, m_fadeInType.ToMethod()).instruction;
            // The banner stays for m_stayDuration, or leaves early once Main stops being ready for
            // notifications.
            yield return UnityUtils.WaitUntilOrTimeout(this, () => !SingletonBehaviour<Main>.Instance.isReadyForNotify, m_stayDuration);
            yield return this.Tween01(m_fadeOutDuration, x => UpdatePosition(1 - x), m_fadeOutType.ToMethod()).instruction;
            // Extra pause after hiding, still under the lock, before the next notification may
            // start.
            yield return new WaitForSeconds(m_endStayDuration);
        }
    }
}
