namespace ParatieAnalysis.Input
{
    /// <summary>
    /// An input element written inside a STEP..ENDSTEP block; it renders itself as one line.
    /// </summary>
    public interface IBaseStageElement : IBaseElement
    {
    }
}
