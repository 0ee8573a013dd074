using UnityEngine;


using President.Models;
using President.Models.Defs;



namespace President.Models.Skills
{
	/// <summary>
	/// [ドキュメント参照：【仕様】値調整シート_20121109.xlsx シート：効果値表記一覧]
	/// 更新領域：（Ⅱ）施設速度UPスキル
	/// 機能説明：現在作成中の施設がある場合は、その施設の完成時間をTime初だけ減らせる。（施設レベルアップにより、Time秒増加)現在建築中の施設がない場合は、任意で一つの施設の完成時間をTime秒だけ減らせる。
	/// 効果：施設速込み：Time
	/// パラメータ：Time＝ 20分( +5分/Lv)
	/// </summary>
	[StaticSerializable]
	[SubClass(SkillType.BOOST_ALL_BUILDING_COMPLETE_TIME2)]
	public class BoostAllBuildingCompleteTimeSKill2 : BoostAllBuildingCompleteTimeSKill 
	{
	}
}
