using Vault;
using Vault.Scene;
using Microsoft.Xna.Framework.Graphics;
using DalbeNo.Graphics;

namespace SandWars
{
    /// <summary>
    /// The model of the crawler that attacks the base (CrawlerNormalAttackBase): the normal crawler's look.
    /// </summary>
    public class CrawlerBase
    {
        FbxGroup model;

        static FbxGroup instance;

        public CrawlerBase()
        {
            model = new FbxGroup(instance);
        }

        public FbxGroup Model
        {
            get { return model; }
        }

        /// <summary>
        /// Runs once before the first CrawlerBase. Every instance copies this purple-textured
        /// crawler.
        /// </summary>
        static CrawlerBase()
        {
            Texture crawlerTexture = Arena.Content.Load<Texture>("crawler-texturePurple");
            instance = new CrawlerModel(crawlerTexture).Model;
            instance.Local.Translate(0, 0, 0);
        }
    }
}
