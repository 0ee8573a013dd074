/*
 * Colors the shared material by blending from m_colorFrom to m_colorTo, with the curve value as
 * the blend factor.
 */
using UnityEngine;

namespace President.SharedMaterialAnimators {
  public class ColorAnimator : SharedMaterialAnimator {
    [SerializeField]
    private  Color m_colorFrom;
    [SerializeField]
    private  Color m_colorTo;

    protected override void Sample(float val) {
      // Color.Lerp clamps val to 0..1, so curve values outside that range hold the end colors.
      m_material.color = Color.Lerp(m_colorFrom, m_colorTo, val);
    }
  }
}
