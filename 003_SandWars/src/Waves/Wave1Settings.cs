/*
 * Builds the fifteen enemy waves of this setting. Init derives group sizes from a base of 4 and
 * multiplies every group by the current player count. When exactly two players are in, it lowers
 * each wave's float setting by 0.4. It then stores the array and its length in the inherited waves
 * and numWaves. Each Wave takes its enemy groups in order, the float value and, for three of the
 * waves, isCircle: true. Because Init reads Arena.Players.PlayerCount, it must run after the
 * player count is known.
 */
namespace Waves
{
    /// <summary>
    /// Fills the waves and numWaves members it inherits from WaveSetting.
    /// </summary>
    public class Wave1Settings : WaveSetting
    {
        /// <summary>
        /// Replaces the whole array each time it runs, so calling it again with a different player
        /// count rebuilds every group size.
        /// </summary>
        public override void Init()
        {
            // Base group size; every other size is a multiple of it.
            int basic = 4;
            // Resulting sizes per player: many 8, manyMany 12, manyDivide1 20, manyDevide2 24 and
            // max 40 enemies.
            int many = basic * 2;
            int manyMany = basic * 3;
            int manyDivide1 = basic * 5;
            int manyDevide2 = basic * 6;
            int max = basic * 10;

            // Subtracted from every wave's float value; it stays 0 for one player or any count
            // other than two.
            float reduction = 0f;
            // With two players, the first wave's 0.6 becomes 0.2, and the eleventh wave's 0.5
            // becomes 0.1, the smallest value in the table.
            if (SandWars.Arena.Players.PlayerCount == 2)
                reduction = 0.4f;

            // Counts shown for one player are doubled for two. Wave 1 has 12 Crawlers. Waves 6 and
            // 12 are Collector-only, with 3 groups of 12 and 2 groups of 24. Wave 9 has nine
            // groups of 4. Wave 15 ends with 40 plus 20 Crawlers, 60 per player or 120 for two.
            // isCircle is set only on waves 4, 8 and 14. Each new TypesInWaves[n] size must match
            // the number of entries in its initializer, or the code does not compile.
            waves = new Wave[15]
      {
        new Wave(new TypesInWaves[1]
        {
          new TypesInWaves(manyMany * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Crawler)
        }, 0.6f - reduction),
        new Wave(new TypesInWaves[2]
        {
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.CrawlerBaseAttack),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Crawler)
        }, 0.9f - reduction),
        new Wave(new TypesInWaves[4]
        {
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.CrawlerBaseAttack),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Crawler),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Hider),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.CrawlerBaseAttack)
        }, 0.9f - reduction),
        new Wave(new TypesInWaves[4]
        {
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Crawler),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Spitter),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Hider),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.CrawlerBaseAttack)
        }, 0.9f - reduction, isCircle: true),
        new Wave(new TypesInWaves[6]
        {
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.CrawlerBaseAttack),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Crawler),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Spitter),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.GrassHopper),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Crawler),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.CrawlerBaseAttack),
        }, 0.9f - reduction),
        new Wave(new TypesInWaves[3]
        {
          new TypesInWaves(manyMany * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Collector),
          new TypesInWaves(manyMany * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Collector),
          new TypesInWaves(manyMany * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Collector)
        }, 0.7f - reduction),
        new Wave(new TypesInWaves[5]
        {
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Crawler),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Spitter),
          new TypesInWaves(many * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.CrawlerBaseAttack),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Spitter),
          new TypesInWaves(many * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Hider)
        }, 0.8f - reduction),
        new Wave(new TypesInWaves[6]
        {
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.CrawlerBaseAttack),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.GrassHopper),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Hider),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.CrawlerBaseAttack),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Hider),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.CrawlerBaseAttack)
        }, 0.8f - reduction, isCircle: true),
        new Wave(new TypesInWaves[9]
        {
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Crawler),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.CrawlerBaseAttack),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Crawler),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.GrassHopper),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.CrawlerBaseAttack),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Crawler),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.CrawlerBaseAttack),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Crawler),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.CrawlerBaseAttack)
        }, 0.7f - reduction),
        new Wave(new TypesInWaves[7]
        {
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.GrassHopper),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Crawler),
          new TypesInWaves(many * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Spitter),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Crawler),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.CrawlerBaseAttack),
          new TypesInWaves(many * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Hider),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.CrawlerBaseAttack)
        }, 0.7f - reduction),
        new Wave(new TypesInWaves[8]
        {
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.CrawlerBaseAttack),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Spitter),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.CrawlerBaseAttack),
          new TypesInWaves(many * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Crawler),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.CrawlerBaseAttack),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Spitter),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.CrawlerBaseAttack),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Spitter)
        }, 0.5f - reduction),
        new Wave(new TypesInWaves[2]
        {
          new TypesInWaves(manyDevide2 * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Collector),
          new TypesInWaves(manyDevide2 * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Collector)
        }, 0.6f - reduction),
        new Wave(new TypesInWaves[7]
        {
          new TypesInWaves(many * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Hider),
          new TypesInWaves(many * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.CrawlerBaseAttack),
          new TypesInWaves(many * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Spitter),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.CrawlerBaseAttack),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Spitter),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.CrawlerBaseAttack),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Hider)
        }, 0.6f - reduction),
        new Wave(new TypesInWaves[8]
        {
          new TypesInWaves(many * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Hider),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.CrawlerBaseAttack),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Crawler),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Hider),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.GrassHopper),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.CrawlerBaseAttack),
          new TypesInWaves(basic * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Crawler),
          new TypesInWaves(many * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Hider)
        }, 0.7f - reduction, isCircle: true),
        new Wave(new TypesInWaves[2]
        {
          new TypesInWaves(max * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Crawler),
          new TypesInWaves(manyDivide1 * SandWars.Arena.Players.PlayerCount, SandWars.EnemyTypes.Crawler)
        }, 0.6f - reduction)
      };
            // Taken from the array, here 15, so adding or removing a Wave only needs the new
            // Wave[n] size to match its entries.
            numWaves = waves.Length;
        }
    }
}
