/*
 * Each instance gets its own FbxGroup built from one shared template. The static constructor
 * creates that template once from a CrawlerModel with a brown texture, so Arena.Content must be
 * ready before the class is first used.
 */
#region Using Statements
using DalbeNo.Graphics;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Vault.Scene;

using Vault;
#endregion

namespace SandWars
{
    public class CrawlerModelHide
    {
        FbxGroup model;
        static FbxGroup instance;

        public CrawlerModelHide()
        {
            model = new FbxGroup(instance);
        }

        public FbxGroup Model
        {
            get { return model; }
        }

        static CrawlerModelHide()
        {
            Texture carrier = Arena.Content.Load<Texture>("crawler-textureBrown");
            instance = new CrawlerModel(carrier).Model;
            instance.Local.Translate(0f, 0f, 0f);
        }
    }
}
