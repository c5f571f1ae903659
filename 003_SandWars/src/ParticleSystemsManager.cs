/*
 * Owns thirteen particle systems, indexed by ParticleSystemID, plus a list of played packages, and
 * steps them on a background thread. InitializeParticleSystems must run first: it builds the
 * systems and renderer and starts the thread. The thread waits for StartAsyncUpdate, updates every
 * system with Arena.Elapsed, then drops packages whose emitters were reported removed. Play,
 * Render and KillAllSystems take the same lock as that pass, so they do not overlap it.
 */
#region Using Statements
using System.Collections.Generic;
using System.Threading;

using Microsoft.Xna.Framework;

using Vault;

using Vector3 = Microsoft.Xna.Framework.Vector3;
#endregion

namespace SandWars
{
    public class ParticleSystemManager
    {
        #region Fields

        /// <summary>
        /// Guards particleSystems, packages and waitRemoveList between the update thread and
        /// callers.
        /// </summary>
        private object interlock = new object();

        Thread         updateThread;
        EventWaitHandle updateEvent;

        ParticleRendererInstancing   particleRenderer;
        ParticleSystem[]             particleSystems;
        
        /// <summary>
        /// Every package passed to Play, tagged with its ID, until its emitter is reported removed;
        /// Render walks this list.
        /// </summary>
        LinkedList<InnerParticleSystemPackage> packages = new LinkedList<InnerParticleSystemPackage>();
        /// <summary>
        /// Nodes of packages waiting to be unlinked; removal is put off until the end of an update
        /// pass.
        /// </summary>
        LinkedList<LinkedListNode<InnerParticleSystemPackage>> waitRemoveList
            = new LinkedList<LinkedListNode<InnerParticleSystemPackage>>();

        /// <summary>
        /// Next ID to hand out; it is incremented after each Play, so consecutive plays get
        /// increasing IDs.
        /// </summary>
        uint idRef = 0;
        #endregion

        private struct InnerParticleSystemPackage
        {
            public uint ID;
            public ParticleSystemPackage Package;
        }

        public void InitializeParticleSystems()
        {
            particleRenderer = new ParticleRendererInstancing();

            // All 13 slots, 0 to 12, are filled below, so loops over the array never meet a null.
            // Play uses the int value of the ParticleSystemID as the slot.
            particleSystems = new ParticleSystem[13];
         
            #region Happy World
            particleSystems[0] = ParticleSystemCreator.CreateCrystalSparkParticleSystem();
            // Every system reports removed emitters to EmitterToBeRemoved so their packages can be
            // dropped.
            particleSystems[0].EmitterRemoved += EmitterToBeRemoved;
            #endregion

            #region SandWars Particles

            /**
            *   Missiles
            */
            particleSystems[4] = new ParticleSystem();

            particleSystems[4].AddModifier(new EnergyToAlpha());
            particleSystems[4].AddModifier(new ParticleEnergySink());
            particleSystems[4].EmitterRemoved += EmitterToBeRemoved;

            /**
            *   Arm Explosion
            */
            particleSystems[1] = new ParticleSystem();

            particleSystems[1].AddModifier(new EnergyToAlpha());
            particleSystems[1].AddModifier(new ParticleEnergySink());
            particleSystems[1].EmitterRemoved += EmitterToBeRemoved;

            /**
            *   Gravity affected
            */
            particleSystems[3] = new ParticleSystem();

            particleSystems[3].AddModifier(new EnergyToAlpha());
            // Pulls particles along -z. System 2 below uses a smaller -z force with a nonzero
            // second argument.
            particleSystems[3].AddModifier(new ParticleForce(new Vector3(0, 0, -4), 0.0f));
            particleSystems[3].AddModifier(new ParticleEnergySink());
            particleSystems[3].EmitterRemoved += EmitterToBeRemoved;

            /**
            *   Gravity + Drag affected
            */
            particleSystems[2] = new ParticleSystem();

            particleSystems[2].AddModifier(new EnergyToAlpha());
            particleSystems[2].AddModifier(new ParticleEnergySink());
            particleSystems[2].AddModifier(new ParticleForce(new Vector3(0, 0, -2), 1.0f));

            particleSystems[2].EmitterRemoved += EmitterToBeRemoved;

            /**
            *   Bullets
            */
            particleSystems[5] = new ParticleSystem();

            particleSystems[5].AddModifier(new EnergyToAlpha());
            particleSystems[5].AddModifier(new ParticleEnergySink());
            // Only the bullet system adds a collision sink.
            particleSystems[5].AddModifier(new ParticleCollisionSink());
            particleSystems[5].EmitterRemoved += EmitterToBeRemoved;

            /**
            *   Player Rising Row
            */
            particleSystems[6] = new ParticleSystem();

            particleSystems[6].AddModifier(new EnergyToAlpha());
            particleSystems[6].AddModifier(new ParticleEnergySink());
            particleSystems[6].EmitterRemoved += EmitterToBeRemoved;

            /**
            *   Slower dust aggered down
            */
            particleSystems[7] = new ParticleSystem();

            particleSystems[7].AddModifier(new ParticleSlower(10.0f));
            particleSystems[7].AddModifier(new EnergyToAlpha());
            particleSystems[7].AddModifier(new ParticleEnergySink());
            particleSystems[7].EmitterRemoved += EmitterToBeRemoved;

            /**
            *   Sand
            */
            particleSystems[8] = new ParticleSystem();

            particleSystems[8].AddModifier(new EnergyToAlpha());
            particleSystems[8].AddModifier(new ParticleEnergySink());
            particleSystems[8].EmitterRemoved += EmitterToBeRemoved;

            /**
            *   Oily
            */
            particleSystems[9] = new ParticleSystem();

            particleSystems[9].AddModifier(new ParticleEnergySink());
            particleSystems[9].AddModifier(new EnergyToAlpha());
            particleSystems[9].EmitterRemoved += EmitterToBeRemoved;

            /**
            *   Dusty
            */
            particleSystems[10] = new ParticleSystem();

            particleSystems[10].AddModifier(new ParticleEnergySink());
            particleSystems[10].AddModifier(new EnergyToAlpha());
            particleSystems[10].EmitterRemoved += EmitterToBeRemoved;

            /**
            *   Rocky
            */
            particleSystems[11] = new ParticleSystem();

            particleSystems[11].AddModifier(new ParticleEnergySink());
            particleSystems[11].AddModifier(new EnergyToAlpha());
            particleSystems[11].EmitterRemoved += EmitterToBeRemoved;

            /**
            *   Sand Emitter falling down
            */
            particleSystems[12] = new ParticleSystem();
            particleSystems[12].AddModifier(new ParticleEnergySink());
            particleSystems[12].AddModifier(new EnergyToAlpha());
            particleSystems[12].AddModifier(new ParticleSlower(3.2f));
            // Pushes these particles along +z, unlike the downward forces of systems 2 and 3.
            particleSystems[12].AddModifier(new ParticleForce(new Vector3(0, 0, 20), 2.0f));
            particleSystems[12].EmitterRemoved += EmitterToBeRemoved;
            #endregion

            // Initialize explosions
            GrenadeExplosion.Initialize();

            // AutoReset means each Set releases one waiting pass and then resets, so several
            // StartAsyncUpdate calls before the thread wakes give a single update. IsBackground
            // keeps the thread from holding the process open.
            updateThread = new Thread(Update);
            updateEvent = new EventWaitHandle(false, EventResetMode.AutoReset);
            updateThread.IsBackground = true;
            updateThread.Start();
        }

