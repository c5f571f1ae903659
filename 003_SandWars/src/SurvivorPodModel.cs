/*
 * Each instance builds its own FbxGroup from one shared template. The static constructor loads
 * that template once from the Environment/Pod asset and moves it by -4 along z, so Arena.Content
 * must be ready before the class is first used.
 */
#region Using Statements
using DalbeNo.Graphics;

using Microsoft.Xna.Framework;
using Vault.Scene;

using Vault;
#endregion

namespace SandWars
{
    public class SurvivorPodModel
    {
        FbxGroup model;
        static FbxGroup instance;

        static SurvivorPodModel()
        {
            // Load the model, because cloning does not copy the whole bloody model?!?
            instance = Arena.Content.Load<Vault.Scene.Node>("Environment/Pod") as FbxGroup;
            instance.Local.Translate(0f, 0f, -4f);
        }

        public SurvivorPodModel()
        {
            model = new FbxGroup(instance);
        }

        public FbxGroup Model
        {
            get { return model; }
        }
    }
}
