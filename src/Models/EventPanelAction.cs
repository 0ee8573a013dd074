/*
 * Defines the actions an event panel applies when it fires: destroying a set of buildings, moving
 * a building to another user, forcing a building to its maximum or default level, and changing one
 * user's coins, plus the action that starts a panel. Each panel action stores only the panel id
 * and looks the panel up again in the current session's eventPanels when it executes. If the panel
 * is gone, the action changes nothing and still returns true. Otherwise it reports the outcome
 * through currentSession.ConsumeEventPanel and changes the models, passing !skipEffect so the
 * effect plays only for actions recorded within the last 90 seconds.
 */
using System;
using System.Collections.Generic;
using President.Models.Defs;
using UnityEngine;
using System.Linq;

namespace President.Models
{
    /// <summary>
    /// Pairs a serialized building reference with a hash string. The bomb action carries a list of
    /// these, one per building it destroys, and each hash is passed to Bomb together with its
    /// building.
    /// </summary>
    public class SetBuildingAbility
    {
        [SerializableField("buildingHash")]
        public CollectionManager<BuildingModel>.Ref buildingHash;

        [SerializableField("abilityHash")]
        public string abilityHash;

        public SetBuildingAbility()
        {
            
        }

        public SetBuildingAbility(CollectionManager<BuildingModel>.Ref building, string ability)
        {
            buildingHash = building;
            abilityHash = ability;
        }
    }

    /// <summary>
    /// Base for panel actions that do not target a building. It keeps only the panel id, serialized
    /// as eventId, and resolves the panel on demand.
    /// </summary>
    public abstract class BasicEventPanelAction : PresidentAction
    {
        [SerializableField("eventId")]
        protected XorInt m_eventId;

        protected BasicEventPanelAction()
        {
        }

        protected BasicEventPanelAction(EventPanel eventPanel)
        {
            // Only the id is kept, not the panel, so a panel that has ended before execution shows
            // up as a null lookup.
            m_eventId = eventPanel.id;
        }
        protected EventPanel eventPanel
        {
            get
            {
                // Linear search by id on every access. It returns null once the panel is no longer
                // in the session list, which every ExecuteImpl checks first.
                return currentSession.eventPanels.Find(x => x.id == m_eventId);
            }
        }

        // アクションを取得したのが90秒以上前ならtrue
        protected bool skipEffect
        {
            get
            {
                // Strict comparison against the authorized clock moved back 90 seconds. An action
                // stamped at t and checked at t+91 s gives true; checked at exactly t+90 s it
                // gives false.
                return time < TimeProvider.authorizedProvider.GetTime().AddSeconds(-90);
            }
        }
    }

    /// <summary>
    /// Same panel lookup and 90-second rule as BasicEventPanelAction, but built on BuildingAction,
    /// so the target building is referenced and locked during Prepare.
    /// </summary>
    public abstract class BuildingEventPanelAction : BuildingAction
    {
        [SerializableField("eventId")]
        protected XorInt m_eventId;

        protected BuildingEventPanelAction()
        {
        }

        protected BuildingEventPanelAction(EventPanel eventPanel, BuildingModel building)
            : base(building)
        {
            m_eventId = eventPanel.id;
        }

        protected EventPanel eventPanel
        {
            get
            {
                return currentSession.eventPanels.Find(x => x.id == m_eventId);
            }
        }

        // アクションを取得したのが90秒以上前ならtrue
        protected bool skipEffect
        {
            get
            {
                return time < TimeProvider.authorizedProvider.GetTime().AddSeconds(-90);
            }
        }
    }

    /// <summary>
    /// Base for the coin actions. It adds the single user whose coins change, kept as a Users
    /// reference.
    /// </summary>
    public class SingleUserCoinEventPanelAction : BasicEventPanelAction
    {
        // 破壊的に更新するので更新されたUserを取得する必要があるので強、SerializableIdレベルで取らないといけない
        [SerializableField("targetUserId")]
        protected Users.Ref m_user;

        public UserModel userModel
        {
            get
            {
                // Resolved against Session.current on every read rather than cached, so each
                // access sees the user as the session holds it at that moment.
                return m_user.GetValue(Session.current);
            }
        }

        public SingleUserCoinEventPanelAction()
        {
        }

        protected SingleUserCoinEventPanelAction(EventPanel eventPanel, UserModel user)
            : base(eventPanel)
        {
            m_user = user;
        }
    }

    /// <summary>
    /// Destroys a list of buildings that is chosen when the action is built and serialized with it.
    /// Executing the action applies exactly that list with its stored hashes; nothing is recomputed
    /// at execution time.
    /// </summary>
    [PresidentAction(ActionType.EventPanel_buildingBomb)]
    [MultiPlayAction(false)]
    public class EventPanelBombAction : BasicAction<BuildingModel>
    {
        [SerializableField("bombBuildingList")]
        public List<SetBuildingAbility> bombBuildingList;

