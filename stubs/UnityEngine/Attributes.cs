// Stand-in for the Unity engine: the attributes the game puts on its scripts and fields (plain markers; SerializeField
// and RequireComponent are read by the engine: Instantiate and EngineHost.Build copy and fill serialized fields,
// AddComponent adds the required components first).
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
    public sealed class TooltipAttribute : Attribute
    {
        public readonly string tooltip;

        public TooltipAttribute(string tooltip)
        {
            this.tooltip = tooltip;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class MultilineAttribute : Attribute
    {
        public readonly int lines;

        public MultilineAttribute()
        {
            lines = 3;
        }

        public MultilineAttribute(int lines)
        {
            this.lines = lines;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        private readonly string m_ComponentMenu;

        public AddComponentMenu(string menuName)
        {
            m_ComponentMenu = menuName;
        }

        public string componentMenu
        {
            get
            {
                return m_ComponentMenu;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
            m_Type2 = requiredComponent3;
        }

        /// <summary>
        /// A helper that Unity's RequireComponent does not have: it gives the set types in order
        /// and drops empty slots, so RequireComponent(typeof(A)) gives just A.
        /// </summary>
        internal Type[] Types()
        {
            return Array.FindAll(new[] { m_Type0, m_Type1, m_Type2 }, t => t is object);
        }
    }
}
