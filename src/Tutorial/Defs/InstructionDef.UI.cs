/*
 * Tutorial instructions for switching main states, granting resources, pre-downloading assets,
 * forcing promotions and starting a pseudo multiplayer session. Each class is registered under a
 * TutorialInstructionType by SubClass and labelled by Describe, and its serialized fields are
 * filled from the tutorial data. Execute performs the action, and an overridden Wait gives the
 * coroutine that holds the tutorial. The three pre-download instructions share m_wait and
 * m_timeOut. They lock the connecting overlay only while waiting and report failure through
 * DetectError.
 */
using UnityEngine;
using President.App;
using President.ViewModels;
using President.Models;
using President.Models.Defs;
using President.Views;

using MissionState = President.App.MainStates.MissionState;
using ShopState = President.App.MainStates.ShopState;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

namespace President.Tutorial.Defs
{
    #region UI
    
    [Describe("UI/ミッションパネルを表示")]
    [SubClass(TutorialInstructionType.MISSION_PANEL_SHOW)]
    public class ShowMissionPanelInstruction : TutorialInstruction
    {
        public override void Execute(TutorialController controller)
        {
            SingletonBehaviour<Main>.Instance.State().Enter<MissionState>();
        }
    }

    [SubClass(TutorialInstructionType.BUILD_PANEL_SHOW)]
    [Describe("UI/Shopを開く")]
    public class ShowBuildPanelInstruction : TutorialInstruction
    {
        /// <summary>
        /// Optional; when it is left null the shop opens without any category setup.
        /// </summary>
        [SerializableField("category")]
        [Optional]
        Def<StoreCategoryGroupDef>.Ref m_category;

        public override void Execute(TutorialController controller)
        {
            if (m_category!=null)
            {
                // Setup runs on the ShopState instance that Enter creates, so the category is
                // applied as the state is entered.
                Action<ShopState> enter = x=> { x.Setup(m_category.Value); };
                SingletonBehaviour<Main>.Instance.State().Enter<ShopState>(enter);
            }
            else
            {
                SingletonBehaviour<Main>.Instance.State().Enter<ShopState>();
            }
        }
    }    
    
    [SubClass(TutorialInstructionType.PANEL_HIDE)]
    [Describe("UI/パネルを閉じる")]
    public class HidePanelInstruction : TutorialInstruction
    {
        [SerializableField("panelName")]
        string panelName;

        public override void Execute(TutorialController controller)
        {
            // The name is passed through unchanged, so it must match the name the panel was shown
            // under.
            controller.HidePanel(panelName);
        }
    }

    #endregion

    #region System

    
    [Describe("システム/Goldを付与")]
    [SubClass(TutorialInstructionType.ADD_CRYSTAL)]
    public class CrystalAddInstruction : TutorialInstruction
    {
        [SerializableField("number")]
        int m_crystal;

        public override void Execute(TutorialController controller)
        {
        }
    }

    [Describe("システム/Priceを付与")]
    [SubClass(TutorialInstructionType.ADD_PRICE)]
    public class PriceAddInstruction : TutorialInstruction
    {
        PriceModel price
        {
            // Built fresh on every read, with arguments in the order coin, gold, battlePoint,
            // which differs from the field order; for example gold=10 with the others at 0 gives
            // PriceModel(0, 10, 0).
            get { return new PriceModel(m_coin, m_gold, m_battlePoint); }
        }

        [SerializableField("gold")]
        [Optional]
        int m_gold;
        [Optional]
        [SerializableField("coin")]
        int m_coin;
        [Optional]
        [SerializableField("battlePoint")]
        int m_battlePoint;

        public override void Execute(TutorialController controller)
        {
            // The whole price is applied at once, with 1 as the second argument.
            facade.currentUser.GetFee(price, 1);
        }
    }

    [Describe("システム/アイテムを付与")]
    [SubClass(TutorialInstructionType.ADD_ITEM)]
    public class ItemAddInstruction : TutorialInstruction
    {
        [SerializableField("itemId")]
        [Optional]
        int m_itemId;
        [SerializableField("itemCount")]
        [Optional]
        int m_itemCount;

        public override void Execute(TutorialController controller)
        {
            // Both fields are optional and default to 0. The int count is cast to uint, so a
            // negative value such as -1 becomes 4294967295.
            facade.currentUser.items.Add(ItemDef.Get(m_itemId), (uint)m_itemCount);
        }
    }

