/*
 * Builds the second wave set. Init fills the inherited waves array with twenty Wave objects,
 * stores their number in numWaves, and then tells the objective manager how many of those waves
 * report IsObjective. Each Wave is a list of TypesInWaves entries, each pairing an enemy count
 * with an EnemyTypes value, followed by a float and, for some waves, one or two booleans. Every
 * count is a multiple of mediumWaveCount times Arena.Players.PlayerCount, so enemy numbers grow in
 * step with the player count. Every float is lowered by currentThreshold when exactly two players
 * are present.
 */
using DalbeNo.Graphics;
using Vault;
using SandWars;

namespace Waves
{
    /// <summary>
    /// WaveSettings for the second wave set.
    /// </summary>
    public class Wave2Settings : WaveSetting
    {
        /// <summary>
        /// Initializes the settings.
        /// </summary>
        public override void Init()
        {
            // Base unit for every count in this method. Changing it rescales all twenty waves at
            // once, because every entry is built from this value or one of the four multiples
            // below. With one player a plain entry asks for 4 enemies; with two players it asks
            // for 8.
            int mediumWaveCount = 4;

            // Doubled unit: 8 per player. Most waves use it next to the plain unit for the heavier
            // groups. For example, waves[14] alternates seven Crawler entries of this size with
            // six CrawlerBaseAttack entries of the plain size: 7 × 8 + 6 × 4 = 80 enemies for one
            // player, 160 for two.
            int doubleMediumWaveCount = mediumWaveCount * 2;
            // Fourfold unit: 16 per player. It appears only three times: one Hider entry in
            // waves[2], one Spitter entry in waves[3] and one Collector entry in waves[11].
            int quadMediumWaveCount = mediumWaveCount * 4;
            // Sixfold unit: 24 per player, used only in Collector entries. waves[5] holds two of
            // them plus a doubled one, so 24 + 24 + 8 = 56 Collectors for one player and 112 for
            // two.
            int sextupuleMediumWaveCount = mediumWaveCount * 6;
            // Tenfold unit: 40 per player, also only for Collectors. waves[11] pairs it with the
            // fourfold unit (40 + 16 = 56 per player), and waves[17] pairs it with the sixfold
            // unit (40 + 24 = 64 per player).
            int decupleMediumWaveCount = mediumWaveCount * 10;
            // Subtracted from the float passed to every Wave below. It stays at zero unless the
            // check that follows finds two players. The largest float, 0.65, is then used as is
            // for one player, and the smallest, 0.3 in waves[17], stays positive even after the
            // two-player reduction brings it to 0.1.
            float currentThreshold = 0.0f;

            // The test is for exactly two. Any other player count, including three or more, leaves
            // currentThreshold at zero. Enemy counts still scale with that count, because each
            // entry multiplies by PlayerCount on its own: with three players, waves[0] totals 3 ×
            // 48 = 144.
            if(Arena.Players.PlayerCount == 2)
            {
                // This shifts every float by the same amount. waves[0] goes from 0.6 to 0.4 and
                // the seven waves using 0.65 go to 0.45. The relative order of the waves' floats
                // stays the same.
                currentThreshold = 0.2f;
            }

            // Twenty waves, listed in order. Wave is called in three forms: entries and float
            // only; with one boolean; or with false followed by true. Within a wave the entries
            // keep the order written. Worked total for waves[0]: its nine entries are four plain
            // CrawlerBaseAttack, one plain Crawler, one plain GrassHopper and three doubled
            // Crawler, giving 4 × 4 + 4 + 4 + 3 × 8 = 48 enemies for one player and 96 for two,
            // with float 0.6 or 0.4.
            waves = new Wave[] 
            { 
                new Wave(
                    new TypesInWaves[]
                    {
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Crawler),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.GrassHopper),
                        new TypesInWaves(doubleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Crawler),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(doubleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Crawler),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(doubleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Crawler),
                    }, 0.6f - currentThreshold, true),
                new Wave(
                    new TypesInWaves[]
                    {
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Spitter),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Crawler),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Spitter),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.GrassHopper),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Crawler),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Spitter),                        
                    }, 0.5f - currentThreshold),
                new Wave(
                    new TypesInWaves[]
                    {
                        new TypesInWaves(quadMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Hider),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(doubleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Hider),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.GrassHopper),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(doubleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Hider),
                    }, 0.5f - currentThreshold, true),
                new Wave(
                    new TypesInWaves[]
                    {
                        new TypesInWaves(doubleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(doubleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Spitter),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.GrassHopper),
                        new TypesInWaves(doubleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Spitter),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(quadMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Spitter),
                    }, 0.5f - currentThreshold, false, true),
                new Wave(
                    new TypesInWaves[]
                    {
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(doubleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Spitter),
                        new TypesInWaves(doubleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Hider),
                        new TypesInWaves(doubleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Crawler),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Hider),
                        new TypesInWaves(doubleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Crawler),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Crawler),
                    }, 0.5f - currentThreshold, true),
                new Wave(
                    new TypesInWaves[]
                    {
                        new TypesInWaves(sextupuleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Collector),
                        new TypesInWaves(sextupuleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Collector),
                        new TypesInWaves(doubleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Collector),
                    }, 0.5f - currentThreshold),
                new Wave(
                    new TypesInWaves[]
                    {
                        new TypesInWaves(doubleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Hider),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Hider),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Hider),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Hider),
                    }, 0.65f - currentThreshold, true),
                new Wave(
                    new TypesInWaves[]
                    {
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.GrassHopper),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.GrassHopper),
                        new TypesInWaves(doubleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.GrassHopper),
                        new TypesInWaves(doubleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                    }, 0.65f - currentThreshold, false, true),
                new Wave(
                    new TypesInWaves[]
                    {
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Crawler),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Spitter),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Crawler),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.GrassHopper),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Spitter),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Crawler),
                    }, 0.65f - currentThreshold, false),
                new Wave(
                    new TypesInWaves[]
                    {
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Crawler),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Crawler),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Spitter),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Hider),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Spitter),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.GrassHopper),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Crawler),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Hider),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                    }, 0.65f - currentThreshold, false),
                new Wave(
                    new TypesInWaves[]
                    {
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Crawler),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Crawler),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Spitter),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Spitter),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Crawler),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.GrassHopper),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Crawler),
                    }, 0.65f - currentThreshold, true),
                new Wave(
                    new TypesInWaves[]
                    {
                        new TypesInWaves(decupleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Collector),
                        new TypesInWaves(quadMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Collector),
                    }, 0.45f - currentThreshold),
                new Wave(
                    new TypesInWaves[]
                    {
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Hider),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Spitter),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Hider),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Spitter),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Hider),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Spitter),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Hider),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Spitter),
                    }, 0.65f - currentThreshold, true),
                new Wave(
                    new TypesInWaves[]
                    {
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.GrassHopper),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Hider),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Crawler),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.GrassHopper),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Crawler),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Hider),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Crawler),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Hider),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Crawler),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Hider),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Crawler),
                    }, 0.65f - currentThreshold, false, true),
                new Wave(
                    new TypesInWaves[]
                    {
                        new TypesInWaves(doubleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Crawler),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(doubleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Crawler),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(doubleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Crawler),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(doubleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Crawler),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(doubleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Crawler),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(doubleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Crawler),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(doubleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Crawler),
                    }, 0.5f - currentThreshold),
                new Wave(
                    new TypesInWaves[]
                    {
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.GrassHopper),
                        new TypesInWaves(doubleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Hider),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(doubleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Hider),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.GrassHopper),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                    }, 0.65f - currentThreshold, true),
                new Wave(
                    new TypesInWaves[]
                    {
                        new TypesInWaves(doubleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Spitter),
                        new TypesInWaves(doubleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Spitter),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Hider),
                        new TypesInWaves(doubleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Spitter),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Hider),
                    }, 0.6f - currentThreshold),
                new Wave(
                    new TypesInWaves[]
                    {
                        new TypesInWaves(decupleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Collector),
                        new TypesInWaves(sextupuleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Collector),
                    }, 0.3f - currentThreshold, true),
                new Wave(
                    new TypesInWaves[]
                    {
                        new TypesInWaves(doubleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Crawler),
                        new TypesInWaves(doubleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(doubleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.GrassHopper),
                        new TypesInWaves(doubleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.GrassHopper),
                        new TypesInWaves(doubleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Crawler),
                    }, 0.45f - currentThreshold),
                new Wave(
                    new TypesInWaves[]
                    {
                        new TypesInWaves(doubleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(doubleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Crawler),
                        new TypesInWaves(mediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.GrassHopper),
                        new TypesInWaves(doubleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Spitter),
                        new TypesInWaves(doubleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(doubleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.GrassHopper),
                        new TypesInWaves(doubleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(doubleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Crawler),
                        new TypesInWaves(doubleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.CrawlerBaseAttack),
                        new TypesInWaves(doubleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Hider),
                        new TypesInWaves(doubleMediumWaveCount * Arena.Players.PlayerCount, EnemyTypes.Crawler),
                    }, 0.55f - currentThreshold)
            };

            // Set from the finished array, so adding or removing a Wave above updates this count
            // without further edits. It must be assigned before the loop that follows, which uses
            // it as its bound.
            numWaves = waves.Length;

            // Counts only the waves whose IsObjective is true. It restarts from zero on every call
            // to Init, so calling Init again does not carry over the previous total.
            int numObjs = 0;
            // Walks every index of waves, from 0 to 19 with the current list.
            for (int w = 0; w < numWaves; w++)
            {
                // Reads the property from each built Wave instead of repeating the constructor
                // arguments here. The count therefore follows whatever Wave derives from the
                // values it was given.
                if (waves[w].IsObjective)
                {
                    // Each wave adds at most one to the count, so the final total lies between 0
                    // and numWaves.
                    numObjs++;
                }
            }
            // Called last, after the whole array exists, with the constant 1 and the finished
            // count of waves whose IsObjective is true. Running it before the loop would pass a
            // partial total.
            Arena.AssetManager.ObjectiveManager.SetObjectiveCollection(1, numObjs);
        }
    }
}
