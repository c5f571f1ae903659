/*
 * Draws a flame effect as up to 300 copies of the FlameModel scene group, each bound to one Flame
 * and added to the scene. AddSegment creates a copy for the middle flame and finds its two bones.
 * Update first drops copies whose flame is no longer active. It then orients each copy along its
 * flame's heading at the player's position, stretches the second bone as the flame ages and feeds
 * the gradient value to the copy's shaders. SetScale must be called for the flame to grow, because
 * length and width start at zero.
 */
using DalbeNo.Graphics;
using Vault;
using Vault.Render;
using Vault.Scene;

namespace SandWars
{
    public class FlameModel
    {
        struct Segment
        {
            public Flame flame;
            public FbxGroup model;
            public Vector3 origin;
            public FloatValue timeToLive;
            public Group[] bones;

            public Segment(Flame flame, FbxGroup model)
            {
                this.flame = flame;
                this.model = model;
                this.bones = new Group[2];
                // origin is captured once, at creation.
                this.origin = flame.Position();
                this.timeToLive = new FloatValue(0.0f);
                // The same FloatValue object is attached to every mesh, so changing
                // timeToLive.value later updates all of them at once.
                this.ApplyParameter(model, "Gradient", this.timeToLive);
                Arena.Scene.Add(model);
            }

            /// <summary>
            /// Called on the array element itself, so the cleared fields stick in the stored
            /// segment.
            /// </summary>
            public void Release()
            {
                Arena.Scene.Remove(model);
                flame = null;
                model = null;
            }

            /// <summary>
            /// Recurses through Group children and sets the parameter on each mesh of every
            /// Model&lt;FbxVertex&gt; node found; other node kinds are ignored.
            /// </summary>
            private void ApplyParameter(Node node, string name, Value value)
            {
                DalbeNo.Graphics.Model<FbxVertex> m = node as DalbeNo.Graphics.Model<FbxVertex>;
                if (m != null)
                {
                    foreach (Mesh mesh in m.Meshes)
                    {
                        Parameters p = mesh.GetParameters();
                        p[name] = value;
                    }
                }
                else
                {
                    Group g = node as Group;
                    if (g != null)
                    {
                        foreach (Node child in g.Children) this.ApplyParameter(child, name, value);
                    }
                }
            }
        }
        
        /// <summary>
        /// Fixed capacity: adding a 301st live segment throws an index-out-of-range exception in
        /// AddSegment.
        /// </summary>
        private Segment[] segments = new Segment[300];        
        FbxGroup model;
        Player player;

        int segmentCount=0;

        int lengthFlame;
        int widthFlame;

        public FlameModel(Player player)
        {
            model = Arena.Content.Load<Node>("FlameModel") as FbxGroup;
            this.player = player;
        }

        public void AddSegment(Flame left, Flame middle, Flame right)
        {
            // Each segment gets its own FbxGroup built from the loaded model, and the Segment
            // constructor adds it to the scene.
            segments[segmentCount] = new Segment(middle, new FbxGroup(model));
            // Segment is a struct, but its bones array is a shared reference, so when FindBones
            // fills the passed copy's array, the stored segment's array is filled too.
            this.FindBones(segments[segmentCount]);

            segmentCount++;
        }

        public void Update(float elapsedSeconds, float gradient)
        {
            // Walks backward, so removing j and shifting later segments down one keeps their order
            // and skips no unchecked entries.
            for (int j = segmentCount - 1; j >= 0; j--)
            {
                if (!segments[j].flame.Active())
                {
                    segments[j].Release();

                    for (int i = j + 1; i < segmentCount; i++)
                    {
                        segments[i - 1] = segments[i];
                    }
                    segmentCount--;
                }
            }
            for (int i = 0; i < segmentCount; i++)
            {
                segments[i].model.takes["Default"].Update(0, segments[i].model.nodes);

                Vector3 heading = segments[i].flame.Heading();
                // Rotates about z by the heading's angle plus a quarter turn; a heading of (1, 0)
                // gives pi/2 and (0, 1) gives pi.
                segments[i].model.Local.Orientation = Matrix3x3.Rotation((float)System.Math.Atan2(heading.y, heading.x) + (float)Math.HalfPi, 0.0f, 0.0f, 1.0f);
                // Every segment sits at the player's current position, not at its own origin.
                segments[i].model.Local.Position = player.Position();
                
                segments[i].bones[0].Local = Scale(segments[i].bones[0].Local, 0.02f);
                // Age fraction example: with TimeToLive 0.75 and lengthFlame 40, bone 1 gets x
                // scale 0.25 * 40 = 10; y scales by widthFlame the same way, and z stays 1.
                float time = (1.0f - segments[i].flame.TimeToLive);

                segments[i].bones[1].Local = Scale(segments[i].bones[1].Local, (float)(time * lengthFlame),(float)(time * widthFlame),1.0f);

                segments[i].timeToLive.value = gradient;
            }

        }
        
        private void FindBones(Segment segment)
        {
            Find.ForEach(segment.model, "Bone01", delegate(Node node)
            {
                segment.bones[0] = node as Group;
            });

            Find.ForEach(segment.model, "Bone02", delegate(Node node)
            {
                segment.bones[1] = node as Group;
            });
        }

        static Transform Scale(Transform transform, float scale)
        {
            return FlameModel.Scale(transform, scale, scale, scale);
        }
        public void SetScale(int scaleLength, int scaleWidth)
        {
            this.lengthFlame = scaleLength;
            this.widthFlame = scaleWidth;
        }

        static Transform Scale(Transform transform, float x, float y, float z)
        {
            // Diagonal scale matrix; it scales the local position as well as the orientation, so
            // the bone's offset is scaled too.
            Matrix3x3 scale = new Matrix3x3(x, 0.0f, 0.0f, 0.0f, y, 0.0f, 0.0f, 0.0f, z);

            return new Transform(transform.Orientation * scale, transform.Position * scale);
        }
    }
}
