using UnityEngine;

namespace President.ViewModels {
	/// <summary>
	/// Keypad for typing a party number. The digit, clear and forward commands do nothing until the
	/// owning screen replaces them.
	/// </summary>
	public class BattleInputNumberViewModel : BasicViewModel {

		/// <summary>
		/// 戻る
		/// </summary>
		public Command OnForward = () => { };

		/// <summary>
		/// クリア
		/// </summary>
		public Command OnClear = () => { };

		/// <summary>
		/// 1
		/// </summary>
		public Command OnOne = () => { };

		/// <summary>
		/// 2
		/// </summary>
		public Command OnTwo = () => { };

		/// <summary>
		/// 3
		/// </summary>
		public Command OnThree = () => { };

		/// <summary>
		/// 4
		/// </summary>
		public Command OnFour = () => { };

		/// <summary>
		/// 5
		/// </summary>
		public Command OnFive = () => { };

		/// <summary>
		/// 6
		/// </summary>
		public Command OnSix = () => { };

		/// <summary>
		/// 7
		/// </summary>
		public Command OnSeven = () => { };

		/// <summary>
		/// 8
		/// </summary>
		public Command OnEight = () => { };

		/// <summary>
		/// 9
		/// </summary>
		public Command OnNine = () => { };

		/// <summary>
		/// 0
		/// </summary>
		public Command OnZero = () => { };

		/// <summary>
		/// Kept as text, so the digits stay exactly as entered, including any leading zeros.
		/// </summary>
		public string partyNumber { get; set; }

	}

}
