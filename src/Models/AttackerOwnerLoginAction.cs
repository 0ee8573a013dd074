/*
 * Action marked NotSequencial whose ExecuteImpl changes nothing and only reports success.
 */
using President.Models;

namespace President.Models {
    /// <summary>
    /// </summary>
    [PresidentAction(ActionType.Attacker_ownerLogin, "オーナーがログインしたらサーバーからpublishされる")]
    [NotSequencial]
    public class AttackerOwnerLoginAction : PresidentAction {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AttackerOwnerLoginAction() {}

        /// <summary>
        /// 実行
        /// </summary>
        public override bool ExecuteImpl(UserModel user) {
            return true;
        }
    }
}
