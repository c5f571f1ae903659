using System;
using System.Collections.Generic;
using DalbeNo.Graphics;
using Microsoft.Xna.Framework.Graphics;
using Color = Microsoft.Xna.Framework.Color;
using Vault;
using Vault.Render;
using Vault.Scene;

namespace SandWars
{
    /// <summary>
    /// The tail mesh
    /// </summary>
    public class FlyTail : Ghost
    {
        /// <summary>
        /// TailMesh Vertex
        /// </summary>
        private struct TailMeshVertex : Vertex
        {
            /// <summary>
            /// The vertex position
            /// </summary>
            public Vector3 mPosition;

            /// <summary>
            /// The vertex color
            /// </summary>
            public Color mColor;

            /// <summary>
            /// The time elapsed on this vertex
            /// </summary>
            public float mElapsedTime;

            /// <summary>
            /// The elements
            /// </summary>
            public static VertexElement[] mElements;

            /// <summary>
            /// The size of the vertex in bytes
            /// </summary>
            public static int mSize;

            /// <summary>
            /// Layout shared by every vertex: position at byte 0 (12 bytes), color at 12 (4 bytes),
            /// and elapsed time at 16, passed through the BlendWeight slot. The offsets must follow
            /// the field order above.
            /// </summary>
            static TailMeshVertex()
            {
                mElements = new
                VertexElement[]
                {
                    new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
                    new VertexElement(12, VertexElementFormat.Color, VertexElementUsage.Color, 0),
                    new VertexElement(16, VertexElementFormat.Single, VertexElementUsage.BlendWeight, 0),
                };
                // 12 + 4 + 4 bytes. Keep this in step with the elements and fields if any are
                // added.
                mSize = 20;
            }

            /// <summary>
            /// Creates a new vertex
            /// </summary>
            /// <param name="position">The vertex position</param>
            /// <param name="color">The vertex color</param>
            public TailMeshVertex(Vector3 position, Color color)
            {
                mPosition = position;
                mColor = color;
                // Every vertex starts unfaded. UpdateMesh adds time to it until it reaches the
                // fade time.
                mElapsedTime = 0;
            }

            /// <summary>
            /// The size of the vertex
            /// </summary>
            /// <returns>the bytes size</returns>
            public int Size()
            {
                return mSize;

            }

            /// <summary>
            /// Gets the vertex position
            /// </summary>
            /// <returns>the position</returns>
            public Vector3 Position()
            {
                return mPosition;
            }

            /// <summary>
            /// Gets the vertex elements
            /// </summary>
            /// <returns>the elements</returns>
            public VertexElement[] Elements()
            {
                return mElements;
            }
        }

        /// <summary>
        /// The tail mesh
        /// </summary>
        private class TailMesh : Mesh
        {
            /// <summary>
            /// Max line points
            /// </summary>
            private const int RelevantLineMaxPoints = 3;

            /// <summary>
            /// Max buffer points
            /// </summary>
            private const int BufferMaxPoints = 100;

            /// <summary>
            /// The mesh color
            /// </summary>
            private Color mColor;

            /// <summary>
            /// The fadeTime of the mesh
            /// </summary>
            private float mFadeTime;

            /// <summary>
            /// The mesh material
            /// </summary>
            private int mMaterial;

            /// <summary>
            /// The tickness of the thrail
            /// </summary>
            private float mLineWidth;

            /// <summary>
            /// The amount of dead points in the buffer
            /// </summary>
            private int mBufferNumDead;

            /// <summary>
            /// The amount of points in the buffer
            /// </summary>
            private int mBufferNumPoints;

            /// <summary>
            /// The amount of points a line consists of
            /// </summary>
            private int mRelevantLineNumPoints;

            /// <summary>
            /// The buffer containing the vertices
            /// </summary>
            private TailMeshVertex[] mBuffer;

            /// <summary>
            /// The buffer containing the points for the line
            /// </summary>
            private Vector3[] mRelevantLinePoints;

