// Stands in for the XNA content pipeline's FBX import (DalbeNo's model processor): writes every model the game loads
// in the layout DalbeNo.Graphics.FbxReader reads - a unit box (a flat ground for a war zone's map), one "Opaque"
// material, and the takes and groups the code looks up by name (see ../../../shared/CONTENT.md).
using System.Collections.Generic;
using System.IO;
using System.Numerics;

namespace ContentBuilder
{
    static class Models
    {
        const string Reader = "DalbeNo.Graphics.FbxReader, SandWars";

        /// <summary>A group of the hierarchy: its name, whether it holds a box (as its first leaf), whether its
        /// "Default" and "Take 001" keys turn it upside down, and its child groups.</summary>
        class Group
        {
            public string Name; public bool Box, Upright; public Group[] Children;
        }

        static Group G(string name, params Group[] children) => new Group { Name = name, Children = children };
        static Group B(string name, params Group[] children) => new Group { Name = name, Box = true, Children = children };
        static Group[] Numbered(string prefix, int first, int count, bool box)
        {
            var groups = new Group[count];
            for (int i = 0; i < count; i++) groups[i] = new Group { Name = prefix + (first + i), Box = box, Children = new Group[0] };
            return groups;
        }
        static Group[] Join(params Group[][] lists) { var all = new List<Group>(); foreach (var l in lists) all.AddRange(l); return all.ToArray(); }

        public static void Write(string root)
        {
            string[] take1 = { "Take 001" }, takes2 = { "Take 001", "Take 002" };
            foreach (string asset in new[] { "Shop/LaserLvl1", "Shop/LaserLvl2", "Shop/LaserLvl3", "Shop/GrenadeLvl1",
                "Shop/GrenadeLvl2", "Shop/GrenadeLvl3", "Shop/FlamerLvl1", "Shop/FlamerLvl2", "Shop/FlamerLvl3",
                @"Items\CrystalModel", @"Items\PowerOrb", @"Items\HealthOrb", @"Items\Floor", @"Items\Pod", @"Items\WallCircle",
                "Environment/Pod", "Environment/DustDevilTest" })
                Model(root, asset, B("Root"));
            Model(root, "DF", B("Root", G("weaponDummy")));
            Model(root, "DFGreen", B("Root", G("weaponDummy")));
            Model(root, @"Items\AnimatedTurret", B("Root"), take1);
            Model(root, @"Items\drill_01", B("Root", Numbered("Emit", 0, 7, false)));
            Model(root, @"Items\drill_02", B("Root", Numbered("Emit", 0, 7, false)));
            Model(root, @"Items\TurretWTop", B("Root", B("TurretTop", G("Emit0"), G("Emit1"))));
            // The drill hangs under Dummy01 (the root, as Drill.KillInstant removes it from Children[0]); Dummy01's keys
            // undo the reader's up-axis turn so the drill stands on the ground. Drill stops at end - 250.
            Model(root, @"Items\AnimationDrill", new Group { Name = "Dummy01", Upright = true, Children = new Group[0] }, take1, null, 0, 2000);
            Model(root, "Enemies/crawler-animated", B("Root"), takes2, "crawler-texturePurple");
            Model(root, "Enemies/jumper-animated", B("Root"), take1);
            Model(root, @"Enemies\worm-animated", B("Root", G("joint9"), G("joint77")), takes2);
            Model(root, @"Environment\Rocks", G("Root", Numbered("Rock0", 0, 8, true)));
            Model(root, "FlameModel", G("Root", G("Bone01"), B("Bone02")));
            Model(root, "Maps//StenRose_Up", G("Root", Join(Numbered("Stenrose_Dummy0", 1, 4, false),
                Numbered("Stenrose0", 1, 4, true), Numbered("Stenrose_DestinationDummy0", 1, 4, false))));
            for (int zone = 1; zone <= 4; zone++)
                Model(root, Missions.Map(zone), B("Ground"), null, null, Missions.Size / 2);
        }

