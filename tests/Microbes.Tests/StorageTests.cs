/*
 * Points Storage at a fresh temporary folder through MICROBES_STORAGE and runs saves and loads
 * through the same select-device, select-container, close sequence the screens use. One test
 * writes progress and options, checks the files exist, and reads them back field by field. The
 * other reads from an empty folder and expects defaults. The collection turns off parallel runs
 * because the save data, options, audio manager and environment variable are all process-wide.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Xunit;

namespace Selvavan.Microbes.Tests
{
    /// <summary>
    /// Runs alone: these tests set the game's static save data, options and audio manager.
    /// </summary>
    [CollectionDefinition("Game statics", DisableParallelization = true)]
    public class GameStaticsCollection
    {
    }

    /// <summary>
    /// Progress and options go through the game's Storage into real files in the folder that
    /// MICROBES_STORAGE names, as the load and save screens drive it.
    /// </summary>
    [Collection("Game statics")]
    public class StorageTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives the Guid's hex digits with no dashes; xUnit builds a new instance
        /// for each test, so each test starts in an empty folder of its own.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "microbes-storage-" + Guid.NewGuid().ToString("N"));

        public StorageTests()
        {
            // Set before any Storage call, so every file a test touches goes under this test's own
            // folder.
            Environment.SetEnvironmentVariable("MICROBES_STORAGE", _root);
            GameStatics.EnsureAudioManager();
        }

        public void Dispose()
        {
            // Setting the variable to null removes it from the process environment.
            Environment.SetEnvironmentVariable("MICROBES_STORAGE", null);
            if (Directory.Exists(_root))
            {
                // Recursive delete also removes the "Gork Saved Games" subfolder and the files in
                // it.
                Directory.Delete(_root, true);
            }
        }

        [Fact]
        public void SavedProgressAndOptionsLoadBackEqual()
        {
            // Every value here differs from the defaults that MissingFilesGiveDefaults checks,
            // such as -1 and 1, so a load that fell back to defaults would fail.
            Microbes.CurrentSaveData = new SaveGame
            {
                HighestLevelReached = 3,
                LevelSpitUnlocked = 2,
                TotalStatistics = new Statistics { MassEaten = 120.5f, SpitsShots = 4, SpitHits = 3 }
            };
            // Only index 1 gets statistics; index 0 stays null, and the load is expected to keep
            // it null.
            Microbes.CurrentSaveData.LevelStatistics[1] = new Statistics { PlayTimeSeconds = 95, EnemiesDestroyed = 7 };
            Microbes.Options = new Options
            {
                Difficulty = 2,
                Brightness = 8,
                MusicVolume = 3,
                EffectsVolume = 9,
                UseSpeech = false,
                ShowHud = false,
                EnemySizeHint = false
            };

            OpenContainer();
            Storage.SaveGame(Microbes.CurrentSaveData);
            Storage.SaveOptions();
            Storage.CloseContainer();

            // Both files land in a "Gork Saved Games" subfolder under the root.
            Assert.True(File.Exists(Path.Combine(_root, "Gork Saved Games", "GorkSave.sav")));
            Assert.True(File.Exists(Path.Combine(_root, "Gork Saved Games", "Options.sav")));

            OpenContainer();
            SaveGame game = Storage.LoadGame();
            Options options = Storage.LoadOptions();
            Storage.CloseContainer();

            Assert.Equal(3, game.HighestLevelReached);
            Assert.Equal(2, game.LevelSpitUnlocked);
            Assert.Equal(120.5f, game.TotalStatistics.MassEaten);
            Assert.Equal(3, game.TotalStatistics.SpitHits);
            Assert.Null(game.LevelStatistics[0]);
            Assert.Equal(95, game.LevelStatistics[1].PlayTimeSeconds);
            Assert.Equal(7, game.LevelStatistics[1].EnemiesDestroyed);
            // The loaded array keeps all 12 slots, not only the ones that were filled.
            Assert.Equal(12, game.LevelStatistics.Length);

            Assert.Equal(2, options.Difficulty);
            Assert.Equal(8, options.Brightness);
            Assert.Equal(3, options.MusicVolume);
            Assert.Equal(9, options.EffectsVolume);
            Assert.False(options.UseSpeech);
            Assert.False(options.ShowHud);
            Assert.False(options.EnemySizeHint);
            // EnemyDirectionHint was never set, so this is its default, carried through the round
            // trip.
            Assert.True(options.EnemyDirectionHint);
        }

        [Fact]
        public void MissingFilesGiveDefaults()
        {
            OpenContainer();
            SaveGame game = Storage.LoadGame();
            Options options = Storage.LoadOptions();
            Storage.CloseContainer();

            // With no save file, the level reached is -1 and spit counts as unlocked at
            // int.MaxValue, which is no level at all.
            Assert.Equal(-1, game.HighestLevelReached);
            Assert.Equal(int.MaxValue, game.LevelSpitUnlocked);
            Assert.NotNull(game.TotalStatistics);

            Assert.Equal(1, options.Difficulty);
            Assert.Equal(5, options.Brightness);
            Assert.Equal(5, options.MusicVolume);
            Assert.Equal(5, options.EffectsVolume);
            Assert.True(options.UseSpeech);
        }

        /// <summary>
        /// The steps LoadGameScreen and the save screens take, each Begin completing at once.
        /// </summary>
        private static void OpenContainer()
        {
            // Each Select completes at once, so AsynchComplete is already true and the matching
            // End call can follow without waiting.
            Storage.SelectStorageDevice(PlayerIndex.One);
            Assert.True(Storage.AsynchComplete);
            Storage.EndSelectStorageDevice();
            Assert.True(Storage.DeviceIsValid);
            Storage.SelectStorageContainer();
            Assert.True(Storage.AsynchComplete);
            Storage.EndSelectStorageContainer();
        }

        /// <summary>
        /// Reaches the game's protected static setter; never constructed. Options read and apply
        /// their volumes through the game's audio manager.
        /// </summary>
        private sealed class GameStatics : Microbes
        {
            public static void EnsureAudioManager()
            {
                // Created only when missing, so a manager that is already set stays in place.
                if (AudioManager == null)
                {
                    AudioManager = new AudioManager();
                }
            }
        }
    }
}
