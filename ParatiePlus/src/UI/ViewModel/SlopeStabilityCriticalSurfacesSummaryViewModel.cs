/*
 * Backs a window that lists a slope-stability analysis's critical surfaces, numbering them from 1,
 * and shows or hides grid columns to suit the current stage. The caller assigns View and then
 * calls Init with the results. Init uses the view directly outside the polyline branch, so View
 * must be set first. Count and stringFilters query the service locator on every read, so they
 * follow the current stage, design assumption and project filters. ShowSelected records the chosen
 * index with the slope-stability service and then broadcasts a MODIFY event, so other listeners
 * can show that surface.
 */
using QuaveVia;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ParatiePlus.Event;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using System;
using System.Collections.Generic;

namespace ParatiePlus.UI.ViewModel
{
    public class SlopeStabilityCriticalSurfacesSummaryViewModel : MvvmlightCompatViewModel
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(SlopeStabilityCriticalSurfacesSummaryViewModel));
        /// <summary>
        /// Init sets this true only when the first result alone qualifies; later results are not
        /// checked.
        /// </summary>
        private const string HideFSoverGammaRPropertyName = "HideFSoverGammaR";
        private bool _hideFSoverGammaR;
        public bool HideFSoverGammaR
        {
            get
            {
                return _hideFSoverGammaR;
            }

            set
            {
                Set(HideFSoverGammaRPropertyName, ref _hideFSoverGammaR, value);
            }
        }
        private const string ResultsPropertyName = "Results";
        private List<Tuple<int, SlopeStabilityResults>> _results;
        public List<Tuple<int, SlopeStabilityResults>> Results
        {
            get
            {
                return _results;
            }

            set
            {
                Set(ResultsPropertyName, ref _results, value);
            }
        }

        public SlopeStabilityCriticalSurfacesSummaryViewModel()
        {
        }

        public void Init(List<SlopeStabilityResults> results)
        {
           
            // Init resets the flag and replaces Results with a new list, so the grid is not left
            // holding an earlier call's rows. With null or empty input the grid stays empty, and
            // CircularCriticalSurfaceResult and the column visibilities keep whatever values they
            // had before.
            HideFSoverGammaR = false;
            Results = new List<Tuple<int, SlopeStabilityResults>>();
            if (results != null && results.Count > 0 )
            {
                var res0 = results[0];
                // Both conditions must hold. For example, an FS other than 999 with GammaR 1.0
                // hides the column. A GammaR of 1.1 is further from 1 than
                // PelderoConstants.Tolerance, presumably, so the column stays shown.
                if (res0.FS.Value.Value != 999 && Math.Abs(res0.GammaR - 1) <= PelderoConstants.Tolerance)
                {
                    HideFSoverGammaR = true;
                }

                // The method is read from the current stage, not from the results passed in, so
                // the stage should be the one that produced them. Polyline surfaces hide the X, Z
                // and R columns, which circular results show.
                if (ServiceLocator.ApplicationService.CurrentStage.SlopeStabilityAnalysisProperty.CriticalSurfaceMethod == ParatiePlusModel.Model.CriticalSurfaceMethodTypeEnum.POLYLINE)
                {
                    CircularCriticalSurfaceResult = false;
                    if(_view != null)
                    {
                        _view.Xcolumn.Visibility = System.Windows.Visibility.Hidden;
                        _view.Zcolumn.Visibility = System.Windows.Visibility.Hidden;
                        _view.Rcolumn.Visibility = System.Windows.Visibility.Hidden; 
                    }
                    
                }
                else
                {
                    CircularCriticalSurfaceResult = true;
                    _view.Xcolumn.Visibility = System.Windows.Visibility.Visible;
                    _view.Zcolumn.Visibility = System.Windows.Visibility.Visible;
                    _view.Rcolumn.Visibility = System.Windows.Visibility.Visible;
                }

                // iter numbers rows in input order: results a, b, c become (1,a), (2,b), (3,c).
                // count tallies the results whose ProcessIssue differs from string.Empty, and a
                // null ProcessIssue also counts.
                int iter = 1;
                int count = 0;
                foreach (SlopeStabilityResults res in results)
                {

                    Results.Add(new Tuple<int, SlopeStabilityResults>(iter++, res));
                    if(res.ProcessIssue != string.Empty)
                    {
                        count++;
                    }
                   
                
                }
                // The issue column appears when at least one result has a process issue.
                if (count > 0)
                {
                    _view.Issuecolumn.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    _view.Issuecolumn.Visibility = System.Windows.Visibility.Hidden;
                }
            }

        }

        /// <summary>
        /// This value is computed anew on each read and raises no change notification of its own.
        /// </summary>
        public int Count
        {
            get
            {
                var stage = ServiceLocator.ApplicationService.CurrentStage;
                var assumption = ServiceLocator.ApplicationService.CurrentDesignAssumption;
                return ServiceLocator.SlopeStabilityService.GetResultsCountNotFiltered(stage, assumption);
            }
        }
        
        /// <summary>
        /// Returns an empty string when the project has no CriticalSurfaceFilters.
        /// </summary>
        public string stringFilters
        {
            get
            {
                var project = ServiceLocator.MainModelService.GetProject();
                var filter = project.CriticalSurfaceFilters;
                if (filter != null)
                {
                    return filter.GetFiltersString();
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        /// <summary>
        /// Assigned only through the write-only View property. CloseWindow clears it.
        /// </summary>
        private SlopeStabilityCriticalSurfacesSummaryView _view;
        public SlopeStabilityCriticalSurfacesSummaryView View { set { _view = value; } }

        
        /// <summary>
        /// Property CircularCriticalSurfaceResult
        /// </summary>
        private const string CircularCriticalSurfaceResultPropertyName = "CircularCriticalSurfaceResult";
        private bool _circularCriticalSurfaceResult;
        public bool CircularCriticalSurfaceResult
        {
            get
            {
                return _circularCriticalSurfaceResult;
            }
            set
            {
                Set(CircularCriticalSurfaceResultPropertyName, ref _circularCriticalSurfaceResult, value);
            } 
        }
        private const string ValuesListPropertyName = "ValuesList";
        private List<Tuple<double, double?, double?>> _valuesListList;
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

        private const string ColumnsListPropertyName = "ColumnsList";
        private List<string> _columnsList;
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


        #region Close Command

        private RelayCommand _closeCommandCommand;
        /// <summary>
        /// The command is created on first access and then reused.
        /// </summary>
        public RelayCommand CloseCommand
        {
            get { return _closeCommandCommand ?? (_closeCommandCommand = new RelayCommand(ExecuteCloseCommand )); }
        }

        private void ExecuteCloseCommand()
        {
            CloseWindow();   
        }


        /// <summary>
        /// The order matters: close, then destroy, then drop the reference. Because _view is null
        /// afterwards, a second close needs a fresh View assignment.
        /// </summary>
        private void CloseWindow()
        {
            _view.Close();
            _view.Destroy();
            _view = null;
        }
        #endregion Close Command

        public void ShowSelected(int index)
        {
            // The selection is stored before the event is sent, so receivers that read the
            // selected FS see the new index.
            ServiceLocator.SlopeStabilityService.SetSelectedFS(index);

            ParatiePlus.TransferObject.UserRequestTO request = new ParatiePlus.TransferObject.UserRequestTO(ParatiePlus.TransferObject.UserRequestTypeEnum.SHOW_RESULT_SLOPE_STABILITY_SELECTED_CRITICAL_SURFACE);
            logger.Debug("EVENT SND - UserRequestTO (SHOW_RESULT_SLOPE_STABILITY_SELECTED_CRITICAL_SURFACE) - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<ParatiePlus.TransferObject.UserRequestTO>(EventType.MODIFY, request));

        }


    }
}
