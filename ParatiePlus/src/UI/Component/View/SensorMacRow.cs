namespace ParatiePlus.UI.Component.View
{
    /// <summary>
    /// One sensor of a tieback in the sensor list of the tieback dialog, identified by its MAC
    /// address.
    /// </summary>
    public class SensorMacRow
    {
        public string MacAddress { get; set; }
    }
}
