/*
 * Value-type containers that describe one 2D spring drawing: a name, string properties, visibility
 * flags, lists of lines, polyline segments, polygon points and texts, handle and retaining point
 * lists, and a color. They are structs, but most members are List references. Copying an entity
 * therefore copies only the references, and both copies share the same lists. A default instance
 * has every list null.
 */
using System.Collections.Generic;
using System.Drawing;
using Color = System.Drawing.Color;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// struttura da far corrispondere esattamente a [SpringData2DEntity] e creare una separazione fra oggetti che risiedono nella libreria utente e quelli che risiedono in quella dell'applicazione
    /// </summary>
    public struct SpringData2DEntityTO
    {
        public string Name { get; set; }

        public List<string> Properties { get; set; }

        public Simple2DSettingTO Setting { get; set; }

        /// <summary>
        /// The list names do not match their element types: listLineePoligono holds polyline
        /// segments, and listPointPoligono holds polygon entries that each wrap one point.
        /// </summary>
        public List<Simple2DPolilineTO> listLineePoligono { get; set; }

        public List<Simple2DPolygonTO> listPointPoligono { get; set; }

        public List<Simple2DLineTO> listLineeGriglia { get; set; }

        public List<Simple2DTextTO> listTextGriglia { get; set; }

        public List<Simple2DLineTO> listLineePuntoni { get; set; }

        /// <summary>
        /// System.Drawing.Point uses integer coordinates, so handle and retaining positions have no
        /// fractional part.
        /// </summary>
        public List<Point> ListaHandle { get; set; }

        public List<Point> PuntiDiRitegno { get; set; }

        public Color Color { get; set; }
    }

    public struct Simple2DLineTO
    {
        public Point Start { get; set; }
        public Point End { get; set; }
    }

    public struct Simple2DPolilineTO
    {
        public Point Start { get; set; }
        public Point End { get; set; }

        public string NameSection { get; set; }
    }

    public struct Simple2DPolygonTO
    {
        public Point pointPoly { get; set; }
    }

    public struct Simple2DTextTO
    {
        public string Text { get; set; }

        public double Size { get; set; }

        public double Set { get; set; }

        public double Top { get; set; }
    }

    public struct Simple2DSettingTO
    {
        public bool VisibleGriglia { get; set; }

        public bool VisiblePuntoni { get; set; }

        public bool VisiblePoligono { get; set; }

        public bool VisibleHandle { get; set; }
    }
}
