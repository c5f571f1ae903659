namespace Vault.Scene
{
    using Render            = Vault.Render;

    public abstract class Model : Node
    {
        protected Model(string name) : base(name) { }

        /// <summary>
        /// Passes itself typed as Model, so the visitor's Model overload is the one called.
        /// </summary>
        public override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        public abstract void Render(Frustum frustum);

        // Models built in code (lasers, shields, shockwaves) are shared, not copied.
        public override Node Clone(object cloner)
        {
            return this;
        }
    }
}
