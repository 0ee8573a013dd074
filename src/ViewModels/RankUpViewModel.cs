/*
 * Builds the state for the building promotion screen from a building's promotion context and the
 * user: names and icons before and after, the material buildings, the items and coins needed, and
 * whether promotion is blocked and why. The constructor copies the main building, its materials,
 * the promotion def and its target def into fields. It then builds one RankUpTabViewModel per
 * required item. Every other member is a getter computed from those fields and the user on each
 * read. Blocking is split into three checks: player level, buildable count and the context's
 * executable flag.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using President.Models;
using President.Models.Defs;


namespace President.ViewModels
{

    public class RankUpViewModel : ViewModel
    {
        /// <summary>
        /// Taken from the promotion context, not from the building passed in, so all members
        /// describe the context's main building.
        /// </summary>
        private BuildingModel                   m_beforeBuilding;
        /// <summary>
        /// May be null; every member that reads it checks for null first.
        /// </summary>
        private List<BuildingModel>             m_materialBuildings;
        private BuildingDef                     m_afterBuildingDef;
        private BuildingPromotionDef            m_upgradeDef;
        private UserModel                       m_user;
        public Command                          OnClickUpgrade;
        public Action<BuildingDef, BuildingModel>   OnClickBuildingInfo;

        public Command OnClose = new Command(() => { });


        public RankUpViewModel(BuildingModel build, UserModel user)
        {
            m_beforeBuilding = build.promotionContext.mainBuilding;
            m_materialBuildings = build.promotionContext.materials;
            m_upgradeDef = build.promotionContext.promotion;
            m_afterBuildingDef = m_upgradeDef.target;
            m_user = user;

            // The fields above must be set before this line because activeRankupButton evaluates
            // every forbidden check. Each tab gets that result as it stands now, and it is not
            // recomputed later.
            var itemNeeds = m_upgradeDef.items.Select(x => new RankUpTabViewModel(x, m_beforeBuilding, m_user, activeRankupButton)).ToList();
            needItemLists = itemNeeds;
        }

        /// <summary>
        /// True when any of the three checks blocks promotion; unlockCondition reports them in a
        /// fixed order.
        /// </summary>
        public bool forbidden { get { return forbiddenByLevel || forbiddenByBuyableLimit || forbiddenPromotion; } }

        /// <summary>
        /// レベル制限
        /// </summary>
        public bool forbiddenByLevel { get { return m_upgradeDef.level > m_user.level;} }

        /// <summary>
        /// 建設数上限
        /// </summary>
        public bool forbiddenByBuyableLimit
        {
            get
            {
                // Counts how much of the target's building cost the promotion frees up. The main
                // building and materials count only if they share the target's group. Example:
                // target cost 5, main building cost 1 and two materials cost 1 each, all in one
                // group, gives possible 3 and extra 2. With 1 more buildable, 2 > 1 blocks
                // promotion.
                int desired  = m_afterBuildingDef.cost;
                int possible = 0;
                if (BuildingGroupDefExtensions.GetGroup(m_afterBuildingDef) == BuildingGroupDefExtensions.GetGroup(m_beforeBuilding))
                {
                    possible += m_beforeBuilding.def.cost;
                }

                if (m_materialBuildings != null)
                {
                    possible += m_materialBuildings
                              . Where(m => BuildingGroupDefExtensions.GetGroup(m_afterBuildingDef) == BuildingGroupDefExtensions.GetGroup(m))
                              . Sum  (m => m.def.cost);
                }

                int extra = desired - possible;

                // 0 以下の時はペナルティ分が余分にあるので条件式をすり抜ける
                if (extra <= 0)
                {
                    return false;
                }

                // Only the shortfall is compared with what the user may still build, so a
                // promotion that frees enough cost is never blocked here.
                var    remain    = m_user.GetBuyableNum(m_afterBuildingDef, Session.current, null);
                return extra      > remain;
            }
        }

        public bool forbiddenPromotion
        {
            get { return m_beforeBuilding.promotionContext.executable == false; }
        }

        /// <summary>
        /// Exactly one combine entry means a single-building promotion; the double and quadruple
        /// flags exclude it.
        /// </summary>
        public bool isSingle        { get { return m_upgradeDef.combines.Count == 1; } }

        public bool isDoubleLeft
        {
            // The double layout is chosen by the main building's shape: unequal x and y gives the
            // left layout, equal gives the right.
            get { return isSingle == false && isQuadruple == false && m_beforeBuilding.shape.x.Equals(m_beforeBuilding.shape.y) == false; }
        }
        
        public bool isDoubleRight
        {
            get { return isSingle == false && isQuadruple == false && m_beforeBuilding.shape.x.Equals(m_beforeBuilding.shape.y) == true; }
        }

        public bool isQuadruple
        {
            // Quadruple requires exactly three material buildings besides the main one.
            get { return isSingle == false && m_materialBuildings != null && m_materialBuildings.Count == 3; }
        }

        /// <summary>
        /// Float sums for a progress bar; totalItemCount and currentItemCount give the same sums as
        /// ints.
        /// </summary>
        public float itemProgress       { get { return needItemLists.Select(x => x.currentCount).Sum();} }
        public float maxItemProgress    { get { return needItemLists.Select(x => x.maxCount).Sum();} }
        public long currentCoin         { get { return m_user.coin; } }
        public long needCoin            { get { return m_upgradeDef.needCoin; } }

        public string needTime
        {
            get
            {
                ScalableTimeSpan time = m_upgradeDef.needTime;
                // The 3 is passed straight to the formatter with the converted TimeSpan.
                return LanguageHelper.FormatTimeSpan((TimeSpan)time, 3);
            }
        }

        public bool reqItem             { get { return needItemLists.Count != 0; } }
        public bool activeRankupButton  { get { return forbidden == false; } }

        /// <summary>
        /// Returns the message for the first failing check: level, then promotion, then buildable
        /// count. It returns an empty string when nothing blocks.
        /// </summary>
        public string unlockCondition
        {
            get
            {
                if (forbiddenByLevel)
                {
                    return string.Format(GameString.GetString(Message.Common_msg.RANKUP_LEVEL_LOCK), m_upgradeDef.level.value);
                }
                
                if (forbiddenPromotion)
                {
                    // Example: 3 remodels required and 1 completed shows 2 remaining.
                    int remainRemodel = BuildingPromotionDef.Get(m_beforeBuilding).completeRemodelCount;
                    if (remainRemodel > m_beforeBuilding.completeRemodelCount)
                    {
                        return string.Format(GameString.GetString(Message.Common_msg.REMODEL_PROMOTION_LIMIT), (remainRemodel - m_beforeBuilding.completeRemodelCount));
                    }

                    // メイン建物の必要条件に人が設定されていて満足していない。
                    if (m_beforeBuilding.ReceivePeople() == true)
                    {
                        if (m_beforeBuilding.peopleRate < m_upgradeDef.promotionthreshold)
                        {
                            return GameString.GetString(Message.Common_msg.RANKUP_PEOPLE);
                        }
                    }

                    // 材料になる建物しか居ない場合もある。
                    if(m_materialBuildings != null)
                    {
                        // materialに人が居ないので調べる。
                        var receivePeople = m_materialBuildings.Any(m => m.ReceivePeople() == true && m.peopleRate < m_upgradeDef.promotionthreshold);
                        if (receivePeople == true)
                        {
                            return GameString.GetString(Message.Common_msg.RANKUP_PEOPLE);
                        }
                    }

                    // With more than two combine entries and no people shortfall, this literal
                    // text is returned instead of a GameString key.
                    if(m_upgradeDef.combines.Count > 2)
                    {
                        return "増築するための建物が必要です";
                    }

                    // Fallback when the context is not executable and no earlier reason matched.
                    return GameString.GetString(Message.Common_msg.RANKUP_HOUSE_POSITION);
                }
                
                if (forbiddenByBuyableLimit)
                {
                    return GameString.GetString(Message.Common_msg.RANKUP_BUILDABLE_NUM_LOCK);
                }

                return string.Empty;
            }
        }
        
        /// <summary>
        /// Always true; the cost shown here is coins only.
        /// </summary>
        public bool           isCoinCost    { get { return true; } }
        public bool           isPayableCost { get { return currentCoin >= needCoin; }}

        private void OnClickBeforeInfo()
        {
            OnClickBuildingInfo.SafeInvoke(m_beforeBuilding.def, m_beforeBuilding);
        }

        private void OnClickAfterInfo()
        {
            // Only the target's def exists at this point, so no building model is passed.
            OnClickBuildingInfo.SafeInvoke(m_afterBuildingDef, null);
        }

        public string               beforeBuildingName     { get { return m_beforeBuilding.def.name; } }
        public string               afterBuildingName      { get { return m_afterBuildingDef.name; } }
        public SpriteRepresentation beforeBuildingSprite   { get { return m_beforeBuilding.def.icon; } }

        public SpriteRepresentation materialBuildingSprite
        {
            get
            {
                // Returns null when there are no materials so the view can show nothing; otherwise
                // it uses the first material's icon.
                if(m_materialBuildings == null || m_materialBuildings.Count < 1)
                {
                    return null;
                }
                return m_materialBuildings[0].def.icon;
            }
        }

        public IEnumerable<SpriteRepresentation> materialBuildingSprites
        {
            get
            {
                // Yields an empty sequence rather than failing when there are no materials.
                if (m_materialBuildings == null)
                {
                    yield break;
                }

                foreach (var m in m_materialBuildings)
                {
                    yield return m.def.icon;
                }
            }
        }

        public SpriteRepresentation afterBuildingSprite    { get { return m_afterBuildingDef.icon; } }

        public List<RankUpTabViewModel> needItemLists { get; private set; }

        public int totalItemCount
        {
            get
            {
                return needItemLists.Sum(item => item.maxCount);
            }
        }

        public int currentItemCount
        {
            get
            {
                return needItemLists.Sum(item => item.currentCount);
            }
        }
    }
}
