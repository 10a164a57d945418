/*
 * Contract for boundary-condition figures that can be recalculated and destroyed.
 */
namespace ParatiePlus.Drawing.Figure
{
    public interface IBoundaryCondition
    {
        void Recalculate();
        void Destroy();
    }
}
