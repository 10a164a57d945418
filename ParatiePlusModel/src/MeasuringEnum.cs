/*
 * Three measuring directions; Horizontal is 0 and so the default value.
 */
namespace ParatiePlusModel.Model
{
    public enum MeasuringEnum
    {
        Horizontal,
        Vertical,
        Free
    }
}
