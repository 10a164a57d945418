/*
 * Defines what every load on a wall exposes: a read-write name, the Wall it refers to and an
 * elevation held as a PhysicalLength.
 */
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model.ModelObject
{
    /// <summary>
    /// Interface for load classes
    /// </summary>
    public interface IBaseLoadOnWall
    {
        string Name
        {
            get;
            set;
        }

        Wall Wall
        {
            get;
            set;
        }

        PhysicalLength Elevation
        {
            get;
            set;
        }
    }
}
