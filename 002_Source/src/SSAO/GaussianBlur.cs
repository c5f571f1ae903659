using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace SSAO
{
    /// <summary>
    /// Performs gaussian blurring on an image.
    /// </summary>
    public class GaussianBlur
    {
        private const int Taps = 9;
		private GraphicsDevice device;
		private Quad quad;
		private Effect effect;
		private float[] weights;
        private float[] weightsToSet;

        /// <summary>
        /// Initializes a new instance of the <see cref="GaussianBlur"/> class.
        /// </summary>
        /// <param name="device">The device to apply filtering on its passes.</param>
        /// <param name="content">The content manager to load needed resources.</param>
		public GaussianBlur(GraphicsDevice device, ContentManager content)
		{
			this.device = device;
			this.effect = content.Load<Effect>("GaussianBlur");
			this.quad = new Quad(device);

            this.Deviation(2.0f);
		}

        /// <summary>
        /// Sets the deviation of the gaussian curve.
        /// </summary>
        /// <remarks>
        /// The greater the deviation is, the more blurry the image becomes.
        /// </remarks>
        /// <param name="deviation">The deviation of the gaussian curve.</param>
        public void Deviation(float deviation)
        {
            this.weights = CalculateWeights(deviation, Taps);
            // Reallocated to match the length of the new kernel.
            this.weightsToSet = new float[this.weights.Length];
        }

        /// <summary>
        /// Performs a horizontal pass on an image.
        /// </summary>
        /// <param name="image">The image to apply blurring on.</param>
        /// <param name="width">The width to define the scale of pixel blurring.</param>
        /// <param name="height">The height to define the scale of pixel blurring.</param>
        public void RenderHorizontal(Texture2D image, int width, int height)
        {
            // Half a texel of the source image along x only. The vertical pass offsets along y.
            this.Render(image, width, height, new Vector2(0.5f / image.Width, 0.0f));
        }

        /// <summary>
        /// Performs a vertical pass on an image.
        /// </summary>
        /// <param name="image">The image to apply blurring on.</param>
        /// <param name="width">The width to define the scale of pixel blurring.</param>
        /// <param name="height">The height to define the scale of pixel blurring.</param>
        public void RenderVertical(Texture2D image, int width, int height)
        {
            this.Render(image, width, height, new Vector2(0.0f, 0.5f / image.Height));
        }

        private void Render(Texture2D image, int width, int height, Vector2 halfTexelOffset)
        {
            // Derived from the target size, not the image size. For a 640-wide target, x is
            // -1/640.
            Vector2 targetOffset = new Vector2(-(1.0f / width), 1.0f / height);

            effect.Parameters["HalfTexelOffset"].SetValue(halfTexelOffset);
            effect.Parameters["Image"].SetValue(image);
            effect.Parameters["TargetOffset"].SetValue(targetOffset);

            // 4 is the radius
            weightsToSet[0] = weights[4];
            weightsToSet[1] = weights[3];
            weightsToSet[2] = weights[2];
            weightsToSet[3] = weights[1];
            weightsToSet[4] = weights[0];

            // The kernel is symmetric, so only the centre weight and the four on one side are
            // sent, centre first. The last four entries of weightsToSet stay zero.
            effect.Parameters["Weights"].SetValue(weightsToSet);

            for (int i = 0; i < effect.CurrentTechnique.Passes.Count; i++)
            {
                EffectPass pass = effect.CurrentTechnique.Passes[i];

                pass.Apply();
                quad.Draw(device);
            }
        }

        /// <summary>
        /// Builds a symmetric Gaussian kernel that sums to 1. taps must be odd, or the last write
        /// runs past the array. deviation must be non-zero, or both terms divide by zero.
        /// </summary>
        private static float[] CalculateWeights(float deviation, int taps)
        {
            float[] weights = new float[taps];
            int radius = taps / 2;

            double temp0 = 1.0 / (Math.Sqrt(2 * Math.PI) * deviation);
            double temp1 = 2 * (deviation * deviation);

            // At i = 0 both writes hit the centre with the same value.
            for (int i = 0; i <= radius; i++)
            {
                double temp2 = temp0 * Math.Exp(-(i * i) / temp1);

                weights[radius - i] = (float)temp2;
                weights[radius + i] = (float)temp2;
            }

            // normalize
            float sum = 0.0f;
            // Dividing by the sum makes the weights add to 1, so temp0 cancels out. With deviation
            // 2 the centre ends at about 0.204 and each outer tap at about 0.028.
            for (int i = 0; i < taps; i++)
            {
                sum += weights[i];
            }
            for (int i = 0; i < taps; i++)
            {
                weights[i] /= sum;
            }

            return weights;
        }
    }
}
