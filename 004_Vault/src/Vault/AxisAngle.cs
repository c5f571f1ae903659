/*
 * Holds a rotation as an axis and an angle and turns it into a quaternion with the half-angle
 * form; equality compares the angle and the axis exactly, with no tolerance.
 */
namespace Vault
{
    public struct AxisAngle
    {
        /// <summary>
        /// With a zero angle the axis has no effect, and ToQuaternion gives (0, 0, 0, 1) here.
        /// </summary>
        public readonly static AxisAngle Identity = new AxisAngle(new Vector3(0, 0, 1), 0);

        public Vector3 axis;
        public float   angle;

        public AxisAngle(Vector3 axis, float angle)
        {
            this.axis  = axis;
            this.angle = angle;
        }

        public AxisAngle(float x, float y, float z, float angle)
        {
            this.axis  = new Vector3(x, y, z);
            this.angle = angle;
        }

        /// <summary>
        /// Each axis component is scaled by sin(angle/2) and w is cos(angle/2); the result has unit
        /// length only when the axis does.
        /// </summary>
        public Quaternion ToQuaternion()
        {
            return new Quaternion
            (
                axis.x * Math.Sin(angle / 2),
                axis.y * Math.Sin(angle / 2),
                axis.z * Math.Sin(angle / 2),
                Math.Cos(angle / 2)
            );
        }

        public static bool operator ==(AxisAngle left, AxisAngle right)
        {
            return left.angle == right.angle && left.axis == right.axis;
        }

        public static bool operator !=(AxisAngle left, AxisAngle right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            return obj is AxisAngle && this == (AxisAngle)obj;
        }

        public override int GetHashCode()
        {
            return 0;
        }

        public override string ToString()
        {
            return "(" + angle + ", " + axis + ")";
        }
    }
}
