// Stand-in for netDxf: reads an ASCII DXF file's layers, blocks, lines and lightweight polylines (the
// entities ParatiePlus's DXF imports read); only the types and members ParatiePlus uses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using netDxf.Blocks;
using netDxf.Entities;
using netDxf.Tables;

namespace netDxf
{
    /// <summary>
    /// Only the reader builds these values here. netDxf's Vector2 has a public constructor and
    /// settable X and Y, which this stub leaves read-only.
    /// </summary>
    public struct Vector2
    {
        internal Vector2(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }

        public double Y { get; }
    }

    public struct Vector3
    {
        internal Vector3(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }
    }

    /// <summary>A colour of the AutoCAD Color Index (group 62), or a true colour (group 420).</summary>
    public class AciColor
    {
        /// <summary>
        /// netDxf's public AciColor constructor throws for an index outside 1 to 255. This one
        /// takes the absolute value instead, and gives white (255, 255, 255) to 0 and to any index
        /// above 255.
        /// </summary>
        internal AciColor(short index)
        {
            index = Math.Abs(index);
            if (index >= 1 && index <= 9)
            {
                int[] basic = { 0xFF0000, 0xFFFF00, 0x00FF00, 0x00FFFF, 0x0000FF, 0xFF00FF, 0xFFFFFF, 0x808080, 0xC0C0C0 };
                SetRgb(basic[index - 1]);
            }
            else if (index >= 10 && index <= 249)
            {
                // 24 hues 15 degrees apart; in each hue five values, each fully and half saturated.
                double value = new[] { 255, 204, 153, 127, 76 }[(index % 10) / 2] / 255.0;
                double minimum = index % 2 == 0 ? 0 : value / 2;
                double hue = (index / 10 - 1) * 15 / 60.0;
                double Channel(double offset)
                {
                    double h = (hue + offset) % 6;
                    double k = Math.Max(0, Math.Min(1, Math.Min(h, 4 - h)));
                    return 255 * (minimum + (value - minimum) * k);
                }
                R = (byte)Math.Round(Channel(2));
                G = (byte)Math.Round(Channel(0));
                B = (byte)Math.Round(Channel(4));
            }
            else if (index >= 250 && index <= 255)
            {
                byte gray = (byte)new[] { 51, 91, 132, 173, 214, 255 }[index - 250];
                R = G = B = gray;
            }
            else
            {
                R = G = B = 255;
            }
        }

        internal AciColor(int trueColor)
        {
            SetRgb(trueColor);
        }

        public byte R { get; private set; }

        public byte G { get; private set; }

        public byte B { get; private set; }

        private void SetRgb(int rgb)
        {
            R = (byte)(rgb >> 16);
            G = (byte)(rgb >> 8);
            B = (byte)rgb;
        }
    }

    /// <summary>A DXF drawing read from an ASCII DXF file.</summary>
    public class DxfDocument
    {
        private readonly Dictionary<string, Layer> layers = new Dictionary<string, Layer>(StringComparer.OrdinalIgnoreCase);
        private readonly List<Block> blocks = new List<Block>();
        private readonly List<EntityObject> entities = new List<EntityObject>();

        /// <summary>The blocks of the BLOCKS section, and "*Model_Space" holding the drawing's entities.</summary>
        public IEnumerable<Block> Blocks => blocks;

        /// <summary>The lightweight polylines of the drawing (ENTITIES section).</summary>
        public IEnumerable<LwPolyline> LwPolylines => entities.OfType<LwPolyline>();

        public static DxfDocument Load(string file)
        {
            var document = new DxfDocument();
            document.Read(File.ReadAllLines(file));
            return document;
        }

        private Layer GetLayer(string name)
        {
            if (!layers.TryGetValue(name, out Layer layer))
            {
                layer = new Layer(name) { Color = new AciColor((short)7) };
                layers.Add(name, layer);
            }
            return layer;
        }

        private Block GetBlock(string name)
        {
            Block block = blocks.FirstOrDefault(b => string.Equals(b.Name, name, StringComparison.OrdinalIgnoreCase));
            if (block == null)
            {
                block = new Block(name);
                blocks.Add(block);
            }
            return block;
        }

