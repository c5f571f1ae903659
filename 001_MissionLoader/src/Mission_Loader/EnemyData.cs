/*
 * Holds a mission's enemy placements, spawners and no-spawn circles as three lists of small
 * records that are read-only once built. Each list grows only through its Add method, in the order
 * calls arrive. MissionReader calls AddEnemy, AddSpawner and AddCircle as it walks the content
 * stream. The Enemies, Spawners and Circles properties return the live lists, so callers see later
 * additions.
 */
using System;
using System.Collections.Generic;
using Vault;

namespace MissionTester
{
    public class EnemyData
    {
        /// <summary>
        /// One placed enemy; its type, position and tag are set once in the constructor and exposed
        /// only through getters.
        /// </summary>
        public class Enemy
        {
            public Enemy(string type, Vector3 position, string tag)
            {
                mType     = type;
                mPosition = position;
                mTag      = tag;
            }
    
            private string mType = null;

            public string Type
            {
                get { return mType; }
            }
    
            private Vector3 mPosition;
            public Vector3 Position
            {
                get { return mPosition; }
            }
            private string mTag;
            public string Tag
            {
                get{ return mTag; }
            }
        };

        /// <summary>
        /// Appends in call order, so Enemies keeps the order the stream listed them in; duplicates
        /// are kept as separate entries.
        /// </summary>
        public void AddEnemy(string type, Vector3 position, string tag)
        {
            mEnemies.Add(new Enemy(type, position, tag));
        }

        private List<Enemy> mEnemies = new List<Enemy>();
        public List<Enemy> Enemies
        {
            get { return mEnemies; }
        }

        public class Spawner
        {
            public Spawner(Vector3 position, string tag)
            {
                Position = position;
                Tag = tag;
            }

            public Vector3 Position { get; private set; }
            public string Tag { get; private set; }
        };

        public void AddSpawner(Vector3 position, string tag)
        {
            mSpawner.Add(new Spawner(position, tag));
        }

        private List<Spawner> mSpawner  = new List<Spawner>();
        public List<Spawner> Spawners
        {
            get { return mSpawner; }
        }

        public class NoSpawnCircle
        {
            /// <summary>
            /// The radius is stored exactly as given; no range or sign check is applied here.
            /// </summary>
            public NoSpawnCircle(Vector3 position, float radii)
            {
                Position = position;
                Radii = radii;
            }

            public Vector3 Position { get; private set; }
            public float Radii { get; private set; }
        };

        public void AddCircle(Vector3 position, float radii)
        {
            mCircles.Add(new NoSpawnCircle(position, radii));
        }

        private List<NoSpawnCircle> mCircles = new List<NoSpawnCircle>();
        public List<NoSpawnCircle> Circles
        {
            get { return mCircles; }
        }
    }
}