            /// <summary>
            /// The renderer
            /// </summary>
            private Renderer mRenderer;
            /// <summary>
            /// One draw call for each draw sequence of the FlyTail material. They are built once
            /// and queued again every frame the mesh is active.
            /// </summary>
            private List<DalbeNo.Graphics.DrawCall> drawCalls = new List<DalbeNo.Graphics.DrawCall>();
            /// <summary>
            /// The parameters of this mesh instance
            /// </summary>
            private Parameters mRenderParameters;
            private VertexDeclaration mVertexDecl;
            /// <summary>
            /// Creates a new TailMesh
            /// </summary>
            /// <param name="fadeTime">The fadeTime in seconds</param>
            /// <param name="color">The tailmesh color</param>
            public TailMesh(float fadeTime, Color color)
            {
                // A mesh stays hidden until Reset or ExtrudeSegment activates it.
                Active = false;
                mColor = color;
                mRenderer = Arena.Renderer;
                mMaterial = mRenderer.Path.GetMaterial("FlyTail");
                mFadeTime = fadeTime;
                mLineWidth = 1.0f;
                mBufferNumPoints = 0;
                // Room for 100 vertices: 4 for the first segment and 2 for each later one, so 49
                // segments fit.
                mBuffer = new TailMeshVertex[BufferMaxPoints];
                // Window of the last three line points: [0] is the start of the previous segment,
                // [1] the joint and [2] the current end.
                mRelevantLinePoints = new Vector3[RelevantLineMaxPoints];
                mVertexDecl = new VertexDeclaration(TailMeshVertex.mSize, TailMeshVertex.mElements);

                mRenderParameters = new Parameters();
                mRenderParameters["gFadeTime"].Set(mFadeTime);
                mRenderParameters["World"].Set(Matrix4x4.Identity);
                List<Vault.Render.Path.DrawSequence> mSequences = mRenderer.Path.GetDrawSequences(mMaterial);
                foreach (Vault.Render.Path.DrawSequence seq in mSequences)
                {
                    drawCalls.Add(new DalbeNo.Graphics.DrawCall(this, seq.shader, mRenderer.Context, seq.index));
                }

            }

            /// <summary>
            /// Resets the mesh
            /// </summary>
            /// <param name="fadetime">The new fadetime for the line</param>
            public void Reset(float fadetime)
            {
                // The old arrays are replaced, which drops any line still fading in this mesh.
                Active = true;
                mBufferNumPoints = 0;
                mBuffer = new TailMeshVertex[BufferMaxPoints];
                mRelevantLinePoints = new Vector3[RelevantLineMaxPoints];
                // Only the material parameter takes the new value; UpdateMesh keeps comparing
                // against the constructor's fade time. FlyTail passes the same value to both, so
                // they agree.
                mRenderParameters["gFadeTime"].Set(fadetime);

            }
            public void SetInactive()
            {
                Active = false;
            }

            /// <summary>
            /// Draws the mesh
            /// </summary>
            public void AddDrawCalls()
            {
                for (int i = 0; i < drawCalls.Count; i++)
                {
                    mRenderer.Path.Add(drawCalls[i]);
                }
            }
            public void Draw()
            {
                // A strip of n vertices gives n - 2 triangles. Faded vertices form a prefix of the
                // buffer, so drawing starts after them: 10 vertices with 4 dead draws vertices 4
                // to 9 as 4 triangles.
                int PrimitiveCount = mBufferNumPoints - mBufferNumDead - 2;

                if (PrimitiveCount > 0)
                {
                    GraphicsDevice device = mRenderer.Graphics.GraphicsDevice;

                    device.DrawUserPrimitives(PrimitiveType.TriangleStrip, mBuffer, mBufferNumDead, PrimitiveCount, mVertexDecl);
                }
            }
            /// <summary>
            /// Returns the mesh material
            /// </summary>
            /// <returns>The material</returns>
            public int GetMaterial()
            {
                return mMaterial;
            }

