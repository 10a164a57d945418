namespace SlopeStabilityModule.Engine
{
    /// <summary>
    /// The slope stability engine as ParatiePlus holds it. SlopeStabilityEngine implements it; its members are static, so the
    /// interface declares none.
    /// </summary>
    public interface ISlopeStabilityEngine
    {
    }
}
