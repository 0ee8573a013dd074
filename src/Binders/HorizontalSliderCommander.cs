/*
 * Sends each OnSlide value from the HorizontalSlider on this object as the command argument; with
 * no slider, nothing is hooked.
 */
using UnityEngine;

namespace President.Binders
{
    public class HorizontalSliderCommander : Commander
    {
        private void Awake()
        {
            var slider = GetComponent<HorizontalSlider>();
            if (slider) 
            {
                slider.OnSlide += OnSlide;
            }
            
        }

        private void OnSlide(float value)
        {
            Invoke(value);
        }
    }
}
