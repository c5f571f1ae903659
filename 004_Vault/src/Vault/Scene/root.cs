/*
 * A top-level group that keeps flat lists of the models, lights and cameras beneath it. Register
 * walks groups recursively and files each leaf by type, throwing InvalidProgramException for any
 * other leaf. Unregister mirrors it but ignores unknown leaves. Cloning a root is not supported.
 */
using System;
using System.Collections.Generic;

namespace Vault.Scene
{

	public class Root : Group
	{

		private List<Model> models = new List<Model>();
		private List<Light> lights = new List<Light>();
		private List<Camera> cameras = new List<Camera>();

		public Root(string name) : base(name) {}

		public List<Light> Lights { get { return lights; } }
		public List<Model> Models { get { return models; } }
		public List<Camera> Cameras { get { return cameras; } }

		public override Node Clone(object cloner)
		{
			throw new NotSupportedException();
		}

		protected override void Register(Node leaf)
		{
			Group group = leaf as Group;
			if (group != null)
			{
				foreach (Node node in group.Children)
				{
					Register(node);
				}
				return;
			}

			Model model = leaf as Model;
			if (model != null)
			{
				models.Add(model);
				return;
			}

			Light light = leaf as Light;
			if (light != null)
			{
				lights.Add(light);
				return;
			}

			Camera camera = leaf as Camera;
			if (camera != null)
			{
				cameras.Add(camera);
				return;
			}

			throw new System.InvalidProgramException();
		}

		protected override void Unregister(Node leaf)
		{
			Group group = leaf as Group;
			if (group != null)
			{
				foreach (Node node in group.Children)
				{
					Unregister(node);
				}
				return;
			}

			Model model = leaf as Model;
			if (model != null)
			{
				Remove(models, model);
				return;
			}

			Light light = leaf as Light;
			if (light != null)
			{
				Remove(lights, light);
				return;
			}

			Camera camera = leaf as Camera;
			if (camera != null)
			{
				Remove(cameras, camera);
				return;
			}
		}

		/// <summary>
		/// Removes the first occurrence by moving the last element into its slot and dropping the
		/// last slot, so nothing shifts but order is lost. Removing A from [A, B, C] leaves [C, B].
		/// An absent item is ignored.
		/// </summary>
		private static void Remove<T>(List<T> list, T item)
		{
			int i = list.IndexOf(item);
			if (i < 0)
			{
				return;
			}
			int k = list.Count - 1;
			list[i] = list[k];
			list.RemoveAt(k);
		}

	}
}
