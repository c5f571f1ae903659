/*
 * Gives each CrawlerModelNormal an FbxGroup built from one static instance. The static constructor
 * creates that instance once, before the type is first used, from a CrawlerModel with the purple
 * crawler texture loaded through Arena.Content.
 */
using Vault;
using Vault.Scene;
using Microsoft.Xna.Framework.Graphics;
using DalbeNo.Graphics;

namespace SandWars
{
    public class CrawlerModelNormal
    {
        FbxGroup model;

        static FbxGroup instance;

        public CrawlerModelNormal()
        {
            model = new FbxGroup(instance);
        }

        public FbxGroup Model
        {
            get { return model; }
        }

        static CrawlerModelNormal()
        {
            Texture crawlerTexture = Arena.Content.Load<Texture>("crawler-texturePurple");
            instance = new CrawlerModel(crawlerTexture).Model;
            instance.Local.Translate(0, 0, 0);
        }
    }
}
