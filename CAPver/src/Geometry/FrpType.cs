namespace CAPver.Geometry
{
    /// <summary>
    /// Classical orientation for shear fiber reinforced polymer
    /// </summary>
    public enum FrpType
    {
        /// <summary>
        /// Based on Construction rules
        /// </summary>
        QUADRIAXIAL, //ruota di 45° in 45°
        /// <summary>
        /// Based on Construction rules
        /// </summary>
        BIAXIAL,//ruota di 45° in 45°
        /// <summary>
        /// At 90 degrees
        /// </summary>
        VERTICAL,//90°
        /// <summary>
        /// At 0 degrees
        /// </summary>
        HORIZONTAL,//0°
        /// <summary>
        /// Free to choose inclination
        /// </summary>
        FREEORIENTATION
    }
}
