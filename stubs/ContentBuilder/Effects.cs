namespace ContentBuilder
{
    static class Effects
    {
        public static void Write(string root) { }
    }
}
