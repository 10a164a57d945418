/*
 * Each input element implements Render to produce its text as a string.
 */
namespace ParatieAnalysis.Input
{
    public interface IBaseElement
    {
        string Render();
    }
}
