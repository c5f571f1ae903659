/*
 * Loads the rock model once, in the static constructor, and gives each StoneModel its own FbxGroup
 * built from that shared instance. Arena.Content must be ready before the first StoneModel is
 * used, since the static constructor runs then.
 */
using System;
using Vault;
using Vault.Scene;

namespace SandWars
{
    public class StoneModel
    {
        #region Fields

        DalbeNo.Graphics.FbxGroup model;
        static DalbeNo.Graphics.FbxGroup instance;

        #endregion
        #region Construction

        static StoneModel()
        {
            instance = Arena.Content.Load<Node>(@"Environment\Rocks") as DalbeNo.Graphics.FbxGroup;
            instance.Local.Translate(0, 0, 0);
        }
        public StoneModel()
        {
            this.model = new DalbeNo.Graphics.FbxGroup(instance);
        }

        #endregion
        #region Public Properties

        public DalbeNo.Graphics.FbxGroup Model
        {
            get { return this.model; }
        }

        #endregion
    }
}
