// Stand-in for Unity's Transform and RectTransform (UnityEngine): parenting, local/world position
// and scale. World position = parent position + parent lossyScale * localPosition; rotation is
// kept but never turns positions. One RectTransform class serves every object.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        internal Vector3 localPos;
        Vector3 localScl = Vector3.one;
        Quaternion localRot = Quaternion.identity;

        public Transform parent
        {
            get { return parentT; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        // worldPositionStays keeps world position, rotation and scale.
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p is object && p.destroyed)
            {
                p = null;
            }
            if (ReferenceEquals(p, parentT))
            {
                return;
            }
            for (Transform t = p; t is object; t = t.parentT)
            {
                if (ReferenceEquals(t, this))
                {
                    System.Console.Error.WriteLine("error: SetParent would make " + name + " its own ancestor");
                    return;
                }
            }
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            if (parentT is object)
            {
                parentT.children.Remove(this);
            }
            parentT = p;
            if (p is object)
            {
                p.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 ps = p is null ? Vector3.one : p.lossyScale;
                localScl = new Vector3(Div(ws.x, ps.x, ws.x), Div(ws.y, ps.y, ws.y), Div(ws.z, ps.z, ws.z));
            }
            Engine.Propagate(go);
        }

        static float Div(float a, float b, float fallback)
        {
            return b == 0f ? fallback : a / b;
        }

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Vector3 position
        {
            get
            {
                if (parentT is null)
                {
                    return localPos;
                }
                Vector3 pp = parentT.position, ps = parentT.lossyScale;
                return new Vector3(pp.x + ps.x * localPos.x, pp.y + ps.y * localPos.y, pp.z + ps.z * localPos.z);
            }
            set
            {
                if (parentT is null)
                {
                    localPos = value;
                    return;
                }
                Vector3 pp = parentT.position, ps = parentT.lossyScale;
                localPos = new Vector3(Div(value.x - pp.x, ps.x, 0f), Div(value.y - pp.y, ps.y, 0f),
                    Div(value.z - pp.z, ps.z, 0f));
            }
        }

        public Vector3 localScale
        {
            get { return localScl; }
            set { localScl = value; }
        }

        public Vector3 lossyScale
        {
            get { return parentT is null ? localScl : Vector3.Scale(parentT.lossyScale, localScl); }
        }

        public Quaternion localRotation
        {
            get { return localRot; }
            set { localRot = value; }
        }

        public Quaternion rotation
        {
            get { return parentT is null ? localRot : parentT.rotation * localRot; }
            set { localRot = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        // World-space move.
        public void Translate(Vector3 translation)
        {
            // Unity's one-argument Translate moves along the object's own axes (Space.Self), so on
            // a rotated object it moves elsewhere than this world-space move.
            position = position + translation;
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            // An index out of range throws ArgumentOutOfRangeException from the list here, where
            // Unity throws a UnityException.
            return children[index];
        }

        // Direct child by name ("a/b" walks down a path).
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next is null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public Transform FindChild(string n)
        {
            return Find(n);
        }
    }

    public class RectTransform : Transform
    {
        // localPosition's x and y; setting keeps z.
        public Vector2 anchoredPosition
        {
            // Unity measures anchoredPosition from the anchors' reference point, so it matches
            // localPosition only in some layouts.
            get { return new Vector2(localPos.x, localPos.y); }
            set { localPos = new Vector3(value.x, value.y, localPos.z); }
        }
    }
}
