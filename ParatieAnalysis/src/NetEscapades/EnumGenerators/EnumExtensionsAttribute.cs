/*
 * Marks an enum and optionally names its extension class and namespace; the attribute is kept in
 * compiled metadata only when NEVER_SET is defined.
 */
namespace NetEscapades.EnumGenerators;

[AttributeUsage(AttributeTargets.Enum)]
[System.Diagnostics.Conditional("NEVER_SET")]
public class EnumExtensionsAttribute : Attribute
{
    public string? ExtensionClassNamespace { get; set; }

    public string? ExtensionClassName { get; set; }
}
