/*
 * Saves and restores its object's transform under the key "transform", exposing an ID and
 * execution order set in the inspector.
 */
using ELVIVEX.ExtendableSaveSystem;
using UnityEngine;

namespace ELVIVEX.ExtendableSaveSystem
{
    public class TransformSaver : MonoBehaviour, ISavableComponent
    {
        [SerializeField]
        private int _uniqueID;
        public int uniqueID
        {
            get { return _uniqueID; }
        }

        [SerializeField]
        private int _executionOrder;
        public int executionOrder
        {
            get { return _executionOrder; }
        }


        private void Reset()
        {
            // Reset runs when the component is added or reset in the editor, so each new instance
            // starts with an ID taken from its hash code.
            _uniqueID = this.GetHashCode();
        }

        public ComponentData Serialize()
        {
            ExtendedComponentData componentData = new ExtendedComponentData();

            componentData.SetTransform("transform", transform);
            return componentData;
        }

        /// <summary>
        /// Data passed in must be an ExtendedComponentData, or the cast throws.
        /// </summary>
        public void Deserialize(ComponentData data)
        {
            ((ExtendedComponentData)data).GetTransform("transform", transform);
        }
    }
}
