/*
 * Loads bolt telemetry from a JSON file and shows it as one OxyPlot line per sensor MAC address,
 * plotting the daily minimum, maximum or average. The constructor reads and deserializes the file,
 * with a fallback shape. It builds a sorted, case-insensitive list of distinct MACs, gives each a
 * palette color by its sorted position, and creates one visible TokboMacItem per MAC. It then
 * builds the plot model and its two axes once. RebuildPlot repopulates the series from the loaded
 * data, and it runs again whenever the aggregation changes or any item's IsVisible toggles.
 * BuildModel must run before any RebuildPlot, because RebuildPlot dereferences PlotModel.
 */
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using ParatiePlusLocalization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace ParatiePlus.UI.ViewModel
{
    public class TokboTelemetryGraphViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Filled once in the constructor and only read afterwards.
        /// </summary>
        private readonly List<TokboBoltTelemetry> _data;
        private TokboAggregation _selectedAggregation;
        private PlotModel _plotModel;
        private readonly string ClampForceText = ParatiePlusLocalization.TokboAPI.Y_axis;
        private readonly string DateText= ParatiePlusLocalization.TokboAPI.X_axis;
        /// <summary>
        /// Fixed at three entries; SelectedAggregationItem finds its result by matching Value
        /// against this list.
        /// </summary>
        public ObservableCollection<TokboAggregationItem> Aggregations { get; } =
            new ObservableCollection<TokboAggregationItem>
            {
                new TokboAggregationItem { Value = TokboAggregation.Media, DisplayText = ParatiePlusLocalization.TokboAPI.Avg },
                new TokboAggregationItem { Value = TokboAggregation.Max,   DisplayText = "Max" },
                new TokboAggregationItem { Value = TokboAggregation.Min,   DisplayText = "Min" },
            };

        /// <summary>
        /// Keys ignore case, matching the case-insensitive Distinct in the constructor, so
        /// differently cased spellings of one MAC share a color.
        /// </summary>
        private readonly Dictionary<string, OxyColor> _macColorMap =
        new Dictionary<string, OxyColor>(StringComparer.OrdinalIgnoreCase);

        private readonly string SelectedSensors=ParatiePlusLocalization.TokboAPI.SelectedSensors;

        public ObservableCollection<TokboMacItem> MacItems { get; }

        public PlotModel PlotModel
        {
            get => _plotModel;
            private set { _plotModel = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Raises both the enum and the item property so either binding stays in sync, then
        /// rebuilds the plot with the new aggregation before refreshing the sensor text.
        /// </summary>
        public TokboAggregation SelectedAggregation
        {
            get => _selectedAggregation;
            set
            {
                if (_selectedAggregation == value) return;
                _selectedAggregation = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(SelectedAggregationItem)); // << bind sync
                RebuildPlot();
                OnPropertyChanged(nameof(SelectedMacsText));
            }
        }

        /// <summary>
        /// Returns null if the current enum value has no entry in Aggregations; the setter ignores
        /// null so clearing the selection keeps the current aggregation.
        /// </summary>
        public TokboAggregationItem SelectedAggregationItem
        {
            get => Aggregations.FirstOrDefault(x => x.Value == _selectedAggregation);
            set
            {
                if (value == null) return;
                if (_selectedAggregation == value.Value) return;

                _selectedAggregation = value.Value;
                OnPropertyChanged(nameof(SelectedAggregationItem));
                OnPropertyChanged(nameof(SelectedAggregation));      // utile se da altrove leggi ancora la prop enum

                OnPropertyChanged(nameof(SelectedAggregationItem));
                RebuildPlot();
                OnPropertyChanged(nameof(SelectedMacsText));
            }
        }

        public string SelectedMacsText
        {
            get
            {
                // Recomputed on each read in MacItems order, which is the sorted MAC order; for
                // example, visible "A" and "B" give the label followed by ": A, B".
                var selected = MacItems
                    .Where(x => x.IsVisible)
                    .Select(x => x.MacAddress)
                    .ToList();

                if (selected.Count == 0) return SelectedSensors+": (0)";
                return SelectedSensors+": " + string.Join(", ", selected);
            }
        }

        /// <summary>
        /// Assigns colors by index in the sorted list, cycling through the palette; with 15 colors,
        /// the MAC at index 16 gets 16 % 15 = 1, the same IndianRed as index 1.
        /// </summary>
        private void InitializeStableColorMap(IReadOnlyList<string> orderedMacs)
        {
            _macColorMap.Clear();
            for (int i = 0; i < orderedMacs.Count; i++)
            {
                _macColorMap[orderedMacs[i]] = StablePalette[i % StablePalette.Length];
            }
        }

        /// <summary>
        /// Fifteen colors; assignment wraps around after the last one.
        /// </summary>
        private static readonly OxyColor[] StablePalette =
        {
            OxyColors.SteelBlue,
            OxyColors.IndianRed,
            OxyColors.ForestGreen,
            OxyColors.DarkOrange,
            OxyColors.MediumPurple,
            OxyColors.Teal,
            OxyColors.Goldenrod,
            OxyColors.CadetBlue,
            OxyColors.Crimson,
            OxyColors.OliveDrab,
            OxyColors.SlateBlue,
            OxyColors.DarkCyan,
            OxyColors.Peru,
            OxyColors.DeepPink,
            OxyColors.DimGray
        };

        /// <summary>
        /// Blank MACs get OxyColors.Automatic so OxyPlot picks a color itself.
        /// </summary>
        private OxyColor GetStableColor(string macAddress)
        {
            if (string.IsNullOrWhiteSpace(macAddress))
                return OxyColors.Automatic;

            if (_macColorMap.TryGetValue(macAddress, out var color))
                return color;

            // fallback difensivo: se manca nella mappa, assegna comunque un colore fisso
            color = StablePalette[_macColorMap.Count % StablePalette.Length];
            _macColorMap[macAddress] = color;
            return color;
        }

        /// <summary>
        /// Exceptions from reading the file propagate to the caller; a file that deserializes to no
        /// records throws InvalidOperationException.
        /// </summary>
        public TokboTelemetryGraphViewModel(string jsonPath)
        {
            var json = File.ReadAllText(jsonPath);
            _data = DeserializeGraphFile(json);

            if (_data.Count == 0)
                throw new InvalidOperationException("Telemetry JSON loaded but contains no usable data (no mac addresses / stats).");

            // 1) MAC ordinati una sola volta
            var macList = _data
                .Select(d => d.MacAddress ?? string.Empty)
                .Where(s => !string.IsNullOrWhiteSpace(s))
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .OrderBy(s => s, StringComparer.OrdinalIgnoreCase)
                .ToList();

            // 2) Mappa colore MAC -> OxyColor
            InitializeStableColorMap(macList);

            // 3) Checkbox sempre visibili all'avvio
            MacItems = new ObservableCollection<TokboMacItem>(
                macList.Select(s =>
                {
                    // Every MAC starts visible, and the subscription makes each checkbox toggle
                    // rebuild the plot.
                    var item = new TokboMacItem(s, true);
                    item.PropertyChanged += MacItem_PropertyChanged;
                    return item;
                })
            );

            // Sets the field rather than the property because the setter calls RebuildPlot, which
            // needs PlotModel, and PlotModel does not exist until BuildModel runs.
            _selectedAggregation = TokboAggregation.Media;
            BuildModel();
            RebuildPlot();

            // fissa item selezionato iniziale per ComboBox
            OnPropertyChanged(nameof(SelectedAggregationItem));


        }

        /// <summary>
        /// Tries the strict shape first and keeps it only if it is non-null and non-empty.
        /// Otherwise, after an exception, null or an empty array, it tries the alternate shape and
        /// coalesces each field, with missing numbers becoming 0. If both attempts fail or yield
        /// nothing, it returns an empty list, which the constructor turns into an exception.
        /// </summary>
        private static List<TokboBoltTelemetry> DeserializeGraphFile(string json)
        {
            // Case-insensitive matching lets camelCase keys bind to the PascalCase properties
            // already in the first attempt.
            var opt = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };

            // prova normale
            try
            {
                var list = JsonSerializer.Deserialize<List<TokboBoltTelemetry>>(json, opt);
                if (list != null && list.Count > 0) return Normalize(list);
            }
            catch { }

            // prova alternativa
            try
            {
                var altList = JsonSerializer.Deserialize<List<TokboBoltTelemetryAlt>>(json, opt);
                if (altList != null && altList.Count > 0)
                {
                    return Normalize(altList.Select(x => new TokboBoltTelemetry
                    {
                        MacAddress = x.MacAddress ?? x.macAddress ?? "",
                        BoltId = x.BoltId ?? x.boltId ?? "",
                        Stats = (x.Stats ?? x.stats ?? new List<TokboDailyStatAlt>())
                                .Select(s => new TokboDailyStat
                                {
                                    Day = s.Day ?? s.day ?? "",
                                    Min = s.Min ?? s.min ?? 0,
                                    Max = s.Max ?? s.max ?? 0,
                                    Avg = s.Avg ?? s.avg ?? s.Media ?? s.media ?? 0
                                }).ToList()
                    }).ToList());
                }
            }
            catch { }

            return new List<TokboBoltTelemetry>();
        }
        /// <summary>
        /// Replaces null strings and lists in place, so later code can read them without null
        /// checks; it drops no entries.
        /// </summary>
        private static List<TokboBoltTelemetry> Normalize(List<TokboBoltTelemetry> list)
        {
            foreach (var b in list)
            {
                b.MacAddress ??= "";
                b.BoltId ??= "";
                b.Stats ??= new List<TokboDailyStat>();
                foreach (var st in b.Stats)
                    st.Day ??= "";
            }
            return list;
        }

        private void MacItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property names are ignored; the plot is rebuilt before the sensor text is
            // refreshed.
            if (e.PropertyName == nameof(TokboMacItem.IsVisible))
            {
                RebuildPlot();
                OnPropertyChanged(nameof(SelectedMacsText));
            }
        }

        private void BuildModel()
        {
            // NaN margins let OxyPlot size the margins automatically.
            var model = new PlotModel
            {
                PlotMargins = new OxyThickness(double.NaN, double.NaN, double.NaN, double.NaN),
                Padding = new OxyThickness(0),
                IsLegendVisible = false
            };

            // RebuildPlot finds the axes by type, so the model keeps one DateTimeAxis and one
            // LinearAxis; the leading newline in the title adds space below the tick labels.
            model.Axes.Add(new DateTimeAxis
            {
                Position = OxyPlot.Axes.AxisPosition.Bottom,
                Title = "\n"+DateText + " [" + TokboAPI.DD+ "]",
                StringFormat = "dd/MM/yyyy",
                IntervalType = DateTimeIntervalType.Days,
                MinorIntervalType = DateTimeIntervalType.Days,
                MajorGridlineStyle = LineStyle.Solid,
                MinorGridlineStyle = LineStyle.Dot,
                MajorGridlineThickness = 0.8,
                MinorGridlineThickness = 0.5,
                IsZoomEnabled = true,
                IsPanEnabled = true,
                TitleFontSize = 13
            });



            model.Axes.Add(new LinearAxis
            {
                Position = OxyPlot.Axes.AxisPosition.Left,
                Title = ClampForceText + " [kN]\n",
                MajorGridlineStyle = LineStyle.Solid,
                MinorGridlineStyle = LineStyle.Dot,
                MajorGridlineThickness = 0.8,
                MinorGridlineThickness = 0.5,
                IsZoomEnabled = true,
                IsPanEnabled = true,
                TitleFontSize = 13
            });

            PlotModel = model;
        }


        /// <summary>
        /// Clears every series, resets both axes' bounds to NaN so they refit to the new data, and
        /// adds one series per visible MAC that has at least one point. It ends with
        /// InvalidatePlot(true) so the view redraws with the refreshed data.
        /// </summary>
        private void RebuildPlot()
        {
            PlotModel.Series.Clear();

            // 1) Trova gli axes
            var xAxis = PlotModel.Axes.OfType<DateTimeAxis>().FirstOrDefault();
            var yAxis = PlotModel.Axes.OfType<LinearAxis>().FirstOrDefault();

            // 2) Reset dei bound (così ricalcola al redraw)
            if (xAxis != null) { xAxis.Minimum = double.NaN; xAxis.Maximum = double.NaN; }
            if (yAxis != null) { yAxis.Minimum = double.NaN; yAxis.Maximum = double.NaN; }

            // 3) Filtro MAC
            var selectedMacs = new HashSet<string>(
                MacItems.Where(x => x.IsVisible).Select(x => x.MacAddress),
                StringComparer.OrdinalIgnoreCase);

            // 4) Formati robusti
            var dateFormats = new[] { "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-ddTHH:mm:ss.fff", "O" };

            // A bolt is skipped if its MAC is blank, its MAC is not checked, or it has no stats;
            // several records with the same MAC each produce their own series in the same color.
            foreach (var bolt in _data)
            {
                if (string.IsNullOrWhiteSpace(bolt.MacAddress)) continue;
                if (!selectedMacs.Contains(bolt.MacAddress)) continue;
                if (bolt.Stats == null || bolt.Stats.Count == 0) continue;

                var seriesColor = GetStableColor(bolt.MacAddress);
                var line = new LineSeries
                {
                    Title = bolt.MacAddress,
                    StrokeThickness = 2,
                    MarkerSize = 3,
                    MarkerType = MarkerType.Circle,
                    Color = seriesColor,
                    MarkerFill = seriesColor,
                    MarkerStroke = seriesColor,
                };

                foreach (var st in bolt.Stats)
                {
                    // Exact formats are tried first with invariant culture, where "O" is the
                    // round-trip format. A general parse follows, and a day that neither can read
                    // is skipped without an error.
                    var ds = (st.Day ?? string.Empty).Trim();
                    if (ds.Length == 0) continue;

                    if (!DateTime.TryParseExact(
                            ds, dateFormats,
                            CultureInfo.InvariantCulture,
                            DateTimeStyles.AssumeLocal,
                            out var day))
                    {
                        if (!DateTime.TryParse(ds,
                                CultureInfo.InvariantCulture,
                                DateTimeStyles.AssumeLocal,
                                out day))
                            continue;
                    }

                    // Media, and any value not listed here, plots the average.
                    var y = SelectedAggregation switch
                    {
                        TokboAggregation.Min => st.Min,
                        TokboAggregation.Max => st.Max,
                        _ => st.Avg   // = Media (chiave C# del file)
                    };

                    // Dropping the time of day puts timestamped entries on the same midnight point
                    // as plain dates.
                    line.Points.Add(DateTimeAxis.CreateDataPoint(day.Date, y));
                }

                // A bolt whose days all fail to parse adds no series.
                if (line.Points.Count > 0)
                    PlotModel.Series.Add(line);
            }

            // refresh asse: fit referenziato
            PlotModel.InvalidatePlot(true);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling member, so the PlotModel setter raises "PlotModel"
        /// without passing a name.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string name = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
