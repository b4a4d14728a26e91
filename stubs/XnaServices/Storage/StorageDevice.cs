// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Storage.StorageDevice, which MonoGame lacks.
// The device is a folder on disk: the one named by the MICROBES_STORAGE environment variable, else
// the game's folder in the user's local application data. Selecting it shows nothing and completes
// at once; each container is a folder inside it.
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.Storage
{
    /// <summary>
    /// A storage device: a root folder for the game's containers.
    /// </summary>
    public sealed class StorageDevice
    {
        /// <summary>
        /// The environment variable that chooses the root folder.
        /// </summary>
        public const string RootVariable = "MICROBES_STORAGE";

        private readonly string _rootPath;

        private StorageDevice(string rootPath)
        {
            _rootPath = rootPath;
        }

        /// <summary>
        /// Whether the root folder is still there.
        /// </summary>
        public bool IsConnected
        {
            get { return Directory.Exists(_rootPath); }
        }

        /// <summary>
        /// Selects the device for the player without asking: the root folder, created if missing.
        /// </summary>
        public static IAsyncResult BeginShowSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            string rootPath = Environment.GetEnvironmentVariable(RootVariable);
            if (string.IsNullOrEmpty(rootPath))
            {
                rootPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                                        AppDomain.CurrentDomain.FriendlyName);
            }
            Directory.CreateDirectory(rootPath);
            return Task.FromResult(new StorageDevice(rootPath));
        }

        /// <summary>
        /// The device chosen by <see cref="BeginShowSelector"/>.
        /// </summary>
        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return ((Task<StorageDevice>)result).Result;
        }

        /// <summary>
        /// Opens the container of that name: its folder under the root, created if missing.
        /// </summary>
        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            string path = Path.Combine(_rootPath, displayName);
            Directory.CreateDirectory(path);
            return Task.FromResult(new StorageContainer(path));
        }

        /// <summary>
        /// The container opened by <see cref="BeginOpenContainer"/>.
        /// </summary>
        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return ((Task<StorageContainer>)result).Result;
        }
    }
}
