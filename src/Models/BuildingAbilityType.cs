/*
 * Lists building ability and status kinds as an assembly-internal enum, numbered from NONE = 0 in
 * declaration order.
 */
namespace President.Models
{
	internal enum BuildingAbilityType
	{
        /// <summary>
        /// NONE, being first and unvalued, is zero and therefore the default.
        /// </summary>
        NONE,

        BROKEN,
        FIRE,
        MONSTER_BROKEN,
        MONSTER_HALF_BROKEN,

        HIGH_SPEED_COLLECT_COIN,
        AUTO_COLLECT_OTHER,
        INCREASE_PRODUCT_GENERATE_ITEM,
        INCREASE_PRODUCT_ITEM,
        INCREASE_COIN,
        SMOG,        

        DEFENSE_AREA,
        DEFENSE_BUILDING,
        GENERATE_ATTACKER,

        INVOKE_DEFENSE_SKILL_COMPLETE,// 次に防衛スキル発動したら満了が進む 各種防衛施設で使用
        SKILL_PRICE_INCREASING,// 次の施設クリック時使用コイン上昇
        GROW_BUILDING_PEOPLE,// 次の施設クリック時施設人口増減
        EXCHANGE_POINT_TO_PEOPLE,// フィールドの人口をポイントに変換する
        SILENCE,// 沈黙の魔女
	}
}
