/*
 * Turns attack data into screen models: a summary of attacks made against the user, one row per
 * attack log, the result of the user's own attack, and the picker for which attacker to use. The
 * log summary sums coin and points across all logs, merges robbed item rewards by item id and
 * pages them seven at a time. Each log row pages its own items eight at a time and forwards replay
 * and revenge with the attack id or user id. The attacker picker mirrors the user's item counts
 * and refreshes on item events until Dispose unsubscribes. It also starts and ends the
 * attackable-building highlight through GridFacade.
 */
using System.Collections.Generic;
using System.Linq;
using President.Grid;
using UnityEngine;
using President.Models;
using President.Models.Apis.Attack;
using President.Models.Defs;

namespace President.ViewModels
{
    public class AttackLogViewModel : ViewModel
    {
        /// <summary>
        /// Page size for the merged robbed-item list; log rows use their own size of eight.
        /// </summary>
        private const int ITEM_COUNT_PER_PAGE = 7;

        List<AttackLogModel> m_model;
        List<ItemReward> m_robbedItems;
        int currentPage;

        private List<BattleRewardViewModel> m_cachedItems;

        public event System.Action<int> OnReplay;
        public event System.Action<int> OnRevenge;

        public event Command GoNextPage;

        public Command OnOk = () => { };

        public AttackLogViewModel(List<AttackLogModel> model)
        {
            m_model = model;
            // Only ItemReward entries are merged, so other reward types in the logs never reach
            // the robbed list.
            var items = model.SelectMany(x => x.items).OfType<ItemReward>();
            var rewardItems = new Dictionary<int, ItemReward>();
            foreach (var reward in items)
            {
                if (rewardItems.ContainsKey(reward.item.id))
                {
                    var others = rewardItems[reward.item.id];
                    others.value += reward.value;
                }
                else
                {
                    // The first reward for an id is copied, so later additions change the copy and
                    // never the log's own reward objects. For example, item 5 with value 3 and
                    // again with value 2 becomes one entry with value 5.
                    var newReward = new ItemReward();
                    newReward.item = reward.item;
                    newReward.value = reward.value;
                    rewardItems.Add(reward.item.id, newReward);
                }
            }
            m_robbedItems = rewardItems.Values.ToList();

            GoNextPage += onNextPage;
        }

        public IEnumerable<AttackLogItemViewModel> logList
        {
            get
            {
                // Only the first three logs get rows. Rows and their commands are rebuilt on every
                // read, and each command captures its own log.
                return m_model.Take(3).Select(m => new AttackLogItemViewModel(m,
                    replay: new Command(() => OnReplay(m.userAttackId)),
                    revenge: new Command(() => OnRevenge(m.user.id))
                    ));
            }
        }

        public int zero { get { return 0; } }
        public int coin { get { return m_model.Sum(x => x.coin); } }
        public bool lostCoin { get { return coin != 0; } }
        public int dp { get { return m_model.Sum(x => x.developPoint); } }
        public bool addDp { get { return dp != 0; } }

        public bool hasMultiplePages { get { return m_robbedItems.Count > ITEM_COUNT_PER_PAGE; } }

        void onNextPage()
        {
            // next is the last page index. With 15 items, 14 / 7 = 2, so pages go 0, 1, 2 and then
            // wrap back to 0. With no items the integer division gives 0 and the page stays at 0.
            var next = ((m_robbedItems.Count - 1) / ITEM_COUNT_PER_PAGE);
            currentPage = next <= currentPage ? 0 : currentPage + 1;
            this.SetDirty();
        }

        public IEnumerable<BattleRewardViewModel> items
        {
            // Rebuilt from the current page on each read, so the SetDirty after a page change is
            // what makes the view show the new slice.
            get { return m_robbedItems.Skip(currentPage * ITEM_COUNT_PER_PAGE).Take(ITEM_COUNT_PER_PAGE).Select(x => new BattleRewardViewModel(x, Session.current.user)); }
        }

        public List<BattleRewardViewModel> robbedItems {
            get
            {
                // Built once and cached, so the shuffled order stays the same across reads and the
                // rows are not rebuilt.
                if (m_cachedItems == null)
                {
                    var cachedItems = m_robbedItems.Select(x => new BattleRewardViewModel(x, Session.current.user)).ToList();
                    cachedItems.Shuffle();
                    m_cachedItems = cachedItems.Repeat(5).ToList();
                }

                return m_cachedItems;
            }
        }
        /// <summary>
        /// Reads robbedItems, so the first call to this property also builds that cache.
        /// </summary>
        public bool robbed { get { return robbedItems.Any() || coin < 0; } }
    }

