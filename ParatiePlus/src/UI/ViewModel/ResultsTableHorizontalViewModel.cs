/*
 * Builds the rows and column headers of a horizontal results table for one structural element, and
 * closes the table's window on request. Init is the entry point. It stores the element, the result
 * name and the unit. It then fills the table from the top series alone, or, when a bottom series
 * has entries, from both series matched on their X abscissa. Every property setter passes through
 * the base class's Set with its property-name constant. The view must be handed in through View
 * before CloseCommand runs, because closing calls into it.
 */
using System;
using System.Collections.Generic;
using CommunityToolkit.Mvvm.Input;
using ParatieAnalysis.Result;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.UI.ViewModel;

public class ResultsTableHorizontalViewModel : MvvmlightCompatViewModel
{
    string resultsUom;
    #region Fields

    ResultsTableHorizontalView _view;
    const string ResultsNamePropertyName = "ResultsName";
    string _resultsName;

    const string ElementPropertyName = "Element";
    BaseStructuralElement element = null;

    const string HeaderForResultsPropertyName = "HeaderForResults";
    string _headerForResults;

    const string HeaderForAbscissaPropertyName = "HeaderForAbscissa";
    string _headerForAbscissa;

    const string XValueLeftPairListPropertyName = "XValueLeftPairList";
    List<XValuePair> _xValueLeftPairList;

    const string OneSideResultPresentPropertyName = "OneSideResultPresent";
    bool _oneSideResultPresent;

    const string BothSideResultsPresentsPropertyName = "BothSideResultsPresents";
    bool _bothSideResultsPresents;

    const string ValuesListPropertyName = "ValuesList";
    /// <summary>
    /// Each row holds the abscissa X, then the top (or only) value, then the bottom value. A side
    /// with no value is null.
    /// </summary>
    List<Tuple<double, double?, double?>> _valuesListList;


    const string ColumnsListPropertyName = "ColumnsList";
    List<string> _columnsList;

