namespace ContentBuilder
{
    static class Audio
    {
        public static void Write(string root) { }
    }
}
