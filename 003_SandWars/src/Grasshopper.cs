/*
 * Two model holders that follow one pattern: each instance builds an FbxGroup from a static model
 * created once by its static constructor. CrawlerSpitter uses a CrawlerModel with the green
 * crawler texture. GrasshopperModel loads Enemies/jumper-animated, multiplies its orientation by
 * 0.8 and translates it by -4 on z.
 */
using Microsoft.Xna.Framework.Graphics;
using Vault;
using Vault.Scene;
using DalbeNo.Graphics;

namespace SandWars
{
    public class CrawlerSpitter
    {
        FbxGroup model;

        static FbxGroup instance;

        public CrawlerSpitter()
        {
            model = new FbxGroup(instance);
        }

        public FbxGroup Model
        {
            get { return model; }
        }
        static CrawlerSpitter()
        {
            Texture crawlerTexture = Arena.Content.Load<Texture>("crawler-textureGreen");
            instance = new CrawlerModel(crawlerTexture).Model;
            instance.Local.Translate(0, 0, 0);
        }
    }
    public class GrasshopperModel
    {
        FbxGroup model;

        static FbxGroup instance;

        public GrasshopperModel()
        {
            model = new FbxGroup(instance);
        }

        public FbxGroup Model
        {
            get { return model; }
        }
        static GrasshopperModel()
        {
            instance = Arena.Content.Load<Node>(@"Enemies/jumper-animated") as FbxGroup;
            instance.Local.Orientation *= 0.8f;
            instance.Local.Translate(0, 0, -4);
        }
    }
}