    [Describe("システム/建物に応じたPriceを付与")]
    [SubClass(TutorialInstructionType.ADD_STORE_BUILDING_PRICE)]
    public class AddStorePriceInstruction : TutorialInstruction
    {
        [SerializableField("storeBuildingId")]
        Def<StoreBuildingDef>.Ref m_building;

        public override void Execute(TutorialController controller)
        {
            // The amount comes from the building definition's price for the current user, so it
            // changes with that user's state.
            facade.currentUser.GetFee(m_building.Value.GetPrice(facade.currentUser), 1);
        }
    }

    [Describe("システム/人口を増加させる")]
    [SubClass(TutorialInstructionType.ADD_PEOPLE)]
    public class PopulationAddInstruction : TutorialInstruction
    {
        [SerializableField("speed")]
        int m_speed;  // 任意の倍速

        [SerializableField("stopTime")]
        float m_stopTime; // 何秒後に解除する？


        public override void Execute(TutorialController controller)
        {
            // The same fastForwardPeople call with 0 is used by ResetFistforwardPeopleInstruction
            // to stop the effect.
            facade.currentUser.fastForwardPeople(m_speed);
            // Hands the stop delay and the user's buildings to the controller, which ends the
            // speed-up after m_stopTime.
            controller.StopFastforward(m_stopTime, facade.currentUser.buildings);
        }
    }

    [SubClass(TutorialInstructionType.RESET_FASTFORWARD_PEOPLE)]
    [Describe("システム/人口増加をやめる")]
    public class ResetFistforwardPeopleInstruction : TutorialInstruction
    {
        public override void Execute(TutorialController controller)
        {
            facade.currentUser.fastForwardPeople(0);
        }
    }

    #endregion

    #region Preload

    /// <summary>
    /// Has no SubClass attribute, so only its subclasses are tutorial instruction types. Execute
    /// does nothing, and all the work happens in each subclass's Wait.
    /// </summary>
    public class PreDownloadInstruction : TutorialInstruction
    {
        [SerializableField("wait", "ダウンロード完了を待つ")]
        protected bool m_wait; // ダウンロードを待つか

        [SerializableField("timeOut", "タイムアウトまでの時間")]
        protected float m_timeOut;

        protected UnityEngine.MonoBehaviour coroutineHost
        {
            // Download coroutines run on the AssetDownloader singleton, not on the tutorial
            // controller.
            get { return SingletonBehaviour<AssetDownloader>.Instance; }
        }

        public override void Execute(TutorialController controller)
        {
        }

        /// <summary>
        /// Sends Error.Unknown to the current main state, cast to MainStates.Base.
        /// </summary>
        protected void DetectError()
        {
            (SingletonBehaviour<Main>.Instance.GetCurrentState() as President.App.MainStates.Base).ProcessError(Error.Unknown);
        }
    }

    [SubClass(TutorialInstructionType.PREDOWNLOAD_GACHA)]
    [Describe("ダウンロード/ガチャ")]
    public class PreDownloadGachaInstruction : PreDownloadInstruction
    {
        public override IEnumerator Wait()
        {
            var finished = false;
            var error = false;
            // The download always starts. The callback stores the failure flag and marks the
            // download finished.
            coroutineHost.StartCoroutine(Download(x => { error = x; finished = true; }));

            if (m_wait)
            {
                SingletonBehaviour<Fade>.Instance.VisibleConnectingLock.Lock();
                // Waits until the callback has run or m_timeOut has elapsed, whichever comes
                // first.
                yield return UnityUtils.WaitUntilOrTimeout(coroutineHost,()=>finished,m_timeOut);
                SingletonBehaviour<Fade>.Instance.VisibleConnectingLock.Unlock();
                // Only a failure reported by the callback triggers DetectError. If the timeout
                // elapses first, error is still false and nothing is reported.
                if (error) DetectError();
            }
        }

