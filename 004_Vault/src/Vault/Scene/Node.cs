/*
 * Base of the scene graph: each node has a name and a parent link that only code in this assembly,
 * such as Group.Add, can set. For leaves, Update does nothing.
 */
namespace Vault.Scene
{
    public abstract class Node
    {
        private string name;

        protected Node(string name)
        {
            this.name = name;
        }

        public abstract Node Clone(object cloner);
        public abstract void Accept(Visitor visitor);

        public virtual void Update(Transform parent)
        {
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        internal Group parent;
        public Group Parent
        {
            get { return parent; }
        }
    }
}
