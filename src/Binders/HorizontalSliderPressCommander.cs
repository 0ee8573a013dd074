/*
 * Sends the command with a null argument when the HorizontalSlider's press event fires; with no
 * slider, nothing is hooked.
 */
using UnityEngine;

namespace President.Binders
{
    public class HorizontalSliderPressCommander : Commander
    {
        private void Awake()
        {
            var slider = GetComponent<HorizontalSlider>();
            if (slider)
            {
                slider.OnPressButton += OnPress;
            }

        }

        private void OnPress()
        {
            Invoke();
        }
    }
}
