// Stands in for the team's mission editor and the XNA content pipeline: writes the four war zones WarZones\War01..04
// as MissionTester.MissionReader reads them, and for each zone its map's flat heightmap (DalbeNo.Heightmap+Reader)
// and its border walls (DalbeNo.CollisionModel+Reader). The ground is the x-y plane at height 0, z is up.
using System.Collections.Generic;
using System.IO;

namespace ContentBuilder
{
    static class Missions
    {
        /// <summary>Side of the square the heightmap (and the map's ground) covers, centred on the origin. Level.LoadLevel
        /// builds its grid from it: its walls must lie inside x -140..185, y -221..131 for 400.</summary>
        public const float Size = 400;
        const float Wall = 120, Inside = 110;    // border walls at +-Wall; spawn and dust areas within +-Inside
        const int Side = 64;                      // heightmap texels per side

        public static string Map(int zone) => @"Maps\War0" + zone;

        static readonly string[] Readers = { "MissionTester.MissionReader, SandWars", "Microsoft.Xna.Framework.Content.Int32Reader",
            "Microsoft.Xna.Framework.Content.SingleReader", "Microsoft.Xna.Framework.Content.StringReader",
            "Microsoft.Xna.Framework.Content.Vector3Reader" };

        public static void Write(string root)
        {
            for (int zone = 1; zone <= 4; zone++)
            {
                string map = Map(zone);
                // Flat: every texel 65535 gives height nearClip (0) after Heightmap.Initialize.
                Xnb.Write(root, map + "Height", new[] { "DalbeNo.Heightmap+Reader, SandWars" }, w =>
                {
                    w.Write(Side); w.Write(Side);
                    for (int i = 0; i < Side * Side; i++) w.Write(ushort.MaxValue);
                });
                // One closed wall, counter-clockwise, so each segment's left side (Vector2.Perpendicular) faces the arena:
                // CollisionModel.Intersect stops only movement against that side. The reader negates x.
                Xnb.Write(root, map + "Collision", new[] { "DalbeNo.CollisionModel+Reader, SandWars" }, w =>
                {
                    w.Write(1); w.Write("Border"); w.Write(5);
                    foreach (var (x, y) in new[] { (-Wall, -Wall), (Wall, -Wall), (Wall, Wall), (-Wall, Wall), (-Wall, -Wall) })
                    { w.Write(-x); w.Write(y); }
                });
                Xnb.Write(root, @"WarZones\War0" + zone, Readers, w => Mission(w, zone, map));
            }
        }

        // ReadObject values: the 7-bit index (1-based) of the value's reader in Readers, then the value.
        static void Int(BinaryWriter w, int v) { w.Write7BitEncodedInt(2); w.Write(v); }
        static void Float(BinaryWriter w, float v) { w.Write7BitEncodedInt(3); w.Write(v); }
        static void Str(BinaryWriter w, string v) { w.Write7BitEncodedInt(4); w.Write(v); }
        static void Vec(BinaryWriter w, float x, float y, float z = 0) { w.Write7BitEncodedInt(5); w.Write(x); w.Write(y); w.Write(z); }

        /// <summary>Zone 1 WarDrill, 2 WarSurvivor, 3 WarGather, 4 WarBoss (GameModeType = zone - 1).</summary>
        static void Mission(BinaryWriter w, int zone, string map)
        {
            Vec(w, 0, -60);                                         // start (player 2 starts 10 below)
            Int(w, 0);                                              // particle systems
            Str(w, "War Zone " + zone);
            Str(w, map);
            Str(w, map + "Collision");
            Float(w, Size); Float(w, Size);                         // world height, width
            Str(w, "");                                             // player toggle
            Str(w, new[] { "WarDrill", "WarSurvivor", "WarGather", "WarBoss" }[zone - 1]);
            w.Write(map + "Height"); w.Write(Size);                 // raw: depth map, size,
            w.Write(0f); w.Write(100f); w.Write(0f); w.Write(0f);   // near clip, far clip, offset x, y

            Int(w, 0);                                              // enemies (unused by the game)
            // Four "caves" (WaveSpawner spawns in each *WarZone* area in turn) by the middle of each wall.
            var caves = new[] { ("WarZoneNorth", 0f, 102f), ("WarZoneEast", 102f, 0f), ("WarZoneSouth", 0f, -102f), ("WarZoneWest", -102f, 0f) };
            Int(w, caves.Length);                                   // spawners (unused): one per cave
            foreach (var (tag, x, y) in caves) { Vec(w, x, y); Str(w, tag); }

            var events = new List<(string tag, float x0, float y0, float x1, float y1)>
            {
                ("AllowedSpawnArea", -Inside, -Inside, Inside, Inside),
                ("AllowedDustArea", -Inside, -Inside, Inside, Inside),
            };
            foreach (var (tag, x, y) in caves) events.Add((tag, x - 8, y - 8, x + 8, y + 8));
            // The events the spawners leave are respawn points: Connector.SearchSpawnPoint puts a dead fly at the nearest min.
            foreach (var (x, y) in new[] { (0f, -60f), (60f, 0f), (0f, 60f), (-60f, 0f) })
                events.Add(("PlayerSpawn", x, y, x + 10, y + 10));
            if (zone == 4)
            {
                // The worm resurfaces at a SpawnBoss area's min (exactly four: SpawnCoordinator reads all four) and
                // escapes to its cave's First..FourthDestination centre.
                foreach (var (x, y) in new[] { (-70f, -70f), (70f, -70f), (70f, 70f), (-70f, 70f) })
                    events.Add(("SpawnBoss", x, y, x + 10, y + 10));
                string[] order = { "First", "Second", "Third", "Fourth" };
                for (int i = 0; i < 4; i++)
                    events.Add((order[i] + "Destination", caves[i].Item2 - 5, caves[i].Item3 - 5, caves[i].Item2 + 5, caves[i].Item3 + 5));
            }
            Int(w, events.Count);
            foreach (var e in events) { Str(w, e.tag); Vec(w, e.x0, e.y0); Vec(w, e.x1, e.y1); }

            var items = new List<(float x, float y, float z, string type)>();
            foreach (var (x, y) in new[] { (-60f, 45f), (60f, 45f), (-60f, -45f), (60f, -45f) })
                items.Add((x, y, 0, "Crystal"));
            if (zone == 1)
                items.Add((0, 0, 0, "DrillStart"));                 // ObjectiveManager.LoadDrill puts the drill at the centre
            else
            {
                items.Add((0, 0, 0, "DrillEnd"));                   // the base: four walls round it
                // Drop-off pads in the order ObjectiveManager's turret arcs expect (0 south-west, 1 north-east,
                // 2 south-east, 3 north-west); exactly four, RestartBase/LoadTurretsAndBase use all four.
                foreach (var (x, y) in new[] { (-35f, -35f), (35f, 35f), (35f, -35f), (-35f, 35f) })
                    items.Add((x, y, 0, "BaseDropOff"));
                if (zone != 4)                                      // pods land 3 below: z 5 puts them at 2
                    foreach (var (x, y) in new[] { (-80f, 70f), (80f, 70f), (-80f, -70f), (80f, -70f), (0f, 85f), (0f, -85f) })
                        items.Add((x, y, 5, "ObjectiveSpawn"));
            }
            Int(w, items.Count);
            foreach (var i in items) { Vec(w, i.x, i.y, i.z); Str(w, i.type); }

            Int(w, 0);                                              // decals
            Int(w, 0);                                              // no-spawn circles
        }
    }
}
