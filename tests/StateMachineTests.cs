using System.Collections.Generic;
using President.Networking;
using UnityEngine;
using Xunit;

namespace President.Tests.Unit
{
	/// <summary>
	/// The State&lt;T&gt; machine of a real owner, MultiPlayManager (its Awake enters InitialState,
	/// Release goes back to it). A switch makes and prepares the next state, then the current
	/// state leaves (LeaveImpl), and only then the next one enters (EnterImpl), already current.
	/// </summary>
	public class StateMachineTests
	{
		static readonly List<string> s_log = new List<string>();

		public class Recording : President.Networking.MultiPlayManagerStates.Base
		{
			protected override void EnterImpl()
			{
				s_log.Add("enter " + GetType().Name + (isActiveState ? "" : " (not current)"));
			}

			protected override void LeaveImpl()
			{
				s_log.Add("leave " + GetType().Name);
			}
		}

		public class First : Recording
		{
		}

		public class Second : Recording
		{
		}

		[Fact]
		public void TheOldStateLeavesBeforeTheNewOneEnters()
		{
			s_log.Clear();
			var manager = new GameObject("MultiPlayManager").AddComponent<MultiPlayManager>();

			var first = manager.State().Enter<First>(s => s_log.Add("init First"));
			var second = first.Enter<Second>(s => s_log.Add("init Second"));
			manager.Release(false);

			Assert.Equal(new[] {
				"init First", "enter First",
				"init Second", "leave First", "enter Second",
				"leave Second",
			}, s_log);
			Assert.IsType<President.Networking.MultiPlayManagerStates.InitialState>(manager.GetCurrentState());
			Assert.False(first.enabled);
			Assert.False(second.enabled);
		}
	}
}
