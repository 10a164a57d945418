/*
 * Holds the display settings for result graphs in nested dictionaries that fill themselves on
 * demand. Thrust summary settings are keyed by wall placement and then by wall side, and scaling
 * settings are keyed by an integer id. SummaryViewInfo flattens to a list of (placement, side,
 * info) integer tuples and can be rebuilt from such a list. Most lookups create a missing entry,
 * so reading a key also adds it. ViewInfoByResultTypePlacementId builds its scaling from a maximum
 * value and from static wall and result-type fields that are shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.TransferObject;
using ParatieAnalysis.Result;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using ParatiePlus.Util;

namespace ParatiePlus.Service.Core.Impl
{
    /// <summary>
    /// Class to store the information about a summary view, divided by <see cref="WallSideEnum"/>
    /// </summary>
    public class SummaryViewInfoByPlacement
    {
        /// <summary>
        /// Created on first use by GetBySide, the indexer or Count. ValueAt, KeyAt and Clear use it
        /// directly, so they throw NullReferenceException if called before any of those.
        /// </summary>
        private Dictionary<WallSideEnum, ParatieResultThrustSummaryViewInfo> _dictionary;

        /// <summary>
        /// Get the <see cref="ParatieResultThrustSummaryViewInfo"/> of this <see cref="WallSideEnum"/>
        /// </summary>
        /// <param name="side"></param>
        /// <returns></returns>
        public ParatieResultThrustSummaryViewInfo GetBySide(WallSideEnum side)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<WallSideEnum, ParatieResultThrustSummaryViewInfo>();
            }

            // A missing side gets a default entry, so a plain read also increases Count.
            if (!_dictionary.ContainsKey(side))
            {
                _dictionary.Add(side, new ParatieResultThrustSummaryViewInfo());
            }

            return _dictionary[side];
        }

        /// <summary>
        /// Accessor
        /// </summary>
        /// <param name="side"></param>
        /// <returns></returns>
        public ParatieResultThrustSummaryViewInfo this[WallSideEnum side]
        {
            get
            {
                if (_dictionary == null)
                {
                    _dictionary = new Dictionary<WallSideEnum, ParatieResultThrustSummaryViewInfo>();
                }

                if (!_dictionary.ContainsKey(side))
                {
                    _dictionary.Add(side, new ParatieResultThrustSummaryViewInfo());
                }

                return _dictionary[side];
            }
            set
            {
                if (_dictionary == null)
                {
                    _dictionary = new Dictionary<WallSideEnum, ParatieResultThrustSummaryViewInfo>();
                }

                // Adds the key or replaces its value. Assigning to a missing key stores the given
                // value, never a default one.
                if (!_dictionary.ContainsKey(side))
                {
                    _dictionary.Add(side, value);
                } else
                {
                    _dictionary[side] = value;

                }
            }
        }

        public int Count
        {
            get
            {
                if (_dictionary == null)
                {
                    _dictionary = new Dictionary<WallSideEnum, ParatieResultThrustSummaryViewInfo>();
                }
                return _dictionary.Count;
            }
        }

        /// <summary>
        /// i runs from 0 to Count-1 and pairs with KeyAt(i) over the same enumeration. ElementAt
        /// throws outside that range.
        /// </summary>
        public ParatieResultThrustSummaryViewInfo ValueAt(int i)
        {
            return _dictionary.ElementAt(i).Value;
        }

        public WallSideEnum KeyAt(int i)
        {
            return _dictionary.ElementAt(i).Key;
        }

        public void Clear()
        {
            _dictionary.Clear();
        }
    }

    /// <summary>
    /// Class to store the information about a summary view, divided by <see cref="WallPlacementEnum"/>
    /// </summary>
    public class SummaryViewInfo : SummaryViewInfoByPlacement
    {
        /// <summary>
        /// Separate from the base class's private per-side dictionary. Count, ValueAt, KeyAt and
        /// Clear below hide the base members, so a SummaryViewInfoByPlacement-typed reference
        /// reaches the other dictionary.
        /// </summary>
        private Dictionary<WallPlacementEnum, SummaryViewInfoByPlacement> _dictionary;

        public SummaryViewInfo()
        {
            _dictionary = new Dictionary<WallPlacementEnum, SummaryViewInfoByPlacement>();
        }

        /// <summary>
        /// Each tuple is (placement, side, info). For example, (1, 0, info) creates placement 1
        /// through GetByPlacement, then the indexer stores info under side 0. A later tuple with
        /// the same pair overwrites it. The integers are cast without range checks.
        /// </summary>
        public SummaryViewInfo(List<Tuple<int, int, ParatieResultThrustSummaryViewInfo>> list)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<WallPlacementEnum, SummaryViewInfoByPlacement>();
            }

            foreach (Tuple<int, int, ParatieResultThrustSummaryViewInfo> t in list)
            {
                this.GetByPlacement((WallPlacementEnum)t.Item1)[(WallSideEnum)t.Item2] = t.Item3;
            }
        }

        /// <summary>
        /// Get the <see cref="SummaryViewInfoByPlacement"/> of this <see cref="WallPlacementEnum"/>
        /// </summary>
        /// <param name="place"></param>
        /// <returns></returns>
        public SummaryViewInfoByPlacement GetByPlacement(WallPlacementEnum place)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<WallPlacementEnum, SummaryViewInfoByPlacement>();
            }

            // As with sides, reading an unknown placement inserts an empty
            // SummaryViewInfoByPlacement.
            if (!_dictionary.ContainsKey(place))
            {
                _dictionary.Add(place, new SummaryViewInfoByPlacement());
            }

            return _dictionary[place];
        }

        public int Count
        {
            get
            {
                if (_dictionary == null)
                {
                    _dictionary = new Dictionary<WallPlacementEnum, SummaryViewInfoByPlacement>();
                }
                return _dictionary.Count;
            }
        }

        public SummaryViewInfoByPlacement ValueAt(int i)
        {
            return _dictionary.ElementAt(i).Value;
        }

        public WallPlacementEnum KeyAt(int i)
        {
            return _dictionary.ElementAt(i).Key;
        }

        public void Clear()
        {
            _dictionary.Clear();
        }


        /// <summary>
        /// Reverse of the list constructor, walking placements and then their sides. A placement
        /// with no sides yields no tuple, so it is lost when the list is read back.
        /// </summary>
        public List<Tuple<int, int, ParatieResultThrustSummaryViewInfo>> ToList()
        {
            List<Tuple<int, int, ParatieResultThrustSummaryViewInfo>> list = new List<Tuple<int, int, ParatieResultThrustSummaryViewInfo>>();
            for (int i = 0; i < this._dictionary.Count; i++)
            {
                SummaryViewInfoByPlacement subList = ValueAt(i);
                for (int j = 0; j < subList.Count; j++)
                {
                    list.Add(new Tuple<int, int, ParatieResultThrustSummaryViewInfo>((int)this.KeyAt(i), (int)subList.KeyAt(j), subList.ValueAt(j)));
                }
            }
            return list;
        }
    }

    public class ViewInfoByResultTypePlacementId
    {
        /// <summary>
        /// Static, so every instance shares these values. GetViewInfo reads _type and _wall only
        /// when it first creates settings, so they must be set before that call.
        /// </summary>
        public static Wall _wall;
        public static ResultType _type;
        public static WallPlacementEnum _place;

        private ParatieResultViewInfo _viewInfo;

        /// <summary>
        /// Copies the four values into a new object, so later reassignment of the argument's fields
        /// does not reach the stored settings.
        /// </summary>
        public void SetViewInfo(ParatieResultViewInfo viewInfo)
        {
            _viewInfo = new ParatieResultViewInfo();
            _viewInfo.DeltaX = viewInfo.DeltaX;
            _viewInfo.DistanceNormalization = viewInfo.DistanceNormalization;
            _viewInfo.MaxValue = viewInfo.MaxValue;
            _viewInfo.ValueToXFactor = viewInfo.ValueToXFactor;
        }

        /// <summary>
        /// Three cases. With nothing stored, new settings are made for the current _type. With a
        /// different maxValue, SetMaxValue is applied. With the same maxValue, the factor is
        /// recomputed only if it was reset to zero.
        /// </summary>
        public ParatieResultViewInfo GetViewInfo(double maxValue)
        {
            if (_viewInfo == null)
            {
                switch (_type)
                {
                    case ResultType.BEAM_MOMENT:
                    case ResultType.BEAM_SHEAR:
                    case ResultType.DISPLACEMENT:
                    case ResultType.BEAM_AXIAL:
                    case ResultType.ELPL:
                    case ResultType.WIRE:
                    case ResultType.SOIL_EDISPL:
                        this._viewInfo = new ParatieResultViewInfo();
                        this._viewInfo.DeltaX = 0.0;
                        this._viewInfo.SetMaxValue(maxValue);
                        break;
                    // Soil force graphs are offset by the excavation elevation around _wall at the
                    // current stage (Item2) and use the application's horizontal normalization
                    // distance. Every other type starts at DeltaX 0.
                    case ResultType.SOIL_FORCE:
                        this._viewInfo = new ParatieResultViewInfo();
                        PhysicalLength depth = ModelAnalyzer.GetExcavationElevationAroundWall(_wall, ServiceLocator.ApplicationService.CurrentStage).Item2;
                        this._viewInfo.DeltaX = depth.Value.Value;
                        this._viewInfo.DistanceNormalization = (double)ServiceLocator.ApplicationService.NormalizationDistanceForHorizontalGraphs();
                        this._viewInfo.SetMaxValue(maxValue);
                        break;
                    default:
                        this._viewInfo = new ParatieResultViewInfo();
                        this._viewInfo.DeltaX = 0.0;
                        this._viewInfo.SetMaxValue(maxValue);
                        break;
                }
            } else if (maxValue != _viewInfo.MaxValue)
            {
                _viewInfo.SetMaxValue(maxValue);
            } else
            {
                if (_viewInfo.ValueToXFactor == 0)
                {
                    _viewInfo.SetValueToXFactor();
                }
            }

            return _viewInfo;
        }

        /// <summary>
        /// The offset and normalization are used only when nothing is stored yet. Because _viewInfo
        /// is then non-null, the delegated call skips the per-type defaults and takes one of the
        /// other two branches.
        /// </summary>
        public ParatieResultViewInfo GetViewInfo(double maxValue, double deltaZ, double distanceNormalization)
        {
            if (_viewInfo == null)
            {
                _viewInfo = new ParatieResultViewInfo();
                _viewInfo.DistanceNormalization = distanceNormalization;
                _viewInfo.DeltaX = deltaZ;
            }

            return GetViewInfo(maxValue);
        }

        /// <summary>
        /// Returns null until SetViewInfo or a GetViewInfo overload has created the settings.
        /// </summary>
        public ParatieResultViewInfo GetViewInfo()
        {
            return _viewInfo;
        }

        /// <summary>
        /// A zero factor makes the next GetViewInfo call with an unchanged maxValue call
        /// SetValueToXFactor again.
        /// </summary>
        public void ResetValueToXFactor()
        {
            _viewInfo.ValueToXFactor = 0;
        }

        /// <summary>
        /// Stores the given factor as is, rather than zero.
        /// </summary>
        public void ResetValueToXFactor(double factor)
        {
            _viewInfo.ValueToXFactor = factor;
        }

        /// <summary>
        /// Converts both lengths and the value-to-x ratio between unit systems. It throws if no
        /// settings exist yet.
        /// </summary>
        public void UpdateUom(ResultType resultType, UomSystemEnum oldSystem, UomSystemEnum newSystem)
        {
            _viewInfo.DeltaX = ApplicationService.UpdateLength(_viewInfo.DeltaX, oldSystem, newSystem);
            _viewInfo.DistanceNormalization = ApplicationService.UpdateLength(_viewInfo.DistanceNormalization, oldSystem, newSystem);
            _viewInfo.ValueToXFactor = ApplicationService.UpdateRatio(resultType, _viewInfo.ValueToXFactor, oldSystem, newSystem);
        }
    }

    /// <summary>
    /// Class to store the information about a results view, by <see cref="ResultType"/> and <see cref="WallPlacementEnum"/>
    /// </summary>
    public class ViewInfoByResultTypePlacement : ViewInfoByResultTypePlacementId
    {
        /// <summary>
        /// Keyed by an integer id. GetById uses -1 when no id is given.
        /// </summary>
        private Dictionary<int, ViewInfoByResultTypePlacementId> _dictionary;

        public ViewInfoByResultTypePlacementId GetById(int id = -1)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, ViewInfoByResultTypePlacementId>();
            }

            if (!_dictionary.ContainsKey(id))
            {
                _dictionary.Add(id, new ViewInfoByResultTypePlacementId());
            }

            return _dictionary[id];
        }

        public int Count
        {
            get
            {
                if (_dictionary == null)
                {
                    _dictionary = new Dictionary<int, ViewInfoByResultTypePlacementId>();
                }
                return _dictionary.Count;
            }
        }

        public ViewInfoByResultTypePlacementId ValueAt(int i)
        {
            return _dictionary.ElementAt(i).Value;
        }

        public int KeyAt(int i)
        {
            return _dictionary.ElementAt(i).Key;
        }

        public void Clear()
        {
            _dictionary.Clear();
        }

        /// <summary>
        /// Like Contains below, this uses the dictionary directly, so it throws before GetById or
        /// Count has created it.
        /// </summary>
        public void Remove(int key)
        {
            _dictionary.Remove(key);
        }

        public bool Contains (int key)
        {
            return _dictionary.ContainsKey(key);
        }

    }
}
