/*
 * A scene node with children and with local and world transforms. Update composes world transforms
 * from the top down, and Add and Remove keep each child's parent link consistent while reporting
 * changes up the chain of ancestors.
 */
using System.Collections.Generic;

using Render = Vault.Render;

namespace Vault.Scene
{
    public class Group : Node
    {
        private List<Node> children = new List<Node>();
        public List<Node> Children
        {
            get { return children; }
        }

        public Transform Local;
        public Transform World;

        public Group(string name) : base(name)
        {
            Local = Transform.Identity;
            World = Transform.Identity;
        }

        public Group(string name, Transform transform) : base(name)
        {
            Local = transform;
            World = Transform.Identity;
        }

        /// <summary>
        /// Copies only the name and the local transform; children are not copied, and World starts
        /// as identity.
        /// </summary>
        public Group(Group group) : this(group.Name, group.Local)
        {
        }

        public override Node Clone(object cloner)
        {
            return new Group(this);
        }

        public override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        public override void Update(Transform parent)
        {
            // World is Local combined with the parent's world, and each child receives the result,
            // so calling Update on the root refreshes the whole subtree.
            World  = Local;
            World.Multiply(parent);

            foreach (Node child in children)
            {
                child.Update(World);
            }
        }

        public Group Add(Node node)
        {
            // Detaching the node first keeps it in at most one child list.
            if (node.Parent != null)
            {
                node.Parent.Remove(node);
            }

            children.Add(node);
            node.parent = this;

            Register(node);

            return this;
        }

        public Group Remove(Node node)
        {
            children.Remove(node);

            Unregister(node);

            node.parent = null;

            return this;
        }

        /// <summary>
        /// Passes the leaf to each ancestor in turn, so a subclass can override this to track nodes
        /// added anywhere below it.
        /// </summary>
        protected virtual void Register(Node leaf)
        {
            if (parent != null)
            {
                parent.Register(leaf);
            }
        }

        protected virtual void Unregister(Node leaf)
        {
            if (parent != null)
            {
                parent.Unregister(leaf);
            }
        }
    }
}
