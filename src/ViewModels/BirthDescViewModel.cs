/*
 * Holds the next and close commands for the birth description screen.
 */
using UnityEngine;

namespace President.ViewModels
{
	public class BirthDescViewModel : ViewModel
	{
		public Command OnNext;
		public Command OnClose;
	}
}