    private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(ResultsTableHorizontalViewModel));
    #endregion

    public ResultsTableHorizontalViewModel() : base()
    {
    }

    /// <summary>
    /// resultsTop must be non-null, because both branches enumerate it. A null or empty
    /// resultsBottom selects single-series mode.
    /// </summary>
    public void Init(BaseStructuralElement element, string resultName, string uom, List<XValuePair> resultsTop, List<XValuePair> resultsBottom)
    {
        Element = element;
        resultsUom = uom;
        ResultsName = resultName;
        XValueLeftPairList = resultsTop;
        string xHeader = ResultsTableRes.GridHeader_Abscissa;

        string uomX = UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem);
        // For example, top with 3 points and bottom null gives 3 rows and columns {"X", value
        // header}. Top and bottom with entries give columns {"X", top header, bottom header} and
        // rows built by MergeResults.
        if ((resultsBottom == null) || (resultsBottom.Count == 0))
        {
            string headerForResults = ResultsTableRes.GridHeader_Value + " (" + uom + ")";
            this.ColumnsList = new List<string> { "X", headerForResults };
            ValuesList = new List<Tuple<double, double?, double?>>();
            HeaderForAbscissa = xHeader + " (" + uomX + ")";
            HeaderForResults = headerForResults;
            foreach (var item in resultsTop)
            {
                // In single-series mode the third tuple item is always null, since no bottom
                // series exists.
                ValuesList.Add(Tuple.Create(item.X, item.Value as double?, default(double?)));
            }
            OneSideResultPresent = true;
            BothSideResultsPresents = false;
        }
        else
        {
            string headerTop = string.Empty;
            string headerBottom = string.Empty;
            // Both value headers are filled only when the application's ShowResultEnvelope flag is
            // true. Otherwise they stay empty strings.
            if (ServiceLocator.ApplicationService.ShowResultEnvelope == true)
            {
                headerTop = ResultsTableRes.GridHeader_Value + " (" + uom + ")";
                headerBottom = ResultsTableRes.GridHeader_Value + " (" + uom + ")";
            }
            HeaderForAbscissa = xHeader + " (" + uomX + ")";
            HeaderForResults = headerTop;
            this.ColumnsList = new List<string> { "X", headerTop, headerBottom };
            // Rows follow the order and count of resultsBottom, not resultsTop.
            ValuesList = MergeResults(resultsTop, resultsBottom);
            BothSideResultsPresents = true;
            OneSideResultPresent = false;
        }
    }

    /// <summary>
    /// Write-only. CloseWindow relies on this being set first.
    /// </summary>
    public ResultsTableHorizontalView View
    {
        set
        {
            _view = value;
        }
    }

    #region Data Attributes
    public string ResultsName
    {
        get
        {
            return _resultsName;
        }

        set
        {
            Set(ResultsNamePropertyName, ref _resultsName, value);
        }
    }

    public BaseStructuralElement Element
    {
        get
        {
            return element;
        }

        set
        {
            Set(ElementPropertyName, ref element, value);
        }
    }

    public string HeaderForResults
    {
        get
        {
            return _headerForResults;
        }

        set
        {
            Set(HeaderForResultsPropertyName, ref _headerForResults, value);
        }
    }

    public string HeaderForAbscissa
    {
        get
        {
            return _headerForAbscissa;
        }

        set
        {
            Set(HeaderForAbscissaPropertyName, ref _headerForAbscissa, value);
        }
    }

    public List<XValuePair> XValueLeftPairList
    {
        get
        {
            return _xValueLeftPairList;
        }

        set
        {
            Set(XValueLeftPairListPropertyName, ref _xValueLeftPairList, value);
        }
    }

    public bool OneSideResultPresent
    {
        get
        {
            return _oneSideResultPresent;
        }

        set
        {
            Set(OneSideResultPresentPropertyName, ref _oneSideResultPresent, value);
        }
    }

    public bool BothSideResultsPresents
    {
        get
        {
            return _bothSideResultsPresents;
        }

        set
        {
            Set(BothSideResultsPresentsPropertyName, ref _bothSideResultsPresents, value);
        }
    }

    public List<Tuple<double, double?, double?>> ValuesList
    {
        get
        {
            return _valuesListList;
        }

        set
        {
            Set(ValuesListPropertyName, ref _valuesListList, value);
        }
    }

    public List<string> ColumnsList
    {
        get
        {
            return _columnsList;
        }

        set
        {
            Set(ColumnsListPropertyName, ref _columnsList, value);
        }
    }


    #endregion Data Attributes

    #region Commands

    RelayCommand _closeCommandCommand;
    /// <summary>
    /// The command is created lazily on first access and then reused.
    /// </summary>
    public RelayCommand CloseCommand
    {
        get
        {
            return _closeCommandCommand
                ?? (_closeCommandCommand = new RelayCommand(ExecuteCloseCommand));
        }
    }

    void ExecuteCloseCommand()
    {
        CloseWindow();
    }

    #endregion Commands

    #region Private methods

    /// <summary>
    /// Builds a lookup from each top X to its value, then emits one row per bottom point in bottom
    /// order. A row has the matching top value, or null when no top point has exactly the same X.
    /// Top points whose X never appears in the bottom series produce no row. Matching uses exact
    /// double equality. Example: top {(0,1),(1,2)} and bottom {(1,5),(2,6)} give rows (1,2,5) and
    /// (2,null,6).
    /// </summary>
    private List<Tuple<double, double?, double?>> MergeResults(List<XValuePair> topResults, List<XValuePair> bottomResults)
    {
        List<Tuple<double, double?, double?>> list = new List<Tuple<double, double?, double?>>();
        Dictionary<double, double> x = new Dictionary<double, double>();
        foreach (XValuePair topResult in topResults)
        {
            // When top X values repeat, the first value is kept. The guard prevents Dictionary.Add
            // from throwing on a duplicate key.
            if (!x.ContainsKey(topResult.X))
            {
                x.Add(topResult.X, topResult.Value);
            }
        }
        foreach (XValuePair bottomResult in bottomResults)
        {
            double? item = null;
            if (x.ContainsKey(bottomResult.X))
            {
                item = x[bottomResult.X];
            }
            list.Add(Tuple.Create(bottomResult.X, item, (double?)bottomResult.Value));
        }
        return list;
    }

    /// <summary>
    /// Requires _view to be set. It closes and destroys the view in that order, then drops the
    /// reference so this view model no longer holds the window.
    /// </summary>
    void CloseWindow()
    {
        _view.Close();
        _view.Destroy();
        _view = null;
    }

    #endregion Private methods

}
