/*
 * Base class for actions that change a UserModel. Construction stamps the current time. Prepare
 * attaches reservations and records the coin difference, Execute runs the action under its own
 * timestamp after acquiring those reservations, and Finish runs once and then releases every lock
 * taken through Lock. The class also supplies PvP sync data, combining of collecting actions from
 * the same user, and a guarded way to manipulate user state.
 */
namespace President.Models
{
    using System;
    using System.Collections.Generic;
    using President.Networking;
    using System.Reflection;
    using System.Text;

    /// <summary>
    /// 予約アクションなどを除いた，実行結果がUserModel の状態を変更するアクションのクラスです．
    /// </summary>
    [SuperClass(typeof(ActionType), "action", SuperClassAttribute.Type.STRING)]
    public class PresidentAction : ActionBase<UserModel>, IHasHash
    {
        #region 全般

        /// <summary>
        /// Id of the user the action runs as; executingContext resolves it through the current
        /// session.
        /// </summary>
        [SerializableField("userId", "アクションを実行するユーザ(肩代わり)")]
        protected XorInt m_userId;

        /// <summary>
        /// Fixed at construction and installed as the clock during Execute, so code run by the
        /// action sees this time rather than the wall clock.
        /// </summary>
        [SerializableField("time", "アクションが再生されるべき時刻")]
        protected DateTime m_time;

        /// <summary>
        /// SessionでのAction処理ルートでセットされるシーケンスID
        /// シーケンスIDが明示的に与えられていた場合，アクションの同期に使われるシーケンスIDは上書きされます．
        /// そのため，この値は同期に使われたものとは異なる場合があります．
        /// </summary>
        [SerializableField("sequence"), Optional, DontSerialize]
        protected XorInt seqId;

        /// <summary>
        /// Filled by AddReservation during AttachReservationImpl, and acquired from the session at
        /// the start of every Execute.
        /// </summary>
        [SerializableField("reserves", "このアクションが生成する予約データ"), Optional, OverwriteField]
        protected List<Reservation> m_reservations = new List<Reservation>();

        public PresidentAction()
        {
            m_time = TimeProvider.time;
        }

        /// <summary>
        /// Defaults to SELF; subclasses can override it.
        /// </summary>
        public virtual OwnerUserType ownerUserType
        {
            get { return OwnerUserType.SELF; }
        }

        public int userId
        {
            get
            {
                return m_userId;
            }
            set
            {
                m_userId = value;
            }
        }

        public override UserModel executingContext
        {
            get
            {
                return Session.current.RetrieveUser(m_userId);
            }
            set
            {
                // Setting the context keeps only the user's id; reading it looks the user up again
                // in Session.current.
                m_userId = value.id;
            }
        }

        public System.DateTime time
        {
            get { return m_time; }
        }

        public int sequenceId
        {
            get { return seqId; }
        }

        protected Session currentSession
        {
            get
            {
                return Session.current;
            }
        }

        public override string ToString()
        {
            // Formats as the type name, "#", the sequence id, "." and the hash.
            return string.Format("{0}#{1}.{2}", GetType(), this.seqId, this.hash);
        }

        public bool IsManageable(UserModel user)
        {
            // True for the player's own user and for any NPC.
            return user.id == self.id || user.isNpc;
        }

        #endregion 全般

        #region PvP用

        [SerializableField("_sh", "セッションのid"), Optional]
        public string sessionHash;

        [SerializableField("_ssh", "スリープを考慮したセッションのハッシュ"), Optional]
        public string sleepSessionHash;

        [SerializableField("_ac", "アクションのカウント"), Optional]
        public int actionCount;

        [SerializableField("_messages", "PvPのイベントメッセージ"), Optional, OverwriteField]
        protected string[] m_eventMessages;

        [SerializableField("_se", "PvPのイベントメッセージに紐づくサウンド"), Optional, OverwriteField]
        protected string m_eventSoundEffect;

        [SerializableField("diffCoin", "アクション(のPrepare)によって増減したコイン"), Optional]
        protected long m_diffCoin;

        /// <summary>
        /// Holds the locks taken through Lock while locking applies; Finish releases them through
        /// UnlockAll.
        /// </summary>
        private LinkedList<ILockable> m_locks = new LinkedList<ILockable>();

