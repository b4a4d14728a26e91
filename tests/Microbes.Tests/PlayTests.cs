using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Selvavan.Microbes.Enemies;
using Selvavan.Microbes.Enemies.Level04Security;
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

                // Grown past the level's maximum, it no longer grows but is still hurt.
                float oversize = GameplayScreen.MaximumPlayerSize + 1f;
                player.Scale = oversize;
                player.AddArea(-1000f);
                Assert.True(player.Scale < oversize);
            });
        }

        /// <summary>
        /// Power-ups on the enemies, each picked up twice, are undone in full when they wear off.
        /// </summary>
        [Fact]
        public void EnemyPowerUpsPickedUpTwiceWearOffInFull()
        {
            _game.StartLevel(Level.L01Petri);
            _game.Run(() =>
            {
                Gork player = GameplayScreen.PlayerGork;
                var enemy = Microbes.ObjectManager.FindObjects(ObjectType.Enemy).OfType<Enemy>().First();
                float vision = enemy.VisionRadius, aggression = enemy.AggressionFactor, speed = enemy.Speed;

                for (int i = 0; i < 2; i++)
                {
                    player.StealthPlus50PercentPowerUpActive = true;
                    player.EnemyAggressionReduced25PercentPowerUpActive = true;
                    player.EnemySpeedMinus25PercentPowerUpActive = true;
                }
                player.Update(TimeSpan.FromSeconds(30), 1f);

                Assert.Equal(vision, enemy.VisionRadius, 3);
                Assert.Equal(vision * vision, enemy.VisionRadiusSquared, 1);
                Assert.Equal(aggression, enemy.AggressionFactor, 3);
                Assert.Equal(speed, enemy.Speed, 3);
            });
        }

        /// <summary>
        /// An animation that does not loop ends once and stays ended, however long it is drawn.
        /// </summary>
        [Fact]
        public void AnimationThatDoesNotLoopEndsOnce()
        {
            _game.StartLevel(Level.L01Petri);
            _game.Run(() =>
            {
                var sprite = new AnimatedSprite("Textures/Gork/GorkHurt", Vector2.Zero, 5, 6, 0f, 1f, 30, false);
                int ends = 0;
                sprite.AnimationEndedEvent += (sender, e) => ends++;

                // Each second draws the thirty frames once more.
                for (int i = 0; i < 4; i++)
                {
                    sprite.Draw(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1)), 1f, Vector2.Zero);
                }

                Assert.Equal(1, ends);
            });
        }

        /// <summary>
        /// An enemy heading off camera heads away from the player, flying or not, even from right
        /// on top of it.
        /// </summary>
        [Fact]
        public void EnemyHeadingOffCameraHeadsAwayFromThePlayer()
        {
            _game.StartLevel(Level.L01Petri);
            _game.Run(() =>
            {
                Vector2 player = GameplayScreen.PlayerGork.Position;
                var enemy = Microbes.ObjectManager.FindObjects(ObjectType.Enemy).OfType<Enemy>().First();
                GenericHeadOffCameraAndDie state = GenericHeadOffCameraAndDie.Instance;

                enemy.Flies = true;
                enemy.Position = player + new Vector2(20, 0);
                state.Enter(enemy);
                state.Execute(enemy);
                Assert.True(Vector2.Distance(enemy.Path.Last(), player) > 1000);

                enemy.Flies = false;
                enemy.Position = player;
                state.Enter(enemy);
                state.Execute(enemy);
                Assert.DoesNotContain(enemy.Path, point => float.IsNaN(point.X));
            });
        }

        /// <summary>
        /// A camera whose pan end lies just past the half turn turns back when it gets there.
        /// </summary>
        [Fact]
        public void CameraTurnsBackAtAPanEndPastTheHalfTurn()
        {
            _game.StartLevel(Level.L04Security1);
            _game.Run(() =>
            {
                var camera = new Camera("Textures/Enemies/04-Security1/Camera", Vector2.Zero, 2.75f, 1, 0, EnemyType.L4Camera);
                camera.Rotation = 3.125f;

                CameraScanState.Instance.Execute(camera);

                Assert.Equal(2.75f - 0.3927f, camera.EndOfCameraPan, 3);
            });
        }

        /// <summary>
        /// Spit knocks a car back to the start of its route.
        /// </summary>
        [Fact]
        public void SpitKnocksACarBackToTheStartOfItsRoute()
        {
            _game.Run(() => Guide.IsTrialMode = false);
            try
            {
                _game.StartLevel(Level.L07Road);
                _game.Run(() =>
                {
                    var car = (Enemy)Microbes.ObjectManager.FindObject("Car1a");
                    new GorkSpit(car.Position, 0f, 1f, car, Vector2.UnitX, 0f).Update(TimeSpan.Zero, 1f);

                    Assert.False(car.MarkedForDeath);
                    Assert.Equal(car.Route[0], car.Position);
                });
            }
            finally
            {
                _game.Run(() => Guide.IsTrialMode = true);
            }
        }

        /// <summary>
        /// A start message word too long for a line gets a line of its own.
        /// </summary>
        [Fact]
        public void StartMessageWordTooLongForALineGetsALineOfItsOwn()
        {
            string word = new string('W', 200);
            var lines = new List<string> { word + " end" };
            _game.Run(() =>
            {
                var screen = new LevelStartScreen("Start", lines, Color.White);
                Microbes.ScreenManager.AddScreen(screen, null);
                screen.Draw(new GameTime());
            });

            Assert.Equal(new[] { " " + word, " end" }, lines);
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
