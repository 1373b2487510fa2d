// Stand-in for the AdvancedInspector plug-in's attributes (editor plug-in not available here; they only mark fields).
using System;

namespace AdvancedInspector
{
    public enum HelpType
    {
        Info,
        Warning,
    }

    public enum HelpPosition
    {
        Before,
    }

    /// <summary>
    /// Puts a member in a named inspector group.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class GroupAttribute : Attribute
    {
        public string Name;

        public GroupAttribute(string name)
        {
            Name = name;
        }
    }

    /// <summary>
    /// Shows a member in the inspector.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class InspectAttribute : Attribute
    {
    }

    /// <summary>
    /// Shows a member without letting it be edited.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class ReadOnlyAttribute : Attribute
    {
    }

    /// <summary>
    /// Keeps an inspector array at a fixed size.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class CollectionAttribute : Attribute
    {
        public int Size;

        public CollectionAttribute(int size)
        {
            Size = size;
        }
    }

    /// <summary>
    /// A help box: a fixed message, or the name of a method returning a HelpItem.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class HelpAttribute : Attribute
    {
        public HelpType Type;
        public HelpPosition Position;
        public string Message;

        public HelpAttribute(string methodName)
        {
            Message = methodName;
        }

        public HelpAttribute(HelpType type, HelpPosition position, string message)
        {
            Type = type;
            Position = position;
            Message = message;
        }
    }

    /// <summary>
    /// A help message that a method named by [Help] returns.
    /// </summary>
    public class HelpItem
    {
        public HelpType Type;
        public string Message;
        public HelpPosition Position;

        public HelpItem(HelpType type, string message, HelpPosition position)
        {
            Type = type;
            Message = message;
            Position = position;
        }
    }
}
