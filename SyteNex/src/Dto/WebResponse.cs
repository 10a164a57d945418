/*
 * Holds a response's text content and an optional DateTimeOffset.
 */
namespace SyteNex.Dto;

internal class WebResponse
{
    public DateTimeOffset? DateTimeOffset { get; set; }
    public string Content { get; set; } = string.Empty;
}
