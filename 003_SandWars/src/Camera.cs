/*
 * Holds a swappable camera implementation that supplies the view and projection, plus a list of
 * effects that run each frame after it. An effect stays in the list only while its Update returns
 * true.
 */
using System.Collections.Generic;
using Vault;

namespace SandWars
{
    public class Camera
    {
        private CameraImplementation implementation;
        private List<CameraEffect>  effects = new List<CameraEffect>();

        public Camera(CameraImplementation implementation)
        {
            this.implementation = implementation;
        }

        /// <summary>
        /// Returns the replaced implementation so a caller can restore it later. The new one
        /// receives the old view's fourth-row entries (m41 to m43) as a starting position. No
        /// switch call is made when there was no previous implementation.
        /// </summary>
        public CameraImplementation ChangeImplementation(CameraImplementation implementation)
        {
            CameraImplementation oldImplementation = this.implementation;
            this.implementation = implementation;

            if (oldImplementation != null)
            {
                implementation.CameraSwitch(new Vector3(oldImplementation.View.m41, oldImplementation.View.m42, oldImplementation.View.m43));
            }

            return oldImplementation;
        }

        public void AddEffect(CameraEffect effect)
        {
            effects.Add(effect);
        }

        public void Update(float elapsed)
        {
            implementation.Update(elapsed);

            // update effects
            for (int i = 0; i < effects.Count;)
            {
                if (!effects[i].Update(elapsed, implementation))
                {
                    effects.RemoveAt(i);
                }
                else
                {
                    ++i;
                }
            }
        }

        public Matrix4x4 Projection { get { return implementation.Projection; } }
        public Matrix4x4 View { get { return implementation.View; } }
    }
}
