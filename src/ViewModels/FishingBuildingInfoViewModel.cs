/*
 * Backs the fishing panel of a building. It lists names, prices and price icons from the
 * building's fishing definitions, and reads the session's fishing state for that building to drive
 * the progress bar, remaining time and effect icon. OnFish checks whether the user can pay for the
 * chosen definition, then either starts fishing, opens the buy-item panel when items are short, or
 * shows the insufficient message. The fishing state is looked up once in the constructor. When
 * there is none, the time properties return 0 or an empty string and the icon is null.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using President.Models;
using President.Models.Defs;
using President.App.MainStates;

namespace President.ViewModels
{
    /// <summary>
    /// 釣りで使うViewModel
    /// </summary>
    public class FishingBuildingInfoViewModel : ViewModel
    {
        /// <summary>
        /// Caps only fishingNum; fishingName, needPrice, priceIcon and priceNum return one entry
        /// per definition.
        /// </summary>
        const int MAX_FISHING_NUM = 5;

        BuildingModel m_building;
        FishingModel m_fish;

        /// <summary>
        /// 建物情報
        /// </summary>
        /// <param name="user"></param>
        public FishingBuildingInfoViewModel(UserModel user, BuildingModel build)
        {
            m_building = build;
            // Can be null; every property that reads m_fish checks for that first.
            m_fish = Session.current.fishings.Get(build);
        }

        /// <summary>
        /// 釣り開始
        /// </summary>
        /// <param name="param">The parameter.</param>
        public void OnFish(string param)
        {
            // param is the chosen button's index as text; int.Parse throws on non-numeric text,
            // and an index past the end of fishingDefs returns without doing anything.
            int index = int.Parse( param );

            if ( m_building.fishingDefs.Count <= index ) return;

            var fishingDef = m_building.fishingDefs[ index ];
            var user = Session.current.user;

            // The result converts to true when payable; otherwise it is compared against
            // PayableResult values to choose the failure path.
            var result = user.IsPayable( fishingDef.price );
            if ( result )
            {
                m_building.StartFishing( fishingDef, fishingDef.price );
            }
            else
            {
                if ( result == PayableResult.InsufficientItem )
                {
                    var prices = fishingDef.price.items.ToList();
                    // The buy-panel callback starts fishing with the user's final price computed
                    // here, while the direct path passes the definition's raw price.
                    var price = user.GetFinalPrice( fishingDef.price );
                    var state = SingletonBehaviour<App.Main>.Instance.GetCurrentState() as App.MainStates.Base;
                    state.ShowBuyItemPanel(
                        prices,
                        ( goldPrice ) =>
                        {
                            m_building.StartFishing( fishingDef, price );
                        },
                        null );
                }
                else
                {
                    // Every other failure result goes to the generic insufficient message.
                    GameUI.Instance.ShowInsufficient( result );
                }
            }
        }

        /// <summary>
        /// 釣りの効果加速のボタンを押したときの処理
        /// </summary>
        public void OnFishingBoost()
        {
            // The boost itself is carried out by GameUI; this method only forwards the button
            // press.
            GameUI.Instance.FishingBoost();
        }

        /// <summary>
        /// プログレスバー用（秒数）
        /// </summary>
        public float currentFishingTime { get { return m_fish == null ? 0 : (float)m_fish.progressFishing.TotalSeconds; } }
        /// <summary>
        /// Both values are in seconds, so the view can divide them for the bar fill; with no
        /// fishing both are 0, and IsBoostableFishing is then false.
        /// </summary>
        public float totalFishingTime { get { return m_fish == null ? 0 : (float)m_fish.fishing.fishingTime.TotalSeconds; } }

        /// <summary>
        /// 現在の残り時間
        /// </summary>
        public string fishingRemainingTime { get { return m_fish == null ? string.Empty : string.Format(GameString.GetString(Message.Common_msg.BUILDING_INFO_PRODUCT_FORMAT), LanguageHelper.FormatTimeSpan(m_fish.remainingFishing, 3)) ; } }

        /// <summary>
        /// 魚のアイコンのスプライト名
        /// </summary>
        public string fishingIcon
        {
            get
            {

                if ( m_fish == null ) return null;

                // Effect types without a dedicated case fall back to the default gauge icon.
                switch( m_fish.fishing.effectType )
                {
                    case EffectType.FLASK:
                        return "CB_UI_Icon_gauge_13_A_001";
                    case EffectType.SPACE:
                        return "CB_UI_Icon_gauge_14_A_001";
                    case EffectType.ALICE:
                        return "CB_UI_Icon_gauge_15_A_001";
                    default:
                
                        return "CB_UI_Icon_gauge_12_A_001";
                }
            }
        }

        /// <summary>
        /// 釣りの種類
        /// </summary>
        public List<string> fishingName { get { 
            // One name per fishing definition, in definition order.
            return m_building.fishingDefs.Select<FishingDef, string>( 
                            (f) => f.name).ToList(); }}

        /// <summary>
        /// 釣りの種類の数(最大５)
        /// </summary>
        public int fishingNum { get {  return Math.Min( m_building.fishingDefs.Count, MAX_FISHING_NUM ); }}

        /// <summary>
        /// 釣りの効果加速ができるか？
        /// </summary>
        public bool IsBoostableFishing { get { return totalFishingTime > currentFishingTime; } }

        /// <summary>
        /// お金が必要か
        /// </summary>
        public List<bool> needPrice{ get { return m_building.fishingDefs.Select((f)=>!f.price.isEmpty).ToList(); } }

        /// <summary>
        /// 三日月アイコン
        /// </summary>
        public List<SpriteRepresentation> priceIcon { get { 
            // Takes the first icon of each price, or null when that price yields no icons.
            return m_building.fishingDefs.Select(f=>f.price.
                                                      GetIcons().FirstOrDefault()).ToList(); }}

        /// <summary>
        /// 三日月
        /// </summary>
        public List<string> priceNum {get { 
                // For each definition, picks the first non-zero currency in the order coin, gold,
                // point, then falls back to the first item's count. For example, 0 coin and 50
                // gold gives "50", and a price with no currency and no items gives "0".
                var l = m_building.fishingDefs.Select<FishingDef,string>(
                                (f) => { 
                                    //コインか
                                    if ( (long)f.price.coin > 0 )
                                    {
                                        return f.price.coin.value.ToString();
                                    }
                                    // ゴールドか
                                    else if ( (int)f.price.gold > 0 )
                                    {
                                        return f.price.gold.value.ToString();
                                    }
                                    // gloryか
                                    else if ( (long)f.price.point > 0 )
                                    {
                                        return f.price.point.value.ToString();
                                    }
                                    // アイテムか
                                    else
                                    {
                                        var item = f.price.items.FirstOrDefault();
                                        return item == null ? "0" : item.count.ToString();
                                    }
                                });
                return l.ToList();
            
            }}
    }
}
