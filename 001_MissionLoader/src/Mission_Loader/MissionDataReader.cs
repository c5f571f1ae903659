/*
 * Defines the mission data holders and the content reader that fills them from a compiled content
 * stream. MissionReader.Read creates one Mission and runs a fixed sequence of helpers: player,
 * particles, specifics, enemies, spawners, events, items, decals and circles. Each helper consumes
 * its part of the stream and adds to the matching data object. Most sections are a count followed
 * by that many records, and XNA vectors are converted to Vault vectors through ParseVector3. The
 * filled Mission is wrapped in a new MissionData and returned.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Vault;

namespace MissionTester
{
    /// <summary>
    /// Wraps a Mission under the field name missions; MissionProcessedData takes over that same
    /// instance.
    /// </summary>
    public class MissionUnprocessedData
    {
        public Mission missions = new Mission();
    }
    /// <summary>
    /// Collects typed positions in the order AddItem is called; unlike the other records, Item
    /// exposes public settable fields as well as properties.
    /// </summary>
    public class ItemData
    {
        public class Item
        {
            public Vector3 mPosition;
            public Vector3 Position
            {
                get { return mPosition; }
                set { mPosition = value; }
            }
            public string mType;
            public string Type
            {
                get { return mType; }
                set { mType = value; }
            }
            public Item(Vector3 position, string type)
            {
                mPosition = position;
                mType = type;
            }
        };
        public void AddItem(Vector3 position, string type)
        {
            this.mItems.Add(new Item(position, type));
        }

        private List<Item> mItems = new List<Item>();
        public List<Item> Items
        {
            get { return mItems; }
        }
    }
    public class MissionData
    {
        /// <summary>
        /// Copies each data reference from the other instance. Both MissionData objects keep
        /// distinct Mission wrappers but share the same EnemyData, EventData and other sub-objects,
        /// so a change made through one shows through the other.
        /// </summary>
        public MissionData(MissionData data)
        {
            this.mission.mDecalData      = data.mission.mDecalData;
            this.mission.mEnemyData      = data.mission.mEnemyData;
            this.mission.mEventData      = data.mission.mEventData;
            this.mission.mItemData       = data.mission.mItemData;
            this.mission.mMissionSpec    = data.mission.mMissionSpec;
            this.mission.mParticleData   = data.mission.mParticleData;
            this.mission.mPlayerData     = data.mission.mPlayerData;
        }

        /// <summary>
        /// Starts as an empty Mission; MissionReader replaces it with the Mission it built.
        /// </summary>
        public Mission mission = new Mission();


        public MissionData()
        {
        }
    }

    public class Mission : MissionBase
    {
        public Mission() : base()
        {

        }
    }

    /// <summary>
    /// Holder for heightmap names; Textures is created empty and can be added to through the
    /// returned list but not replaced.
    /// </summary>
    public class HeightmapData
    {
        private string mName;
        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        private string mObjectMap;
        public string ObjectMap
        {
            get { return mObjectMap; }
            set { mObjectMap = value; }
        }

        private string mTreeTexture;
        public string TreeTexture
        {
            get { return mTreeTexture; }
            set { mTreeTexture = value; }
        }

        private List<string> mTextures = new List<string>();
        public List<string> Textures
        {
            get { return mTextures; }
        }
    }

    public class EventData
    {
        public class Event
        {
            /// <summary>
            /// Orders the two corners by x alone: when min.x is not below max.x, the whole vectors
            /// swap, so y and z travel with their corner and are not sorted. Example: min (5,0,1)
            /// and max (2,3,0) give Min (2,3,0) and Max (5,0,1). Equal x takes the swap branch and
            /// leaves the same values.
            /// </summary>
            public Event(string tag, Vector3 min, Vector3 max)
            {
                mTag = tag;
                if (min.x < max.x)
                {
                    mMin = min;
                    mMax = max;
                }
                else
                {
                    mMin = max;
                    mMax = min;
                }
            }

            private Vector3 mMin;
            public Vector3 Min
            {
                get { return mMin; }
            }

            private Vector3 mMax;
            public Vector3 Max
            {
                get { return mMax; }
            }

            private string mTag;
            public string Tag
            {
                get { return mTag; }
            }
        }

        /// <summary>
        /// Callers may pass the corners either way round, because the Event constructor does the
        /// ordering.
        /// </summary>
        public void AddEvent(string tag, Vector3 min, Vector3 max)
        {
            this.mEvents.Add(new Event(tag, min, max));
        }

        private List<Event> mEvents = new List<Event>();
        public List<Event> Events
        {
            get { return mEvents; }
        }
    }

    public class PlayerData
    {
        private Vector3 startPosition;
        public Vector3 StartPosition
        {
            get { return startPosition; }
            set { startPosition = value; }
        }
    }

    /// <summary>
    /// Camera settings; both height limits start at zero, and nothing keeps HeightMin at or below
    /// HeightMax.
    /// </summary>
    public class CameraData
    {
        float mHeightMin = 0;
        public float HeightMin
        {
            get
            {
                return mHeightMin;
            }
            set { mHeightMin = value; }
        }

        float mHeightMax = 0;
        public float HeightMax
        {
            get
            {
                return mHeightMax;
            }
            set { mHeightMax = value; }
        }

        Vector3 mTarget;
        public Vector3 Target
        {
            get { return mTarget; }
            set { mTarget = value; }
        }

        Vector3 mPosition;
        public Vector3 Position
        {
            get { return mPosition; }
            set { mPosition = value; }
        }
    }
    public class MissionProcessedData
    {
        public Mission mission = new Mission();

        /// <summary>
        /// Takes over the Mission held by the unprocessed data rather than copying it. The Mission
        /// from the field initializer is dropped, and both objects then refer to one Mission.
        /// </summary>
        public MissionProcessedData(MissionUnprocessedData data)
        {
            Mission mission = data.missions;
            this.mission = mission;
        }
    }

    public class ParticleData
    {
        /// <summary>
        /// Has public fields and a parameterless constructor so ReadParticleData can set type and
        /// position one at a time; the properties are read-only views of those fields.
        /// </summary>
        public class ParticleSystem
        {
            public string type;
            public Vector3 position;
            public ParticleSystem()
            {
            }

            public ParticleSystem(string type, Vector3 position)
            {
                this.type = type;
                this.position = position;
            }

            public Vector3 Position
            {
                get
                {
                    return position;
                }
            }
            public string Type
            {
                get
                {
                    return type;
                }
            }
        }

        public void Add(string type, Vector3 position)
        {
            mData.Add(new ParticleSystem(type, position));
        }
        public List<ParticleSystem> mData = new List<ParticleSystem>();
    }

    public class MissionSpecifics
    {
        /// <summary>
        /// A struct, so DepthMap is held by value and ReadSpecifics writes its fields directly on
        /// the stored copy.
        /// </summary>
        public struct DepthMapData
        {
            public string name;
            public float size;
            public float nearClip;
            public float farClip;
            public Vector2 offset;
        }
        public DepthMapData DepthMap;

        private string mMissionName;
        public string MissionName
        {
            get { return mMissionName; }
            set { mMissionName = value; }
        }

        private string mPlayerToggle;
        public string PlayerToggle
        {
            get { return mPlayerToggle; }
            set { mPlayerToggle = value; }
        }

        private string mType;
        public string Type
        {
            get { return mType; }
            set { mType = value; }
        }

        /// <summary>
        /// World size defaults to zero; ReadSpecifics fills it by truncating floats read from the
        /// stream.
        /// </summary>
        private int mWorldWidth = 0;
        public int WorldWidth
        {
            get { return mWorldWidth; }
            set { mWorldWidth = value; }
        }

        private int mWorldHeight = 0;
        public int WorldHeight
        {
            get { return mWorldHeight; }
            set { mWorldHeight = value; }
        }

        private string mMap;
        public string Map
        {
            get { return mMap; }
            set { mMap = value; }
        }

        private string mCMMap;
        public string CMMap
        {
            get { return mCMMap; }
            set { mCMMap = value; }
        }
    }
    /// <summary>
    /// Builds decals incrementally: AddDecalData adds points to the decal under construction, and
    /// Finished appends that decal to Decals and starts a new one. Points added after the last
    /// Finished call do not appear in Decals.
    /// </summary>
    public class DecalData
    {
        public class Decal
        {
            public void Add(Vector3 position)
            {
                mPositions.Add(position);
            }

            private List<Vector3> mPositions = new List<Vector3>();
            public List<Vector3> Positions
            {
                get { return mPositions; }
            }
        }

        private Decal decal = new Decal();
        public void AddDecalData(Vector3 position)
        {
            decal.Add(position);
        }
        public void Finished()
        {
            // A fresh Decal is needed after storing the old one; reusing it would send later
            // points into a decal already in the list.
            mDecals.Add(decal);
            decal = new Decal();
        }
        private List<Decal> mDecals = new List<Decal>();
        public List<Decal> Decals
        {
            get { return mDecals; }
        }
    }

    public class MissionReader : ContentTypeReader <MissionData>
    {
        /// <summary>
        /// Replaced on every Read call, so it only holds the most recent result.
        /// </summary>
        MissionData missionData = new MissionData();
        /// <summary>
        /// The section order here must match the order in which the content was written, because
        /// each helper reads its values straight from the stream with no markers. Swapping two
        /// calls would misread every value after that point. existingInstance is ignored, and each
        /// call builds a new Mission.
        /// </summary>
        protected override MissionData Read(ContentReader input, MissionData existingInstance)
        {

            Mission mission = new Mission();

            #region player
            ReadPlayer(input, ref mission);
            #endregion

            #region particles
            ReadParticleData(input, ref mission);
            #endregion

            #region Specifics
            ReadSpecifics(input, ref mission);
            #endregion

            #region enemies
            ReadEnemies(input, ref mission);
            #endregion

            #region spawners
            ReadSpawners(input, ref mission);
            #endregion

            #region event
            ReadEvents(input, ref mission);
            #endregion

            #region items
            ReadItems(input, ref mission);
            #endregion

            #region decals
            ReadDecals(input, ref mission);
            #endregion

            #region circles
            ReadCircles(input, ref mission);
            #endregion

            missionData = new MissionData();
            missionData.mission = mission;

            return missionData;
        }

        private void ReadItems(ContentReader input, ref Mission final)
        {
            // Each item record is a position, then a type string; C# evaluates arguments left to
            // right, so the position is read first.
            int amount = input.ReadObject<int>();

            for (int i = 0; i < amount; i++)
            {
                final.mItemData.AddItem(ParseVector3(input.ReadObject<Microsoft.Xna.Framework.Vector3>()),
                                        input.ReadObject<string>());
            }

        }

        private void ReadCircles(ContentReader input, ref Mission final)
        {
            // Circles go into EnemyData beside enemies and spawners; each record is a centre
            // followed by a float radius.
            int amount3 = input.ReadObject<int>();
            for (int i = 0; i < amount3; i++)
            {
                final.mEnemyData.AddCircle(ParseVector3(input.ReadObject<Microsoft.Xna.Framework.Vector3>()),
                                           input.ReadObject<float>());
            }
        }

        private void ReadEnemies(ContentReader input, ref Mission final)
        {
            // Record layout: type string, position, tag string, consumed in argument order.
            int amount = input.ReadObject<int>();
            for (int i = 0; i < amount; i++)
            {
                final.mEnemyData.AddEnemy(     input.ReadObject<string>(),
                    ParseVector3(input.ReadObject<Microsoft.Xna.Framework.Vector3>()),
                    input.ReadObject<string>());
            }
        }

        private void ReadSpawners(ContentReader input, ref Mission final)
        {
            // Spawner records are a position and then a tag, with no type.
            int amount2 = input.ReadObject<int>();
            for (int i = 0; i < amount2; i++)
            {
                final.mEnemyData.AddSpawner(ParseVector3(input.ReadObject<Microsoft.Xna.Framework.Vector3>()),
                                            input.ReadObject<string>());
            }
        }

        private void ReadEvents(ContentReader input, ref Mission final)
        {
            // Event records are a tag followed by two corners, read first corner then second.
            int amount = input.ReadObject<int>();

            for (int i = 0; i < amount; i++)
            {
                final.mEventData.AddEvent(input.ReadObject<string>(),
                                          ParseVector3(input.ReadObject<Microsoft.Xna.Framework.Vector3>()),
                                          ParseVector3(input.ReadObject<Microsoft.Xna.Framework.Vector3>()));
            }
        }

        private void ReadParticleData(ContentReader input, ref Mission final)
        {
            int amount = input.ReadObject<int>();

            for (int i = 0; i < amount; i++)
            {
                // Particle records put the type before the position, the reverse of items, so the
                // two record layouts are not interchangeable.
                ParticleData.ParticleSystem particle = new ParticleData.ParticleSystem();

                particle.type     = input.ReadObject<string>();
                particle.position = ParseVector3(input.ReadObject<Microsoft.Xna.Framework.Vector3>());

                final.mParticleData.mData.Add(particle);
            }
        }

        private void ReadPlayer(ContentReader input, ref Mission final)
        {
            // The player section has no count; exactly one start position is read.
            final.mPlayerData.StartPosition = ParseVector3(input.ReadObject<Microsoft.Xna.Framework.Vector3>());
        }

        private void ReadDecals(ContentReader input, ref Mission final)
        {
            // Nested layout: a decal count, then, for each decal, a point count followed by that
            // many positions. Example: a decal count of 2 with groups of 3 points and 1 point
            // yields two decals holding 3 and 1 positions. A point count of 0 still adds an empty
            // decal.
            int amount = input.ReadObject<int>();
            for (int j = 0; j < amount; j++)
            {
                int size = input.ReadObject<int>();

                for (int i = 0; i < size; i++)
                {
                    final.mDecalData.AddDecalData(ParseVector3(input.ReadObject<Microsoft.Xna.Framework.Vector3>()));
                }
                // Closes the current decal so the next group's points start a new one.
                final.mDecalData.Finished();
            }
        }

        private void ReadSpecifics(ContentReader input, ref Mission final)
        {
            final.mMissionSpec.MissionName = input.ReadObject<string>();

            final.mMissionSpec.Map = input.ReadObject<string>();

            final.mMissionSpec.CMMap = input.ReadObject<string>();

            // Height is read before width, and each float is cast to int, truncating toward zero:
            // 511.9 becomes 511.
            final.mMissionSpec.WorldHeight = (int)input.ReadObject<float>();

            final.mMissionSpec.WorldWidth = (int)input.ReadObject<float>();

            final.mMissionSpec.PlayerToggle = input.ReadObject<string>();

            final.mMissionSpec.Type = input.ReadObject<string>();

            // The depth map fields are read as raw values with ReadString and ReadSingle rather
            // than through ReadObject, so the writer must have written them the same raw way. The
            // offset takes two floats, x then y.
            final.mMissionSpec.DepthMap.name = input.ReadString();
            final.mMissionSpec.DepthMap.size = input.ReadSingle();
            final.mMissionSpec.DepthMap.nearClip = input.ReadSingle();
            final.mMissionSpec.DepthMap.farClip = input.ReadSingle();
            final.mMissionSpec.DepthMap.offset = new Vector2(input.ReadSingle(), input.ReadSingle());
        }

        /// <summary>
        /// Converts an XNA vector into the Vault Vector3 used by the data classes, copying X, Y and
        /// Z unchanged.
        /// </summary>
        private Vector3 ParseVector3(Microsoft.Xna.Framework.Vector3 v1)
        {
            return new Vector3(v1.X, v1.Y, v1.Z);
        }

        /// <summary>
        /// The two-component counterpart of ParseVector3, copying X and Y into a Vault Vector2.
        /// </summary>
        private Vector2 ParseVector2(Microsoft.Xna.Framework.Vector2 v1)
        {
            return new Vector2(v1.X, v1.Y);
        }
    }
}
