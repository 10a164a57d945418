// Stand-in for steelw.exe, the verification program of steel elements that VerificationModule's SteelworldEngine starts in the
// job folder as "steelw stwdl <password>". It is a plain stand-in and computes nothing of the verification: it
// reads the input file (stwdl.stw) and the action file that it names, and writes the XML and report files named by
// its CHECK command (stwdl.xml, stwdl.ext) with the elements, load cases and stations of that input. Every ratio
// and capacity, which only steelw computes, is zero.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Steelw
{
    /// <summary>An element of the input: its length, its load cases and the positions of its stations (input length unit).</summary>
    internal class Element
    {
        public string Name;
        public double Length;
        public string Load;
        public string Family = "*";
        public List<int> Cases = new List<int>();
        public List<double> Stations = new List<double>();
    }

    public static class Program
    {
        private const string NotComputed = "not computed (steelw stand-in)";
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static int Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "stwdl";
            string actionFile = null;
            string xmlFile = prefix + ".xml";
            string reportFile = prefix + ".ext";
            double metres = 1;
            var elements = new List<Element>();
            // Distributed loads by name: their load cases and number of points.
            var loads = new Dictionary<string, KeyValuePair<List<int>, int>>();
            // Code and load case range of each CHECK, by its element set ("*" or a family).
            var codes = new Dictionary<string, string>();
            var ranges = new Dictionary<string, string>();
            string command = string.Empty, check = "*";

            foreach (string line in File.ReadAllLines(prefix + ".stw"))
            {
                string text = line.Trim();
                if (text.Length == 0 || text.StartsWith("*"))
                {
                    continue;
                }
                // A row that does not start with KEY= begins a new command; the others go on with the last one.
                if (!Regex.IsMatch(text, @"^\w+\s*="))
                {
                    command = text.Split(' ')[0].ToUpperInvariant();
                }
                var values = new Dictionary<string, string>();
                foreach (Match m in Regex.Matches(text, @"(\w+)\s*=\s*('[^']*'|[^,\s]+)"))
                {
                    values[m.Groups[1].Value.ToUpperInvariant()] = m.Groups[2].Value.Trim('\'');
                }
                string value;
                switch (command)
                {
                    case "FILE": actionFile = values.TryGetValue("ACTIONS", out value) ? value : actionFile; break;
                    case "UNITS": metres = Metres(values["L"]); break;
                    case "ELEMEN":
                        if (values.TryGetValue("NAME", out value))
                        {
                            elements.Add(new Element { Name = value });
                        }
                        if (values.TryGetValue("LENGTH", out value))
                        {
                            elements.Last().Length = Number(value);
                        }
                        if (values.TryGetValue("DLOAD", out value))
                        {
                            elements.Last().Load = value;
                        }
                        break;
                    case "DLOAD":
                        var load = loads.TryGetValue(values["NAME"], out var known) ? known : new KeyValuePair<List<int>, int>(new List<int>(), int.Parse(values["NPTS"], Inv));
                        load.Key.Add(int.Parse(values["LOAD"], Inv));
                        loads[values["NAME"]] = load;
                        break;
                    case "INCLUDE":
                        if (values.TryGetValue("FAMILY", out value) && values.TryGetValue("ELEMENTS", out string name))
                        {
                            elements.Where(e => e.Name == name).ToList().ForEach(e => e.Family = value);
                        }
                        break;
                    case "CHECK":
                        if (values.TryGetValue("FAMILY", out value) || values.TryGetValue("ELEM", out value))
                        {
                            check = value;
                            codes[check] = ranges[check] = string.Empty;
                        }
                        xmlFile = values.TryGetValue("XML", out value) ? value : xmlFile;
                        reportFile = values.TryGetValue("OUT", out value) ? value : reportFile;
                        codes[check] = values.TryGetValue("CODE", out value) ? value : codes[check];
                        ranges[check] = values.TryGetValue("LCASE1", out value) ? value : ranges[check];
                        ranges[check] += values.TryGetValue("LCASE2", out value) ? " " + value : string.Empty;
                        break;
                }
            }

            // The action file of the walls: an ELEM row (element name, load case) and then one row per station
            // whose last column is its distance from the top (-1 for the bottom end).
            Element current = null;
            foreach (string line in actionFile != null && File.Exists(actionFile) ? File.ReadAllLines(actionFile) : new string[0])
            {
                string[] t = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (t.Length >= 3 && t[0] == "ELEM")
                {
                    current = elements.FirstOrDefault(e => e.Name == t[1]);
                    if (current != null && !current.Cases.Contains(int.Parse(t[2], Inv)))
                    {
                        current.Cases.Add(int.Parse(t[2], Inv));
                    }
                }
                else if (current != null && t.Length >= 8 && !t[0].StartsWith("*"))
                {
                    double position = Number(t[7]) < 0 ? current.Length : Number(t[7]);
                    if (!current.Stations.Contains(position))
                    {
                        current.Stations.Add(position);
                    }
                }
            }
            // Walers and trusses: the load cases of their distributed load, at its points along the element.
            foreach (Element e in elements.Where(e => e.Load != null && loads.ContainsKey(e.Load)))
            {
                e.Cases.AddRange(loads[e.Load].Key.Distinct().Where(lc => !e.Cases.Contains(lc)));
                int npts = Math.Max(2, loads[e.Load].Value);
                e.Stations.AddRange(Enumerable.Range(0, npts).Select(i => e.Length * i / (npts - 1)));
            }

            // One check per element that has load cases; positions in mm.
            var result = new XElement("steelworld", elements.Where(e => e.Cases.Count > 0).Select(e =>
            {
                string set = codes.ContainsKey(e.Family) ? e.Family : "*";
                return new XElement("check",
                    new XElement("code", codes.TryGetValue(set, out string code) ? code : string.Empty),
                    new XElement("lcase_from_to", ranges.TryGetValue(set, out string range) ? range : string.Empty),
                    new XElement("element", new XAttribute("name", e.Name), e.Cases.Select(lc =>
                        new XElement("case", new XAttribute("number", lc), new XElement("subcase", new XAttribute("number", 1),
                            e.Stations.Select(z => new XElement("section", new XAttribute("zsez", Millimetres(z, metres)),
                                new XElement("report", NotComputed),
                                new XElement("ratio", new XAttribute("record_type", "ratio1"), new XElement("sum", 0)),
                                new XElement("ratio", new XAttribute("record_type", "ratio5"), new XElement("ratioVT", 0), new XElement("ratioNM", 0)),
                                new XElement("capacity", new XAttribute("type", "axial_and_bending"), new XElement("N", 0), new XElement("My", 0), new XElement("Mz", 0)),
                                new XElement("capacity", new XAttribute("type", "shear_and_torsion"), new XElement("Vy", 0), new XElement("Vz", 0), new XElement("T", 0)))),
                            new XElement("span", new XAttribute("zstart", 0), new XAttribute("zend", Millimetres(e.Length, metres)),
                                new XElement("report", NotComputed),
                                new XElement("ratio", new XAttribute("record_type", "ratio2"), new XElement("sum", 0)),
                                new XElement("ratio", new XAttribute("record_type", "ratio3"), new XElement("sum", 0)),
                                new XElement("slenderness", new XElement("y-bending", 0), new XElement("z-bending", 0), new XElement("lateral", 0))))))));
            }));
            using (var writer = new StreamWriter(xmlFile, false, new UTF8Encoding(false)))
            {
                new XDocument(new XDeclaration("1.0", "utf-8", null), result).Save(writer);
            }

            var report = new StringBuilder();
            report.AppendLine("steelw stand-in: no verification is computed; every ratio and capacity below is zero.");
            foreach (Element e in elements)
            {
                report.AppendLine();
                report.AppendLine("ELEMENT " + e.Name + "   length " + e.Length.ToString(Inv) + "   load cases " + string.Join(" ", e.Cases));
                report.AppendLine("  stations " + string.Join(" ", e.Stations.Select(z => z.ToString(Inv))) + "   ratio 0");
            }
            File.WriteAllText(reportFile, report.ToString(), new UTF8Encoding(false));
            return 0;
        }

        /// <summary>How many metres one unit of the input's length unit is.</summary>
        private static double Metres(string unit)
        {
            switch (unit)
            {
                case "cm": return 0.01;
                case "in": return 0.0254;
                case "ft": return 0.3048;
                default: return 1;
            }
        }

        private static string Millimetres(double length, double metres)
        {
            return (length * metres * 1000).ToString("R", Inv);
        }

        private static double Number(string text)
        {
            return double.Parse(text, NumberStyles.Float, Inv);
        }
    }
}
