using System;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Selvavan.Microbes.Enemies.Level04Security;
using Xunit;

namespace Selvavan.Microbes.Tests
{
    /// <summary>
    /// The twelve maps in Content/Levels, loaded as the game loads them, and maps LevelReader
    /// must refuse.
    /// </summary>
    [Collection("Game")]
    public class LevelTests
    {
        private readonly GameFixture _game;

        public LevelTests(GameFixture game)
        {
            _game = game;
        }

        /// <summary>
        /// The level starts as the menu starts it (a GameplayScreen added to the screen manager
        /// loads its map from the game's level list); loaded again through LevelReader it reports
        /// success and holds the player, walls beyond the four edges, a path table, the level's own
        /// enemy types and a goal not yet met; then a hundred frames of play move some enemy.
        /// </summary>
        [Theory]
        [InlineData(Level.L01Petri, "01-Petri", typeof(EatMass), new[] { 10, 11, 12, 13, 14, 15 })]
        [InlineData(Level.L02LabTable, "02-LabTable", typeof(CollectPowerUps), new[] { 20, 21, 22, 23, 24 })]
        [InlineData(Level.L03LabFloor, "03-LabFloor", typeof(LastManStanding), new[] { 30, 31, 32, 33 })]
        [InlineData(Level.L04Security1, "04-Security1", typeof(GetToPoint), new[] { 40, 41, 42 })]
        [InlineData(Level.L05Security2, "05-Security2", typeof(GetAwayFromPoint), new[] { 40, 41, 42 })]
        [InlineData(Level.L06Farm, "06-Farm", typeof(KillThreshold), new[] { 60, 61, 62, 63, 64 })]
        [InlineData(Level.L07Road, "07-Road", typeof(CollectPowerUps), new[] { 70 })]
        [InlineData(Level.L08Bridge, "08-Bridge", typeof(GetToPoint), new[] { 70 })]
        [InlineData(Level.L09City1, "09-City1", typeof(EatScientists), new[] { 80, 81, 82, 83 })]
        [InlineData(Level.L10City2, "10-City2", typeof(KillThreshold), new[] { 80, 81, 82, 83 })]
        [InlineData(Level.L11Park, "11-Park", typeof(Survival), new[] { 100, 101, 102, 103 })]
        [InlineData(Level.L12Polygon, "12-Polygon", typeof(KillTarget), new[] { 103, 110 })]
        public void LevelLoadsWithItsPlayerWallsEnemiesAndGoal(Level level, string map, Type goalType, int[] enemyTypes)
        {
            _game.Run(() =>
            {
                // The options LoadGameScreen gives when none are saved, if the title has not been passed yet.
                if (Microbes.Options == null)
                {
                    Microbes.Options = new Options();
                }

                // Levels 5-12 need the full game; only a test may set the purchase check so.
                Guide.IsTrialMode = level <= Level.L04Security1;
                var screen = new GameplayScreen(level);
                Microbes.ScreenManager.AddScreen(screen, null);
                try
                {
                    Assert.NotNull(GameplayScreen.PlayerGork);

                    GameplayScreen.FlushContent();
                    LevelSuccessEvaluator goal;
                    Assert.True(LevelReader.LoadLevel("Levels/" + map, out goal));

                    var player = Assert.IsType<Gork>(Microbes.ObjectManager.FindObject("player"));
                    Assert.True(Microbes.BarrierManager.Barriers.Count > 4);
                    Assert.NotEmpty(PathManager.SearchGraph);
                    var enemies = Microbes.ObjectManager.FindObjects(ObjectType.Enemy).ToList();
                    var types = enemies.Select(e => (int)(e is Camera ? ((Camera)e).EnemyType : ((Enemy)e).EnemyType));
                    Assert.Equal(enemyTypes, types.Distinct().OrderBy(t => t));

                    GameplayScreen.PlayerGork = player;
                    Assert.IsType(goalType, goal);
                    Assert.False(goal.Success);
                    var killTarget = goal as KillTarget;
                    if (killTarget != null)
                    {
                        Assert.NotNull(Microbes.ObjectManager.FindObject(killTarget.ObjectToDestroy));
                    }

                    var movers = enemies.OfType<Enemy>().ToList();
                    var starts = movers.Select(e => e.Position).ToList();
                    var frame = TimeSpan.FromSeconds(1 / 60.0);
                    for (int i = 0; i < 100; i++)
                    {
                        Microbes.UpdateManager.Update(frame, 1.0f);
                        MessageDispatcher.Instance.DispatchDelayedMessages();
                        goal.Update(new GameTime(TimeSpan.FromTicks(frame.Ticks * i), frame));
                        Thread.Sleep(16);
                    }

                    Assert.Contains(movers, e => Vector2.Distance(e.Position, starts[movers.IndexOf(e)]) > 10);
                }
                finally
                {
                    Microbes.ScreenManager.RemoveScreen(screen);
                    Guide.IsTrialMode = true;
                }
            });
        }

