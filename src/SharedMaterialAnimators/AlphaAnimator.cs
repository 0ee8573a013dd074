/*
 * Sets the shared material's alpha to the curve value and keeps its RGB unchanged.
 */
using UnityEngine;

namespace President.SharedMaterialAnimators {
  public class AlphaAnimator : SharedMaterialAnimator {
    protected override void Sample(float val) {
      var col = m_material.color;
      col.a = val;
      m_material.color = col;
    }
  }
}
