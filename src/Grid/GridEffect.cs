/*
 * Base for effects placed on a grid cell: Set converts the cell to a local position at one of two
 * ground-effect depths, resets the scale, then passes the cell and rotation flags to virtual hooks
 * that subclasses override, while Discard destroys the effect's GameObject.
 */
using System;
using UnityEngine;

using President.Models;

namespace President.Grid
{
	// GridEffect 基底クラス
	public class GridEffect : MonoBehaviour
	{
		/// <summary>
		/// Flags combine, e.g. X_PLUS | Y_MINUS is 0x09.
		/// </summary>
		[Flags]
		public enum Rotation
		{
			NONE    = 0x00,
			X_PLUS  = 0x01,
			Y_PLUS  = 0x02,
			X_MINUS = 0x04,
			Y_MINUS = 0x08,
		}
		
		public GridEffects.Type type { get; set; }
		
		public void Set(Vector2 pos, Rotation rot = Rotation.NONE)
		{
			// AreaEdgeEffect uses the GROUND_EFFECT_2 layer offset and all others use GROUND_EFFECT.
			// This sets their draw depth.
			var fixvec = this is AreaEdgeEffect ? GridLayer.GROUND_EFFECT_2.ToVector() : GridLayer.GROUND_EFFECT.ToVector();
			
			var localPosition = (GridFacade.GridToLocal(pos) + fixvec);
			this.transform.localPosition = localPosition;
			//パフォーマンスに問題があるので対処
			this.transform.localScale = UnityEngine.Vector3.one;

			this.SetPosition(pos);
			this.SetRotation(rot);
		}
		
		protected virtual void SetPosition(Vector2 pos) { }
		protected virtual void SetRotation(Rotation rot) { }
		
		public void Discard()
		{
			Destroy(gameObject);
		}

		public virtual void SetColor(Color color) {}
		public virtual void SetReverse(bool isReverse) {}
	}
}
