/*
 * Names a second set of sounds, separate from SoundCue; Laser and GrenadeLauncher reuse names from
 * Weapons.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
namespace SandWars
{
    public enum SoundUnits
    {
        Laser = 0,
        GrenadeLauncher,
        CrawlerDying,
        GrassHopperDie,
        ItemPickup,
        Explosion,
        Alarm,
        TreasureFound,
        TurretFire,
        /// <summary>
        /// Count is 9, one past TurretFire.
        /// </summary>
        Count
    }
}
