namespace President.Models.Defs
{
	/// <summary>
	/// A building that belongs to an area (master data row). The client reads no column of it;
	/// the type exists so the row kind has its name among the Def types.
	/// </summary>
	public class AreaBuildingDef : Def<AreaBuildingDef>
	{
	}
}
