/*
 * Turns a price into display elements, one per nonzero resource, in the order coin, gold, battle
 * point, then each item. Each element carries the formatted amount, an icon and a text color, with
 * negative amounts shown in red. Elements are yielded lazily, so every enumeration rebuilds them
 * from the price as it is at that moment.
 */
using System.Collections.Generic;
using UnityEngine;
using President.Models;
using President.Views;
using PriceModel = President.Models.PriceModel;

namespace President.ViewModels
{
    public class ShootingResourceViewModel : ViewModel
    {
        private readonly President.Models.PriceModel m_price;

        public ShootingResourceViewModel(PriceModel price)
        {
            m_price = price;
        }

        public IEnumerable<ViewModel> elements
        {
            get
            {
                // Zero amounts produce no element at all. Positive coin is yellow and negative
                // coin red, so a coin value of -300 yields a red element.
                if ((long) m_price.coin != 0)
                    yield return
                        new ShootingResourceElementViewModel(NumericValueFormatter.FormatNumericSeparatorForGameUI(m_price.coin), GetCoinIcon(), (long) m_price.coin > 0 ? Color.yellow : Color.red);
                if ((int) m_price.gold != 0)
                    yield return new ShootingResourceElementViewModel(NumericValueFormatter.FormatNumericSeparatorForGameUI(m_price.gold), GetGoldIcon(), (int) m_price.gold > 0 ? Color.white : Color.red);
                if ((long) m_price.point != 0)
                    yield return new ShootingResourceElementViewModel(NumericValueFormatter.FormatNumericSeparatorForGameUI(m_price.point), GetBattlePointIcon(), (long) m_price.point > 0 ? Color.white : Color.red);
                // When items is null, only the currency entries are yielded. Each item entry uses
                // the item's own icon.
                if (m_price.items != null)
                {
                    foreach (var model in m_price.items)
                    {
                        if (model.count != 0)
                            yield return new ShootingResourceElementViewModel(NumericValueFormatter.FormatNumericSeparatorForGameUI(model.count), model.item.icon, model.count > 0
                    ? Color.white
                    : Color.red);
                    }
                }
            }
        }

        private SpriteRepresentation GetCoinIcon()
        {
            return SpriteRepresentation.UI("CB_UI_Icon_Coin02_A_001");
        }

        private SpriteRepresentation GetGoldIcon()
        {
            return SpriteRepresentation.UI("CB_UI_Icon_Cash01_A_001");
        }

        private SpriteRepresentation GetBattlePointIcon()
        {
            return SpriteRepresentation.UI("CB_UI_Icon_Bp01_A_001");
        }
    }

    /// <summary>
    /// Holds one amount, its icon and its color, none of which change after construction. textColor
    /// simply mirrors baseColor.
    /// </summary>
    internal class ShootingResourceElementViewModel : ViewModel
    {
        public ShootingResourceElementViewModel(string value, SpriteRepresentation sprite, Color textColor)
        {
            num = value;
            icon = sprite;
            baseColor = textColor;
        }

        public string num { get; private set; }

        public SpriteRepresentation icon { get; private set; }

        public Color baseColor { get; private set; }

        public Color textColor
        {
            get { return baseColor; }
        }
    }
}
