/*
 * Runs the particles of every connected emitter. Connect stores each emitter with its
 * ParticleData, an id and a fractional spawn accumulator in a linked list, and Update walks that
 * list once per frame. For each emitter, Update first drops it when nothing is left to spawn and
 * no particle is active, raising EmitterRemoved. Otherwise it appends new particles after the
 * active ones, runs every modifier in order, and then moves color, energy, size, rotation and
 * position forward by the elapsed time. EmitterData is a struct, so the changed record is written
 * back into its node at the end of each pass.
 */
#region Using Statements
using System;
using System.Collections.Generic;


using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Vault;

#endregion

namespace SandWars
{
    /// <summary>
    /// A particle system that spawns and updates the particles of connected emitters.
    /// </summary>
    public class ParticleSystem
    {

        #region Fields

        struct EmitterData
        {
            public UInt32 ID;
            /// <summary>
            /// Carries the fractional part of time-based spawning between frames. For example, at
            /// 10 spawns per second and 0.05 s per frame, 0.5 is added each frame: the first frame
            /// spawns none and keeps 0.5, and the second reaches 1.0, spawns one and goes back to
            /// 0.
            /// </summary>
            public float SpawnCount;
            public ParticleEmitter Emitter;
            public ParticleData ParticleData;
        }

        LinkedList<EmitterData> connectedEmitters;
        List<ParticleModifier> modifiers;

        #endregion

        #region Initializtion

