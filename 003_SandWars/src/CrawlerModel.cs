/*
 * Loads the animated crawler asset once into a shared FbxGroup and gives each CrawlerModel its own
 * FbxGroup built from it. The texture constructor also swaps the crawler diffuse texture
 * throughout the new copy.
 */
using System;
using Vault;
using Microsoft.Xna.Framework.Graphics;
using DalbeNo.Graphics;
using static DalbeNo.Collide;
using Vault.Scene;
using Vault.Render;

namespace SandWars
{
    public class CrawlerModel
    {
        FbxGroup model;
        static FbxGroup instance;

        public CrawlerModel()
        {
            model = new FbxGroup(instance);
        }

        public CrawlerModel(Texture texture)
        {
            model = new FbxGroup(instance);
            ChangeTexture(model, texture);
        }

        public FbxGroup Model
        {
            get
            {
                return model;
            }
        }

        /// <summary>
        /// Runs before the first instance is created, so instance is set before either constructor
        /// reads it. Multiplying the orientation by Identity*2 scales the shared model by two.
        /// </summary>
        static CrawlerModel()
        {
            instance = Arena.Content.Load<Node>("Enemies/crawler-animated") as FbxGroup;
            instance.Local.Translate(0, 0, 0);
            instance.Local.Orientation = instance.Local.Orientation * (Matrix3x3.Identity * 2);
        }

        /// <summary>
        /// Recurses through groups into their children and through models into their meshes. Nodes
        /// of any other kind are left as they are.
        /// </summary>
        private static void ChangeTexture(Node root, Texture texture)
        {
            Group group = root as Group;

            if (group != null)
            {
                foreach (Node node in group.Children)
                {
                    ChangeTexture(node, texture);
                }
            }
            else
            {
                Model<FbxVertex> model = root as Model<FbxVertex>;
                if (model != null)
                {
                    foreach (Mesh<FbxVertex> mesh in model.Meshes)
                    {
                        ChangeTexture(mesh, texture);
                    }
                }
            }
        }

        /// <summary>
        /// Only a DiffuseMap whose current texture name starts with "crawler-texture"
        /// (case-insensitive) is replaced; Find returning a negative index means there is no such
        /// parameter.
        /// </summary>
        private static void ChangeTexture(Mesh<FbxVertex> mesh, Texture texture)
        {
            int index = mesh.material.parameters.Find("DiffuseMap");
            TextureValue val = index >= 0 ? mesh.material.parameters.Values[index].value as TextureValue : null;
            if (val != null && val.value.Name.StartsWith("crawler-texture", StringComparison.CurrentCultureIgnoreCase))
            {
                mesh.material.parameters["DiffuseMap"] = new TextureValue(texture);
            }
        }
    }

}
