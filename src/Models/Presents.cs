/*
 * Concrete presents: gold and battle points supply only a localized name and a fixed icon.
 * IdPresent also parses an id from its data.
 */
using System;
using UnityEngine;
using President.Models.Defs;

namespace President.Models
{
	/// <summary>
	/// ゴールド報酬
	/// </summary>
	[SubClass(PresentType.GOLD)]
	public class GoldPresent : Present
	{
		override public string name { get { return GameString.GetString(Message.Common_msg.GOLD); } }
		override public SpriteRepresentation icon { get { return SpriteRepresentation.UI("CB_UI_Icon_Cash01_A_001"); } }
	}

	/// <summary>
	/// バトルポイント報酬
	/// </summary>
	[SubClass(PresentType.POINT)]
	public class PointPresent : Present
	{
		override public string name { get { return GameString.GetString(Message.Common_msg.BATTLE_POINT); } }
		override public SpriteRepresentation icon { get { return SpriteRepresentation.UI("CB_UI_Icon_Bp01_A_001"); } }
	}

	/// <summary>
	/// 特定のデータを持つ報酬
	/// </summary>
	public abstract class IdPresent : Present
	{
		protected int id { get; private set; }

		protected IdPresent(){}

		protected override void OnDeserialize()
		{
			// Data has the form "id,amount", so "12,300" gives id 12 and value 300; fewer than two
			// parts or non-numeric text throws.
			var ss = data.Split(',');
			id = int.Parse(ss[0]);
			value = int.Parse(ss[1]);
		}
	}
}
