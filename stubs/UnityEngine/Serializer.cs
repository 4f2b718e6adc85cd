// Stand-in for the game engine's serializer: it fills serialized fields as the engine does when an object is
// made, and copies objects for Instantiate with references inside the copy pointed at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class Serializer
    {
        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
        const BindingFlags Instance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// The fields the engine serializes: public or [SerializeField], not static, readonly or [NonSerialized].
        static FieldInfo[] Serialized(Type type)
        {
            if (fields.TryGetValue(type, out FieldInfo[] found)) return found;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                list.AddRange(t.GetFields(Instance).Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                    && Serializable(f.FieldType)));
            return fields[type] = list.ToArray();
        }

        /// <summary>
        /// Arrays and lists nested in each other, such as int[][] or List&lt;List&lt;int&gt;&gt;,
        /// pass this test here, but the engine does not serialize them.
        /// </summary>
        static bool Serializable(Type t) =>
            t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || (t.IsArray ? t.GetArrayRank() == 1 && Serializable(t.GetElementType())
            : IsList(t) ? Serializable(t.GetGenericArguments()[0])
            : t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsAbstract && t.Namespace?.StartsWith("System") != true);

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        /// A null serialized field gets an empty string, array or list, or a new serializable object.
        internal static void Fill(object target, int depth = 0)
        {
            // Filling stops below depth 7, so nested serializable objects are made only eight
            // levels deep here, where the engine goes to ten.
            if (depth > 7) return;
            foreach (FieldInfo f in Serialized(target.GetType()))
            {
                if (f.GetValue(target) != null || typeof(Object).IsAssignableFrom(f.FieldType) || f.FieldType.IsValueType) continue;
                Type t = f.FieldType;
                object value = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t, true);
                if (!t.IsArray && !IsList(t) && t != typeof(string)) Fill(value, depth + 1);
                f.SetValue(target, value);
            }
        }

        internal static FieldInfo Field(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
                if (t.GetField(name, Instance) is FieldInfo f) return f;
            return null;
        }

        internal static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            MethodInfo implicitOp = type.GetMethods().Concat(value.GetType().GetMethods()).FirstOrDefault(m => m.Name == "op_Implicit"
                && m.ReturnType == type && m.GetParameters()[0].ParameterType.IsInstanceOfType(value));
            if (implicitOp != null) return implicitOp.Invoke(null, new[] { value });
            if (IsList(type) && value is IEnumerable items)
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in items) list.Add(Convert(item, type.GetGenericArguments()[0]));
                return list;
            }
            if (type.IsArray && value is IEnumerable elements)
            {
                object[] all = elements.Cast<object>().ToArray();
                Array array = Array.CreateInstance(type.GetElementType(), all.Length);
                for (int i = 0; i < all.Length; i++) array.SetValue(Convert(all[i], type.GetElementType()), i);
                return array;
            }
            return System.Convert.ChangeType(value, type.IsEnum ? Enum.GetUnderlyingType(type) : type);
        }

        /// Copies an object with its children and components; the map it returns takes each original to its copy.
        internal static Dictionary<object, object> Clone(GameObject source, Transform parent, Vector3? position, Quaternion? rotation)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var made = new List<Component>();
            GameObject copy = Copy(source, parent, map, made);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component original)
                    foreach (FieldInfo f in Serialized(original.GetType()))
                        f.SetValue(pair.Value, CopyValue(f.GetValue(original), map));
            copy.name = source.name + "(Clone)";
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation.Value;
            }
            foreach (Component c in made) Host.Added(c);
            return map;
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<object, object> map, List<Component> made)
        {
            var copy = new GameObject(source.name) { layer = source.layer, tag = source.tag };
            copy.active = source.activeSelf;
            map[source] = copy;
            foreach (Component c in source.components.Where(c => !c.destroyed))
            {
                if (c is Transform)
                {
                    map[c] = c is RectTransform ? copy.transform.BecomeRect() : copy.transform;
                    continue;
                }
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.gameObject = copy;
                copy.components.Add(clone);
                made.Add(clone);
                map[c] = clone;
            }
            copy.transform.parentTransform = parent;
            parent?.children.Add(copy.transform);
            foreach (Transform child in source.transform.children.ToArray()) Copy(child.gameObject, copy.transform, map, made);
            return copy;
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out object mapped) ? mapped : o;
                case string _: return value;
                case Array array:
                    Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(CopyValue(array.GetValue(i), map), i);
                    return newArray;
                case IList list when IsList(value.GetType()):
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) newList.Add(CopyValue(item, map));
                    return newList;
            }
            if (value.GetType().IsValueType) return value;
            object copy = Activator.CreateInstance(value.GetType(), true);
            foreach (FieldInfo f in Serialized(value.GetType())) f.SetValue(copy, CopyValue(f.GetValue(value), map));
            return copy;
        }
    }
}
