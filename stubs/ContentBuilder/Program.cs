// Stands in for the XNA content pipeline and the XACT tool: writes the game's placeholder content
// (see ../../../shared/CONTENT.md) into the Content folder named by the first argument.
using System;
using System.IO;

namespace ContentBuilder
{
    static class Program
    {
        static int Main(string[] args)
        {
            string root = Path.GetFullPath(args.Length > 0 ? args[0] : "Content");
            Directory.CreateDirectory(root);
            Textures.Write(root);
            Audio.Write(root);
            Effects.Write(root);
            Models.Write(root);
            Missions.Write(root);
            Console.WriteLine("ContentBuilder: content written to " + root);
            return 0;
        }
    }
}
