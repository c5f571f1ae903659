using System;
using Vault;
using Vault.Render;
using Vault.Scene;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Model = Vault.Scene.Model;

namespace DalbeNo.Graphics
{
	public class Renderer : IDisposable
	{
		private Manager graphics;
		private ShadowMap shadows;
		private BoundsRenderer boundsRenderer;
		private RenderContext context;
		private ContentManager content;
		private Path path;
		private GraphicalUserInterface gui;
		private Fade fade;

		private Frustum frustum = new Frustum();
		public bool ShowBounds;
		private float totalElapsed = 0.0f;

		private RenderTarget2D colorTarget;
		private static readonly BlendState NoAlphaWrite = new BlendState { ColorSourceBlend = Blend.SourceAlpha, AlphaSourceBlend = Blend.SourceAlpha, ColorDestinationBlend = Blend.InverseSourceAlpha, AlphaDestinationBlend = Blend.InverseSourceAlpha, ColorWriteChannels = ColorWriteChannels.All & (~ColorWriteChannels.Alpha) };
		private static readonly BlendState AddOne = new BlendState { ColorSourceBlend = Blend.One, AlphaSourceBlend = Blend.One, ColorDestinationBlend = Blend.One, AlphaDestinationBlend = Blend.One };
		private static readonly BlendState AlphaZero = new BlendState { ColorSourceBlend = Blend.SourceAlpha, AlphaSourceBlend = Blend.SourceAlpha, ColorDestinationBlend = Blend.Zero, AlphaDestinationBlend = Blend.Zero };
		private SSAO.Copy copy;
		private RenderTarget2D glowTarget;
		private RenderTarget2D pingTarget;
		private SSAO.GaussianBlur gaussianBlur;

		public Renderer(Manager graphics)
		{
			this.graphics = graphics;

			content = new ContentManager(graphics.Services, "Content");
			path = content.Load<Path>("sm2");
			SpriteFont font = content.Load<SpriteFont>("myFont");
			gui = new GraphicalUserInterface(graphics.Device, font);

			shadows = new ShadowMap(this);

			context = new RenderContext();
			path.Environment = context;

			boundsRenderer = new BoundsRenderer(this);
			fade = new Fade(graphics.Device, content);

			context.Time = totalElapsed;

			int width = 0, height = 0;
			width = graphics.GraphicsDevice.PresentationParameters.BackBufferWidth;
			height = graphics.GraphicsDevice.PresentationParameters.BackBufferHeight;
			colorTarget = new RenderTarget2D(graphics.GraphicsDevice, width, height, false, SurfaceFormat.Color, DepthFormat.Depth24Stencil8, 0, RenderTargetUsage.PreserveContents);

			// Glow runs at quarter size with integer division, e.g. a 1280x720 back buffer gives
			// 320x180.
			glowTarget = new RenderTarget2D(graphics.Device, width / 4, height / 4, false, SurfaceFormat.Color, DepthFormat.None);
			pingTarget = new RenderTarget2D(graphics.Device, width / 4, height / 4, false, SurfaceFormat.Color, DepthFormat.None);
			copy = new SSAO.Copy(graphics.Device, Content);
			gaussianBlur = new SSAO.GaussianBlur(graphics.Device, Content);
		}

		public void Update(float elapsed)
		{
			totalElapsed += elapsed;
			context.Time = totalElapsed;
		}
		
		public void Render(Vault.Scene.Camera camera, Vault.Scene.Root scene)
		{
			path.Clear();

			frustum.Set(camera.view * camera.projection);
			foreach (Model model in scene.Models)
				model.Render(frustum);
			// With no lights the loop below never binds or clears colorTarget, so it is done here;
			// otherwise the effects pass and glow copy would draw into whatever target was left
			// bound.
			if (scene.Lights.Count == 0)
			{
				graphics.GraphicsDevice.SetRenderTarget(colorTarget);
				graphics.Device.Clear(ClearOptions.Target | ClearOptions.DepthBuffer | ClearOptions.Stencil, Color.Transparent.ToVector4(), 1.0f, 0);
			}

			bool firstLight = true;
			foreach (Light light in scene.Lights)
			{
				// Shadow rendering clears the path and refills it from each light's view. Swapping
				// before and after keeps the buckets filled from the camera frustum above for the
				// Light pass.
				path.SwapBuckets();
				shadows.Render(light, camera, scene.Models);
				path.SwapBuckets();

				context.Light.SetLight(light.GetParameters());
				// These are reset for every light because the shadow pass overwrites Context.View
				// and Projection with the light's matrices.
				context.View = camera.view;
				context.Projection = camera.projection;

				graphics.GraphicsDevice.SetRenderTarget(colorTarget);
				// The target is cleared and the background drawn only for the first light, so each
				// later Light pass adds onto earlier results instead of wiping them.
				if (firstLight)
				{
					graphics.Device.Clear(ClearOptions.Target | ClearOptions.DepthBuffer | ClearOptions.Stencil, Color.Transparent.ToVector4(), 1.0f, 0);

					// Alpha writes are masked, so the background leaves alpha at the clear value
					// of zero. The AlphaZero copy into glowTarget scales colour by source alpha,
					// so the background adds nothing to the glow.
					gui.Blend = NoAlphaWrite;
					gui.DrawBackground();
					gui.Blend = BlendState.NonPremultiplied;
					firstLight = false;
				}

				path.RenderPass(null, path.GetPass("Light"));
			}
			path.RenderPass(null, path.GetPass("Effects"));
			RenderGlow();

			graphics.Device.SetRenderTarget(null);

			// The scene copy is drawn opaque, and the glow is then added on top with AddOne.
			graphics.Device.BlendState = BlendState.Opaque;
			copy.Render(colorTarget, graphics.Device.Viewport.Width, graphics.Device.Viewport.Height);
			graphics.Device.BlendState = AddOne;
			copy.Render(glowTarget, graphics.Device.Viewport.Width, graphics.Device.Viewport.Height, 2.0f);

			if (ShowBounds)
				path.RenderPass(null, path.GetPass("Bounds"));

			gui.DrawForeground();
		}

		private void RenderGlow()
		{
			ResolveGlowTexture();
			ApplyGlow(1);
		}

		private void ResolveGlowTexture()
		{
			graphics.Device.SetRenderTarget(glowTarget);
			graphics.Device.BlendState = AlphaZero;
			graphics.Device.RasterizerState = RasterizerState.CullNone;

			copy.Render(colorTarget, glowTarget.Width, glowTarget.Height);
		}

		private void ApplyGlow(int iterations)
		{
			// Each iteration blurs horizontally into pingTarget and vertically back into
			// glowTarget, so the result always ends in glowTarget.
			for (int i = 0; i < iterations; ++i)
			{
				graphics.Device.SetRenderTarget(pingTarget);
				graphics.Device.BlendState = BlendState.Opaque;
				graphics.Device.DepthStencilState = DepthStencilState.None;

				gaussianBlur.RenderHorizontal(glowTarget, pingTarget.Width, pingTarget.Height);

				graphics.Device.SetRenderTarget(glowTarget);

				gaussianBlur.RenderVertical(pingTarget, glowTarget.Width, glowTarget.Height);
			}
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
				shadows.Dispose();
				gui.Dispose();
				content.Dispose();
			}
		}

		public Manager Graphics { get { return graphics; } }
		public Path Path { get { return path; } }
		public RenderContext Context { get { return context; } }
		public GraphicalUserInterface Gui { get { return gui; } }
		public Fade Fade { get { return fade; } }
		public ContentManager Content { get { return content; } }
	}
}
