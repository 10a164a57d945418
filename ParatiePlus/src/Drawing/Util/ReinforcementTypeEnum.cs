/*
 * Enumerates three reinforcement kinds: left rebar, right rebar and generic rebar.
 */
namespace ParatiePlus.Drawing.Util
{
    public enum ReinforcementTypeEnum
    {
        LEFT_REBAR,
        RIGHT_REBAR,
        GENERIC_REBAR
    }
}
