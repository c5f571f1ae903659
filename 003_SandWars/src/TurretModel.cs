/*
 * Loads the turret node once, in the static constructor, and gives each TurretModel its own
 * FbxGroup built from that shared instance.
 */
using DalbeNo.Graphics;

namespace SandWars
{
    public class TurretModel
    {
        private FbxGroup model;

        private static FbxGroup instance;
        static TurretModel()
        {
            instance = Arena.Content.Load<Vault.Scene.Node>("Items\\TurretWTop") as FbxGroup;
            instance.Local.Translate(0, 0, 0);
        }

        public TurretModel()
        {
            model = new FbxGroup(instance);
        }

        public FbxGroup Model
        {
            get { return model; }
        }
    }
}
