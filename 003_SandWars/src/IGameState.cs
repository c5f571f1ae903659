/*
 * Contract for a game state: Load, Unload, a per-frame Update that returns a GameState, and Draw.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
namespace SandWars
{
    public interface IGameState
    {
        void Load();
        void Unload();
        GameState Update(float elapsed);
        void Draw();
    }
}
