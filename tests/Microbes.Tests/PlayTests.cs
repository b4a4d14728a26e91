using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Selvavan.Microbes.Enemies;
using Xunit;

namespace Selvavan.Microbes.Tests
{
    /// <summary>
    /// Play in a level started from the main menu.
    /// </summary>
    [Collection("Game")]
    public class PlayTests : IDisposable
    {
        private readonly GameFixture _game;

        public PlayTests(GameFixture game)
        {
            _game = game;
        }

        public void Dispose()
        {
            _game.Clear();
        }

        /// <summary>
        /// Escape pauses; Restart Level puts the level back at its start screen with the player
        /// where the map puts it; End Game, confirmed, returns to the main menu.
        /// </summary>
        [Fact]
        public void PauseMenuRestartsTheLevelAndEndsTheGame()
        {
            var screen = _game.StartLevel(Level.L01Petri);
            Vector2 start = Vector2.Zero;
            _game.Run(() =>
            {
                start = GameplayScreen.PlayerGork.Position;
                GameplayScreen.PlayerGork.Position += new Vector2(300, 0);
            });

            _game.Press(screen, Keys.Escape);
            _game.Press(_game.WaitFor<PauseMenuScreen>(), Keys.Down, Keys.Enter);
            var levelStart = _game.WaitFor<LevelStartScreen>();
            _game.Run(() => Assert.Equal(start, GameplayScreen.PlayerGork.Position));

            _game.Press(levelStart, Keys.Enter);
            _game.Press(screen, Keys.Escape);
            _game.Press(_game.WaitFor<PauseMenuScreen>(), Keys.Up, Keys.Enter);
            _game.Press(_game.WaitFor<MessageBoxScreen>(), Keys.Enter);
            _game.WaitFor<MainMenuScreen>();
            _game.Run(() => Assert.Null(_game.Screen<GameplayScreen>()));
        }

        /// <summary>
        /// The left stick, read from the input state by the gameplay screen, moves the player.
        /// </summary>
        [Fact]
        public void LeftStickMovesThePlayer()
        {
            var screen = _game.StartLevel(Level.L01Petri);
            var input = new InputState();
            input.currentGamePadStates[0] = new GamePadState(new GamePadThumbSticks(Vector2.UnitX, Vector2.Zero), new GamePadTriggers(), new GamePadButtons(), new GamePadDPad());
            float startX = 0;
            _game.Run(() => startX = GameplayScreen.PlayerGork.Position.X);

            _game.RunUntil(() => screen.HandleInput(input) && GameplayScreen.PlayerGork.Position.X > startX + 50, 10);
        }

        /// <summary>
        /// An overlapping enemy smaller than the player is eaten: it leaves the level and the
        /// mass eaten and enemies killed rise. One as big or bigger that hurts on contact shrinks
        /// the player instead, and stays.
        /// </summary>
        [Fact]
        public void PlayerEatsSmallerEnemiesAndIsHurtByBiggerOnes()
        {
            _game.StartLevel(Level.L01Petri);
            Enemy prey = null, biter = null;
            _game.Run(() =>
            {
                Gork player = GameplayScreen.PlayerGork;
                var enemies = Microbes.ObjectManager.FindObjects(ObjectType.Enemy).OfType<Enemy>().Where(e => e.GorkCanEatMe && e.CausesContactInjury).ToList();
                prey = enemies[0];
                biter = enemies[1];
                Statistics stats = StatisticsManager.CurrentLevelStatistics;
                float eaten = stats.MassEaten, killed = stats.EnemiesDestroyed;

                prey.Position = player.Position;
                prey.Scale = player.Scale * 0.1f;
                player.Update(TimeSpan.Zero, 1f);

                Assert.True(stats.MassEaten > eaten);
                Assert.Equal(killed + 1, stats.EnemiesDestroyed);
            });
            _game.RunUntil(() => Microbes.ObjectManager.FindObject(prey.Name) == null);

            _game.Run(() =>
            {
                Gork player = GameplayScreen.PlayerGork;
                float size = player.Scale, lost = StatisticsManager.CurrentLevelStatistics.MyMassEatenByEnemies;

                biter.Position = player.Position;
                biter.Scale = player.Scale * 10f;
                player.Update(TimeSpan.Zero, 1f);

                Assert.True(player.Scale < size);
                Assert.True(StatisticsManager.CurrentLevelStatistics.MyMassEatenByEnemies > lost);
                Assert.False(biter.MarkedForDeath);
            });
        }

        /// <summary>
        /// A bomb's blast that covers the player costs it mass; it never makes it grow.
        /// </summary>
        [Fact]
        public void BlastCoveringThePlayerCostsItMass()
        {
            _game.StartLevel(Level.L01Petri);
            _game.Run(() =>
            {
                Gork player = GameplayScreen.PlayerGork;
                float size = player.Scale, lost = StatisticsManager.CurrentLevelStatistics.MyMassEatenByEnemies;
                var bomb = new Bomb(player.Position, 0f, 20f, 1, 0f);

                // The fuse burns out, the bomb turns into its blast, then the blast grows over the player.
                bomb.Update(TimeSpan.FromSeconds(5), 1f);
                bomb.Update(TimeSpan.Zero, 1f);
                bomb.Update(TimeSpan.Zero, 1f);

                Assert.True(player.Scale < size);
                Assert.True(StatisticsManager.CurrentLevelStatistics.MyMassEatenByEnemies > lost);
            });
        }

        /// <summary>
        /// The walls are drawn in their map colours where the player meets them: the cell wall
        /// below the door of Security (East Wing).
        /// </summary>
        [Fact]
        public void WallsAreDrawnInTheirMapColours()
        {
            var screen = _game.StartLevel(Level.L04Security1);
            _game.Run(() =>
            {
                IBarrier wall = Microbes.BarrierManager.GetBarrier("WallA2");
                GameplayScreen.PlayerGork.Position = wall.Position + new Vector2(-50, 50);
                screen.Draw(new GameTime());
                Vector2 at = ((wall.Position - GameplayScreen.CameraPosition) * GameplayScreen.ColinsOtherCameraScale) + GameplayScreen.HalfScreenSize;
                var pixels = new Color[25];
                Microbes.Instance.GraphicsDevice.GetBackBufferData(new Rectangle((int)at.X - 2, (int)at.Y - 2, 5, 5), pixels, 0, pixels.Length);
                Assert.Contains(wall.Color, pixels);
            });
        }
    }
}
