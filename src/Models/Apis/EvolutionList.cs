/*
 * Request for the evolution list, posting the building id given to the constructor, held as an
 * XorInt.
 */
using President.Networking;

namespace President.Models.Apis
{
	//
	//進化一覧取得
	//
	[EntryPoint ("/evolution/get-evolution-list")]
	public class EvolutionList : Api<EvolutionResponseModel>
	{
		[PostParam ("buildingId")]
		protected XorInt m_buildingId;

		public EvolutionList (int buildingId)
		{
			this.m_buildingId = buildingId;
		}
	}
}
