namespace President.Models.Skills
{
	/// <summary>
	/// コインの貯蔵上限を変えるパッシブスキル (coin capacity). A marker: indexers and lookups pick these skills out by type.
	/// </summary>
	public interface ICoinCapacityPassiveSkill
	{
	}
}