        /// <summary>
        /// A plain int here, while the other panel actions store the id as XorInt. It is serialized
        /// under the same eventId key.
        /// </summary>
        [SerializableField("eventId")]
        protected int m_id;

        public EventPanelBombAction()
        {
        }

        public EventPanelBombAction(EventPanel eventPanel, BuildingModel building, List<SetBuildingAbility> bombBuildingList)
            : base(building)
        {
            m_id = eventPanel.id;
            this.bombBuildingList = bombBuildingList;
        }

        protected EventPanel eventPanel
        {
            get
            {
                return currentSession.eventPanels.Find(x => x.id == m_id);
            }
        }

        // アクションを取得したのが90秒以上前ならtrue
        protected bool skipEffect
        {
            get
            {
                // This action measures against TimeProvider.time, not
                // TimeProvider.authorizedProvider.
                return time < TimeProvider.time.AddSeconds(-90);
            }
        }

        public override bool ExecuteImpl(UserModel user)
        {
            if (eventPanel == null)
            {
                // EventPanelは既に終了している。
                return true;
            }
            // The centre building and every listed building are resolved in the executing user's
            // own building collection. The owner of the centre building is the user reported to
            // the panel.
            BuildingModel buildingModel = GetValue(user.buildings);
            UserModel targetUserModel = buildingModel.user.GetValue(currentSession);
            // The panel is reported before anything is destroyed, so the param receives the listed
            // buildings while they are still present.
            currentSession.ConsumeEventPanel(
                new EventPanelEventParam(eventPanel, targetUserModel, buildingModel, bombBuildingList.Select(x => x.buildingHash.GetValue(user.buildings)).ToArray()), !skipEffect
            );
            // Cancels any pending buyout on each listed building and then bombs it. After that the
            // session is marked dirty.
            EventPanelBombActionExtensions.BrokenBuildings(this.bombBuildingList, user, currentSession);
            currentSession.SetDirty();
            return true;
        }
    }

    /// <summary>
    /// Helpers for bombing. GetBrokenBuildings and GetBombInvolvedBuildingAbilities build the list
    /// of targets with fresh hashes, and BrokenBuildings applies a list to a user's buildings.
    /// </summary>
    static class EventPanelBombActionExtensions
    {
        public static bool IsBombTargetBuilding(this BuildingDef def)
        {
            // Roads and buildings whose type is a head are never bomb targets.
            return !def.isKindOfRoad && !def.type.isHead;
        }

        public static IEnumerable<SetBuildingAbility> GetBrokenBuildings(
            this IEnumerable<BuildingModel> buildings,
            Session session,
            RectArea area
        )
        {
            // A lazy query: nothing is filtered until the result is enumerated. Each enumeration
            // reruns the filter and generates a new hash for every match.
            var deleteList = buildings.Where(x => x.def.IsBombTargetBuilding())
                .Where(x => x.GetArea().IsCollided(area));
            foreach (var delete in deleteList)
            {
                yield return new SetBuildingAbility(new CollectionManager<BuildingModel>.Ref(delete), HashGenerator.defaultGenerator.Generate());
            }
        }

        public static IEnumerable<SetBuildingAbility> GetBombInvolvedBuildingAbilities(
            this IEnumerable<BuildingModel> buildings,
            BuildingModel building,
            Session currentSession,
            int expandSize)
        {
            // Builds a square centred on the building. For example, expandSize 2 at position (10,
            // 10) gives origin (8, 8) and size 5 by 5, while expandSize 0 gives a 1-by-1 area at
            // the building's own position.
            var area = new RectArea(building.position - new Position(expandSize, expandSize), new Position(1 + 2 * expandSize, 1 + 2 * expandSize));
            // Candidates come from the session-wide building list. ToList runs the query, and the
            // hash generation with it, once for each enumeration of this method.
            var deleteList = currentSession.buildings.GetBrokenBuildings(currentSession, area).ToList();
            foreach (var delete in deleteList)
            {
                yield return delete;
            }
        }

        public static void BrokenBuildings(this IEnumerable<SetBuildingAbility> buildings, UserModel user, Session session)
        {
            foreach (var delete in buildings)
            {
                // Entries that no longer resolve in the user's collection are skipped without
                // error.
                BuildingModel bomedBuildingModel = delete.buildingHash.GetValue(user.buildings);
                if (bomedBuildingModel != null)
                {
                    // If the building has a latest buyout, that buyout is cancelled first. A
                    // CancelBuyoutAction is created with this session's self, run directly through
                    // ExecuteImpl, and then has RestoreVersion called on it.
                    BuyoutBuildingModel buyoutModel = session.buyouts.GetLatestBuyoutModel(bomedBuildingModel);
                    if (buyoutModel != null)
                    {
                        var cancelBuyoutAction = new CancelBuyoutAction(user.buildings, buyoutModel, user);
                        cancelBuyoutAction.self = session.self;
                        cancelBuyoutAction.ExecuteImpl(user);
                        cancelBuyoutAction.RestoreVersion();
                    }
                    // The stored hash from the list travels with the building into Bomb.
                    user.buildings.Bomb(bomedBuildingModel, delete.abilityHash);
                }
            }
        }
    }
    
