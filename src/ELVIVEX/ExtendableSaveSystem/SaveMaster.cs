using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace ELVIVEX.ExtendableSaveSystem
{
    /// <summary>
    /// Saves every ISavableComponent in the loaded scenes to one JSON file, each under its uniqueID,
    /// and hands the data back on load. Both run in executionOrder.
    /// </summary>
    public class SaveMaster : MonoBehaviour
    {
        [Serializable]
        private class SaveEntry
        {
            public int uniqueID;
            // Always the extended type, so components may cast what they get back to it.
            public ExtendedComponentData data;
        }

        [Serializable]
        private class SaveFile
        {
            public List<SaveEntry> entries = new List<SaveEntry>();
        }

        public void Save(string dir, string name, string ext)
        {
            SaveFile file = new SaveFile();
            foreach (ISavableComponent component in FindSavableComponents())
            {
                ComponentData data = component.Serialize();
                if (data == null)
                {
                    continue;
                }
                ExtendedComponentData stored = data as ExtendedComponentData;
                if (stored == null)
                {
                    stored = new ExtendedComponentData();
                    data.CopyTo(stored);
                }
                file.entries.Add(new SaveEntry { uniqueID = component.uniqueID, data = stored });
            }
            Directory.CreateDirectory(dir);
            File.WriteAllText(dir + name + ext, JsonUtility.ToJson(file));
        }

        public void Load(string dir, string name, string ext)
        {
            string path = dir + name + ext;
            if (!File.Exists(path))
            {
                Debug.LogWarning("No save file at " + path);
                return;
            }
            SaveFile file = JsonUtility.FromJson<SaveFile>(File.ReadAllText(path));
            foreach (ISavableComponent component in FindSavableComponents())
            {
                // Components saved under no entry keep their current state.
                SaveEntry entry = file.entries.Find(e => e.uniqueID == component.uniqueID);
                if (entry != null && entry.data != null)
                {
                    component.Deserialize(entry.data);
                }
            }
        }

        private static List<ISavableComponent> FindSavableComponents()
        {
            // Only active objects are found. The sort is stable, so equal executionOrder keeps the
            // order FindObjectsOfType gives.
            return FindObjectsOfType<MonoBehaviour>()
                .OfType<ISavableComponent>()
                .OrderBy(component => component.executionOrder)
                .ToList();
        }
    }
}
