/*
 * Edits the project's critical-surface filters: a flag each for whether the FS range and the area
 * range apply, plus min and max bounds for each. Init fetches the project's
 * CriticalSurfaceFilters, creating and attaching one if it is missing. It then points each backing
 * field at the matching member of that filter and builds a second CriticalSurfaceFilters from it
 * as a reference point. The setters write into the objects Init read from the filter, and nothing
 * restores earlier values. On close, the filter is compared with the reference copy, and a MODIFY
 * event is sent only if they differ.
 */
using log4net;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModel.Model;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlus.Event;
using System;

namespace ParatiePlus.UI.ViewModel
{
    public class SlopeStabilityResultsFiltersViewModel : MvvmlightCompatViewModel
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(SlopeStabilityResultsFiltersViewModel));
        /// <summary>
        /// _filters is the project's live filter object. oldFilters is built from it at the end of
        /// Init and is compared against it on close.
        /// </summary>
        private CriticalSurfaceFilters _filters;
        CriticalSurfaceFilters oldFilters;
        public SlopeStabilityResultsFiltersViewModel()
        {
           
        }


        public void Init()
        {

            // Init must run before any setter, because every setter dereferences a backing field
            // that stays null until this method assigns it.
            _filters = ServiceLocator.MainModelService.GetProject().CriticalSurfaceFilters;
            if (_filters == null)
            {
                _filters = new CriticalSurfaceFilters();
                ServiceLocator.MainModelService.GetProject().CriticalSurfaceFilters = _filters;

            }
      
            _rangeFsRequired = _filters.rangeFsRequired;
            // The backing fields are assigned directly, bypassing the public setters, so each
            // change is announced by hand to refresh the bindings.
            OnPropertyChanged("rangeFsRequired");

            _rangeAreaRequired = _filters.rangeAreaRequired;
            OnPropertyChanged("rangeAreaRequired");

            _minFsRequired = _filters.minFsRequired;
            OnPropertyChanged("minFsRequired");
          

            _maxFsRequired = _filters.maxFsRequired;
            OnPropertyChanged("maxFsRequired");
          
          

            _minAreaRequired = _filters.minAreaRequired;
            OnPropertyChanged("minAreaRequired");
           

            _maxAreaRequired = _filters.maxAreaRequired;
            OnPropertyChanged("maxAreaRequired");

            // The reference copy is taken after a missing filter has been created, so a newly
            // attached default filter does not count as a change.
            oldFilters = new CriticalSurfaceFilters(_filters);

        }



        /// <summary>
        /// A range flag's getter returns false and its setter throws until Init assigns its
        /// backing field.
        /// </summary>
        private MyBool _rangeFsRequired { set; get; }
        public Boolean rangeFsRequired
        { get
            {
                
                if (_rangeFsRequired != null)
                {
                    return _rangeFsRequired.Value.Value;
                }
                else
                { 
                    return false; 
                }
                

            } 
          set
            {
                _rangeFsRequired.Value = value ;
                OnPropertyChanged("rangeFsRequired");
            } 
        }



        private MyBool _rangeAreaRequired { set; get; }
        public Boolean rangeAreaRequired
        {
            get
            {

                if (_rangeAreaRequired != null)
                {
                    return _rangeAreaRequired.Value.Value;
                }
                else
                {
                    return false;
                }


            }
            set
            {
                _rangeAreaRequired.Value = value;
                OnPropertyChanged("rangeAreaRequired");
            }
        }


        private PhysicalPure _minFsRequired { set; get; }
        /// <summary>
        /// The getter returns the PhysicalPure backing value where a double? is expected.
        /// </summary>
        public Double? minFsRequired
        {
            get
            {
                return _minFsRequired;

            }
            set
            {
                _minFsRequired.Value = value;
                OnPropertyChanged("minFsRequired");
            }
        }


        private PhysicalPure _maxFsRequired { set; get; }
        public Double? maxFsRequired
        {
            get
            {
                return _maxFsRequired;

            }
            set
            {
                _maxFsRequired.Value = value;
                OnPropertyChanged("maxFsRequired");
            }
        }

        /// <summary>
        /// The unit label for dimensionless quantities in the current unit system.
        /// </summary>
        public string FsUnits
        {
            get
            {

                return UomSystem.GetUomLabel(PhysicalTypeEnum.PURE, ParatiePlusModel.Model.Environment.CurrentUomSystem);

            }

        }



        private PhysicalArea _minAreaRequired { set; get; }
        public Double? minAreaRequired
        {
            get
            {
                return _minAreaRequired;

            }
            set
            {
                _minAreaRequired.Value = value;
                OnPropertyChanged("minAreaRequired");
            }
        }


        private PhysicalArea _maxAreaRequired { set; get; }
        public Double? maxAreaRequired
        {
            get
            {
                return _maxAreaRequired;

            }
            set
            {
                _maxAreaRequired.Value = value;
                OnPropertyChanged("maxAreaRequired");
            }
        }

        public string AreaUnits
        {
            get
            {

                // Builds a volume-per-length label. For example, a volume label of m^3 and a
                // length label of m give m³/m. Only the literal "^3" is replaced.
                return UomSystem.GetUomLabel(PhysicalTypeEnum.VOLUME, ParatiePlusModel.Model.Environment.CurrentUomSystem).Replace("^3","³") + "/" + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem);

            }

        }

        SlopeStabilityResultsFiltersView _view;
        public SlopeStabilityResultsFiltersView View { set { _view = value; } }


        #region Close Command

        private RelayCommand _closeCommandCommand;
        public RelayCommand CloseCommand
        {
            get { return _closeCommandCommand ?? (_closeCommandCommand = new RelayCommand(ExecuteCloseCommand)); }
        }

        /// <summary>
        /// The window closes before the comparison. The event carries a null payload, so receivers
        /// must read the filters from the project themselves.
        /// </summary>
        private void ExecuteCloseCommand()
        {
            CloseWindow();
            if (!_filters.Equals(oldFilters))
            {
                var designSection = ServiceLocator.ApplicationService.CurrentStage.Parent;
                logger.Debug("EVENT SND - DesignSectionBasicProperties - MODIFY - from CriticalSurfaceFilters");
                WeakReferenceMessenger.Default.Send(new Event<CriticalSurfaceFilters>(EventType.MODIFY, null));

            }


        }


        /// <summary>
        /// Close, then destroy, then drop the reference. A later close needs a new View assignment.
        /// </summary>
        private void CloseWindow()
        {
            _view.Close();
            _view.Destroy();
            _view = null;
        }
        #endregion Close Command

      
    }
}