        /// <summary>
        /// Fetches the gacha list and downloads what a draw shows: the items' icons, the adverts and
        /// the specialists' images. It then reports through callback, where true means failure, and
        /// only after that loads the items' building assets and those downloads.
        /// </summary>
        IEnumerator Download(Action<bool> callback)
        {
            GachaListModel list = null;
            bool loaded = false;
            new WebAPI.ApiGachaList().WaitResponse((e, response) =>
            {
                // A response is kept only when the request had no error. list stays null
                // otherwise, which the check below turns into a failure callback.
                if (!e.hasError) list = response;
                loaded = true;
            });

            // Waits for the API callback, whether it succeeded or not.
            yield return UnityUtils.WaitUntil(() => loaded);

            if (list == null)
            {
                callback(true);
                yield break;
            }

            List<AssetLocation> locations = new List<AssetLocation>();
            foreach (var gacha in list.gachas)
                locations.AddRange(gacha.gachaItems.Select(x => x.building.icon.location));

            locations.AddRange(list.gachas.SelectMany(x => x.gachaAds).Select(x => SpriteRepresentation.CreateWith(SpriteCollectionHolder.Type.GACHA_IMAGES, x.adFileName).location));
            // Only skills whose staff has a non-empty effectFileName contribute an image. For
            // those, the tall image location is added.
            locations.AddRange(list.gachas.SelectMany(x => x.gachaItems).Select(x => x.building.activeSkill).Where(x => x != null && x.descDef != null && x.descDef.staff != null && !string.IsNullOrEmpty(x.descDef.staff.effectFileName)).Select(x => x.descDef.staff.tallImage.location));

            // ToList issues every request exactly once. A lazy Select would send new download
            // requests each time All re-enumerates it below.
            var contexts = locations.Select(x=>SingletonBehaviour<AssetDownloader>.Instance.RequestDownload(x, y => { })).ToList();
            // Waits only for every context to report finished; callback(false) follows no matter
            // how the individual downloads ended.
            yield return UnityUtils.WaitUntil(() => contexts.All(x => x.finished));
            callback(false);

            // ロード
            foreach (var gacha in list.gachas)
            {
                foreach (var item in gacha.gachaItems)
                {
                    foreach (var asset in item.building.GetRequiredAssets(false, BuildingModel.isLower))
                    {
                        // Yields one frame before each asset pair, so the loads are spread across
                        // frames instead of all landing in one.
                        yield return null;
                        Debug.LogFormat("gacha animation {0}/{1}", gacha.id, item.buildingId);
                        // first and second of each required-asset pair are loaded one after the
                        // other.
                        asset.first.Load();
                        asset.second.Load();
                    }
                }
            }

            foreach (var x in locations)
            {
                yield return null;
                // The downloaded icon, advert and staff locations are loaded last, one per frame.
                x.Load();
            }

            yield break;
        }        
    }

    [SubClass(TutorialInstructionType.PREDOWNLOAD_BUILDING)]
    [Describe("ダウンロード/建物リソースのロード")]
    public class PreDownloadBuildingInstruction : PreDownloadInstruction
    {
        [SerializableField("buildingId")]
        Def<BuildingDef>.Ref m_building;

        public override IEnumerator Wait()
        {
            List<AssetDownloadingContext> contexts = new List<AssetDownloadingContext>();
            // Both halves of every required-asset pair are queued for download before any waiting
            // starts.
            foreach (var locs in m_building.Value.GetRequiredAssets(false, BuildingModel.isLower))
            {
                contexts.Add(SingletonBehaviour<AssetDownloader>.Instance.RequestDownload(locs.first, _x=>{}));
                contexts.Add(SingletonBehaviour<AssetDownloader>.Instance.RequestDownload(locs.second, _x => { }));
            }

            if (m_wait)
            {
                SingletonBehaviour<Fade>.Instance.VisibleConnectingLock.Lock();
                yield return UnityUtils.WaitUntilOrTimeout(coroutineHost, () => contexts.All(x => x.finished), m_timeOut);
                SingletonBehaviour<Fade>.Instance.VisibleConnectingLock.Unlock();
                // Rechecked after the wait: if any download is still unfinished, which includes a
                // timeout, an error is reported.
                if (contexts.All(x => x.finished) == false) DetectError();
            }
        }

    }

    [SubClass(TutorialInstructionType.PREDOWNLOAD_BUILDING_ICON)]
    [Describe("ダウンロード/建物アイコンのダウンロード")]
    public class PreDownloadBuildingIconInstruction : PreDownloadInstruction
    {
        [SerializableField("buildingId")]
        Def<BuildingDef>.Ref m_building;

