/*
 * Passes each building addition or removal on to a position map as Mark or Unmark, and exposes
 * that map. ScoreMapIndexer fixes the map type to a calculated position map.
 */
using System;

namespace President.Models
{
	/*
	 * 指定マッパーに対して、建物情報を更新させるクソクラス*/
	public class PositionMapIndexer<T>: IUserBuildingIndexer where T : PositionMapBase<BuildingModel>
	{
		private T m_map;

		public PositionMapIndexer(T map)
		{
			m_map = map;
		}

		void IUserBuildingIndexer.Add(BuildingModel model)
		{
			m_map.Mark(model);
		}

		void IUserBuildingIndexer.Remove(BuildingModel model)
		{
			m_map.Unmark(model);
		}

		void IUserBuildingIndexer.Dispose()
		{}

		public T map
		{
			get{
				return m_map;
			}
		}
	}

	// For Inspecctor
	public class ScoreMapIndexer: PositionMapIndexer<CalculatedPositionMap<BuildingModel>>
	{
		/// <summary>
		/// The parameterless constructor always throws, so a working instance must be built with a
		/// map.
		/// </summary>
		public ScoreMapIndexer(): base(null)
		{
			throw new InvalidOperationException();
		}

		public ScoreMapIndexer(CalculatedPositionMap<BuildingModel> map): base(map)
		{
		}
	}
}
