/*
 * Declares one Visit overload for each of five scene types, so an implementation can handle each
 * type separately.
 */
namespace Vault.Scene {
    public interface Visitor {
        void Visit(Node node);
        void Visit(Model model);
        void Visit(Group group);
        void Visit(Camera camera);
        void Visit(Light light);
    }
}
