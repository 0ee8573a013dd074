using President.Networking;

namespace President.Models.Apis
{
	/// <summary>
	/// The player's development labs.
	/// </summary>
	[EntryPoint("/develop/get-labo-list")]
	public class DevelopLaboList : Api<BuidingLaboResponseModel>
	{
	}

	/// <summary>
	/// The buildings being developed in the labs of one building kind.
	/// </summary>
	[EntryPoint("/develop/get-develop-list")]
	public class DevelopBuildingList : Api<DevelopBuidingResponseModel>
	{
		[PostParam("buildingId")]
		protected int m_buildingId;

		public DevelopBuildingList(int buildingId)
		{
			m_buildingId = buildingId;
		}
	}

	/// <summary>
	/// Recycles one stored building of the recycle entry in the lab building.
	/// </summary>
	[EntryPoint("/recycle/execute")]
	public class RecycleExecute : Api<RecycleExecuteResponseModel>
	{
		[PostParam("hash")]
		protected string m_hash;
		[PostParam("buildingId")]
		protected int m_buildingId;
		[PostParam("level")]
		protected int m_level;

		public RecycleExecute(RecycleModel recycle, BuildingModel labo)
		{
			m_hash = labo.hash;
			m_buildingId = recycle.buildingId;
			m_level = recycle.level;
		}
	}

	/// <summary>
	/// Tries the evolution of an item in the lab building.
	/// </summary>
	[EntryPoint("/evolution/execute")]
	public class EvolutionExecute : Api<EvolutionExecuteResponseModel>
	{
		[PostParam("hash")]
		protected string m_hash;
		[PostParam("itemId")]
		protected int m_itemId;
		[PostParam("evolutionItemId")]
		protected int m_evolutionItemId;

		public EvolutionExecute(EvolutionModel evolution, BuildingModel labo)
		{
			m_hash = labo.hash;
			m_itemId = evolution.itemId;
			m_evolutionItemId = evolution.evolutionItemId;
		}
	}
}
