/*
 * Supplies the constructors and read-only accessors for the definition classes whose fields and
 * deserializers are in ModelDef.cs, converting wrappers such as XorInt and TranslateModel to int
 * and string on each read. HappeningDef also holds static lookups over GetAll() and the placement
 * logic. ChooseHappening gathers candidate buildings according to the session mode, filters them
 * through CanTakeHappening, and picks one with a System.Random seeded from the caller. The
 * concrete happenings supply the abstract title and ability model, and DiseaseHappeningDef widens
 * the range bounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace President.Models.Defs
{
    public partial class EventDef
    {
        public EventDef() {
        }

       public System.DateTime startAt  {
            get {
                    return m_startAt;
            }
        }
       public System.DateTime endAt  {
            get {
                    return m_endAt;
            }
        }
    }

    public partial class FieldDef
    {

        // constructors
        public FieldDef() {
        }

       /// <summary>
       /// The conversion from TranslateModel runs on every access; nothing is cached.
       /// </summary>
       public string name  {
            get {
                    return (string)m_name;
            }
        }
       public int levelingCoin  {
            get {
                    return (int)m_levelingCoin;
            }
        }
       public int needCoin  {
            get {
                    return (int)m_needCoin;
            }
        }
       public int needSupport  {
            get {
                    return (int)m_needSupport;
            }
        }
       public int needTime  {
            get {
                    return (int)m_needTime;
            }
        }
       public int levelingTime  {
            get {
                    return (int)m_levelingTime;
            }
        }

        public GraphicsResourceRepresentation image {
            get {
                return m_fileName;
            }
        }
    // deserialization moved to ModelDef.cs
    }

    public partial class FieldTypeDef
    {
        // deserialization. Impl in ModelDef.cs

        // constructors
        public FieldTypeDef() {
        }

       public string name  {
            get {
                    return (string)m_name;
            }
        }
       public System.Boolean isWater  {
            get {
                    return m_isWater;
            }
        }

        /// <summary>
        /// A new SpriteRepresentation is built from the icon text on every read, through
        /// SpriteRepresentation.Common.
        /// </summary>
        public SpriteRepresentation icon {
            get { 
                return SpriteRepresentation.Common((string)m_icon);
            }
        }
    }

    public partial class FishingDef
    {
        // deserialization. Impl in ModelDef.cs

        // constructors
        public FishingDef() {
        }

       public BuildingParameterDef buildingParam  {
            get {
                    // Resolves the stored id to the BuildingParameterDef through the Ref.
                    return m_buildingParam.Value;
            }
        }
       public ScalableTimeSpan fishingTime  {
            get {
                    return m_fishingTime;
            }
        }
       public string name  {
            get {
                    return (string)m_name;
            }
        }

       public System.String shipMobName  {
            get {
                    return m_shipMobName;
            }
        }
       public PriceModel price  {
            get {
                    return m_price;
            }
        }
       public EffectType effectType  {
            get {
                    return m_effectType;
            }
        }
        
    }

    public abstract partial class HappeningDef
    {

private static Logger logger = new Logger("happening");
       public HappeningType type  {
            get {
                    return m_type;
            }
        }
       public Message.Common_msg badStatusMsg  {
            get {
                    return m_badStatusMsg;
            }
        }
       public Message.Common_msg warningMsg  {
            get {
                    return m_warningMsg;
            }
        }
       public Message.Common_msg rescuingMsg  {
            get {
                    return m_rescuingMsg;
            }
        }

        /// <summary>
        /// Unwraps the ColorModel to the UnityEngine.Color it holds.
        /// </summary>
        public UnityEngine.Color color {
            get {
                return m_color.color;
            }
        }

       public System.Boolean transmitEffect  {
            get {
                    return m_transmitEffect;
            }
        }
       public XorInt reserveSpeed  {
            get {
                    return m_reserveSpeed;
            }
        }
       public string effectFileName {
            get {
                return (string)m_effectFileName;
            }
        }
        /// <summary>
        /// Builds a path under "FX/": for example, effectFileName "smoke" gives "FX/smoke".
        /// </summary>
        public string effectFilePath {
            get {
                return "FX/" + effectFileName;
            }
        }

        public abstract string completeTitle { get; }

        public abstract BuildingAbilityModel GetUnsupportAbilityModel(DateTime time, string hash);

        /// <summary>
        /// Both flags default to false, so CanTakeHappening rejects buildings marked
        /// toBePromotedOrRemoved and sets no promotion requirement; none of the subclasses here
        /// override them.
        /// </summary>
        public virtual bool availableInPromotion => false;

        public virtual bool onlyAvailableInPromotion => false;

        /// <summary>
        /// First throws InvalidOperationException when no happening has this type; GetByType
        /// returns null instead.
        /// </summary>
        public static HappeningDef GetHappening(HappeningType type) {
            return GetAll().Where(x => x.type == type).First();
        }

        /// <summary>
        /// Returns every happening whose target type list from HappeningTargetDef includes the
        /// building's type.
        /// </summary>
        public static IEnumerable<HappeningDef> GetTakableHappening(BuildingDef building) {
            return GetAll().Where(x => HappeningTargetDef.Get(x).Any(y => (y == building.type)));
        }

        /// <summary>
        /// トラブルを渡されたSeedに従って配置する
        /// </summary>
        public static BuildingModel ChooseHappening(Session session, HappeningDef happening, UserModel self, int seed, HashSet<BuildingModel> excepts = null, bool rejectPrevents = false) {
            // Replaces a null excepts with an empty set so that CanTakeHappening can call Contains
            // without a null check.
            if (excepts == null)
                excepts = new HashSet<BuildingModel>();
            return ChooseHappening(ChooseTargets(session, happening, self), happening, seed, excepts, rejectPrevents);
        }

        /// <summary>
        /// Collects the target-type buildings of opposing teams in team play, of all other users in
        /// multiplayer, and of the caller in single play.
        /// </summary>
        private static IEnumerable<BuildingModel> ChooseTargets(Session session, HappeningDef happening, UserModel self) {
            var types = HappeningTargetDef.Get(happening);
            // isTeamMulti is tested before isMulti, so the team branch wins when both flags are
            // set.
            if (session.isTeamMulti)
                return session.GetOppositeTeams(self).SelectMany(x => session.buildings.teamBuildingTypes[x].Get(types));
            else if (session.isMulti)
                return session.otherUsers.SelectMany(x => session.buildings.userBuildingTypes[x].Get(types));
            else
                return session.buildings.userBuildingTypes[self].Get(types);
        }

        private static BuildingModel ChooseHappening(IEnumerable<BuildingModel> buildings, HappeningDef happening, int seed, HashSet<BuildingModel> excepts, bool rejectPrevents) {
            // Candidates are filtered by CanTakeHappening and then chosen with a Random built from
            // seed, so the random source depends only on the seed.
            var buildingModel = UnityUtils.Choose(buildings.Where(x => CanTakeHappening(happening, x, excepts, rejectPrevents)), new System.Random(seed));
            return buildingModel;
        }


        /// <summary>
        /// ハプニングがセットできるかどうかを返す
        /// </summary>
        public static bool CanTakeHappening(HappeningDef happening, BuildingModel building, HashSet<BuildingModel> excepts, bool rejectPrevents, bool rejectByRoads = true) {
            // The checks run in order and the first failing one returns false; true is returned
            // only after every check passes.
            if (!building.completed)
                return false;
            // Buildings whose owner has id 0 never take a happening.
            if (building.user.id == 0)
                return false;
            if (ILockableExtensions.IsLocked(building))
                return false;
            // A happening that is not allowed during promotion skips buildings about to be
            // promoted or removed.
            if (!happening.availableInPromotion && building.toBePromotedOrRemoved)
                return false;
            if (building.hasHappening)
                return false;
            // rejectByRoads defaults to true, so buildings not connected to a road are excluded
            // unless the caller passes false.
            if (rejectByRoads && !building.isConnectedToRoad)
                return false;
            if (BuildingAbilityExtensions.IsBrokenRestore(building))
                return false;
            if (!HappeningTargetDef.Get(happening).Contains(building.def.type))
                return false;
            if (excepts.Contains(building))
                return false;
            // Prevention is checked only when the caller asks for it through rejectPrevents.
            if (rejectPrevents && building.InPreventionHappening(happening.type))
                return false;
            // A promotion-only happening requires toBePromoted; combined with the check above, a
            // building to be removed but not promoted is rejected.
            if (happening.onlyAvailableInPromotion && !building.toBePromoted)
                return false;
            if (building.isDefended)
                return false;
            return true;
        }

        /// <summary>
        /// Returns null when no happening has this type, unlike GetHappening.
        /// </summary>
        public static HappeningDef GetByType(HappeningType type) {
            return GetAll().FirstOrDefault(x => x.type == type);
        }

        public string GetBadStatusString() {
            return GameString.GetString(badStatusMsg);
        }

        public string GetWarningString() {
            return GameString.GetString(warningMsg);
        }

        public string GetRescuingString() {
            return GameString.GetString(rescuingMsg);
        }

        /// <summary>
        /// Formats the id and type: for example, id 3 with type FIRE gives "[3]FIRE".
        /// </summary>
        public override string ToString() {
            return $"[{id}]{type}";
        }

        /// <summary>
        /// Both bounds default to 0; only DiseaseHappeningDef overrides the maximum here.
        /// </summary>
        public virtual int GetMinRange() {
            return 0;
        }

        public virtual int GetMaxRange() {
            return 0;
        }
    }

    public abstract partial class RangedHappeningDef
    {
        protected RangedHappeningDef() {
        }
    }



    public partial class NoneHappeningDef
    {

        public NoneHappeningDef() {
        }

        /// <summary>
        /// The none happening produces no ability model and reports an empty completion title.
        /// </summary>
        public override BuildingAbilityModel GetUnsupportAbilityModel(DateTime time, string hash)
        {
            return null;
        }

        public override string completeTitle => string.Empty;

        // deserialization moved to ModelDef.cs
    }


    public partial class FireHappeningDef
    {

        public FireHappeningDef() {
        }

        public override BuildingAbilityModel GetUnsupportAbilityModel(DateTime time, string hash)
        {
            // Each call creates a new FireBuildingAbilityModel from the given time and hash.
            return new FireBuildingAbilityModel(time, hash);
        }

        public override string completeTitle => ConstantsDef.Instance.fireCompleteTitle;

        // deserialization moved to ModelDef.cs
    }

    public partial class DiseaseHappeningDef
    {

        public DiseaseHappeningDef() {
        }

        public override int GetMinRange()
        {
            return 0;
        }

        public override int GetMaxRange()
        {
            // Returns the deserialized 'range' converted to int, so the bounds are 0 to range.
            return (int)m_range;
        }

        public override BuildingAbilityModel GetUnsupportAbilityModel(DateTime time, string hash)
        {
            // Callers must not request an ability model for disease; this always throws
            // InvalidOperationException.
            throw new System.InvalidOperationException("Disease can't available");
        }

        /// <summary>
        /// The title is taken from ConstantsDef's virusCompleteTitle.
        /// </summary>
        public override string completeTitle => ConstantsDef.Instance.virusCompleteTitle;

    // deserialization moved to ModelDef.cs
    }
}
