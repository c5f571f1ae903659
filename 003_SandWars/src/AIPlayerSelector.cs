/*
 * Chooses which of up to two players an enemy should chase. GetTarget settles the one-player and
 * dead-player cases first. Otherwise it scores each player from their normalized distance to the
 * enemy plus a threat value, and the lower score wins. Threat mixes how dangerous the player's
 * current weapon is at that range, looked up through a delegate table filled in the static
 * constructor, with the player's share of the top kill count.
 */
using System;
using Vault;
using DalbeNo;

namespace SandWars
{
    public static class AIPlayerSelector
    {
        private const Int32 WeaponMaxRange = 500;

        public static Int32 GetTarget(Enemy enemy)
        {
            // Arguments:
            //  enemy (Enemy): the current enemy searching for a new target
            // Return:
            //  An index indicating which player it should track (0, 1).

            if(Arena.Players.PlayerCount == 1)
                return 0;
            // A lone player returns 0 before any death check. With two players both dead, player 0
            // is tested first, so the result is 1.
            if(Arena.Players.Player(0).IsDead)
                return 1;
            if(Arena.Players.Player(1).IsDead)
                return 0;

            Player one = Arena.Players.Player(0);
            Player two = Arena.Players.Player(1);
            Single distanceOne = Distance(enemy, one);
            Single distanceTwo = Distance(enemy, two);

            // Evaluate:
            //  - Distance
            //  - Target Weapon
            //  - Kills / Deaths

            Single activationOne = WeaponThreat(one, distanceOne);
            Single activationTwo = WeaponThreat(two, distanceTwo);
            
            Single maxDistance = distanceOne > distanceTwo ? distanceOne : distanceTwo;
            Int64 maxKills = (one.Kills > two.Kills) ? one.Kills : two.Kills;
            // Floors the divisor at 1, so two players with no kills both get 0 rather than a
            // division by zero.
            if(maxKills == 0)
                maxKills = 1;

            // Distances are scaled by the larger one, so the farther player gets 1; distances 50
            // and 100 give 0.5 and 1.0.
            Single normDistanceOne = distanceOne / maxDistance;
            Single normDistanceTwo = distanceTwo / maxDistance;
            Single normKillsOne = (Single) one.Kills / (Single) maxKills;
            Single normKillsTwo = (Single) two.Kills / (Single) maxKills;

            // Weapon threat carries 80% of the weight and relative kills 20%; kills of 4 and 2 add
            // 0.2 and 0.1.
            Single threatOne = activationOne * 0.8f + normKillsOne * 0.2f;
            Single threatTwo = activationTwo * 0.8f + normKillsTwo * 0.2f;

            // Squaring lets distance dominate: normalized 0.5 contributes 0.75 against 3.0 at 1.0,
            // which outweighs any threat gap, since threat stays within 0 to 1.
            Single scoreOne = 3f * normDistanceOne * normDistanceOne + threatOne;
            Single scoreTwo = 3f * normDistanceTwo * normDistanceTwo + threatTwo;

            // A tie goes to player 1.
            return scoreOne < scoreTwo ? 0 : 1;
        }

        private enum WeaponActivation
        {
            Laser,
            Flamer,
            GrenadeLauncher,
            Num,
        }

        private delegate Single WeaponActivationFunction(Single range);

        /// <summary>
        /// Indexed by WeaponActivation, with Num setting the length, so a new curve needs an enum
        /// entry and a slot filled in the static constructor.
        /// </summary>
        private static WeaponActivationFunction[] weaponActivation = new WeaponActivationFunction[(Int32) WeaponActivation.Num];

        static AIPlayerSelector()
        {
            weaponActivation[(Int32) WeaponActivation.Laser] = Laser_WeaponActivation;
            weaponActivation[(Int32) WeaponActivation.Flamer] = Flamer_WeaponActivation;
            weaponActivation[(Int32) WeaponActivation.GrenadeLauncher] = GrenadeLauncher_WeaponActivation;
        }

        /// <summary>
        /// Weapons without a case here are scored with the laser curve.
        /// </summary>
        private static WeaponActivation ToWeaponActivation(Weapons weapon)
        {
            switch (weapon)
            { 
                case Weapons.Laser:
                    return WeaponActivation.Laser;
                case Weapons.Flamer:
                    return WeaponActivation.Flamer;
                case Weapons.GrenadeLauncher:
                    return WeaponActivation.GrenadeLauncher;
            }
            return WeaponActivation.Laser;
        }

        /// <summary>
        /// Falls linearly from 0.75 at range 0 to zero just before range 100; range 50 gives about
        /// 0.37.
        /// </summary>
        private static Single Laser_WeaponActivation(Single range)
        {
            range = Vault.Math.Clamp(range, 0.0f, 100.0f);
            Single result = -range * 0.0075188f + 0.75f;
            if(result < 0)
                return 0;
            return result;
        }
        
        /// <summary>
        /// Quadratic drop from 1 at range 0; range 30 gives 0.703, and the curve reaches zero near
        /// range 55.
        /// </summary>
        private static Single Flamer_WeaponActivation(Single range)
        {
            range = Vault.Math.Clamp(range, 0.0f, 100.0f);
            Single result = 1f - (range * range * 0.00033f);
            if(result < 0)
                return 0;
            return result;
        }
        
        /// <summary>
        /// Peaks at 0.75 at range 30, gives about 0.60 at range 0, and reaches zero a little past
        /// range 97.
        /// </summary>
        private static Single GrenadeLauncher_WeaponActivation(Single range)
        {
            range = Vault.Math.Clamp(range, 0.0f, 100.0f);
            Single result = 1f - (range - 30) * (range - 30) * 0.000166f - 0.25f;
            if(result < 0)
                return 0;
            return result;
        }

        private static Single SquaredDistance(Enemy enemy, Player player)
        {
            return Vault.Math.Abs((player.Position() - enemy.Position()).NormSquared());
        }

        private static Single Distance(Enemy enemy, Player player)
        {
            return Vault.Math.Sqrt(SquaredDistance(enemy, player));
        }

        private static Single WeaponThreat(Player player, Single range)
        {
            WeaponActivationFunction waf = weaponActivation[(Int32) ToWeaponActivation(player.Gun.CurrentWeapon)];

            return waf == null ? 0.0f : waf(range);
        }
    }
}
