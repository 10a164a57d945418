/*
 * Base drawing entity of the 2D sketch types. It groups a name, property strings, a Setting, lists
 * of lines, polylines and polygon points, restraint points and a color. None of the lists is
 * created here, so each stays null until assigned.
 */
using System.Collections.Generic;
using System.Drawing;

namespace ParatiePlusModel.Model.ModelObject
{
    public class SpringData2DEntity : BaseModelObject
    {
        public string Name { get; set; }
        public List<string> Properties { get; set; }
        public Simple2DSetting Setting { get; set; }
        public List<Simple2DLine> listLineePuntoni { get; set; }
        public List<Simple2DPoliline> listLineePoligono { get; set; }
        public List<Simple2DPolygon> listPointPoligono { get; set; }
        public List<Point> PuntiDiRitegno { get; set; }
        public System.Drawing.Color Color { get; set; }

    }
}
