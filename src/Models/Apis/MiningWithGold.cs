/*
 * Binds the inherited Mining request, built from an item id, an owner id and a building hash, to
 * /mining/gold.
 */
using President.Networking;

namespace President.Models.Apis {
    /// <summary>
    /// 指定したアイテムをマイニングする
    /// </summary>
    [EntryPoint("/mining/gold")]
    public class MiningWithGold:Mining {
        public MiningWithGold(int itemId, int ownerId, string buildingHash):base(itemId, ownerId, buildingHash) {
        }
    }

}
