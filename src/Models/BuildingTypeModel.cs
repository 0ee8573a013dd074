namespace President.Models
{
    /// <summary>
    /// Ids of the building types (BuildingTypeDef rows) the client picks out by id.
    /// ROAD, SHIP, TRAIN, RAIL and CHRISTMAS (5, 6, 7, 24, 1001) are the types that area building
    /// restrictions never apply to (Session.IsPlacableImpl), and RAIL (24) is one of the two
    /// railroad types whose connected stations are affected with them (BuildingModel). Type 1 is
    /// always placeable in a commercial inner area (AreaModel), so it is the commerce type.
    /// </summary>
    public static class BuildingTypeModel
    {
        public const int COMMERCE_ID = 1;
        public const int HOUSE_ID = 2;
        public const int PRODUCTION_ID = 3;
        public const int PUBLIC_ID = 4;
        public const int ROAD_ID = 5;
        public const int SHIP_ID = 6;
        public const int TRAIN_ID = 7;
        public const int ELECTRICITY_ID = 8;
        public const int WATER_ID = 9;
        public const int PARK_ID = 10;
        public const int PREVENTION_ID = 11;
        public const int RAIL_ID = 24;
        public const int CHRISTMAS_ID = 1001;
    }
}
