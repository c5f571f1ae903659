/*
 * Gives every crawler its own FbxGroup built from one shared crawler model. The static constructor
 * runs once before first use: it loads the blue crawler texture and builds the shared model. Each
 * instance constructor then wraps that shared model in a new FbxGroup, exposed through Model.
 */
using static DalbeNo.Collide;
using SandWars;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DalbeNo.Graphics;
using Vault;
using Vault.Render;
using Vault.Scene;


namespace SandWars
{
    public class CrawlerModelCollector
    {
        DalbeNo.Graphics.FbxGroup model;

        static DalbeNo.Graphics.FbxGroup instance;

        public CrawlerModelCollector()
        {
            model = new DalbeNo.Graphics.FbxGroup(instance);
        }

        /// <summary>
        /// This crawler's copy of the shared crawler model (this.model)
        /// </summary>
        public DalbeNo.Graphics.FbxGroup Model
        {
            get { return model; }
        }

        static CrawlerModelCollector()
        {
            Texture texture = Arena.Content.Load<Texture>("crawler-textureBlue");

            instance = new CrawlerModel(texture).Model;

            instance.Local.Translate(0.0f,0.0f,0.0f);
        }
    }
}