        public override IEnumerator Wait()
        {
            var completed = false;
            // Loads the icon and then releases the "default" handle in the callback, which also
            // marks completion.
            m_building.Value.icon.Load(x =>
            {
                x.Release("default");
                completed = true;
            });

            if (m_wait)
            {
                SingletonBehaviour<Fade>.Instance.VisibleConnectingLock.Lock();
                yield return UnityUtils.WaitUntilOrTimeout(coroutineHost, () => completed, m_timeOut);
                SingletonBehaviour<Fade>.Instance.VisibleConnectingLock.Unlock();
                // Reaching the timeout before the load callback runs is reported as an error.
                if (completed == false) DetectError();
            }
        }
    }


    #endregion

    #region Promotion

    /// <summary>
    /// 強制的に昇格させる
    /// </summary>
    [SubClass(TutorialInstructionType.PROMOTE)]
    [Describe("システム/強制的に昇格")]
    public class PromoteInstruction : TutorialInstruction
    {
        [SerializableField("matcher")]
        BuildingMatcher m_matcher;

        public override void Execute(TutorialController controller)
        {
            // Picks the building from the current user's buildings through the configured matcher.
            var building = m_matcher.First(facade.currentUser.buildings);
            // Takes the first promotion that BuildingPromotionDef lists for that building.
            var def = BuildingPromotionDef.GetPromotions(building).First();
            var context = new PromotionContext(def, building, new List<BuildingModel>(), false, true);
            // The promotion is started with PriceModel.Empty, for the user from Session.current
            // rather than facade.currentUser.
            var action = new StartPromotionBuildingAction(Session.current.user, PriceModel.Empty, context);
            Models.UserActionExecutions.Execute<StartPromotionBuildingAction>(facade.currentUser, action);
        }
    }

    /// <summary>
    /// 強制的に昇格をロックする
    /// </summary>
    [SubClass(TutorialInstructionType.LOCK_PROMOTION)]
    [Describe("システム/昇格・降格をロックする")]
    public class LockPromotionInstruction : TutorialInstruction
    {
        public override void Execute(TutorialController controller)
        {
        }
    }

    /// <summary>
    /// 昇格のロックを解除する
    /// </summary>
    [SubClass(TutorialInstructionType.UNLOCK_PROMOTION)]
    [Describe("システム/昇格・降格をアンロックする")]
    public class UnlockPromotionInstruction : TutorialInstruction
    {
        public override void Execute(TutorialController controller)
        {
            // Calls Purge on the current session.
            Models.Session.current.Purge();
        }
    }
    #endregion

    #region Where?
    [SubClass(TutorialInstructionType.PSEUDO_LOGIN)]
    [Describe("廃止予定/疑似ログイン")]
    public class PseudoLoginInstruction : TutorialInstruction
    {
        [SerializableField("users")]
        List<UserInstance> m_users;

        [SerializableField("buildings")]
        List<BuildingInstance> m_buildings;

        [SerializableField("eventPanels")]
        List<EventPanel> m_eventPanels;

        [Optional]
        [SerializableField("teams")]
        Teams m_teams = new Teams();

        [Optional]
        [SerializableField("nextInstructions")]
        SerializableAsset<Instructions>.Ref m_nextInstructions;

        [SerializableField("areaRange")]
        int m_areaRange;

        [SerializableField("inviolableAreas")]
        List<InviolableArea> m_inviolableAreas;

        [SerializableField("duration")]
        TimeSpan m_duration;

        [SerializableField("settings")]
        AreaSettingModel m_areaSettingModel;

        [SerializableField("scene", "勝利した時に達成するSceneId")]
        [TemporaryOptional]
        Def<SceneDef>.Ref m_scene;

        public override void Execute(TutorialController controller)
        {
            // Runs on the controller as a coroutine. Wait ends immediately, so the tutorial does
            // not wait for the session switch.
            controller.StartCoroutine(Process(controller));
        }

        IEnumerator Process(TutorialController controller)
        {
            // The ActionSender is unlocked first if it is locked.
            if(InjectableSingletonBehaviour<ActionSender, IActionSender>.Instance.IsLocked())InjectableSingletonBehaviour<ActionSender, IActionSender>.Instance.Unlock();
            var lastUser = President.Models.Session.current.user;
            // Each configured user is created against the real user and the session duration, so
            // inherit flags can copy the real user's data.
            var users = m_users.Select(x => x.Create(lastUser,m_duration)).ToList();
            for (int i = 0; i < users.Count; i++)
            {
                // Color types follow list order: the first user gets 0, the second 1, and so on.
                users[i].colorType = i;
            }
            var models = m_buildings.Select(x => x.Create()).ToList();
            // The configured area settings are copied with the current time and m_duration.
            var setting = new AreaSettingModel(m_areaSettingModel, TimeProvider.time, m_duration);
            // Every placed building starts completed, with its time parameters reset.
            models.ForEach(x => { x.completed = true; x.ResetTimeParameters(); });
            var login = new PseudoLoginModel(
                users,
                new Buildings(models),
                new EventPanelDataModel(m_eventPanels),
                m_inviolableAreas,
                m_nextInstructions,
                setting,
                m_scene,
                lastUser, m_teams, m_areaRange);
            var session = new Session(login);
            session.Initialize();
            // The new session is initialized before it is handed to Main to start pseudo
            // multiplayer.
            SingletonBehaviour<Main>.Instance.PseudoMultiPlayStart(session);
            yield break;
        }

