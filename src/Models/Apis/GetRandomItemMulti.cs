/*
 * Request to the multi get-random-item entry point; the constructor takes a building parameter
 * definition and posts its Reference as buildingParamId.
 */
using President.Networking;

namespace President.Models.Apis
{
	//乱数でアイテム取得(マルチ)
	[EntryPoint( "/active-skill-multi/get-random-item" )]
	public class GetRandomItemMulti : Api<GetRandomRewardResponse>
	{
		[PostParam( "buildingParamId" )]
		public Def<President.Models.Defs.BuildingParameterDef>.Ref buildingParamId;

		public GetRandomItemMulti( President.Models.Defs.BuildingParameterDef def )
		{
			buildingParamId = def.Reference;
		}
	}
}
