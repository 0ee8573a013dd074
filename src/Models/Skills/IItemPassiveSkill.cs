namespace President.Models.Skills
{
	/// <summary>
	/// アイテムの所持上限を変えるパッシブスキル (item capacity). A marker: indexers and lookups pick these skills out by type.
	/// </summary>
	public interface IItemPassiveSkill
	{
	}
}
