/*
 * Area ability registered for METEORITE. It is drawn red and shows a progress bar. When deleted,
 * it passes itself to the given user's AreaMeteorite.
 */
using System;


using UnityEngine;

namespace President.Models
{
    [SubClass(AreaAbilityType.METEORITE)]
    public class MeteoriteAbilityModel : AreaAbilityModel
    {
        public MeteoriteAbilityModel()
        {
        }

        public MeteoriteAbilityModel(DateTime start, DateTime finish, RectArea area, string hash, UserModel user)
        : base(start, finish, area, hash, user)
        {
        }

        public override ColorModel effectColor
        {
            get
            {
                return new ColorModel(Color.red);
            }
        }

        public override bool showProgressBar
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// user must be non-null; the user applies the meteorite effect.
        /// </summary>
        public override void DeleteInvoke(UserModel user)
        {
            user.AreaMeteorite(this);
        }
    }
}
