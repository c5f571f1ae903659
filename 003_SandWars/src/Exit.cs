/*
 * A menu piece with no content of its own. Load and Draw do nothing, and every Update returns
 * GameState.End, so reaching this piece sends the game to its end state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SandWars
{
    class Exit : MenuPiece
    {
        public Exit(MenuDraw menuDraw, Viewport view) : base(menuDraw)
        {
            
        }

        public override void Load()
        {
        }

        public override GameState Update(float elapsed)
        {
            return GameState.End;
        }

        public override void Draw()
        {
        }
    }
}