        /// <summary>Writes one model: materials, takes ("Default" first, each 0..end), hierarchy, leafs.</summary>
        static void Model(string root, string asset, Group top, string[] takes = null, string diffuseMap = null,
            float ground = 0, long end = 1000)
        {
            takes ??= new string[0];
            Xnb.Write(root, asset, new[] { Reader }, w =>
            {
                w.Write(1);
                w.Write("Opaque");
                if (diffuseMap == null) w.Write(0);
                else { w.Write(1); w.Write("DiffuseMap"); w.Write(4); w.Write(diffuseMap); }
                w.Write(takes.Length + 1);
                w.Write("Default"); w.Write(0L); w.Write(end);
                foreach (string take in takes) { w.Write(take); w.Write(0L); w.Write(end); }
                var groups = new List<Group>();
                Hierarchy(w, top, groups);
                w.Write(groups.Count);
                foreach (Group g in groups)
                {
                    w.Write(g.Box ? 1 : 0);
                    if (g.Box) Mesh(w, g.Name + "Mesh", ground);
                }
            });
        }

        static void Hierarchy(BinaryWriter w, Group g, List<Group> groups)
        {
            groups.Add(g);
            w.Write(g.Name);
            w.Write(g.Upright ? 2 : 0);
            if (g.Upright)
                foreach (string take in new[] { "Default", "Take 001" })
                {
                    w.Write(take); w.Write(1); w.Write(0L);
                    foreach (float f in new float[] { 0, 0, 0, 0, 1, 0, 0, 1, 1, 1 }) w.Write(f); // position, quaternion w x y z (half turn about x), scale
                }
            w.Write(g.Children.Length);
            foreach (Group c in g.Children) Hierarchy(w, c, groups);
        }

        /// <summary>A Model leaf: a unit box centred on its group, or (ground > 0) a square of half side ground
        /// facing up. Each triangle is written in both windings so either cull mode shows it. Vectors are written
        /// with y and z negated: the reader turns the scene half a turn about x.</summary>
        static void Mesh(BinaryWriter w, string name, float ground)
        {
            w.Write(name);
            w.Write(1);
            var faces = new List<(Vector3 n, Vector3 u)>();
            if (ground > 0) faces.Add((Vector3.UnitZ, Vector3.UnitX));
            else foreach (var a in new[] { Vector3.UnitX, Vector3.UnitY, Vector3.UnitZ })
                {
                    var u = new Vector3(a.Z, a.X, a.Y);
                    faces.Add((a, u)); faces.Add((-a, u));
                }
            float half = ground > 0 ? ground : 0.5f, depth = ground > 0 ? 0 : 0.5f;
            w.Write(faces.Count * 4);
            foreach (var (n, u) in faces)
            {
                Vector3 v = Vector3.Cross(n, u);
                for (int k = 0; k < 4; k++)
                {
                    float su = k == 1 || k == 2 ? 1 : -1, sv = k >= 2 ? 1 : -1;
                    Vec(w, n * depth + (u * su + v * sv) * half);
                    Vec(w, n);
                    w.Write((su + 1) / 2); w.Write((1 - sv) / 2);
                    Vec(w, u);
                    Vec(w, v);
                }
            }
            w.Write(faces.Count * 12);
            for (int f = 0; f < faces.Count; f++)
                foreach (int k in new[] { 0, 1, 2, 0, 2, 3, 0, 2, 1, 0, 3, 2 }) w.Write(f * 4 + k);
            w.Write(1);
            foreach (int i in new[] { 0, faces.Count * 12, 0, faces.Count * 4, 0 }) w.Write(i); // start, count, min vertex, vertex count, material
            w.Write(0); // no skin
        }

        static void Vec(BinaryWriter w, Vector3 v) { w.Write(v.X); w.Write(-v.Y); w.Write(-v.Z); }
    }
}
