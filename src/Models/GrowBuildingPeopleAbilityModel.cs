namespace President.Models
{
    using President.Models.Skills;

    /// <summary>
    /// 建物の人を指定量増加させるアビリティモデル
    /// </summary>
    [SubClassAttribute(BuildingAbilityType.GROW_BUILDING_PEOPLE)]
    public class GrowBuildingPeopleAbilityModel : GrowBuildingAbilityModel
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GrowBuildingPeopleAbilityModel()
        {
        }
    }
}
