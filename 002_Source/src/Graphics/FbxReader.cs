/*
 * Builds a scene graph from a binary stream of FBX-derived data, reading it strictly in stream
 * order: materials, then named takes, then a recursive group hierarchy with per-take transform
 * tracks, then leaf nodes (models, lights, cameras) attached to hierarchy groups by position.
 * Shared fields carry state between the stages. Meshes look materials up by index. Group tracks
 * are keyed to take names read earlier. Leaves find their parent group through the depth-first
 * list of groups. Every read must consume exactly the bytes written, even for unused or unknown
 * fields, or every later read goes out of step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Vault;
using Vault.Scene;
using Vault.Render;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DalbeNo.Graphics
{
	/// <summary>
	/// Content reader that rebuilds the scene; its fields are reset at the start of each Read so
	/// one instance can be reused.
	/// </summary>
	public class FbxReader : ContentTypeReader<Vault.Scene.Node>
	{
		const int GroupID = 0;
		const int ModelID = 1;
		const int LightID = 2;
		const int CameraID = 3;

		Renderer           renderer;
		FbxGroup           scene;
		/// <summary>
		/// Groups in depth-first pre-order as ReadHierarchy visits them; ReadLeafs relies on this
		/// order to match each leaf block to its group.
		/// </summary>
		List<Group>        hierarchy = new List<Group>();
		List<Material>     materials = new List<Material>();

		protected override Vault.Scene.Node Read(ContentReader input, Vault.Scene.Node existingInstance)
		{
			// reset for reuse
			materials.Clear();
			hierarchy.Clear();
		
			// setup renderer
			renderer = (Renderer)input.ContentManager.ServiceProvider.GetService(typeof(Renderer));
			scene    = new FbxGroup("FbxGroup");
			scene.Local.Rotate((float)System.Math.PI, 1, 0, 0); // up axis correction

			// The order of these calls follows the stream layout, and each stage needs the
			// previous one: meshes index into materials, group tracks index into takes, and leaves
			// index into hierarchy.
			ReadMaterials(input);
			ReadTakes(input);
			Vault.Scene.Node root = ReadHierarchy(input);
			ReadLeafs(input);
			scene.Add(root);
			// Expects the stream to have defined a take named "Default".
			scene.takes["Default"].Update(0,scene.nodes); // force one update to set up animation

			return scene;
		}

		static Vector2 ReadVector2(ContentReader input)
		{
			return new Vector2(
				input.ReadSingle(), 
				input.ReadSingle());
		}

		static Vector3 ReadVector3(ContentReader input)
		{
			return new Vector3(
				input.ReadSingle(), 
				input.ReadSingle(), 
				input.ReadSingle());
		}

		static Vector4 ReadVector4(ContentReader input)
		{
			return new Vector4(
				input.ReadSingle(),
				input.ReadSingle(),
				input.ReadSingle(),
				input.ReadSingle());
		}

		static Microsoft.Xna.Framework.Graphics.Texture ReadTexture(ContentReader input)
		{
			string name = input.ReadString();

			try
			{
				Microsoft.Xna.Framework.Graphics.Texture value = input.ContentManager.Load<Microsoft.Xna.Framework.Graphics.Texture>(name);
				value.Name = name;
				return value;
			}
			catch (ContentLoadException) 
			{  
				Console.WriteLine("missing texture: " + name);
				return null;
			}
		}

		static Quaternion ReadQuaternion(ContentReader input)
		{
			Quaternion q;
			q.w = input.ReadSingle();
			q.x = input.ReadSingle();
			q.y = input.ReadSingle();
			q.z = input.ReadSingle();
			return q;
		}

		static Matrix4x4 ReadMatrix(ContentReader input)
		{
			Matrix4x4 m;
			m.m11 = input.ReadSingle(); m.m12 = input.ReadSingle(); m.m13 = input.ReadSingle(); m.m14 = input.ReadSingle();
			m.m21 = input.ReadSingle(); m.m22 = input.ReadSingle(); m.m23 = input.ReadSingle(); m.m24 = input.ReadSingle();
			m.m31 = input.ReadSingle(); m.m32 = input.ReadSingle(); m.m33 = input.ReadSingle(); m.m34 = input.ReadSingle();
			m.m41 = input.ReadSingle(); m.m42 = input.ReadSingle(); m.m43 = input.ReadSingle(); m.m44 = input.ReadSingle();
			// The sixteen values are read row by row, then transposed before use.
			m = m.Transpose();
			return m;
		}

		Vault.Scene.Node ReadNode(ContentReader input)
		{
			string name = input.ReadString();
			int    type = input.ReadInt32();
			switch (type)
			{
				case ModelID:  return ReadModel( input, name);
				case LightID:  return ReadLight( input, name);
				case CameraID: return ReadCamera(input, name);
				// Any other type code, including GroupID, yields null.
				default:       return null;
			}
		}

		static TransformKey ReadTransformKey(ContentReader input)
		{
			TransformKey key;
			key.time        = input.ReadInt64();
			key.position    = ReadVector3(input);
			key.orientation = ReadQuaternion(input);
			key.scale       = ReadVector3(input);
			return key;
		}

		static void ReadTransformTrack(ContentReader input, List<TransformKey> track)
		{ 
			int count = input.ReadInt32();
			track.Capacity = count;
			for (int i = 0; i < count; i++)
				track.Add(ReadTransformKey(input));
		}

		/// <summary>
		/// The track index passed in is scene.nodes.Count before this group is added. ReadHierarchy
		/// adds the group right after this call, so that count becomes its node index. Tracks with
		/// an empty take name are read to keep the stream aligned and then dropped.
		/// </summary>
		Group ReadGroup(ContentReader input, string name)
		{
			Group group = new Group(name);
			int count  = input.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				List<TransformKey> track = new List<TransformKey>();
				string take = input.ReadString();
				ReadTransformTrack(input, track);
				
				if (take.Length != 0)
					scene.takes[take].tracks.Add(new DalbeNo.Graphics.TransformTrack(track, scene.nodes.Count));
			}
			return group;
		}

		static Vault.Scene.Light ReadLight(ContentReader input, string name)
		{
			// All fields are read whatever the light type, so the stream stays aligned. The cone
			// angles are used only by spot lights.
			int   type           = input.ReadInt32();
			bool  castShadows    = input.ReadBoolean();
			Vector4 color          = new Vector4(input.ReadSingle(), input.ReadSingle(), input.ReadSingle(), 1);
			float innerCone      = input.ReadSingle();
			float outerCone      = input.ReadSingle();

			switch (type)
			{
				case 0: return new DirectionalLight(name) { CastShadows = castShadows, Color = color };
				case 1: return new OmniLight       (name) { CastShadows = castShadows, Color = color };
				case 2: return new SpotLight       (name) { CastShadows = castShadows, Color = color, InnerCone = innerCone, OuterCone = outerCone };
				default: return null;
			}
		}

		static Vault.Scene.Camera ReadCamera(ContentReader input, string name)
		{
			int   type      = input.ReadInt32();
			float fieldOfView = input.ReadSingle();
			float nearClip  = input.ReadSingle();
			float farClip   = input.ReadSingle();
		
			Vault.Scene.Camera camera = new Vault.Scene.Camera(name);
			switch (type)
			{
				case 0: camera.projection = Vault.Matrix4x4.Perspective(fieldOfView, 4.0f/3.0f, nearClip, farClip); break;
				case 1: camera.projection = Vault.Matrix4x4.Orthographic(-10, 10, -10, 10, nearClip, farClip); break;
			}

			return camera;
		}

		static FbxVertex ReadFbxVertex(ContentReader input)
		{
			return new FbxVertex
			{
				position = ReadVector3(input),
				normal   = ReadVector3(input), 
				uv       = ReadVector2(input), 
				tangent  = ReadVector3(input),
				binormal = ReadVector3(input)
			};
		}

		Mesh<FbxVertex> ReadMesh(ContentReader input, Geometry<FbxVertex> geometry)
		{
			int startIndex    = input.ReadInt32();
			int indexCount    = input.ReadInt32();
			int minVertex     = input.ReadInt32();
			int maxVertex     = input.ReadInt32();
			int materialIndex = input.ReadInt32();

			// The material is cloned so that each mesh can change its own parameters and index
			// without touching the shared list entry.
			return new Mesh<FbxVertex>(geometry, materials[materialIndex].Clone(), startIndex, indexCount, minVertex, maxVertex);
		}
		
		Geometry<FbxVertex> ReadGeometry(ContentReader input)
		{
			int count = input.ReadInt32();
			FbxVertex[] vertices = new FbxVertex[count];
			for (int i = 0; i < count; i++)
				vertices[i] = ReadFbxVertex(input);

			int s = input.ReadInt32();
			ushort[] indices = new ushort[s];
			for (int i = 0; i < s; i++)
				indices[i] = (ushort)input.ReadInt32();

			GraphicsDevice graphicsDevice = renderer.Graphics.Device;
			return new Geometry<FbxVertex>(graphicsDevice, vertices, indices);
		}

		/// <summary>
		/// Each bone gives a list of (vertex, weight) pairs, which are packed into at most four
		/// slots per vertex. A negative bone entry marks a free slot. The bone index is stored as a
		/// float with 0.5 added. When all four slots are full, the new weight replaces the smallest
		/// one only if it is larger. For example, with weights 0.4, 0.3, 0.2 and 0.1, a new weight
		/// of 0.15 takes slot 3, and a new weight of 0.05 is dropped.
		/// </summary>
		static FbxSkin.Bone ReadBone(ContentReader input, int boneIndex, FbxSkin.Vertex[] vertices, Matrix4x4 pose)
		{
			FbxSkin.Bone            bone   = new FbxSkin.Bone();
			bone.node = input.ReadInt32();
			// The bone pose combines the skin's shared pose matrix with the inverse of this bone's
			// matrix.
			bone.pose = pose * ReadMatrix(input).Inverse();

			int count = input.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				int   index  = input.ReadInt32();
				float weight = input.ReadSingle();
				int k = 0;
				for (; k < 4; k++)
					if (vertices[index].bone[k] < 0)
					{
						vertices[index].bone[k]   = boneIndex + 0.5f;
						vertices[index].weight[k] = weight;
						break;
					}

				if (k == 4)
				{
					int smallest = 0;
					for (int j = 1; j < 4; j++)
						if (vertices[index].weight[j] < vertices[index].weight[smallest])
							smallest = j;

					if (weight > vertices[index].weight[smallest])
					{
						vertices[index].bone[smallest]   = boneIndex + 0.5f;
						vertices[index].weight[smallest] = weight;
					}
				}
			}

			return bone;
		}

		static FbxSkin ReadSkinDeformer(ContentReader input, int vertexCount)
		{
			int boneCount = input.ReadInt32();

			FbxSkin deformer = new FbxSkin(vertexCount, boneCount);
			Matrix4x4    pose     = ReadMatrix(input);
			for (int i = 0; i < boneCount; i++)
				deformer.bones[i] = ReadBone(input, i, deformer.vertices, pose);

			// Renormalizes each vertex's used slots so they sum to 1. For example, weights 0.6 and
			// 0.2 give a sum of 0.8 and become 0.75 and 0.25. The loops stop at the first free
			// slot.
			for (int i = 0; i < deformer.vertices.Length; i++)
			{
				float sum = 0f;
				for (int j = 0; j < 4 && deformer.vertices[i].bone[j] >= 0.0f; j++)
					sum += deformer.vertices[i].weight[j];
				for (int j = 0; j < 4 && deformer.vertices[i].bone[j] >= 0.0f; j++)
					deformer.vertices[i].weight[j] /= sum;
			}

			return deformer;
		}

		Model<FbxVertex> ReadModel(ContentReader input, string name)
		{
			Geometry<FbxVertex> geometry;
			Model<FbxVertex>       model;
			int         count;
			
			geometry = ReadGeometry(input);
			model    = new Model<FbxVertex>(name, renderer, geometry);
			count    = input.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				Mesh<FbxVertex> mesh = ReadMesh(input, geometry);
				model.AddMesh(mesh);
			}

			// A non-zero count means one skin deformer follows. The deformer is also registered
			// with the scene.
			count = input.ReadInt32();
			if (count != 0)
			{
				FbxSkin deformer = ReadSkinDeformer(input, geometry.vertexCount);
				model.AddSkin(deformer);
				scene.deformers.Add(deformer);

				// use skin material
				foreach (DalbeNo.Graphics.Mesh<FbxVertex> mesh in model.Meshes)
					if (mesh.material.index == 1)
						mesh.material.index = renderer.Path.GetMaterial("Skin");
			}

			// create draw calls for render path
			foreach (Vault.Render.Mesh mesh in model.Meshes)
				model.CreateDrawCalls(mesh);

			return model;
		}

		static Value ReadValue(ContentReader input)
		{
			int type = input.ReadInt32();
			switch (type) 
			{
				// Types 0 to 4 each read their payload. Type 5 consumes a string and returns a
				// plain Value, and unknown types return null without reading further.
				case 0: return new IntValue    (input.ReadInt32  ());
				case 1: return new FloatValue  (input.ReadSingle ());
				case 2: return new Vector4Value(ReadVector4      (input));
				case 3: return new MatrixValue (ReadMatrix       (input));
				case 4: return new TextureValue(ReadTexture      (input));
				case 5: input.ReadString(); return new Value();
				default:  return null;
			}
		}

		Material ReadMaterial(ContentReader input)
		{
			string name = input.ReadString();
			Material material = new Material();
			// A negative lookup result means the path has no material of that name, so "Opaque" is
			// used instead.
			material.index = renderer.Path.GetMaterial(name);
			if (material.index < 0)
				material.index = renderer.Path.GetMaterial("Opaque");

			int count = input.ReadInt32();
			for (int i = 0; i < count; i++)
				material.parameters.Insert(input.ReadString(), ReadValue(input));
	
			return material;
		}

		void ReadMaterials(ContentReader input)
		{
			int count = input.ReadInt32();
			materials.Capacity = count;
			for (int i = 0; i < count; i++)
				materials.Add(ReadMaterial(input));
		}

		static Take ReadTake(ContentReader input)
		{
			Take take = new Take();
			take.start = input.ReadInt64();
			take.end   = input.ReadInt64();
			return take;
		}

		void ReadTakes(ContentReader input)
		{
			int count = input.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				string name = input.ReadString();
				Take   take = ReadTake(input);
				scene.takes.Add(name, take);
			}
		}

		/// <summary>
		/// Recursive pre-order read: each group is appended to hierarchy and scene.nodes before its
		/// children, which are then attached under it.
		/// </summary>
		Group ReadHierarchy(ContentReader input)
		{
			string name     = input.ReadString();
			Group  group    = ReadGroup(input, name);
			
			hierarchy.Add(group);
			scene.nodes.Add(group);

			int    children = input.ReadInt32();
			for (int i = 0; i < children; i++)
			{
				Group child = ReadHierarchy(input);
				group.Add(child);
			}

			return group;
		}

		/// <summary>
		/// Reads one block of nodes for a single group and appends each node to both the group and
		/// the scene's flat node list.
		/// </summary>
		void ReadLeaf(ContentReader input, Group parent)
		{
			int count = input.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				Vault.Scene.Node item = ReadNode(input);
				parent.Add(item);
				scene.nodes.Add(item);
			}
		}
		
		void ReadLeafs(ContentReader input)
		{
			int count = input.ReadInt32();
			// Leaf block i belongs to the i-th group in pre-order.
			for (int i = 0; i < count; i++)
				ReadLeaf(input, hierarchy[i]);
		}
	}
}
