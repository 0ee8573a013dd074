/*
 * Cancels a pending building buyout. BuyoutAction stores versions for the branch and target
 * buildings at construction. GetBuyout resolves the buyout and both buildings again from the
 * serialized reference, and Finish restores their versions; GetBuyout must therefore run first so
 * that m_branch and m_target are set. CancelBuyoutAction removes the buyout from the session and
 * calls BuyoutCancel on the target, while CancelBuyoutByUserAction only changes the action type.
 * The extension picks between the two from the area's buyoutByUser setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace President.Models {
    [DoubleVersionAction.Target("支社" , "対象建物")]
    /// <summary>
    /// <c>PresidentAction</c>
    /// </summary>
    public abstract class BuyoutAction : DoubleVersionAction<BuildingModel, BuildingModel> {
        [SerializableField("buyoutHash", "買収")]
        protected CollectionManager<BuyoutBuildingModel>.Ref m_buyout;

        /// <summary>
        /// These are not serialized and are filled only by GetBuyout, so they stay null on a
        /// parameterless-constructed action until GetBuyout runs.
        /// </summary>
        protected BuildingModel m_branch;
        protected BuildingModel m_target;

        public BuyoutAction() { }
        public BuyoutAction(Buildings buildings , BuyoutBuildingModel model) {
            // The branch is stored first and the target second, the same order Finish and
            // RestoreVersion pass them in.
            StoreAndUpdateVersion(model.GetBranch(buildings) , model.targetHash.GetValue(buildings));
            m_buyout = new CollectionManager<BuyoutBuildingModel>.Ref(model);
        }

        /// <summary>
        /// Find value getting from the reference.
        /// Always call before all getting value method if overridden
        /// </summary>
        protected BuyoutBuildingModel GetBuyout(Buildings buildings , Buyouts buyouts) {
            try {
                var buyout = m_buyout.GetValue(buyouts);
                m_target = buyout.targetHash.GetValue(buildings);
                m_branch = buyout.GetBranch(buildings);
                return buyout;
            }
            catch(Exception ex) {
                // Any failure while resolving the buyout or its buildings ends here with null,
                // which ExecuteImpl treats as a failed action.
                ExceptionDebugger.DetectUnsupportedException(ex);
                return null;
            }
        }

        public override bool Finish(UserModel context) {
            // Restores the buildings that GetBuyout resolved, then runs the base Finish.
            TryRestoreVersion(context , m_branch , m_target);
            return base.Finish(context);
        }

        /// <summary>
        /// 強制ロールバック (Finishしないこと)
        /// </summary>
        public void RestoreVersion()
        {
            // Restores the stored versions without Finish. Like Finish, it relies on GetBuyout
            // having set both fields.
            RestoreVersion(m_branch , m_target);
        }
    }

    /// <summary>
    /// <c>PresidentAction</c>
    /// </summary>
    [MultiPlayAction(false)]
    [PresidentAction(ActionType.Buyout_cancel)]
    public class CancelBuyoutAction : BuyoutAction {
        /// <summary>
        /// Starts as an empty formatter and is replaced in the full constructor with one built from
        /// the buyout and the user.
        /// </summary>
        [Optional]
        [SerializableField("buyoutLogData")]
        protected BuyoutActionLogFormatter m_buyoutLogData = BuyoutActionLogFormatter.CreateEmpty();
        public BuyoutActionLogFormatter buyoutLogData { get { return m_buyoutLogData; } }

        public CancelBuyoutAction() { }
        public CancelBuyoutAction(Buildings buildings , BuyoutBuildingModel model , UserModel user) : base(buildings , model) {
            m_buyoutLogData = new BuyoutActionLogFormatter(model , user , false);
        }

        public override bool ExecuteImpl(UserModel user) {
            var model = GetBuyout(user.buildings , currentSession.buyouts);
            if(model == null) {
                return false;
            }
            // The buyout leaves the session list first, and its user is still read from the
            // removed model afterwards.
            currentSession.buyouts.Remove(model);
            var buyoutUser = model.GetUser(user.buildings);
            user.buildings.BuyoutCancel(m_target , buyoutUser);
            currentSession.SetDirty();
            return true;
        }
    }

    /// <summary>
    /// <c>PresidentAction</c>
    /// </summary>
    [PresidentAction(ActionType.Buyout_cancelByUser)]
    [MultiPlayAction(false)]
    public class CancelBuyoutByUserAction : CancelBuyoutAction {
        public CancelBuyoutByUserAction() { }
        public CancelBuyoutByUserAction(Buildings buildings , BuyoutBuildingModel model , UserModel user) :
            base(buildings , model , user) {
        }
    }


    static class CancelBuyoutActionExtensions {
        public static CancelBuyoutAction BuyoutCancel(this UserModel user , BuyoutBuildingModel model) {
            // When the area allows buyout by user, the subclass is used instead; the two run the
            // same code and differ only in ActionType.
            var action = !Session.current.areaSetting.buyoutByUser ?
                new CancelBuyoutAction(user.buildings , model , user) :
                new CancelBuyoutByUserAction(user.buildings , model , user);
            return user.Execute(action);
        }
    }
}
