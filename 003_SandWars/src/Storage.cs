/*
 * Reads and writes whole files as byte arrays on an XNA StorageDevice, opening a container named
 * after the file for each call and closing it when the call ends. Without a device, Write reports
 * success and Read returns an empty array, so callers see nothing saved. An exception makes Write
 * return false and Read return null.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

namespace SandWars
{
    public class Storage
    {
        private StorageDevice storageDevice;

        public Storage(StorageDevice storageDevice)
        {
            this.storageDevice = storageDevice;
        }

        public bool Write(string filename, byte[] buffer)
        {
            // No problem if storage wasnt selected
            if (storageDevice == null)
            {
                return true;
            }

            try
            {
                using (StorageContainer container = storageDevice.OpenContainer(filename))
                {
                    // The file sits inside its own container under the same name.
                    string path = Path.Combine(container.Path, filename);
                    WriteToFile(path, buffer);
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        public byte[] Read(string filename)
        {
            if (storageDevice == null)
            {
                return new byte[] { };
            }

            try
            {
                using (StorageContainer container = storageDevice.OpenContainer(filename))
                {
                    string path = Path.Combine(container.Path, filename);
                    byte[] readBytes = ReadFromFile(path);
                    return readBytes;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        private void WriteToFile(string path, byte[] buffer)
        {
            // FileMode.Create replaces any existing file, so each save overwrites the previous
            // one.
            using (BinaryWriter writer = new BinaryWriter(File.Open(path, FileMode.Create)))
            {
                writer.Write(buffer);
            }
        }

        private byte[] ReadFromFile(string path)
        {
            using (BinaryReader reader = new BinaryReader(File.Open(path, FileMode.Open)))
            {
                // At most 1 MiB (1,048,576 bytes) is read; a longer file comes back truncated, and
                // a shorter one at its real length.
                byte[] buffer = reader.ReadBytes(1024 * 1024);
                return buffer;
            }
        }
    }
}
