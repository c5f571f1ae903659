/*
 * Fixed particle budgets and burst sizes for the sand puff, gas and explosion effects.
 */
namespace Vault.Particles {
    public static class ParticleSettings {
        public const int TotalparticlesSandPuff = 3000;
        public const int OnePuff = 10;
        public const int TotalParticlesGas = 100;
        /// <summary>
        /// Two bursts of three give six gas particles per second.
        /// </summary>
        public const int GasBurstsPerSecond = 2;
        public const int GasPerBurst = 3;
        public const int TotalParticlesExplosion = 2000;
        public const int OneExplosion = 10;
    }
}
