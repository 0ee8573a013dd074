namespace President.Models.Defs
{
	/// <summary>
	/// The type rows that the recommended deck (DeckExtensions.SelectRecomend) orders by. The
	/// master data has one type per buildingTypeId, so kinds that share a type share its row:
	/// shops and restaurants are commerce, clinics, hotels, schools, police and incinerators are
	/// public, power plants and their parts are electricity.
	/// </summary>
	public partial class BuildingTypeDef
	{
		public static BuildingTypeDef Restaurant => Get((int)buildingTypeId.COMMERCE);
		public static BuildingTypeDef Shop => Get((int)buildingTypeId.COMMERCE);
		public static BuildingTypeDef Park => Get((int)buildingTypeId.PARK);
		public static BuildingTypeDef Clinic => Get((int)buildingTypeId.PUBLIC);
		public static BuildingTypeDef Hotel => Get((int)buildingTypeId.PUBLIC);
		public static BuildingTypeDef School => Get((int)buildingTypeId.PUBLIC);
		public static BuildingTypeDef Police => Get((int)buildingTypeId.PUBLIC);
		public static BuildingTypeDef WaterPurifier => Get((int)buildingTypeId.WATAR);
		public static BuildingTypeDef Incinerator => Get((int)buildingTypeId.PUBLIC);
		public static BuildingTypeDef PowerPlant => Get((int)buildingTypeId.ELECTRICITY);
		public static BuildingTypeDef PowerPlantParts => Get((int)buildingTypeId.ELECTRICITY);
	}
}
