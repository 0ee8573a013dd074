/*
 * Runs logged-in building tests that build a cheap sample building at (0, 0) and then sell it or
 * move it, flushing actions to the server. Each test calls DetectNetworkError, so any network
 * error makes Teardown fail.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using President.Models;
using President.Models.Defs;
using President.Networking;

namespace President.Tests
{
    [TestSuite("建築テスト")]
    public class BuildingTestSuite : BasicTestSuite
    {
        private StoreBuildingDef GetSample()
        {
            // The sample is the first store def with no items, required level id 1, not a road,
            // and affordable for the user; it is null when none matches.
            return Def<StoreBuildingDef>.GetAll()
                .Where(x => x.items == null && x.requiredLevel.id == 1 && !x.building.isRoad)
                .Where(x => user.IsPayable(x.GetPrice(user)))
                .FirstOrDefault();
        }

        [TestCase("建築が正しく行われる")]
        IEnumerator CreateBuilding()
        {
            DetectNetworkError();

            var store = GetSample();
            var initial = user.buildings.Count(x => x.def.id == store.building.id);

            // The building is placed at (0, 0) with an empty price, so the build does not depend
            // on the user's money.
            user.Build(PriceModel.Empty, store, 0, 0, false);
            yield return FlushActions();
        }

        [TestCase("売却")]
        IEnumerator SellBuilding()
        {
            DetectNetworkError();

            var store = GetSample();
            var initial = user.buildings.Count(x => x.def.id == store.building.id);

            user.Build(PriceModel.Empty, store, 0, 0, false);
            yield return FlushActions();

            var totalCount = user.buildings.Count();
            var building = user.buildings.FirstOrDefault(x => x.def.id == store.building.id);

            // The sale is not flushed here; BasicTestSuite.Teardown sends it.
            user.Sale(building);
        }

        [TestCase("編集")]
        IEnumerator EditBuilding()
        {
            DetectNetworkError();

            var store = GetSample();

            user.Build(PriceModel.Empty, store, 0, 0, false);
            yield return FlushActions();

            var building = user.buildings.FirstOrDefault(x => x.def.id == store.building.id);

            // The building is moved to (1, 1) with an empty price, then the edit is flushed.
            user.Modify(building, new Vector2(1, 1), true, PriceModel.Empty);

            yield return FlushActions();
        }
    }
}
