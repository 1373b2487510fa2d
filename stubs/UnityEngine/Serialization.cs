// Stand-in for UnityEngine.Serialization (engine not available here); src/ imports the namespace.
using System;

namespace UnityEngine.Serialization
{
    /// <summary>Names a field's former serialized name (no effect here).</summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public string oldName { get; }
        public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
    }
}
