namespace ParatiePlus.Drawing.Figure
{
    /// <summary>
    /// Positions in a figure's ShapeList used by the context menus: the main shape of a wall
    /// surcharge or line load, and the panel shape of a wall element, are both the first shape.
    /// </summary>
    public static class ShapeListEnum
    {
        public const int MainShape = 0;
        public const int PanelShape = 0;
    }
}
