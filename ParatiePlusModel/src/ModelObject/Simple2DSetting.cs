/*
 * Four display flags; as a SpringData2DEntity, this type also inherits its own Setting property.
 */
namespace ParatiePlusModel.Model.ModelObject
{
    public class Simple2DSetting : SpringData2DEntity
    {
        public bool VisibleGriglia { get; set; }
        public bool VisiblePuntoni { get; set; }
        public bool VisiblePoligono { get; set; }
        public bool VisibleHandle { get; set; }
    }
}
