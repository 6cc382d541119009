using System;
using System.Collections.Concurrent;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using Android.App;
using Microsoft.Xna.Framework;
using Salad;

namespace GinRummy.Tests
{
	/// <summary>
	/// Launches the app once per test run through MainActivity, as the host does, on a thread of
	/// its own, and runs test steps on the game's thread between two updates.
	/// </summary>
	public static class App
	{
		static readonly Lazy<GinRummyGame> launched = new Lazy<GinRummyGame>(Launch);
		static readonly ConcurrentQueue<Action> steps = new ConcurrentQueue<Action>();
		public static bool MenuShownAfterLaunch;
		public static MainActivity Activity;

		public static GinRummyGame Game => launched.Value;

		/// <summary>
		/// Settings are saved under a folder of the test run's own.
		/// </summary>
		[ModuleInitializer]
		internal static void UseOwnDataFolder() => Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory().FullName);

		static GinRummyGame Launch()
		{
			Application.Start(typeof(MainActivity).Assembly);
			Activity = new MainActivity();
			new Thread(() => Activity.PerformCreate(null)) { IsBackground = true }.Start();
			for (int i = 0; i < 600 && !MenuShownAfterLaunch; i++)
			{
				Thread.Sleep(100);
				var game = GinRummyGame.Current;
				MenuShownAfterLaunch = game != null && AssetHelper.Loaded && !game.IsTransitioning && game["mainMenu"].Enabled && game["mainMenu"].Visible;
			}
			GinRummyGame.Current.Components.Add(new Driver(GinRummyGame.Current));
			return GinRummyGame.Current;
		}

		/// <summary>
		/// Runs the step on the game's thread and returns its result.
		/// </summary>
		public static T Run<T>(Func<T> step)
		{
			_ = Game;
			T result = default;
			Exception error = null;
			using (var done = new ManualResetEventSlim())
			{
				steps.Enqueue(() =>
				{
					try { result = step(); }
					catch (Exception e) { error = e; }
					done.Set();
				});
				if (!done.Wait(TimeSpan.FromSeconds(30)))
					throw new TimeoutException("the game did not run the step");
			}
			if (error != null)
				throw new Exception("step failed", error);
			return result;
		}

		public static void Run(Action step) => Run(() => { step(); return 0; });

		/// <summary>
		/// Lets the game run until the condition holds on its thread (animations, transitions).
		/// </summary>
		public static bool WaitUntil(Func<bool> condition, int seconds = 20)
		{
			for (int i = 0; i < seconds * 20; i++)
			{
				if (Run(condition))
					return true;
				Thread.Sleep(50);
			}
			return false;
		}

		/// <summary>
		/// What the action prints (the stand-ins print what Android would show or log).
		/// </summary>
		public static string Output(Action action)
		{
			var output = new StringWriter();
			var console = Console.Out;
			Console.SetOut(output);
			try
			{
				action();
			}
			finally
			{
				Console.SetOut(console);
			}
			return output.ToString();
		}

		class Driver : GameComponent
		{
			public Driver(Game game) : base(game) { }

			public override void Update(GameTime gameTime)
			{
				while (steps.TryDequeue(out var step))
					step();
			}
		}
	}
}
