/*
 * Builds the data for a results table window for one wall or one structural element. It can show
 * values along the wall (one side, or two sides merged on elevation), per-stage support forces, or
 * per-stage slab forces. The caller creates the view model, assigns View, then calls one Init
 * overload, InitForWire or InitForSlab. Those methods fill the header strings, the row collections
 * and the *Present flags the view binds to. Two MergeResults overloads join left and right lists
 * into rows of elevation, left value, right value and section label: the ZValuePair one can blank
 * right values where nothing is tied to a slave node, and the PointZP one interpolates gaps.
 * Several steps change the view directly, so _view must be set before any initialiser runs, and it
 * is cleared when the window closes.
 */
using System;
using System.Collections.Generic;
using log4net;
using ParatiePlusModel.Model.ModelObject;
using ParatieAnalysis.Result;
using System.Collections.ObjectModel;
using Tuple = System.Tuple;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using CommunityToolkit.Mvvm.Input;

namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// ResultsTableViewModel exposes the tabular results (values along the wall,
    /// per-stage support forces and slab forces) as bindable properties
    /// and commands which can be data-bound to the results table view.
    /// </summary>
    public class ResultsTableViewModel : MvvmlightCompatViewModel
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ResultsTableViewModel));

        /// <summary>
        /// Unit label from the latest elevation Init call; the headers built there use the uom
        /// argument directly rather than this field.
        /// </summary>
        private string resultsUom;

        /// <summary>
        /// User control view
        /// </summary>
        private ParatiePlus.UI.View.ResultsTableView _view;



        /// <summary>
        /// The <see cref="ResultsName" /> property's name.
        /// </summary>
        private const string ResultsNamePropertyName = "ResultsName";

        private string _resultsName;

        /// <summary>
        /// Sets and gets the ResultsName property.
        /// </summary>
        public string ResultsName
        {
            get
            {
                return _resultsName;
            }

            set
            {
                if (_resultsName == value)
                {
                    return;
                }

                Set(ResultsNamePropertyName, ref _resultsName, value);

            }
        }




        /// <summary>
        /// The <see cref="McapacityResultPresent" /> property's name.
        /// </summary>
        private const string McapacityResultPresentPropertyName = "McapacityResultPresent";

        private bool _mcapacityResultPresent;

        /// <summary>
        /// Sets and gets the McapacityResultPresent property.
        /// </summary>
        public bool McapacityResultPresent
        {
            get
            {
                return _mcapacityResultPresent;
            }

            set
            {
                Set(McapacityResultPresentPropertyName, ref _mcapacityResultPresent, value);

                // No equality guard comes before this block. Every assignment of false, a repeated
                // one included, removes column 2 of RightResultsTable and column 3 of
                // ResultsTable, so each call takes one more column from each grid. _view must be
                // non-null at that moment. Assigning true never puts columns back.
                if (!_mcapacityResultPresent)
                {
                    _view.RightResultsTable.Columns.RemoveAt(2);
                    _view.ResultsTable.Columns.RemoveAt(3);
                }
            }
        }




        /// <summary>
        /// The <see cref="WireResultPresent" /> property's name.
        /// </summary>
        private const string WireResultPresentPropertyName = "WireResultPresent";

        /// <summary>
        /// True when WireValueList holds the rows. InitForWire sets it for supports that are
        /// neither springs nor annular rings, and every other initialiser sets it to false.
        /// </summary>
        private bool _wireResultPresent;

        /// <summary>
        /// Sets and gets the WireResultPresent property.
        /// </summary>
        public bool WireResultPresent
        {
            get
            {
                return _wireResultPresent;
            }

            set
            {
                if (_wireResultPresent == value)
                {
                    return;
                }

                Set(WireResultPresentPropertyName, ref _wireResultPresent, value);

            }
        }





        /// <summary>
        /// The <see cref="CelaResultPresent" /> property's name.
        /// </summary>
        private const string CelaResultPresentPropertyName = "CelaResultPresent";

        /// <summary>
        /// True when CelaValueList holds the rows, which happens for Spring and AnnularRing
        /// elements. Only InitForWire and InitForSlab assign it; the two elevation Init overloads
        /// leave it as it was.
        /// </summary>
        private bool _celaResultPresent;

        /// <summary>
        /// Sets and gets the CelaResultPresent property.
        /// </summary>
        public bool CelaResultPresent
        {
            get
            {
                return _celaResultPresent;
            }

            set
            {
                if (_celaResultPresent == value)
                {
                    return;
                }

                Set(CelaResultPresentPropertyName, ref _celaResultPresent, value);

            }
        }





        /// <summary>
        /// The <see cref="SlabResultPresent" /> property's name.
        /// </summary>
        private const string SlabResultPresentPropertyName = "SlabResultPresent";

        /// <summary>
        /// Set to true only by InitForSlab. InitForWire clears it, and the elevation Init overloads
        /// do not touch it.
        /// </summary>
        private bool _slabResultPresent;

        /// <summary>
        /// Sets and gets the SlabResultPresent property.
        /// </summary>
        public bool SlabResultPresent
        {
            get
            {
                return _slabResultPresent;
            }

            set
            {
                if (_slabResultPresent == value)
                {
                    return;
                }

                Set(SlabResultPresentPropertyName, ref _slabResultPresent, value);

            }
        }






        /// <summary>
        /// The <see cref="OneSideResultPresent" /> property's name.
        /// </summary>
        private const string OneSideResultPresentPropertyName = "OneSideResultPresent";

        /// <summary>
        /// True when only one list of values was given. In that case ColumnsList has two entries,
        /// and each ValuesList row carries its value in the second tuple item with the third item
        /// null.
        /// </summary>
        private bool _oneSideResultPresent;

        /// <summary>
        /// Sets and gets the OneSideResultPresent property.
        /// </summary>
        public bool OneSideResultPresent
        {
            get
            {
                return _oneSideResultPresent;
            }

            set
            {
                if (_oneSideResultPresent == value)
                {
                    return;
                }

                Set(OneSideResultPresentPropertyName, ref _oneSideResultPresent, value);

            }
        }




        /// <summary>
        /// The <see cref="BothSideResultsPresents" /> property's name.
        /// </summary>
        private const string BothSideResultsPresentsPropertyName = "BothSideResultsPresents";

        /// <summary>
        /// True when the left and right lists were merged into three columns of elevation, left
        /// value and right value.
        /// </summary>
        private bool _bothSideResultsPresents;

        /// <summary>
        /// Sets and gets the BothSideResultsPresents property.
        /// </summary>
        public bool BothSideResultsPresents
        {
            get
            {
                return _bothSideResultsPresents;
            }

            set
            {
                if (_bothSideResultsPresents == value)
                {
                    return;
                }

                Set(BothSideResultsPresentsPropertyName, ref _bothSideResultsPresents, value);

            }
        }



        /// <summary>
        /// The <see cref="Wall" /> property's name.
        /// </summary>
        private const string WallPropertyName = "Wall";

        /// <summary>
        /// Wall the results belong to. InitForWire and InitForSlab take it from the element. The
        /// ZValuePair Init passes it to MergeResults, where elements are matched to it with ==
        /// during the displacement pass.
        /// </summary>
        private Wall _wall;

        /// <summary>
        /// Sets and gets the Wall property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public Wall Wall
        {
            get
            {
                return _wall;
            }

            set
            {
                if (_wall == value)
                {
                    return;
                }


                Set(WallPropertyName, ref _wall, value);


            }
        }





        /// <summary>
        /// The <see cref="Element" /> property's name.
        /// </summary>
        private const string ElementPropertyName = "Element";

        /// <summary>
        /// Name of the structural element for the wire and slab tables. Both elevation Init
        /// overloads set it to a single space.
        /// </summary>
        private string _element;

        /// <summary>
        /// Sets and gets the Element property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public string Element
        {
            get
            {
                return _element;
            }

            set
            {
                if (_element == value)
                {
                    return;
                }


                Set(ElementPropertyName, ref _element, value);


            }
        }



        /// <summary>
        /// The <see cref="HeaderForLeftResults" /> property's name.
        /// </summary>
        private const string HeaderForLeftResultsPropertyName = "HeaderForLeftResults";

        /// <summary>
        /// Header of the second column in two-side mode. InitForWire reuses it as the force or
        /// radial force header of the cela grid.
        /// </summary>
        private string _headerForLeftResults;

        /// <summary>
        /// Sets and gets the HeaderForLeftResults property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public string HeaderForLeftResults
        {
            get
            {
                return _headerForLeftResults;
            }

            set
            {
                if (_headerForLeftResults == value)
                {
                    return;
                }


                Set(HeaderForLeftResultsPropertyName, ref _headerForLeftResults, value);


            }
        }




        /// <summary>
        /// The <see cref="HeaderForRightResults" /> property's name.
        /// </summary>
        private const string HeaderForRightResultsPropertyName = "HeaderForRightResults";

        /// <summary>
        /// Header of the value column in one-side mode, of the right-side or SLAVE column in
        /// two-side mode, and of the moment or hoop force column in the cela grid.
        /// </summary>
        private string _headerForRightResults;

        /// <summary>
        /// Sets and gets the HeaderForRightResults property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public string HeaderForRightResults
        {
            get
            {
                return _headerForRightResults;
            }

            set
            {
                if (_headerForRightResults == value)
                {
                    return;
                }


                Set(HeaderForRightResultsPropertyName, ref _headerForRightResults, value);


            }
        }





        /// <summary>
        /// The <see cref="HeaderForQuota" /> property's name.
        /// </summary>
        private const string HeaderForQuotaPropertyName = "HeaderForQuota";

        /// <summary>
        /// First column header: the localized elevation label with the length unit of the current
        /// unit system. InitForWire overwrites it with the literal text Stage when it shows the
        /// cela grid.
        /// </summary>
        private string _headerForQuota;

        /// <summary>
        /// Sets and gets the HeaderForQuota property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public string HeaderForQuota
        {
            get
            {
                return _headerForQuota;
            }

            set
            {
                if (_headerForQuota == value)
                {
                    return;
                }


                Set(HeaderForQuotaPropertyName, ref _headerForQuota, value);


            }
        }




        /// <summary>
        /// The <see cref="HeaderForStage" /> property's name.
        /// </summary>
        private const string HeaderForStagePropertyName = "HeaderForStage";

        /// <summary>
        /// Starts as an empty string rather than null, so a binding shows blank text until
        /// InitForWire or InitForSlab sets it.
        /// </summary>
        private string _headerForStage = string.Empty;

        /// <summary>
        /// Sets and gets the HeaderForStage property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public string HeaderForStage
        {
            get
            {
                return _headerForStage;
            }

            set
            {
                if (_headerForStage == value)
                {
                    return;
                }


                Set(HeaderForStagePropertyName, ref _headerForStage, value);


            }
        }





        /// <summary>
        /// The <see cref="HeaderForForce" /> property's name.
        /// </summary>
        private const string HeaderForForcePropertyName = "HeaderForForce";

        /// <summary>
        /// Force column header of the per-stage support grid, including the unit chosen from the
        /// result service that matches the element type.
        /// </summary>
        private string _headerForForce = string.Empty;

        /// <summary>
        /// Sets and gets the HeaderForForce property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public string HeaderForForce
        {
            get
            {
                return _headerForForce;
            }

            set
            {
                if (_headerForForce == value)
                {
                    return;
                }


                Set(HeaderForForcePropertyName, ref _headerForForce, value);


            }
        }

        /// <summary>
        /// The <see cref="HeaderForAxial" /> property's name.
        /// </summary>
        private const string HeaderForAxialPropertyName = "HeaderForAxial";

        /// <summary>
        /// Set only by InitForSlab. Like the shear and moment headers, it holds a newline so the
        /// name and the unit appear on two lines.
        /// </summary>
        private string _headerForAxial;

        /// <summary>
        /// Sets and gets the HeaderForAxial property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public string HeaderForAxial
        {
            get
            {
                return _headerForAxial;
            }

            set
            {
                if (_headerForAxial == value)
                {
                    return;
                }


                Set(HeaderForAxialPropertyName, ref _headerForAxial, value);


            }
        }





        /// <summary>
        /// The <see cref="HeaderForShearA" /> property's name.
        /// </summary>
        private const string HeaderForShearAPropertyName = "HeaderForShearA";

        private string _headerForShearA;

        /// <summary>
        /// Sets and gets the HeaderForShearA property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public string HeaderForShearA
        {
            get
            {
                return _headerForShearA;
            }

            set
            {
                if (_headerForShearA == value)
                {
                    return;
                }


                Set(HeaderForShearAPropertyName, ref _headerForShearA, value);


            }
        }




        /// <summary>
        /// The <see cref="HeaderForShearB" /> property's name.
        /// </summary>
        private const string HeaderForShearBPropertyName = "HeaderForShearB";

        /// <summary>
        /// Uses the same shear unit as HeaderForShearA, since InitForSlab reads one shear unit for
        /// both.
        /// </summary>
        private string _headerForShearB;

        /// <summary>
        /// Sets and gets the HeaderForShearB property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public string HeaderForShearB
        {
            get
            {
                return _headerForShearB;
            }

            set
            {
                if (_headerForShearB == value)
                {
                    return;
                }


                Set(HeaderForShearBPropertyName, ref _headerForShearB, value);


            }
        }





        /// <summary>
        /// The <see cref="HeaderForMomentA" /> property's name.
        /// </summary>
        private const string HeaderForMomentAPropertyName = "HeaderForMomentA";

        private string _headerForMomentA;

        /// <summary>
        /// Sets and gets the HeaderForMomentA property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public string HeaderForMomentA
        {
            get
            {
                return _headerForMomentA;
            }

            set
            {
                if (_headerForMomentA == value)
                {
                    return;
                }


                Set(HeaderForMomentAPropertyName, ref _headerForMomentA, value);


            }
        }




        /// <summary>
        /// The <see cref="HeaderForMomentB" /> property's name.
        /// </summary>
        private const string HeaderForMomentBPropertyName = "HeaderForMomentB";

        /// <summary>
        /// Uses the same moment unit as HeaderForMomentA, since InitForSlab reads one moment unit
        /// for both.
        /// </summary>
        private string _headerForMomentB;

        /// <summary>
        /// Sets and gets the HeaderForMomentB property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public string HeaderForMomentB
        {
            get
            {
                return _headerForMomentB;
            }

            set
            {
                if (_headerForMomentB == value)
                {
                    return;
                }


                Set(HeaderForMomentBPropertyName, ref _headerForMomentB, value);


            }
        }





        /// <summary>
        /// The <see cref="ZValueLeftPairList" /> property's name.
        /// </summary>
        private const string ZValueLeftPairListPropertyName = "ZValueLeftPairList";

        /// <summary>
        /// Left list exactly as passed to the ZValuePair Init. The table itself shows ValuesList,
        /// which is built from this list and the right one.
        /// </summary>
        private List<ZValuePair> _zValueLeftPairList;

        /// <summary>
        /// Sets and gets the ZValueLeftPairList property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public List<ZValuePair> ZValueLeftPairList
        {
            get
            {
                return _zValueLeftPairList;
            }

            set
            {
                if (_zValueLeftPairList == value)
                {
                    return;
                }


                Set(ZValueLeftPairListPropertyName, ref _zValueLeftPairList, value);


            }
        }




        /// <summary>
        /// The <see cref="ZValueRightPairList" /> property's name.
        /// </summary>
        private const string ZValueRightPairListPropertyName = "ZValueRightPairList";

        /// <summary>
        /// Right list exactly as passed to the ZValuePair Init. In MergeResults this list, not the
        /// left one, decides which elevations become rows.
        /// </summary>
        private List<ZValuePair> _zValueRightPairList;

        /// <summary>
        /// Sets and gets the ZValueRightPairList property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public List<ZValuePair> ZValueRightPairList
        {
            get
            {
                return _zValueRightPairList;
            }

            set
            {
                if (_zValueRightPairList == value)
                {
                    return;
                }


                Set(ZValueRightPairListPropertyName, ref _zValueRightPairList, value);


            }
        }



        /// <summary>
        /// The <see cref="WireValueList" /> property's name.
        /// </summary>
        private const string WireValueListPropertyName = "WireValueList";

        /// <summary>
        /// Rows of stage and force for supports other than springs and annular rings. A stage
        /// appears once for each of the four result services checked without a type test that
        /// returns an entry for that stage.
        /// </summary>
        private ObservableCollection<KeyValuePair<Stage, double>> _wireValueList = new ObservableCollection<KeyValuePair<Stage, double>>();

        /// <summary>
        /// Sets and gets the WireValueList property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public ObservableCollection<KeyValuePair<Stage, double>> WireValueList
        {
            get
            {
                return _wireValueList;
            }

            set
            {
                // Unlike the list properties above, the three collection setters have no equality
                // guard and always call Set.
                Set(WireValueListPropertyName, ref _wireValueList, value);
            }
        }

        /// <summary>
        /// The <see cref="SlabValueList" /> property's name.
        /// </summary>
        private const string SlabValueListPropertyName = "SlabValueList";

        /// <summary>
        /// After the stage come axial force, shear A, shear B, moment A and moment B, in the order
        /// InitForSlab reads them from each entry.
        /// </summary>
        private ObservableCollection<Tuple<Stage, double, double, double, double, double>> _slabValueList = new ObservableCollection<Tuple<Stage, double, double, double, double, double>>();

        /// <summary>
        /// Sets and gets the SlabValueList property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public ObservableCollection<Tuple<Stage, double, double, double, double, double>> SlabValueList
        {
            get
            {
                return _slabValueList;
            }

            set
            {
                Set(SlabValueListPropertyName, ref _slabValueList, value);
            }
        }

        /// <summary>
        /// The <see cref="CelaValueList" /> property's name.
        /// </summary>
        private const string CelaValueListPropertyName = "CelaValueList";

        /// <summary>
        /// Stage, then force and moment for a Spring, or radial force and hoop force for an
        /// AnnularRing. The hoop force is the radial force times the element's X value.
        /// </summary>
        private ObservableCollection<Tuple<Stage, double, double>> _celaValueList = new ObservableCollection<Tuple<Stage, double, double>>();

        /// <summary>
        /// Sets and gets the CelaValueList property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public ObservableCollection<Tuple<Stage, double, double>> CelaValueList
        {
            get
            {
                return _celaValueList;
            }

            set
            {
                Set(CelaValueListPropertyName, ref _celaValueList, value);
            }
        }



        /// <summary>
        /// The <see cref="ValuesList" /> property's name.
        /// </summary>
        private const string ValuesListPropertyName = "ValuesList";

        /// <summary>
        /// Rows of elevation, left value, right value and section label. Either value may be null:
        /// one-side rows have no right value, and merged rows lack a value where one side has no
        /// entry at that elevation or where the displacement pass cleared it.
        /// </summary>
        private List<Tuple<double, double?, double?, string>> _valuesListList;

        /// <summary>
        /// Sets and gets the ValuesList property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public List<Tuple<double, double?, double?, string>> ValuesList
        {
            get
            {
                return _valuesListList;
            }

            set
            {
                if (_valuesListList == value)
                {
                    return;
                }


                Set(ValuesListPropertyName, ref _valuesListList, value);


            }
        }




        /// <summary>
        /// The <see cref="ColumnsList" /> property's name.
        /// </summary>
        private const string ColumnsListPropertyName = "ColumnsList";

        /// <summary>
        /// Header text for each column: two entries in one-side mode and three in two-side mode,
        /// always starting with HeaderForQuota.
        /// </summary>
        private List<string> _columnsList;

        /// <summary>
        /// Sets and gets the ColumnsList property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public List<string> ColumnsList
        {
            get
            {
                return _columnsList;
            }

            set
            {
                if (_columnsList == value)
                {
                    return;
                }


                Set(ColumnsListPropertyName, ref _columnsList, value);


            }
        }



        /// <summary>
        /// Created on first read and reused afterwards, so bindings always get the same command
        /// instance.
        /// </summary>
        private RelayCommand _closeCommandCommand;

        /// <summary>
        /// Gets the CloseCommand.
        /// </summary>
        public RelayCommand CloseCommand
        {
            get
            {
                return _closeCommandCommand
                    ?? (_closeCommandCommand = new RelayCommand(ExecuteCloseCommand));
            }
        }

        private void ExecuteCloseCommand()
        {
            // Closes and destroys the view. After this, _view is null until View is assigned
            // again.
            CloseWindow();
        }


        /// <summary>
        /// Does no work. The caller must assign View before any initialiser, because
        /// McapacityResultPresent, InitForSlab and the Strut case of InitForWire all use the view.
        /// </summary>
        public ResultsTableViewModel()
        {

        }

        /// <summary>
        /// Fills the elevation table from ZValuePair lists. When slave elements exist, displacement
        /// switches the headers to MASTER and SLAVE, and it also turns on the slave-node pass in
        /// MergeResults. A momentcapacity of false removes the moment capacity columns.
        /// </summary>
        public void Init(Wall wall, string resultName, string uom, List<ZValuePair> leftResults, List<ZValuePair> rightResults, bool displacement = false, bool momentcapacity = false)
        {
            Wall = wall;
            Element = " ";
            resultsUom = uom;
            ResultsName = resultName;
            ZValueLeftPairList = leftResults;
            ZValueRightPairList = rightResults;
            // When momentcapacity is false, this assignment removes grid columns right away, so
            // View must already be set when Init is called.
            McapacityResultPresent = momentcapacity;
            // The elevation header uses the current system's length unit, not the uom argument;
            // uom is used only for the value columns.
            var label = ResultsTableRes.GridHeader_Quota;
            var uomLabel = UomSystem.GetUomLabel(ParatiePlusModel.Model.PhysicalQuantities.PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem);
            HeaderForQuota = label + " (" + uomLabel + ")";


            // && binds tighter than ||, so the one-side layout is used when leftResults is null,
            // or when it is empty while rightResults has items. An empty left list with an empty
            // or null right list goes to the merge branch.
            if (leftResults == null || leftResults.Count == 0 && rightResults != null && rightResults.Count > 0)
            {
                // In one-side mode only the right header is set. HeaderForLeftResults keeps
                // whatever value it had before.
                var rightHeader = ResultsTableRes.GridHeader_Value + " (" + uom + ")";

                HeaderForRightResults = rightHeader;
                ColumnsList = new List<string> { HeaderForQuota, rightHeader };

                ValuesList = new List<Tuple<double, double?, double?, string>>();
                // Rows are appended through the getter after the new list has been assigned. Each
                // row puts the right value in the second tuple item, leaves the third item null
                // and keeps the pair's section label.
                foreach (var pair in rightResults)
                {
                    ValuesList.Add(Tuple.Create(pair.Z, (double?)pair.Value, (double?)null, pair.RCsection));
                }

                OneSideResultPresent = true;
                BothSideResultsPresents = false;
                WireResultPresent = false;
            }
            else
            {
                string leftValue = string.Empty;
                string rightValue = string.Empty;

                // When the result envelope is shown, the plain left and right side headers are
                // used whatever the displacement flag is.
                if (ServiceLocator.ApplicationService.ShowResultEnvelope)
                {
                    leftValue = ResultsTableRes.GridHeader_LeftSideValue + " (" + uom + ")";
                    rightValue = ResultsTableRes.GridHeader_RightSideValue + " (" + uom + ")";

                }
                else if (ServiceLocator.WallElementService.ExistSlaveElements(ServiceLocator.MainModelService.GetCurrentDesignSection(), wall))
                {
                    if (displacement)
                    {
                        // This branch runs only when displacement is true, so the ternaries always
                        // pick MASTER and SLAVE followed by the unit.
                        leftValue = displacement ? "MASTER (" + uom + ")" : ResultsTableRes.GridHeader_LeftSideValue + " (" + uom + ")";
                        rightValue = displacement ? "SLAVE (" + uom + ")" : ResultsTableRes.GridHeader_RightSideValue + " (" + uom + ")";
                    }
                    else
                    {
                        leftValue = ResultsTableRes.GridHeader_LeftSideValue + " (" + uom + ")";
                        rightValue = ResultsTableRes.GridHeader_RightSideValue + " (" + uom + ")";

                    }
                }
                else
                {
                    // With no envelope and no slave elements, the plain side headers are used even
                    // for displacement results, although the merge below still runs the
                    // displacement pass.
                    leftValue = ResultsTableRes.GridHeader_LeftSideValue + " (" + uom + ")";
                    rightValue = ResultsTableRes.GridHeader_RightSideValue + " (" + uom + ")";

                }


                HeaderForLeftResults = leftValue;
                HeaderForRightResults = rightValue;


                // Three columns: elevation, the left or MASTER header, and the right or SLAVE
                // header.
                ColumnsList = new List<string> { HeaderForQuota, HeaderForLeftResults, HeaderForRightResults };

                if (ServiceLocator.ApplicationService.ShowResultEnvelope)
                {
                    if (displacement)
                    {
                        // Envelope display: the left list fills the second column, while the right
                        // list supplies the row elevations and the third column.
                        ValuesList = MergeResults(leftResults, rightResults, Wall, true);
                    }
                    else
                    {
                        ValuesList = MergeResults(leftResults, rightResults, Wall);
                    }
                }
                else
                {
                    if (displacement)
                    {
                        // The arguments are swapped here. Rows follow the elevations of
                        // leftResults, the second column takes values from rightResults, and the
                        // third column holds leftResults values, which the slave-node pass can
                        // clear. When no element on this wall is tied to a slave node, every count
                        // stays zero and the whole third column becomes null.
                        ValuesList = MergeResults(rightResults, leftResults, Wall, true);
                    }
                    else
                    {
                        ValuesList = MergeResults(leftResults, rightResults, Wall);
                    }
                }



                BothSideResultsPresents = true;
                OneSideResultPresent = false;
                WireResultPresent = false;
            }
        }

        /// <summary>
        /// Fills the elevation table from PointZP lists. There is no displacement handling, section
        /// labels are empty, and the moment capacity columns are always removed.
        /// </summary>
        public void Init(Wall wall, string resultName, string uom, List<PointZP> leftResults, List<PointZP> rightResults)
        {
            Wall = wall;
            resultsUom = uom;
            ResultsName = resultName;
            Element = " ";

            var label = ResultsTableRes.GridHeader_Quota;
            var uomLabel = UomSystem.GetUomLabel(ParatiePlusModel.Model.PhysicalQuantities.PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem);
            HeaderForQuota = label + " (" + uomLabel + ")";

            // Always false here, so each call removes another pair of columns and needs the view
            // to be set.
            McapacityResultPresent = false;

            // Same one-side test as the ZValuePair overload: a null left list, or an empty left
            // list with a non-empty right list.
            if (leftResults == null || leftResults.Count == 0 && rightResults != null && rightResults.Count > 0)
            {
                var rightHeader = ResultsTableRes.GridHeader_Value + " (" + uom + ")";

                HeaderForRightResults = rightHeader;
                ColumnsList = new List<string> { HeaderForQuota, rightHeader };

                ValuesList = new List<Tuple<double, double?, double?, string>>();
                foreach (PointZP obj in rightResults)
                {
                    // obj.Z.Value.Value is read as a plain double, while obj.P.Value goes into the
                    // nullable second item. The third item is null, and the label is an empty
                    // string.
                    ValuesList.Add(Tuple.Create(obj.Z.Value.Value, obj.P.Value, (double?)null, string.Empty));
                }

                OneSideResultPresent = true;
                BothSideResultsPresents = false;
                WireResultPresent = false;

                // Rows were added after the setter had already raised its change, and List<T>
                // raises no collection events, so this explicit notification makes bindings read
                // the filled list.
                RaisePropertyChanged(nameof(ValuesList));
            }
            else
            {
                string leftValue = ResultsTableRes.GridHeader_LeftSideValue + " (" + uom + ")";
                HeaderForLeftResults = leftValue;

                string rightValue = ResultsTableRes.GridHeader_RightSideValue + " (" + uom + ")";
                HeaderForRightResults = rightValue;

                ColumnsList = new List<string> { HeaderForQuota, HeaderForLeftResults, HeaderForRightResults };

                // The PointZP merge interpolates missing values instead of leaving them null, and
                // its section labels are null.
                ValuesList = MergeResults(leftResults, rightResults);

                BothSideResultsPresents = true;
                OneSideResultPresent = false;
                WireResultPresent = false;
            }
        }

        /// <summary>
        /// Builds the per-stage table for one support element under one design assumption. A Spring
        /// or AnnularRing gives the two-value cela grid; any other element gives the single force
        /// grid.
        /// </summary>
        public void InitForWire(BaseStructuralElement baseStructuralElement, DesignAssumption currentDesignAssumption)
        {
            // If either argument is null, nothing is assigned: flags, headers and lists keep their
            // previous values.
            if (baseStructuralElement != null && currentDesignAssumption != null)
            {
                Wall = baseStructuralElement.Wall;
                Element = baseStructuralElement.Name;
                ResultsName = ResultsTableRes.Label_Wire;
                McapacityResultPresent = false;

                DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(baseStructuralElement.Id);
                // Without a design section or stage list, only the wall, element name, title and
                // moment capacity flag are set.
                if (designSection != null && designSection.StageList != null)
                {
                    // Services for the first stage are used only to pick units. Each stage gets
                    // its own services in the loop below.
                    ParatieAnalysis.Service.ParatieWireResultService paratieWireResultService = ServiceLocator.AnalysisService.GetParatieWireResultService(designSection.StageList[0], designSection, currentDesignAssumption, baseStructuralElement);
                    ParatieAnalysis.Service.ParatieCelaResultService paratieCelaResultService = ServiceLocator.AnalysisService.GetParatieCelaResultService(designSection.StageList[0], designSection, currentDesignAssumption, baseStructuralElement);
                    ParatieAnalysis.Service.ParatieTrussResultService paratieTrussResultService = ServiceLocator.AnalysisService.GetParatieTrussResultService(designSection.StageList[0], designSection, currentDesignAssumption, baseStructuralElement);
                    ParatieAnalysis.Service.ParatieElplResultService paratieElplResultService = ServiceLocator.AnalysisService.GetParatieElplResultService(designSection.StageList[0], designSection, currentDesignAssumption, baseStructuralElement);
                    ParatieAnalysis.Service.ParatieCslipResultService paratieCslipResultService = ServiceLocator.AnalysisService.GetParatieCslipResultService(designSection.StageList[0], designSection, currentDesignAssumption, baseStructuralElement);
                    ParatieAnalysis.Service.ParatieAnnularRingResultService paratieAnnularRingResultService = ServiceLocator.AnalysisService.GetParatieAnnularRingResultService(designSection.StageList[0], designSection, currentDesignAssumption, baseStructuralElement);

                    var label = ResultsTableRes.GridHeader_Stage;
                    HeaderForStage = label;

                    string wireUom = string.Empty;
                    string momentForceUom = string.Empty;
                    string hoopUom = string.Empty;
                    bool isCela = false;
                    bool isAnulus = false;

                    // Each unit check pairs one service with one element type. Checks that come
                    // later overwrite wireUom, so the last matching type decides the force unit.
                    if (paratieWireResultService != null && baseStructuralElement is TieBack)
                    {
                        wireUom = paratieWireResultService.GetWireUom();
                    }

                    if (paratieCelaResultService != null && baseStructuralElement is Spring)
                    {
                        wireUom = paratieCelaResultService.GetCelaForceUom();
                        momentForceUom = paratieCelaResultService.GetCelaMomentUom();
                        isCela = true;
                    }

                    if (paratieTrussResultService != null && baseStructuralElement is Strut)
                    {
                        wireUom = paratieTrussResultService.GetTrusUom();
                        // Struts hide the wall label and name on the view, so _view must be set.
                        _view.WallLabel.Visibility = System.Windows.Visibility.Hidden;
                        _view.WallName.Visibility = System.Windows.Visibility.Hidden;

                    }
                    if (paratieElplResultService != null && baseStructuralElement is Raker)
                    {
                        wireUom = paratieElplResultService.GetElplUom();
                    }

                    if (paratieElplResultService != null && baseStructuralElement is FixedSupport)
                    {
                        wireUom = paratieElplResultService.GetElplUom();
                    }

                    if (paratieCslipResultService != null && baseStructuralElement is SlipRestraint)
                    {
                        wireUom = paratieCslipResultService.GetCslipUom();
                    }

                    if (paratieAnnularRingResultService != null && baseStructuralElement is AnnularRing)
                    {
                        wireUom = paratieAnnularRingResultService.GetAnnularRingForceUom();
                        // The hoop column uses the FORCE_PER_UNIT label of the current unit system
                        // rather than a unit from the result service.
                        hoopUom = UomSystem.GetUomLabel(ParatiePlusModel.Model.PhysicalQuantities.PhysicalTypeEnum.FORCE_PER_UNIT, ParatiePlusModel.Model.Environment.CurrentUomSystem);
                        isAnulus = true;
                        // An annular ring uses the radial and hoop headers, so isCela is cleared
                        // even though an earlier check may have set it.
                        isCela = false;
                    }
                    // If no type check matched, wireUom stays empty and the header ends in empty
                    // brackets.
                    var force = ResultsTableRes.GridHeader_Force + " (" + wireUom + ")";
                    HeaderForForce = force;

                    ObservableCollection<KeyValuePair<Stage, double>> wireList = new ObservableCollection<KeyValuePair<Stage, double>>();
                    ObservableCollection<Tuple<Stage, double, double>> celaList = new ObservableCollection<Tuple<Stage, double, double>>();


                    // Services are looked up again for each stage. A null service, or a null
                    // entry, simply adds no row for that stage.
                    foreach (Stage stage in designSection.StageList)
                    {
                        paratieWireResultService = ServiceLocator.AnalysisService.GetParatieWireResultService(stage, designSection, currentDesignAssumption, baseStructuralElement);
                        paratieCelaResultService = ServiceLocator.AnalysisService.GetParatieCelaResultService(stage, designSection, currentDesignAssumption, baseStructuralElement);
                        paratieTrussResultService = ServiceLocator.AnalysisService.GetParatieTrussResultService(stage, designSection, currentDesignAssumption, baseStructuralElement);
                        paratieElplResultService = ServiceLocator.AnalysisService.GetParatieElplResultService(stage, designSection, currentDesignAssumption, baseStructuralElement);
                        paratieCslipResultService = ServiceLocator.AnalysisService.GetParatieCslipResultService(stage, designSection, currentDesignAssumption, baseStructuralElement);
                        paratieAnnularRingResultService = ServiceLocator.AnalysisService.GetParatieAnnularRingResultService(stage, designSection, currentDesignAssumption, baseStructuralElement);


                        // The wire, truss, elpl and cslip results are read without an element type
                        // check, so each of those services that returns an entry adds its own row
                        // to wireList.
                        if (paratieWireResultService != null)
                        {
                            ParatieAnalysis.Output.Entry entry = paratieWireResultService.GetWireResult(baseStructuralElement.Wall.Id, currentDesignAssumption.Id, stage.Id, baseStructuralElement.Id);
                            if (entry != null)
                            {
                                wireList.Add(new KeyValuePair<Stage, double>(stage, ParatieAnalysis.Utils.Conversion.StringToDouble(entry.Force)));
                            }

                        }

                        // Cela and annular ring results go to celaList only when the element has
                        // the matching type.
                        if (paratieCelaResultService != null && baseStructuralElement is Spring)
                        {
                            ParatieAnalysis.Output.Entry entry = paratieCelaResultService.GetCelaResult(baseStructuralElement.Wall.Id, currentDesignAssumption.Id, stage.Id, baseStructuralElement.Id);
                            if (entry != null)
                            {
                                celaList.Add(new Tuple<Stage, double, double>(stage, ParatieAnalysis.Utils.Conversion.StringToDouble(entry.Force), ParatieAnalysis.Utils.Conversion.StringToDouble(entry.Moment)));
                            }

                        }

                        if (paratieTrussResultService != null)
                        {
                            ParatieAnalysis.Output.Entry entry = paratieTrussResultService.GetTrussResult(baseStructuralElement.Wall.Id, currentDesignAssumption.Id, stage.Id, baseStructuralElement.Id);
                            if (entry != null)
                            {
                                wireList.Add(new KeyValuePair<Stage, double>(stage, ParatieAnalysis.Utils.Conversion.StringToDouble(entry.Force)));
                            }

                        }

                        if (paratieElplResultService != null)
                        {
                            ParatieAnalysis.Output.Entry entry = paratieElplResultService.GetElplResult(baseStructuralElement.Wall.Id, currentDesignAssumption.Id, stage.Id, baseStructuralElement.Id);
                            if (entry != null)
                            {
                                wireList.Add(new KeyValuePair<Stage, double>(stage, ParatieAnalysis.Utils.Conversion.StringToDouble(entry.Force)));
                            }
                        }

                        if (paratieCslipResultService != null)
                        {
                            ParatieAnalysis.Output.Entry entry = paratieCslipResultService.GetCslipResult(baseStructuralElement.Wall.Id, currentDesignAssumption.Id, stage.Id, baseStructuralElement.Id);
                            if (entry != null)
                            {
                                wireList.Add(new KeyValuePair<Stage, double>(stage, ParatieAnalysis.Utils.Conversion.StringToDouble(entry.Force)));
                            }
                        }

                        if (paratieAnnularRingResultService != null && baseStructuralElement is AnnularRing)
                        {
                            ParatieAnalysis.Output.Entry entry = paratieAnnularRingResultService.GetAnnularRingResult(baseStructuralElement.Wall.Id, currentDesignAssumption.Id, stage.Id, baseStructuralElement.Id);
                            if (entry != null)
                            {
                                // Reads X as the radius. The second value is the force times X, so
                                // a force of 10 and an X of 5 give 50.
                                double radius = baseStructuralElement.X.Value.Value;
                                celaList.Add(new Tuple<Stage, double, double>(stage, ParatieAnalysis.Utils.Conversion.StringToDouble(entry.Force), ParatieAnalysis.Utils.Conversion.StringToDouble(entry.Force) * radius));
                            }

                        }
                    }
                    // The cela grid is chosen by the element type flags, not by whether celaList
                    // received any rows.
                    if (isCela || isAnulus)
                    {
                        CelaValueList = celaList;
                        BothSideResultsPresents = false;
                        OneSideResultPresent = false;
                        WireResultPresent = false;
                        CelaResultPresent = true;
                        SlabResultPresent = false;

                        // The cela grid's first column shows stages, so the elevation header is
                        // replaced with literal text rather than a ResultsTableRes entry.
                        HeaderForQuota = "Stage";

                        if (isCela)
                        {
                            HeaderForLeftResults = ResultsTableRes.GridHeader_Force + " (" + wireUom + ")";
                            HeaderForRightResults = ResultsTableRes.GridHeader_Moment + " (" + momentForceUom + ")";
                        }
                        else
                        {
                            HeaderForLeftResults = ResultsTableRes.GridHeader_RadialForce + " (" + wireUom + ")";
                            HeaderForRightResults = ResultsTableRes.GridHeader_HoopForce + " (" + hoopUom + ")";
                        }

                    }
                    else
                    {
                        // Every other element type shows wireList, which may hold several rows per
                        // stage, as described above.
                        WireValueList = wireList;
                        BothSideResultsPresents = false;
                        OneSideResultPresent = false;
                        WireResultPresent = true;
                        CelaResultPresent = false;
                        SlabResultPresent = false;
                    }

                }

            }
        }

        /// <summary>
        /// Builds the per-stage axial, shear and moment table for a slab. The layout flags are set
        /// before the null check, so the slab grid is selected even when there is nothing to fill
        /// it with.
        /// </summary>
        public void InitForSlab(BaseStructuralElement baseStructuralElement, DesignAssumption currentDesignAssumption)
        {
            // These lines change the view directly, so View must be set before this method is
            // called.
            _view.Width = 500;
            _view.WallLabel.Visibility = System.Windows.Visibility.Hidden;
            _view.WallName.Visibility = System.Windows.Visibility.Hidden;
            BothSideResultsPresents = false;
            OneSideResultPresent = false;
            WireResultPresent = false;
            CelaResultPresent = false;
            SlabResultPresent = true;
            // Removes the moment capacity columns from both grids, like every other false
            // assignment.
            McapacityResultPresent = false;

            // If either argument is null, SlabValueList and the headers keep their previous
            // contents.
            if (baseStructuralElement != null && currentDesignAssumption != null)
            {
                Wall = baseStructuralElement.Wall;
                Element = baseStructuralElement.Name;
                ResultsName = ResultsTableRes.Label_Slab;


                DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(baseStructuralElement.Id);
                if (designSection != null && designSection.StageList != null)
                {
                    // The first stage's service is used only to read the three units.
                    ParatieAnalysis.Service.ParatieSlabResultService paratieSlabResultService = ServiceLocator.AnalysisService.GetParatieSlabResultService(designSection.StageList[0], designSection, currentDesignAssumption, baseStructuralElement);

                    var label = ResultsTableRes.GridHeader_Stage;
                    HeaderForStage = label;

                    string axialUom = string.Empty;
                    string shearUom = string.Empty;
                    string momentUom = string.Empty;

                    // Units are read only for a Slab element with a service. Otherwise they stay
                    // empty and every header ends in empty brackets on its second line.
                    if (paratieSlabResultService != null && baseStructuralElement is Slab)
                    {
                        axialUom = paratieSlabResultService.GetAxialUom();
                        shearUom = paratieSlabResultService.GetShearUom();
                        momentUom = paratieSlabResultService.GetMomentUom();
                    }


                    // The newline splits each header into a name line and a unit line, which suits
                    // the narrow 500-wide view.
                    var axial = ResultsTableRes.GridHeader_Axial + "\n(" + axialUom + ")";
                    HeaderForAxial = axial;

                    var shearA = ResultsTableRes.GridHeader_ShearA + "\n(" + shearUom + ")";
                    HeaderForShearA = shearA;

                    var shearB = ResultsTableRes.GridHeader_ShearB + "\n(" + shearUom + ")";
                    HeaderForShearB = shearB;

                    var momentA = ResultsTableRes.GridHeader_MomentA + "\n(" + momentUom + ")";
                    HeaderForMomentA = momentA;

                    var momentB = ResultsTableRes.GridHeader_MomentB + "\n(" + momentUom + ")";
                    HeaderForMomentB = momentB;

                    ObservableCollection<Tuple<Stage, double, double, double, double, double>> slabList = new ObservableCollection<Tuple<Stage, double, double, double, double, double>>();


                    foreach (Stage stage in designSection.StageList)
                    {
                        paratieSlabResultService = ServiceLocator.AnalysisService.GetParatieSlabResultService(stage, designSection, currentDesignAssumption, baseStructuralElement);

                        // The null-conditional call skips a stage whose service is missing. Unlike
                        // the support lookups, this query takes no wall id.
                        ParatieAnalysis.Output.Entry entry = paratieSlabResultService?.GetAxialResult(stage.Id, currentDesignAssumption.Id, baseStructuralElement.Id);
                        if (entry != null)
                        {
                            // Each string field is converted with StringToDouble, in the same
                            // order as SlabValueList's tuple items.
                            slabList.Add(new Tuple<Stage, double, double, double, double, double>(stage,
                                                                                          ParatieAnalysis.Utils.Conversion.StringToDouble(entry.Axial),
                                                                                          ParatieAnalysis.Utils.Conversion.StringToDouble(entry.Shear_a),
                                                                                          ParatieAnalysis.Utils.Conversion.StringToDouble(entry.Shear_b),
                                                                                          ParatieAnalysis.Utils.Conversion.StringToDouble(entry.Moment_a),
                                                                                          ParatieAnalysis.Utils.Conversion.StringToDouble(entry.Moment_b)));
                        }

                    }

                    // The list is assigned once, after all stages are read, so the grid receives
                    // the complete collection in one change.
                    SlabValueList = slabList;
                }

            }
        }

        /// <summary>
        /// Write-only. It must be assigned before any initialiser, and again after CloseWindow has
        /// set _view to null.
        /// </summary>
        public ParatiePlus.UI.View.ResultsTableView View
        {
            set
            {
                this._view = value;
            }
        }

        /// <summary>
        /// After this, any member that uses _view throws a NullReferenceException until View is
        /// assigned again.
        /// </summary>
        private void CloseWindow()
        {
            _view.Close();
            _view.Destroy();
            _view = null;
        }

        /// <summary>
        /// Joins two ZValuePair lists into rows of elevation, left value, right value and section
        /// label. Rows follow the right list. With isdisplacement set, right values are cleared at
        /// elevations that have no element tied to a slave node.
        /// </summary>
        private List<Tuple<double, double?, double?, string>> MergeResults(List<ZValuePair> leftResults, List<ZValuePair> rightResults, Wall wall, bool isdisplacement = false)
        {
            List<Tuple<double, double?, double?, string>> mergedResults = new List<Tuple<double, double?, double?, string>>();

            // Left values are keyed by elevation, and the first entry wins when a Z value repeats.
            Dictionary<double, double> leftResultsDictionary = new Dictionary<double, double>();
            foreach (var z_value in leftResults)
            {
                if (!leftResultsDictionary.ContainsKey(z_value.Z))
                {
                    leftResultsDictionary.Add(z_value.Z, z_value.Value);
                }

            }

            // One row per right entry, in the right list's order. A left elevation that no right
            // entry has produces no row.
            foreach (var rightResult in rightResults)
            {
                double? a;
                a = null;
                // Keys match only on exact double equality, so elevations that differ by rounding
                // get a null left value.
                if (leftResultsDictionary.ContainsKey(rightResult.Z))
                {
                    a = leftResultsDictionary[rightResult.Z];
                }

                string LocationName = rightResult.RCsection;

                // A right entry without a section label borrows the label of the first left entry
                // at the same elevation, but only when a left value was found there.
                if (LocationName == string.Empty || LocationName == null)
                {
                    if (a != null)
                    {
                        foreach (var result in leftResults)
                        {
                            if (result.Z == rightResult.Z)
                            {
                                LocationName = result.RCsection;
                                break;
                            }
                        }



                    }

                }

                mergedResults.Add(Tuple.Create(rightResult.Z, a, (double?)rightResult.Value, LocationName));
            }

            // The displacement pass counts, for each row elevation, the slave-connected elements
            // at that height and clears the third value where the count is zero.
            if (isdisplacement)
            {
                int n = mergedResults.Count;
                double[] heights_results = new double[n];
                int[] structure_count_results = new int[n];
                int i = 0;
                foreach (var r in mergedResults)
                {
                    heights_results[i] = r.Item1;
                    structure_count_results[i] = 0;
                    i += 1;
                }

                foreach (var s in ServiceLocator.MainModelService.GetCurrentDesignSection().StructuralElementList)
                {
                    if (s.IsConnectedToSlaveNode)
                    {
                        // Supports of these five types count only when they belong to this wall.
                        if (s is TieBack || s is FixedSupport || s is Spring || s is Raker || s is AnnularRing)
                        {
                            if (s.Wall == wall)
                            {
                                i = 0;
                                while (i < n)
                                {
                                    // Only the first row whose elevation exactly equals the
                                    // element's Z is counted, so each element adds at most one.
                                    if (heights_results[i] == (double)s.Z)
                                    {
                                        structure_count_results[i] += 1;
                                        break;
                                    }
                                    i += 1;
                                }
                            }
                        }
                        else if (s is Slab || s is Strut)
                        {
                            i = 0;
                            while (i < n)
                            {
                                if (heights_results[i] == (double)s.Z)
                                {
                                    structure_count_results[i] += 1;
                                    break;
                                }
                                i += 1;
                            }
                        }
                    }
                }



                foreach (var w in ServiceLocator.WallElementService.GetAllWallElementsInProject())
                {
                    if (w.Wall == wall && w.IsConnectedToSlaveNode)
                    {
                        // zMax holds w.ZMin and zMin holds w.Z. The test counts every row height
                        // from ZMin up to Z inclusive, with no break, so a wall element can count
                        // many rows.
                        double zMax = w.ZMin.Value.Value;
                        double zMin = w.Z.Value.Value;
                        i = 0;
                        while (i < n)
                        {
                            if (heights_results[i] >= zMax && heights_results[i] <= zMin)
                            {
                                structure_count_results[i] += 1;
                            }
                            i += 1;
                        }
                    }
                }

                i = 0;
                while (i < n)
                {
                    // Example: rows at Z 0, -2 and -4 with one slave-connected Raker of this wall
                    // at Z -2 give counts 0, 1 and 0, so rows 0 and -4 lose their third value. The
                    // elevation, second value and label are kept.
                    if (structure_count_results[i] <= 0)
                    {
                        var z = mergedResults[i].Item1;
                        var leftValue = mergedResults[i].Item2;
                        var rightValue = default(double?);
                        var locationName = mergedResults[i].Item4;

                        mergedResults[i] = new Tuple<double, double?, double?, string>(z, leftValue, rightValue, locationName);
                    }
                    i += 1;
                }
            }

            return mergedResults;
        }

        /// <summary>
        /// Merges two PointZP lists onto one set of elevations. Left elevations come first, in
        /// their own order. Each right elevation that has no match on the left is inserted into a
        /// sorted key list, and its left value is interpolated from its neighbours (none when it is
        /// the first or last key). Then each gap on the right side is interpolated between the
        /// nearest right values on either side. The fourth item is always null here.
        /// </summary>
        private List<Tuple<double, double?, double?, string>> MergeResults(List<PointZP> leftResults, List<PointZP> rightResults)
        {
            List<Tuple<double, double?, double?, string>> mergedResults = new List<Tuple<double, double?, double?, string>>();

            // Each elevation maps to left value, right value and label. The label stays null in
            // this overload.
            Dictionary<double, (double?, double?, string)> dict = new Dictionary<double, (double?, double?, string)>();

            List<double> keys = new List<double>();

            foreach (var pair in leftResults)
            {
                // The first left entry at an elevation wins, and keys keeps left elevations in
                // their original order until a right-only elevation is added.
                if (!dict.ContainsKey(pair.Z.Value.Value))
                {
                    dict.Add(pair.Z.Value.Value, (pair.P.Value.Value, null, null));
                    keys.Add(pair.Z.Value.Value);
                }
            }

            foreach (var pair in rightResults)
            {
                // A right value at a known elevation fills the second item. A repeated right
                // elevation overwrites the value stored before it.
                if (dict.ContainsKey(pair.Z.Value.Value))
                {
                    var temptuple = dict[pair.Z.Value.Value];
                    temptuple.Item2 = pair.P.Value.Value;
                    dict[pair.Z.Value.Value] = temptuple;
                }
                else
                {

                    // The whole key list is sorted after each insert, so as soon as one right-only
                    // elevation appears, all rows, left ones included, come out in ascending Z.
                    keys.Add(pair.Z.Value.Value);
                    keys.Sort();
                    int index = keys.IndexOf(pair.Z.Value.Value);
                    double? newInterpolated = null;
                    // The first and last keys have only one neighbour, so their left value stays
                    // null.
                    if (index > 0 && index < keys.Count - 1)
                    {
                        var tempTuple1 = dict[keys[index - 1]];
                        var tempTuple2 = dict[keys[index + 1]];
                        // Example: left values 4 at Z 0 and 8 at Z 2, with a right entry at Z 1,
                        // give 4 + (8 - 4) * (1 - 0) / (2 - 0) = 6. If a neighbour is itself a
                        // right-only key with a null left value, the lifted arithmetic gives null.
                        newInterpolated = tempTuple1.Item1 + (tempTuple2.Item1 - tempTuple1.Item1) * (pair.Z.Value.Value - keys[index - 1]) / (keys[index + 1] - keys[index - 1]);
                    }
                    dict.Add(pair.Z.Value.Value, (newInterpolated, pair.P.Value.Value, null));

                }
            }

            // The second pass runs over the sorted keys and fills missing right values, in place,
            // from top to bottom.
            for (int i = 0; i < keys.Count; i++)
            {
                var tempTuple = dict[keys[i]];
                // The first and last rows never get an interpolated right value, and a row is
                // filled only when the row before it already has one.
                if (tempTuple.Item2 == null && i > 0 && i < keys.Count - 1)
                {
                    var previousTuple = dict[keys[i - 1]];
                    if (previousTuple.Item2 != null)
                    {
                        int nextIndex = i + 1;
                        var nextTuple = dict[keys[nextIndex]];
                        // Skips forward over further rows without a right value, stopping at the
                        // last key. If that last key has none either, the row stays null.
                        while (nextTuple.Item2 == null && nextIndex < keys.Count - 1)
                        {
                            nextIndex += 1;
                            nextTuple = dict[keys[nextIndex]];
                        }

                        if (nextTuple.Item2 != null)
                        {
                            // The value is interpolated between the previous row and the next
                            // known row. For example, right values 4 at Z 0 and 10 at Z 3 give 6
                            // at Z 1. The result is written back to the dictionary so the next
                            // row can use it as its previous value.
                            double interpolatedValue = (double)previousTuple.Item2 + ((double)nextTuple.Item2 - (double)previousTuple.Item2) * (keys[i] - keys[i - 1]) / (keys[nextIndex] - keys[i - 1]);
                            tempTuple.Item2 = interpolatedValue;
                            dict[keys[i]] = tempTuple;
                        }
                    }
                }

                // The tuple is read after a possible write-back, so the row shows the interpolated
                // value.
                mergedResults.Add(Tuple.Create(keys[i], tempTuple.Item1, tempTuple.Item2, tempTuple.Item3));
            }

            return mergedResults;

        }
    }


}
