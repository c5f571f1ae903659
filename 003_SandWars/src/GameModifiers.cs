/*
 * Two particle modifiers work in place on the live prefix of a particle array, whose length is
 * count: one pushes every live particle by a randomly varied force, and the other removes
 * particles that have dropped below a height.
 */
using System;
using Microsoft.Xna.Framework;

namespace SandWars
{
    public class ParticleForce : ParticleModifier
    {
        System.Random random;
        float forceStrengthVariance;

        Vector3 force;
        Vector3 forceNormal;

        public ParticleForce(Vector3 force, float forceStrengthVariance)
        {
            this.force = force;
            forceNormal = force;
            forceNormal.Normalize();

            this.forceStrengthVariance = forceStrengthVariance;
            random = new Random();
        }

        public void Update(float seconds, Particle[] particles, ref int count)
        {
           
            for (int i = 0; i < count; i++)
            {
                // randomScale lies in [-1, 1), so the push along the force's own direction varies
                // by up to forceStrengthVariance either way. For example, force (0,0,-10) with
                // variance 2 and scale 0.5 gives a Z force of -11; with mass 2 and 0.1 s, the Z
                // velocity changes by -0.55.
                float randomScale = (float)random.NextDouble() * 2 - 1;
                Vector3 delta = forceNormal * forceStrengthVariance * randomScale;



                Vector3 acceleration = (force + delta) / particles[i].Mass;
                particles[i].Velocity += acceleration * seconds;
            }
        }
    }

    public class HeightSink : ParticleModifier
    {
        float height;


        public HeightSink(float height)
        {
            this.height = height;
        }

        public void Update(float seconds, Particle[] particles, ref int count)
        {
            for (int i = 0; i < count; )
            {
                // The last live particle is copied into the removed slot and i does not advance,
                // so that particle is tested next; particle order is not kept.
                if (particles[i].Position.Z < height)
                    particles[i] = particles[--count];
                else
                    i++;
            }
        }
    }
}
