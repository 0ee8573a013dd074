using System;
using UnityEngine;

using President.Models;

namespace President.Grid
{
	// GridEffect 基底クラス
	public class GridEffect : MonoBehaviour
	{
		/// <summary>
		/// Flags, so directions can be combined.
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
		
		public void Set(Vector2 pos, Rotation rot)
		{
			// AreaEdgeEffect uses the GridLinesOnTop layer offset and all others use EdgeEffect.
			// This sets their draw depth.
			var fixvec = this is AreaEdgeEffect ? GridLayer.GridLinesOnTop.ToVector() : GridLayer.EdgeEffect.ToVector();
			
			var localPosition = (GridFacade.GridToLocal(pos) + fixvec);
			this.transform.localPosition = localPosition;
			//パフォーマンスに問題があるので対処
			this.transform.localScale = UnityEngine.Vector3.one;

			// Subclass hooks run after the base transform is set.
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
