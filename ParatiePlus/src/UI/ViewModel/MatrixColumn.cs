/*
 * Describes one DataMatrix column by its name and a format string.
 */
namespace ParatiePlus.UI.ViewModel
{
    public class MatrixColumn
    {
        public string Name { get; set; }
        public string StringFormat { get; set; }
    }
}
