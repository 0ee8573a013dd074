/*
 * MobMessageState waits until the mob given to Setup is destroyed and then returns to InGameState.
 * It listens to MobController events only between EnterImpl and LeaveImpl. HuntHelpMobMessageState
 * adds handling around a hunt help offer. While waiting, it locks grid input and UI visibility and
 * switches the layers to message mode. A closed balloon (declined) or a hunt help event (accepted)
 * each send the game back to InGameState. On leave it undoes the locks in reverse order and
 * removes the mob.
 */
using UnityEngine;
using President.Grid;
using President.Models;

namespace President.App.MainStates
{
    /// <summary>
    /// モブ関連のメッセージ表示ステートの基底クラス
    /// </summary>
    public class MobMessageState : PlayingState
    {
        protected Mob m_mob;
        protected MissionModel m_mission;

        /// <summary>
        /// 状態遷移
        /// </summary>
        public MobMessageState()
        {
        }

        /// <summary>
        /// Must run before the state is entered, because OnMobEvent compares each event's mob with
        /// m_mob.
        /// </summary>
        public void Setup(Mob mob, MissionModel mission)
        {
            m_mob = mob;
            m_mission = mission;
        }

        #region implements AppState class

        /// <summary>モブメッセージ完了まで待機する</summary>
        protected override void EnterImpl()
        {
            MobController.Instance.OnEvent += OnMobEvent;
        }

        /// <summary>モブイベントの監視を終了する</summary>
        protected override void LeaveImpl()
        {
            MobController.Instance.OnEvent -= OnMobEvent;
        }

        #endregion

        #region Method

        /// <summary>
        /// 対象となるモブのメッセージが終了し、モブが管理下から除去されるのを待つ
        /// </summary>
        /// <param name="e">モブイベント</param>
        protected virtual void OnMobEvent(MobController.MobEvent e)
        {
            // Events from other mobs, and event types other than DESTROY, are ignored.
            if (e.mob == m_mob && e.type == MobController.MobEvent.Type.DESTROY)
            {
                Enter<InGameState>();
            }
        }

        #endregion
    }

    /// <summary>
    /// とりまきハント関連メッセージのモブステート
    /// </summary>
    public class HuntHelpMobMessageState : MobMessageState
    {
        #region Flow Method
        /// <summary>
        /// 状態遷移
        /// </summary>
        public HuntHelpMobMessageState()
            : base()
        {
        }
        #endregion

        #region implements AppState class

        protected override void EnterImpl()
        {
            // Locking happens before base.EnterImpl subscribes to mob events. LeaveImpl releases
            // the locks in reverse order before unsubscribing.
            GridInput.Instance.Lock();
            GameUI.Instance.visibilityLocker.Lock();
            LayerManager.Instance.MessageMode();
            base.EnterImpl();
        }

        protected override void LeaveImpl()
        {
            LayerManager.Instance.NormalMode();
            GameUI.Instance.visibilityLocker.Unlock();
            GridInput.Instance.Unlock();

            base.LeaveImpl();

            // shipmateのランダムモブを消す
            MobController.I.RemoveMob(m_mob, false);
        }

        #endregion

        #region Method

        /// <summary>
        /// モブイベントを処理する。
        /// 拒否・了承のいずれの場合もゲーム中に戻る。
        /// </summary>
        protected override void OnMobEvent(MobController.MobEvent e)
        {
            // 拒否された場合
            if (e.type == MobController.MobEvent.Type.CLOSE_BALLOON)
            {
                // On decline, the reserved hunt's help is reopened if a hunt is reserved. This
                // branch and the accept branch do not check which mob raised the event.
                if (Session.current.reservedHunt != null)
                {
                    Session.current.reservedHunt.OpenHelp();
                }
                Enter<InGameState>();
            }
            // 了承された場合
            else if (e.type == MobController.MobEvent.Type.HUNT_HELP)
            {
                //サーバに参加依頼
                if (Session.current.reservedHunt != null)
                {
                    // The help request is sent only when a reserved hunt exists. The message and
                    // the mob's close still happen without one.
                    currentUser.HuntHelpSend(Session.current.reservedHunt.id);
                }

                //参加メッセージ表示
                AlertLog.Instance.AddMessage(
                    GameString.GetString(Message.Common_msg.HUNT_HELP_MESSAGE),
                    e.mob.transform.position
                );

                // 船員が立ち去るのを待任せる
                e.mob.mobMessage.OnClose(true);

                //ゲーム中に戻す
                Enter<InGameState>();
            }
            else
            {
                // Any other event type falls back to the base rule, which waits for this mob's
                // DESTROY.
                base.OnMobEvent(e);
            }
        }

        #endregion
    }
}
