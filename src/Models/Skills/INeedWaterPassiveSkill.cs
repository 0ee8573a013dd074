namespace President.Models.Skills
{
	/// <summary>
	/// 必要な水を変えるパッシブスキル (water needed). A marker: indexers and lookups pick these skills out by type.
	/// </summary>
	public interface INeedWaterPassiveSkill
	{
	}
}
