namespace VerificationModule.Output
{
    /// <summary>
    /// One bond segment of a tieback, given by its start and end points in the X-Z plane. Nothing
    /// ties alfa to these end points, so whoever fills this object must keep the inclination and
    /// coordinates consistent.
    /// </summary>
    public class BondSegmentTieback
    {
        #region Public Properties
        /// <summary>
        /// Segment Bond start X Position
        /// </summary>
        public double xStartPointBond {  get; set; }
        /// <summary>
        /// Segment Bond start Z Position
        /// </summary>
        public double zStartPointBond {  get; set; }
        /// <summary>
        /// Segment Bond end X Position
        /// </summary>
        public double xEndPointBond { get; set; }
        /// <summary>
        /// Segment Bond end Z Position
        /// </summary>
        public double zEndPointBond { get; set; }
        /// <summary>
        /// Soil Layer Name
        /// </summary>
        public string? SoilLayerName { get; set; }
        /// <summary>
        /// Segment Bond inclination (in rad)
        /// </summary>
        public double alfa { get; set; }
        /// <summary>
        /// Segment lateral friction (in kN/m²)
        /// </summary>
        public double qskin { get; set; }
        #endregion
    }
}
