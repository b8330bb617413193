// Stand-in for the XNA Framework 3.1 storage (namespace Microsoft.Xna.Framework.Storage). The one
// device is always connected; its containers are folders under RootDirectory on this machine
// (~/SavedGames unless set).
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        public static string RootDirectory =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "SavedGames");

        internal StorageDevice() { }

        public bool IsConnected { get { return true; } }

        public StorageContainer OpenContainer(string titleName)
        {
            return new StorageContainer(Directory.CreateDirectory(System.IO.Path.Combine(RootDirectory, titleName)).FullName);
        }
    }

    public class StorageContainer : IDisposable
    {
        internal StorageContainer(string path) { Path = path; }

        public string Path { get; private set; }

        public void Dispose() { }
    }
}
