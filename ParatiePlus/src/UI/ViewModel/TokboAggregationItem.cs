namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// One entry of the aggregation picker of the telemetry chart: the aggregation and the text
    /// shown for it.
    /// </summary>
    public class TokboAggregationItem
    {
        public TokboAggregation Value { get; set; }
        public string DisplayText { get; set; }
    }
}
