/*
 * Loads a rendering path from content and replays each frame's draw calls in sort-key order, one
 * pass at a time. The reader builds a shader per effect technique, keyed by name. It then reads
 * materials and a tree of passes, phases and draw sequences whose shader names must already exist.
 * Passes, phases and draw sequences all get sort keys, and each pass and phase also gets a
 * state-setting call. Each frame, Clear reseeds the call list with those calls and callers Add
 * their own. RenderPass then sorts the list once and runs the calls in one pass's key range.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Vault.Render
{

	/// <summary>
	/// A unit of rendering work ordered by Index. In RenderPass, Begin runs on the first call of a
	/// run of equal Index values, and End runs on that same call when the run ends.
	/// </summary>
	public abstract class DrawCall
	{
		public DrawCall() {}
		public DrawCall(int index) { Index = index; }

		public int Index { get; set; }

		public abstract void Begin();

		public abstract void Execute();
		
		public abstract void End();
	}

	public class Path
	{
		public class Reader : ContentTypeReader<Path>
		{
			/// <summary>
			/// Opens and closes pass 0 of its shader with nothing drawn in between. It carries the
			/// key of its pass or phase, so it sorts before calls with higher keys in that range.
			/// </summary>
			public class StateSetCall : DrawCall
			{
				private Shader shader;

				public StateSetCall(Shader shader, int index) : base(index)
				{
					this.shader = shader;
				}

				public override void Begin() {}

				public override void Execute()
				{
					shader.Begin(false);
					shader.BeginPass(0);
					shader.EndPass(0);
					shader.End();
				}

				public override void End() {}
			}

			protected override Path Read(ContentReader input, Path existingInstance)
			{
				Path path = existingInstance != null ? existingInstance : new Path();

				// read path name:

				input.ReadString();

				// read effects
				
				int nEffects = input.ReadInt32();

				// Effects are read first because every shader name in passes, phases and draw
				// sequences is looked up among the techniques built here.
				path.effects = new Effect[nEffects];
				for (int i = 0; i < nEffects; ++i)
				{
					path.effects[i] = input.ReadExternalReference<Effect>();
					BuildShaders(path, path.effects[i]);
				}

				// read materials

				int nMaterials = input.ReadInt32();

				// A material's position in this array is its number, as used in draw-sequence
				// material lists, in the buckets and by GetMaterial.
				path.materials = new Material[nMaterials];

				for (int i = 0; i < nMaterials; ++i)
				{
					path.materials[i].name = input.ReadString();
				}

				// read passes

				int nPasses = input.ReadInt32();

				path.passes = new Pass[nPasses];

				for (int i = 0; i < nPasses; ++i)
				{
					path.passes[i].name = input.ReadString();
					// GetShader throws NotSupportedException for a name with no matching
					// technique, so one bad name stops the whole load.
					path.passes[i].shader = GetShader(path, input.ReadString());

					int nPhases = input.ReadInt32();

					path.passes[i].phases = new Phase[nPhases];

					for (int j = 0; j < nPhases; ++j)
					{
						path.passes[i].phases[j].name = input.ReadString();
						path.passes[i].phases[j].shader = GetShader(path, input.ReadString());

						int nDrawSequences = input.ReadInt32();
						path.passes[i].phases[j].drawSequences = new DrawSequence[nDrawSequences];

						for (int k = 0; k < nDrawSequences; ++k)
						{
							int nDrawSequenceMaterials = input.ReadInt32();
							path.passes[i].phases[j].drawSequences[k].materials = new int[nDrawSequenceMaterials];
							for (int l = 0; l < nDrawSequenceMaterials; ++l)
							{
								path.passes[i].phases[j].drawSequences[k].materials[l] = input.ReadInt32();
							}
							path.passes[i].phases[j].drawSequences[k].shader = GetShader(path, input.ReadString());
						}
					}
				}

				// allocate buckets

				path.buckets = new List<Mesh>[path.materials.Length];
				// There are two bucket arrays, each with one mesh list per material; SwapBuckets
				// exchanges them.
				path.backBuckets = new List<Mesh>[path.materials.Length];
				for (int i = 0; i < path.materials.Length; ++i)
				{
					path.buckets[i] = new List<Mesh>();
					path.backBuckets[i] = new List<Mesh>();
				}

				CreateIndices(path);

				return path;
			}

			/// <summary>
			/// Takes keys from one counter shifted left 16 bits, in depth-first order, so keys are
			/// 65536 apart and rise through the tree. Example: pass 0 gets 0, its first phase
			/// 65536, that phase's sequence 131072 and the next phase 196608. Draw sequences get
			/// keys but no state call. Keys stay positive only while fewer than 32768 entries are
			/// numbered.
			/// </summary>
			private static void CreateIndices(Path path)
			{
				int counter = 0;
				for (int i = 0; i < path.passes.Length; ++i)
				{
					path.passes[i].index = counter++ << 16;
					AddDrawCall(path, path.passes[i].shader, path.passes[i].index);
					for (int j = 0; j < path.passes[i].phases.Length; ++j)
					{
						path.passes[i].phases[j].index = counter++ << 16;
						AddDrawCall(path, path.passes[i].phases[j].shader, path.passes[i].phases[j].index);
						for (int k = 0; k < path.passes[i].phases[j].drawSequences.Length; ++k)
						{
							path.passes[i].phases[j].drawSequences[k].index = counter++ << 16;
						}
					}
				}
			}

			private static void AddDrawCall(Path path, Shader shader, int index)
			{
				path.stateSetCalls.Add(new StateSetCall(shader, index));
			}

			/// <summary>
			/// A technique without a "base" annotation becomes a shader under its own name. One
			/// with it becomes a specialisation of the named base, which must already be built,
			/// because GetShader throws for an unknown name.
			/// </summary>
			private static void BuildShaders(Path path, Effect effect)
			{
				foreach (EffectTechnique technique in effect.Techniques)
				{
					EffectAnnotation baseAnnotation = technique.Annotations.Count > 0 ? technique.Annotations["base"] : null; // MonoGame effects carry no annotations
					if (baseAnnotation != null)
					{
						AddSpecialisation(path, baseAnnotation.Semantic, effect, technique);
					}
					else
					{
						path.shaders.Add(technique.Name, new Shader(effect, technique));
					}
				}
			}

			/// <summary>
			/// Turns the "key" annotation into handle/value pairs and attaches a shader for this
			/// technique to the base shader's specialisations. It returns false if the key lookup
			/// yields null.
			/// </summary>
			private static bool AddSpecialisation(Path path, string baseName, Effect effect, EffectTechnique technique)
			{
				Shader baseShader = GetShader(path, baseName);
				if (baseShader == null)
				{
					return false;
				}

				EffectAnnotation keyAnnotation = technique.Annotations["key"];
				if (keyAnnotation == null)
				{
					return false;
				}

				// Splitting on ';', ' ' and '=' leaves empty tokens between adjacent separators,
				// and the loop drops them; "a=1; b=2" keeps a, 1, b, 2.
				string[] tokens = keyAnnotation.Semantic.Split(new char[] {';', ' ', '='});
				List<string> ctokens = new List<string>();
				for (int i = 0; i < tokens.Length; ++i)
				{
					if (tokens[i] == null || tokens[i].Length == 0)
					{
						continue;
					}
					ctokens.Add(tokens[i]);
				}
				tokens = new string[ctokens.Count];
				for (int i = 0; i < ctokens.Count; ++i)
				{
					tokens[i] = ctokens[i];
				}

				SmallSet<Handle, IntValue> key = new SmallSet<Handle, IntValue>();
				// Tokens are taken in pairs, a name and then an integer parsed with invariant
				// culture, so "a=1; b=2" gives the key {a: 1, b: 2}.
				for (int i = 0; i < tokens.Length; i += 2)
				{
					Handle handle = (Handle)tokens[i];
					IntValue value = new IntValue(int.Parse(tokens[i + 1], CultureInfo.InvariantCulture));
					key.Insert(handle, value);
				}

				baseShader.specialisations.Add(new Shader.Specialisation(key, new Shader(effect, technique)));

				return true;
			}

			private static Shader GetShader(Path path, string name)
			{
				if (!path.shaders.ContainsKey(name))
				{
					throw new NotSupportedException("shader " + name + " is not defined");
				}
				return path.shaders[name];
			}

		}

		/// <summary>
		/// Holds the sort key, material numbers and shader of one draw sequence; GetDrawSequences
		/// hands out copies of this struct.
		/// </summary>
		public struct DrawSequence
		{
			public int index;
			public int[] materials;
			public Shader shader;
		}

		private struct Material
		{
			public string name;
		}

		private struct Pass
		{
			public int index;
			public string name;
			public Shader shader;
			public Phase[] phases;
		}

		private struct Phase
		{
			public int index;
			public string name;
			public Shader shader;
			public DrawSequence[] drawSequences;
		}

		private Path() {}

		public int DrawCalls { get; private set; }

		public delegate void BindDelegate(Mesh mesh, Shader shader, View view, Environment environment);
		public BindDelegate Bind;
		private List<DrawSequence> sequences = new List<DrawSequence>();
		private SortedList<string, Shader> shaders = new SortedList<string, Shader>();
		private Material[] materials;
		private Pass[] passes;
		private Effect[] effects;
		private List<Mesh>[] buckets;
		private List<Mesh>[] backBuckets;
		private Environment environment = new Environment();

		/// <summary>
		/// Starts a frame. It empties only the current buckets, resets the call count, reseeds the
		/// call list with the state-set calls and marks the list unsorted. Add does not clear the
		/// sorted flag, so calls belong between Clear and the frame's first RenderPass.
		/// </summary>
		public void Clear()
		{
			foreach (List<Mesh> bucket in buckets)
			{
				bucket.Clear();
			}
			DrawCalls = 0;

			// Copy state set calls into the next set of draw calls:
			
			drawCalls.Clear();
			for (int i = 0; i < stateSetCalls.Count; i++)
			{
				drawCalls.Add(stateSetCalls[i]);
			}
			sorted = false;
		}

		public void Add(DrawCall drawCall)
		{
			drawCalls.Add(drawCall);
		}

		/// <summary>
		/// Returns the pass's position in declaration order, which is the number RenderPass takes,
		/// or -1 if no pass has that name.
		/// </summary>
		public int GetPass(string name)
		{
			for (int i = 0; i < passes.Length; ++i)
			{
				if (passes[i].name == name)
				{
					return i;
				}
			}
			return -1;
		}

		private List<DrawCall> stateSetCalls = new List<DrawCall>();
		private List<DrawCall> drawCalls = new List<DrawCall>();
		private DrawCall[] drawCallsMerger = new DrawCall[1000];

		/// <summary>
		/// Sorts on the first call after Clear. It then skips to the first call at or above the
		/// pass's key and runs calls up to the next pass's key, or to the end for the last pass.
		/// Example: keys 0, 0, 5 give Begin on the first call, Execute twice, End on the first,
		/// then Begin, Execute and End on the third.
		/// </summary>
		public void RenderPass(View view, int pass)
		{
			if (!sorted)
			{
				MergeSort();
			}

			int lowerBound = passes[pass].index;
			int i = 0;
			for ( ; i < drawCalls.Count; ++i)
			{
				if (drawCalls[i].Index >= lowerBound)
				{
					break;
				}
			}
			
			int upperBound = pass + 1 < passes.Length ? passes[pass + 1].index : Int32.MaxValue;
			DrawCall state = drawCalls[i];
			drawCalls[i].Begin();
			for ( ; i < drawCalls.Count; ++i)
			{
				if (drawCalls[i].Index >= upperBound)
				{
					break;
				}
				if (drawCalls[i].Index != state.Index)
				{
					state.End();
					drawCalls[i].Begin();
					state = drawCalls[i];
				}
				DrawCalls++;
				drawCalls[i].Execute();
			}
			state.End();
		}

		public Environment Environment
		{
			get { return environment; }
			set { environment = value; }
		}

		private bool sorted;

		public int GetMaterial(string name)
		{
			for (int i = 0; i < materials.Length; ++i)
			{
				if (materials[i].name == name)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Exchanges the two bucket arrays; Clear then empties only the one that becomes current.
		/// </summary>
		public void SwapBuckets()
		{
			List<Mesh>[] tmp = buckets;
			buckets = backBuckets;
			backBuckets = tmp;
		}

		/// <summary>
		/// Collects each draw sequence whose material list holds the given number, in declaration
		/// order, adding each sequence at most once because of the break. The same list object is
		/// returned every time and is emptied by the next call.
		/// </summary>
		public List<DrawSequence> GetDrawSequences(int material)
		{
			sequences.Clear();
			foreach (Pass pass in passes)
			{
				foreach (Phase phase in pass.phases)
				{
					foreach (DrawSequence drawSequence in phase.drawSequences)
					{
						for (int j = 0; j < drawSequence.materials.Length; ++j)
						{
							if (drawSequence.materials[j] == material)
							{
								sequences.Add(drawSequence);
								break;
							}
						}
					}
				}
			}
			return sequences;
		}

		// SORTED DRAW CALLS

		private static DrawCallComparer drawCallComparer = new DrawCallComparer();

		private class DrawCallComparer : Comparer<DrawCall>
		{
			public override int Compare(DrawCall x, DrawCall y)
			{
				return x.Index - y.Index;
			}
		}

		/// <summary>
		/// Sorts drawCalls by Index in place with a top-down merge sort, using drawCallsMerger as
		/// scratch space. A list of zero or one call returns without setting sorted, so RenderPass
		/// checks again next time.
		/// </summary>
		private void MergeSort()
		{
			if (drawCalls.Count <= 1)
			{
				return;
			}
			if (drawCallsMerger.Length < drawCalls.Count)
			{
				drawCallsMerger = new DrawCall[drawCalls.Count];
			}
			MergeSort(0, drawCalls.Count - 1);
			sorted = true;
		}
		
		private void MergeSort(int left, int right)
		{
			if (right > left)
			{
				int mid =  (right + left) / 2;
				MergeSort(left, mid);
				MergeSort(mid + 1, right);
				Merge(left, mid + 1, right);
			}
		}

		/// <summary>
		/// Merges the sorted runs [left, mid-1] and [mid, right] into the scratch array at the same
		/// positions, then copies that span back from right down to left. On equal Index the
		/// element from the right run is taken first.
		/// </summary>
		private void Merge(int left, int mid, int right)
		{
			int midEnd = mid - 1;
			int length;

			int x = left;
			length = right - left + 1;
			while (left <= midEnd && mid <= right)
			{
				if (drawCalls[left].Index < drawCalls[mid].Index)
				{
					drawCallsMerger[x] = drawCalls[left];
					x++;
					left++;
				}
				else
				{
					drawCallsMerger[x] = drawCalls[mid];
					x++;
					mid++;
				}
			}

			while (left <= midEnd)
			{
				drawCallsMerger[x] = drawCalls[left];
				left++;
				x++;
			}

			while (mid <= right)
			{
				drawCallsMerger[x] = drawCalls[mid];
				mid++;
				x++;
			}

			for (int i = 0; i < length; i++)
			{
				drawCalls[right] = drawCallsMerger[right];
				right--;
			}
		}

		private void Sort()
		{
			drawCalls.Sort(drawCallComparer);
			sorted = true;
		}
	}
}
