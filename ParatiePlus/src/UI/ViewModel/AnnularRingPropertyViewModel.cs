using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using ParatiePlus.Command;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using SeepageAnalysis;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// The AnnularRingPropertyViewModel class
    /// </summary>
    public class AnnularRingPropertyViewModel : MvvmlightCompatViewModel
    {
        #region Private Static Field

        /// <summary>The logger of the class. </summary>
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(AnnularRingPropertyViewModel));

        #endregion



        /// <summary>
        /// Costruttore
        /// </summary>
        public AnnularRingPropertyViewModel()
        {
            System.Console.WriteLine("******************* CONSTR AnnularRingPropertyViewModel()");
        }

        /// <summary>
        /// Init AnnularRingPropertyViewModel
        /// </summary>
        public void Init(AnnularRing AnnularRing)
        {
            // The transfer object is built from the ring before Wall is read, so a null ring
            // throws at the first line.
            AnnularRingTO = AnnularRingTO.CreateTO(AnnularRing);
            Wall = AnnularRing.Wall;
            // DesignSection is null when no stage is current; the rows then follow the stages
            // stored for this ring.
            DesignSection = ServiceLocator.ApplicationService.CurrentStage == null ? null : ServiceLocator.ApplicationService.CurrentStage.Parent;
            // construisco la tabella per la attivazione in fase
            StageActivation = new TBRowsAnnularRing();
            StageAnnularRingDependentDataTO sAnnularRingData = StageAnnularRingDependentDataTO.CreateTO(AnnularRing);
            // Rows follow the design section's stage order and include only stages that have data
            // for this ring; stages without an entry get no row.
            foreach (Stage s in (IEnumerable<Stage>)DesignSection?.StageList ?? sAnnularRingData.Data.Keys)
            {
                if (sAnnularRingData.Data.ContainsKey(s))
                {
                    TBRowAnnularRing row = new TBRowAnnularRing(s, sAnnularRingData.Data[s]);
                    StageActivation.Add(row);
                }

            }
        }

        /// <summary>
        /// Distruttore
        /// </summary>
        ~AnnularRingPropertyViewModel()
        {
            System.Console.WriteLine("******************* DESTR AnnularRingPropertyViewModel()");
            AnnularRingTO = null;
        }

        #region Variabili interfaccia grafica

        /// <summary>
        /// View del Transfer Object
        /// </summary>
        private AnnularRingPropertyView _view;
        public AnnularRingPropertyView View
        {
            set
            {
                _view = value;
            }
            get
            {
                return _view;
            }
        }

        /// <summary>
        /// Canvas of the relation list
        /// </summary>
        public Canvas RelationListCanvas;
        #endregion

        #region Define Observable Property  Wall

        /// <summary>
        /// The <see cref="Wall" /> definition of the <see cref="Wall" /> property.
        /// </summary>
        public const string WallPropertyName = "Wall";

        private Wall _wall = null;

        /// <summary>
        /// Callback for the <see cref="Wall" /> value change of the <see cref="Wall" /> property
        /// </summary>
        public Wall Wall
        {
            get
            {
                return _wall;
            }

            set
            {
                // Wall is not broadcast through the messenger; only PropertyChanged is raised.
                Set(WallPropertyName, ref _wall, value, false);
            }
        }
        #endregion


        #region Define Observable Property  DesignSection

        /// <summary>
        /// The <see cref="DesignSection" /> definition of the <see cref="DesignSection" /> property.
        /// </summary>
        public const string DesignSectionPropertyName = "DesignSection";

        private DesignSection _designSection = null;

        /// <summary>
        /// Callback for the <see cref="DesignSection" /> value change of the <see cref="DesignSection" /> property
        /// </summary>
        public DesignSection DesignSection
        {
            get
            {
                return _designSection;
            }

            set
            {
                Set(DesignSectionPropertyName, ref _designSection, value, false);
            }
        }

        #endregion

        #region Define Observable Property  AnnularRingTO

        /// <summary>
        /// The <see cref="AnnularRingTO" /> definition of the <see cref="AnnularRingTO" /> property.
        /// </summary>
        public const string _AnnularRingTOPropertyName = "AnnularRingTO";

        private AnnularRingTO _AnnularRingTO = null;

        /// <summary>
        /// Callback for the <see cref="AnnularRingTO" /> value change of the <see cref="AnnularRingTO" /> property
        /// </summary>
        public AnnularRingTO AnnularRingTO
        {
            get
            {
                return _AnnularRingTO;
            }

            set
            {
                Set(_AnnularRingTOPropertyName, ref _AnnularRingTO, value, false);

            }
        }
        #endregion


        #region Variabili Tabella

        #region Define Observable Property StageActivation

        /// <summary>
        /// The <see cref="StageActivation" /> definition of the <see cref="StageActivation" /> property.
        /// </summary>
        public const string StageActivationPropertyName = "StageActivation";

        private TBRowsAnnularRing _stageActivation = null;

        /// <summary>
        /// Callback for the <see cref="StageActivation" /> value change of the <see cref="StageActivation" /> property
        /// </summary>
        public TBRowsAnnularRing StageActivation
        {
            get
            {
                return _stageActivation;
            }
            set
            {
                // Replacing the table is broadcast through the messenger (true).
                Set(StageActivationPropertyName, ref _stageActivation, value, true);
            }
        }
        #endregion
        #endregion

        #region Command

        #region OkCommand

        /// <summary>RelayCommand variable</summary>
        private RelayCommand _okCommand;
        /// <summary>Command OkCommand 
        /// </summary>
        public RelayCommand OkCommand
        {
            get
            {
                return _okCommand ?? (_okCommand = new RelayCommand(
                    () =>
                    {
                        ExecuteOkCommand();
                    }));
            }
        }
        /// <summary>Esegue l'ok di AnnularRingPropertyViewModel
        /// </summary>
        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");
            ApplyModification();
            Close();
        }
        #endregion

        #region ApplyCommand

        /// <summary>RelayCommand variable</summary>
        private RelayCommand _applyCommand;
        /// <summary>Command ApplyCommand
        /// </summary>
        public RelayCommand ApplyCommand
        {
            get
            {
                return _applyCommand ?? (_applyCommand = new RelayCommand(
                    () =>
                    {
                        ExecuteApplyCommand();
                    }));
            }
        }
        /// <summary>Esegue ApplyCommand di AnnularRingPropertyViewModel
        /// </summary>
        private void ExecuteApplyCommand()
        {
            ApplyModification();
        }
        #endregion

        #region CancelCommand

        /// <summary>RelayCommand variable</summary>
        private RelayCommand _cancelCommand;
        /// <summary>Command CancelCommand
        /// </summary>
        public RelayCommand CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = new RelayCommand(
                    () =>
                    {
                        ExecuteCancelCommand();
                    }));
            }
        }
        /// <summary>Esegue CancelCommand di AnnularRingPropertyViewModel
        /// </summary>
        private void ExecuteCancelCommand()
        {
            Close();
        }
        #endregion

        #region EditSectionCommand

        /// <summary>RelayCommand variable</summary>
        private RelayCommand _editSectionCommand;
        /// <summary>Command Editsection
        /// </summary>
        public RelayCommand EditSectionCommand
        {
            get
            {
                return _editSectionCommand ?? (_editSectionCommand = new RelayCommand(
                    () =>
                    {
                        ExecuteEditSectionCommand();
                    }));
            }
        }
        /// <summary>Edit Section
        /// </summary>
        private void ExecuteEditSectionCommand()
        {
            logger.Debug("ExecuteEditSectionCommand");
            AnnularRingSectionCatalogView view = new AnnularRingSectionCatalogView();
            // The catalog view model comes from the dependency injection container and throws if
            // it is not registered.
            AnnularRingSectionCatalogViewModel vm = ServiceLocator.Provider.GetRequiredService<AnnularRingSectionCatalogViewModel>();

            AnnularRingSectionTO currentSect = null;
            // With no section on the ring the catalog opens with a null current section.
            if (AnnularRingTO.Section != null)
            {
                // A copy of the section is passed, so the catalog does not edit the ring's section
                // object directly.
                currentSect = AnnularRingSectionTO.CreateTO(AnnularRingTO.Section);
            }
            vm.SetView(view, currentSect);
            // UpdateSections runs when the catalog reports a change, while this dialog is still
            // open underneath.
            vm.SetCallback(UpdateSections);
            view.ShowDialog();

        }
        #endregion

        #region Metodi del comando
        /// <summary>Close di AnnularRingPropertyViewModel
        /// </summary>
        public void Close()
        {
            this.View.Close();
            // The view is cleared after closing; later UpdateSections calls then do nothing.
            this.View = null;
        }
        /// <summary>
        /// Metodo di modifica
        /// </summary>
        private void ApplyModification()
        {
            // The stage data is rebuilt from the stored ring by id, not from the transfer object,
            // then replaced entirely by the table rows.
            StageAnnularRingDependentDataTO aData = StageAnnularRingDependentDataTO.CreateTO(ServiceLocator.AnnularRingService.GetAnnularRingById(this._AnnularRingTO.Id));
            // Clearing first means stages removed from the table drop out of the saved data.
            aData.Data.Clear();
            foreach (TBRowAnnularRing row in _stageActivation)
            {
                // Each row's data is cloned so that later grid edits do not change the registered
                // action's data, which keeps undo consistent.
                AnnularRingStageDependentData newAData = ServiceLocator.CloneService.CloneAnnularRingStageDependentData(row.Data);
                // Add throws if two rows refer to the same stage; Init creates at most one row per
                // stage.
                aData.Data.Add(row.Stage, newAData);
            }
            // The change goes through the command manager as an action so it can be undone.
            CommandManager.RegisterActionRequest(new ModifyAnnularRingTOAction(_AnnularRingTO, aData));
        }

        /// <summary>
        /// update delle sezioni
        /// </summary>
        private void UpdateSections()
        {
            if (_view != null)
            {
                AnnularRingTO oldAnnularRingTO = AnnularRingTO;
                // Setting null then the old value forces two change notifications so bindings
                // reread the section even though the object reference does not change.
                AnnularRingTO = null;
                AnnularRingTO = oldAnnularRingTO;
                _view.UpdateSections();
            }

        }
        #endregion
        #endregion
    }
    /// <summary>
    /// Stage dependent data to be used in transfer object
    /// </summary>
    public class TBRowsAnnularRing : List<TBRowAnnularRing>
    {
        public TBRowsAnnularRing()
        {

        }
    }
    /// <summary>
    /// Stage dependent data to be used in transfer object
    /// </summary>
    public class TBRowAnnularRing
    {
        public TBRowAnnularRing()
        {

        }

        public TBRowAnnularRing(Stage stage, AnnularRingStageDependentData data)
        {
            Stage = stage;
            // StageNum and StageName are copied once at construction and do not follow later
            // changes to the stage.
            StageNum = stage.Id;
            StageName = stage.Name;
            Data = data;
        }

        public Stage Stage { get; set; }
        public int StageNum { get; set; }
        public string StageName { get; set; }
        public AnnularRingStageDependentData Data { get; set; }

    }
}
