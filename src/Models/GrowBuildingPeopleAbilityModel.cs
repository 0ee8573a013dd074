namespace President.Models
{
    using CoreLib;
    using President.Models.Skills;
    using RO;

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
