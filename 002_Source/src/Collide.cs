/*
 * Dispatches contact queries between two shapes through a table indexed by both shapes' type
 * codes. The static constructor fills the table with Register. Register stores each handler under
 * its type pair and a wrapper with swapped arguments under the reversed pair, so the Shape
 * overload of Find works in either order. A handler returns time float.MaxValue for no contact,
 * and time 0 when the shapes overlap and the velocity passes that handler's direction test.
 */
namespace DalbeNo
{
    using Vault;
    using Vault.Sheet;

    public static class Collide
    {
        private delegate Contact FindFunction(Shape first, Vector2 velocity, Shape second);

        /// <summary>
        /// 256 slots, one for each pair of 4-bit type codes. Only pairs registered in the static
        /// constructor get a handler; every other slot stays null.
        /// </summary>
        private static FindFunction[] findFunctions = new FindFunction[16 * 16];

        /// <summary>
        /// Codes must fit in four bits, as Mask shows, because Hash packs two of them into one
        /// table index.
        /// </summary>
        public enum ShapeType
        {
            Circle = 0,
            Mesh = 1,
            Count = 16,

            Mask = 0xF
        }

        /// <summary>
        /// time is 0 for an overlap and float.MaxValue for none; normal is only set when time is 0.
        /// </summary>
        public struct Contact
        {
            public float time;
            public Vector2 normal;
        }

        public interface Shape
        {
            ShapeType Type();
        }

        public class Circle : Shape
        {
            public float radius;
            public Vector2 position;

            public Circle(float radius) :
                this(radius, new Vector2()) { }

            public Circle(float radius, Vector2 position)
            {
                this.radius = radius;
                this.position = position;
            }

            #region Shape Members

            public ShapeType Type()
            {
                return ShapeType.Circle;
            }

            #endregion
        }

        public class Mesh : Shape
        {
            public Vector2[] points;

            /// <summary>
            /// Copies the caller's array so that later edits to it don't reach the mesh.
            /// Consecutive points form an open polyline.
            /// </summary>
            public Mesh(Vector2[] points)
            {
                this.points = new Vector2[points.Length];

                for (int p = 0; p < points.Length; p++)
                {
                    this.points[p] = points[p];
                }
            }

            #region Shape Members

            public ShapeType Type()
            {
                return ShapeType.Mesh;
            }

            #endregion
        }

        public static Contact Find(Shape first, Vector2 velocity, Shape second)
        {
            var function = findFunctions[Hash(first.Type(), second.Type())];
            return function(first, velocity, second);
        }

        public static Contact Find(Circle first, Vector2 velocity, Circle second)
        {
            var contact = new Contact();
            contact.time = float.MaxValue;

            var relative = second.position - first.position;

            // A velocity pointing away from the second centre gives no contact, even when the
            // circles overlap.
            if (velocity.Dot(relative) < 0.0f)
                return contact;

            var distanceSquared = relative.NormSquared();

            // Example: radii 1 and 2 with centres 2.5 apart gives 6.25 <= 9, so time is 0 and the
            // unit normal points from the second centre toward the first.
            if (distanceSquared <= Math.Square(first.radius + second.radius))
            {
                contact.time = 0.0f;
                contact.normal = -relative / Math.Sqrt(distanceSquared);
                return contact;
            }

            return contact;
        }

        public static Contact Find(Circle first, Vector2 velocity, Mesh second)
        {
            var contact = new Contact();
            contact.time = float.MaxValue;

            // With fewer than two points there are no segments, so the result is no contact.
            for (int p = 1; p < second.points.Length; p++)
            {
                var segment = new Vault.Sheet.Segment(second.points[p - 1], second.points[p]);

                if (Intersect.Test(new Vault.Sheet.Circle(first.radius), first.position, segment))
                {
                    var normal = (segment.start - segment.end).Perpendicular();
                    // Returns on the first overlapping segment whose perpendicular faces along the
                    // velocity; later segments are not tested.
                    if (normal.Dot(velocity) >= 0.0f)
                    {
                        contact.time = 0.0f;
                        contact.normal = normal.Normalize();
                        return contact;
                    }
                }
            }

            return contact;
        }

        public static Contact Find()
        {
            return new Contact
            {
                time = float.MaxValue
            };      
        }

        /// <summary>
        /// Swaps the shapes and negates the velocity so the wrapped handler sees the motion from
        /// the other shape, then negates the normal back.
        /// </summary>
        static FindFunction Reverse(FindFunction function)
        {
            return new FindFunction(
                (first, velocity, second) =>
                {
                    var contact = function(second, -velocity, first);
                    contact.normal = -contact.normal;
                    return contact;
                });
        }

        /// <summary>
        /// Example: Circle (0) first and Mesh (1) second gives 0 | 16 = 16; the swapped pair gives
        /// 1.
        /// </summary>
        static int Hash(ShapeType first, ShapeType second)
        {
            return ((int)first) | (((int)second) << 4);
        }

        /// <summary>
        /// The reversed entry is written first. For a same-type pair both keys are equal, so the
        /// direct handler overwrites it.
        /// </summary>
        static void Register(ShapeType first, ShapeType second, FindFunction function)
        {
            findFunctions[Hash(second, first)] = Reverse(function);
            findFunctions[Hash(first, second)] = function;
        }

        static Collide()
        {
            Register(ShapeType.Circle, ShapeType.Circle,
                (first, velocity, second) => { return Find((Circle)first, velocity, (Circle)second); });

            Register(ShapeType.Circle, ShapeType.Mesh, 
                (first, velocity, second) => { return Find((Circle)first, velocity, (Mesh)second); });

            Register(ShapeType.Mesh, ShapeType.Mesh,
                (first, velocity, second) => { return Find(); });
        }
    }


}
