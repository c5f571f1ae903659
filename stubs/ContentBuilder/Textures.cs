namespace ContentBuilder
{
    static class Textures
    {
        public static void Write(string root) { }
    }
}
