using President.Networking;

namespace President.Models.Apis {
    /// <summary>
    /// Mines the given item at a building of the given owner. The subclasses name the endpoint
    /// (MiningWithGold: /mining/gold) and post these same fields.
    /// </summary>
    public class Mining : Api<MiningResponseModel> {
        [PostParam("itemId")]
        public int itemId;

        [PostParam("ownerId")]
        public int ownerId;

        [PostParam("buildingHash")]
        public string buildingHash;

        public Mining(int itemId, int ownerId, string buildingHash) {
            this.itemId = itemId;
            this.ownerId = ownerId;
            this.buildingHash = buildingHash;
        }
    }
}
