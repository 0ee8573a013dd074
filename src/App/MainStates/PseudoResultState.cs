/*
 * Produces the result for the pseudo multiplayer session. It ranks all users with RankCalculator.
 * When the login model has a scene, it pushes the login user's buildings into the session,
 * executes a CompleteSceneAction and reports the result only after the session executor's actions
 * finish. Leaving also removes the default time provider.
 */
using System.Collections.Generic;
using President.Common;
using President.Grid;
using President.Models;
using President.Models.Apis.MultiPlay;
using President.Models.Future;
using UnityEngine;

namespace President.App.MainStates
{
    /// <summary>
    /// 疑似マルチ用リザルト状態
    /// </summary>
    public class PseudoResultState : ResultState
    {
        /// <summary>
        /// Cast with as, so the value is null if the session's source login model is not a
        /// PseudoLoginModel.
        /// </summary>
        PseudoLoginModel login => Session.current.sourceLoginModel as PseudoLoginModel;

        UserModel[] m_ranked; //!< 順位付き配列

        /// <summary>
        /// リザルト状態から抜ける際の終了処理。
        /// </summary>
        protected override void LeaveImpl()
        {
            base.LeaveImpl();
            TimeProvider.UnsetDefaultProvider();
        }

        protected override void RequestResult()
        {
            // Ranking is computed before branching so Complete has m_ranked on both paths.
            m_ranked = Session.current.allUsers.GetRanked(RankCalculator.comparison);
			if ( login.hasScene )
			{
                CompleteScene();
			}
			else
			{
                Complete();
			}
        }

        void CompleteScene()
        {
            // Read before PushUser and the action, and passed into CompleteSceneAction.
            var scene = login.scene;

            // ユーザのビルディング状態をPseudoEnvに受け渡し
            var loginUser = SingletonBehaviour<Main>.Instance.loginUserModel;
            loginUser.buildings = Session.current.buildings;
            Session.current.PushUser( loginUser );
            UserActionExecutions.Execute( SingletonBehaviour<Main>.Instance.loginUserModel, new CompleteSceneAction( scene ) );

            // アクションの実行待ち
            UnityUtils.InvokeAfterCoroutine(
                this,
                StartCoroutine( Session.current.executor.WaitForActionsComplete() ),
                Complete );
        }

        /// <summary>
        /// 実際の終了処理。
        /// </summary>
        void Complete()
        {
            OnCompleteFinish(new FinishModel(m_ranked, Session.current.user.rank));
        }
    }
}
