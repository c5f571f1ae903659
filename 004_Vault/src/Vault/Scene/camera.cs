/*
 * A scene node that carries view and projection matrices; the factory methods set the projection
 * and Update sets the view.
 */
namespace Vault.Scene
{
	public class Camera : Node
	{

		public Matrix4x4 view;
		public Matrix4x4 projection;

		public Camera(string name) : base(name)
		{
			view = Matrix4x4.Identity;
			projection = Matrix4x4.Identity;			
		}

		/// <summary>
		/// Copies the name and both matrices; Clone uses this constructor and ignores its cloner
		/// argument.
		/// </summary>
		public Camera(Camera camera) : base(camera.Name)
		{
			view = camera.view;
			projection = camera.projection;
		}

		public override Node Clone(object cloner)
		{
			return new Camera(this);
		}

		public static Camera Orthographic(
			string name,
			float left,
			float right,
			float bottom,
			float top,
			float near,
			float far)
		{
			return new Camera(name)
			{
				projection = Matrix4x4.Orthographic(left, right, bottom, top, near, far)
			};
		}

		public static Camera Perspective(
			string name,
			float fieldOfView,
			float aspect,
			float near,
			float far)
		{
			return new Camera(name)
			{
				projection = Matrix4x4.Perspective(fieldOfView, aspect, near, far)
			};
		}

		public override void Accept(Visitor visitor)
		{
			visitor.Visit(this);
		}

		/// <summary>
		/// The view becomes the inverse of the transform passed in, and it stays identity until the
		/// first Update.
		/// </summary>
		public override void Update(Transform parent)
		{
			Transform transform = parent;
			transform.Invert();
			view = transform.ToMatrix();
		}

	}

}
