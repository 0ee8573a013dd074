/*
 * Reports whether a building can be placed, or why not, through shared static instances plus
 * custom ones built by Custom. Each result carries a success flag, three display flags and a
 * message key. GetMsg turns a result into text, trying the custom message first, then two
 * dynamically built messages, then a plain localized lookup. Operators true, false and ! let a
 * result stand directly in conditions.
 */
namespace President.Models
{
    public class CheckPlacableResult
    {
        /// <summary>
        /// Among the presets, temporaryIgnorable is true for Succeeded and for the range,
        /// owned-field and road failures. dontChangeColor is true only for FailedByRoads and
        /// FailedByRoadsFromOther, and showEffect only for Succeeded. Every other failure has all
        /// flags false.
        /// </summary>
        public static readonly CheckPlacableResult Succeeded = new CheckPlacableResult(true, true, false, true, Message.Common_msg.BUILDING_ERROR_FAILED_BY_COLLISION);
        public static readonly CheckPlacableResult FailedByCollision = new CheckPlacableResult(false, false, false, false, Message.Common_msg.BUILDING_ERROR_FAILED_BY_COLLISION);
        public static readonly CheckPlacableResult FailedByBuildableRange = new CheckPlacableResult(false, true, false, false, Message.Common_msg.BUILDING_ERROR_FAILED_BY_BUILDABLE_RANGE);
        public static readonly CheckPlacableResult FailedByOwnedFields = new CheckPlacableResult(false, true, false, false, Message.Common_msg.BUILDING_ERROR_FAILED_BY_OWNED_FIELDS);
        public static readonly CheckPlacableResult FailedByRoads = new CheckPlacableResult(false, true, true, false, Message.Common_msg.BUILDING_ERROR_FAILED_BY_ROADS);
        public static readonly CheckPlacableResult FailedByRoadsConnectivity = new CheckPlacableResult(false, true, false, false, Message.Common_msg.BUILDING_ERROR_FAILED_BY_ROADS_CONNECTIVITY);
        public static readonly CheckPlacableResult FailedByRoadsFromOther = new CheckPlacableResult(false, true, true, false, Message.Common_msg.BUILDING_ERROR_FAILED_BY_ROADS_FROM_OTHER);
        public static readonly CheckPlacableResult FailedByRiver = new CheckPlacableResult(false, false, false, false, Message.Common_msg.BUILDING_ERROR_FAILED_BY_RIVER);
        public static readonly CheckPlacableResult FailedByGround = new CheckPlacableResult(false, false, false, false, Message.Common_msg.BUILDING_ERROR_FAILED_BY_GROUND);
        public static readonly CheckPlacableResult FailedByWaterway = new CheckPlacableResult(false, false, false, false, Message.Common_msg.BUILDING_ERROR_FAILED_BY_WATERWAY);
        public static readonly CheckPlacableResult FailedByInviolableArea = new CheckPlacableResult(false, false, false, false, Message.Common_msg.BUILDING_ERROR_FAILED_BY_INVIOLABLE_AREA);
        public static readonly CheckPlacableResult FailedByPreparing = new CheckPlacableResult(false, false, false, false, Message.Common_msg.BUILDING_ERROR_FAILED_BY_PREPARING);
        public static readonly CheckPlacableResult FailedByHouse = new CheckPlacableResult(false, false, false, false, Message.Common_msg.BUILDING_ERROR_FAILED_BY_HOUSE);
        public static readonly CheckPlacableResult FailedByResources = new CheckPlacableResult(false, false, false, false, Message.Common_msg.BUILDING_ERROR_FAILED_BY_RESOURCES);
        public static readonly CheckPlacableResult FailedByBuyableLimit = new CheckPlacableResult(false, false, false, false, Message.Common_msg.BUILD_ERROR_FAILED_BY_BUYABLE_LIMIT);
        public static readonly CheckPlacableResult FailedByAreaRestriction = new CheckPlacableResult(false, false, false, false, Message.Common_msg.BUILDING_ERROR_FAILED_BY_AREA_RESTRICTION);

