/*
 * Keeps a fixed number of sound cues per cue name and shares them among entities by their nearness
 * to the first player. Update(entity) ranks an entity into the free list by squared distance.
 * Play(entity) moves that entity's free slot to the acquired list and starts its cue. Stop, and
 * the static Update that calls Begin on every pool ever built, return stopped or finished cues to
 * the free list with a fresh cue.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;

namespace SandWars
{
    public class CuePool
    {
        public static void Update()
        {
            foreach (var pool in pools) pool.Begin();
        }

        private struct MyCue
        {
            public Entity entity;
            public float priority;
            public Cue cue;
        }

        public CuePool(string name, int count)
        {
            this.name = name;
            // Both arrays get one spare slot, so the shift in Update(entity) can write
            // free[freeCount] when the free list is full.
            this.acquired = new MyCue[count + 1];
            this.free = new MyCue[count + 1];

            for (int i = 0; i < count; ++i)
            {
                free[i] = new MyCue();
                free[i].cue = Arena.SoundManager.GetCue(name);
                // Empty slots rank last, because every real squared distance is below MaxValue.
                free[i].priority = float.MaxValue;
            }
            this.freeCount = count;
            this.acquiredCount = 0;
            this.MaxCount = count;
            // Every pool registers itself in the static list and stays there.
            pools.Add(this);
        }

        public void Begin()
        {
            for (int i = 0; i < acquiredCount; i++)
            {
                if (!acquired[i].cue.IsPlaying)
                {
                    Free(i);
                }
            }
        }

        public void Play(Entity entity)
        {
            for (int i = 0; i < freeCount; i++)
            {
                if (free[i].entity == entity)
                {
                    Allocate(i);
                }
            }
        }

        public void Stop(Entity entity)
        {
            for (int i = 0; i < acquiredCount; i++)
            {
                if (acquired[i].entity == entity)
                {
                    Free(i);
                }
            }
        }

        private void Allocate(int i)
        {
            allocateCue = free[i];

            // Swap-remove: the last free entry fills slot i, so the order of the free list is not
            // kept.
            free[i] = free[--freeCount];
            acquired[acquiredCount++] = allocateCue;

            float distance = 0;
            if (Arena.Players.PlayerCount > 1)
            {
                // With two or more players, Distance is the nearer of the lengths to players 0 and
                // 1; this is a plain length, while ranking uses squared length.
                distance = Math.Min((allocateCue.entity.Position() - Arena.Players.Player(0).Position()).Norm(), (allocateCue.entity.Position() - Arena.Players.Player(1).Position()).Norm());
            }
            else
            {
                distance = (allocateCue.entity.Position() - Arena.Players.Player(0).Position()).Norm();
            }

            allocateCue.cue.SetVariable("Distance", distance);

            allocateCue.cue.Play();
        }

        private void Free(int i)
        {
            cue = acquired[i];
            // Swap-remove from the acquired list; the used cue is disposed and replaced by a new
            // one from the sound manager rather than played again.
            acquired[i] = acquired[--acquiredCount];
            cue.entity = null;
            cue.priority = float.MaxValue;

            if (cue.cue.IsPlaying)
            {
                cue.cue.Stop(AudioStopOptions.Immediate);
            }

            cue.cue.Dispose();
            cue.cue = Arena.SoundManager.GetCue(name);

            free[freeCount++] = cue;
        }

        public void Update(Entity entity)
        {
            float distance = (Arena.Players.Player(0).Position() - entity.Position()).NormSquared();

            // Insertion keeps the free list ascending by priority: scanning from the end, the
            // entity goes right after the first nearer entry. Only entity and priority move; each
            // slot keeps its own cue. Example with two empty slots: ranking e at 25 falls through
            // to the front, giving [e 25, empty]. Ranking f at 100 then stops at slot 0 and writes
            // f into slot 1, which pushes the empty entry to index 2, outside freeCount.
            for (int i = freeCount - 1; i >= 0; --i)
            {
                if (free[i].priority < distance)
                {
                    ++i;
                    for (int j = freeCount; j > i; --j)
                    {
                        free[j].entity = free[j - 1].entity;
                        free[j].priority = free[j - 1].priority;
                    }
                    free[i].entity = entity;
                    free[i].priority = distance;
                    return;
                }
            }

            // No nearer entry was found, so everything shifts up one and the entity goes first.
            for (int j = freeCount; j > 0; --j)
            {
                free[j].entity = free[j - 1].entity;
                free[j].priority = free[j - 1].priority;
            }
            free[0].entity = entity;
            free[0].priority = distance;
        }

        MyCue[] acquired;
        int acquiredCount;

        MyCue[] free;
        int freeCount;

        static List<CuePool> pools = new List<CuePool>();

        MyCue cue;
        MyCue allocateCue;

        string name;

        readonly int MaxCount;
    }
}
