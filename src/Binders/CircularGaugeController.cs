/*
 * Animates a two-layer gauge toward the ratio of two bound integers. Refresh reads the current and
 * maximum values, skips unchanged pairs and a zero maximum, then starts an iTween value tween
 * named "gauge" from the present fill to cur/max. Each tween step calls UpdateValue, whose setter
 * clamps the fill and writes texture offset and colour to both materials. AwakeImpl has to run
 * before any refresh, because it creates the private material copies that the setter writes to.
 */
using System.Collections.Generic;
using UnityEngine;
using President;
using President.Grid;
using President.Models;
using President.Models.Defs;

namespace President.Binders
{
    public class CircularGaugeController : Binder
    {
        [SerializeField]
        private string m_prop;
        [SerializeField]
        private string m_maxProp;
        [SerializeField]
        private GameObject m_gauge;
        [SerializeField]
        private GameObject m_bottomGauge;

        [SerializeField]
        private Color m_fgColorFill;
        [SerializeField]
        private Color m_fgColorEmpty;
        [SerializeField]
        private Color m_bgColorFill;
        [SerializeField]
        private Color m_bgColorEmpty;

        private Material m_mat;
        private Material m_bottomMat;

        /// <summary>
        /// Last current and maximum values read, so a repeated pair does not restart the tween; -1
        /// ensures the first read always counts as a change.
        /// </summary>
        int m_last1 = -1;
        int m_last2 = -1;

        public override IEnumerable<string> GetTargets()
        {
            yield return m_prop;
            yield return m_maxProp;
        }

        private float _val = 0;
        private float val
        {
            get
            {
                return _val;
            }
            set
            {
                _val = Mathf.Clamp(value, 0f, 1f);
                // The offset runs from 1 at an empty gauge to 0.5 at a full one; for example, a
                // fill of 0.4 gives 0.8.
                m_mat.mainTextureOffset = new Vector2(1 - _val * 0.5f, 0f);
                m_bottomMat.mainTextureOffset = new Vector2(1 - _val * 0.5f, 0f);

                m_mat.color = InterpColor(_val, m_fgColorFill, m_fgColorEmpty);
                m_bottomMat.color = InterpColor(_val, m_bgColorFill, m_bgColorEmpty);
            }
        }

        private Color InterpColor(float val,Color fill,Color empty)
        {
            // Any fill under 0.1 uses the empty colour, so 0.05 switches to it and 0.1 keeps the
            // fill colour.
            if (val < 0.1f)
                return empty;

            return fill;
        }

        protected override void AwakeImpl()
        {
            // Each renderer gets its own copy of its shared material, so offset and colour changes
            // stay off other renderers that use the same asset.
            m_mat = new Material(m_gauge.renderer.sharedMaterial);
            m_gauge.renderer.sharedMaterial = m_mat;
            m_bottomMat = new Material(m_bottomGauge.renderer.sharedMaterial);
            m_bottomGauge.renderer.sharedMaterial = m_bottomMat;

        }

        public override void Refresh()
        {
            UpdateGauge();
        }

        void UpdateGauge()
        {
            int cur = GetValue<int>(m_prop);
            int max = GetValue<int>(m_maxProp);

            if (m_last1 == cur && m_last2 == max)
                return;

            m_last1 = cur;
            m_last2 = max;

            // The pair is already cached, so a zero maximum leaves the gauge where it was until
            // either value changes.
            if (max == 0)
                return;

            float goal = cur / (float)max;

            // Stopping the running tween first keeps two tweens from writing the fill at once.
            iTween.StopByName(gameObject, "gauge");
            // Duration is three seconds per full range; moving from 0.2 to 0.8 takes 0.6 × 3 = 1.8
            // seconds.
            float time = Mathf.Abs(goal-val);
            iTween.ValueTo(gameObject, iTween.Hash(
                    "from",val,
                    "to", goal,
                    "time", time*3,
                    "onupdate", "UpdateValue",
                    "name","gauge"));
        }

        /// <summary>
        /// iTween reaches this by the name given in "onupdate", so renaming it breaks the
        /// animation.
        /// </summary>
        private void UpdateValue(float f)
        {
            val = f;
        }
    }
}
