namespace President.Models.Skills
{
	/// <summary>
	/// 必要な電力を変えるパッシブスキル (electricity needed). A marker: indexers and lookups pick these skills out by type.
	/// </summary>
	public interface INeedElectricPassiveSkill
	{
	}
}
