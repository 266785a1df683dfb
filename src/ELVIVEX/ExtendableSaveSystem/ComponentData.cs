using System;
using System.Collections.Generic;
using UnityEngine;

namespace ELVIVEX.ExtendableSaveSystem
{
    /// <summary>
    /// Keyed string values one component saves. Kept as two parallel lists, since JsonUtility does
    /// not serialize dictionaries.
    /// </summary>
    [Serializable]
    public class ComponentData
    {
        [SerializeField]
        private List<string> keys = new List<string>();
        [SerializeField]
        private List<string> values = new List<string>();

        public void SetValue(string key, string value)
        {
            // Setting a key again overwrites its value.
            int index = keys.IndexOf(key);
            if (index >= 0)
            {
                values[index] = value;
            }
            else
            {
                keys.Add(key);
                values.Add(value);
            }
        }

        /// <summary>
        /// Null when nothing was stored under key.
        /// </summary>
        public string GetValue(string key)
        {
            int index = keys.IndexOf(key);
            if (index < 0 || index >= values.Count)
            {
                return null;
            }
            return values[index];
        }

        public void CopyTo(ComponentData other)
        {
            for (int i = 0; i < keys.Count && i < values.Count; i++)
            {
                other.SetValue(keys[i], values[i]);
            }
        }
    }
}
