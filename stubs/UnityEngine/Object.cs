// Stand-in for the game engine's base object (UnityEngine.Object): lifetime, copies and lookups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum FindObjectsSortMode { None, InstanceID }

    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name { get => objectName; set => objectName = value; }

        protected Object() => Serializer.Fill(this);

        static bool Alive(Object o) => o is not null && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other is null && !Alive(this);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => $"{name} ({GetType().Name})";

        public static T Instantiate<T>(T original) where T : Object => Copy(original, null, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Copy(original, parent, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Copy(original, null, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            Copy(original, parent, position, rotation);

        static T Copy<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object =>
            (T)Serializer.Clone(original as GameObject ?? (original as Component)?.gameObject, parent, position, rotation)[original];

        public static void Destroy(Object obj) => Host.Destroy(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.scene = null;
        }

        public static T FindObjectOfType<T>() where T : Object => FindAll<T>().FirstOrDefault();
        public static T FindAnyObjectByType<T>() where T : Object => FindAll<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindAll<T>().ToArray();
        /// <summary>
        /// sortMode is ignored: results keep Host.Objects order even for InstanceID, which Unity
        /// sorts by instance ID.
        /// </summary>
        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object => FindAll<T>().ToArray();

        static IEnumerable<T> FindAll<T>() where T : Object
        {
            foreach (GameObject go in Host.Objects.ToArray())
            {
                if (!go.activeInHierarchy || go.destroyed) continue;
                if (go is T found) yield return found;
                foreach (Component c in go.components.ToArray())
                    if (c is T t && !c.destroyed) yield return t;
            }
        }
    }
}
