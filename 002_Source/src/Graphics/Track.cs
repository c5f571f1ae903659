using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Vault.Scene;

namespace DalbeNo.Graphics
{
    /// <summary>
    /// Implementations index into nodes, so the list order must match the indices held by the
    /// track.
    /// </summary>
    public interface Track
    {
        // Evaluates the current value at a specific time and sets
        // the value parameters of the underlying node
        void Update(long time, List<Node> nodes);
    }
}
