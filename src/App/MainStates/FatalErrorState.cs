/*
 * Fatal error state with no behaviour beyond its base state.
 */
using UnityEngine;
using President.ViewModels;

namespace President.App.MainStates
{
	public class FatalErrorState : MainStates.Base
	{
	}
}
