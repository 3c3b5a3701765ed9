// Stand-in for Unity's script attributes (UnityEngine); markers only, except RequireComponent,
// whose type AddComponent adds when missing.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type type;

        /// <summary>
        /// Takes a single type only; Unity also has constructors taking two or three required
        /// types.
        /// </summary>
        public RequireComponent(Type type)
        {
            this.type = type;
        }
    }
}