            /// <summary>
            /// Gets the tailmesh parameters)
            /// </summary>
            /// <returns>the parameters</returns>
            public Parameters GetParameters()
            {
                return mRenderParameters;
            }
            /// <summary>
            /// Gets a value indicating whether [buffer is full].
            /// </summary>
            /// <value><c>true</c> if [buffer is full]; otherwise, <c>false</c>.</value>
            public bool BufferFull
            {
                get
                {
                    // Counts run 4, 6, 8, ..., so this equality is only reached while
                    // BufferMaxPoints is even.
                    return mBufferNumPoints == BufferMaxPoints;
                }
            }

            /// <summary>
            /// Gets a value indicating whether [buffer dead].
            /// </summary>
            /// <value><c>true</c> if [buffer dead]; otherwise, <c>false</c>.</value>
            public bool BufferDead
            {
                get
                {
                    // Also true for an empty buffer, so a mesh holding no points counts as faded.
                    return mBufferNumDead == mBufferNumPoints;
                }
            }

            /// <summary>
            /// Gets a value indicating whether this instance buffer is empty.
            /// </summary>
            /// <value><c>true</c> if this instance buffer is empty; otherwise, <c>false</c>.</value>
            public bool BufferEmpty
            {
                get
                {
                    return mBufferNumPoints == 0;
                }
            }

            /// <summary>
            /// Gets or sets the width of the line.
            /// </summary>
            /// <value>The width of the line.</value>
            public float LineWidth
            {
                get
                {
                    return mLineWidth;
                }
                set
                {
                    mLineWidth = value;
                }
            }

            /// <summary>
            /// Gets the last extrusion point.
            /// </summary>
            /// <value>The last extrusion point.</value>
            public Vector3 LastExtrusionPoint
            {
                get
                {
                    // End point of the segment currently being extruded.
                    return mRelevantLinePoints[2];
                }
            }

            /// <summary>
            /// News the segment.
            /// </summary>
            /// <param name="startPos">The start pos.</param>
            /// <returns>True when success</returns>
            public bool NewSegment(Vector3 startPos)
            {
                // When the buffer is full nothing is written; the caller has to cut and continue
                // in another mesh.
                if (BufferFull)
                {
                    return false;
                }
                if (BufferEmpty)
                {
                    // The first segment needs two vertex pairs, one for its start and one for its
                    // end. All four sit on the start point, giving a zero-area strip until
                    // ExtrudeSegment spreads them.
                    mBuffer[0] = new TailMeshVertex(startPos, mColor);
                    mBuffer[1] = new TailMeshVertex(startPos, mColor);
                    mBuffer[2] = new TailMeshVertex(startPos, mColor);
                    mBuffer[3] = new TailMeshVertex(startPos, mColor);
                    mRelevantLinePoints[1] = startPos;
                    mRelevantLinePoints[2] = startPos;
                    mBufferNumPoints = 4;
                    // Only two points are known, so ExtrudeSegment ignores mRelevantLinePoints[0].
                    mRelevantLineNumPoints = 2;
                }
                else
                {
                    // Later segments reuse the previous end pair as their start pair, so only one
                    // new pair is added.
                    mBuffer[mBufferNumPoints] = new TailMeshVertex(startPos, mColor);
                    mBuffer[mBufferNumPoints + 1] = new TailMeshVertex(startPos, mColor);
                    // Slide the window: the old end becomes the joint and the new point becomes
                    // the moving end.
                    mRelevantLinePoints[0] = mRelevantLinePoints[1];
                    mRelevantLinePoints[1] = mRelevantLinePoints[2];
                    mRelevantLinePoints[2] = startPos;
                    mBufferNumPoints += 2;
                    mRelevantLineNumPoints = 3;
                }

                return true;
            }

            /// <summary>
            /// News the segment.
            /// </summary>
            /// <returns>True when success</returns>
            public bool NewSegment()
            {
                // Continues from where the current segment ends, so the line has no gap.
                return NewSegment(mRelevantLinePoints[2]);
            }

