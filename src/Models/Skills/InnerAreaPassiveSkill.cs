/*
 * Sends the player to another area: the parameter value is the target area id. Invoke first
 * releases that area when the session holds no area with that id, then starts a coroutine on the
 * main app object that waits for the action sender to go idle before starting the area change. The
 * button label comes from the optional name in the nested parameter class, with a fixed fallback.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using President.Models.Defs;
using President;
using President.Models;

namespace President.Models.Skills
{
	/// <summary>
	/// エリア内移動を行わせるパッシブスキル。
	/// </summary>
	[SubClass(PassiveSkillType.INNER_AREA)]
	[StaticSerializable]
	public class InnerAreaPassiveSkill : CasinoPassiveSkill
	{
		/// <summary>
		/// パッシブスキルのパラメータクラス。
		/// </summary>
		public class InnerAreaSkillParam : SkillParam
		{
			/// <summary>
			/// ボタンに表示する名前。
			/// </summary>
			[SerializableField("name", "渡す引数"), Optional]
			protected string m_name = null;

			/// <summary>
			/// 表示する名前のアクセサ。
			/// </summary>
			public string name { get { return m_name; } }
		}

		/// <summary>
		/// パッシブスキルのパラメータ。
		/// </summary>
		[SerializableField("skillParam", "パッシブスキルパラメーター")]
		protected InnerAreaSkillParam m_skillParam = null;

		/// <summary>
		/// パッシブスキルパラメータのアクセサ。
		/// </summary>
		public override BuildingPassiveSkill.SkillParam skillParam
		{
			get { return m_skillParam; }
		}

		/// <summary>
		/// エリア内移動用のパラメータのアクセサ。
		/// </summary>
		public InnerAreaSkillParam innerParam
		{
			// Returns the same field as skillParam but keeps the derived type, so the optional
			// name can be reached.
			get { return m_skillParam; }
		}

		/// <summary>
		/// スキル発動。
		/// 対象エリアが存在しなければ開放し、そのエリアへ移動する。
		/// </summary>
		/// <param name="model"></param>
		public override void Invoke(BuildingModel model)
		{
			// エリアの存在チェック
			Areas areas = Session.current.areas;
			int areaId = (int)skillParam.value;
			// All over an empty collection is true, so with no areas loaded the target area is
			// always released.
			if (areas.All(aa => aa.def.id != areaId))
			{
				// エリアが存在しないなら開放する
				AreaDef areaDef = Def<AreaDef>.Get(areaId);
				Session.current.user.AreaRelease(areaDef, model);
			}

			// エリアに移動
			SingletonBehaviour<App.Main>.Instance.StartCoroutine(ChangeArea(model));
		}

		/// <summary>
		/// 送信処理が終わるまで待ってからエリア移動を開始する。
		/// </summary>
		/// <returns></returns>
		private IEnumerator ChangeArea(BuildingModel model)
		{
			// Polls once per frame until the action sender stops working, so the move only starts
			// after pending sends finish.
			while (InjectableSingletonBehaviour<ActionSender, IActionSender>.Instance.isWorking)
			{
				yield return 0;
			}

			SingletonBehaviour<App.Main>.Instance.ChangeAreaStart((int)skillParam.value, model);
		}

		/// <summary>
		/// スキルを発動させるためのボタンに表示する文字を返す。
		/// </summary>
		/// <returns></returns>
		public override string GetParticipateText()
		{
			// A null or empty name falls back to the fixed label.
			return string.IsNullOrEmpty(innerParam.name) ? "ショッピングモール" : innerParam.name;
		}
	}
}
