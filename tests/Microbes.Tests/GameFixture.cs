using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Selvavan.Microbes.Tests
{
    /// <summary>
    /// Tests that need the running game: they share one Microbes and run after the parallel tests.
    /// </summary>
    [CollectionDefinition("Game", DisableParallelization = true)]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }

    /// <summary>
    /// One Microbes game running its own loop on a thread of its own; the tests hand it work that
    /// runs between its frames. Needs a display and audio (README's test command).
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        private readonly BlockingCollection<Action> _work = new BlockingCollection<Action>();
        private readonly Thread _thread;

        public GameFixture()
        {
            // Saved progress and options start empty, in a folder of the tests' own.
            Environment.SetEnvironmentVariable("MICROBES_STORAGE", Path.Combine(Path.GetTempPath(), "microbes-game-" + Guid.NewGuid().ToString("N")));
            Microbes game = null;
            _thread = new Thread(() =>
            {
                using (game = new Microbes())
                {
                    game.Components.Add(new Driver(game, _work));
                    game.Run();
                }
            });
            _thread.Start();
            Run(() => { });
            Game = game;
        }

        public Microbes Game { get; private set; }

        /// <summary>
        /// Runs the action on the game's thread between two frames and waits for it.
        /// </summary>
        public void Run(Action action)
        {
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                _work.Add(() =>
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    done.Set();
                });
                Assert.True(done.Wait(TimeSpan.FromMinutes(1)), "the game stopped running frames");
            }
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>
        /// Checks the condition once a frame until it holds, or fails after the given time.
        /// </summary>
        public void RunUntil(Func<bool> condition, int seconds = 60)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            bool holds = false;
            while (!holds && DateTime.Now < end)
                Run(() => holds = condition());
            Assert.True(holds, "not reached within " + seconds + " s");
        }

        /// <summary>
        /// The screen of the given type that the screen manager holds, or null.
        /// </summary>
        public T Screen<T>() where T : GameScreen
        {
            return Microbes.ScreenManager.GetScreens().OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// The screen of the given type that is receiving input, once there is one.
        /// </summary>
        public T WaitFor<T>() where T : GameScreen
        {
            T screen = null;
            RunUntil(() => (screen = Microbes.ScreenManager.GetScreens().OfType<T>().FirstOrDefault(s => s.IsActive)) != null);
            return screen;
        }

        /// <summary>
        /// Hands the screen a press of each key in turn, each once the screen receives input.
        /// </summary>
        public void Press(GameScreen screen, params Keys[] keys)
        {
            foreach (Keys key in keys)
            {
                RunUntil(() => screen.IsActive);
                Run(() => screen.HandleInput(Pressed(key)));
            }
        }

        /// <summary>
        /// Input in which the key has just gone down.
        /// </summary>
        public static InputState Pressed(Keys key)
        {
            var input = new InputState();
            input.currentKeyboardStates[0] = new KeyboardState(key);
            return input;
        }

        /// <summary>
        /// Passes the title screen with Enter, as a player starts, and waits for the main menu it
        /// opens once saved data is loaded. Once the game's own title has been passed, a new one is
        /// put up as the game puts up its first.
        /// </summary>
        internal MainMenuScreen MainMenu()
        {
            TitleScreen title = null;
            Run(() =>
            {
                title = Screen<TitleScreen>();
                if (title == null)
                {
                    title = new TitleScreen();
                    Microbes.ScreenManager.AddScreen(title, null);
                }
            });

            // Enter is ignored until the title has shown for its minimum time.
            RunUntil(() => title.HandleInput(Pressed(Keys.Enter)));
            return WaitFor<MainMenuScreen>();
        }

        /// <summary>
        /// Starts the level from the main menu as Play does, and begins play on its start screen.
        /// </summary>
        internal GameplayScreen StartLevel(Level level)
        {
            MainMenu();
            Run(() => LoadingScreen.Load(Microbes.ScreenManager, true, PlayerIndex.One, new GameplayScreen(level)));
            Press(WaitFor<LevelStartScreen>(), Keys.Enter);
            GameplayScreen screen = WaitFor<GameplayScreen>();
            RunUntil(() => screen.ScreenState == ScreenState.Active);
            return screen;
        }

        /// <summary>
        /// Takes every screen off, so the next test starts from a title of its own.
        /// </summary>
        public void Clear()
        {
            Run(() =>
            {
                foreach (GameScreen screen in Microbes.ScreenManager.GetScreens())
                    Microbes.ScreenManager.RemoveScreen(screen);
            });
        }

        public void Dispose()
        {
            Run(() => Game.Exit());
            _thread.Join();
        }

        /// <summary>
        /// Runs the tests' work on each update of the game.
        /// </summary>
        private sealed class Driver : GameComponent
        {
            private readonly BlockingCollection<Action> _work;

            public Driver(Game game, BlockingCollection<Action> work) : base(game)
            {
                _work = work;
            }

            public override void Update(GameTime gameTime)
            {
                Action action;
                while (_work.TryTake(out action))
                    action();
            }
        }
    }
}