            /// <summary>
            /// Extrudes a segment to the specified point
            /// </summary>
            /// <param name="to">The new point</param>
            /// <returns>True when success</returns>
            public bool ExtrudeSegment(Vector3 to)
            {
                if (BufferEmpty)
                {
                    return false;
                }

                // Extruding also activates the mesh, even without a Reset.
                Active = true;
                mRelevantLinePoints[2] = to;

                // The geometry is built in the XY plane. The offsets get z = 0, so each vertex
                // keeps the z of its line point.
                Vector2 p0 = new Vector2(mRelevantLinePoints[0].x, mRelevantLinePoints[0].y);
                Vector2 p1 = new Vector2(mRelevantLinePoints[1].x, mRelevantLinePoints[1].y);
                Vector2 p2 = new Vector2(mRelevantLinePoints[2].x, mRelevantLinePoints[2].y);

                // u is the direction of the current segment and v that of the previous one. With
                // only two points v = u, which gives a square joint.
                Vector2 u = (p2 - p1).Normalize();
                Vector2 v = u;
                if (mRelevantLineNumPoints != 2)
                {
                    v = (p1 - p0).Normalize();
                }

                Vector2 utng = v.Perpendicular();
                Vector2 vtng = u.Perpendicular();
                // The joint offset points along the bisector of both segment normals.
                Vector2 extrusion = (utng + vtng).Normalize() * mLineWidth;

                // extrusion·utng = width·cos(h), where h is half the angle between the normals, so
                // this is the miter scale 1/cos(h) that keeps both strip edges at the line width.
                // A straight line gives 1 and a 90° turn about 1.41. The clamp caps the scale at
                // 2, which is reached from a 120° turn on.
                float cosb = Vault.Math.Abs(mLineWidth / extrusion.Dot(utng));
                float scaleFactor = Vault.Math.Clamp(cosb, 0.0f, 2.0f);
                Vector3 endExt = new Vector3(extrusion.x, extrusion.y, 0.0f) * scaleFactor;
                // The moving end is squared off, perpendicular to the current segment only.
                Vector3 exit = new Vector3(vtng.x, vtng.y, 0.0f) * mLineWidth;

                // Rewrite the last four vertices: the joint pair and the end pair. The joint pair
                // is also the end of the previous segment, so that end bends to the miter. Each
                // pair lies lineWidth either side of the line, so the strip is twice lineWidth
                // wide. A non-empty buffer always holds at least four vertices.
                mBuffer[mBufferNumPoints - 4].mPosition = mRelevantLinePoints[1] - endExt;
                mBuffer[mBufferNumPoints - 3].mPosition = mRelevantLinePoints[1] + endExt;
                mBuffer[mBufferNumPoints - 2].mPosition = mRelevantLinePoints[2] - exit;
                mBuffer[mBufferNumPoints - 1].mPosition = mRelevantLinePoints[2] + exit;

                return true;
            }

            /// <summary>
            /// Updates the mesh
            /// </summary>
            /// <param name="elapsedSeconds">The time elapsed since last update</param>
            public void UpdateMesh(float elapsedSeconds)
            {
                // Recounted from zero on each update. Vertices are appended in time order and
                // their age is never reset, so the dead ones form the prefix that Draw skips. A
                // fade time of zero makes every vertex dead on the first update.
                mBufferNumDead = 0;
                for (int i = 0; i < mBufferNumPoints; i++)
                {
                    mBuffer[i].mElapsedTime += elapsedSeconds;
                    if (mBuffer[i].mElapsedTime >= mFadeTime)
                    {
                        mBufferNumDead++;
                    }
                }
            }

            /// <summary>
            /// Gets the relevant points
            /// </summary>
            public Vector3[] RelevantPoints
            {
                get
                {
                    return mRelevantLinePoints;
                }
            }

            /// <summary>
            /// Gets the amount of relevant points
            /// </summary>
            public int NumRelevantPoints
            {
                get
                {
                    return mRelevantLineNumPoints;
                }
            }

