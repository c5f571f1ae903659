// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Storage (Xbox storage devices), which MonoGame does not have.
// A container is a real folder, created on open, under the user's local application data
// (<LocalApplicationData>/SandWars/<container name>), or under $SANDWARS_STORAGE when set (tests).
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        public StorageContainer OpenContainer(string titleName)
        {
            return new StorageContainer(titleName);
        }
    }

    public class StorageContainer : IDisposable
    {
        internal StorageContainer(string name)
        {
            string root = Environment.GetEnvironmentVariable("SANDWARS_STORAGE");
            if (string.IsNullOrEmpty(root))
                root = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SandWars");
            Path = System.IO.Path.Combine(root, name);
            Directory.CreateDirectory(Path);
        }

        public string Path { get; private set; }

        public void Dispose() { }
    }
}
