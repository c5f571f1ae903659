using Vault;
using Vault.Particles;
using Vault.Sheet;
using Xunit;

namespace SandWars.Tests
{
    /// <summary>
    /// Rules of the Vault engine core that the game rests on: row-vector transforms, frustum culling,
    /// swept-circle collision and the particle managers.
    /// </summary>
    public class VaultTests
    {
        static void Near(Vector3 expected, Vector3 actual)
        {
            // Floats are compared within 1e-4.
            Assert.True(Vector3.Equals(expected, actual, 1e-4f), "expected " + expected + ", got " + actual);
        }

        [Fact]
        public void TransformsComposeInOrderAndInvert()
        {
            // Worked example: a turns (1, 0, 0) into (0, 1, 0), then adds (1, 2, 3) to give (1, 3,
            // 3).
            var a = new Transform(Matrix3x3.Rotation(Math.HalfPi, 0, 0, 1), new Vector3(1, 2, 3));
            var b = new Transform(Matrix3x3.Rotation(Math.HalfPi, 1, 0, 0), new Vector3(-4, 0, 5));
            var v = new Vector3(2, -1, 0.5f);

            // A quarter turn about z takes x to y (counter-clockwise), then a moves it by its position.
            Near(new Vector3(1, 3, 3), a.Multiply(new Vector3(1, 0, 0)));

            // a.Multiply(b) applies a first, then b; its matrix does the same to points.
            var ab = a;
            ab.Multiply(b);
            Near(b.Multiply(a.Multiply(v)), ab.Multiply(v));
            Near(ab.Multiply(v), Vector3.Transform(v, ab.ToMatrix()));
            // Row-vector convention: in a.ToMatrix() * b.ToMatrix(), a acts first.
            Near(ab.Multiply(v), Vector3.Transform(v, a.ToMatrix() * b.ToMatrix()));

            // The inverse undoes it, as the camera's view (inverse of its world) must.
            var inverse = ab;
            inverse.Invert();
            Near(v, inverse.Multiply(ab.Multiply(v)));
            Near(v, Vector3.Transform(Vector3.Transform(v, ab.ToMatrix()), ab.ToMatrix().Inverse()));
        }

        [Fact]
        public void FrustumCullsPointsAndSpheresSeenByACamera()
        {
            // A camera 70 above the ground looking down, as the player camera is.
            Matrix4x4 view = Matrix4x4.LookAt(new Vector3(0, 0, 70), new Vector3(0, 0, 0), new Vector3(0, 1, 0)).Inverse();
            // This is a 60° field of view at 16:9, near 50, far 200. The origin is 70 from the
            // camera, so it is inside. z = 30 is only 40 away, nearer than the near plane. At z =
            // 20, the sphere of radius 5 spans distances 45 to 55 and so crosses the near plane.
            // At z = 30 it spans 35 to 45, which is wholly nearer than the near plane.
            var frustum = new Frustum(view * Matrix4x4.Perspective(Math.Pi / 3, 16f / 9f, 50, 200));
            var point = new Sphere(0);

            Assert.Equal(IntersectResult.Inside, frustum.Intersect(point, new Vector3(0, 0, 0)));
            Assert.Equal(IntersectResult.Inside, frustum.Intersect(new Sphere(5), new Vector3(10, -10, 0)));
            Assert.Equal(IntersectResult.Outside, frustum.Intersect(point, new Vector3(0, 0, 100)));   // behind the camera
            Assert.Equal(IntersectResult.Outside, frustum.Intersect(point, new Vector3(0, 0, 30)));    // nearer than the near plane
            // At depth 70 the half-width is about 70 · tan 30° · 16/9 ≈ 72, far short of 200.
            Assert.Equal(IntersectResult.Outside, frustum.Intersect(point, new Vector3(200, 0, 0)));   // off to the side
            Assert.Equal(IntersectResult.Intersecting, frustum.Intersect(new Sphere(5), new Vector3(0, 0, 20))); // across the near plane
            Assert.Equal(IntersectResult.Outside, frustum.Intersect(new Sphere(5), new Vector3(0, 0, 30)));
        }

        [Fact]
        public void CircleMovingAgainstSegmentStopsAtContact()
        {
            var wall = new Segment(new Vector2(-3, 0), new Vector2(3, 0));
            var circle = new Circle(1);
            float time = -1;

            // Walls face the left of their direction (+y here). Moving down from y = 5 to -5, the circle
            // touches the wall when its centre is at y = 1.
            Assert.True(Intersect.Find(circle, new Segment(new Vector2(0, 5), new Vector2(0, -5)), wall, ref time));
            // The path is 10 long, and contact at y = 1 comes after 4 of it: 0.4.
            Assert.Equal(0.4f, time, 3);

            // Past the wall's end it only grazes the end point (3, 0): centre at (3.6, 0.8).
            Assert.True(Intersect.Find(circle, new Segment(new Vector2(3.6f, 5), new Vector2(3.6f, -5)), wall, ref time));
            // The distance from (3.6, 0.8) to (3, 0) is √(0.36 + 0.64) = 1, the radius. y falls by
            // 4.2 of the 10: 0.42.
            Assert.Equal(0.42f, time, 3);

            // Further off, stopping short, or coming from behind the wall, it passes.
            Assert.False(Intersect.Find(circle, new Segment(new Vector2(5, 5), new Vector2(5, -5)), wall, ref time));
            // The move stops at y = 2, still 1 clear of touching.
            Assert.False(Intersect.Find(circle, new Segment(new Vector2(0, 5), new Vector2(0, 2)), wall, ref time));
            // Walls are one-sided, so a circle coming up from below passes through.
            Assert.False(Intersect.Find(circle, new Segment(new Vector2(0, -5), new Vector2(0, 5)), wall, ref time));
        }

        [Fact]
        public void ParticleManagerBurstsSlowsAndRemovesItsParticles()
        {
            Manager<TimedSmokeParticle> manager = SystemCreator.CreatePlanarSpreadParticleManager();
            manager.Active = true;
            ((PlanarSpreadBurstOnce<TimedSmokeParticle>)manager.GetModifier(0)).Burst(new Vector3(1, 2, 3), 8);

            manager.Update(0.1f);
            Assert.Equal(8, manager.ActiveParticles);
            for (int i = 0; i < 8; i++)
            {
                TimedSmokeParticle p = manager.Particles[i];
                // The velocity is scaled before the move, so the distance travelled is 0.9 × 0.1 =
                // 0.09, not 0.1.
                Assert.Equal(0.9f, p.velocity.Norm(), 4);                    // slowed down by a tenth
                Assert.Equal(0, p.velocity.z, 4);                             // spread in the plane
                Assert.Equal(0.09f, (p.position - new Vector3(1, 2, 3)).Norm(), 4);
            }

            manager.Update(0.1f);
            Assert.Equal(8, manager.ActiveParticles);                         // bursts once only
            // A second tenth gives 0.9 × 0.9 = 0.81.
            Assert.Equal(0.81f, manager.Particles[0].velocity.Norm(), 4);

            for (int i = 0; i < 10; i++)
            {
                manager.Update(0.1f);
            }
            // Twelve steps of 0.1 s make 1.2 s in all.
            Assert.Equal(0, manager.ActiveParticles);                         // their one second of life is over
        }
    }
}
