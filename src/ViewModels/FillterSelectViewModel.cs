/*
 * Turns a filter choice, passed in as a numeric string, into a FillterSelectType. The choice is
 * stored on the current session, and then OnSelect is invoked so listeners can react.
 */
using System;
using President.Models;
using President.Models.Defs;
using UnityEngine;

namespace President.ViewModels
{
    public class FillterSelectViewModel :BasicViewModel
    {
        private static Action OnSelectStatic;
        /// <summary>
        /// Defaults to an empty delegate, so OnSelectFillter can invoke it when no listener has
        /// been attached.
        /// </summary>
        public Action OnSelect = ()=>{};

        public FillterSelectViewModel()
        {
        }

        protected void OnSelectFillter(string param) 
        {
            // For example, "3" becomes COMMERCE. int.Parse throws on text that is not an integer.
            // The cast does not check the range, so "12" would be stored as an undefined value.
            FillterSelectType type = (FillterSelectType)int.Parse(param);

            Session.current.fillterType = type;

            OnSelect();
        }

        /// <summary>
        /// Values start at 1 and correspond to the numeric strings that OnSelectFillter parses.
        /// </summary>
        public enum FillterSelectType
        {
            ALL = 1,                    //全て
            HOUSE = 2,                  //住宅
            COMMERCE = 3,               //商業
            PRODUCTION = 4,             //工業
            PARK = 5,                   //緑地
            PUBLIC = 6,                 //公共施設
            ELECTRICITY_WATER = 7,      //電気・水道
            ROAD_RAILWAY = 8,           //道路・鉄道
            PREVENTION = 9,             //防犯・防火
            OTHER = 10,                 //その他
         };
   }
}
