/*
 * Walks a scene graph as a visitor and sorts nodes by kind into four lists, adding each group
 * before descending into its children. The lists keep growing across walks, because nothing here
 * clears them.
 */
using System.Collections.Generic;

namespace Vault.Scene
{
    public class Collect : Visitor
    {
        public List<Camera> cameras = new List<Camera>();
        public List<Model> models = new List<Model>();
        public List<Light> lights = new List<Light>();
        public List<Group> groups = new List<Group>();

        /// <summary>
        /// Nodes that are not one of the listed kinds are ignored.
        /// </summary>
        public void Visit(Node node)
        {
        }

        public void Visit(Model model)
        {
            models.Add(model);
        }

        public void Visit(Light light)
        {
            lights.Add(light);
        }

        public void Visit(Camera camera)
        {
            cameras.Add(camera);
        }

        public void Visit(Group group)
        {
            groups.Add(group);

            foreach (Node child in group.Children)
            {
                child.Accept(this);
            }
        }
    }
}
