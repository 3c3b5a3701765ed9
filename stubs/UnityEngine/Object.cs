// Stand-in for Unity's base Object (UnityEngine): null-on-destroy, Destroy, Instantiate (hierarchy
// clone with inner references remapped), DontDestroyOnLoad and FindObjectOfType. Plain C#.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;

        internal int id = ++nextId;
        internal bool destroyed;
        string objectName = "";

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName()
        {
            return objectName;
        }

        internal virtual void SetName(string value)
        {
            objectName = value;
        }

        // A destroyed object counts as null, like Unity's fake-null.
        static bool IsNull(Object o)
        {
            return o is null || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn)
            {
                return an && bn;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            // Reference equality only, so a destroyed object's Equals(null) is false in this stub,
            // while Unity's Equals treats a destroyed object as equal to null, as its == operator
            // does.
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";
        }

        // Runs on a fresh clone: engine bookkeeping that must not carry over.
        internal virtual void AfterClone()
        {
            id = ++nextId;
            destroyed = false;
        }

        public static void Destroy(Object obj)
        {
            Engine.RequestDestroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go is null && target is Component c)
            {
                go = c.go;
            }
            if (go is null)
            {
                return;
            }
            // This stub climbs to the root and marks that; Unity applies DontDestroyOnLoad only to
            // a root GameObject or a component on one, and only warns for anything deeper.
            while (!(go.rect.parentT is null))
            {
                go = go.rect.parentT.go;
            }
            go.dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        // First live component of the type on an active object (enabled if a Behaviour).
        public static Object FindObjectOfType(Type type)
        {
            foreach (Component c in Engine.components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c) && c.go.activeInHierarchy
                    && (!(c is Behaviour b) || b.enabled))
                {
                    return c;
                }
            }
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, false, default, default);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, true, position, rotation);
        }

        // Clones the whole GameObject the original is (or sits on), children and components
        // included; references into that hierarchy are pointed at the clones.
        static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            // An Object that is neither a GameObject nor a Component fails this cast here, while
            // Unity can instantiate such objects as well.
            GameObject srcRoot = original as GameObject ?? ((Component)original).go;

            var map = new Dictionary<Object, Object>();
            var sources = new List<Object>();
            CollectHierarchy(srcRoot, sources);
            var clones = new List<Object>();
            foreach (Object src in sources)
            {
                // Every field is copied here, private and non-serialized ones included, and nested
                // instances of plain classes stay shared with the original; Unity copies only
                // serialized fields and gives serializable nested classes their own copies.
                Object copy = (Object)src.MemberwiseClone();
                map[src] = copy;
                clones.Add(copy);
            }
            foreach (Object copy in clones)
            {
                RemapFields(copy, map);
                copy.AfterClone();
            }

            GameObject root = (GameObject)map[srcRoot];
            root.rect.parentT = null;
            root.name = srcRoot.name + " (Clone)";
            if (placed)
            {
                root.rect.localPosition = position;
                root.rect.localRotation = rotation;
            }
            foreach (Object copy in clones)
            {
                if (copy is GameObject g)
                {
                    Engine.objects.Add(g);
                }
                else
                {
                    Engine.components.Add((Component)copy);
                }
            }
            Engine.Propagate(root);
            return map[original];
        }

        // Pre-order: each object, then its components, then its children.
        static void CollectHierarchy(GameObject go, List<Object> list)
        {
            list.Add(go);
            list.AddRange(go.components);
            foreach (Transform child in go.rect.children)
            {
                CollectHierarchy(child.go, list);
            }
        }

        static void RemapFields(object target, Dictionary<Object, Object> map)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                | BindingFlags.DeclaredOnly;
            for (Type t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    object value = f.GetValue(target);
                    object mapped = RemapValue(value, map);
                    if (!ReferenceEquals(value, mapped))
                    {
                        f.SetValue(target, mapped);
                    }
                }
            }
        }

        // Objects inside the clone map to their clones; arrays and List<T> (the engine's component and
        // child lists among them) are copied per clone.
        static object RemapValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object n) ? n : o;
            }
            if (value is Array array && array.Rank == 1)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object n))
                    {
                        copy.SetValue(n, i);
                    }
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType
                && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object e in list)
                {
                    copy.Add(e is Object eo && map.TryGetValue(eo, out Object n) ? n : e);
                }
                return copy;
            }
            return value;
        }
    }
}
