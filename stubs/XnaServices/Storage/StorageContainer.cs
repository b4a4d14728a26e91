// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Storage.StorageContainer, which MonoGame lacks.
// A container is a folder on disk (see StorageDevice); its files are real files in that folder.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    /// <summary>
    /// A named folder of save files.
    /// </summary>
    public sealed class StorageContainer : IDisposable
    {
        private readonly string _path;

        internal StorageContainer(string path)
        {
            _path = path;
        }

        /// <summary>
        /// Whether the container holds a file of that name.
        /// </summary>
        public bool FileExists(string file)
        {
            return File.Exists(Path.Combine(_path, file));
        }

        /// <summary>
        /// Opens the file of that name in the given mode.
        /// </summary>
        public Stream OpenFile(string file, FileMode fileMode)
        {
            return File.Open(Path.Combine(_path, file), fileMode);
        }

        /// <summary>
        /// Creates the file of that name, replacing one already there.
        /// </summary>
        public Stream CreateFile(string file)
        {
            return File.Create(Path.Combine(_path, file));
        }

        /// <summary>
        /// Deletes the file of that name.
        /// </summary>
        public void DeleteFile(string file)
        {
            File.Delete(Path.Combine(_path, file));
        }

        /// <summary>
        /// Closes the container. It holds no open handle: each file is closed with its stream.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