    /// <summary>
    /// Moves the target building from its current owner to the user stored in m_toUser.
    /// </summary>
    [PresidentAction(ActionType.EventPanel_buildingChangeOwner)]
    [MultiPlayAction(false)]
    public class EventPanelBuildingChaneOwnerAction : BuildingEventPanelAction
    {
        [SerializableField("toUserId")]
        protected Users.Ref m_toUser;

        public EventPanelBuildingChaneOwnerAction()
        {
        }

        public EventPanelBuildingChaneOwnerAction(EventPanel eventPanel, BuildingModel target, UserModel user)
            : base(eventPanel, target)
        {
            m_toUser = user;
        }

        public override bool ExecuteImpl(UserModel context)
        {
            if (eventPanel == null)
            {
                // EventPanelは既に終了している。
                return true;
            }
            // The building is resolved in the session-wide collection, and the transfer is
            // performed by its current owner's building collection.
            BuildingModel buildingModel = target.GetValue(currentSession.buildings);
            UserModel targetUserModel = buildingModel.user.GetValue(currentSession);
            UserModel userModel = m_toUser.GetValue(currentSession);

            currentSession.ConsumeEventPanel(
                new ChangeOwnerEventPanelEventParam(
                    eventPanel,
                    targetUserModel,
                    userModel,
                    buildingModel), !skipEffect
            );

            // Passes the stored user reference, not the resolved userModel.
            targetUserModel.buildings.ChangeOwner(buildingModel, m_toUser);
            currentSession.SetDirty();

            return true;
        }
    }

    /// <summary>
    /// Raises the target building to its maximum level at once.
    /// </summary>
    [PresidentAction(ActionType.EventPanel_buildingLevelMax)]
    [MultiPlayAction(false)]
    public class EventPanelBuildingLevelMaxAction : BuildingEventPanelAction
    {
        public EventPanelBuildingLevelMaxAction()
        {
        }

        public EventPanelBuildingLevelMaxAction(EventPanel eventPanel, BuildingModel target)
            : base(eventPanel, target)
        {
        }

        public override bool ExecuteImpl(UserModel context)
        {
            if (eventPanel == null)
            {
                // EventPanelは既に終了している。
                return true;
            }
            BuildingModel buildingModel = target.GetValue(currentSession.buildings);
            UserModel targetUserModel = buildingModel.user.GetValue(currentSession);

            currentSession.ConsumeEventPanel(
                new EventPanelEventParam(
                    eventPanel,
                    targetUserModel,
                    buildingModel), !skipEffect
            );

            // The level change runs inside the owner's Modify scope, which is disposed when the
            // block ends.
            using (targetUserModel.buildings.Modify(buildingModel))
            {
                buildingModel.LevelMaxImmediately();
            }
            return true;
        }
    }

    /// <summary>
    /// Resets the target building to its default level at once, in the same way as the level-max
    /// action.
    /// </summary>
    [PresidentAction(ActionType.EventPanel_buildingLevelOne)]
    [MultiPlayAction(false)]
    public class EventPanelBuildingLevelOneAction : BuildingEventPanelAction
    {
        public EventPanelBuildingLevelOneAction()
        {
        }

        public EventPanelBuildingLevelOneAction(EventPanel eventPanel, BuildingModel target)
            : base(eventPanel, target)
        {
        }

        public override bool ExecuteImpl(UserModel context)
        {
            if (eventPanel == null)
            {
                // EventPanelは既に終了している。
                return true;
            }
            BuildingModel buildingModel = target.GetValue(currentSession.buildings);
            UserModel targetUserModel = buildingModel.user.GetValue(currentSession);

            currentSession.ConsumeEventPanel(
                new EventPanelEventParam(
                    eventPanel,
                    targetUserModel,
                    buildingModel), !skipEffect
            );

            using (targetUserModel.buildings.Modify(buildingModel))
            {
                buildingModel.LevelDefaultImmediately();
            }
            return true;
        }
    }
    /// <summary>
    /// Subtracts the panel's value from the user's coins.
    /// </summary>
    [PresidentAction(ActionType.EventPanel_coinDecrease)]
    [MultiPlayAction(false)]
    public class EventPanelCoinDecreaseAction : SingleUserCoinEventPanelAction
    {
        public EventPanelCoinDecreaseAction()
        {
        }

