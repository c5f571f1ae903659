/*
 * Contract for deformers: clone against a given object, then update from scene nodes.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Vault.Scene;

namespace DalbeNo.Graphics
{
    public interface Deformer
    {
        Deformer Clone(object cloner);
        void Update(List<Node> nodes);
    }
}
