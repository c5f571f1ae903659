/*
 * Abstract scene node that supplies render parameters and sends visitors to their light overload.
 */
namespace Vault.Scene
{
    using Render = Vault.Render;

    public abstract class Light : Node
    {
        protected Light(string name) : base(name) { }

        public abstract Render.Parameters GetParameters();

        public override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
