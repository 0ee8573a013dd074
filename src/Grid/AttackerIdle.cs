/*
 * Entering this state only plays the idle animation and skips base EnterImpl.
 */
using UnityEngine;
using President.Models;

namespace President.Grid
{
	public class AttackerIdle : AttackerState
	{
		protected override void EnterImpl()
		{
			manager.Animate("idle");
		}
	}
}
