/*
 * Code-behind for a WPF window. On construction it hands itself to its view model and initializes
 * it, and it asks the view model to update coordinates whenever a coordinate text box loses focus.
 * A button runs a timed, self-contained simulation: it synthesizes 140 result sets of 900 string
 * rows, keeps only soil-result sets, and turns each row into per-type lists of Z/value pairs using
 * reflection. Where a matching previous-stage set exists, it subtracts that set's values, then
 * reduces each numeric type to a maximum across all sets. Finally it compares random tuples
 * against an envelope list and reports the maxima, the envelope flag and the elapsed time in a
 * message box.
 */
using ParatiePlus.UI.ViewModel;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;

namespace ParatiePlus.UI.View
{
    public partial class ProjectInfoView : System.Windows.Window
    {
        public ProjectInfoView()
        {
            // The DataContext is cast to ProjectInfoViewModel, so it must already be that type
            // once the markup has loaded. View is assigned before init() runs, so init() sees the
            // window reference already set.
            InitializeComponent();
            ((ProjectInfoViewModel)this.DataContext).View = this;
            ((ProjectInfoViewModel)this.DataContext).init();
        }
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Update coordinates when a coordinate TextBox loses focus
            ((ProjectInfoViewModel)this.DataContext).UpdateCoordinates();
        }

        private void TestLoopsButton_Click(object sender, RoutedEventArgs e)
        {
            RunNestedLoops();
        }

