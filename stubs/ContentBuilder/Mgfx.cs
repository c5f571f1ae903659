// Stands in for the XNA effect compiler: packs plain GLSL (GLSL 1.10, MonoGame OpenGL conventions) into MGFX
// version 10 bytecode for MonoGame 3.8.3 DesktopGL (layout: ../../../shared/FORMATS.md, "MGFX").
// Each shader's GLSL names effect parameters directly: the writer adds one uniform vec4 array per shader
// (vs_uniforms_vec4 / ps_uniforms_vec4) and a #define per parameter it uses; attributes are named after their
// usage (POSITION0, TEXCOORD0, NORMAL0, COLOR0, PSIZE0, ...); OUT(p) sets gl_Position with MonoGame's posFixup.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace ContentBuilder
{
	/// <summary>
	/// Collects parameters, shaders and one-pass techniques through Param, Shader and Technique,
	/// and Bytes then serializes them as MGFX bytecode. Shader binds only the parameters declared
	/// before it is called, so the Param calls must come first. Technique takes the shader indices
	/// that Shader returns. Unlike the effect compiler, which translates HLSL, it wraps
	/// hand-written GLSL in generated uniform declarations and #defines and never compiles or
	/// checks that source.
	/// </summary>
	class Mgfx
	{
		/// <summary>Render states of a pass: null leaves the device's state alone.</summary>
		public class States
		{
			public Blend? Blend;
			public Depth? Depth;
			public bool CullNone = true, Wireframe;
		}
		public enum Blend { Opaque, Alpha, Additive, AlphaRgbOnly }
		public enum Depth { None, Default, Read }

		struct Parameter { public string Name; public byte Class, Type, Rows, Cols; public int Elements; }
		struct Code { public bool Vertex; public string Glsl; public List<int> Samplers, Uniforms; public List<(string, byte, byte)> Attributes; }

		readonly List<Parameter> parameters = new List<Parameter>();
		readonly List<Code> shaders = new List<Code>();
		readonly List<(string name, int vs, int ps, States states)> techniques = new List<(string, int, int, States)>();

		/// <summary>Declares a parameter: float, float2, float3, float4, float4x4, texture or float[n].</summary>
		public Mgfx Param(string name, string kind)
		{
			var p = new Parameter { Name = name, Class = 1, Type = 3, Rows = 1 };
			Match array = Regex.Match(kind, @"^float\[(\d+)\]$");
			if (kind == "texture") { p.Class = 3; p.Type = 7; p.Rows = 0; }
			else if (kind == "float4x4") { p.Class = 2; p.Rows = 4; p.Cols = 4; }
			else if (kind == "float") { p.Class = 0; p.Cols = 1; }
			else if (array.Success) { p.Class = 0; p.Cols = 1; p.Elements = int.Parse(array.Groups[1].Value); }
			else p.Cols = byte.Parse(kind.Substring(5));
			parameters.Add(p);
			return this;
		}

		/// <summary>Adds a vertex or pixel shader (GLSL body with main) and returns its index.</summary>
		public int Shader(bool vertex, string glsl)
		{
			var s = new Code { Vertex = vertex, Samplers = new List<int>(), Uniforms = new List<int>(), Attributes = new List<(string, byte, byte)>() };
			var head = new StringBuilder();
			string buffer = vertex ? "vs_uniforms_vec4" : "ps_uniforms_vec4";
			int register = 0;
			for (int i = 0; i < parameters.Count; i++)
			{
				Parameter p = parameters[i];
				// A parameter is bound whenever its name occurs as a whole word anywhere in the
				// GLSL, comments included. The effect compiler, by contrast, keeps only the
				// constants that the compiled shader actually reads.
				if (!Regex.IsMatch(glsl, @"\b" + p.Name + @"\b"))
					continue;
				if (p.Class == 3)
				{
					s.Samplers.Add(i);
					head.Append("uniform sampler2D " + p.Name + ";\n");
					continue;
				}
				s.Uniforms.Add(i);
				string r = buffer + "[" + register;
				if (p.Class == 2)
					head.Append($"#define {p.Name} mat4({r}],{r}+1],{r}+2],{r}+3])\n");
				else if (p.Elements > 0)
					head.Append($"#define {p.Name}(i) {r}+(i)].x\n");
				else
					head.Append($"#define {p.Name} {r}]{(p.Cols == 4 ? "" : ".xyzw".Substring(0, p.Cols + 1))}\n");
				register += p.Class == 2 ? 4 : Math.Max(1, p.Elements);
			}
			if (register > 0)
				head.Insert(0, $"uniform vec4 {buffer}[{register}];\n");
			if (vertex)
				head.Append("uniform vec4 posFixup;\n#define OUT(p) gl_Position = p; gl_Position.y *= posFixup.y; " +
					"gl_Position.xy += posFixup.zw * gl_Position.ww; gl_Position.z = gl_Position.z * 2.0 - gl_Position.w\n");
			foreach (Match m in Regex.Matches(glsl, @"attribute\s+\w+\s+([A-Z]+)(\d+)\s*;"))
				s.Attributes.Add((m.Groups[1].Value + m.Groups[2].Value, (byte)Array.IndexOf(Usages, m.Groups[1].Value), byte.Parse(m.Groups[2].Value)));
			s.Glsl = head + glsl;
			shaders.Add(s);
			return shaders.Count - 1;
		}

		static readonly string[] Usages = { "POSITION", "COLOR", "TEXCOORD", "NORMAL", "BINORMAL", "TANGENT",
			"BLENDINDICES", "BLENDWEIGHT", "DEPTH", "FOG", "PSIZE" };

		/// <summary>Adds a technique of one pass "P0".</summary>
		public Mgfx Technique(string name, int vs, int ps, States states)
		{
			techniques.Add((name, vs, ps, states));
			return this;
		}

		public byte[] Bytes()
		{
			var body = new MemoryStream();
			var w = new BinaryWriter(body);
			// constant buffers: one per shader that uses uniforms
			var buffers = new List<int>();
			var registers = new List<int>();
			for (int i = 0; i < shaders.Count; i++)
			{
				if (shaders[i].Uniforms.Count > 0)
					buffers.Add(i);
			}
			w.Write(buffers.Count);
			foreach (int i in buffers)
			{
				int offset = 0;
				var offsets = new List<int>();
				foreach (int p in shaders[i].Uniforms)
				{
					offsets.Add(offset);
					offset += 16 * (parameters[p].Class == 2 ? 4 : Math.Max(1, parameters[p].Elements));
				}
				w.Write(shaders[i].Vertex ? "vs_uniforms_vec4" : "ps_uniforms_vec4");
				w.Write((short)offset);
				w.Write(offsets.Count);
				for (int k = 0; k < offsets.Count; k++)
				{
					w.Write(shaders[i].Uniforms[k]);
					w.Write((ushort)offsets[k]);
				}
			}
			w.Write(shaders.Count);
			for (int i = 0; i < shaders.Count; i++)
			{
				Code s = shaders[i];
				w.Write(s.Vertex);
				byte[] glsl = Encoding.ASCII.GetBytes(s.Glsl);
				w.Write(glsl.Length);
				w.Write(glsl);
				w.Write((byte)s.Samplers.Count);
				for (int k = 0; k < s.Samplers.Count; k++)
				{
					w.Write(new byte[] { 0, (byte)k, (byte)k, 0 });
					w.Write(parameters[s.Samplers[k]].Name);
					w.Write((byte)s.Samplers[k]);
				}
				int buffer = buffers.IndexOf(i);
				if (buffer < 0)
					w.Write((byte)0);
				else
					w.Write(new byte[] { 1, (byte)buffer });
				w.Write((byte)s.Attributes.Count);
				foreach ((string name, byte usage, byte index) in s.Attributes)
				{
					w.Write(name);
					w.Write(usage);
					w.Write(index);
					w.Write((short)0);
				}
			}
			w.Write(parameters.Count);
			foreach (Parameter p in parameters)
			{
				w.Write(p.Class); w.Write(p.Type); w.Write(p.Name); w.Write(""); w.Write(0); w.Write(p.Rows); w.Write(p.Cols);
				w.Write(p.Elements);
				for (int e = 0; e < p.Elements; e++)
				{
					w.Write(new byte[] { 0, 3, 0, 0 }); w.Write(0); w.Write(new byte[] { 1, 1 }); w.Write(0); w.Write(0); w.Write(0f);
				}
				w.Write(0);
				if (p.Elements == 0 && p.Class != 3)
					w.Write(new byte[4 * p.Rows * p.Cols]);
			}
			w.Write(techniques.Count);
			foreach ((string name, int vs, int ps, States st) in techniques)
			{
				w.Write(name); w.Write(0); w.Write(1);
				w.Write("P0"); w.Write(0); w.Write(vs); w.Write(ps);
				w.Write(st.Blend != null);
				if (st.Blend != null)
				{
					// alpha func, dest, src; blend factor; colour func, dest, src; write channels x4; sample mask
					byte src = st.Blend == Blend.Opaque ? (byte)0 : (byte)4, dst = st.Blend switch { Blend.Opaque => 1, Blend.Additive => 0, _ => 5 };
					if (st.Blend == Blend.Additive) src = 0;
					byte write = st.Blend == Blend.AlphaRgbOnly ? (byte)7 : (byte)15;
					w.Write(new byte[] { 0, dst, src, 255, 255, 255, 255, 0, dst, src, write, 15, 15, 15 });
					w.Write(-1);
				}
				w.Write(st.Depth != null);
				if (st.Depth != null)
				{
					w.Write(new byte[] { 0, 0, 0, 0 }); w.Write(st.Depth != Depth.None); w.Write((byte)3); w.Write(st.Depth == Depth.Default);
					w.Write(0); w.Write((byte)0); w.Write(false); w.Write((byte)0); w.Write((byte)0); w.Write(-1); w.Write((byte)0); w.Write(-1); w.Write(false);
				}
				w.Write(true);
				w.Write((byte)(st.CullNone ? 0 : 2)); w.Write(0f); w.Write((byte)(st.Wireframe ? 1 : 0)); w.Write(false); w.Write(false); w.Write(0f);
			}
			w.Flush();
			byte[] data = body.ToArray();
			int key = 17;
			foreach (byte b in data)
				key = unchecked(key * 31 + b);
			var file = new MemoryStream();
			var f = new BinaryWriter(file);
			f.Write(Encoding.ASCII.GetBytes("MGFX")); f.Write((byte)10); f.Write((byte)0); f.Write(key);
			f.Write(data);
			f.Write(Encoding.ASCII.GetBytes("MGFX"));
			return file.ToArray();
		}
	}
}