        /// <summary>
        /// Level 5's goal, getting away from a point, says so and marks that point.
        /// </summary>
        [Fact]
        public void GetAwayGoalSaysSoAndMarksItsPoint()
        {
            _game.Run(() =>
            {
                var goal = new GetAwayFromPoint(new Vector2(600, 2500), 1800);
                Assert.Equal(new Vector2(600, 2500), goal.GoalPosition);
                Assert.DoesNotContain("Kill", goal.GoalText);
            });
        }

        /// <summary>
        /// The purchase check: unpaid, only the four trial levels are offered; paid, all twelve.
        /// </summary>
        [Fact]
        public void TrialModeOffersOnlyTheTrialLevels()
        {
            _game.Run(() =>
            {
                Assert.True(Guide.IsTrialMode);
                new GameplayScreen(Level.L01Petri);
                Assert.Equal(Level.L04Security1, GameplayScreen.LastAvailableLevel);

                Guide.IsTrialMode = false;
                try
                {
                    new GameplayScreen(Level.L01Petri);
                    Assert.Equal(Level.L12Polygon, GameplayScreen.LastAvailableLevel);
                }
                finally
                {
                    Guide.IsTrialMode = true;
                }
            });
        }

        /// <summary>
        /// A level ends as play ends it: the completion screen comes up, and only a won level
        /// counts as completed (which opens the next in Choose a Level); a lost one does not.
        /// </summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void OnlyAWonLevelCountsAsCompleted(bool won)
        {
            _game.Run(() =>
            {
                if (Microbes.Options == null)
                {
                    Microbes.Options = new Options();
                }
                Microbes.CurrentSaveData = null;
                Microbes.ScreenManager.AddScreen(new GameplayScreen(Level.L01Petri), PlayerIndex.One);
            });
            try
            {
                _game.RunUntil(() => _game.Screen<LevelStartScreen>() != null);
                _game.Run(() =>
                {
                    _game.Screen<LevelStartScreen>().ExitScreen();
                    if (won)
                        StatisticsManager.CurrentLevelStatistics.MassEaten = 1f;
                    else
                        GameplayScreen.PlayerGork.MarkedForDeath = true;
                });
                _game.RunUntil(() => _game.Screen<LevelCompletionScreen>() != null);
                _game.Run(() => Assert.Equal(won ? Level.L01Petri : (Level)(-1), GameplayScreen.LastCompletedLevel));
            }
            finally
            {
                _game.Run(() =>
                {
                    foreach (var screen in Microbes.ScreenManager.GetScreens().Where(s => s is GameplayScreen || s is LevelStartScreen || s is LevelCompletionScreen))
                        Microbes.ScreenManager.RemoveScreen(screen);
                    Microbes.CurrentSaveData = null;
                });
            }
        }

        /// <summary>
        /// LoadLevel reports failure for a level element without its time-out, and for a goal of
        /// an unknown type.
        /// </summary>
        [Theory]
        [InlineData("<level maxPlayerSize='3' startTitle='T' startMsg='M' hint='H' extentX='2048' extentY='2048' barrierBins='4'/>")]
        [InlineData("<level maxPlayerSize='3' startTitle='T' startMsg='M' hint='H' extentX='2048' extentY='2048' barrierBins='4' timeOut='60'/><Success type='becomeHuge'/>")]
        public void BrokenMapIsReportedAsAFailure(string elements)
        {
            string path = Path.Combine(Path.GetTempPath(), "microbes-map-" + Guid.NewGuid().ToString("N"));
            File.WriteAllText(path + ".map", "<map>" + elements + "</map>");
            try
            {
                _game.Run(() =>
                {
                    LevelSuccessEvaluator goal;
                    Assert.False(LevelReader.LoadLevel(path, out goal));
                });
            }
            finally
            {
                File.Delete(path + ".map");
            }
        }
    }
}