    public class AttackLogItemViewModel : ViewModel
    {
        private const int ITEM_COUNT_PER_PAGE = 8;

        AttackLogModel m_model;
        int currentPage;

        public event Command OnReplay;
        public event Command OnRevenge;

        public event Command GoNextPage;

        public AttackLogItemViewModel(AttackLogModel model, Command replay, Command revenge)
        {
            m_model = model;
            this.OnReplay += replay;
            this.OnRevenge += revenge;

            this.GoNextPage += onNextPage;
        }

        public int userAttackId
        {
            get { return m_model.userAttackId; }
        }

        public int rank
        {
            get { return m_model.user.level; }
        }

        public string name
        {
            get { return m_model.user.name; }
        }

        public SpriteRepresentation rateIcon
        {
            get { return m_model.user.rateImage; }
        }

        public string elapsedTime
        {
            get
            {
                // Measured against TimeProvider.time on each read, so the text only advances when
                // the view refreshes.
                var elapsed = TimeProvider.time - m_model.attackTime;
                return FormatTimeSpan(elapsed);
            }
        }

        public int dp
        {
            get { return m_model.developPoint; }
        }

        public int coin
        {
            get { return m_model.coin; }
        }

        void onNextPage()
        {
            var next = ((m_model.items.Count - 1) / ITEM_COUNT_PER_PAGE);
            currentPage = next <= currentPage ? 0 : currentPage + 1;
            this.SetDirty();
        }

        public IEnumerable<BattleRewardViewModel> items
        {
            get { return m_model.items.Skip(currentPage * ITEM_COUNT_PER_PAGE).Take(ITEM_COUNT_PER_PAGE).Select(x => new BattleRewardViewModel(x, Session.current.user)); }
        }

        public bool hasMultiplePages { get { return m_model.items.Count > ITEM_COUNT_PER_PAGE; } }

        /// <summary>
        /// Shows only the largest unit that is not zero and drops the rest. For example, 1 day 5
        /// hours gives the day format with 1, and 3 hours 20 minutes gives the hour format with 3.
        /// Anything under a minute uses the seconds format.
        /// </summary>
        public static string FormatTimeSpan(System.TimeSpan ts)
        {
            if (ts.Days > 0)
            {
                var dayFormat = GameString.GetString(Message.Common_msg.TIMESPAN_FORMAT_DAY);
                return string.Format(dayFormat, ts.Days);
            }
            if (ts.Hours > 0)
            {
                var hourFormat = GameString.GetString(Message.Common_msg.TIMESPAN_FORMAT_HOUR);
                return string.Format(hourFormat, ts.Hours);
            }
            if (ts.Minutes > 0)
            {
                var minFormat = GameString.GetString(Message.Common_msg.TIMESPAN_FORMAT_MIN);
                return string.Format(minFormat, ts.Minutes);
            }
            var secFormat = GameString.GetString(Message.Common_msg.TIMESPAN_FORMAT_SEC);
            return string.Format(secFormat, ts.Seconds);
        }

    }

    public class AttackResultViewModel : ViewModel
    {
        AttackFinishModel m_model;

        public Command OnOk;

        int m_coin;
        int m_bp;
        List<AcquiredItemViewModel> m_itemList;

        public AttackResultViewModel(AttackFinishModel model)
        {
            m_model = model;

            // Only the first coin reward and the first battle-point reward are taken; their
            // amounts stay zero when no such reward exists.
            var coin = model.rewards.FirstOrDefault(i => i is CoinReward);
            if (coin != null)
            {
                m_coin = coin.GetAmount(Session.current.user);
            }

            var bp = model.rewards.FirstOrDefault(i => i is BattlePointReward);
            if (bp != null)
            {
                m_bp = bp.GetAmount(Session.current.user);
            }

            // The coin and battle-point entries picked above are left out, so every remaining
            // reward becomes one item row.
            m_itemList = model.rewards.Except(coin).Except(bp).Select(i => new AcquiredItemViewModel(i)).ToList();
        }

        // true if not failed
        public bool isSucceeded { get { return enableStar1 || !ConstantsDef.Instance.lostAttackRewardIfNoStar; } }

        public bool enableStar1 { get { return m_model.stars >= 1; } }
        public bool enableStar2 { get { return m_model.stars >= 2; } }
        public bool enableStar3 { get { return m_model.stars >= 3; } }

