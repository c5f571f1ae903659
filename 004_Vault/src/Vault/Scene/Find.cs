/*
 * Visits a subtree and runs a callback on every node whose name equals the given one, reaching a
 * matching group before its descendants. Matching uses string equality.
 */
namespace Vault.Scene
{
    /// <summary>
    /// Passing this to Accept boxes a copy of the struct, which works because name and callback are
    /// only read.
    /// </summary>
    public struct Find : Visitor
    {
        public delegate void Callback(Node node);

        private string name;
        private Callback callback;

        public void Visit(Node node)
        {
            if (node.Name == name)
            {
                callback(node);
            }
        }

        public void Visit(Model model)
        {
            Visit((Node)model);
        }

        public void Visit(Light light)
        {
            Visit((Node)light);
        }

        public void Visit(Camera camera)
        {
            Visit((Node)camera);
        }

        public void Visit(Group group)
        {
            Visit((Node)group);

            foreach (Node child in group.Children)
            {
                child.Accept(this);
            }
        }

        public static void ForEach(Node root, string name, Callback callback)
        {
            Find visitor = new Find();
            visitor.name     = name;
            visitor.callback = callback;
            root.Accept(visitor);
        }
    }
}
