namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// One plotted point in screen coordinates. It holds no physical values, only their positions
    /// on the screen.
    /// </summary>
    public class GraphFunctionValue
    {
        /// <summary>
        /// Gets or sets the location of the point on the abscissa-direction (x-direction) of the screen based on a given value of the physical quantity.
        /// </summary>
        public double ScreenX { get; set; }

        /// <summary>
        /// Gets or sets the location of the point on the ordinate-direction (y-direction) of the screen based on a given value of the physical quantity.
        /// </summary>
        public double ScreenY { get; set; }

        /// <summary>
        /// Default Constructor
        /// </summary>
        public GraphFunctionValue()
        { }

        /// <summary>
        /// Takes values that are already screen positions. No scaling from the physical quantity is
        /// done here.
        /// </summary>
        public GraphFunctionValue(double screenX, double screenY)
        {
            ScreenX = screenX;
            ScreenY = screenY;
        }
    }
}