        private void Read(string[] lines)
        {
            // The file is a list of (group code, value) pairs.
            var pairs = new List<(int Code, string Value)>();
            for (int i = 0; i + 1 < lines.Length; i += 2)
            {
                pairs.Add((int.Parse(lines[i].Trim(), CultureInfo.InvariantCulture), lines[i + 1].Trim()));
            }

            string section = null;
            Block block = null;
            for (int i = 0; i < pairs.Count; i++)
            {
                if (pairs[i].Code != 0)
                {
                    continue;
                }
                // The group codes of this object, up to the next 0 group.
                int end = i + 1;
                while (end < pairs.Count && pairs[end].Code != 0)
                {
                    end++;
                }
                var codes = pairs.Skip(i + 1).Take(end - i - 1).ToList();
                string Value(int code) => codes.FirstOrDefault(p => p.Code == code).Value;
                double Number(int code) => double.Parse(Value(code) ?? "0", CultureInfo.InvariantCulture);

                // Every other object, such as circles, arcs, old-style polylines and block
                // inserts, is skipped here, while netDxf reads them all.
                switch (pairs[i].Value)
                {
                    case "SECTION":
                        section = Value(2);
                        break;
                    case "ENDSEC":
                        section = null;
                        break;
                    case "BLOCK" when section == "BLOCKS":
                        block = GetBlock(Value(2));
                        break;
                    case "ENDBLK":
                        block = null;
                        break;
                    case "LAYER" when section == "TABLES":
                        Layer layer = GetLayer(Value(2));
                        layer.Color = Value(420) != null
                            ? new AciColor(int.Parse(Value(420), CultureInfo.InvariantCulture))
                            : new AciColor(short.Parse(Value(62) ?? "7", CultureInfo.InvariantCulture));
                        break;
                    case "LINE" when section == "ENTITIES" || block != null:
                        Add(block, new Line
                        {
                            Layer = GetLayer(Value(8) ?? "0"),
                            StartPoint = new Vector3(Number(10), Number(20), Number(30)),
                            EndPoint = new Vector3(Number(11), Number(21), Number(31)),
                        });
                        break;
                    case "LWPOLYLINE" when section == "ENTITIES" || block != null:
                        var polyline = new LwPolyline { Layer = GetLayer(Value(8) ?? "0") };
                        for (int k = 0; k < codes.Count; k++)
                        {
                            // Each vertex is a 10 group followed by its 20 group.
                            if (codes[k].Code == 10 && k + 1 < codes.Count && codes[k + 1].Code == 20)
                            {
                                polyline.Vertexes.Add(new LwPolylineVertex(new Vector2(
                                    double.Parse(codes[k].Value, CultureInfo.InvariantCulture),
                                    double.Parse(codes[k + 1].Value, CultureInfo.InvariantCulture))));
                            }
                        }
                        Add(block, polyline);
                        break;
                }
                i = end - 1;
            }
        }

        private void Add(Block block, EntityObject entity)
        {
            if (block == null)
            {
                entities.Add(entity);
                // *Model_Space is made only when the first entity outside a block is added, so a
                // drawing without such an entity has no *Model_Space block. netDxf's block
                // collection always holds *Model_Space and *Paper_Space.
                block = GetBlock("*Model_Space");
            }
            block.Entities.Add(entity);
        }
    }
}

namespace netDxf.Tables
{
    public class Layer
    {
        internal Layer(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public AciColor Color { get; internal set; }
    }
}

namespace netDxf.Blocks
{
    public class Block
    {
        internal Block(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public List<EntityObject> Entities { get; } = new List<EntityObject>();
    }
}

namespace netDxf.Entities
{
    public abstract class EntityObject
    {
        public Layer Layer { get; internal set; }
    }

    public class Line : EntityObject
    {
        public Vector3 StartPoint { get; internal set; }

        public Vector3 EndPoint { get; internal set; }
    }

    /// <summary>
    /// Only a vertex's position is kept. Bulges (42), widths and the polyline's closed flag (70),
    /// which netDxf keeps, are dropped.
    /// </summary>
    public class LwPolylineVertex
    {
        internal LwPolylineVertex(Vector2 position)
        {
            Position = position;
        }

        public Vector2 Position { get; }
    }

    public class LwPolyline : EntityObject
    {
        public List<LwPolylineVertex> Vertexes { get; } = new List<LwPolylineVertex>();
    }
}
