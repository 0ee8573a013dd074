/*
 * Eleven UI elements that can be spotlighted, implicitly numbered 0 to 10 in declaration order,
 * from COIN_BAR through FRIEND_LIST.
 */
namespace President.Tutorial.Defs
{
    public enum SpotlightUIType
    {
        COIN_BAR,
        SUPPORT_INFO_BAR,
        BUILD_BUTTON,
        MISSION_BUTTON,
        CRYSTAL_BAR,
        PEOPLE_BAR ,
        RANKUP_ITEM_LIST,
        MAP_BUTTON,
        PVP_BUTTON,
        STORAGE_BUTTON,
        FRIEND_LIST,
    }
}
