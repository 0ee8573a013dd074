/*
 * Defines slot-style event panels: an abstract EventPanel holding serialized id, value, rate,
 * targets and description, with one subclass per EventPanelType whose Take builds the
 * PresidentAction to apply, or null. The parameter classes carry the user, building and extra data
 * for a triggered panel. The reel methods supply the strings shown on the slot reel, and
 * GetHitPosition picks the winning entry. Subclasses override seName for the sound effect, the
 * description formatting, and CanEffectTo to narrow which buildings qualify. The change-owner
 * panel builds its reel from Session.current.allUsers, so its hit index and reel entries must come
 * from the same list order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace President.Models
{
    /// <summary>
    /// 発生したイベントパネルのパラメーター
    /// 
    /// </summary>
    public class EventPanelEventParam
    {
        /// <summary>
        /// Only eventPanel is required; the other arguments default to null, so the building fields
        /// may stay unset for coin panels.
        /// </summary>
        public EventPanelEventParam(EventPanel eventPanel, UserModel user = null, BuildingModel targetBuilding = null, BuildingModel[] effectBuildings = null)
        {
            this.eventPanel = eventPanel;
            this.user = user;
            this.building = targetBuilding;
            this.effectBuildings = effectBuildings;
        }
        
        public EventPanel eventPanel { get; private set; }
        public UserModel user { get; private set; }
        public BuildingModel building { get; private set; }
        public BuildingModel[] effectBuildings { get; private set; }

        public IEnumerable<string> GetReelStrings()
        {
            // The panel receives this parameter object, so panels such as the change-owner one can
            // format reel text from it.
            return eventPanel.GetDummyReelStrings(this);
        }
    }
    
    /// <summary>
    /// コインのパラメータ
    /// </summary>
    public class CoinEventPanelEventParam : EventPanelEventParam
    {
        public CoinEventPanelEventParam(EventPanel eventPanel, UserModel user, long coinDiff)
            : base(eventPanel, user)
        {
            // The coin change is fixed at construction and has no public setter.
            this.coinDiff = coinDiff;
        }
        public long coinDiff { get; private set; }
    }
    
    /// <summary>
    /// 建物の持ち主チェンジのパラメータ
    /// </summary>
    public class ChangeOwnerEventPanelEventParam : EventPanelEventParam
    {
        /// <summary>
        /// The previous owner is stored as the base user and the building as the base building;
        /// only the new owner needs its own property.
        /// </summary>
        public ChangeOwnerEventPanelEventParam(EventPanel eventPanel, UserModel fromUser, UserModel toUser, BuildingModel targetBuilding)
            : base(eventPanel, fromUser, targetBuilding)
        {
            this.toUser = toUser;
        }
        public UserModel toUser { get; private set; }
    }
    
    /// <summary>
    /// Subclasses are tagged with SubClass and an EventPanelType value, and this attribute names
    /// the "type" key, read as a string.
    /// </summary>
    [SuperClass(typeof (EventPanelType), "type", SuperClassAttribute.Type.STRING)]
    public abstract class EventPanel : IHasRate
    {
        public enum TargetObject
        {
            COIN = 0,
            BUILDING = 1,
        }
        public enum TargetUser
        {
            SINGLE = 0,
            ALL = 1,
        }

        [SerializableField("id")]
        protected XorInt m_id;

        [SerializableField("eventPanelId")]
        protected XorInt m_eventPanelId;

        [SerializableField("description")]
        protected TranslateModel m_description;

        [SerializableField("targetUser")]
        protected TargetUser m_targetUser;

        [SerializableField("targetObject")]
        protected TargetObject m_targetObject;
        
        [SerializableField("value")]
        protected XorInt m_value;

        [SerializableField("rate")]
        protected XorFloat m_rate;
        
        [SerializableField("designType")]
        protected XorInt m_designType;
        
        
        /// <summary>
        /// One static logger is shared by every panel instance.
        /// </summary>
        public static Logger logger = new Logger("ingame.EventPanel");

        protected EventPanel()
        {
        }

        /// <summary>
        /// Only id, value and rate are set here, through implicit conversions to the Xor types; the
        /// other fields keep their defaults.
        /// </summary>
        protected EventPanel(int id, int value, float rate)
        {
            m_id = id;
            m_value = value;
            m_rate = rate;
        }

        public int id
        {
            get { return m_id; }
        }
        
        public int eventPanelId
        {
            get { return m_eventPanelId; }
        }

        public TargetUser targetUser
        {
            get { return m_targetUser; }
        }

        public TargetObject targetObject
        {
            get { return m_targetObject; }
        }

        public int value
        {
            get { return m_value; }
        }

        public float rate
        {
            get { return m_rate; }
        }

        public int designType
        {
            get { return m_designType; }
        }

        /// <summary>
        /// Returns the action that applies this panel's effect. NoneEventPanel always returns null,
        /// and the bomb panels return null when no building is involved.
        /// </summary>
        public abstract PresidentAction Take(UserModel user, BuildingModel building);

        /// <summary>
        /// 各々の効果音名を返す
        /// </summary>
        public virtual string seName
        {
            get { return String.Empty; }
        }
        
        protected virtual string description
        {
            // The stored translation is cast to a plain string; coin panels override this to
            // insert value.
            get { return (string)m_description; }
        }
        public virtual string GetDescription(EventPanelEventParam param)
        {
            // The base version ignores the parameter; only the change-owner panel formats with it.
            return description;
        }

        
        public virtual bool HasManyStrings()
        {
            // Only the change-owner panel returns true here, matching its one-string-per-user
            // reel.
            return false;
        }
        
        /// <summary>
        /// どこの身を当たりにするか 
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public virtual int GetHitPosition(EventPanelEventParam param)
        {
            // The default of 0 selects the first reel entry, which is the single description
            // yielded by GetDummyReelStrings.
            return 0;
        }
        
        /// <summary>
        /// うわもの用のリールの数
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public virtual int GetDummyReelStringsCount(EventPanelEventParam param)
        {
            return 0;
        }
        /// <summary>
        /// うわもの用のリールの構成要素
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public virtual IEnumerable<string> GetDummyReelStrings(EventPanelEventParam param)
        {
            // By default the reel has one entry, the plain description.
            yield return description;
        }
        
        public virtual bool CanEffectTo(BuildingModel building)
        {
            // Roads, waterways, bridges, head buildings and buildings being promoted or defended
            // are all excluded.
            return !building.isRoad && !building.isWaterway && !building.isBridge && !building.IsHead() && !building.isPromoting && !building.isDefended;
        }
    }
    
    [SubClass(EventPanelType.NONE)]
    public class NoneEventPanel : EventPanel
    {
        public override PresidentAction Take(UserModel user, BuildingModel building)
        {
            return null;
        }
    }

    [SubClass(EventPanelType.COIN_HALF)]
    public class CoinHalfEventPanel : EventPanel
    {
        public CoinHalfEventPanel()
        {
        }

        public CoinHalfEventPanel(int id, int value, float rate) : base(id, value, rate)
        {
        }
        
        public override string seName
        {
            get { return "124_e_slot_downcoin"; }
        }

        public override PresidentAction Take(UserModel user, BuildingModel building)
        {
            return new EventPanelCoinHalfAction(this, user);
        }
    }
    
    [SubClass(EventPanelType.COIN_ZERO)]
    public class CoinZeroEventPanel : EventPanel
    {
        public CoinZeroEventPanel()
        {
        }

        public CoinZeroEventPanel(int id, int value, float rate) : base(id, value, rate)
        {
        }
        
        public override string seName
        {
            get { return "113_e_slot_noncoin"; }
        }

        public override PresidentAction Take(UserModel user, BuildingModel building)
        {
            return new EventPanelCoinZeroAction(this, user);
        }
    }
    
    [SubClass(EventPanelType.COIN_INCREASE)]
    public class CoinIncreaseEventPanel : EventPanel
    {
        public CoinIncreaseEventPanel()
        {
        }

        public CoinIncreaseEventPanel(int id, int value, float rate) : base(id, value, rate)
        {
        }
        
        protected override string description
        {
            // The template's {0} is filled with value, so a value of 50 puts "50" in its place.
            get { return string.Format(m_description.Value, value); }
        }
        
        public override string seName
        {
            get { return "022_tap_coin_get"; }
        }

        public override PresidentAction Take(UserModel user, BuildingModel building)
        {
            return new EventPanelCoinIncreaseAction(this, user);
        }
    }

    [SubClass(EventPanelType.COIN_DECREASE)]
    public class CoinDecreaseEventPanel : EventPanel
    {
        public CoinDecreaseEventPanel()
        {
        }

        public CoinDecreaseEventPanel(int id, int value, float rate) : base(id, value, rate)
        {
        }
        
        protected override string description
        {
            // Uses the same formatting as the coin-increase panel: value fills the {0}
            // placeholder.
            get { return string.Format(m_description.Value, value); }
        }
        
        public override string seName
        {
            get { return "124_e_slot_downcoin"; }
        }

        public override PresidentAction Take(UserModel user, BuildingModel building)
        {
            return new EventPanelCoinDecreaseAction(this, user);
        }
    }

    [SubClass(EventPanelType.BUILDING_LEVEL_MAX)]
    public class BuildingLevelMaxEventPanel : EventPanel
    {
        public BuildingLevelMaxEventPanel()
        {
        }

        public BuildingLevelMaxEventPanel(int id, int value, float rate) : base(id, value, rate)
        {
        }

        public override string seName
        {
            get { return "111_e_slot_lucky"; }
        }

        public override PresidentAction Take(UserModel user, BuildingModel building)
        {
            // This panel acts on the building only, so the user argument is not passed on.
            return new EventPanelBuildingLevelMaxAction(this, building);
        }

        public override bool CanEffectTo(BuildingModel building)
        {
            // 建設中（昇格処理中）なら404
            return base.CanEffectTo(building) && building.completed && !building.isPromoting;
        }
    }

    [SubClass(EventPanelType.BUILDING_LEVEL_ONE)]
    public class BuildingLevelOneEventPanel : EventPanel
    {
        public BuildingLevelOneEventPanel()
        {
        }

        public BuildingLevelOneEventPanel(int id, int value, float rate) : base(id, value, rate)
        {
        }

        public override string seName
        {
            get { return "112_e_slot_bad"; }
        }

        public override PresidentAction Take(UserModel user, BuildingModel building)
        {
            return new EventPanelBuildingLevelOneAction(this, building);
        }

        public override bool CanEffectTo(BuildingModel building)
        {
            // 建設中（昇格処理中）なら404
            return base.CanEffectTo(building) && building.completed && !building.isPromoting;
        }
    }

    [SubClass(EventPanelType.BUILDING_CHANGE_OWNER)]
    public class BuildingChangeOwnerEventPanel : EventPanel
    {
        public BuildingChangeOwnerEventPanel()
        {
        }

        public BuildingChangeOwnerEventPanel(int id, int value, float rate) : base(id, value, rate)
        {
        }
        
        public override string seName
        {
            get { return "025_e_depot_item"; }
        }

        public override string GetDescription(EventPanelEventParam param)
        {
            // Expects a ChangeOwnerEventPanelEventParam and fills the new owner's name into the
            // description.
            var p = param as ChangeOwnerEventPanelEventParam;
            return string.Format(description, p.toUser.name);
        }
        
        public override bool HasManyStrings()
        {
            return true;
        }
        
        public override int GetHitPosition(EventPanelEventParam param)
        {
            var p = param as ChangeOwnerEventPanelEventParam;
            // Returns the new owner's index in allUsers, which lines up with the reel order from
            // GetDummyReelStrings; FindIndex gives -1 when no user matches.
            return Session.current.allUsers.FindIndex(x => x.IsSameUser(p.toUser));
        }
        
        public override int GetDummyReelStringsCount(EventPanelEventParam param)
        {
            // One reel entry per user in the session.
            var c = Session.current.allUsers.Count();
            return c;
        }
        public override IEnumerable<string> GetDummyReelStrings(EventPanelEventParam param)
        {
            var users = Session.current.allUsers;
            foreach (var u in users)
            {
                // Entries follow allUsers order, so entry i names user i and GetHitPosition can
                // point into this list.
                yield return string.Format(description, u.name);
            }
        }


        public override PresidentAction Take(UserModel user, BuildingModel building)
        {
            // The triggering user is excluded, so the building always passes to someone else.
            var userCandidates = Session.current.allUsers.Where(x => !x.IsSameUser(user));
            // ありえないけど万が一ないときはnull
            var toUser = userCandidates.Choose(null);
            return new EventPanelBuildingChaneOwnerAction(this, building, toUser);
        }
    }
    

    [SubClass(EventPanelType.BUILDING_BOMB)]
    public class BuildingBombEventPanel : EventPanel
    {
        public BuildingBombEventPanel()
        {
        }

        public BuildingBombEventPanel(int id, int value, float rate) : base(id, value, rate)
        {
        }

        public override string seName
        {
            get { return "016_e_goldmine_clear"; }
        }

        /// <summary>
        /// Passed to the bomb-involvement lookup as its expansion size: 1 here, and 0 in the
        /// single-target subclass.
        /// </summary>
        public virtual int expandSize
        {
            get { return 1; }
        }

        public override PresidentAction Take(UserModel user, BuildingModel building)
        {
            return TakeAction(user, building);
        }

        protected PresidentAction TakeAction(UserModel user, BuildingModel building)
        {
            // The result is materialized once so it can be counted and then handed to the action
            // without enumerating twice.
            var originals = Session.current.buildings.GetBombInvolvedBuildingAbilities(building, Session.current, expandSize).ToList();
            // 何もなかったら404
            if (originals.Count == 0) return null;
            return new EventPanelBombAction(this, building, originals);
        }
    }

    [SubClass(EventPanelType.BUILDING_BOMB_SINGLE)]
    public class BuildingBombSingleEventPanel : BuildingBombEventPanel
    {
        public BuildingBombSingleEventPanel()
        {
        }

        public BuildingBombSingleEventPanel(int id, int value, float rate) : base(id, value, rate)
        {
        }

        /// <summary>
        /// Returning 0 means the involvement lookup receives no expansion, unlike the base value of
        /// 1.
        /// </summary>
        public override int expandSize
        {
            get { return 0; }
        }

        public override PresidentAction Take(UserModel user, BuildingModel building)
        {
            // Uses the same path as the base class; the only difference comes from the overridden
            // expandSize read inside TakeAction.
            return TakeAction(user, building);
        }
    }
}
