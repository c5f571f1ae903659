namespace ContentBuilder
{
    static class Models
    {
        public static void Write(string root) { }
    }
}
