namespace SandWars
{
    /// <summary>
    /// Defines the enemy types. Globally enemy types are referenced by type not NPCType where applicable.
    /// </summary>
    public enum EnemyTypes
    {
        GrassHopper = 0,
        Spitter,
        Crawler,
        CrawlerBaseAttack,
        Hider,
        Collector,
        OlMightyBasterd,
        /// <summary>
        /// CountEnemies equals 7 and CountFsm equals 8. StoneShatter and NotUsable fall outside
        /// both counts.
        /// </summary>
        CountEnemies,
        CountFsm,
        StoneShatter,
        NotUsable
    }
}
