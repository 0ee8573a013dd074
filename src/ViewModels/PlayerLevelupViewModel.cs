using President.Models.Defs;

namespace President.ViewModels
{
	/// <summary>
	/// The city's level-up screen: the level reached, the people it counts and its message.
	/// </summary>
	public class PlayerLevelupViewModel : BasicViewModel
	{
		public PlayerLevelupViewModel(LevelDef level)
		{
			this.level = level;
		}

		public LevelDef level { get; private set; }

		public int levelValue { get { return level.value; } }

		public long people { get { return level.people; } }

		public string message { get { return level.message; } }
	}
}
