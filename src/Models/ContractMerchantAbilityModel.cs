/*
 * Area ability registered for COLLECT_LOGOUT_COIN_COMMERCE, created with an empty area. It reports
 * as not deletable until InitialInvoke has run. InitialInvoke collects merchant coins for the
 * current session's user, but only when one of that user's available buildings is a coin supplier
 * whose collection status is COMPLETE.
 */
using System;
using System.Linq;

using President.Models.Defs;

namespace President.Models
{
    [SubClass(AreaAbilityType.COLLECT_LOGOUT_COIN_COMMERCE)]
    public class ContractMerchantAbilityModel : AreaAbilityModel
    {
        //商人のコイン集金可能か
        protected bool m_isDeletable;

        public ContractMerchantAbilityModel()
        {
        }

        public ContractMerchantAbilityModel(DateTime start, DateTime finish, string hash, UserModel user)
        : base(start, finish, RectArea.Empty, hash, user)
        {
        }

        public override bool isDeletable
        {
            get
            {
                // m_isDeletable is false after construction, so a new instance is not deletable
                // until InitialInvoke sets the flag.
                return m_isDeletable;
            }
        }

        public override void InitialInvoke()
        {
            if (Session.current.user.buildings.userBuildings[Session.current.user]
                    .Available()
                    .Any(x => x.IsCoinSupplier() && x.GetCollectStatus() == BuildingModel.CollectStatus.COMPLETE))
            {
                Session.current.user.CollectMerchantCoin(this);
            }

            // Set whether or not coins were collected, so the ability becomes deletable after a
            // single invocation.
            m_isDeletable = true;
        }
    }
}
