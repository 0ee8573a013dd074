/*
 * Draws outlines of grid areas with pooled effects of type T. SetAreas clears the previous
 * effects, then for each edge cell of every area with more than one cell acquires effects facing
 * the sides whose neighbour lies outside the area. LineEffect gets one effect per cell carrying a
 * bitmask of open sides, while other types get one effect per open side. Acquired effects are kept
 * so that color, visibility and reverse state can be changed together, and Clear hands them back
 * for discard.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using President.Models;

namespace President {
	namespace Grid {
		public class AreaDrawer<T> where T : GridEffect {
			GridEffects.Type type;

			public AreaDrawer(GridEffects.Type type) {
				this.type = type;
			}

			/// <summary>
			/// 上右下左の固定値が入ったリスト
			/// </summary>
			static readonly List<Vector2> s_checkTable =
				new List<Vector2>() { new Vector2(1, 0), new Vector2(0, 1), new Vector2(-1, 0), new Vector2(0, -1)};

			HashSet<Vector2> m_edgeSet = new HashSet<Vector2>(Vector2Comparer.comparer);
			List<GridEffect> m_effects = new List<GridEffect>();

			GridFacade facade { get { return GridFacade.Instance; } }

			public void SetAreas(IEnumerable<IArea> areas) {
				Clear();

				foreach(var area in areas) {
					if(area.Count <= 1) {
						continue;
					}


					m_edgeSet.Reset(area.GetWholeEdge());
					foreach(var p in m_edgeSet) {
						if(typeof(T) == typeof(LineEffect)) {
							SetAreaWithMultipleDirections(area, p);
						}
						else {
							SetArea(area, p);
						}
					}
				}
				// Discards requested by Clear are committed only after the new effects have been
				// acquired.
				facade.effects.CommitDiscard();
			}

			void SetAreaWithMultipleDirections(IArea area, Vector2 p) {
				T effect = facade.effects.Acquire<T>(type);

				// Bit i is set when the neighbour at s_checkTable[i] is outside the area; e.g.
				// open sides at (1,0) and (0,-1) give 1 | 8 = 9.
				int dir = 0;
				for(int i = 0; i < 4; i++) {
					if(!area.Contains(s_checkTable[i] + p)) {
						dir |= 1 << i;
					}
				}
				effect.Set(p, (GridEffect.Rotation)dir);
				Add(effect);
			}

			void SetArea(IArea area, Vector2 p) {

				for(int i = 0; i < 4; i++) {
					if(!area.Contains(s_checkTable[i] + p)) {
						T effect = facade.effects.Acquire<T>(type);
						effect.Set(p, (GridEffect.Rotation)(1 << i));
						Add(effect);
					}
				}
			}

			void Add(GridEffect ef) {
				var aef = ef as AreaEdgeEffect;
				// AreaEdgeEffect以外は管理しない
				if(aef == null) {
					m_effects.Add(ef);
					return;
				}

				// 頂点カラーを白に
				aef.SetColor(Color.white);

				// LineEdgeをつなげる
				// 1つ目は除外する。
				if(m_effects.Count > 0) {
					(m_effects.First() as AreaEdgeEffect).Manage(aef);
				}
				m_effects.Add(ef);
			}
			public void Clear() {
				foreach(var e in m_effects) {
					facade.effects.RequestDiscard(e);
				}
				m_effects.Clear();
			}

			public void Dispose() {
				Clear();
			}

			public void SetColor(Color color) {
				foreach(var ef in m_effects) {
					ef.SetColor(color);
				}
			}

			public void SetActive(bool isActive) {
				foreach(var ef in m_effects) {
					ef.gameObject.SetActive(isActive);
				}
			}

			public void SetReverse(bool isReverse) {
				foreach(var ef in m_effects) {
					ef.SetReverse(isReverse);
				}
			}
		}
	}
}
