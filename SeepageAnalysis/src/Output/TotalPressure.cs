/*
 * Holds a list of pressure values in Pressures, created empty; it has the same shape as the
 * excess-pressure container.
 */
using System.Collections.Generic;

namespace SeepageAnalysis.Output
{
    public class TotalPressure
    {
        public TotalPressure()
        {
            Pressures = new List<ParatiePlusModel.Model.PhysicalQuantities.PhysicalPressure>();
        }
        public List<ParatiePlusModel.Model.PhysicalQuantities.PhysicalPressure> Pressures { get; set; }
    }
}
