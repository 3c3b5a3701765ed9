// Stand-in for Unity's GameObject, Component and Behaviour (UnityEngine): activation, component
// lookup and AddComponent (with RequireComponent). Plain C#.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal RectTransform rect;
        internal bool activeFlag = true;
        internal bool dontDestroy;

        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here; Unity gives a new GameObject a plain
            // Transform.
            rect = new RectTransform();
            rect.go = this;
            components.Add(rect);
            Engine.objects.Add(this);
            Engine.components.Add(rect);
        }

        public Transform transform
        {
            get { return rect; }
        }

        public bool activeSelf
        {
            get { return activeFlag; }
        }

        public bool activeInHierarchy
        {
            get { return !destroyed && activeFlag && (rect.parentT is null || rect.parentT.go.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (destroyed || activeFlag == value)
            {
                return;
            }
            activeFlag = value;
            Engine.Propagate(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    list.Add(found);
                }
            }
            return list.ToArray();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        // Adds missing [RequireComponent] types first; wakes the new component at once when the
        // object is active in the hierarchy.
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return rect;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (req.type != null && GetComponent(req.type) == null)
                {
                    AddComponent(req.type);
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            Engine.components.Add(c);
            c.Refresh();
            return c;
        }

        internal override void AfterClone()
        {
            base.AfterClone();
            dontDestroy = false;
        }

        /// <summary>
        /// Compares the whole name only; Unity also accepts a path whose parts, separated by '/',
        /// name a parent and its children.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject g in Engine.objects)
            {
                if (g.activeInHierarchy && g.name == name)
                {
                    return g;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        // Set while the component is being destroyed (its OnDisable/OnDestroy run).
        internal bool dying;

        public GameObject gameObject
        {
            get { return go; }
        }

        public Transform transform
        {
            get { return go.rect; }
        }

        internal override string GetName()
        {
            return go is null ? base.GetName() : go.name;
        }

        internal override void SetName(string value)
        {
            if (go is null)
            {
                base.SetName(value);
            }
            else
            {
                go.name = value;
            }
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        // Brings the component's lifecycle in line with its object's state (see MonoBehaviour).
        internal virtual void Refresh()
        {
        }

        internal override void AfterClone()
        {
            base.AfterClone();
            dying = false;
        }
    }

    public class Behaviour : Component
    {
        bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value)
                {
                    return;
                }
                enabledFlag = value;
                if (!(go is null))
                {
                    Refresh();
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledFlag && !destroyed && go.activeInHierarchy; }
        }
    }
}
