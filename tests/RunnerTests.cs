using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using President.Player;
using UnityEngine;
using Xunit;

namespace President.Tests.Unit
{
	/// <summary>
	/// The in-game test suites (src/Tests) as `Player tests` runs them: the Player's scene "tests"
	/// against the server stand-in in this process (as StartTests starts it), a new user.
	/// </summary>
	public class RunnerTests : IDisposable
	{
		readonly StartTests m_start = new StartTests();

		public RunnerTests()
		{
			// The suites wait for HttpManager to go idle; a request of an earlier test, cut off by
			// its engine's reset, would keep it busy (a new process starts with a new one).
			Singleton<HttpManager>.Reset();
		}

		public void Dispose()
		{
			m_start.Dispose();
		}

		[Fact]
		public void EverySuiteRunsToItsEndWhileMainStaysDown()
		{
			var suites = typeof(TestRunner).Assembly.GetTypes().Count(x => x.IsDefined(typeof(TestSuiteAttribute), false));
			// The runner logs a line of dashes as each suite ends.
			var log = new StringWriter();
			var writer = TextWriter.Synchronized(log);
			var text = new Func<string>(() => { lock (writer) return log.ToString(); });
			var ended = new Func<int>(() => Regex.Matches(text(), @"^\[test\] ---------\r?$", RegexOptions.Multiline).Count);
			var stderr = Console.Error;
			Console.SetError(writer);
			try
			{
				Scenes.Register();
				Application.LoadLevel(Scenes.TESTS);
				Engine.RunUntil(() => ended() == suites, 3000);
			}
			finally
			{
				Console.SetError(stderr);
			}

			Assert.True(ended() == suites, "the suites did not all end:\n" + text());
			// Main does not boot beside the runner (its boot would reload the tables under the suites).
			Assert.Null(Scenes.CurrentMainState());
			Assert.DoesNotContain(" not found", text());
			Assert.DoesNotContain("prepare failed", text());
		}
	}
}