        Message.Common_msg localizeKey { get; set; }
        public bool succeeded { get; private set; }
        public bool temporaryIgnorable { get; private set; }
        public bool dontChangeColor { get; private set; }
        public bool showEffect { get; private set; }
        /// <summary>
        /// When non-empty, this takes precedence over localizeKey in GetMsg.
        /// </summary>
        public string customMessage { get; private set; }

        /// <summary>
        /// Public, unlike the constructor in CheckBuyableResult, so callers can build results
        /// beyond the presets.
        /// </summary>
        public CheckPlacableResult(bool succeeded, bool temporaryIgnorable, bool dontChangeColor, bool showEffect, Message.Common_msg key, string customMessage = null)
        {
            this.succeeded = succeeded;
            this.temporaryIgnorable = temporaryIgnorable;
            this.dontChangeColor = dontChangeColor;
            this.showEffect = showEffect;
            this.localizeKey = key;
            this.customMessage = customMessage;
        }

        /// <summary>
        /// Returns a failure with dontChangeColor and showEffect set and temporaryIgnorable clear.
        /// The collision key acts only as a fallback, because GetMsg returns message whenever it is
        /// non-empty.
        /// </summary>
        public static CheckPlacableResult Custom(string message)
        {
            return new CheckPlacableResult(false, false, true, true, Message.Common_msg.BUILDING_ERROR_FAILED_BY_COLLISION, message);
        }

        public string GetMsg()
        {
            if(!string.IsNullOrEmpty(customMessage))
            {
                return customMessage;
            }

            if (localizeKey == Message.Common_msg.BUILDING_ERROR_FAILED_BY_PREPARING)
            {
                // Fills the localized template with the people count of the current user's next
                // growth step. Returns an empty string when GetNextGrowing finds none.
                AreaGrowing next = Session.current.GetNextGrowing(Session.current.user, true);
                if (next == null)
                {
                    return string.Empty;
                }
                return string.Format(GameString.GetString(localizeKey), next.people);
            }

            if (localizeKey == Message.Common_msg.BUILDING_ERROR_FAILED_BY_AREA_RESTRICTION)
            {
                //エリアレストリクションは、メッセージを一部動的に生成
                var r = Session.current.user.area.def.buildingRestrictions;
                // Only the size-designating restriction gets a built sentence, which joins r.size
                // with a suffix chosen by sizeConditionType. EQUAL adds no suffix, and an unlisted
                // type gets a fixed fallback word. A null restriction or any other type falls
                // through to the localized key.
                if ((r != null) && (r.buildingRestrictionType == Defs.AreaDef.BuildingRestrictions.BuildingRestrictionType.DEGNATE_BUILDING_SIZE))
                {
                    string sizeConditionMsg;
                    switch (r.sizeConditionType)
                    {
                        case Defs.AreaDef.BuildingRestrictions.SizeConditionType.EQUAL:
                            sizeConditionMsg = "";
                            break;
                        case Defs.AreaDef.BuildingRestrictions.SizeConditionType.NOT_EQUAL:
                            sizeConditionMsg = "以外";
                            break;
                        case Defs.AreaDef.BuildingRestrictions.SizeConditionType.MORE_THAN:
                            sizeConditionMsg = "以上";
                            break;
                        case Defs.AreaDef.BuildingRestrictions.SizeConditionType.LESS_THAN:
                            sizeConditionMsg = "以下";
                            break;
                        default:
                            sizeConditionMsg = "条件未指定";
                            break;
                    }
                    return $"このエリアには大きさ{r.size}" + sizeConditionMsg + "の建物しか置けません";
                }

            }

            // Every other key gets a plain localized lookup.
            return GameString.GetString(localizeKey);
        }

        /// <summary>
        /// Operators true and false let a result be used in if and while conditions, and ! gives
        /// the inverse of succeeded. A null result throws here.
        /// </summary>
        public static bool operator true(CheckPlacableResult result)
        {
            return result.succeeded;
        }

        public static bool operator false(CheckPlacableResult result)
        {
            return !result.succeeded;
        }

        public static bool operator !(CheckPlacableResult result)
        {
            return !result.succeeded;
        }
    }
}
