using Microsoft.Xna.Framework.Input;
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
            TitleScreen title = _game.Screen<TitleScreen>();
            Assert.NotNull(title);

            // Enter is ignored until the title has shown for its minimum time.
            _game.RunUntil(() => title.HandleInput(EnterPressed()));

            _game.RunUntil(() => _game.Screen<MainMenuScreen>() != null && _game.Screen<LoadGameScreen>() == null);
            Assert.NotNull(_game.Screen<BackgroundScreen>());
            Assert.NotNull(Microbes.Options);
        }

        private static InputState EnterPressed()
        {
            var input = new InputState();
            input.currentKeyboardStates[0] = new KeyboardState(Keys.Enter);
            return input;
        }
    }
}
