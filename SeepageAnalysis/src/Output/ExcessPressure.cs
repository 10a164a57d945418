/*
 * Wraps a list of pressure values; Pressures is created empty, so callers can add without checking
 * for null.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;

namespace SeepageAnalysis.Output
{
    public class ExcessPressure
    {
        public ExcessPressure() 
        {
            Pressures = new List<PhysicalPressure>();
        }
        public List<PhysicalPressure> Pressures { get; set; }
    }
}
