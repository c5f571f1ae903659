/*
 * Identifies each particle system by number from zero; Count (13) equals the number of systems
 * before it.
 */
namespace SandWars
{
    public enum ParticleSystemID
    {
        SimpleSystem = 0,
        SubmergeDigSystem,
        GravitySystem,
        EnemyWalk,
        NoOp,
        Flamer,
        SurvivorPodDropped,
        GrenadeExplosion_SmokePlanarSpread,
        GrenadeExplosion_SmokeRandomSpread,
        GrenadeExplosion_Fire,
        EnemyHit,
        IntroStoneCrumble,
        IntroStoneLand,
        Count
    }
}
