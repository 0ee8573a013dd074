/*
 * Evolves a machine by swapping items. PrepareImpl removes one unit of the material item and adds
 * one unit of the model's evolution item before the action runs. ExecuteImpl does nothing.
 * FinishImpl undoes the swap if the action failed. Both changes apply only to manageable users and
 * are followed by currentSession.SetDirty. The extension Evolution constructs the action and
 * executes it.
 */
namespace President.Models
{
    /// <summary>
    /// 機械作成の進化
    /// </summary>
    [PresidentAction(ActionType.EvolutionLabo_evolution)]
    [MultiPlayAction(false)]
    public class EvolutionLaboEvolutionAction : PresidentAction
    {
        [SerializableField("buildingParamId")]
        private int m_buildingParamId;              // 機械ID
        [SerializableField("itemId")]
        private int m_itemId;                       // 進化素材ID
        [SerializableField("usedCoin")]
        private long m_usedCoin;                    // 使用するコイン
        [SerializableField("ratioValue")]
        private int m_ratioValue;

        /// <summary>
        /// Not serialized; kept only so PrepareImpl and FinishImpl can read evolutionItemId.
        /// </summary>
        EvolutionModel m_model;     // @memo 最後に成功するものだから送らなくていいよね

        public EvolutionLaboEvolutionAction()
        {
        }

        public EvolutionLaboEvolutionAction(int buildingParamId, EvolutionModel model)
        {
            m_buildingParamId = buildingParamId;
            m_model = model;
            m_itemId = model.itemId;
            // The coin cost is recorded from the model's needCoin, and ratioValue always starts at
            // 0 from this constructor.
            m_usedCoin = model.needCoin;
            m_ratioValue = 0;
        }

        public override bool PrepareImpl(UserModel user)
        {
            if (!IsManageable(user))
            {
                return true;
            }

            // Material comes off and the evolved item goes on at once, so the inventory shows the
            // result before the action finishes.
            user.items.Sub(Def<Defs.ItemDef>.Get(m_itemId), 1u);
            user.items.Add(Def<Defs.ItemDef>.Get(m_model.evolutionItemId), 1u);
            currentSession.SetDirty();

            return true;
        }

		public override bool ExecuteImpl(UserModel context)
        {
			return true;
		}

		public override bool FinishImpl(UserModel user)
		{
			if (!IsManageable(user))
			{
				return true;
			}

			// The reversal is the exact inverse of PrepareImpl, one unit each way, so a failed
			// evolution leaves the item counts as they were.
			if (failed)
			{
                // アイテムを元に戻す
                user.items.Add(Def<Defs.ItemDef>.Get(m_itemId), 1u);
                user.items.Sub(Def<Defs.ItemDef>.Get(m_model.evolutionItemId), 1u);
                currentSession.SetDirty();
            }

            return true;
		}
	}

    static class EvolutionLaboEvolutionActionExtensions {

        public static EvolutionLaboEvolutionAction Evolution(this IHasUserExecutor user, int buildingParamId, EvolutionModel model) {
            var action = new EvolutionLaboEvolutionAction(buildingParamId, model);
            return UserActionExecutions.Execute(user, action);
        }

    }

}
