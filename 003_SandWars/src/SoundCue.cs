/*
 * Names the sound cues, numbered from zero in declaration order; the blank lines only group them
 * and do not change any value.
 */
namespace SandWars
{
    public enum SoundCue
    {
        #region sound managed sounds
        DrillDrilling = 0,
        Flamethrower,
        FlamethrowerEnd,
        ConcreteTiles,
        DustFlyEnginePlayer1,
        DustFlyEnginePlayer2,
        DustFlyHullHit,
        DustFlyCrash,
        TurretDeploy,

        MenuJump,
        MenuChoose,
        MenuMusic,
        GameMusic,
        StatScreen,
        NextPlayer,
        NextWave,
        DustflyInitiated,
        EnteringShopArea,
        Welcome,
        MissionCompleted,
        MissionFailed,
        GameOver,

        IntroMusic,

        ShopBuyUpgrade,
        ShopEquip,
        ItemHit,
        BossSpawnEnemy,
        SandPuff,

        DropOffSound,

        PodEngine,

        StonesCrumbling,

        WormIsHit,

        Denied,

        GetTrophy,

        #endregion

        /// <summary>
        /// Count is 34, one past GetTrophy (33); adding a cue before it shifts every later value
        /// and raises Count.
        /// </summary>
        Count
    }
}
