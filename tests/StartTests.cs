/*
 * Checks that launching MainActivity brings up the game with its main menu, and turns off test
 * parallelization for the whole assembly.
 */
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GinRummy.Tests
{
	public class StartTests
	{
		[Fact]
		public void LaunchingMainActivityLoadsAndShowsTheMainMenu()
		{
			Assert.NotNull(App.Game);
			Assert.True(App.MenuShownAfterLaunch);
		}
	}
}
