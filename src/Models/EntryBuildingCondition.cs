/*
 * Yes-or-no mission condition: progress is 1 when any of the user's buildings of the configured
 * definition has an area contained in the user's buildable area, else 0. It also deserializes its
 * own fields explicitly.
 */
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using President.Models.Defs;
using UnityEngine;
using Message;

namespace President.Models
{
    /// <summary>
    /// 指定したビルが拡張予定地にあるかどうか
    /// </summary>
    [SubClass(ConditionType.ENTRY_BUILDING), StaticSerializable]
    public class EntryBuildingCondition : BuildingCondition, IStaticSerializable
    {
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            // ObjSerializer fills this instance's fields from the given dictionary.
            ObjSerializer.DeserializeFields(ctx, this, dic);
        }

        /// <summary>
        /// 現在達成度を取得します.
        /// </summary>
        public override long GetCurrentValue(UserModel user)
        {
            // Each building's area is tested with buildableArea.Contains; no match, or no
            // buildings at all, yields 0.
            return user.buildings.Gets(building).Any(x => user.buildings.buildableArea.Contains(x.GetArea())) ? 1 : 0;
        }
    }
}
