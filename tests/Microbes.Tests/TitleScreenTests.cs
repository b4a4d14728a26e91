/*
 * Pressing Enter on the title screen, through the shared game fixture, must reach the main menu
 * with a background screen up and the saved options loaded.
 */
using Xunit;

namespace Selvavan.Microbes.Tests
{
    [Collection("Game")]
    public class TitleScreenTests
    {
        private readonly GameFixture _game;

        public TitleScreenTests(GameFixture game)
        {
            _game = game;
        }

        [Fact]
        public void EnterOnTheTitleScreenLoadsSavedDataAndOpensTheMainMenu()
        {
            _game.MainMenu();

            _game.Run(() =>
            {
                Assert.NotNull(_game.Screen<BackgroundScreen>());
                Assert.NotNull(Microbes.Options);
            });
        }
    }
}
