using System;
using System.Collections.Generic;
using Vault;
using Vault.Render;
using Vault.Scene;
using Microsoft.Xna.Framework.Graphics;
using Model = Vault.Scene.Model;
using Color = Microsoft.Xna.Framework.Color;

namespace DalbeNo.Graphics
{
	public class ShadowMap : IDisposable
	{
		private Renderer renderer;
		private RenderTarget2D shadowMap;
		private RenderTarget2D pingTarget;
		private RenderTargetCube shadowCubeMap;

		private SSAO.GaussianBlur gaussianBlur;

		private struct Pair<A, B>
		{
			public A first;
			public B second;

			public Pair(A first, B second)
			{
				this.first = first;
				this.second = second;
			}
		}

		private struct CubeTransform
		{
			public CubeMapFace face;
			public Matrix4x4 matrix;

			public CubeTransform(CubeMapFace face, Matrix4x4 matrix)
			{
				this.face = face;
				this.matrix = matrix;
			}
		}

		/// <summary>
		/// Each face looks from the origin along one axis. The Y faces use Z as up because an up
		/// vector parallel to the look direction is degenerate. Each entry carries its own face, so
		/// the array order does not matter.
		/// </summary>
		private CubeTransform[] cubeFaces = new CubeTransform[]
		{
			new CubeTransform(CubeMapFace.NegativeX, Matrix4x4.LookAt(new Vector3(0, 0, 0), new Vector3(-1, 0, 0), new Vector3(0, 1, 0)).Inverse()),
			new CubeTransform(CubeMapFace.NegativeY, Matrix4x4.LookAt(new Vector3(0, 0, 0), new Vector3(0, -1, 0), new Vector3(0, 0, 1)).Inverse()),
			new CubeTransform(CubeMapFace.NegativeZ, Matrix4x4.LookAt(new Vector3(0, 0, 0), new Vector3(0, 0, -1), new Vector3(0, 1, 0)).Inverse()),

			new CubeTransform(CubeMapFace.PositiveX, Matrix4x4.LookAt(new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 1, 0)).Inverse()),
			new CubeTransform(CubeMapFace.PositiveY, Matrix4x4.LookAt(new Vector3(0, 0, 0), new Vector3(0, 1, 0), new Vector3(0, 0, -1)).Inverse()),
			new CubeTransform(CubeMapFace.PositiveZ, Matrix4x4.LookAt(new Vector3(0, 0, 0), new Vector3(0, 0, 1), new Vector3(0, 1, 0)).Inverse())

		};
		
		private Frustum shadowFrustum = new Frustum();

		public ShadowMap(Renderer renderer)
		{
			this.renderer = renderer;
			CreateShadowMap();
			gaussianBlur = new SSAO.GaussianBlur(renderer.Graphics.Device, renderer.Content);
			gaussianBlur.Deviation(1.5f);
			// The ping target copies the shadow map's size and format so the blur can round-trip.
			// BlurShadow hardcodes 512, so it must stay in step with CreateShadowMap.
			pingTarget = new RenderTarget2D(renderer.Graphics.Device, 512, 512, false, shadowMap.Format, DepthFormat.None);
		}

		public bool Render(Light light, Vault.Scene.Camera camera, IEnumerable<Model> models)
		{
			if (!CastShadows(light.GetParameters()))
				return false;

			return RenderShadowMap(light, camera, models);
		}

		private static bool CastShadows(Parameters parameters)
		{
			// A light without this parameter never casts shadows; any nonzero value enables them.
			int idx = parameters.Find("Light0_CastShadows");

			if (idx < 0)
				return false;

			return GetInt(parameters.Values[idx].value) != 0;
		}

		private bool RenderShadowMap(Light light, Vault.Scene.Camera camera, IEnumerable<Model> models)
		{
			// A light that is none of the three types returns false and leaves the context's
			// shadow maps as they were.
			OmniLight omni = light as OmniLight;
			if (omni != null)
				return RenderOmniLight(omni, models);

			SpotLight spotLight = light as SpotLight;
			if (spotLight != null)
				return RenderSpotLight(spotLight, models);

			DirectionalLight directional = light as DirectionalLight;
			return directional != null && RenderDirectionalLight(directional, camera, models);
		}

