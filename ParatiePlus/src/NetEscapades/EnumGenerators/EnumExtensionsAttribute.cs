/*
 * Declares an attribute for enums carrying an optional namespace and class name; Conditional keeps
 * it out of compiled metadata unless NEVER_SET is defined.
 */
using System;

namespace NetEscapades.EnumGenerators
{
    [AttributeUsage(AttributeTargets.Enum)]
    [System.Diagnostics.Conditional("NEVER_SET")]
    public class EnumExtensionsAttribute : Attribute
    {
        public EnumExtensionsAttribute()
        { }
        public string ExtensionClassNamespace { get; set; }
        public string? ExtensionClassName { get; set; }
    }
}
