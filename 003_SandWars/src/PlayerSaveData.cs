/*
 * Snapshots a player's progress into properties that only this class can set. Set copies crystals,
 * score, lives, weapon, side and three weapon upgrade levels, and folds the current kills into the
 * total.
 */
namespace SandWars
{
    public class PlayerSaveData
    {
        public PlayerSaveData()
        {
            // Upgrade must exist before Set runs, since Upgrading writes levels into it rather
            // than keeping the player's own Upgrades object.
            Upgrade = new Upgrades();
        }

        private void SetUpgrades(Upgrades upgrades)
        {
            // Only the flamer, laser and grenade launcher levels are copied; other upgrade entries
            // are not touched.
            Upgrading(SelectableUpgrades.Flamer, upgrades);
            Upgrading(SelectableUpgrades.Laser, upgrades);
            Upgrading(SelectableUpgrades.GrenadeLauncher, upgrades);
        }

        private void Upgrading(SelectableUpgrades upgrade, Upgrades upgrades)
        {
            Upgrade.SetLevel(upgrade, upgrades.GetWeaponLevel(upgrade));
        }

        public void Set(Player player)
        {
            Set(player.Crystals, player.Score, player.Kills, player.TotalKills, 
                player.Lives, player.Upgrades, player.Gun.CurrentWeapon, player.Left);
        }

        public void Set(long crystals, long score, long kills, long totalKills, int lives, Upgrades upgrades, 
            Weapons current, bool left)
        {
            // Kills move into the total and Kills restarts at 0: totalKills 100 and kills 12 give
            // TotalKills 112 and Kills 0.
            this.TotalKills = totalKills + kills;
            this.Crystal = crystals;
            this.Score = score;
            this.Lives = lives;
            this.Kills = 0;
            this.Weapon = current;
            LeftSide = left;
            SetUpgrades(upgrades);
        }

        public long Kills
        {
            get;
            private set;
        }

        public long TotalKills
        {
            get;
            private set;
        }

        public long Crystal
        {
            get;
            private set;
        }

        public long Score
        {
            get;
            private set;
        }

        public int Lives
        {
            get;
            private set;
        }

        public Weapons Weapon
        {
            get;
            private set;
        }

        public Upgrades Upgrade
        {
            get;
            private set;
        }

        public bool LeftSide
        {
            get;
            private set;
        }
    }
}
