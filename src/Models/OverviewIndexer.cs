/*
 * Keeps running totals of electricity and water supply and demand, road count, road and non-road
 * area and flag buildings over the buildings reported to it. Add and Remove both go through Apply
 * with +1 or -1, so a removal undoes an addition only if the building returns the same values both
 * times.
 */
namespace President.Models
{
	/**
	 * おおまかな概観
	 */
	public class OverviewIndexer: IUserBuildingIndexer
	{
		// 生産
		public float supplyingElectricity { get; private set; }
		public float supplyingWater { get; private set; }
		// 消費
		public float demandingElectricity { get; private set; }
		public float demandingWater { get; private set; }
		// その他
		public int roadsCount { get; private set; }
		public int roadArea { get; private set; }
		public int notRoadArea { get; private set; }
		public int flagCount { get; private set; }
		public float roadRate
		{
			get
			{
				// With no non-road area the ratio is reported as 1 instead of dividing by zero.
				if(notRoadArea == 0){
					return 1;
				}
				else{
					// For example, 30 road area against 60 non-road area gives 0.5.
					return (float)roadArea / notRoadArea;
				}
			}
		}

		public OverviewIndexer(){}

		void IUserBuildingIndexer.Add(BuildingModel model)
		{
			Apply(model, +1);
		}

		void IUserBuildingIndexer.Remove(BuildingModel model)
		{
			Apply(model, -1);
		}

		void IUserBuildingIndexer.Dispose()
		{
		}

		private void Apply(BuildingModel model, int dir)
		{
			supplyingElectricity += dir * model.GetElectricity();
			supplyingWater += dir * model.GetWater();
			demandingElectricity += dir * model.GetNeedElectricity();
			demandingWater += dir * model.GetNeedWater();
			// The 0 or 1 factor limits each line to roads or non-roads, and the area lines scale
			// by the area count, so a road with 4 area entries moves roadArea by 4.
			roadsCount += dir * (model.IsRoad() ? 1 : 0);
			roadArea += dir * (model.IsRoad() ? 1 : 0) * model.GetArea().Count;
			notRoadArea += dir * (model.IsRoad() ? 0 : 1) * model.GetArea().Count;
			flagCount += dir * (model.def.type.isFlag ? 1 : 0);	// flag建物検索に仮対応
		}
	}
}