        private void RunNestedLoops()
        {
            // Started before the data is synthesized, so the reported time covers both building
            // the data and processing it.
            var sw = Stopwatch.StartNew();

            // --- Configurable "heavy" sizes ---
            int numResultSets = 140;       // synthetic result sets
            int entriesPerSet = 900;       // entries per result set

            // --- Emulate ResultType & filters ---
            var allTypes = new[]
            {
        ResultType.SOIL_SIGMAV, ResultType.SOIL_SIGMAH, ResultType.SOIL_PORE,
        ResultType.SOIL_GRADIENT, ResultType.SOIL_USTAR, ResultType.SOIL_FORCE,
        ResultType.SOIL_EDISPL, ResultType.SOIL_STATE, ResultType.SOIL_KA,
        ResultType.SOIL_KP, ResultType.SOIL_COHESION, ResultType.SOIL_PEQ
    };
            var resultItems = allTypes.Select(t => Enum.GetName(typeof(ResultType), t)).ToArray();

            // --- Local helpers ---
            int StageToId(string stage) => int.Parse(stage.Split('-')[1]);
            // Throws if the text has no dash or the part after the first dash is not an integer,
            // just as StageToId does; "WALL-2" gives 2.
            int? WallNameToId(string wall) => int.Parse(wall.Split('-')[1]);
            // Only an exact case-insensitive "LEFT" or "RIGHT" is recognized; anything else
            // becomes UNKNOWN, and the main loop then skips that set.
            Side GroupToSide(string ann)
            {
                if (ann.Equals("LEFT", StringComparison.OrdinalIgnoreCase)) return Side.LEFT;
                if (ann.Equals("RIGHT", StringComparison.OrdinalIgnoreCase)) return Side.RIGHT;
                return Side.UNKNOWN;
            }

            string TranslateState(string bmg)
            {
                // The value is trimmed and lower-cased first, so "eLastic" becomes "ELASTIC". A
                // null input falls through to the default and gives "UNKNOWN".
                return bmg?.Trim().ToLowerInvariant() switch
                {
                    "elastic" => "ELASTIC",
                    "plastic" => "PLASTIC",
                    "yield" => "YIELD",
                    "unload" => "UNLOAD",
                    _ => "UNKNOWN"
                };
            }

            double ParseDouble(string bmh)
            {
                // Parses with the current culture, which is the same culture the synthetic values
                // were formatted with. Text that cannot be parsed counts as 0.
                return double.TryParse(bmh, NumberStyles.Float, CultureInfo.CurrentCulture, out var v) ? v : 0;
            }

            string GetUomForResultItem(string item, SimResultSet bmi)
            {
                // Example: item "SIGMAV" stays "SIGMAV". The entry item "sigma-v" has its dash
                // removed and becomes "Sigmav", which matches ignoring case and returns "kPa".
                var key = char.ToUpper(item[0]) + item[1..];
                foreach (var entry in bmi.Info.Entries)
                {
                    var normalized = char.ToUpper(entry.Item[0]) + entry.Item[1..].Replace("-", "");
                    if (string.Equals(normalized, key, StringComparison.OrdinalIgnoreCase))
                        return entry.Unit;
                }
                // An empty unit is returned when no entry matches.
                return "";
            }

            // --- Synthesize heavy data ---
            // NOTE: Values are invented. The shape mirrors SOIL-RESULTS with many Z rows per set.
            var rnd = new Random(123);
            // Fixed formulas make the data repeatable. Sets with even s get keyword "Soil-Results
            // " and group LEFT, and stages cycle through ST-0 to ST-59.
            var resultData = new List<SimResultSet>(numResultSets);
            for (int s = 0; s < numResultSets; s++)
            {
                var info = new SimInfo
                {
                    Keyword = (s % 2 == 0) ? "Soil-Results " : "Other", // trailing space to hit Trim/Replace path
                    Stage = $"ST-{s % 60}",
                    Wall = $"WALL-{(s % 3) + 1}",
                    Group = (s % 2 == 0) ? "LEFT" : "RIGHT",
                    Entries = resultItems.Select(name => new SimUnitEntry
                    {
                        Item = name.Replace("SOIL_", "").ToLowerInvariant().Replace("sigma", "sigma-"),
                        Unit = name.Contains("SIGMA") || name.Contains("PORE") ? "kPa" :
                               name.Contains("EDISPL") ? "mm" :
                               name.Contains("FORCE") ? "kN" : ""
                    }).ToList()
                };

                // Each row holds every quantity as formatted text; Z rises by 0.1 per row, so the
                // last of 900 rows has Z = 89.9.
                var set = new SimResultSet { Info = info, EntryList = new List<SimEntry>(entriesPerSet) };
                for (int i = 0; i < entriesPerSet; i++)
                {
                    set.EntryList.Add(new SimEntry
                    {
                        Z = (i * 0.1).ToString("0.###"),
                        SigmaV = (100.0 + 0.05 * i + (s % 5)).ToString("0.###"),
                        SigmaH = (80.0 + 0.03 * i + (s % 7)).ToString("0.###"),
                        Pore = (30.0 + 0.02 * i).ToString("0.###"),
                        Gradient = (0.5 + 0.0005 * i).ToString("0.#####"),
                        Ustar = (0.1 + 0.0003 * i).ToString("0.#####"),
                        Force = (5.0 + 0.02 * i).ToString("0.###"),
                        Edispl = (0.2 + 0.01 * Math.Sin(i * 0.1)).ToString("0.#####"),
                        State = (i % 4) switch { 0 => "eLastic", 1 => "PLASTIC", 2 => "yield", _ => "unload" },
                        Ka = (0.33 + 0.0001 * i).ToString("0.#####"),
                        Kp = (3.0 + 0.0002 * i).ToString("0.#####"),
                        Cohesion = (10 + (i % 3)).ToString(),
                        Peq = (1.0 + 0.001 * i).ToString("0.#####"),
                    });
                }
                // All sets are added, including those with the "Other" keyword; they are filtered
                // out later.
                resultData.Add(set);
            }

            // --- Direct selection pass and the newness diff path ---
            var rdKeys = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                {"Z","Z"}, {"sigmav","SigmaV"}, {"sigmah","SigmaH"}, {"pore","Pore"},
                {"gradient","Gradient"}, {"ustar","Ustar"}, {"force","Force"},
                {"edispl","Edispl"}, {"state","State"}, {"ka","Ka"}, {"kp","Kp"},
                {"cohesion","Cohesion"}, {"peq","Peq"}
            };

            // Build previous map for the "newness" diff
            var prevByKey = new Dictionary<string, SimResultSet>(StringComparer.Ordinal);
            foreach (var rs in resultData)
            {
                // Sets that share wall, group and stage overwrite each other here, so the last one
                // wins. For example, s=0, 60 and 120 all give "WALL-1|LEFT|ST-0", and s=120 is
                // kept.
                string key = $"{rs.Info.Wall}|{rs.Info.Group}|{rs.Info.Stage}";
                prevByKey[key] = rs;
            }

            var max = new Dictionary<ResultType, (double value, string uom)>();
            var uomByType = new Dictionary<ResultType, string>();

