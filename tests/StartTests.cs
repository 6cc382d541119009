using System;
using System.IO;
using System.Threading;
using Android.App;
using Salad;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GinRummy.Tests
{
	public class StartTests
	{
		[Fact]
		public void LaunchingMainActivityLoadsAndShowsTheMainMenu()
		{
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory().FullName);
			Application.Start(typeof(MainActivity).Assembly);
			bool menuShown = false;
			var watcher = new Thread(() =>
			{
				for (int i = 0; i < 600 && !menuShown; i++)
				{
					Thread.Sleep(100);
					var game = GinRummyGame.Current;
					menuShown = game != null && AssetHelper.Loaded && !game.IsTransitioning && game["mainMenu"].Enabled && game["mainMenu"].Visible;
				}
				GinRummyGame.Current?.Exit();
			});
			watcher.Start();

			new MainActivity().PerformCreate(null);

			watcher.Join();
			Assert.True(menuShown);
		}
	}
}