            /// <summary>
            /// Gets or sets a value indicating whether when the mesh is active
            /// </summary>
            public bool Active { get; set; }
        }

        /// <summary>
        /// TailModel
        /// </summary>
        private class TailModel : Vault.Scene.Model
        {
            /// <summary>
            /// The tail mesh
            /// </summary>
            private FlyTail tail;

            /// <summary>
            /// Creats a new model
            /// </summary>
            /// <param name="tail">The tail mesh</param>
            public TailModel(FlyTail tail)
                : base("FlyTail")
            {
                this.tail = tail;
            }

            /// <summary>
            /// Renders the model
            /// </summary>
            /// <param name="frustum">The frustum to test against</param>
            public override void Render(Frustum frustum)
            {
                // Only active meshes queue draw calls.
                for (int i = 0; i < FlyTail.MeshCount; i++)
                {
                    if (tail.mTestMeshes[i].Active)
                        tail.mTestMeshes[i].AddDrawCalls();
                }
            }
        }

        /// <summary>
        /// Amount of tailmeshes
        /// </summary>
        private const int MeshCount = 3;

        /// <summary>
        /// Fadetime in seconds
        /// </summary>
        private float mFadeTime;

        /// <summary>
        /// Width of the line
        /// </summary>
        private float mLineWidth;

        /// <summary>
        /// The current tailmesh index
        /// </summary>
        private int currentMesh;

        /// <summary>
        /// Gets or sets a value indicating whether [active].
        /// </summary>
        /// <value><c>true</c> if [active]; otherwise, <c>false</c>.</value>
        private bool active = true;

        /// <summary>
        /// Color of the tail
        /// </summary>
        private Color mColor;

        /// <summary>
        /// The tails renderer
        /// </summary>
        private Renderer mRenderer;

        /// <summary>
        /// The current tailmesh
        /// </summary>
        private TailMesh mCurrentMesh;

        /// <summary>
        /// Test meshes
        /// </summary>
        private TailMesh[] mTestMeshes = new TailMesh[MeshCount];

        /// <summary>
        /// The tails test model
        /// </summary>
        private TailModel mModel;

        /// <summary>
        /// Creates a tail
        /// </summary>
        /// <param name="fadeTime">Fadetime in seconds</param>
        public FlyTail(float fadeTime, Vector3 color)
        {
            mRenderer = Arena.Renderer;

            mFadeTime = fadeTime;
            mLineWidth = 1.0f;
            mModel = new TailModel(this);
            // Color components are expected in 0-255 and are cast straight to bytes. Alpha is
            // always opaque.
            mColor.R = (byte)color.x;
            mColor.G = (byte)color.y;
            mColor.B = (byte)color.z;
            mColor.A = (byte)255;
            // The model joins the scene here. Remove, or Update once nothing is left to draw,
            // takes it out again.
            Arena.Scene.Add(mModel);

            for (int i = 0; i < MeshCount; i++)
            {
                // All meshes share the tail's color and fade time. The line width is applied when
                // a mesh is taken into use.
                mTestMeshes[i] = new TailMesh(mFadeTime, mColor);
            }
            // No line is in progress until NewPoint(Vector3) starts one. Until then ExtrudeTo and
            // NewPoint() do nothing.
            mCurrentMesh = null;
        }

        /// <summary>
        /// Removes the scenenode from the scene
        /// </summary>
        public void Remove()
        {
            Arena.Scene.Remove(mModel);
        }

        /// <summary>
        /// Extrudes the current line to the specific point
        /// </summary>
        /// <param name="point">The point to extrude to</param>
        public void ExtrudeTo(Vector3 point)
        {
            if (mCurrentMesh == null)
            {
                return;
            }

            mCurrentMesh.ExtrudeSegment(point);
        }

