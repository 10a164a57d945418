/*
 * Outcome of a wall-interaction enable check: Ok, or a named reason it fails.
 */
namespace ParatiePlus.Service.Helper
{
    public enum EnableWallInteractionCheckResult
    {
        Ok,
        DesignSectionIsNull,
        WallMissing,
        WallDisabled,
        WallElementMissing,
        WallCoordinatesMissing,
        WallCoordinatesDifferent
    }
}
