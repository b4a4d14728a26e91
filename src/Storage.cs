using System;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;

namespace Selvavan.Microbes
{
    /// <summary>
    /// Class that deals with saving and loading data to and from files.
    /// </summary>
    public class Storage
    {
        /// <summary>
        /// The storage device that will host the user's save data.
        /// </summary>
        private static StorageDevice _device;

        /// <summary>
        /// The storage device container.
        /// </summary>
        private static StorageContainer _container;

        /// <summary>
        /// Result from an asynchronous operation.
        /// </summary>
        private static IAsyncResult _asyncResult;

        /// <summary>
        /// Begin a save container selection action.
        /// </summary>
        public static void SelectStorageContainer()
        {
            // Needs _device, set by EndSelectStorageDevice; the result is kept for
            // EndSelectStorageContainer.
            _asyncResult = _device.BeginOpenContainer("Gork Saved Games", null, null);
        }

        /// <summary>
        /// End save container selection action.
        /// </summary>
        public static void EndSelectStorageContainer()
        {
            // Call only once AsynchComplete is true for the BeginOpenContainer result.
            _container = _device.EndOpenContainer(_asyncResult);
        }

        /// <summary>
        /// Start the process of retrieving a save data container.
        /// </summary>
        /// <param name="controllingPlayer">Save data should be available on the current player's machine.</param>
        public static void SelectStorageDevice(PlayerIndex controllingPlayer)
        {
            // This shares _asyncResult with the container step, so device and container selection
            // must not overlap.
            _asyncResult = StorageDevice.BeginShowSelector(controllingPlayer, null, null);
        }

        /// <summary>
        /// End the process of getting a save data container and assign it to the device variable.
        /// </summary>
        public static void EndSelectStorageDevice()
        {
            _device = StorageDevice.EndShowSelector(_asyncResult);
        }

        /// <summary>
        /// Property to see if the selected device is valid yet.
        /// </summary>
        public static bool DeviceIsValid
        {
            // A selected device may later be disconnected, so the connection is checked as well.
            get { return _device != null && _device.IsConnected; }
        }

        /// <summary>
        /// Property to see if the container is valid yet.
        /// </summary>
        public static bool ContainerIsValid
        {
            get { return _container != null; }
        }

        /// <summary>
        /// Property to see if the asynchronous call has completed yet.
        /// </summary>
        public static bool AsynchComplete
        {
            get { return (_asyncResult != null) && _asyncResult.IsCompleted; }
        }

        /// <summary>
        /// Close a container at the end of a session.
        /// </summary>
        public static void CloseContainer()
        {
            // Throws if no container is open; nulling it makes ContainerIsValid false until
            // another open.
            _container.Dispose();
            _container = null;
        }

        /// <summary>
        /// Save game data to disk.
        /// </summary>
        /// <param name="saveGame">The saved game object to save.</param>
        public static void SaveGame(SaveGame saveGame)
        {
            // The old file is deleted first so the new XML does not sit on top of a longer earlier
            // file. The saveGame parameter is not used; Microbes.CurrentSaveData is what gets
            // written.
            DeleteFile("GorkSave.sav");
            SaveGameData("GorkSave.sav");
        }

        /// <summary>
        /// Save options data to disk.
        /// </summary>
        public static void SaveOptions()
        {
            // Delete-then-write as in SaveGame; Microbes.Options is written.
            DeleteFile("Options.sav");
            SaveOptionsData("Options.sav");
        }

        /// <summary>
        /// Load game data from file.
        /// </summary>
        /// <returns>The saved game object.</returns>
        public static SaveGame LoadGame()
        {
            if (_container.FileExists("GorkSave.sav"))
            {
                // Open the file
                using (Stream stream = _container.OpenFile("GorkSave.sav", FileMode.Open))
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(SaveGame));
                    return (SaveGame)xmlSerializer.Deserialize(stream);
                }
            }
            // With no save file, HighestLevelReached is -1, which sits below any level index, and
            // LevelSpitUnlocked is int.MaxValue, beyond any level.
            return new SaveGame { HighestLevelReached = -1, TotalStatistics = new Statistics(), LevelSpitUnlocked = int.MaxValue };
        }

        /// <summary>
        /// Load options data from file.
        /// </summary>
        /// <returns>The options object.</returns>
        public static Options LoadOptions()
        {
            if (_container.FileExists("Options.sav"))
            {
                // Open the file
                using (Stream stream = _container.OpenFile("Options.sav", FileMode.Open))
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(Options));
                    return (Options)xmlSerializer.Deserialize(stream);
                }
            }
            // Defaults used when no options file exists; they are returned but not written to disk
            // here.
            Options defaultOptions = new Options
                            {
                                Difficulty = 1,
                                Brightness = 5,
                                EffectsVolume = 5,
                                EnemyDirectionHint = true,
                                EnemySizeHint = true,
                                MusicVolume = 5,
                                ObjectiveDirectionHint = true,
                                ShowHud = true,
                                UseSpeech = true
                            };
            return defaultOptions;
        }

        /// <summary>
        /// Save the game data.
        /// </summary>
        /// <param name="fileName"></param>
        private static void SaveGameData(string fileName)
        {
            using (Stream stream = _container.CreateFile(fileName))
            {
                // Convert the object to XML data and put it in the stream
                XmlSerializer serializer = new XmlSerializer(typeof(SaveGame));
                serializer.Serialize(stream, Microbes.CurrentSaveData);
            }
        }

        /// <summary>
        /// Save the options data.
        /// </summary>
        /// <param name="fileName"></param>
        private static void SaveOptionsData(string fileName)
        {
            using (Stream stream = _container.CreateFile(fileName))
            {
                // Convert the object to XML data and put it in the stream
                XmlSerializer serializer = new XmlSerializer(typeof(Options));
                serializer.Serialize(stream, Microbes.Options);
            }
        }

        /// <summary>
        /// Delete a file from disk.
        /// </summary>
        /// <param name="fileName">The name of the file to delete.</param>
        private static void DeleteFile(string fileName)
        {
            // Check to see whether the save exists
            if (_container.FileExists(fileName))
            {
                // Delete it if so
                _container.DeleteFile(fileName);
            }
        }
    }
}
