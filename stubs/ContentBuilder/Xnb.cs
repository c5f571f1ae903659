// Part of the content pipeline stand-in: writes an XNB file (DesktopGL, version 5, uncompressed).
using System;
using System.IO;

namespace ContentBuilder
{
    static class Xnb
    {
        /// <summary>Writes root/asset.xnb with the given type readers (the root object uses the first)
        /// and the payload the body writes.</summary>
        public static void Write(string root, string asset, string[] readers, Action<BinaryWriter> body)
        {
            string path = Path.Combine(root, asset.Replace('\\', '/').Replace("//", "/") + ".xnb");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var data = new MemoryStream();
            var w = new BinaryWriter(data);
            w.Write7BitEncodedInt(readers.Length);
            foreach (string r in readers) { w.Write(r); w.Write(0); }
            w.Write7BitEncodedInt(0);
            w.Write7BitEncodedInt(1);
            body(w);
            w.Flush();
            using var file = new BinaryWriter(File.Create(path));
            // Flag byte 0 marks the file uncompressed; MonoGame's pipeline can also write
            // compressed XNB.
            file.Write(new[] { (byte)'X', (byte)'N', (byte)'B', (byte)'d', (byte)5, (byte)0 });
            file.Write((int)data.Length + 10);
            file.Write(data.ToArray());
        }
    }
}
