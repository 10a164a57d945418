/*
 * Backs the property dialog for one 3D footing. Init copies the footing into a transfer object and
 * builds one grid row for each entry in the footing's stage-data map. Apply and OK rebuild that
 * map from the rows with cloned data and register a modify action with CommandManager; OK then
 * closes, and Cancel closes without registering. SetZSurface recomputes the transfer object's Z
 * from the footing as currently edited and the current stage.
 */
using CommunityToolkit.Mvvm.Input;
using log4net;
using ParatiePlus.Command;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Controls;

namespace ParatiePlus.UI.ViewModel
{
    public class Footing3DPropertyViewModel : MvvmlightCompatViewModel
    {
        private Footing3DPropertyView _view;

        #region Constructors

        public Footing3DPropertyViewModel()
        {
            System.Console.WriteLine($"******************* CONSTR {GetType().Name}()");
        }

        ~Footing3DPropertyViewModel()
        {
            Console.WriteLine($"******************* DESTR {GetType().Name}()");
            Footing3DTO = null;
        }

        /// <summary>
        /// Rows come from every entry in the footing's stage-data map, in that map's enumeration
        /// order; DesignSection plays no part in which rows appear. Init must run before Apply or
        /// OK, which read the fields it sets.
        /// </summary>
        public void Init(Footing3D footing3D)
        {
            Footing3DTO = Footing3DTO.CreateTO(footing3D);
            DesignSection = ServiceLocator.ApplicationService.CurrentStage?.Parent;
            StageActivation = new TBRowsFooting3D();

            StageFooting3DDependentDataTO stageFDDTO = StageFooting3DDependentDataTO.CreateTO(footing3D);

            foreach (var kv in stageFDDTO.Data)
            {
                TBRowFooting3D row = new TBRowFooting3D(kv.Key, kv.Value);
                StageActivation.Add(row);
            }
        }

        #endregion

        #region Properties
        public Footing3DPropertyView View
        {
            get => _view;
            set => _view = value;
        }

        public const string DesignSectionPropertyName = "DesignSection";
        private DesignSection _designSection = null;
        public DesignSection DesignSection
        {

            get
            {
                return _designSection;
            }

            set
            {
                Set<DesignSection>(DesignSectionPropertyName, ref _designSection, value, false);
            }
        }


        public const string Footing3DTOPropertyName = "Footing3DTO";
        private Footing3DTO _footing3DTO = null;
        public Footing3DTO Footing3DTO
        {
            get
            {
                return _footing3DTO;
            }

            set
            {
                Set<Footing3DTO>(Footing3DTOPropertyName, ref _footing3DTO, value);
            }
        }

        public const string StageActivationPropertyName = "StageActivation";
        private TBRowsFooting3D _stageActivation;
        public TBRowsFooting3D StageActivation
        {
            get
            {
                return _stageActivation;
            }

            set
            {
                Set<TBRowsFooting3D>(StageActivationPropertyName, ref _stageActivation, value, true);
            }
        }
        #endregion

        #region Commands
        private static readonly ILog logger = LogManager.GetLogger(typeof(Footing3DPropertyViewModel));

        // OK
        private RelayCommand _okCommand;
        public RelayCommand OkCommand => _okCommand ?? (_okCommand = new RelayCommand(ExecuteOkCommand));

        /// <summary>
        /// OK closes whether or not anything changed, because ApplyModification has no failure
        /// result here.
        /// </summary>
        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");
            ApplyModification();
            Close();
        }

        // applica
        private RelayCommand _applyCommand;

        /// <summary>
        /// Gets the ApplyCommand.
        /// </summary>
        public RelayCommand ApplyCommand =>
        _applyCommand ?? (_applyCommand = new RelayCommand(ExecuteApplyCommand));

        private void ExecuteApplyCommand()
        {
            ApplyModification();
        }

        // Anulla
        private RelayCommand _cancelCommand;

        /// <summary>
        /// Gets the CancelCommand.
        /// </summary>
        public RelayCommand CancelCommand =>
        _cancelCommand ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand));

        private void ExecuteCancelCommand()
        {
            Close();
        }
        #endregion

        #region Methods
        public void Close()
        {
            this.View.Close();
            this.View = null;
        }

        /// <summary>
        /// The method starts from a fresh transfer object of the stored footing, fetched by id, and
        /// empties its map. It then refills the map from the rows, each keyed by its stage and
        /// holding the data returned by the clone service, and registers the edited footing
        /// together with that map.
        /// </summary>
        private void ApplyModification()
        {
            StageFooting3DDependentDataTO newStageFDDTO = StageFooting3DDependentDataTO.CreateTO(ServiceLocator.Footing3DService.GetFooting3DById(_footing3DTO.Id));
            newStageFDDTO.Data.Clear();

            foreach (TBRowFooting3D row in _stageActivation)
            {
                Footing3DStageDependentData newSFDD = ServiceLocator.CloneService.CloneFooting3DStageDependentData(row.Data);
                newStageFDDTO.Data.Add(row.Stage, newSFDD);
            }
            CommandManager.RegisterActionRequest(new ModifyFooting3DTOAction(_footing3DTO, newStageFDDTO));
        }

        /// <summary>
        /// The footing is built from the current transfer object, so unsaved edits count in the
        /// surface lookup. With no current stage the footing is still built, but Z is simply set to
        /// 0.0.
        /// </summary>
        public void SetZSurface()
        {
            Footing3D footing = TransferObject.Footing3DTO.CreateMO(Footing3DTO);
            Stage stage = ServiceLocator.ApplicationService.CurrentStage;
            if (stage != null)
            {
                Footing3DTO.Z = ServiceLocator.Footing3DService.GetZSurface(footing, stage);
            } else
            {
                Footing3DTO.Z = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(0.0);                
            }
        }

        #endregion
    }

    public class TBRowsFooting3D : List<TBRowFooting3D>
    {
        public TBRowsFooting3D()
        {

        }
    }

    /// <summary>
    /// One grid row. It holds the stage, its Id and Name copied at construction, and that stage's
    /// data; the stage must not be null.
    /// </summary>
    public class TBRowFooting3D
    {
        public TBRowFooting3D()
        {

        }

        public TBRowFooting3D(Stage stage, Footing3DStageDependentData data)
        {
            this.Stage = stage;
            this.StageNum = stage.Id;
            this.StageName = stage.Name;
            this.Data = data;
        }

        public Stage Stage { get; set; }
        public int StageNum { get; set; }
        public string StageName { get; set; }

        public Footing3DStageDependentData Data { get; set; }
    }
}
