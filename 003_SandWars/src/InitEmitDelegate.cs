/*
 * Callback that initialises a particle passed by reference, using a Random also passed by
 * reference.
 */
using System;
namespace SandWars
{
    public delegate void InitEmitDelegate(ref Particle particle, ref Random random);
}
