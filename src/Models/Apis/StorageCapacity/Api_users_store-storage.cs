
/*
 * Two requests pay gold to raise a storage capacity, one for buildings and one for items. Both
 * reply with StorageCapacityResponseModel. Neither has a constructor, so gold is 0 until callers
 * set the public field.
 */
using UnityEngine;

using President.Networking;
using President.Models.Defs;

namespace President.Models.Apis.StorageCapacity
{
    /// <summary>
    /// 保管施設拡張API
    /// </summary>
    [EntryPoint("/users/add-building-storage-capacity")]
    public class AddBuildingStorageCapacity : Api<StorageCapacityResponseModel>
    {
        [PostParam("gold")]
        public int gold;
    }
    /// <summary>
    /// アイテム保管庫拡張API
    /// </summary>
    [EntryPoint("/users/add-item-storage-capacity")]
    public class AddItemStorageCapacity : Api<StorageCapacityResponseModel>
    {
        [PostParam("gold")]
        public int gold;
    }
}
