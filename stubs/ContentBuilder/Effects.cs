// Stands in for the game's compiled .fx effects and the render path `sm2` (Vault.Render.Path): plain GLSL
// techniques packed as MGFX (Mgfx.cs), each declaring the parameters its callers set.
using System;
using System.IO;
using Blend = ContentBuilder.Mgfx.Blend;
using Depth = ContentBuilder.Mgfx.Depth;
using States = ContentBuilder.Mgfx.States;

namespace ContentBuilder
{
	static class Effects
	{
		static readonly string[] EffectReader = { "Microsoft.Xna.Framework.Content.EffectReader" };

		public static void Write(string root)
		{
			// Screen quads (POSITION0 float2 in clip space); uv has v = 0 at the top, as the original D3D effects.
			const string quadVs = "attribute vec4 POSITION0; varying vec2 uv;\n" +
				"void main() { uv = vec2(0.5, -0.5) * POSITION0.xy + 0.5; OUT(vec4(POSITION0.xy, 0.0, 1.0)); }\n";
			var post = new States();
			post.Depth = Depth.None;

			// Dust/Fade.cs: darkens the screen to black by Alpha.
			var fade = new Mgfx().Param("Alpha", "float");
			post.Blend = Blend.Alpha;
			Save(root, "FadeEffect", fade.Technique("Fade", fade.Shader(true, quadVs),
				fade.Shader(false, "void main() { gl_FragColor = vec4(0.0, 0.0, 0.0, Alpha); }\n"), post));
			post.Blend = null;

			// SSAO/Copy.cs: Image scaled by Factor (the caller sets the blend). TargetOffset is the D3D9 half-pixel
			// shift; OpenGL samples texel centres without it.
			var copy = new Mgfx().Param("Image", "texture").Param("TargetOffset", "float2").Param("Factor", "float");
			Save(root, "Copy", copy.Technique("Copy", copy.Shader(true, quadVs),
				copy.Shader(false, "varying vec2 uv; void main() { gl_FragColor = texture2D(Image, uv) * Factor; }\n"), post));

			// SSAO/GaussianBlur.cs: 9 taps along 2 * HalfTexelOffset, Weights[i] for distance i (the code sets all 9).
			var blur = new Mgfx().Param("HalfTexelOffset", "float2").Param("Image", "texture").Param("TargetOffset", "float2")
				.Param("Weights", "float[9]");
			Save(root, "GaussianBlur", blur.Technique("GaussianBlur", blur.Shader(true, quadVs), blur.Shader(false,
				"varying vec2 uv;\nvoid main() {\n\tvec4 c = texture2D(Image, uv) * Weights(0);\n" +
				"\tfor (int i = 1; i < 5; i++) {\n\t\tvec2 d = 2.0 * float(i) * HalfTexelOffset;\n" +
				"\t\tc += (texture2D(Image, uv + d) + texture2D(Image, uv - d)) * Weights(i);\n\t}\n\tgl_FragColor = c;\n}\n"), post));

			// Code/Quad.cs (intro and ending pictures): xTexture0 lit by ambientColor.
			var sky = new Mgfx().Param("WorldViewProjection", "float4x4").Param("ambientColor", "float").Param("xTexture0", "texture");
			Save(root, "Fx/SkyboxShader", sky.Technique("Intro", sky.Shader(true,
				"attribute vec4 POSITION0; attribute vec4 TEXCOORD0; varying vec2 uv;\n" +
				"void main() { uv = TEXCOORD0.xy; OUT(vec4(POSITION0.xyz, 1.0) * WorldViewProjection); }\n"),
				sky.Shader(false, "varying vec2 uv;\n" +
				"void main() { vec4 c = texture2D(xTexture0, uv); gl_FragColor = vec4(c.rgb * ambientColor, c.a); }\n"), post));

			WritePath(root);
		}

