/*
 * Pushes a bound float into the HorizontalSlider on this object and, when m_maxValue names a path,
 * its bound maximum as well.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace President.Binders
{
    public class HorizontalSliderBinder : Binder
    {
        [SerializeField]
        protected string m_targetPath;

        [SerializeField]
        protected string m_maxValue;

        HorizontalSlider m_slider;

        public override IEnumerable<string> GetTargets()
        {
            yield return m_targetPath;
        }

        protected override void AwakeImpl()
        {
            m_slider = GetComponent<HorizontalSlider>();
        }

        public override void Refresh()
        {
            // Without a HorizontalSlider found at Awake, the refresh does nothing.
            if (m_slider == null)
                return;
            float val = GetValue<float>(m_targetPath);
            // The value is set before the maximum on every refresh.
            m_slider.SetValue(val);

            // A null or empty m_maxValue leaves the slider's maximum untouched.
            if (!string.IsNullOrEmpty(m_maxValue))
            {
                float maxVal = GetValue<float>(m_maxValue);
                m_slider.SetMaxValue(maxVal);
            }
        }
    }
}
