using Vault;
using MissionTester;

namespace SandWars
{
    public static class EnemySpawn
    {
        /// <summary>
        /// Fixed spawn cap of 12 alongside a global, mutable spawn counter.
        /// </summary>
        public const int MaxSpawn = 12;
        public static int SpawnCount;
    }
}
