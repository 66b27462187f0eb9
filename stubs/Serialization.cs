// Stand-in for Unity's serialization: default values of serialized fields, prefab copies through
// Instantiate, and Resources.Load of assets kept as JSON beside the binaries.
// Not Unity's code; written from the calls that the project makes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Serialization
    {
        private static readonly Type[] engineBases = { typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject) };

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && !engineBases.Contains(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        private static bool IsSerialized(FieldInfo f)
            => !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        /// <summary>Serialized fields left null get what the editor would give them: "", empty lists, new serializable objects.</summary>
        internal static void FillDefaults(object target, int depth)
        {
            // Nesting stops past depth 4 here, while Unity's serializer goes to a depth of 10.
            if (depth > 4) return;
            foreach (var f in Fields(target.GetType()).Where(IsSerialized)) {
                if (f.GetValue(target) != null) continue;
                var t = f.FieldType;
                object value = null;
                if (t == typeof(string)) value = string.Empty;
                else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
                else if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface) continue;
                else if (t.IsClass && (t.IsSerializable || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) || typeof(Events.UnityEventBase).IsAssignableFrom(t))
                         && t.GetConstructor(Type.EmptyTypes) != null) {
                    value = Activator.CreateInstance(t);
                    if (!t.IsGenericType) FillDefaults(value, depth + 1);
                }
                if (value != null) f.SetValue(target, value);
            }
        }

        /// <summary>Sets public fields and properties of target from a JSON object; enums by name.</summary>
        internal static void Populate(object target, JsonElement json)
        {
            var type = target.GetType();
            foreach (var p in json.EnumerateObject()) {
                // Any field, private or not, and any writable public property is set from the
                // JSON, whereas Unity only fills serialized fields.
                var field = type.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (field != null) { field.SetValue(target, Read(field.FieldType, p.Value)); continue; }
                var prop = type.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public);
                if (prop != null && prop.CanWrite) prop.SetValue(target, Read(prop.PropertyType, p.Value));
                else Debug.LogWarning($"{type.Name} has no field {p.Name}");
            }
        }

        internal static object Read(Type type, JsonElement json)
        {
            if (json.ValueKind == JsonValueKind.Null) return null;
            if (type == typeof(string)) return json.GetString();
            if (type == typeof(bool)) return json.GetBoolean();
            if (type.IsEnum) return Enum.Parse(type, json.GetString().Replace('|', ','));
            if (type.IsPrimitive) return Convert.ChangeType(json.GetDouble(), type);
            if (typeof(Object).IsAssignableFrom(type) && json.ValueKind == JsonValueKind.String) {
                if (typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(GameObject)) return Resources.Load(json.GetString(), type);
                // Other engine objects named by a string become new, empty instances that carry
                // only the name, not the asset Unity would link.
                var named = (Object)Activator.CreateInstance(type, true);
                named.name = json.GetString();
                return named;
            }
            if (type.IsArray) {
                var items = json.EnumerateArray().Select(e => Read(type.GetElementType(), e)).ToArray();
                var array = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) array.SetValue(items[i], i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var e in json.EnumerateArray()) list.Add(Read(type.GetGenericArguments()[0], e));
                return list;
            }
            object value = Activator.CreateInstance(type, true);
            FillDefaults(value, 1);
            Populate(value, json);
            return value;
        }
    }

    internal static class Prefabs
    {
        /// <summary>Copies an object's hierarchy with its components and field values; references inside point at the copies.</summary>
        internal static Object Copy(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (original is ScriptableObject so) {
                var clone = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                // Every field is copied as it stands, so lists and nested objects are shared with
                // the original, whereas Unity's Instantiate gives the clone its own copy of the
                // serialized data.
                foreach (var f in Serialization.Fields(so.GetType())) f.SetValue(clone, f.GetValue(so));
                clone.name = so.name + "(Clone)";
                return clone;
            }
            var sourceRoot = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copyRoot = null;
            Engine.Build(() => {
                copyRoot = CopyTree(sourceRoot, map);
                // All fields are copied, not only serialized ones, and nested serializable objects
                // other than lists and arrays are shared rather than deep-copied as Unity would
                // do.
                foreach (var pair in map.ToList())
                    if (pair.Key is Component src && !(src is Transform))
                        foreach (var f in Serialization.Fields(src.GetType()))
                            f.SetValue(pair.Value, Remap(f.GetValue(src), map));
                copyRoot.name = sourceRoot.name + "(Clone)";
                // The clone's root is always made active, while Unity's Instantiate keeps the
                // original's active state; prefabs from Resources.Load are stored inactive, yet
                // their copies still come out active.
                copyRoot.SetActive(true);
                if (parent != null) copyRoot.transform.SetParent(parent, false);
                if (position.HasValue) copyRoot.transform.position = position.Value;
                if (rotation.HasValue) copyRoot.transform.rotation = rotation.Value;
            });
            return map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag };
            copy.SetActive(source.activeSelf);
            if (!(source.transform.GetType() == typeof(Transform))) copy.AddComponent(source.transform.GetType());
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.rotation = source.transform.rotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.components) {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = copy;
                if (c is Behaviour b) ((Behaviour)cc).enabled = b.enabled;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform) CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (value is Events.UnityEventBase e) return e.Clone();
            if (value is IList list && value.GetType().IsGenericType) {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            if (value is Array array) {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            return value;
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        /// <summary>A ScriptableObject from Resources/path.json, or a GameObject prefab from {"components": [...], "fields": {...}}.</summary>
        public static Object Load(string path, Type type)
        {
            if (loaded.TryGetValue(path, out var asset) && asset != null) return type.IsInstanceOfType(asset) ? asset : null;
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file)) return null;
            using var doc = JsonDocument.Parse(File.ReadAllText(file));
            var root = doc.RootElement;
            if (type == typeof(GameObject)) {
                var prefab = new GameObject(Path.GetFileName(path));
                prefab.SetActive(false);
                foreach (var c in root.GetProperty("components").EnumerateArray()) {
                    var t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(c.GetString())).First(x => x != null);
                    var component = prefab.AddComponent(t);
                    if (root.TryGetProperty(c.GetString(), out var fields)) Serialization.Populate(component, fields);
                }
                prefab.persistent = true;
                asset = prefab;
            } else {
                var so = ScriptableObject.CreateInstance(type);
                so.name = Path.GetFileName(path);
                Serialization.Populate(so, root);
                asset = so;
            }
            return loaded[path] = asset;
        }

        internal static void Unload()
        {
            foreach (var asset in loaded.Values) asset.destroyed = true;
            loaded.Clear();
        }
    }
}
