using UnityEngine;
using President.Models.Defs;
using President;
using President.Models;

namespace President.Models.Skills
{
	/// <summary>
	/// 設置コインパッシブスキルの基底クラス。
	/// 設置するフィールドタイプによって、コイン収入の効率が変化するパッシブ。
	/// どの程度の変化量なのかは、T型で指定する。
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class PlaceCoinPassiveSkill<T>
		: PlaceFieldTypePassiveSkill
        , IBuildingPassiveSkill
		, IAreaCoinPassiveSkill
		where T : IParamType, new()
	{
		/// <summary>
		/// 加算倍率による効果を行う場合、適応するコインの効率倍増値を返す。
		/// </summary>
		/// <returns></returns>
		public int GetCoinRate()
		{
			// A fresh T is made on each call. T alone decides how skillParam becomes a multiplier
			// here or an additive value below.
			return new T().GetRate(skillParam);
		}

		/// <summary>
		/// 加算値による効果を行う場合、適応するコインの効率値を返す。
		/// </summary>
		/// <returns></returns>
		public int GetCoinValue()
		{
			return new T().GetValue(skillParam);
		}

		/// <summary>
		/// スキルが効果対象か判定する。
		/// 土地条件＋コイン建物のみ
		/// </summary>
		/// <param name="self">自分自身</param>
		/// <param name="target">対象者</param>
		/// <returns></returns>
		public override bool IsEffected(BuildingModel self, BuildingModel target)
		{
			// The base check runs first, so a parentless target fails before the collect type is
			// read. Only COIN buildings qualify.
			return	base.IsEffected(self, target)
				 && (target.def.collectType == BuildingDef.CollectType.COIN);
		}
	}
}
