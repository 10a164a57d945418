/*
 * Defines two enums of interaction modes: StateEnum for drawing, measuring, picking and selection
 * tools, and StateEnumSpring for polygon, strut, wall-point, DXF-import and element-removal modes.
 */
namespace ParatiePlus.Service.Core.Impl
{
    public enum StateEnum
    {
        FREE,
        DRAW_SOIL_LAYER,
        DRAW_LENS,
        DRAW_LONGITUDINAL_REINFORCEMENT,
        SELECTION,
        DRAW_WATER_LINE,
        DRAW_SLOPE_ANALYSIS_SURFACE,
        PICK_PRESSURE_INSPECTOR,
        DRAW_MEASURE,
        DRAW_HORIZONTAL_MEASURE,
        DRAW_VERTICAL_MEASURE,
        DRAW_LEADER,
    }

    public enum StateEnumSpring
    {        
        INITIALIZE,
        DRAW_POLYGON,
        EDIT_POLYGON,
        INSERT_STRUT,
        POINTS_WALL,
        IMPORT_DXF,
        REMOVE_ELEMENT,
        WALL_RED,        
    }
}
