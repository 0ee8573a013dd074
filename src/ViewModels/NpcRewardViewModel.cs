/*
 * Exposes five fixed condition labels for display. Each read of text copies the array into a new
 * list, so callers cannot change the stored labels.
 */
using System.Collections.Generic;
using President.Models;
using System.Linq;

namespace President.ViewModels
{
	/// <summary>
	/// ミッション報酬情報の定義.
	/// </summary>
	public class NpcRewardViewModel : ViewModel
	{
		private NpcRewards m_model = new NpcRewards();

		public NpcRewardViewModel ()
		{
		}

		/// <summary>
		/// The text.
		/// </summary>
		public List<string> text{
			get{
				return m_model.condition.ToList ();
			}
		}
	}

	public class NpcRewards{
		public string[] condition = new string[5]{"COIN", "BUILDING", "POINT", "GOLD", "ITEM"};
	}
}
