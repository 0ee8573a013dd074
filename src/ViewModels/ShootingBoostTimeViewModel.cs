/*
 * Presents a shooting time boost as a single resource element built from the stored duration.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using President.Models;
namespace President.ViewModels
{
    public class ShootingBoostTimeViewModel : ViewModel
    {
        readonly TimeSpan m_span;


        public ShootingBoostTimeViewModel (TimeSpan span)
        {
            m_span = span;
        }

        public IEnumerable<ViewModel> elements {
            get {
                // Yields exactly one element: the span formatted by LanguageHelper with argument
                // 3, prefixed by a plus sign and paired with a time icon.
                yield return new ShootingResourceElementViewModel ("+" + LanguageHelper.FormatTimeSpan(m_span, 3), SpriteRepresentation.UI ("CB_UI_Icon_Time02_A_001"), Color.white);
            }
        }

    }

}
