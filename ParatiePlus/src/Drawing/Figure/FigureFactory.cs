/*
 * Declares an internal class with only an empty public constructor.
 */
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Drawing.Figure
{
    class FigureFactory
    {
        public FigureFactory()
        {
        }
       
    }
}
