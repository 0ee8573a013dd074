/*
 * Sends the command with a null argument when the HorizontalSlider's release event fires; with no
 * slider, nothing is hooked.
 */
using UnityEngine;

namespace President.Binders
{
    public class HorizontalSliderReleaseCommander : Commander
    {
        private void Awake()
        {
            var slider = GetComponent<HorizontalSlider>();
            if (slider)
            {
                slider.OnReleaseButton += OnRelease;
            }

        }

        private void OnRelease()
        {
            Invoke();
        }
    }
}
