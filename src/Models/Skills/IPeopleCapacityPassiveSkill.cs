namespace President.Models.Skills
{
	/// <summary>
	/// 人口の上限を変えるパッシブスキル (people capacity). A marker: indexers and lookups pick these skills out by type.
	/// </summary>
	public interface IPeopleCapacityPassiveSkill
	{
	}
}