        protected virtual bool ShouldLock()
        {
            // Locking applies only when there is an executor that itself asks for locking; without
            // an executor, Lock and Unlock do nothing.
            return m_executor != null && m_executor.ShouldLock();
        }

        public override void SyncImpl(UserModel user)
        {
            // Syncing hands this action and the user to the action sender's send request.
            InjectableSingletonBehaviour<ActionSender, IActionSender>.Instance.RequestSend(this, user);
        }

        protected void Lock<T>(IEnumerable<T> lockables)
            where T : ILockable
        {
            // A null sequence locks nothing.
            if (lockables == null) return;
            foreach (var v in lockables)
            {
                Lock(v);
            }
        }

        public bool IsLocked(ILockable lockable)
        {
            return lockable.IsLocked();
        }

        protected void Lock(ILockable lockable)
        {
            // A lock is taken and recorded only when locking applies, so UnlockAll releases only
            // locks this action took.
            if (ShouldLock())
            {
                lockable.Lock();
                m_locks.AddLast(lockable);
            }
        }

        protected void Unlock(ILockable lockable)
        {
            if (ShouldLock())
            {
                // The lock is removed from the list first, so UnlockAll does not release it a
                // second time later.
                m_locks.Remove(lockable);
                lockable.Unlock();
            }
        }

        protected void UnlockAll()
        {
            // Not gated by ShouldLock: every recorded lock is released, and then the list is
            // emptied.
            foreach (var lockable in m_locks)
            {
                lockable.Unlock();
            }
            m_locks.Clear();
        }

        /// <summary>
        /// Forgets the locks taken so far without releasing them, so Finish leaves them as they
        /// are.
        /// </summary>
        protected void LockListClear()
        {
            m_locks.Clear();
        }

        /// <summary>
        /// 送受信サーバのログ用
        /// このメソッドを直接呼ばないでください
        /// </summary>
        public string Inspect()
        {
            var sb = new StringBuilder();

            sb.AppendFormat("{0} (", GetType().ToString());
            string sep = ", ";
            // Each instance field, public or not, is written as "name = value, ", so the output
            // ends with ", )".
            foreach (var f in GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy))
            {
                sb.AppendFormat("{0} = {1}{2}", f.Name, f.GetValue(this), sep);
            }

            sb.Append(")");
            return sb.ToString();
        }

        #endregion PvP用

        #region 予約

        /// <summary>
        /// アクションが予約アクションを必要としている時，あらかじめ予約アクションを取得するためのメソッド
        /// 実装クラスはこのメソッドをオーバーライドして予約アクションを取得し，AddReservationを呼ぶこと．
        /// </summary>
        public virtual void AttachReservationImpl(UserModel context)
        {
        }

        /// <summary>
        /// Prepareの前のフェイズ．ひとつ前のアクション群からの予約アクションを取得します
        /// </summary>
        public void AttachReservation(UserModel context)
        {
            // Remote actions skip this step, so only locally created actions pick up reservations
            // here.
            if (!isRemoteAction)
                AttachReservationImpl(context);
        }

        /// <summary>
        /// この予約をこのアクションの予約データに追加します
        /// </summary>
        protected void AddReservation(Reservation reservation)
        {
            m_reservations.Add(reservation);
        }

        #endregion 予約

        public override bool Prepare(UserModel context)
        {
            // Example: coin of 1000 before and 850 after Prepare stores a diffCoin of -150.
            var n = context.coin;

            // The coin snapshot is taken before both attaching and base Prepare, so coin changes
            // from both are counted together.
            AttachReservation(context);
            var ret = base.Prepare(context);

            m_diffCoin = context.coin - n;
            return ret;
        }