		/// <summary>The render path sm2 and its effect sm2Shaders. Colour alpha is the glow mask the Renderer
		/// blurs and adds (Renderer.RenderGlow): solid surfaces write 0, lasers, tails and shockwaves glow.</summary>
		static void WritePath(string root)
		{
			var fx = new Mgfx().Param("WorldViewProjection", "float4x4").Param("World", "float4x4").Param("Projection", "float4x4")
				.Param("Alpha", "float").Param("Color", "float4").Param("ringColor", "float3")
				.Param("Image", "texture").Param("SpriteTexture", "texture");
			int posVs = fx.Shader(true, "attribute vec4 POSITION0;\n" +
				"void main() { OUT(vec4(POSITION0.xyz, 1.0) * WorldViewProjection); }\n");
			int litVs = fx.Shader(true, "attribute vec4 POSITION0; attribute vec4 NORMAL0; varying float light;\n" +
				"void main() {\n\tvec3 n = normalize((vec4(NORMAL0.xyz, 0.0) * World).xyz);\n" +
				"\tlight = 0.35 + 0.65 * abs(dot(n, normalize(vec3(0.3, 0.8, 0.5))));\n" +
				"\tOUT(vec4(POSITION0.xyz, 1.0) * WorldViewProjection);\n}\n");
			int alphaVs = fx.Shader(true, "attribute vec4 POSITION0; attribute vec4 TEXCOORD0; varying float a;\n" +
				"void main() { a = TEXCOORD0.x; OUT(vec4(POSITION0.xyz, 1.0) * WorldViewProjection); }\n");
			var state = new States { Blend = Blend.Opaque, Depth = Depth.Default };
			var solid = new States { Blend = Blend.Opaque, Depth = Depth.Default };
			var glow = new States { Blend = Blend.Additive, Depth = Depth.Read };
			var blend = new States { Blend = Blend.AlphaRgbOnly, Depth = Depth.Read };

			// pass and phase states
			fx.Technique("Solid", posVs, fx.Shader(false, "void main() { gl_FragColor = vec4(0.0); }\n"), state);
			fx.Technique("Blended", posVs, fx.Shader(false, "void main() { gl_FragColor = vec4(0.0); }\n"),
				new States { Blend = Blend.Alpha, Depth = Depth.Read });
			fx.Technique("Overlay", posVs, fx.Shader(false, "void main() { gl_FragColor = vec4(0.0); }\n"),
				new States { Blend = Blend.Opaque, Depth = Depth.None });
			// Light pass: grey surfaces lit from a fixed direction (no bones: skins stand in their bind pose)
			fx.Technique("Lit", litVs, fx.Shader(false, "varying float light; void main() { gl_FragColor = vec4(vec3(0.7 * light), 0.0); }\n"), solid);
			fx.Technique("LitAlpha", litVs, fx.Shader(false,
				"varying float light; void main() { gl_FragColor = vec4(vec3(0.7 * light), Alpha); }\n"), blend);
			fx.Technique("Lines", posVs, fx.Shader(false, "void main() { gl_FragColor = vec4(Color.rgb, 0.0); }\n"), solid);
			fx.Technique("HeightmapDebug", fx.Shader(true, "attribute vec4 POSITION0; attribute vec4 TEXCOORD0; varying vec2 uv;\n" +
				"void main() { uv = TEXCOORD0.xy; OUT(vec4(POSITION0.xyz, 1.0) * WorldViewProjection); }\n"),
				fx.Shader(false, "varying vec2 uv; void main() { gl_FragColor = vec4(texture2D(Image, uv).rgb, 0.0); }\n"), solid);
			// ShadowMap pass: depth and depth squared into the HalfVector2 shadow map
			fx.Technique("ShadowDepth", fx.Shader(true, "attribute vec4 POSITION0; varying vec2 depth;\n" +
				"void main() { vec4 p = vec4(POSITION0.xyz, 1.0) * WorldViewProjection; depth = p.zw; OUT(p); }\n"),
				fx.Shader(false, "varying vec2 depth; void main() { float d = depth.x / depth.y; gl_FragColor = vec4(d, d * d, 0.0, 1.0); }\n"), solid);
			// Effects pass
			fx.Technique("Laser", alphaVs, fx.Shader(false, "varying float a; void main() { gl_FragColor = Color * a; }\n"), glow);
			fx.Technique("Shockwave", posVs, fx.Shader(false, "void main() { gl_FragColor = vec4(ringColor, 1.0) * 0.5; }\n"), glow);
			fx.Technique("FlyTail", fx.Shader(true, "attribute vec4 POSITION0; attribute vec4 COLOR0; varying vec4 c;\n" +
				"void main() { c = COLOR0; OUT(vec4(POSITION0.xyz, 1.0) * WorldViewProjection); }\n"),
				fx.Shader(false, "varying vec4 c; void main() { gl_FragColor = c * c.a; }\n"), glow);
			fx.Technique("DustDevil", alphaVs, fx.Shader(false, "varying float a; void main() { gl_FragColor = vec4(Color.rgb, Color.a * a); }\n"), blend);
			// ParticleInstancing: per particle (stream 0) POSITION0 centre, COLOR0, PSIZE0 size; per corner (stream 1)
			// POSITION1 = quad corner index 0..3 (ParticleQuad); a camera-facing square of SpriteTexture.
			fx.Technique("Particle", fx.Shader(true,
				"attribute vec4 POSITION0; attribute vec4 COLOR0; attribute vec4 PSIZE0; attribute vec4 POSITION1;\n" +
				"varying vec4 c; varying vec2 uv;\nvoid main() {\n\tfloat i = POSITION1.x;\n" +
				"\tvec2 corner = vec2(i > 1.5 ? 0.5 : -0.5, (i > 0.5 && i < 2.5) ? 0.5 : -0.5);\n" +
				"\tuv = vec2(0.5 + corner.x, 0.5 - corner.y); c = COLOR0;\n" +
				"\tvec4 p = vec4(POSITION0.xyz, 1.0) * WorldViewProjection;\n" +
				"\tp.xy += corner * PSIZE0.x * vec2(Projection[0][0], Projection[1][1]);\n\tOUT(p);\n}\n"),
				fx.Shader(false, "varying vec4 c; varying vec2 uv; void main() { gl_FragColor = texture2D(SpriteTexture, uv) * c; }\n"), blend);
			// Bounds pass (B key): green wire boxes and the collision-model lines over the finished picture
			fx.Technique("Bounds", posVs, fx.Shader(false, "void main() { gl_FragColor = vec4(0.0, 1.0, 0.0, 1.0); }\n"),
				new States { Blend = Blend.Opaque, Depth = Depth.None, Wireframe = true });
			Save(root, "sm2Shaders", fx);

			// Material ids: FbxReader turns a skinned mesh's material 1 into Skin, so Opaque is 1.
			string[] materials = { "PhongOpaque", "Opaque", "Skin", "TransparentPhong", "Lines", "HeightmapDebug",
				"Bullet", "FlyTail", "Shockwave", "DustDevil", "ParticleInstancing", "Bounds" };
			Xnb.Write(root, "sm2", new[] { "Vault.Render.Path+Reader, SandWars" }, w =>
			{
				w.Write("sm2");
				w.Write(1);
				w.Write("sm2Shaders");
				w.Write(materials.Length);
				foreach (string m in materials)
					w.Write(m);
				// passes: name, state shader, phases: name, state shader, draw sequences: materials, shader
				var passes = new (string, string, (string[], string)[])[]
				{
					("Light", "Solid", new[] { (new[] { "PhongOpaque", "Opaque", "Skin" }, "Lit"),
						(new[] { "HeightmapDebug" }, "HeightmapDebug"), (new[] { "TransparentPhong" }, "LitAlpha") }),
					("Effects", "Blended", new[] { (new[] { "Bullet" }, "Laser"), (new[] { "FlyTail" }, "FlyTail"),
						(new[] { "Shockwave" }, "Shockwave"), (new[] { "DustDevil" }, "DustDevil"), (new[] { "ParticleInstancing" }, "Particle") }),
					("ShadowMap", "Solid", new[] { (new[] { "PhongOpaque", "Opaque", "Skin" }, "ShadowDepth") }),
					("Bounds", "Overlay", new[] { (new[] { "Bounds" }, "Bounds"), (new[] { "Lines" }, "Lines") }),
				};
				w.Write(passes.Length);
				foreach ((string name, string shader, (string[], string)[] sequences) in passes)
				{
					w.Write(name);
					w.Write(shader);
					w.Write(1);
					w.Write(name);
					w.Write(shader);
					w.Write(sequences.Length);
					foreach ((string[] ms, string technique) in sequences)
					{
						w.Write(ms.Length);
						foreach (string m in ms)
							w.Write(Array.IndexOf(materials, m));
						w.Write(technique);
					}
				}
			});
		}

		static void Save(string root, string asset, Mgfx effect)
		{
			byte[] mgfx = effect.Bytes();
			Xnb.Write(root, asset, EffectReader, w => { w.Write(mgfx.Length); w.Write(mgfx); });
		}
	}
}
