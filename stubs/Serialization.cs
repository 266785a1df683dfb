// Part of the stand-in for Unity: what Unity's serializer does for Instantiate (cloning a
// hierarchy and its serialized fields), JsonUtility (over System.Text.Json), and Resources
// (reading src/Resources/ copied beside the assemblies).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    internal static class Serialized
    {
        // The fields Unity serializes: public or [SerializeField], not static, readonly or [NonSerialized].
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (IsSerializable(f.FieldType)) yield return f;
                }
            }
        }

        // As after Unity's deserialization: no serialized string, array, list or class field is null.
        internal static void InitDefaults(object obj, int depth = 0)
        {
            if (depth > 6) return;
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                Type t = f.FieldType;
                if (f.GetValue(obj) != null || typeof(Object).IsAssignableFrom(t) || t.IsValueType) continue;
                if (t == typeof(string)) f.SetValue(obj, "");
                else if (t.IsArray) f.SetValue(obj, Array.CreateInstance(t.GetElementType(), 0));
                else
                {
                    object value = Activator.CreateInstance(t, true);
                    if (!(value is IList)) InitDefaults(value, depth + 1);
                    f.SetValue(obj, value);
                }
            }
        }

        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // A list or array whose elements are themselves lists or arrays passes here, while
            // Unity's serializer skips such nested collections.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericType) return false;
            // Any struct counts here, while Unity serializes a field of a custom struct type only
            // when that struct is marked [Serializable].
            return t.IsValueType || t.IsSerializable;
        }
    }

    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, Tuple<Vector3, Quaternion> placement)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                // Field values are copied as they stand, so a list or class field of the copy is
                // the very object the original holds, unlike Unity, which gives the copy its own.
                foreach (FieldInfo f in Serialized.Fields(original.GetType())) f.SetValue(copy, f.GetValue(original));
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>();
            GameObject clone = CloneTree(source, map);
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            }
            clone.name = source.name + "(Clone)";
            Transform t = clone.transform;
            if (parent != null)
            {
                t.parentTransform = parent;
                parent.children.Add(t);
            }
            else
            {
                clone.MoveToScene(Engine.SceneForNewObjects);
            }
            if (placement != null)
            {
                t.position = placement.Item1;
                t.rotation = placement.Item2;
            }
            if (clone.IsLive && clone.activeInHierarchy) Engine.HierarchyActiveChanged(clone, true);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject g = new GameObject(source.name, false);
            g.SetActiveSilently(source.activeSelf);
            g.tag = source.tag;
            g.layer = source.layer;
            map[source] = g;
            foreach (Component c in source.components)
            {
                if (!Object.Alive(c)) continue;
                Component copy;
                if (c is Transform)
                {
                    if (c is RectTransform) Transform.ReplaceWithRect(g);
                    copy = g.transform;
                }
                else
                {
                    copy = g.AddComponentInternal(c.GetType());
                }
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.parentTransform = g.transform;
                g.transform.children.Add(childCopy.transform);
            }
            return g;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Serialized.Fields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            Type t = value.GetType();
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return value;
            // The clone's event starts with no listeners, unlike Unity, which copies the
            // persistent listeners set in the Inspector.
            if (value is Events.UnityEventBase) return Activator.CreateInstance(t);
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            object instance = Activator.CreateInstance(t, true);
            CopyFields(value, instance, map);
            return instance;
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) { return obj == null ? "" : Write(obj).ToJsonString(); }

        public static T FromJson<T>(string json)
        {
            object obj = Activator.CreateInstance(typeof(T), true);
            if (!string.IsNullOrEmpty(json) && JsonNode.Parse(json) is JsonObject node) ReadInto(node, obj);
            return (T)obj;
        }

        static JsonObject Write(object obj)
        {
            var node = new JsonObject();
            foreach (FieldInfo f in Serialized.Fields(obj.GetType())) node[f.Name] = WriteValue(f.GetValue(obj), f.FieldType);
            return node;
        }

        static JsonNode WriteValue(object value, Type type)
        {
            if (typeof(Object).IsAssignableFrom(type)) return new JsonObject { ["instanceID"] = value is Object o && o ? o.GetInstanceID() : 0 };
            if (type == typeof(string)) return JsonValue.Create((string)value ?? "");
            if (type.IsEnum) return JsonValue.Create(Convert.ToInt32(value));
            if (type == typeof(bool)) return JsonValue.Create((bool)value);
            // Every number goes through double, so a float field holding 0.1f is written as
            // 0.10000000149011612, where Unity writes 0.1.
            if (type.IsPrimitive) return JsonValue.Create(Convert.ToDouble(value));
            if (type.IsArray || typeof(IList).IsAssignableFrom(type))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var array = new JsonArray();
                if (value != null) foreach (object item in (IList)value) array.Add(WriteValue(item, element));
                return array;
            }
            return value == null ? new JsonObject() : Write(value);
        }

        static void ReadInto(JsonObject node, object obj)
        {
            foreach (FieldInfo f in Serialized.Fields(obj.GetType()))
            {
                if (!node.TryGetPropertyValue(f.Name, out JsonNode value) || value == null) continue;
                if (typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                f.SetValue(obj, ReadValue(value, f.FieldType, f.GetValue(obj)));
            }
        }

        static object ReadValue(JsonNode node, Type type, object existing)
        {
            if (type == typeof(string)) return node.GetValue<string>();
            if (type == typeof(bool)) return node.GetValue<bool>();
            if (type.IsEnum) return Enum.ToObject(type, (int)node.GetValue<double>());
            if (type.IsPrimitive) return Convert.ChangeType(node.GetValue<double>(), type);
            if (type.IsArray || typeof(IList).IsAssignableFrom(type))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                List<object> items = node.AsArray().Select(n => ReadValue(n, element, null)).ToList();
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                    return array;
                }
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in items) list.Add(item);
                return list;
            }
            object target = existing ?? Activator.CreateInstance(type, true);
            ReadInto(node.AsObject(), target);
            return target;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        internal static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        // Plainest asset forms: <name>.prefab lists one component class per line, a sprite is a
        // .png, an audio clip a .wav, an AudioMixer a .mixer listing its groups and parameters.
        static Object Load(string path, Type type)
        {
            string key = path + "|" + type.Name;
            if (loaded.TryGetValue(key, out Object cached) && cached) return cached;
            string basePath = Path.Combine(Folder, path.Replace('/', Path.DirectorySeparatorChar));
            Object asset = null;
            if (File.Exists(basePath + ".prefab") && type.IsAssignableFrom(typeof(GameObject))) asset = LoadPrefab(path, basePath + ".prefab");
            else if (File.Exists(basePath + ".png") && type.IsAssignableFrom(typeof(Sprite))) asset = Sprite.FromPng(basePath + ".png");
            else if (File.Exists(basePath + ".wav") && type.IsAssignableFrom(typeof(AudioClip))) asset = AudioClip.FromWav(basePath + ".wav");
            else if (File.Exists(basePath + ".mixer") && type.IsAssignableFrom(typeof(Audio.AudioMixer))) asset = Audio.AudioMixer.FromFile(basePath + ".mixer");
            if (asset == null) return null;
            asset.name = Path.GetFileName(path);
            loaded[key] = asset;
            return asset;
        }

        // A line is a component class, then the string fields it serializes: "Class field=value".
        static GameObject LoadPrefab(string path, string file)
        {
            GameObject asset = new GameObject(Path.GetFileName(path), false);
            foreach (string[] parts in File.ReadAllLines(file).Select(l => l.Trim().Split(' ')).Where(p => p[0].Length > 0))
            {
                Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(parts[0])).FirstOrDefault(t => t != null);
                if (type == null) throw new InvalidOperationException("Prefab " + path + ": no component class " + parts[0]);
                Component c = asset.AddComponent(type);
                foreach (string[] field in parts.Skip(1).Select(p => p.Split('=')))
                {
                    Serialized.Fields(type).First(f => f.Name == field[0]).SetValue(c, field[1]);
                }
            }
            return asset;
        }

        internal static void Reset() { loaded.Clear(); }
    }
}
