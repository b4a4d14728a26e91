using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Selvavan.Microbes.Tests
{
    /// <summary>
    /// The main menu's entries, driven by key presses as the screen manager hands them on.
    /// </summary>
    [Collection("Game")]
    public class MenuTests : IDisposable
    {
        private readonly GameFixture _game;

        public MenuTests(GameFixture game)
        {
            _game = game;
        }

        public void Dispose()
        {
            _game.Clear();
        }

        /// <summary>
        /// Right on Music Volume changes it, and Back saves the options to Options.sav.
        /// </summary>
        [Fact]
        public void OptionsChangeAValueAndBackSavesIt()
        {
            _game.Press(_game.MainMenu(), Keys.Down, Keys.Down, Keys.Enter);
            var options = _game.WaitFor<OptionsMenuScreen>();
            int volume = 0;
            _game.Run(() => volume = Microbes.Options.MusicVolume);

            _game.Press(options, Keys.Down, Keys.Down, Keys.Right);
            int changed = volume;
            _game.Run(() => changed = Microbes.Options.MusicVolume);
            Assert.NotEqual(volume, changed);

            _game.Press(options, Keys.Up, Keys.Up, Keys.Up, Keys.Enter);
            string root = Environment.GetEnvironmentVariable("MICROBES_STORAGE");
            _game.RunUntil(() => Directory.GetFiles(root, "Options.sav", SearchOption.AllDirectories)
                .Any(file => XDocument.Load(file).Root.Element("MusicVolume").Value == changed.ToString()));
        }

        /// <summary>
        /// In trial mode a locked level in Choose a Level offers the full game, and backing out of
        /// the offer returns to the main menu; Exit offers it too, and there the last entry asks
        /// "Exit this game?" and, accepted, ends the game.
        /// </summary>
        [Fact]
        public void TrialOffersTheFullGameForALockedLevelAndOnExit()
        {
            var menu = _game.MainMenu();
            _game.Press(menu, Keys.Down, Keys.Enter);
            _game.Press(_game.WaitFor<ChooseLevelMenuScreen>(), Keys.Left, Keys.Enter);
            _game.Press(_game.WaitFor<PurchaseGameScreen>(), Keys.Down, Keys.Enter);
            _game.RunUntil(() => _game.Screen<PurchaseGameScreen>() == null && _game.Screen<ChooseLevelMenuScreen>() == null && menu.IsActive);

            _game.Press(menu, Keys.Up, Keys.Up, Keys.Enter);
            _game.Press(_game.WaitFor<PurchaseGameScreen>(), Keys.Down, Keys.Enter);
            var confirm = _game.WaitFor<MessageBoxScreen>();
            _game.Run(() =>
            {
                // Game.Exit only marks the game to stop after this frame; the mark is read and
                // cleared so the shared game runs on.
                FieldInfo shouldExit = typeof(Game).GetField("_shouldExit", BindingFlags.Instance | BindingFlags.NonPublic);
                confirm.HandleInput(GameFixture.Pressed(Keys.Enter));
                Assert.True((bool)shouldExit.GetValue(_game.Game));
                shouldExit.SetValue(_game.Game, false);
            });
        }

        /// <summary>
        /// Credits opens the credits, and Enter there returns to the main menu.
        /// </summary>
        [Fact]
        public void CreditsReturnToTheMainMenuOnEnter()
        {
            _game.Press(_game.MainMenu(), Keys.Down, Keys.Down, Keys.Down, Keys.Down, Keys.Enter);
            _game.Press(_game.WaitFor<CreditsScreen>(), Keys.Enter);
            _game.WaitFor<MainMenuScreen>();
            _game.Run(() => Assert.Null(_game.Screen<CreditsScreen>()));
        }
    }
}
