/*
 * Contract for components that save their state to ComponentData and restore it.
 */
namespace ELVIVEX.ExtendableSaveSystem
{
    public interface ISavableComponent
    {
        int uniqueID { get; }
        int executionOrder { get; }

        ComponentData Serialize();
        void Deserialize(ComponentData data);
    }
}