		private void RenderShadow()
		{
			GraphicsDevice device = renderer.Graphics.Device;

			device.SetRenderTarget(shadowMap);
			// Colour and depth are cleared to 1, so texels no caster reaches hold the maximum
			// value.
			device.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, new Color(1.0f, 1.0f, 1.0f, 1.0f), 1.0f, 0);

			renderer.Path.RenderPass(null, renderer.Path.GetPass("ShadowMap"));

			device.SetRenderTarget(null);
		}

		/// <summary>
		/// This overwrites Context.View and Projection, so callers must restore the camera matrices
		/// afterwards.
		/// </summary>
		private void SetLightParameters(Matrix4x4 view, Matrix4x4 projection, float nearPlane, float farPlane)
		{
			renderer.Context.Projection = projection;
			renderer.Context.Light.Projection = projection;

			renderer.Context.View = view;
			renderer.Context.Light.View = renderer.Context.View;

			Matrix4x4 viewProjection = renderer.Context.View * renderer.Context.Projection;

			renderer.Context.Light.ViewProjection = viewProjection;

			renderer.Context.Light.NearPlane = nearPlane;
			renderer.Context.Light.FarPlane = farPlane;
		}

		private bool RenderSpotLight(SpotLight light, IEnumerable<Model> models)
		{
			// Aspect 1 matches the square 512x512 map. The outer cone sets the field of view, and
			// depth spans the near clip plane to the light's range.
			SetLightParameters(light.World.Inverse(), Matrix4x4.Perspective(light.OuterCone, 1.0f, light.NearClipPlane, light.Range), light.NearClipPlane, light.Range);

			shadowFrustum.Set(renderer.Context.View * renderer.Context.Projection);

			renderer.Path.Clear();

			foreach (Model model in models)
				model.Render(shadowFrustum);

			RenderShadow();
			renderer.Context.Light.ShadowMap = shadowMap;
			return true;
		}

		private void BlurShadow()
		{
			GraphicsDevice device = renderer.Graphics.Device;

			device.SetRenderTarget(pingTarget);

			gaussianBlur.RenderHorizontal(shadowMap, 512, 512);

			device.SetRenderTarget(shadowMap);
			gaussianBlur.RenderVertical(pingTarget, 512, 512);

			device.SetRenderTarget(null);
		}

		private bool RenderDirectionalLight(DirectionalLight light, Vault.Scene.Camera camera, IEnumerable<Model> models)
		{
			// Prefixing light.World expresses the camera frustum's planes in light space, so the
			// box below bounds the visible region as seen from the light.
			shadowFrustum.Set(light.World * camera.view * camera.projection);
			Pair<Vector3, Vector3> pair = BoundingBox(shadowFrustum);

			// The orthographic volume is that box, with its z extent used as near and far.
			SetLightParameters(light.World.Inverse(), Matrix4x4.Orthographic(pair.first.x, pair.second.x, pair.first.y, pair.second.y, pair.first.z, pair.second.z), pair.first.z, pair.second.z);

			shadowFrustum.Set(renderer.Context.View * renderer.Context.Projection);

			renderer.Path.Clear();

			foreach (Model model in models)
				model.Render(shadowFrustum);

			RenderShadow();
			// Only directional maps are blurred.
			BlurShadow();

			renderer.Context.Light.ShadowMap = shadowMap;
			return true;
		}

		private bool RenderOmniLight(OmniLight light, IEnumerable<Model> models)
		{
			GraphicsDevice device = renderer.Graphics.Device;

			// A 90° field of view with aspect 1 makes the six faces tile the whole sphere around
			// the light.
			SetLightParameters(light.World.Inverse(), Matrix4x4.Perspective(Microsoft.Xna.Framework.MathHelper.PiOver2, 1.0f, light.NearClipPlane, light.Range), light.NearClipPlane, light.Range);

			Matrix4x4 originalView = renderer.Context.View;

			for (int i = 0; i < 6; ++i)
			{
				CubeTransform face = cubeFaces[i];

				device.SetRenderTarget(shadowCubeMap, face.face);

				device.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, new Color(1.0f, 1.0f, 1.0f, 1.0f), 1.0f, 0);

				// The face rotation is applied after the light's inverse world, and culling uses
				// that per-face view.
				renderer.Context.View = originalView * face.matrix;
				shadowFrustum.Set(renderer.Context.View * renderer.Context.Projection);

				renderer.Path.Clear();

				foreach (Model model in models)
					model.Render(shadowFrustum);

				renderer.Path.RenderPass(null, renderer.Path.GetPass("ShadowMap"));
				device.SetRenderTarget(null);
			}

			renderer.Context.Light.OmniShadowMap = shadowCubeMap;
			// The unrotated light view is restored so Context.View does not keep the last face's
			// rotation.
			renderer.Context.View = originalView;

			return true;
		}

		private static int GetInt(Value value)
		{
			IntValue iv = value as IntValue;
			return iv.value;
		}

		private void CreateShadowMap()
		{
			const SurfaceFormat SHADOW_FORMAT = SurfaceFormat.HalfVector2;

			shadowMap = new RenderTarget2D(renderer.Graphics.Device, 512, 512, false, SHADOW_FORMAT, DepthFormat.Depth24, 0, RenderTargetUsage.PlatformContents);
			shadowCubeMap = new RenderTargetCube(renderer.Graphics.Device, 512, false, SHADOW_FORMAT, DepthFormat.Depth24, 0, RenderTargetUsage.PlatformContents);
		}

		private static Pair<A, B> MakePair<A, B>(A first, B second)
		{
			return new Pair<A, B>(first, second);
		}

		private static Pair<Vector3, Vector3> BoundingBox(Frustum frustum)
		{
			// Min starts at MaxValue and max at MinValue, so the first corner sets both.
			Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);

			// The eight corners come from four edge lines (left or right plane meeting near or
			// far), each cut by the top and bottom planes.
			Line line = frustum.Left.Intersect(frustum.Near);

			Vector3 pt = Intersect(line, frustum.Top);
			Contain(pt, ref min, ref max);

			pt = Intersect(line, frustum.Bottom);
			Contain(pt, ref min, ref max);

			line = frustum.Right.Intersect(frustum.Near);
			pt = Intersect(line, frustum.Top);
			Contain(pt, ref min, ref max);

			pt = Intersect(line, frustum.Bottom);
			Contain(pt, ref min, ref max);

			line = frustum.Left.Intersect(frustum.Far);
			pt = Intersect(line, frustum.Top);
			Contain(pt, ref min, ref max);

			pt = Intersect(line, frustum.Bottom);
			Contain(pt, ref min, ref max);

			line = frustum.Right.Intersect(frustum.Far);
			pt = Intersect(line, frustum.Top);
			Contain(pt, ref min, ref max);

			pt = Intersect(line, frustum.Bottom);
			Contain(pt, ref min, ref max);

			return MakePair(min, max);
		}

		private static void Contain(Vector3 p, ref Vector3 min, ref Vector3 max)
		{
			Contain(p.x, ref min.x, ref max.x);
			Contain(p.y, ref min.y, ref max.y);
			Contain(p.z, ref min.z, ref max.z);
		}

		private static void Contain(float x, ref float min, ref float max)
		{
			// These are two separate checks rather than else-if, so a single point can update both
			// bounds, as the first corner must.
			if (x < min)
				min = x;
			if (x > max)
				max = x;
		}

		private static Vector3 Intersect(Line line, Plane plane)
		{
			// The plane returns a distance t along the line. For example, point (0,0,0), direction
			// (0,0,1) and t = 5 give (0,0,5).
			float distance = plane.Intersect(line);
			return line.point + distance * line.direction;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				shadowMap.Dispose();
				shadowCubeMap.Dispose();
			}
		}
	}
}
