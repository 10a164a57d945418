namespace SlopeStabilityModule.Engine
{
    /// <summary>
    /// The slope stability engine as 004 holds it. SlopeStabilityEngine implements it; its members are static, so the
    /// interface declares none.
    /// </summary>
    public interface ISlopeStabilityEngine
    {
    }
}
