/*
 * Shakes a camera for about a third of a second. Each Update counts the timer down by elapsed and,
 * while it is not negative, moves View by a random x and y in [-0.5, 0.5) and returns true. After
 * that it returns false until Reset rearms it.
 */
using System;
using Vault;

namespace SandWars
{
    public class CameraEffectShake : CameraEffect
    {
        float shakeTimer = 0.33f;

        public bool Update(float elapsed, CameraImplementation implementation)
        {
            shakeTimer -= elapsed;

            if (shakeTimer >= 0)
            {
                implementation.View = CameraEffectShake.Translate(implementation.View, new Vector3((float)Arena.Random.NextDouble() - .5f, (float)Arena.Random.NextDouble() - .5f, 0));
                return true;
            }

            return false;
        }

        public void Reset()
        {
            shakeTimer = 0.33f;
        }

        public static Matrix4x4 Translate(Matrix4x4 matrix, Vector3 translation)
        {
            return Matrix4x4.Translation(translation)
                   * matrix;
        }
    }
}
