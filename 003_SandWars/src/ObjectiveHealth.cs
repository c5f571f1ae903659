/*
 * Exposes a float health value that can be read and set; with no access modifier, the interface is
 * internal to its assembly.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
namespace SandWars
{
    interface ObjectiveHealth
    {
        float Health();
        void SetHealth(float amount);
    }
}