        /// <summary>
        /// Initializes a new instance of the <see cref="ParticleSystem"/> class.
        /// </summary>
        public ParticleSystem()
        {
            modifiers = new List<ParticleModifier>();
            connectedEmitters = new LinkedList<EmitterData>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the active particles.
        /// </summary>
        /// <value>The active particles.</value>
        public int ActiveParticles
        {
            get
            {
                int numActiveParticles = 0;
                // Computed again on every get by summing across the connected emitters; nothing is
                // cached.
                foreach (var cemitter in connectedEmitters)
                {
                    numActiveParticles += (int)cemitter.ParticleData.NumActiveParticles;
                }

                return numActiveParticles;
            }
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Add a particle modifier
        /// </summary>
        /// <param name="modifier">The modifier</param>
        public void AddModifier(ParticleModifier modifier)
        {
            modifiers.Add(modifier);
        }
        /// <summary>
        /// Receives the id passed to Connect. It is raised both when Update drops a finished
        /// emitter and for each entry in ClearAllEmitters.
        /// </summary>
        public event RemoveEmitterDelegate EmitterRemoved;
        public delegate void RemoveEmitterDelegate(uint packageId);


        /// <summary>
        /// Connect a particle emitter
        /// </summary>
        /// <param name="emitter">The emitter</param>
        /// <param name="particleData">Particle data</param>
        /// <param name="id">The emitter id</param>
        public void Connect(ParticleEmitter emitter, ParticleData particleData, uint id)
        {
            // No check for duplicate ids, so connecting the same emitter twice adds two separate
            // entries.
            connectedEmitters.AddLast(new EmitterData() { Emitter = emitter, SpawnCount = 0.0f, ParticleData = particleData, ID = id });
        }

        /// <summary>
        /// Remove all particle emitters
        /// </summary>
        public void ClearAllEmitters()
        {
            for (LinkedListNode<EmitterData> cemitter = connectedEmitters.First;
               cemitter != null; cemitter = cemitter.Next)
            {
                cemitter.Value.Emitter.Emit(0);
                cemitter.Value.ParticleData.NumActiveParticles = 0;

                if (EmitterRemoved != null)
                {
                    EmitterRemoved(cemitter.Value.ID);
                }
            }
            // The list is emptied only after the loop, so each node's Next link stays valid while
            // iterating.
            connectedEmitters.Clear();
        }

        /// <summary>
        /// Updates the particle system.
        /// </summary>
        /// <param name="elapsed">The time elapsed since last frame in seconds</param>
        public void Update(float elapsed)
        {
            LinkedListNode<EmitterData> cemitter = connectedEmitters.First;
            //Update all connected emitters
            while (cemitter != null)
            {
                ParticleEmitter emitter = cemitter.Value.Emitter;
                ParticleData data = cemitter.Value.ParticleData;

                int numActiveParticles = (int)data.NumActiveParticles;
                Particle[] particles = data.Particles;
                int size = (int)data.ParticleDataSize;
                uint id = cemitter.Value.ID;

                //Remove finished emitters
                if (emitter.LeftToSpawn == 0 && data.NumActiveParticles == 0)
                {
                    if (EmitterRemoved != null)
                    {
                        EmitterRemoved(id);
                    }
                    // Next is read before Remove, because a removed node is no longer linked. The
                    // continue skips the write-back and the particle updates for this emitter.
                    LinkedListNode<EmitterData> temp = cemitter.Next;
                    connectedEmitters.Remove(cemitter);
                    cemitter = temp;
                    continue;
                }


                //Spawn new particles
                float spawnCount = cemitter.Value.SpawnCount;
                int spawnCountInt = 0;

                // A burst spawns everything left in one frame, clamped to the free slots. For
                // example, with size 100, 90 active and 30 left, 10 spawn and BurstEmit records 20
                // still to spawn.
                if (emitter.IsBurst)
                {
                    //Spawn all left to spawn
                    spawnCountInt = emitter.LeftToSpawn;

                    //Clamp
                    if (spawnCountInt + (int)data.NumActiveParticles > size)
                    {
                        spawnCountInt = size - (int)data.NumActiveParticles;
                    }
                }
                else
                {
                    //Spawn based on time
                    spawnCount += emitter.SpawnsPerSecond * elapsed;
                    spawnCountInt = (int)System.Math.Floor(spawnCount);
                    // A LeftToSpawn of -1 is exempt from this cap and from the decrement below, so
                    // such an emitter keeps spawning from its rate.
                    if (spawnCountInt > emitter.LeftToSpawn &&
                        emitter.LeftToSpawn != -1)
                    {
                        spawnCountInt = emitter.LeftToSpawn;
                    }
                }

                int maxSpawnCount = spawnCountInt + (int)data.NumActiveParticles;

                // When the batch would overflow the array, nothing spawns this frame. The else
                // branch takes back this frame's time-based increment so the accumulator does not
                // keep growing while the array is full.
                if (maxSpawnCount <= size)
                {
                    emitter.BeginSpawn();
                    for (int i = 0; i < spawnCountInt; i++)
                    {
                        // The post-increment puts each new particle in the slot just past the
                        // active ones. It also raises numActiveParticles, so the new particles are
                        // updated below in the same frame.
                        emitter.SpawnParticle(ref particles[numActiveParticles++]);
                    }
                    emitter.EndSpawn();

                    //Decrease count of particles to Spawn future reference
                    if (emitter.LeftToSpawn != -1)
                    {
                        if (emitter.IsBurst)
                        {
                            emitter.BurstEmit((uint)(emitter.LeftToSpawn - spawnCountInt));
                        }
                        else
                        {
                            emitter.Emit((uint)(emitter.LeftToSpawn - spawnCountInt));
                        }
                    }

                    // Keeps only the fractional remainder. Max stops it from going below zero.
                    spawnCount = System.Math.Max(0.0f, spawnCount - spawnCountInt);
                }
                else
                {
                    //Push back discarded particles
                    spawnCount -= emitter.SpawnsPerSecond * elapsed;
                }

                //Update particles
                for (int i = 0; i < modifiers.Count; i++)
                {
                    int count = numActiveParticles;
                    // The count is passed by ref, so a modifier may change how many particles are
                    // active. Each later modifier and both integration loops use the changed
                    // count.
                    modifiers[i].Update(elapsed, particles, ref count);
                    numActiveParticles = count;
                }

                for (uint i = 0; i < numActiveParticles; i++)
                {
                    //Update changing variables
                    Microsoft.Xna.Framework.Vector4 color = particles[i].Color.ToVector4();
                    Microsoft.Xna.Framework.Vector4 deltaColor = particles[i].DeltaColor;
                    color += deltaColor * elapsed;
                    particles[i].Color = new Color(color);
                    particles[i].Energy += particles[i].DeltaEnergy * elapsed;
                    particles[i].Size += particles[i].DeltaSize * elapsed;
                    particles[i].Rotation += particles[i].DeltaRotation * elapsed;

                    // XNA's Color(Vector4) constructor clamps each channel when packing. Energy is
                    // a plain float, so it is clamped to 0..1 here by hand.
                    particles[i].Energy = MathHelper.Clamp(particles[i].Energy, 0.0f, 1.0f);
                }

                //Update position
                for (int i = 0; i < numActiveParticles; i++)
                {
                    //Change position based on velocity
                    particles[i].Position += particles[i].Velocity * elapsed;
                }

                data.NumActiveParticles = (uint)numActiveParticles;
                // Node values are struct copies, so the new spawn accumulator and the updated data
                // only last if the whole record is stored back.
                cemitter.Value = new EmitterData() { Emitter = emitter, SpawnCount = spawnCount, ParticleData = data, ID = id };
                cemitter = cemitter.Next;
            }
        }

        #endregion
    }
}
