namespace President.Models.Skills
{
	/// <summary>
	/// 温泉のコインを変えるパッシブスキル (spa coins). A marker: indexers and lookups pick these skills out by type.
	/// </summary>
	public interface ISpaCoinPassiveSkill
	{
	}
}