            foreach (var rs in resultData)
            {
                // The keyword is trimmed and its spaces removed before a case-insensitive compare,
                // so "Soil-Results " is accepted and "Other" is skipped.
                if (rs.Info.Keyword == null ||
                    !rs.Info.Keyword.Trim().Replace(" ", "").Equals("SOIL-RESULTS", StringComparison.OrdinalIgnoreCase) ||
                    rs.Info.Stage == null)
                    continue;

                var stageId = StageToId(rs.Info.Stage);
                var wall = WallNameToId(rs.Info.Wall).GetValueOrDefault(-1);
                var side = GroupToSide(rs.Info.Group);
                // Negative ids or an unrecognized side drop the whole set before any further work
                // is done.
                if (stageId < 0 || wall < 0 || side == Side.UNKNOWN) continue;

                // build UOMs
                foreach (var t in allTypes)
                {
                    string name = Enum.GetName(typeof(ResultType), t).Replace("SOIL_", "");
                    var uom = GetUomForResultItem(name, rs);
                    // Each type's unit comes from the first accepted set that reaches this line;
                    // later sets never replace it.
                    if (!uomByType.ContainsKey(t)) uomByType[t] = uom;
                }

                // map of bindable pairs for this SimResultSet
                var props = typeof(SimEntry).GetProperties(BindingFlags.Public | BindingFlags.Instance);
                // There is one list per type, presized to the row count. Each list receives
                // exactly one pair per row, in row order.
                var resultMap = allTypes.ToDictionary(t => t, _ => new List<ZValuePair>(rs.EntryList.Count));

                foreach (var entry in rs.EntryList)
                {
                    var dict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    foreach (var p in props)
                    {
                        var key = p.Name;
                        var cleaned = key.ToLowerInvariant().Replace("sigma", "sigma");
                        // Property values are read through reflection. Only State goes through
                        // TranslateState; all others are stored as their raw text.
                        dict[key] = key == "State" ? TranslateState((string)p.GetValue(entry)) : (string)p.GetValue(entry);
                        if (rdKeys.TryGetValue(cleaned, out var displayName))
                            dict[displayName] = dict[key];
                    }

                    foreach (var t in allTypes)
                    {
                        var valueName = Enum.GetName(typeof(ResultType), t).Replace("SOIL_", "");
                        var z = dict["Z"];
                        // The dictionary ignores case, so "SIGMAV" finds the "SigmaV" property. A
                        // name with no matching property would give "0".
                        var val = dict.TryGetValue(valueName, out var s2) ? s2 : "0";
                        resultMap[t].Add(new ZValuePair(z, val));
                    }
                }

                // --- Newness diff path: previous younger stage set (stageId-1) with same wall & group ---
                var prevStage = stageId - 1;
                // Stage 0 has no predecessor, so the diff is never attempted for it.
                if (prevStage >= 0)
                {
                    string key = $"{rs.Info.Wall}|{rs.Info.Group}|ST-{prevStage}";
                    if (prevByKey.TryGetValue(key, out var oldRs))
                    {
                        // The old set is pivoted the same way as the current one, so the lists
                        // line up by row index for the subtraction below.
                        var oldResultMap = allTypes.ToDictionary(t => t, _ => new List<ZValuePair>(oldRs.EntryList.Count));

                        // Build "old" ResultMap
                        var oldProps = typeof(SimEntry).GetProperties();
                        foreach (var oldEntry in oldRs.EntryList)
                        {
                            var oldDict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                            foreach (var oldProp in oldProps)
                            {
                                var oldKey = oldProp.Name;
                                oldDict[oldKey] = oldKey == "State" ? TranslateState((string)oldProp.GetValue(oldEntry)) : (string)oldProp.GetValue(oldEntry);
                            }
                            foreach (var t in allTypes)
                            {
                                var valueName = Enum.GetName(typeof(ResultType), t).Replace("SOIL_", "");
                                var z = oldDict["Z"];
                                var val = oldDict.TryGetValue(valueName, out var v) ? v : "0";
                                oldResultMap[t].Add(new ZValuePair(z, val));
                            }
                        }

                        // Newness subtraction per allowed type
                        foreach (var t in allTypes)
                        {
                            // STATE is text, not a number, so its list is dropped. This is only
                            // harmless because the maximum pass below skips STATE.
                            if (t == ResultType.SOIL_STATE) { resultMap[t] = null; continue; }

                            var a = resultMap[t];
                            var b = oldResultMap[t];
                            // Only rows present in both sets are subtracted; extra rows in the
                            // longer set keep their original values.
                            int count = Math.Min(a?.Count ?? 0, b?.Count ?? 0);
                            for (int i = 0; i < count; i++)
                            {
                                // For example, "100.05" minus "99.05" stores "1". ZValuePair is
                                // immutable, so the element is replaced rather than edited.
                                double diff = ParseDouble(a[i].Value) - ParseDouble(b[i].Value);
                                a[i] = new ZValuePair(a[i].Z, diff.ToString("0.#####"));
                            }
                        }
                    }
                }

                // --- Maximum envelope over Z, skipping STATE ---
                foreach (var t in allTypes.Where(tt => tt != ResultType.SOIL_STATE))
                {
                    // If the list is empty, localMax stays at double.MinValue and is still
                    // compared against the running maximum.
                    double localMax = double.MinValue;
                    foreach (var pair in resultMap[t])
                    {
                        var val = ParseDouble(pair.Value);
                        if (val > localMax) localMax = val;
                    }

                    // Keeps the largest value over all accepted sets. Its unit comes from
                    // uomByType, or is empty if that type has no unit recorded.
                    if (!max.TryGetValue(t, out var best) || localMax > best.value)
                    {
                        max[t] = (localMax, uomByType.TryGetValue(t, out var u) ? u : "");
                    }
                }
            }

