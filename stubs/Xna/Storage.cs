// Stand-in for XNA's Microsoft.Xna.Framework.Storage (StorageDevice, StorageContainer),
// which MonoGame does not have: a container is a real folder under the user's local
// application data folder, named after the game's assembly and the container's name.
// The asynchronous calls complete at once.

using System;
using System.IO;
using System.Threading;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        #region Device selection

        public static IAsyncResult BeginShowSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            return StorageResult.Complete(new StorageDevice(), callback, state);
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return (StorageDevice)((StorageResult)result).Value;
        }

        #endregion

        #region Containers

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            string folder = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
                typeof(StorageDevice).Assembly.GetName().Name,
                displayName);
            Directory.CreateDirectory(folder);
            return StorageResult.Complete(new StorageContainer(folder), callback, state);
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return (StorageContainer)((StorageResult)result).Value;
        }

        #endregion
    }

    public sealed class StorageContainer : IDisposable
    {
        string folder;

        internal StorageContainer(string folder)
        {
            this.folder = folder;
        }

        public bool FileExists(string file)
        {
            return File.Exists(Path.Combine(folder, file));
        }

        public void DeleteFile(string file)
        {
            File.Delete(Path.Combine(folder, file));
        }

        public Stream CreateFile(string file)
        {
            return File.Create(Path.Combine(folder, file));
        }

        // A missing file raises FileNotFoundException (an IOException) for FileMode.Open.
        public Stream OpenFile(string file, FileMode fileMode)
        {
            return File.Open(Path.Combine(folder, file), fileMode);
        }

        /// <summary>
        /// Dispose does nothing here, because every write already goes straight to the folder; in
        /// XNA, disposing the container is what commits the changes.
        /// </summary>
        public void Dispose()
        {
        }
    }

    class StorageResult : IAsyncResult
    {
        public object Value;
        object state;
        ManualResetEvent waitHandle = new ManualResetEvent(true);

        public static StorageResult Complete(object value, AsyncCallback callback, object state)
        {
            StorageResult result = new StorageResult();
            result.Value = value;
            result.state = state;
            if (callback != null)
                callback(result);
            return result;
        }

        public object AsyncState { get { return state; } }
        public WaitHandle AsyncWaitHandle { get { return waitHandle; } }
        public bool CompletedSynchronously { get { return true; } }
        public bool IsCompleted { get { return true; } }
    }
}