        /// <summary>
        /// Connects the particle render to the scene. This special method is necesarry because the
        /// ParticleSystemManeger class is initialized in an other thread, that has no contact with
        /// the scene and camera.
        /// </summary>
        public void ConnectToSceneGraph()
        {
            // particleRenderer exists only after InitializeParticleSystems, so call this
            // afterwards.
            Arena.Scene.Add(particleRenderer);
        }

        private void EmitterToBeRemoved(uint packageId)
        {
            // Linear search by ID. Only the first match is handled, and an unknown ID does
            // nothing.
            for (LinkedListNode<InnerParticleSystemPackage> node = packages.First; node != null; node = node.Next)
            {
                if (node.Value.ID == packageId) // Package found
                {
                    // Disable
                    node.Value.Package.ParticleEmitter.IsConnected = false;

                    // Add to die list
                    waitRemoveList.AddLast(node);
                    return;
                }
            }
        }

        private void RemoveUnwantedPackages()
        {
            for (LinkedListNode<LinkedListNode<InnerParticleSystemPackage>> node = waitRemoveList.First, next;
                node != null; node = next) // node != null, for extra saftey ;)
            {
                // Unlinks the package node itself, which is why waitRemoveList holds nodes rather
                // than IDs.
                packages.Remove(node.Value);
                // Read before the node leaves waitRemoveList, because LinkedList.Remove detaches
                // the node and clears its Next.
                next = node.Next;
                waitRemoveList.Remove(node);
            }
        }

        public void KillAllSystems()
        {
            lock (interlock)
            {
                // Clears the emitters of all 13 systems under the lock.
                for (int i = 0; i < particleSystems.Length; i++)
                    particleSystems[i].ClearAllEmitters();
            }
        }
        
        public void Play(ParticleSystemPackage package, ParticleSystemID id)
        {
            lock (interlock)
            {
                // The same idRef goes to Connect and is stored with the package, so an ID reported
                // through EmitterRemoved can be matched back to this entry.
                particleSystems[(int)id].Connect(package.ParticleEmitter, package.ParticleData, idRef);
                packages.AddLast(new InnerParticleSystemPackage() { ID = idRef, Package = package });
                package.ParticleEmitter.IsConnected = true;
                idRef++;
            }
        }

        public int TotalActiveParticles
        {
            get
            {
                int total = 0;
                // Sums ActiveParticles over all 13 systems.
                for (int i = 0; i < particleSystems.Length; i++)
                    total += particleSystems[i].ActiveParticles;
                return total;
            }
        }

        public void StartAsyncUpdate()
        {
            updateEvent.Set();
        }

        private void Update()
        {
            while (true)
            {
                // Blocks until StartAsyncUpdate signals. The loop never exits, so the thread lives
                // as long as the process.
                updateEvent.WaitOne();

                lock (interlock)
                {
                    for (int i = 0; i < particleSystems.Length; i++)
                        particleSystems[i].Update(Arena.Elapsed);
                    // Runs after all systems have updated, so removals queued by then are applied
                    // before the next Render.
                    RemoveUnwantedPackages();
                }
            }
        }

        public void Render()
        {
            lock (interlock)
            {
                foreach (InnerParticleSystemPackage package in packages)
                {
                    // Only packages with live particles are queued, so finished or empty ones add
                    // no draw work.
                    if (package.Package.ParticleData.NumActiveParticles != 0) // If active
                        particleRenderer.QueueRenderData(
                            package.Package.ParticleData, package.Package.ParticleTexture);
                }
            }
        }
    }
}
