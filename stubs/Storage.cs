// Stand-in for XNA 4's Microsoft.Xna.Framework.Storage, which MonoGame lacks: the one storage device is a folder
// of this machine, under the user's local application data (XDG_DATA_HOME on Linux); each container is a sub-folder.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        readonly string Folder;

        StorageDevice(string folder) { Folder = folder; }

        public bool IsConnected { get { return Directory.Exists(Folder); } }

        /// <summary>
        /// No device picker is shown and the callback is never called; the result is already
        /// complete.
        /// </summary>
        public static IAsyncResult BeginShowSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "SavedGames");
            Directory.CreateDirectory(folder);
            return Task.FromResult(new StorageDevice(folder));
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return ((Task<StorageDevice>)result).Result;
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            return Task.FromResult(new StorageContainer(Directory.CreateDirectory(Path.Combine(Folder, displayName)).FullName));
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return ((Task<StorageContainer>)result).Result;
        }
    }

    public sealed class StorageContainer : IDisposable
    {
        readonly string Folder;

        internal StorageContainer(string folder) { Folder = folder; }

        public bool FileExists(string file) { return File.Exists(Path.Combine(Folder, file)); }
        public void DeleteFile(string file) { File.Delete(Path.Combine(Folder, file)); }
        public Stream CreateFile(string file) { return File.Create(Path.Combine(Folder, file)); }
        public Stream OpenFile(string file, FileMode mode) { return File.Open(Path.Combine(Folder, file), mode); }
        /// <summary>
        /// Disposing does nothing, since each write lands in the folder at once, unlike XNA, where
        /// disposing commits the container.
        /// </summary>
        public void Dispose() { }
    }
}
