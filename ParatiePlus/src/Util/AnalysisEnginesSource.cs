/*
 * List pre-filled with three analysis engine values, in the order PARATIE, SEEPAGE,
 * SLOPE_STABILITY. Any exception while adding them is swallowed.
 */
namespace ParatiePlus.Util
{
    using System.Collections.Generic;
    using ParatiePlus.Service.Engine;

    public class AnalysisEnginesSource : List<AnalysisEnginesEnum>
    {
        public AnalysisEnginesSource()
        {
            try
            {
                this.Add(AnalysisEnginesEnum.PARATIE);
                this.Add(AnalysisEnginesEnum.SEEPAGE);
                this.Add(AnalysisEnginesEnum.SLOPE_STABILITY);
            }
            catch
            {
                // nessuna azione
            }
        }
    }
}
