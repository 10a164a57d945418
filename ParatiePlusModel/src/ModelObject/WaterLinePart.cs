/*
 * A water line segment model object that holds an elevation and a part type; the id constructor
 * chains to the parameterless one and then sets Id.
 */
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model.ModelObject
{
    public class WaterLinePart : BaseModelObject
    {
        public WaterLinePart() : base() { 
        }

        public WaterLinePart(int id) : this() {
            this.Id = id;
        }

        public WaterLinePart(WaterLinePart waterLinePart)
        {
        }
        
        public PhysicalLength Elevation { get; set; }

        public WaterLinePartTypeEnum WaterLinePartType { get; set; }
    }
}
