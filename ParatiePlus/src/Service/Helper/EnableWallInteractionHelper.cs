/*
 * Decides whether a design section's left and right walls can interact, returning the first
 * failing condition as a result value, or Ok if every check passes. The checks run in a fixed
 * order: the section itself, then that both walls exist and are enabled, then a wall element for
 * each placement in the structural list, then that their coordinates are present, and finally that
 * those coordinates match.
 */
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Linq;

namespace ParatiePlus.Service.Helper
{
    public static class EnableWallInteractionHelper
    {
        public static EnableWallInteractionCheckResult Check(DesignSection designSection)
        {
            if (designSection is null)
                return EnableWallInteractionCheckResult.DesignSectionIsNull;

            if (designSection.WallLeft == null || designSection.WallRight == null)
                return EnableWallInteractionCheckResult.WallMissing;
            if (!designSection.WallLeft.IsEnabled || !designSection.WallRight.IsEnabled)
                return EnableWallInteractionCheckResult.WallDisabled;
            if (designSection.StructuralElementList == null)
                return EnableWallInteractionCheckResult.WallElementMissing;

            // Only the first WallElement for each placement counts, and any further ones are
            // ignored.
            var leftElement = designSection.StructuralElementList
                .OfType<WallElement>()
                .FirstOrDefault(w => w.Wall != null && w.Wall.WallPlacement == ParatiePlusModel.Model.WallPlacementEnum.LEFT);
            var rightElement = designSection.StructuralElementList
                .OfType<WallElement>()
                .FirstOrDefault(w => w.Wall != null && w.Wall.WallPlacement == ParatiePlusModel.Model.WallPlacementEnum.RIGHT);

            if (leftElement == null || rightElement == null)
                return EnableWallInteractionCheckResult.WallElementMissing;

            // These null-conditional checks catch both a missing quantity and a quantity with no
            // value, so the reads below cannot throw.
            if (leftElement.Z?.Value == null || rightElement.Z?.Value == null || leftElement.ZMin?.Value == null || rightElement.ZMin?.Value == null)
                return EnableWallInteractionCheckResult.WallCoordinatesMissing;

            double zLeft = leftElement.Z.Value.Value;
            double zRight = rightElement.Z.Value.Value;
            double xmaxLeft = leftElement.ZMin.Value.Value;
            double xminRight = rightElement.ZMin.Value.Value;

            // The comparison uses exact double equality, so a Z of 5.0 against 5.0000001 counts as
            // different.
            if (zLeft != zRight || xmaxLeft != xminRight)
                return EnableWallInteractionCheckResult.WallCoordinatesDifferent;

            return EnableWallInteractionCheckResult.Ok;
        }
    }
}
