/*
 * Backs a dialog for picking a soil for a soil layer. Init lists the model's soils as transfer
 * objects and preselects the first one. The view binds to SoilTOList and SoilTO. The OK command
 * writes the chosen soil back onto the layer and closes the dialog.
 */
using System;
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.Input;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using log4net;


namespace ParatiePlus.UI.ViewModel
{
    public class SoilChooseViewModel : MvvmlightCompatViewModel
    {
        #region N LOCK

        /// <summary>
        /// ExecuteOkCommand closes the view stored in this property, so it has to be set before OK
        /// is used.
        /// </summary>
        public new SoilChooseView View
        {
            get
            {
                return _view;
            }

            set
            {
                _view = value;
            }
        }

        private SoilChooseView _view = null;

        #endregion

        public SoilChooseViewModel()
        {
            Console.WriteLine("******************* CONSTR SoilChooseViewModel()");
        }

        ~SoilChooseViewModel()
        {
            Console.WriteLine("******************* DESTR SoilChooseViewModel()");
        }

        #region BINDED

        public const string SoilTOListPropertyName = "SoilTOList";
        public const string SoilTOPropertyName = "SoilTO";
        private ObservableCollection<SoilTO> _soilTOList = new ObservableCollection<SoilTO>();
        private SoilTO _soilTO;

        public ObservableCollection<SoilTO> SoilTOList
        {
            get
            {
                return _soilTOList;
            }
            set
            {
                Set(SoilTOListPropertyName, ref _soilTOList, value);
            }
        }

        public SoilTO SoilTO
        {
            get
            {
                return _soilTO;
            }
            set
            {
                Set(SoilTOPropertyName, ref _soilTO, value);
            }
        }
        #endregion

        /// <summary>
        /// The layer being edited. OK writes the chosen soil into this same object, so the caller
        /// sees the choice through the instance it passed to Init.
        /// </summary>
        public SoilLayerTO SoilLayerTO
        {
            get;
            set;
        }

        #region SERVICES

        #endregion

        #region COMMANDS

        private RelayCommand _okCommand;

        /// <summary>
        /// Gets the OkCommand.
        /// </summary>
        public RelayCommand OkCommand
        {
            get
            {
                return _okCommand
                    ?? (_okCommand = new RelayCommand(ExecuteOkCommand));
            }
        }                                
        #endregion

        #region METHODS

        public void Init(SoilLayerTO layerTO)
        {          
            // A null layer leaves the list, the selection and the layer untouched.
            if (layerTO != null)
            {
                SoilLayerTO = layerTO;
                // A fresh collection is assigned through the setter, which raises the change
                // notification so the view rebinds instead of showing soils from an earlier call.
                SoilTOList = new ObservableCollection<SoilTO>();

                if (ServiceLocator.MainModelService.GetSoils() != null)
                {
                    foreach (var s in ServiceLocator.MainModelService.GetSoils())
                    {
                        SoilTOList.Add(SoilTO.CreateTO(s));
                    }
                }

                // With no soils the list is empty and SoilTO keeps its previous value.
                if (SoilTOList != null && SoilTOList.Count > 0)
                {
                    SoilTO = SoilTOList[0];
                }
            }           
        }

        private static readonly ILog logger = LogManager.GetLogger(typeof(SoilChooseViewModel));
        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");

            // When nothing is selected, the layer's soil is left as it was, but the dialog still
            // closes.
            if (SoilTO != null)
            {                
                SoilLayerTO.Soil = SoilTO.CreateMO(SoilTO);
            }
            _view.Close();
        }                

        #endregion
    }
}
