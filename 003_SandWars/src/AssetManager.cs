/*
 * Spawns and tracks the items of a level: item data is copied into a saved list and a working
 * list, crystals in that data are placed on the terrain, and each spawned item is registered both
 * with collision (God) and with the scene group. Cash and health orbs are not created on demand
 * but taken from a fixed pool in the nested BuffertItems class. LoadContent must run before
 * Unload, Restart or SpawnChosenItem, since those use the pool it creates. Restart kills the
 * active items and replays the saved data, so a level can be rerun without loading its data again.
 */
#region Using Statement
using System.Collections.Generic;
using Vault;
using Vault.Scene;

using DalbeNo;
using static DalbeNo.Collide;
using DalbeNo.Graphics;

using Microsoft.Xna.Framework.Graphics;

using MissionTester;
#endregion  
    
namespace SandWars
{
    /// <summary>
    /// Class that is used to load up items that will be spawned during
    /// each level.
    /// </summary>
    public class AssetManager
    {
        #region Fields

        // Constants
        public const int BasePieces = 4;

        // Members
        BuffertItems buffert;

        /// <summary>
        /// Item data from the last AddData call; it survives Restart and is replayed each time, and
        /// only AddData and Unload clear it.
        /// </summary>
        List<ItemData.Item> mSavedItems = new List<ItemData.Item>();
        /// <summary>
        /// Working copy of the item data, refilled from mSavedItems on Restart; this list itself is
        /// handed to the objective manager in AddData.
        /// </summary>
        List<ItemData.Item> mItems = new List<ItemData.Item>();
        /// <summary>
        /// Item instances currently spawned, crystals and fetched orbs alike; LevelItems exposes
        /// this same list.
        /// </summary>
        List<Item> mActiveItems = new List<Item>();
        ObjectiveManager objectiveManager = new ObjectiveManager();
        BaseWall baseWall = new BaseWall();

        #endregion
        #region Construction

