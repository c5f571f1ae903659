/*
 * Skin deformer holding each vertex's four bone indices and weights, plus each bone's node index
 * and bind pose. Update fills transforms with each bone's pose times its node's world matrix.
 * Clones share the vertex and bone arrays but get their own transforms array.
 */
using System.Collections.Generic;
using Vault;
using Vault.Scene;

namespace DalbeNo.Graphics
{
    public class FbxSkin : Deformer
    {
        // Skin vertex
        public struct Vertex
        {
            public Vector4 bone;
            public Vector4 weight;
        }

        public struct Bone
        {
            public int node;
            public Matrix4x4 pose;
        }

        public Vertex[] vertices;
        public Bone[] bones;
        public Matrix4x4[] transforms;

        public FbxSkin(int vertexCount, int boneCount)
        {
            this.vertices = new FbxSkin.Vertex[vertexCount];
            for (int k = 0; k < vertexCount; ++k)
            {
                for (int i = 0; i < 4; ++i)
                {
                    // Unused influence slots are marked with -1 so they can be told apart from
                    // bone 0.
                    this.vertices[k].bone[i] = -1.0f;
                }
            }
            this.bones = new FbxSkin.Bone[boneCount];
            this.transforms = new Matrix4x4[boneCount];
        }

        public FbxSkin(FbxSkin skin)
        {
            vertices = skin.vertices;
            bones = skin.bones;
            // Only transforms is new, so edits to vertices or bones show in every clone.
            transforms = new Matrix4x4[bones.Length];
        }

        public void Update(List<Node> nodes)
        {
            for (int i = 0; i < bones.Length; ++i)
            {
                // The node at each bone's index must be a Group.
                Group group = nodes[bones[i].node] as Group;
                transforms[i] = bones[i].pose * group.World.ToMatrix();
            }
        }

        public Deformer Clone(object cloner)
        {
            // The cloner must be an FbxGroup; the clone adds itself to that group's deformers
            // before it is returned.
            FbxGroup group = cloner as FbxGroup;
            FbxSkin skin = new FbxSkin(this);
            group.deformers.Add(skin);

            return skin;
        }
    }
}
