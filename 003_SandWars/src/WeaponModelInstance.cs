using Microsoft.Xna.Framework;
using DalbeNo.Graphics;

namespace SandWars
{
    // WeaponModelInstance contains the information of the models of the mech suits weapons
    // it is used by the player to update and present his weapons
    public class WeaponModelInstance
    {
        /// <summary>
        /// Each weapon type has four slots, and they stay null until assigned.
        /// </summary>
        public FbxGroup[] lasers = new FbxGroup[4];
        public FbxGroup[] grenadeLaunchers = new FbxGroup[4];
        public FbxGroup[] flameThrowers = new FbxGroup[4];
    }
}
