using System;
using President.Models;

namespace President.ViewModels
{
	/// <summary>
	/// Upgrading (smelting) an item into the next one: the evolution, whether the user can pay
	/// for it, and the result of the last try. OnEvolution is the player's request to try; from
	/// then until InitFlags the try is under way and cannot be asked again. OnClose is the
	/// player closing the panel.
	/// </summary>
	public class ItemSmeltingPanelViewModel : BasicViewModel
	{
		private UserModel m_user;

		public event Action<EvolutionModel> OnEvolution = (m) => { };
		public event Action OnClose = () => { };

		public ItemSmeltingPanelViewModel(EvolutionModel model, UserModel user)
		{
			m_user = user;
			Initialize(model);
		}

		public EvolutionModel model { get; private set; }

		/// <summary>
		/// Whether the last try succeeded.
		/// </summary>
		public bool isEvolutionResult { get; set; }

		/// <summary>
		/// A try is under way (from the request until InitFlags).
		/// </summary>
		public bool isEvolving { get; private set; }

		/// <summary>
		/// The user's coins as last read by UpdateCoin.
		/// </summary>
		public long coin { get; private set; }

		public bool canEvolution { get { return !isEvolving && model != null && model.isCanEvolution() && m_user.coin >= model.needCoin; } }

		public void Initialize(EvolutionModel model)
		{
			this.model = model;
			UpdateCoin();
		}

		/// <summary>
		/// Reads the user's coins again (after paying for a try).
		/// </summary>
		public void UpdateCoin()
		{
			coin = m_user.coin;
		}

		/// <summary>
		/// Ends the try under way: the panel takes requests again and shows no result.
		/// </summary>
		public void InitFlags()
		{
			isEvolving = false;
			isEvolutionResult = false;
		}

		/// <summary>
		/// The player asks to try the upgrade.
		/// </summary>
		public void Evolution()
		{
			if (isEvolving)
			{
				return;
			}
			isEvolving = true;
			OnEvolution(model);
		}

		public void Close()
		{
			OnClose();
		}
	}
}
