// Stand-in for the seepage solver xfinest.exe, which is not here. seep's Mesh.seepage starts it beside seep.dll as
// "xfinest seepage PWD=<password>" in the job folder. It computes nothing of the seepage: it reads the nodes and the
// elements of <job>.inp and writes them to <job>.fls, the file the stand-in xgraph.dll reads, with every solved value
// (total pressure, excess pressure, nodal flow) zero and no isocurves or flow arrows. When it can't read the input it
// writes the reason to <job>.jou instead, which seep shows. The password is not read.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace XFinest
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string job = args.Length > 0 ? args[0] : "seepage";
            try
            {
                var nodes = new List<double[]>();
                var elements = new List<List<int>>();
                List<int> element = null;
                foreach (string line in File.ReadLines(job + ".inp"))
                {
                    Match m;
                    if ((m = Regex.Match(line, @"^node=(\d+) y=(\S+) z=(\S+)")).Success)
                    {
                        if (int.Parse(m.Groups[1].Value) != nodes.Count + 1)
                            throw new InvalidDataException("node " + m.Groups[1].Value + " out of order");
                        nodes.Add(new[] { double.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture), double.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture) });
                    }
                    else if (line.StartsWith("elem="))
                    {
                        // The spring elements (drains) are not elements of the mesh.
                        element = line.Contains("type=iso2d") ? new List<int>() : null;
                        if (element != null)
                            elements.Add(element);
                    }
                    else if (element != null && line.StartsWith("\t"))
                    {
                        element.AddRange(Regex.Matches(line, @"n\d=(\d+)").Select(n => int.Parse(n.Groups[1].Value)));
                    }
                }
                if (nodes.Count == 0 || elements.Count == 0)
                    throw new InvalidDataException("no nodes or no elements");
                int nn = elements[0].Count;
                foreach (List<int> e in elements)
                {
                    if (e.Count != nn || e.Any(n => n < 1 || n > nodes.Count))
                        throw new InvalidDataException("element " + (elements.IndexOf(e) + 1) + " has wrong nodes");
                }

                using (var w = new StreamWriter(job + ".fls"))
                {
                    w.WriteLine(job + ".fls: the nodes and elements of " + job + ".inp; nothing solved, every value zero");
                    w.WriteLine("nodes " + nodes.Count);
                    for (int i = 0; i < nodes.Count; i++)
                        w.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1:R} {2:R} 0 0 0", i + 1, nodes[i][0], nodes[i][1]));
                    w.WriteLine("elements " + elements.Count + " " + nn);
                    for (int i = 0; i < elements.Count; i++)
                        w.WriteLine((i + 1) + " " + string.Join(" ", elements[i]));
                    w.WriteLine("isocurves 0 0");
                    w.WriteLine("arrows 0");
                }
                return 0;
            }
            catch (Exception ex)
            {
                File.WriteAllText(job + ".jou", "xfinest: cannot read " + job + ".inp: " + ex.Message + Environment.NewLine);
                return 1;
            }
        }
    }
}
