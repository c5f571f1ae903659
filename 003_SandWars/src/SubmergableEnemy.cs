/*
 * Lets an enemy be switched between submerged and surfaced, with Submerged taking a bool and
 * IsSubmerged returning one.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
namespace SandWars
{
    public interface SubmergableEnemy
    {
        void Submerged(bool submerge);
        bool IsSubmerged();
    }
}
