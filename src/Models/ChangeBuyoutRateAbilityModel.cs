/*
 * Area ability registered for BUYOUT_PRICE_CHANGE. It inherits every base behaviour except the
 * effect colour, which is yellow. It also exposes the public constant CHANGE_RATE for other code
 * to read.
 */
using System;


using UnityEngine;

namespace President.Models
{
    [SubClass(AreaAbilityType.BUYOUT_PRICE_CHANGE)]
    public class ChangeBuyoutRateAbilityModel : AreaAbilityModel
    {
        public const int CHANGE_RATE = 2;

        public ChangeBuyoutRateAbilityModel()
        {
        }

        public ChangeBuyoutRateAbilityModel(DateTime start, DateTime finish, RectArea area, string hash, UserModel user)
        : base(start, finish, area, hash, user)
        {
        }

        public override ColorModel effectColor
        {
            get
            {
                return new ColorModel(Color.yellow);
            }
        }
    }
}
