#nullable enable
using System;
using System.Diagnostics;

namespace NetEscapades.EnumGenerators;

/// <summary>
/// This attribute is used by the NetEscapades.EnumGenerators to automatically generate
/// extension methods for an Enum. You should not use it in your projects, instead
/// you should use <code>EnumGenerators.EnumExtensionsAttribute</code>.
/// </summary>
[AttributeUsage(AttributeTargets.Enum)]
[Conditional("NEVER_SET")]
public class EnumExtensionsAttribute : Attribute
{
    /// <summary>
    /// The namespace of the support code that will be generated.
    /// </summary>
    public string? ExtensionClassNamespace { get; set; }

    /// <summary>
    /// The name of the extension class that will be generated for this enum.
    /// </summary>
    public string? ExtensionClassName { get; set; }
}