        public bool over10Items { get { return m_itemList.Count > 10; } }

        public bool hasItems { get { return m_itemList.Any(); } }

        /// <summary>
        /// Read from the controller singleton on each access rather than from the finish model.
        /// </summary>
        public int totalDamage { get { return Singleton<AttackerController>.I.totalDamage; } }

        public int coin { get { return m_coin; } }

        public List<AcquiredItemViewModel> itemList { get { return m_itemList; } }

        /// <summary>
        /// Holds the battle-point reward amount taken in the constructor.
        /// </summary>
        public int dp { get { return m_bp; } }

        public int zero { get { return 0; } }
    }

    public class AcquiredItemViewModel : ViewModel
    {
        Reward m_model;

        public AcquiredItemViewModel(Reward model)
        {
            m_model = model;
        }

        public SpriteRepresentation icon
        {
            get { return m_model.GetIcon(); }
        }

        public int count
        {
            get { return m_model.GetAmount(Session.current.user); }
        }
    }

    public class AttackerSelectorViewModel : ViewModel
    {
        /// <summary>
        /// The subscription made here is paired with the unsubscription in Dispose; until Dispose
        /// runs, item events keep updating this model.
        /// </summary>
        public AttackerSelectorViewModel()
        {
            InitializeAttackerList();

            user.items.OnEvent += UpdateAttackerList;
        }

        UserModel user
        {
            get { return Session.current.user; }
        }

        public List<AttackerItemViewModel> items
        {
            get { return m_modelList; }
        }

        public override void Dispose()
        {
            user.items.OnEvent -= UpdateAttackerList;
        }

        public void InitializeAttackerList()
        {
            if (this.user == null)
            {
                return;
            }

            // Rows are ordered by attacker id, and each read of items returns this same list.
            m_modelList = user.items.GetAttackers().Select(i => new AttackerItemViewModel(i, this)).OrderBy(i => i.def.Value.attacker.id).ToList();

            this.SetDirty();
        }

        /// <summary>
        /// Counts are refreshed in place on the existing rows, so an attacker gained after
        /// construction gets no row until InitializeAttackerList runs again. The last selection is
        /// cleared and the attackable-building highlight is ended.
        /// </summary>
        public void UpdateAttackerList(President.Models.Items.Event e)
        {
            foreach (var attacker in m_modelList)
            {
                attacker.count = user.items.GetCount(attacker.def.Value);
            }

            m_LastSelectedAttacker = null;
            GridFacade.Instance.FinishShowAttackableBuilding();
            this.SetDirty();
        }

        public void UnselectAllItem()
        {
            m_modelList.ForEach(m => m.SetSelectState(false));
        }

        public void UpdateLastSelectedAttacker(Def<ItemDef>.Ref<SpecialistItemDef> attacker)
        {
            m_LastSelectedAttacker = attacker;
            GridFacade.Instance.StartShowAttackableBuilding();
        }

        public Def<ItemDef>.Ref<SpecialistItemDef> GetSelectedAttacker()
        {
            // Only the first selected row counts, and a selected row with no stock is treated as
            // no selection.
            var attacker = m_modelList.Where(m => m.isSelect).ElementAtOrDefault(0);
            if (attacker == null || attacker.count <= 0)
            {
                return null;
            }
            return attacker.def;
        }

        public Def<ItemDef>.Ref<SpecialistItemDef> GetLastSelectedAttacker()
        {
            return m_LastSelectedAttacker;
        }

        /// <summary>
        /// Looks the attacker up by id and returns the list's own reference rather than the one
        /// passed in. Returns null when the id is unknown or the attacker is out of stock.
        /// </summary>
        public Def<ItemDef>.Ref<SpecialistItemDef> GetAttacker(Def<ItemDef>.Ref<SpecialistItemDef> item)
        {
            var attacker = m_modelList.Where(m => m.def.id == item.id).ElementAtOrDefault(0);
            if (attacker == null || attacker.count <= 0)
            {
                return null;
            }
            return attacker.def;
        }

        public List<Def<ItemDef>.Ref<SpecialistItemDef>> GetAllAttackers()
        {
            // Rows whose count is zero are skipped; the order follows the id sort made in
            // InitializeAttackerList.
            var list = m_modelList.Where(m => m.count != 0).Select(m => m.def);
            return list.ToList();
        }

        List<AttackerItemViewModel> m_modelList = new List<AttackerItemViewModel>();
        Def<ItemDef>.Ref<SpecialistItemDef> m_LastSelectedAttacker;
    }
}
