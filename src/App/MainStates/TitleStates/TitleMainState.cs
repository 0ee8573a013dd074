/*
 * Declares an empty title substate that has only a parameterless constructor.
 */
using UnityEngine;

namespace President.App.MainStates.TitleStates
{
public class TitleMainState : Base
{
	public TitleMainState()
	{
	}
}

}
