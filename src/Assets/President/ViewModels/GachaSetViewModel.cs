/*
 * Presents one prize set of a gacha: its background image, description text and placement, date
 * range and a fixed grid of prize slots. It also flags which of three grid layouts fits the number
 * of prizes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using President;
using President.Models.Defs;
using President.Models;
using President.ViewModels;

namespace Assets.President.ViewModels
{
    public class GachaSetViewModel : ViewModel
    {
        public List<GachaItemViewModel> items { get; set; }

        GachaItemSetModel m_model;

        public GachaSetViewModel( GachaItemSetModel model)
        {
            m_model = model;

            items = new List<GachaItemViewModel>( 12);
            // Always makes 18 slots. Indices past the model's prize count get an empty slot, and
            // prizes past index 17 get none.
            for (int i = 0; i < 18; ++i)
            {
                GachaItemViewModel gachaItem = new GachaItemViewModel( this, model.items.Count <= i ? null : model.items[i]);
                items.Add(gachaItem);
            }
        }

        public SpriteRepresentation backImage { get { return SpriteRepresentation.Common( m_model.filename); } }
        public string description { get { return m_model.description; } }
        public Vector3 descriptionPos { get { return m_model.descriptionPos; } }
        public Vector3 descriptionScale { get { return m_model.descriptionScale; } }
        public string startDate { get { return LanguageHelper.FormatDateTimeSort(m_model.startDateTime); } }
        public string endDate { get { return LanguageHelper.FormatDateTimeSort(m_model.endDateTime); } }

        public int itemCount { get { return m_model.items.Count; } }
        /// <summary>
        /// Exactly one layout flag is true for any count: up to 6 selects item6, 7 to 12 selects
        /// item12, and above 12 selects item18, so 9 prizes gives item12.
        /// </summary>
        public bool item6 { get { return m_model.items.Count <= 6; } }
        public bool item12 { get { return !item6 && !(m_model.items.Count > 12); } }
        public bool item18 { get { return m_model.items.Count > 12; } }
    }
}
