namespace ParatieAnalysis.Input
{
    /// <summary>
    /// A property line written inside a soil layer LDATA..ENDL block; it renders itself as one line.
    /// </summary>
    public interface IBaseSoilLayerPropertyElement : IBaseElement
    {
    }
}