        public override bool Finish(UserModel context)
        {
            // A second Finish logs an error and reports success without running FinishImpl again.
            if (this.finished)
            {
                logger.Error("already finished action: {0}", this);
                return true;
            }
            var ret = false;
            try
            {
                // The action is marked finished before FinishImpl runs, so a call made while it
                // runs also hits the guard above.
                this.finished = true;

                ret = FinishImpl(context);
                NotifyFinish();

                // Event messages are emitted only when at least one is present, and only after the
                // finish notification.
                if (m_eventMessages != null && m_eventMessages.Length > 0)
                {
                    // Sessionに渡さずにUserModelのイベントを発火させる違反
                    currentSession.user.Emit(UserModel.EventType.MULTI_EVENT_MESSAGE, m_eventMessages, m_eventSoundEffect);
                }
            }
            finally
            {
                // This runs even when FinishImpl throws, so recorded locks are released on an
                // exception too.
                UnlockAll();
            }

            return ret;
        }

        public override void SuccessSync()
        {
            // すでにExecuteを通じて送信されているか，送信する必要が無い
            if (this.m_executor is MultiPlayExecutor && !(this.m_executor is SocialActionExecutor))
                return;

            // ユーザのステートを操作するアクションは再送を行わない．
            base.SuccessSync();
        }

        /// <summary>
        /// アクションの実行．
        /// </summary>
        public override bool Execute(UserModel context)
        {
            bool result = false;

            // The action's own time becomes the clock for everything below; the finally block
            // removes it even when execution throws.
            TimeProvider.SetDefaultProvider(new ManualTimeProvider(this.time, TimeProvider.defaultProvider));
            try
            {
                // The refresh runs after the action's time is installed, and the refresh in the
                // finally block also runs before that time is removed.
                CachedValueManager.defaultManager.Update();

                // Reservations are acquired on every Execute, before the base execution.
                AcquireReservations();

                result = base.Execute(context);
            }
            finally
            {
                CachedValueManager.defaultManager.Update();

                TimeProvider.UnsetDefaultProvider();
            }
            return result;
        }

        private void AcquireReservations()
        {
            foreach (var r in m_reservations)
                Session.current.AcquireReservation(r);
        }

        /// <summary>
        /// サーバにアクションが到着する時間が，アクションを実行する時間とどの程度前後してよいか
        /// </summary>
        public virtual float GetDelayTolerance()
        {
            // Collecting actions get a tolerance of 1.0; all other actions get 0.
            return IsCollectingAction() ? 1.0f : 0;
        }

        /// <summary>
        /// 同ユーザ間の，同一シーケンスのアクション同士のCombineを try_join的に扱う
        /// </summary>
        public virtual PresidentAction Combine(PresidentAction other)
        {
            // The combined action starts from this one and takes in other. It runs as the
            // session's current user, whatever userId either action had.
            var combined = new CombinedAction(this);
            combined.Combine(other);
            combined.executingContext = Session.current.user;
            return combined;
        }

        /// <summary>
        /// other を Combine可能な場合に，trueを返す
        /// </summary>
        public virtual bool IsCombinable(PresidentAction other)
        {
            // Example: two collecting actions with userId 7 combine; a collecting action from user
            // 8 does not combine with them.
            return (this.IsCollectingAction() && other.IsCollectingAction() && this.userId == other.userId);
        }

        /// <summary>
        /// Collecting Action: 報酬，アイテム，リソース，等を人が集める様なタップ操作と結びついたアクション
        /// あえて，自然言語に直せば動詞．
        /// </summary>
        public virtual bool IsCollectingAction()
        {
            return false;
        }

        /// <summary>
        /// UserModel の内部ステータスを直接操作するのは一貫性の維持のために
        /// Action の開始/終了時以外は禁止している
        /// 直接内部ステータスを操作することが、本来取るべき道のりをスキップするため．
        /// 例えば、終わっていない研究を手動で終らせる操作を許容することに等しい．
        /// </summary>
        /// <param name="action">UserModel の内部ステータスを操作する処理</param>
        protected void ManipulateDeck(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                // Exceptions are handed to the exception debugger; this method does not rethrow
                // them itself.
                ExceptionDebugger.DetectUnsupportedException(e);
            }
        }

        #region Interface Implementation

        /// <summary>
        /// Explicit interface member that forwards to the inherited hash.
        /// </summary>
        string IHasHash.hash
        {
            get
            {
                return hash;
            }
        }

        #endregion

        public enum OwnerUserType
        {
            /// <summary>
            /// ユーザ
            /// </summary>
            USER,
            /// <summary>
            /// 自分
            /// </summary>
            SELF,
        }
    }
}
