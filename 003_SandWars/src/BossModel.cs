/*
 * Loads the worm model once in a static constructor and moves it by the position of each node
 * named joint77, then by -4 on z; each instance then builds its own FbxGroup from that shared
 * group.
 */
using DalbeNo.Graphics;
using Vault.Scene;

namespace SandWars
{
    public class BossModel
    {
        FbxGroup model;

        static FbxGroup instance;

        static Find.Callback cu;

        public BossModel()
        {
            model = new FbxGroup(instance);
        }        

        static BossModel()
        {
            instance = Arena.Content.Load<Node>("Enemies\\worm-animated") as FbxGroup;
            Find.ForEach(instance, "joint77", new Find.Callback((Node node) =>
            {
                var cuP = node as Group;
                instance.Local.Translate(cuP.Local.Position);
            }));
            instance.Local.Translate(0, 0, -4.0f);
        }

        public FbxGroup Model
        {
            get { return model; }
        }
    }
}
