using System;
using President.Player;
using Xunit;

namespace President.Tests.Unit
{
	/// <summary>
	/// Steps of the game's code that nothing reached before, played from the Player's start as
	/// StartTests plays it (the server stand-in in process on a free port, a new user).
	/// </summary>
	public class JoinTests : IDisposable
	{
		readonly StartTests m_start = new StartTests();

		public void Dispose()
		{
			m_start.Dispose();
		}

		[Fact]
		public void TheShopButtonOpensTheShopAfterTheMissionScreenClosed()
		{
			// The mission panel shrinks into the HUD's mission button as it closes, and scales the
			// button back up after; the shop button beside it then still opens the shop.
			Assert.True(StartTests.Play(StartTests.NAME + "tap BTN_MISSION\nwait 300\nkey Escape\nwait 500\ntap BTN_BUILD\n",
				() => Scenes.CurrentMainState() == "ShopState"), "no ShopState: " + Scenes.CurrentMainState());
		}
	}
}
