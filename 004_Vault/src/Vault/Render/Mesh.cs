/*
 * A drawable exposes its draw call, an int material and a parameter set.
 */
namespace Vault.Render {
    public interface Mesh {
        void Draw();
        int GetMaterial();
        Parameters GetParameters();
    }
}
