namespace ParatiePlusModel.Model;

/// <summary>
/// Contains global information used by the program.
/// Not that his class will be ignored when comparing between to instance of ParatiePlusModel
/// </summary>
public class Environment
{
    /// <summary>
    /// Static and so shared by the whole process, not per model instance.
    /// </summary>
    public static UomSystemEnum CurrentUomSystem { get; set; }
    /// <summary>
    /// Null until a previous unit system has been recorded.
    /// </summary>
    public static UomSystemEnum? PreviousUomSystem { get; set; } = null;
    public override string ToString()
    {
        return string.Empty
            + "[Environment -"
            + " CurrentUomSystem:" + CurrentUomSystem.ToString()
            + " obj:" + base.ToString()
            + "]";
    }
}
