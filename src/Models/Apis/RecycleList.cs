/*
 * Request for the recycle list, posting the building id given to the constructor, held as an
 * XorInt.
 */
using President.Networking;

namespace President.Models.Apis
{
	//
	//リサイクル一覧取得
	//
	[EntryPoint ("/recycle/get-recycle-list")]
	public class RecycleList : Api<RecycleResponseModel>
	{
		[PostParam ("buildingId")]
		protected XorInt m_buildingId;

		public RecycleList (int buildingId)
		{
			this.m_buildingId = buildingId;
		}
	}
}
