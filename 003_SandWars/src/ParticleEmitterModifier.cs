/*
 * Optional-argument bag for reconfiguring a particle emitter. Each setter stores its value and
 * raises a matching flag, so an emitter's Modify can apply only the values a caller actually set
 * and keep its own for the rest. As a struct, a default instance has every flag false, and copies
 * carry their flags with them. PlanarSpreadEmitter, shown here, reads only normal, offset, speed,
 * speed variance and initializer.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SandWars
{
    public struct ParticleEmitterModifier
    {        
        /// <summary>
        /// One flag per optional value. Only the setters raise a flag, and nothing clears one.
        /// </summary>
        private bool normalSet;
        private bool spreadSet;        
        private bool speedSet;
        private bool speedVarianceSet;
        private bool offsetSet;
        private bool initializerSet;

        private bool widthSet;
        private bool heightSet;
        private bool radiusSet;
        private bool innerRadiusSet;

        /// <summary>
        /// Each value is meaningful only while its flag is true; otherwise it holds the type's
        /// default.
        /// </summary>
        private Vector3 normal;
        private float spread;
        private float speed;
        private float speedVariance;
        private Vector3 offset;
        private int width;
        private int height;
        private float radius;
        private float innerRadius;
        
        private InitEmitDelegate initializer;

        public Boolean IsNormalSet { get { return this.normalSet; } }
        /// <summary>
        /// Assigning any value, even the zero vector, marks the normal as set.
        /// </summary>
        public Vector3 Normal
        {
            get
            {
                return normal;
            }
            set
            {
                this.normalSet = true;
                normal = value;
            }
        }        

        public Boolean IsSpreadSet { get { return this.spreadSet; } }
        public float Spread
        {
            get
            {
                return spread;
            }
            set
            {
                this.spreadSet = true;
                spread = value;
            }
        }

        public Boolean IsSpeedSet { get { return this.speedSet; } }
        public float Speed
        {
            get
            {
                return this.speed;
            }
            set
            {
                this.speedSet = true;
                speed = value;
            }
        }

        public Boolean IsSpeedVarianceSet { get { return this.speedVarianceSet; } }
        public float SpeedVariance
        {
            get
            {
                return speedVariance;
            }
            set
            {
                this.speedVarianceSet = true;
                speedVariance = value;
            }
        }

        public Boolean IsOffsetSet { get { return this.offsetSet; } }
        public Vector3 Offset
        {
            get
            {
                return this.offset;
            }
            set
            {
                this.offsetSet = true;
                offset = value;
            }
        }

        /// <summary>
        /// Radius and inner radius have separate flags, so either one can be set without the other.
        /// </summary>
        public Boolean IsRadiusSet { get { return this.radiusSet; } }
        public Boolean IsInnerRadiusSet { get { return this.innerRadiusSet; } }
        public float Radius
        {
            get
            {
                return radius;
            }
            set
            {
                this.radiusSet = true;
                radius = value;
            }
        }
        public float InnerRadius
        {
            get
            {
                return innerRadius;
            }
            set
            {
                this.innerRadiusSet = true;
                innerRadius = value;
            }
        }

        public Boolean IsInitializerSet { get { return this.initializerSet; } }
        public Boolean IsWidthSet { get { return this.widthSet; } }
        /// <summary>
        /// Width and height are tracked independently; setting one leaves the other's flag false.
        /// </summary>
        public int Width
        {
            get
            {
                return width;
            }
            set
            {
                this.widthSet = true;
                width = value;
            }
        }

        public Boolean IsHeightSet { get { return this.heightSet; } }
        public int Height
        {
            get
            {
                return height;
            }
            set
            {
                this.heightSet = true;
                height = value;
            }
        }

        /// <summary>
        /// Assigning null still marks the initializer as set. Modify then replaces the emitter's
        /// initializer with null, and PlanarSpreadEmitter falls back to its built-in defaults.
        /// </summary>
        public InitEmitDelegate Initializer
        {
            get { return this.initializer; }
            set
            {
                initializerSet = true;
                initializer = value;
            }
        }
    }
}
