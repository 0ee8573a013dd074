/// <summary>
/// An achievement the player has reached: its id on the server, its key on the platform's
/// achievement service, and whether the server already knows it was unlocked there.
/// </summary>
public class AchievementModel
{
	[President.SerializableField("id")]
	protected int m_id;

	[President.SerializableField("key", "プラットフォームのアチーブメントID")]
	protected string m_key;

	[President.SerializableField("depositCompleted", "解除を登録済みか"), President.Optional]
	protected bool m_depositCompleted;

	public int id { get { return m_id; } }

	public string key { get { return m_key; } }

	public bool depositCompleted { get { return m_depositCompleted; } }
}
