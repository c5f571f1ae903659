/*
 * Holds four wall objects and registers them as a group with the level items, with the collision
 * system as static bodies, with the scene graph and with the AI entity selector. AddWall fills the
 * slots in call order. Restart rewinds that order and reactivates any walls already stored, so
 * later AddWall calls overwrite the slots from zero.
 */
namespace SandWars
{
    public class BaseWall
    {
        private int wallCount;

        private Wall[] wall = new Wall[4];
        
        public Wall GetWall(int index)
        {
            return (wall[index] as Wall);
        }
        
        public BaseWall()
        {
        }
        
        public void Restart()
        {
            wallCount = 0;
            for (int i = 0; i < 4; ++i)
            {
                if (this.wall[i] != null)
                {
                    this.wall[i].ActiveItem = true;
                }
            }
        }
        
        public void ResetHealth()
        {
            for (int i = 0; i < 4; ++i)
            {
                this.wall[i].SetHealth(100f);
            }
        }
        
        public void AddWall(Wall wall)
        {
            // wallCount is the next free slot, so a fifth call before Restart indexes past the
            // four-element array.
            this.wall[wallCount] = wall;
            wallCount++;
        }

        /// <summary>
        /// Expects all four slots to be filled. RemoveFromAI undoes only the AI registration made
        /// here.
        /// </summary>
        public void AddToScene()
        {
            for (int i = 0; i < 4; ++i)
            {
                Arena.AssetManager.LevelItems.Add(this.wall[i]);
                God.Add(this.wall[i] , CollisionType.Static );
                ((Vault.Scene.Group)Arena.Scene).Add(this.wall[i].Model);
                AIEntitySelector.AddEntity(this.wall[i]); 
            }
        }

        public void RemoveFromAI()
        {
            for (int i = 0; i < 4; ++i)
            {
                AIEntitySelector.RemoveEntity(this.wall[i]); 
            }
        }
    }
}