        /// <summary>
        /// Default
        /// </summary>
        public AssetManager()
        {
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Load our texture content.
        /// </summary>
        public void LoadContent()
        {
            // The orb pool is built here rather than in the constructor, so buffert is null until
            // this runs.
            buffert = new BuffertItems();
        }

        /// <summary>
        /// Add an item to the scene.
        /// </summary>
        /// <param name="item"></param>
        public void AddToScene(Item item)
        {
            // Each item goes into two places, collision and the scene group; RemoveItemLevel takes
            // it out of both.
            God.Add(item, CollisionType.Dynamic);
            ((Group)Arena.Scene).Add(item.Model);
        }

        /// <summary>
        /// Add data for different items. Mainly for mission editor.
        /// </summary>
        /// <param name="iData"></param>
        /// <param name="type"></param>
        public void AddData(ItemData iData, GameModeType type)
        {
            // Both lists are cleared first so a second call replaces the previous data instead of
            // appending to it; already spawned items in mActiveItems are not touched here.
            mSavedItems.Clear();
            mItems.Clear();

            foreach (ItemData.Item item in iData.Items)
            {
                mSavedItems.Add(item);
                mItems.Add(item);
                // Each entry is spawned as it is copied, so crystals exist before the objective
                // manager is given the data.
                SpawnSetItem(item);
            }
            
            objectiveManager.LoadData(type, mItems);
        }
        private void RemoveExisting()
        {
            // The index moves on only for inactive items; for an active one the same index is
            // checked again, so the loop ends only if KillInstant removes the item from
            // mActiveItems or clears its ActiveItem flag.
            for (int i = 0; i < mActiveItems.Count; )
            {
                if (mActiveItems[i].ActiveItem)
                    mActiveItems[i].KillInstant();
                else
                    ++i;
            }

            this.BaseWall.Restart();
        }

        /// <summary>
        /// Unload the content being managed.
        /// </summary>
        public void Unload()
        {
            // Active items are killed before the lists are dropped, since once mActiveItems is
            // cleared there is no reference left here to reach them.
            this.RemoveExisting();
            Arena.AssetManager.BaseWall.Restart();

            // Every pooled orb is reset; the pool itself is kept, not rebuilt.
            this.buffert.ResetAll();
            this.mActiveItems.Clear();
            this.mItems.Clear();
            this.mSavedItems.Clear();
        }

        /// <summary>
        /// Restart all items. This mainly removes normal spawned items and adds
        /// items that were saved at the start.
        /// </summary>
        public void Restart(int currentLevel)
        {
            this.RemoveExisting();

            // Cleared after RemoveExisting so the inactive entries it skipped are dropped too;
            // mItems is emptied because SpawnSavedItems refills it.
            mActiveItems.Clear();
            mItems.Clear();

            Arena.AssetManager.BaseWall.Restart();
            // Saved items are respawned after the wall restart, and the orb pool is reset last.
            SpawnSavedItems(currentLevel);
            this.buffert.ResetAll();
        }

        /// <summary>
        /// Spawn items that were saved.
        /// </summary>
        private void SpawnSavedItems(int currentLevel)
        {
            foreach (ItemData.Item item in mSavedItems)
            {
                // mItems ends up equal to mSavedItems, and ReloadObjective runs only after every
                // saved item has been spawned.
                mItems.Add(item);
                SpawnSetItem(item);
            }

            this.objectiveManager.ReloadObjective(currentLevel);
        }

        private void SpawnSetItem(ItemData.Item item)
        {
            // The heightmap is sampled at the item's x and y, and that ground height replaces the
            // stored z so the item sits on the terrain.
            float zHeight = Arena.Heightmap[item.Position.x, item.Position.y];
            Vector3 pos = item.Position;
            pos.z = zHeight;

            // Only entries whose type string is Crystal produce an object; other entries live in
            // the data lists only.
            if (item.mType == "Crystal")
            {
                Item crystal = new Crystal(pos);
                mActiveItems.Add(crystal);
                AddToScene(crystal);
            }
        }

        /// <summary>
        /// Spawn an orb depending on type.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="position"></param>
        public void SpawnChosenItem(AllItems type, Vector3 position)
        {
            // The orb is placed 3 units above the given position.
            position.z = position.z + 3;
            Item orb;

            if (type == AllItems.CashOrb)
                orb = buffert.FetchOrb(BuffertItems.Orbs.Cash);
            else if (type == AllItems.HealthOrb)
                orb = buffert.FetchOrb(BuffertItems.Orbs.Health);
            else
                return;

            // FetchOrb returns null when it finds no free orb, and then nothing is spawned.
            if (orb == null)
                return;

            orb.Position(position);
            mActiveItems.Add(orb);
            AddToScene(orb);
        }
        public void RemoveItemLevel(Item item)
        {
            // Removes the first entry that is the same object as item, compared by reference, from
            // the list exposed by Arena.AssetManager.LevelItems.
            for (int i = 0; i < Arena.AssetManager.LevelItems.Count; ++i)
            {
                if  ((object)Arena.AssetManager.LevelItems[i] == (Item)item)
                {
                    Arena.AssetManager.LevelItems.RemoveAt(i);
                    break;
                }
            }

            // Collision and scene removal happen whether or not the item was found in the list.
            God.Remove(item);
            ((Group)Arena.Scene).Remove(item.Model);
        }

        #endregion
        #region Properties

        /// <summary>
        /// Get on the properties we have.
        /// </summary>
        public BaseWall BaseWall
        {
            get { return this.baseWall; }
            set { this.baseWall = value; }
        }
        public ObjectiveManager ObjectiveManager
        {
            get { return this.objectiveManager; }
        }
        public BuffertItems Buffert
        {
            get { return this.buffert; }
        }
        public List<ItemData.Item> SavedItems
        {
            get { return this.mSavedItems; }
        }
        /// <summary>
        /// Returns the live mActiveItems list, so callers that add or remove entries change it
        /// directly.
        /// </summary>
        public List<Item> LevelItems
        {
            get { return this.mActiveItems; }
        }

        #endregion
        #region Buffert Items

        /// <summary>
        /// Pool of orbs per orb type, created once and reused; FetchOrb hands out inactive ones and
        /// marks them active.
        /// </summary>
        public class BuffertItems
        {
            #region Buffert Settings

            /// <summary>
            /// Most number of orbs we could need 
            /// buffered for each player.
            /// </summary>
            const int MaxOrbs = 20;

            public enum Orbs
            {
                Cash,            
                Health,
                Count
            }

            #endregion
            #region Fields

            /// <summary>
            /// Rows are orb types and columns pool slots: orbs[(int)Orbs.Health, 3] is the fourth
            /// health orb.
            /// </summary>
            private PowerUpItem[,] orbs = new PowerUpItem[(int)Orbs.Count, MaxOrbs];
            /// <summary>
            /// Per type, the slot where the last fetch succeeded; FetchOrb starts scanning from it.
            /// </summary>
            private int[] previousUsed = new int[(int)Orbs.Count];

             #endregion
            #region Construction

            /// <summary>
            /// Construction
            /// </summary>
            public BuffertItems()
            {
                for (int i = 0; i < (int)Orbs.Count; ++i)
                {
                    for (int j = 0; j < MaxOrbs; ++j)
                    {
                        if (i == (int)Orbs.Cash)
                        {
                            // Each orb is created at (0, -100, 0) with its slot index and reset at
                            // once.
                            orbs[i, j] = new CashOrb(new Vector3(0, -100, 0),j);
                            ResetOrb(Orbs.Cash, j);
                        }
                        else if (i == (int)Orbs.Health)
                        {
                            orbs[i, j] = new LifeOrb(new Vector3(0, -100, 0), j);
                            ResetOrb(Orbs.Health, j);
                        }
                    }
                }
            }

            #endregion
            #region Public Methods

            /// <summary>
            /// Reset the orb items.
            /// </summary>
            public void ResetAll()
            {
                for (int i = 0; i < (int)Orbs.Count; ++i)
                {
                    for (int j = 0; j < MaxOrbs; ++j)
                    {
                        ResetOrb((Orbs)i, j);
                    }
                }
            }
            public void ResetOrb(Orbs orbType, int index)
            {
                this.orbs[(int)orbType, index].Reset();
            }

            /// <summary>
            /// Attains an orb item from the buffer.
            /// </summary>
            /// <returns></returns>
            public PowerUpItem FetchOrb(Orbs orbType)
            {
                // Once the last fetch reached slot 19, the scan goes back to slot 0. Example: a
                // fetch at slot 18 stores 18 and the next scan starts there; after slot 19 is
                // taken, the next call starts at 0.
                if (previousUsed[(int)orbType] >= MaxOrbs-1)
                    previousUsed[(int)orbType] = 0;

                // The scan runs from the start slot to the end only, so it returns null when every
                // orb from that slot on is active; storing the found slot rather than the next one
                // makes the next scan begin on an orb already taken.
                for (int i = previousUsed[(int)orbType]; i < MaxOrbs; ++i)
                {
                    if (!orbs[(int)orbType, i].ActiveItem)
                    {
                        orbs[(int)orbType, i].ActiveItem = true;
                        previousUsed[(int)orbType] = i;
                        return orbs[(int)orbType, i];
                    }
                }
                return null;
            }

            #endregion
        }

        #endregion
    }
}
