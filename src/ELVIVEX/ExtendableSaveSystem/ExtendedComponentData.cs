using System;
using System.Globalization;
using UnityEngine;

namespace ELVIVEX.ExtendableSaveSystem
{
    /// <summary>
    /// ComponentData with helpers for Unity types. It adds no fields of its own, so it is saved and
    /// loaded exactly like ComponentData.
    /// </summary>
    [Serializable]
    public class ExtendedComponentData : ComponentData
    {
        /// <summary>
        /// Stores local position, rotation and scale under key + ".position", ".rotation" and
        /// ".scale".
        /// </summary>
        public void SetTransform(string key, Transform t)
        {
            Vector3 position = t.localPosition;
            Quaternion rotation = t.localRotation;
            Vector3 scale = t.localScale;
            SetValue(key + ".position", JoinFloats(position.x, position.y, position.z));
            SetValue(key + ".rotation", JoinFloats(rotation.x, rotation.y, rotation.z, rotation.w));
            SetValue(key + ".scale", JoinFloats(scale.x, scale.y, scale.z));
        }

        /// <summary>
        /// Puts back what SetTransform stored under key; leaves the transform alone when nothing was.
        /// </summary>
        public void GetTransform(string key, Transform t)
        {
            float[] position = SplitFloats(GetValue(key + ".position"), 3);
            float[] rotation = SplitFloats(GetValue(key + ".rotation"), 4);
            float[] scale = SplitFloats(GetValue(key + ".scale"), 3);
            if (position == null || rotation == null || scale == null)
            {
                Debug.LogWarning("No transform saved under " + key);
                return;
            }
            t.localPosition = new Vector3(position[0], position[1], position[2]);
            t.localRotation = new Quaternion(rotation[0], rotation[1], rotation[2], rotation[3]);
            t.localScale = new Vector3(scale[0], scale[1], scale[2]);
        }

        // Invariant culture and round-trip format, so a save reads back the same on any machine.
        private static string JoinFloats(params float[] numbers)
        {
            string[] parts = new string[numbers.Length];
            for (int i = 0; i < numbers.Length; i++)
            {
                parts[i] = numbers[i].ToString("R", CultureInfo.InvariantCulture);
            }
            return string.Join(";", parts);
        }

        private static float[] SplitFloats(string text, int count)
        {
            if (text == null)
            {
                return null;
            }
            string[] parts = text.Split(';');
            if (parts.Length != count)
            {
                return null;
            }
            float[] numbers = new float[count];
            for (int i = 0; i < count; i++)
            {
                numbers[i] = float.Parse(parts[i], CultureInfo.InvariantCulture);
            }
            return numbers;
        }
    }
}