        public EventPanelCoinDecreaseAction(EventPanel eventPanel, UserModel user)
            : base(eventPanel, user)
        {
        }

        public override bool ExecuteImpl(UserModel self)
        {
            if (eventPanel == null)
            {
                // EventPanelは既に終了している。
                return true;
            }
			// The balance changes only when IsManageable allows it, but the panel is reported with
			// -value in either case.
			if (IsManageable(userModel))
			{
				userModel.coin -= eventPanel.value;
                // The gold display flashes magenta only when the coins were actually reduced.
                GameUI.Instance.FlashGoldInfo (Color.magenta);
			}
            currentSession.ConsumeEventPanel(
                new CoinEventPanelEventParam(
                    eventPanel,
                    userModel,
                    -eventPanel.value), !skipEffect
            );

            return true;
        }

    }
    /// <summary>
    /// Halves the user's coins.
    /// </summary>
    [PresidentAction(ActionType.EventPanel_coinHalf)]
    [MultiPlayAction(false)]
    public class EventPanelCoinHalfAction : SingleUserCoinEventPanelAction 
    {
        public EventPanelCoinHalfAction()
        {
        }

        public EventPanelCoinHalfAction(EventPanel eventPanel, UserModel user)
            : base(eventPanel, user)
        {
        }

        public override bool ExecuteImpl(UserModel self)
        {
            if (eventPanel == null)
            {
                // EventPanelは既に終了している。
                return true;
            }

            // The difference is taken before halving and reported as a negative amount. For
            // example, 10 coins gives difference -5 and a new balance of 5.
            var difference = Round.ToLong(userModel.coin / 2.0f) - userModel.coin;
			// As in the other coin actions, the report is made even when the coins are left
			// unchanged.
			if (IsManageable(userModel))
			{
                userModel.coin = Round.ToLong(userModel.coin / 2.0f);
				
			}
            currentSession.ConsumeEventPanel(
                new CoinEventPanelEventParam(
                    eventPanel,
                    userModel,
                    difference), !skipEffect
            );
            return true;
        }
    }
    /// <summary>
    /// Adds the panel's value to the user's coins. Unlike the decrease action, no gold flash is
    /// shown.
    /// </summary>
    [PresidentAction(ActionType.EventPanel_coinIncrease)]
    [MultiPlayAction(false)]
    public class EventPanelCoinIncreaseAction : SingleUserCoinEventPanelAction
    {
        public EventPanelCoinIncreaseAction()
        {
        }

        public EventPanelCoinIncreaseAction(EventPanel eventPanel, UserModel user)
            : base(eventPanel, user)
        {
        }

        public override bool ExecuteImpl(UserModel self)
        {
            if (eventPanel == null)
            {
                // EventPanelは既に終了している。
                return true;
            }

			if (IsManageable(userModel))
			{
				userModel.coin += eventPanel.value;
			}
            currentSession.ConsumeEventPanel(
                new CoinEventPanelEventParam(
                    eventPanel,
                    userModel,
                    eventPanel.value), !skipEffect
            );
            return true;
        }
    }
    /// <summary>
    /// Sets the user's coins to zero.
    /// </summary>
    [PresidentAction(ActionType.EventPanel_coinZero)]
    [MultiPlayAction(false)]
    public class EventPanelCoinZeroAction : SingleUserCoinEventPanelAction
    {
        public EventPanelCoinZeroAction()
        {
        }

        public EventPanelCoinZeroAction(EventPanel eventPanel, UserModel user)
            : base(eventPanel, user)
        {
        }

        public override bool ExecuteImpl(UserModel self)
        {
            if (eventPanel == null)
            {
                // EventPanelは既に終了している。
                return true;
            }
			
            // Captured before zeroing: a balance of 250 gives a difference of -250, which is
            // reported even if the coins are not cleared.
            var difference = -userModel.coin;

			if (IsManageable(userModel))
			{
                userModel.coin = 0;
				
			}
            currentSession.ConsumeEventPanel(
                new CoinEventPanelEventParam(
                    eventPanel,
                    userModel,
                    difference), !skipEffect
            );
            return true;
        }
    }
    /// <summary>
    /// Starts an event panel. It holds no panel id or target; StartEventPanel receives the
    /// executing user and whether to play the effect.
    /// </summary>
    [PresidentAction(ActionType.EventPanel_start)]
    [MultiPlayAction(false)]
    public class EventPanelStart : PresidentAction
    {
        public EventPanelStart()
        {
        }

        // アクションを取得したのが90秒以上前ならtrue
        protected bool skipEffect
        {
            get
            {
                return time < TimeProvider.authorizedProvider.GetTime().AddSeconds(-90);
            }
        }

        public override bool ExecuteImpl(UserModel context)
        {
            currentSession.StartEventPanel(context, !skipEffect);
            return true;
        }
    }
}
