namespace ContentBuilder
{
    static class Missions
    {
        public static void Write(string root) { }
    }
}
