/*
 * Loads the DustDevilTest scene once, shifted by -4 on z, and gives each test instance its own
 * FbxGroup built from that shared copy.
 */
using System;
using Vault;
using DalbeNo;
using DalbeNo.Graphics;

namespace SandWars
{
    public class DustDevilModelTest
    {
        FbxGroup model;
        static FbxGroup instance;
        
        public DustDevilModelTest()
        {
            model = new FbxGroup(instance);
        }

        public FbxGroup Model { get { return model;}}

        static DustDevilModelTest()
        {
            instance = Arena.Content.Load<Vault.Scene.Node>("Environment/DustDevilTest") as FbxGroup;

            instance.Local.Translate(0, 0, -4.0f);

        }
    }
}
