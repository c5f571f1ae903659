/*
 * Holds fixed damage and reload values for three weapons at three levels each, all built once in
 * the constructor. Damage and ReloadTime pick the weapon's table by casting the Weapons value to
 * int, and the level by array index, so a level outside 0..2 throws IndexOutOfRangeException.
 */
using DalbeNo;

namespace SandWars
{
    public class GunUpgrade
    {
        public const int MaxUpgrades = 3;

        /// <summary>
        /// Slots follow InitWeaponry's order, so lookups reach the right table only when the
        /// Weapons values are Laser 0, Flamer 1 and GrenadeLauncher 2.
        /// </summary>
        WeaponUpgrade[] upgrade = new WeaponUpgrade[3];

        #region Constructors
        public GunUpgrade()
        {
            InitWeaponry();
        }
        #endregion

        void InitWeaponry()
        {
            // Order is Laser, Flamer, Grenade
            upgrade[0] = new WeaponUpgrade(Weapons.Laser);
            upgrade[1] = new WeaponUpgrade(Weapons.Flamer);
            upgrade[2] = new WeaponUpgrade(Weapons.GrenadeLauncher);
        }

        /// <summary>
        /// Example: Damage(Weapons.Flamer, 2) returns 21.0, and ReloadTime(Weapons.Flamer, 2)
        /// returns .10.
        /// </summary>
        public float Damage(Weapons weapon, int level)
        {
            return upgrade[(int) weapon].Damage(level);
        }

        public float ReloadTime(Weapons weapon, int level)
        {
            return upgrade[(int) weapon].Reload(level);
        }

        class WeaponUpgrade
        {
            Upgrade[] upgrades = new Upgrade[3];

            public WeaponUpgrade(Weapons weapon)
            {
                // A weapon outside the three cases leaves every level slot null, so Damage or
                // Reload for it would throw NullReferenceException.
                switch(weapon)
                {
                    case Weapons.Laser:
                        InitLaser(upgrades);
                        break;
                    case Weapons.Flamer:
                        InitFlamer(upgrades);
                        break;
                    case Weapons.GrenadeLauncher:
                        InitGrenade(upgrades);
                        break;
                    default:
                        break;
                }
            }

            public float Damage(int level)
            {
                return upgrades[level].Damage;
            }

            public float Reload(int level)
            {
                return upgrades[level].Reload;
            }

            /// <summary>
            /// Flamer damage rises by 7 per level while its reload falls from .12 to .10.
            /// </summary>
            static void InitFlamer(Upgrade[] upgrades)
            {
                upgrades[0] = new Upgrade(7.0f, .12f);
                upgrades[1] = new Upgrade(14.0f, .11f);
                upgrades[2] = new Upgrade(21.0f, .10f);
            }
            /// <summary>
            /// Grenade damage rises by 2 per level, and its reload falls once, to .43.
            /// </summary>
            static void InitGrenade(Upgrade[] upgrades)
            {
                upgrades[0] = new Upgrade(4.5f, .45f);
                upgrades[1] = new Upgrade(6.5f, .43f);
                upgrades[2] = new Upgrade(8.5f, .43f);
            }
            /// <summary>
            /// Laser damage rises from 1.2 to 2.1 while its reload stays at .23.
            /// </summary>
            static void InitLaser(Upgrade[] upgrades)
            {
                upgrades[0] = new Upgrade(1.2f, .23f);
                upgrades[1] = new Upgrade(1.6f, .23f);
                upgrades[2] = new Upgrade(2.1f, .23f);
            }

            /// <summary>
            /// Damage and reload pair that stays fixed after construction, since both setters are
            /// private.
            /// </summary>
            class Upgrade
            {
                public Upgrade(float damage, float reload)
                {
                    Damage = damage;
                    Reload = reload;
                }

                public float Damage { get; private set; }
                public float Reload { get; private set; }
            }
        }
    }
}
