/*
 * A view supplies only a parameter set and has no draw call of its own.
 */
namespace Vault.Render {
    public interface View {
        Parameters GetParameters();
    }
}
