namespace President.Models
{
    /// <summary>
    /// Marks a skill whose effect is on particular buildings.
    /// </summary>
    public interface IHasEffectBuildingModel
    {
    }
}
