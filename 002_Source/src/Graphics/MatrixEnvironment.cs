/*
 * Registers the camera matrices as named shader outputs. View and projection are bound directly.
 * The inverse and product matrices are bound through callbacks that compute them from the current
 * world, view and projection values each time a parameter is bound. Writes to these fields
 * therefore show up in every later bind without re-registering.
 */
using Microsoft.Xna.Framework.Graphics;
using Vault;
using Vault.Render;
using static Vault.Render.Environment;

namespace DalbeNo.Graphics
{
	public class MatrixEnvironment
	{
		public MatrixVariable world;
		public MatrixVariable view;
		public MatrixVariable projection;

		/// <summary>
		/// The world matrix is not registered directly; it reaches shaders only through the derived
		/// outputs.
		/// </summary>
		public MatrixEnvironment(SmallSet<Handle, OutputVariable> outputs)
		{
			world      = new MatrixVariable();
			view       = new MatrixVariable();
			projection = new MatrixVariable();

			outputs.Insert((Handle)"View",       view);
			outputs.Insert((Handle)"Projection", projection);

			// derived matrices are computed when the parameter is bound
			outputs.Insert((Handle)"WorldInverse",        new ActionVariable(parameter => parameter.SetValue((Microsoft.Xna.Framework.Matrix)world.matrix.Inverse())));
			outputs.Insert((Handle)"ViewInverse",         new ActionVariable(parameter => parameter.SetValue((Microsoft.Xna.Framework.Matrix)view.matrix.Inverse())));
			// Products are formed in the order world, then view, then projection.
			outputs.Insert((Handle)"WorldView",           new ActionVariable(parameter => parameter.SetValue((Microsoft.Xna.Framework.Matrix)(world.matrix * view.matrix))));
			outputs.Insert((Handle)"WorldViewInverse",    new ActionVariable(parameter => parameter.SetValue((Microsoft.Xna.Framework.Matrix)(world.matrix * view.matrix).Inverse())));
			outputs.Insert((Handle)"WorldViewProjection", new ActionVariable(parameter => parameter.SetValue((Microsoft.Xna.Framework.Matrix)(world.matrix * view.matrix * projection.matrix))));
			outputs.Insert((Handle)"ViewProjection",      new ActionVariable(parameter => parameter.SetValue((Microsoft.Xna.Framework.Matrix)(view.matrix * projection.matrix))));
		}

		/// <summary>
		/// A matrix that can be set from a material Value and written to an effect parameter.
		/// </summary>
		public class MatrixVariable : OutputVariable, InputVariable
		{
			public Matrix4x4 matrix = Matrix4x4.Identity;

			public void Bind(Value x)
			{
				// Expects a MatrixValue; any other Value leaves the cast null.
				matrix = (x as MatrixValue).value;
			}

			public override void Bind(EffectParameter x)
			{
				x.SetValue((Microsoft.Xna.Framework.Matrix)matrix);
			}
		}

		/// <summary>
		/// Output whose value is computed by a callback at bind time, not stored.
		/// </summary>
		class ActionVariable : OutputVariable
		{
			public delegate void Action(EffectParameter parameter);

			Action action;

			public ActionVariable(Action action)
			{
				this.action = action;
			}

			public override void Bind(EffectParameter x)
			{
				action(x);
			}
		}
	}
}