        /// <summary>
        /// Starts a new line to the current position
        /// </summary>
        public void NewPoint()
        {
            if (mCurrentMesh == null)
            {
                return;
            }

            if (mCurrentMesh.BufferFull)
            {
                // Read the end point before Cut clears the current mesh, so the next mesh
                // continues from it without a gap.
                Vector3 lastPoint = mCurrentMesh.LastExtrusionPoint;
                Cut();
                NewPoint(lastPoint);
            }
            else
            {
                mCurrentMesh.NewSegment();
            }
        }

        /// <summary>
        /// Starts a new point to the specified position
        /// </summary>
        /// <param name="point">The point to start from</param>
        public void NewPoint(Vector3 point)
        {
            if (mCurrentMesh == null)
            {
                // Take the next mesh in the ring of three. Reset discards whatever it still held,
                // so a cut line vanishes when the ring comes round to its mesh again, even if it
                // has not fully faded.
                mCurrentMesh = mTestMeshes[currentMesh];
                mCurrentMesh.Reset(mFadeTime);
                mCurrentMesh.LineWidth = LineWidth;
            }
            if (mCurrentMesh.BufferFull)
            {
                // After Cut the next call takes a freshly reset, empty mesh, so this recursion is
                // only one level deep.
                Cut();
                NewPoint(point);
            }
            else
            {
                mCurrentMesh.NewSegment(point);
            }
        }

        /// <summary>
        /// Cuts the line
        /// </summary>
        public void Cut()
        {
            if (mCurrentMesh != null)
            {
                // Only advances while a line is in progress, so repeated cuts do not skip meshes.
                // The index cycles 0, 1, 2, 0.
                currentMesh++;
                mCurrentMesh = null;
                if (currentMesh > MeshCount - 1)
                {
                    currentMesh = 0;
                }
            }
        }

        /// <summary>
        /// Returns the length of the extrusion
        /// </summary>
        /// <returns>The length of the extrusion</returns>
        public float ExtrusionLength()
        {
            if (mCurrentMesh == null)
            {
                return 0;
            }

            if (mCurrentMesh.NumRelevantPoints == 0)
            {
                return 0;
            }

            // Length of the segment being extruded, from the joint to the moving end, measured in
            // 3D.
            return (mCurrentMesh.RelevantPoints[2] - mCurrentMesh.RelevantPoints[1]).Norm();
        }

        /// <summary>
        /// Updates the tail mesh
        /// </summary>
        /// <param name="elapsed">The time elapsed since last frame</param>
        /// <returns>If the tail should still exist in the scene</returns>
        public bool Update(float elapsed)
        {
            int numActiveMeshes = 0;
            for (int i = 0; i < MeshCount; i++)
            {
                if (mTestMeshes[i].Active)
                {
                    numActiveMeshes++;
                    // A mesh is aged only while active, and it goes inactive once every vertex has
                    // faded.
                    mTestMeshes[i].UpdateMesh(elapsed);
                    if (mTestMeshes[i].BufferDead)
                    {
                        mTestMeshes[i].SetInactive();
                    }
                }
            }
            // Returning false also takes the model out of the scene.
            bool retVal = active || numActiveMeshes > 0;
            if (!retVal)
            {
                Arena.Scene.Remove(mModel);
            }
            return retVal;
        }

        public void Extrude(Vector3 position, Vector3 heading)
        {
            // The line end trails heading * 2 behind the position (2 units for a unit heading).
            // Once the current segment is longer than 2 a new one starts, so segments stay about 2
            // long and a mesh holds roughly 98 units before a cut.
            this.ExtrudeTo(position - heading * 2);
            if (this.ExtrusionLength() > 2.0f)
                this.NewPoint();
        }

        /// <summary>
        /// Gets or sets the width of the next tail line.
        /// </summary>
        /// <value>The width of the line.</value>
        public float LineWidth
        {
            get
            {
                return mLineWidth;
            }
            set
            {
                // The new width reaches the current mesh at once but only changes vertices
                // rewritten by later extrusions. Meshes taken into use later get it in NewPoint.
                mLineWidth = value;
                if (mCurrentMesh != null)
                {
                    mCurrentMesh.LineWidth = value;
                }
            }
        }
    }
}