            // The Random seeded with 123 makes the 400 tuples the same on every run, with ranges
            // 1–3, 0–59 and 0–1.
            var zv = new List<Tuple<int, int, int>>();
            for (int i = 0; i < 400; i++)
                zv.Add(Tuple.Create(rnd.Next(1, 4), rnd.Next(0, 60), rnd.Next(0, 2)));
            var Envelope = new List<Tuple<int, int, int>>();
            bool newMaximumFound = false;
            // A difference in count alone sets the flag. The Contains scan runs only when the
            // counts are equal, and it stops at the first missing tuple.
            if (zv.Count != Envelope.Count) newMaximumFound = true;
            if (!newMaximumFound)
                foreach (var t in zv) if (!Envelope.Contains(t)) { newMaximumFound = true; break; }

            // Stopped before the report is built, so formatting the text and showing the dialog
            // are not included in the time.
            sw.Stop();

            var sb = new StringBuilder();
            sb.AppendLine("Heavy Populate-like simulation completed.");
            sb.AppendLine($"Result sets: {numResultSets}, entries/set: {entriesPerSet}");
            // Reports at most the first six entries the dictionary enumerates, formatted to three
            // decimals.
            foreach (var kv in max.Take(6))
                sb.AppendLine($"{kv.Key}: max = {kv.Value.value:0.###} {kv.Value.uom}");
            sb.AppendLine($"Envelope changed? {newMaximumFound}");
            sb.AppendLine($"Elapsed: {sw.Elapsed}");
            MessageBox.Show(sb.ToString(), "Heavy Test", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// The member names double as lookup keys: with "SOIL_" removed they must match SimEntry
        /// property names, ignoring case.
        /// </summary>
        private enum ResultType { SOIL_SIGMAV, SOIL_SIGMAH, SOIL_PORE, SOIL_GRADIENT, SOIL_USTAR, SOIL_FORCE, SOIL_EDISPL, SOIL_STATE, SOIL_KA, SOIL_KP, SOIL_COHESION, SOIL_PEQ }
        private enum Side { UNKNOWN, LEFT, RIGHT }
        /// <summary>
        /// An immutable pair of Z text and value text; changing a value means replacing the whole
        /// element.
        /// </summary>
        private readonly record struct ZValuePair(string Z, string Value);
            private sealed class SimUnitEntry { public string Item { get; set; } = ""; public string Unit { get; set; } = ""; }
        private sealed class SimInfo { public string Keyword { get; set; } = ""; public string Stage { get; set; } = ""; public string Wall { get; set; } = ""; public string Group { get; set; } = ""; public List<SimUnitEntry> Entries { get; set; } = new(); }
        /// <summary>
        /// Every property is a string; reflection reads them in the pivot loops, and the Z property
        /// is required there.
        /// </summary>
        private sealed class SimEntry { public string Z { get; set; } = ""; public string SigmaV { get; set; } = ""; public string SigmaH { get; set; } = ""; public string Pore { get; set; } = ""; public string Gradient { get; set; } = ""; public string Ustar { get; set; } = ""; public string Force { get; set; } = ""; public string Edispl { get; set; } = ""; public string State { get; set; } = ""; public string Ka { get; set; } = ""; public string Kp { get; set; } = ""; public string Cohesion { get; set; } = ""; public string Peq { get; set; } = ""; }
        private sealed class SimResultSet { public SimInfo Info { get; set; } = new(); public List<SimEntry> EntryList { get; set; } = new(); }

        private void button_verify_Click(object sender, RoutedEventArgs e)
        {
            
        }
    }
}
