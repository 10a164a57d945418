namespace ParatiePlus.Drawing.Util
{
    /// <summary>
    /// Enumerator that describes the state of a figure.
    /// </summary>
    public enum FigureModeEnum
    {
        DEFAULT,
        EDIT,
        FLYING,
        VIEW
    }
}
