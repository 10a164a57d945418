/*
 * Collects one analysis output: contour pressures, arrows and iso-curves as empty lists, and a
 * mesh that stays null until assigned.
 */
using System.Collections.Generic;

namespace SeepageAnalysis.Output
{
    public class SeepageResult
    {
        public int countId;
        /// <summary>
        /// Shared by all instances and incremented per construction, so countId numbers results 1,
        /// 2, 3… across the process.
        /// </summary>
        private static int count = 0;
        public SeepageResult()
        {
            count++;
            this.countId = count;
            this.ContourPressures = new List<ContourPressure>();
            this.Arrows = new List<Arrow>();
            this.IsoCurves = new List<IsoCurve>();
            Mesh = null;
        }
        public List<ContourPressure> ContourPressures { get; set; }
        public List<Arrow> Arrows { get; set; }
        public List<IsoCurve> IsoCurves { get; set; }
        public MeshResult Mesh { get; set; }

    }
}
