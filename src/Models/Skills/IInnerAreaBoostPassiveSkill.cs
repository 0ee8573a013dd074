namespace President.Models.Skills
{
	/// <summary>
	/// 内部エリアをブーストするパッシブスキル (inner area boost). A marker: indexers and lookups pick these skills out by type.
	/// </summary>
	public interface IInnerAreaBoostPassiveSkill
	{
	}
}