        public override IEnumerator Wait()
        {
            yield break;
        }
    }

    /// <summary>
    /// Describes one pre-placed building for the pseudo login: its definition, grid position,
    /// rotation and owning user index.
    /// </summary>
    internal class BuildingInstance
    {
        [SerializableField("building")]
        Def<BuildingDef>.Ref m_building;
        [SerializableField("x")]
        public XorInt x;
        [SerializableField("y")]
        public XorInt y;
        [SerializableField("rotated")]
        public bool rotated;

        [SerializableField("user")]
        public XorInt user;

        public BuildingModel Create()
        {
            // Uses the definition's default parameters and a new hash from the default generator,
            // with the owner given as a Users.Ref to user.
            return new BuildingModel(m_building.Value.defaultParam, x, y, rotated, HashGenerator.defaultGenerator.Generate(), new Users.Ref(user), 0);
        }
    }

    /// <summary>
    /// Describes one pseudo user. Each inherit flag chooses between the real user's value and the
    /// configured one.
    /// </summary>
    internal class UserInstance
    {
        [SerializableField("id", "疑似ユーザのID")]
        protected int m_id;

        [SerializableField("name", "疑似ユーザの名前")]
        [Optional]
        protected TranslateModel m_name;

        [Optional]
        [SerializableField("inheritName", "名前を本物のユーザから継承する")]
        protected bool m_inheritName;

        [SerializableField("buildingColor", "建物カラー")]
        protected ColorModel m_buildingColor;

        [SerializableField("nameColor", "名前の色")]
        protected ColorModel m_nameColor;

        [SerializableField("level", "レベル")]
        [Optional]
        protected Def<LevelDef>.Ref m_level;

        [SerializableField("inheritLevel", "レベルを本物のユーザから継承する")]
        [Optional]
        protected bool m_inheritLevel;

        [SerializableField("inheritReservation")]
        [Optional]
        protected bool m_inheritReservation;

        [SerializableField("coin", "コイン")]
        protected int m_coin;

        [SerializableField("gold", "ゴールド")]
        protected int m_gold;

        [SerializableField("point", "バトルポイント")]
        protected int m_point;

        [SerializableField("isNpc", "NPCフラグ")]
        protected bool m_isNpc;

        [Optional]
        [SerializableField("inheritPassport")]
        protected bool m_inheritPassport;

        [Optional]
        [SerializableField("visitorId")]
        protected int m_visitorId;

        [Optional]
        [SerializableField("teamId")]
        public XorInt m_teamId;

        /// <summary>
        /// Exposes the configured NPC parameters read-only.
        /// </summary>
        public NpcParameter npcParameter { get { return m_npcParameter; } }

        [SerializableField("npcParameter", "NPCのパラメータ")]
        [Optional]
        protected NpcParameter m_npcParameter;

        public UserModel Create(UserModel lastUser,TimeSpan duration)
        {
            // For example, with m_inheritName true the real user's name is used and m_name is
            // ignored. When m_inheritPassport is false, a new passport is built from m_visitorId.
            // The reservation is the real user's deck converted with a count of 5, or null when
            // m_inheritReservation is false.
            return new UserModel(
                m_id,
                m_inheritName ? lastUser.name : m_name,
                m_buildingColor,
                m_nameColor,
                m_inheritLevel ? lastUser.level.Reference : m_level,
                m_coin,
                m_gold,
                m_point,
                m_isNpc,
                m_inheritPassport ? lastUser.passport : new PassportModel(m_visitorId),
                m_inheritReservation ? lastUser.deck.ToReservation(lastUser,TimeProvider.time,duration,5).ToList() : null,
                m_npcParameter
                );
        }
    }
    #endregion
}
