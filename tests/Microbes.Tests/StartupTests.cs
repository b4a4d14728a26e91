using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Xunit;

namespace Selvavan.Microbes.Tests
{
    /// <summary>
    /// Starts the game's own Microbes with its built content. Needs a display: run under
    /// xvfb-run with SDL_VIDEO_X11_VISUALID and ALSOFT_DRIVERS set as README's commands do.
    /// </summary>
    [Collection("Game statics")]
    public class StartupTests : IDisposable
    {
        private const uint SDL_KEYDOWN = 0x300;
        private const uint SDL_KEYUP = 0x301;
        private const int SDLK_RETURN = 13;
        private const int SDL_SCANCODE_RETURN = 40;

        private readonly string _root = Path.Combine(Path.GetTempPath(), "microbes-startup-" + Guid.NewGuid().ToString("N"));

        public StartupTests()
        {
            Environment.SetEnvironmentVariable("MICROBES_STORAGE", _root);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("MICROBES_STORAGE", null);
            if (Directory.Exists(_root))
            {
                Directory.Delete(_root, true);
            }
        }

        /// <summary>
        /// The title screen comes up first; Enter, pressed through SDL as a keyboard would, leads
        /// through the load of saved data to the main menu over the menu backdrop.
        /// </summary>
        [Fact]
        public void TitleScreenThenEnterBringsUpTheMainMenu()
        {
            bool sawTitleFirst = false;
            bool sawMenu = false;
            bool backdropUnderMenu = false;

            // On the test games' thread, where MonoGame keeps its UI thread and GL context.
            GameThread.Run(() =>
            {
                using (var game = new Microbes())
                {
                    game.Components.Add(new Driver(game, screens =>
                    {
                        if (!sawTitleFirst && screens.Length > 0)
                        {
                            sawTitleFirst = screens.All(s => s is TitleScreen);
                        }

                        // The menu counts once it is on top and the load of saved data has finished.
                        var top = screens.LastOrDefault();
                        sawMenu = top is MainMenuScreen && top.ScreenState == ScreenState.Active;
                        backdropUnderMenu = sawMenu && screens.Any(s => s is BackgroundScreen);
                        return sawMenu;
                    }));

                    game.Run();
                }
            });

            Assert.True(sawTitleFirst, "the title screen was not the first screen up");
            Assert.True(sawMenu, "the main menu did not come up");
            Assert.True(backdropUnderMenu, "the menu backdrop was not under the main menu");
        }

        /// <summary>
        /// Each frame asks the check, holds Enter down for 5 of every 20 frames while the title is
        /// on top, and ends the game when the check passes or after two minutes.
        /// </summary>
        private sealed class Driver : GameComponent
        {
            private readonly Func<GameScreen[], bool> _check;
            private readonly Stopwatch _clock = Stopwatch.StartNew();
            private int _frame;
            private bool _enterDown;

            public Driver(Game game, Func<GameScreen[], bool> check) : base(game)
            {
                _check = check;
            }

            public override void Update(GameTime gameTime)
            {
                var screens = Microbes.ScreenManager.GetScreens();
                if (_check(screens) || _clock.Elapsed > TimeSpan.FromMinutes(2))
                {
                    Game.Exit();
                    return;
                }

                bool press = screens.LastOrDefault() is TitleScreen && _frame++ % 20 < 5;
                if (press != _enterDown)
                {
                    var key = new SdlKeyboardEvent
                    {
                        Type = press ? SDL_KEYDOWN : SDL_KEYUP,
                        State = (byte)(press ? 1 : 0),
                        Scancode = SDL_SCANCODE_RETURN,
                        Sym = SDLK_RETURN
                    };
                    Assert.Equal(1, SDL_PushEvent(ref key));
                    _enterDown = press;
                }
            }
        }

        /// <summary>
        /// SDL_KeyboardEvent inside the 56-byte SDL_Event union.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 56)]
        private struct SdlKeyboardEvent
        {
            [FieldOffset(0)] public uint Type;
            [FieldOffset(12)] public byte State;
            [FieldOffset(16)] public int Scancode;
            [FieldOffset(20)] public int Sym;
        }

        [DllImport("libSDL2-2.0.so.0")]
        private static extern int SDL_PushEvent(ref SdlKeyboardEvent sdlEvent);
    }
}
