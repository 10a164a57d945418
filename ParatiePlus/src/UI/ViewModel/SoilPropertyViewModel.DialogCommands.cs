/*
 * Backs the soil property dialog. It exposes bindable properties whose setters go through Set,
 * which stores the value and passes the property name, and relay commands that edit the working
 * SoilTOList and commit it. The add, clone, delete, purge and file-import commands change only
 * that list and then call UpdateColumnCanUserNavigate. OK and Apply first pass CheckIfCanCommitt.
 * When the dialog serves a wizard, they hand the soils straight to MainModelService. Otherwise
 * they register a ModifySoilTOListAction with CommandManager. Each command is built on first read
 * and cached in its backing field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using CommunityToolkit.Mvvm.Input;

using ParatiePlus.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows;
using ParatiePlus.Command;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModel.Model;
using Microsoft.Win32;
using ParatiePlusModelAnalyzer;
using ParatiePlusLocalization;

namespace ParatiePlus.UI.ViewModel
{
    public partial class SoilPropertyViewModel : MvvmlightCompatViewModel
    {
        /// <summary>
        /// Besides storing the flag, enabling the clay tab on a soil whose clay behaviour is still
        /// UNDEFINED switches it to DRAINED and gives it a full set of clay defaults, the same
        /// values ExecuteAddSoilCommand uses.
        /// </summary>
        public bool IsEnabledTabClay
        {
            get { return _isEnabledTabClay; }
            set 
            {
                // Set runs before the check, so the flag is stored and announced whether or not
                // defaults get filled in.
                Set(nameof(IsEnabledTabClay), ref _isEnabledTabClay, value);
                if (value && this.SoilTO.ClayBehaviour == SoilClayBehaviourEnum.UNDEFINED) // then set reasonable value
                {
                    // create copy of current soil to restore it if undo
                    Soil aCopySoil = SoilTO.CreateMO(this.SoilTO);
                    // The copy gets a fresh Guid, so its identity differs from the soil being
                    // edited.
                    aCopySoil.Id = GuidGenerator.GenerateNewGuid();
                    SoilTO aCopySoilTO = SoilTO.CreateTO(aCopySoil);

                    // The edited soil is a new TO built from the current one, not the current
                    // instance changed in place.
                    SoilTO aSoilTO = SoilTO.CreateTO(this.SoilTO);
                    aSoilTO.ClayBehaviour = SoilClayBehaviourEnum.DRAINED;
                    // Defaults are written in the M_KN_S_K system and converted to the project's
                    // units, so 3000 stays 3000 only when the project already uses that system;
                    // the same pattern applies to Su below.
                    aSoilTO.ElasticConstantEu = new PhysicalPressure(UomSystem.Convert(new PhysicalPressure(3000), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);
                    aSoilTO.ResistanceClayFiCV = new PhysicalAngle(26.0);
                    aSoilTO.ResistanceClayFiP = new PhysicalAngle(18.0);
                    aSoilTO.ResistanceClaySu = new PhysicalPressure(UomSystem.Convert(new PhysicalPressure(10000), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);
                    aSoilTO.ResistanceClaySuGradient = new PhysicalUnitWeight(0.0);
                    aSoilTO.ResistanceClayAppCohe = new PhysicalPressure(0.0);
                    aSoilTO.ResistanceClayAppCoheGradient = new PhysicalUnitWeight(0.0);
                    aSoilTO.ResistanceClayThrustKacv = new PhysicalPure(0.0);
                    aSoilTO.ResistanceClayThrustKap = new PhysicalPure(0.0);
                    aSoilTO.ResistanceClayThrustKpcv = new PhysicalPure(0.0);
                    aSoilTO.ResistanceClayThrustKpp = new PhysicalPure(0.0);

                    // The backing field is overwritten directly with the copy, bypassing the
                    // SoilTO setter; only the next assignment goes through the setter, replacing
                    // the copy with the defaulted soil.
                    _soilTO = aCopySoilTO;
                    this.SoilTO = aSoilTO;
                }
            }
        }

        /// <summary>
        /// Gates whether the dialog accepts the current value; it only stores the flag and
        /// notifies.
        /// </summary>
        public bool IsEnabledAcceptValue
        {
            get { return _isEnabledAcceptValue; }
            set { Set(nameof(IsEnabledAcceptValue), ref _isEnabledAcceptValue, value); }
        }

        /// <summary>
        /// The change notification uses the DesignPropertyPropertyName constant rather than nameof,
        /// so bindings must match that constant's value.
        /// </summary>
        public DesignProperty DesignPropertySettings
        {
            get { return _designPropertySettings; }
            set { Set(DesignPropertyPropertyName, ref _designPropertySettings, value); }
        }

        // for DMT calculation
        public string DMT_classification
        {
            // DMT result values and their paired DMT_explain_* texts; each setter only stores and
            // notifies, with no calculation here.
            get { return _dMT_classification; }
            set { Set(nameof(DMT_classification), ref _dMT_classification, value); }
        }
        public PhysicalPure DMT_gammaratio
        {
            get { return _dMT_gammaratio; }
            set { Set(nameof(DMT_gammaratio), ref _dMT_gammaratio, value); }
        }
        public PhysicalPure DMT_Rm
        {
            get { return _dMT_Rm; }
            set { Set(nameof(DMT_Rm), ref _dMT_Rm, value); }
        }
        public PhysicalPressure DMT_M
        {
            get { return _dMT_M; }
            set { Set(nameof(DMT_M), ref _dMT_M, value); }
        }
        public PhysicalAngle DMT_Phi
        {
            get { return _dMT_Phi; }
            set { Set(nameof(DMT_Phi), ref _dMT_Phi, value); }
        }
        public PhysicalPure DMT_OCR
        {
            get { return _dMT_OCR; }
            set { Set(nameof(DMT_OCR), ref _dMT_OCR, value); }
        }
        public PhysicalPure DMT_K0
        {
            get { return _dMT_K0; }
            set { Set(nameof(DMT_K0), ref _dMT_K0, value); }
        }
        public PhysicalPure DMT_PSI
        {
            get { return _dMT_PSI; }
            set { Set(nameof(DMT_PSI), ref _dMT_PSI, value); }
        }
        public PhysicalPressure DMT_Su
        {
            get { return _dMT_Su; }
            set { Set(nameof(DMT_Su), ref _dMT_Su, value); }
        }
        public PhysicalPressure DMT_u0
        {
            get { return _dMT_u0; }
            set { Set(nameof(DMT_u0), ref _dMT_u0, value); }
        }
        public string DMT_explain_gw
        {
            get { return _dMT_explain_gw; }
            set { Set(nameof(DMT_explain_gw), ref _dMT_explain_gw, value); }
        }
        public string DMT_explain_u0
        {
            get { return _dMT_explain_u0; }
            set { Set(nameof(DMT_explain_u0), ref _dMT_explain_u0, value); }
        }
        public string DMT_explain_su
        {
            get { return _dMT_explain_su; }
            set { Set(nameof(DMT_explain_su), ref _dMT_explain_su, value); }
        }
        public string DMT_explain_phi
        {
            get { return _dMT_explain_phi; }
            set { Set(nameof(DMT_explain_phi), ref _dMT_explain_phi, value); }
        }
        public string DMT_explain_m
        {
            get { return _dMT_explain_m; }
            set { Set(nameof(DMT_explain_m), ref _dMT_explain_m, value); }
        }
        public string DMT_explain_ocr
        {
            get { return _dMT_explain_ocr; }
            set { Set(nameof(DMT_explain_ocr), ref _dMT_explain_ocr, value); }
        }
        public string DMT_explain_k0
        {
            get { return _dMT_explain_k0; }
            set { Set(nameof(DMT_explain_k0), ref _dMT_explain_k0, value); }
        }
        public string DMT_explain_psi
        {
            get { return _dMT_explain_psi; }
            set { Set(nameof(DMT_explain_psi), ref _dMT_explain_psi, value); }
        }

        /// <summary>
        /// Text describing the clay Su formula, stored and notified like the DMT explanations.
        /// </summary>
        public string ClaySu_explain_formula
        {
            get { return _claySu_explain_formula; }
            set { Set(nameof(ClaySu_explain_formula), ref _claySu_explain_formula, value); }
        }


        // for FLAC calculation
        public AnalysisProperty AnalysisPropertySettings
       {
            // The notification name comes from the AnalysisPropertyPropertyName constant.
            get { return _analysisPropertySettings; }
            set { Set(AnalysisPropertyPropertyName, ref _analysisPropertySettings, value); }
        }
       

        /// <summary>
        /// The list of FLAC soil models offered to the user.
        /// </summary>
        public List<FLACSoilModelEnum> FlacModel
        {
            get 
            {
                // Whenever the stored list is empty on read, it is refilled with ELASTIC,
                // PLASTIC_HARDENING and MOHR_COULOMB in that order, so an empty list passed to the
                // setter comes back with those three entries.
                if (_flacModel.Count <= 0)
                {
                    _flacModel.Add(FLACSoilModelEnum.ELASTIC);
                    _flacModel.Add(FLACSoilModelEnum.PLASTIC_HARDENING);
                    _flacModel.Add(FLACSoilModelEnum.MOHR_COULOMB);
                }
                return _flacModel;
            }
            set { Set(nameof(FlacModel), ref _flacModel, value); }
        }


        // the commands


        public RelayCommand OkCommand
        {
            // Created on first access and reused afterwards, so the binding always sees the same
            // command instance.
            get { return _okCommandCommand ?? (_okCommandCommand = new RelayCommand(ExecuteOkCommand)); }
        }
        void ExecuteOkCommand()
        {
            // If validation fails, nothing is committed and the dialog stays open.
            if (CheckIfCanCommitt() == true)
            { 
            // if properties have been modified then call commandmanager, otherwise not, at the end close
            if (this._usedbywizards)
            {
                // update the WizardsData if launched from a wizard
                List<Soil> aList = SoilTO.CreateMOList(this.SoilTOList.ToList<SoilTO>());
                // In the wizard path the model objects replace the soils directly, without a
                // change check and without a registered action.
                ServiceLocator.MainModelService.SetSoils(aList);
            }
            else // apply command
            {
                logger.Debug("ExecuteOkCommand");
                // check if there are actually changes, if not do nothing
                bool doApply = false;

                // A different count means soils were added or removed, so the list is treated as
                // changed without comparing content.
                if (SoilTOList.Count != this.soilModelList.Count)
                    doApply = true;
                else // count are the same, check the content
                {
                    // The comparison is positional against soilModelList, so reordering soils
                    // whose content differs counts as a change.
                    for (int i = 0; i < soilModelList.Count; i++)
                    {
                        // these lists are created at the beginning when the dialog starts
                        if (SoilTO.CreateTO(soilModelList[i]).EqualsByContent(SoilTOList[i]) == false)
                        {
                            doApply = true;
                            break;
                        }
                    }
                }

                // An action is registered only when something differs, so pressing OK on an
                // untouched list leaves the command history alone.
                if (doApply)
                    ParatiePlus.Command.CommandManager.RegisterActionRequest(new ModifySoilTOListAction(this.SoilTOList));
            }
            // The dialog closes in both the wizard and the normal path, but only after validation
            // succeeded.
            this._view.Close();
           }
        }


        public RelayCommand ApplyCommand
        {
            get { return _applyCommandCommand ?? (_applyCommandCommand = new RelayCommand(ExecuteApplyCommand)); }
        }
        /// <summary>
        /// Unlike OK, Apply does not compare against soilModelList, so every successful Apply
        /// registers an action, and the dialog stays open.
        /// </summary>
        void ExecuteApplyCommand()
        {
            if (CheckIfCanCommitt() == true)
            { 
            // if properties have been modified then call commandmanager, otherwise not, does not close
            if (this._usedbywizards)
            {
                // update the WizardsData if launched from a wizard
                List<Soil> aList = SoilTO.CreateMOList(this.SoilTOList.ToList<SoilTO>());
                ServiceLocator.MainModelService.SetSoils(aList);
            }
            else // apply command
            {
                logger.Debug("ExecuteApplyCommand");
                ParatiePlus.Command.CommandManager.RegisterActionRequest(new ModifySoilTOListAction(this.SoilTOList));
                // Column navigation is refreshed only in the non-wizard path.
                UpdateColumnCanUserNavigate();
            }
            }
        }


        public RelayCommand CancelCommand
        {
            get { return _cancelCommandCommand ?? (_cancelCommandCommand = new RelayCommand(ExecuteCancelCommand)); }
        }

        /// <summary>
        /// Closes without committing; changes to SoilTOList are not passed to the model or the
        /// command manager.
        /// </summary>
        void ExecuteCancelCommand()
        {
            logger.Debug("ExecuteCancelCommand");
            this._view.Close();
        }


        public RelayCommand AddSoilCommand
        {
            get { return _addSoilCommand ?? (_addSoilCommand = new RelayCommand(ExecuteAddSoilCommand)); }
        }

        /// <summary>
        /// Builds a new soil with every tab populated, defaulting to a medium sand. Values with
        /// units are written in M_KN_S_K and converted to the project's units, while pure numbers
        /// and angles are set as is.
        /// </summary>
        void ExecuteAddSoilCommand()
        {
            // create new soil with stupid values
            SoilTO newST = new(GuidGenerator.GenerateNewGuid());
            // SoilCounter is passed by ref so the naming helper can update it, and the current
            // list is passed so the name can be checked against existing soils.
            newST.Name = NamingUtil.GetNewName<SoilTO>("New_Soil_", ref SoilCounter, this.SoilTOList);
            newST.SourceJob = ServiceLocator.ApplicationService.PathFileProject;
            // Birthdate is the local date and time as short strings, formatted by the current
            // culture.
            newST.Birthdate = DateTime.Today.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();
            newST.UnitWeightGammaSat = new PhysicalUnitWeight(UomSystem.Convert(new PhysicalUnitWeight(19), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);
            newST.UnitWeightGammaDry = new PhysicalUnitWeight(UomSystem.Convert(new PhysicalUnitWeight(17.5), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);

            // insert a permeability coefficient coherent with the project uom, this value is stored in m/s
            newST.PermeabilityKx = new PhysicalPermeabilityCoefficient(UomSystem.Convert(new PhysicalPermeabilityCoefficient(1.0E-5), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);
            // Permeability starts isotropic: the vertical value is the horizontal one.
            newST.PermeabilityKz = newST.PermeabilityKx;

            newST.Behaviour = SoilBehaviourEnum.SAND_GRAVEL;

            newST.InitialStressK0nc = new PhysicalPure(0.5);
            newST.InitialStressNocr = new PhysicalPure(0.5);
            newST.ResistanceMohrCoulombC = new PhysicalPressure(0.0);
            newST.ResistanceMohrCoulombFi = new PhysicalAngle(31.0);
            newST.ResistanceMohrCoulombKa = new PhysicalPure(0.32);
            newST.ResistanceMohrCoulombKp = new PhysicalPure(3.10);
            newST.ResistanceWallAdhesion = new PhysicalPressure(0.0);
            newST.Alpha_up = new PhysicalPure(0.0);
            newST.Alpha_down = new PhysicalPure(0.0);
            newST.ElasticProperty = SoilElasticPropertyEnum.CONSTANT_MODULI;
            newST.ElasticConstantEvc = new PhysicalPressure(UomSystem.Convert(new PhysicalPressure(30000), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);
            newST.ElasticConstantEur = new PhysicalPressure(UomSystem.Convert(new PhysicalPressure(40000), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);

            // The description flags the soil as a placeholder that the user should review.
            newST.Description = @"***To be reviewed by the user, at the moment a medium sand is assumed***";
            newST.GraphicsColor = Colors.Red;
            // get the first
            if (new SoilImageDataSource().SoilImageTOList.Count > 0)
            {
                // The first image of a new SoilImageDataSource is taken when one exists; otherwise
                // SoilImageTO keeps whatever the constructor gave it.
                newST.SoilImageTO = new SoilImageDataSource().SoilImageTOList[0];
                // The colour is set on the image object just taken from the data source.
                newST.SoilImageTO.GraphicsColor = Colors.WhiteSmoke;
            }

            // anchors
            // insert a reasonable value
            newST.BondTiebackAlfaGravity = new PhysicalPure(1.0);
            newST.BondTiebackAlfaIGU = new PhysicalPure(1.0);
            newST.BondTiebackAlfaIRS = new PhysicalPure(1.0);
            newST.BondTiebackQskinuGravity = new PhysicalPressure(UomSystem.Convert(new PhysicalPressure(50.0), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);
            newST.BondTiebackQskinuIGU = new PhysicalPressure(UomSystem.Convert(new PhysicalPressure(100.0), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);
            newST.BondTiebackQskinuIRS = new PhysicalPressure(UomSystem.Convert(new PhysicalPressure(150.0), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);

            // add clay only stuff
            newST.ClayBehaviour = SoilClayBehaviourEnum.DRAINED;
            // Clay values are filled in even though the behaviour is SAND_GRAVEL, so switching the
            // soil to clay later finds usable values.
            newST.ElasticConstantEu = new PhysicalPressure(UomSystem.Convert(new PhysicalPressure(3000), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);
            newST.ResistanceClayFiCV = new PhysicalAngle(26.0);
            newST.ResistanceClayFiP = new PhysicalAngle(18.0);
            newST.ResistanceClaySu = new PhysicalPressure(UomSystem.Convert(new PhysicalPressure(10000), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);
            newST.ResistanceClaySuGradient = new PhysicalUnitWeight(0.0);
            newST.ResistanceClayAppCohe = new PhysicalPressure(0.0);
            newST.ResistanceClayAppCoheGradient = new PhysicalUnitWeight(0.0);
            newST.ResistanceClayThrustKacv = new PhysicalPure(0.0);
            newST.ResistanceClayThrustKap = new PhysicalPure(0.0);
            newST.ResistanceClayThrustKpcv = new PhysicalPure(0.0);
            newST.ResistanceClayThrustKpp = new PhysicalPure(0.0);

            this.SoilTOList.Add(newST);
            // The new soil is appended at the end and becomes the selection.
            this.SoilTO = newST;

            UpdateColumnCanUserNavigate();
        }


        public RelayCommand CloneSoilCommand
        {
            get { return _cloneSoilCommand ?? (_cloneSoilCommand = new RelayCommand(ExecuteCloneSoilCommand)); }
        }

        void ExecuteCloneSoilCommand()
        {
            // if there are no soils in the list, or no selection, do nothing
            if (this.SoilTOList.Count == 0 || this.SoilTO == null) return;

            // A clone of the selected soil is made, and clonename then gives it a name that is
            // unique within the current list.
            SoilTO clonedObject = SoilTO.Clone(SoilTO, false);

            // give the cloned item a unique name
            clonedObject.Name = TransferObject.SoilTO.clonename(this.SoilTOList.ToList<SoilTO>(), clonedObject, null, true);
            // The clone is appended but, unlike a newly added soil, does not become the selection.
            this.SoilTOList.Add(clonedObject);


            UpdateColumnCanUserNavigate();
        }


        public RelayCommand DeleteSoilCommand
        {
            get { return _deleteSoilCommand ?? (_deleteSoilCommand = new RelayCommand(ExecuteDeleteSoilCommand)); }
        }

        void ExecuteDeleteSoilCommand()
        {
            // if there are no soils in the list, do nothing
            if (this.SoilTOList.Count == 0) return;

            // A soil still referenced by the project returned from MainModelService cannot be
            // deleted; the user gets a warning and the list stays unchanged.
            if (ModelAnalyzer.IsCurrentlyUsed(this.SoilTO, ServiceLocator.MainModelService.GetProject()))
            {
                string currentlyused_caption = SoilPropertyRes.DeleteSoil_caption;
                MessageBox.Show(SoilPropertyRes.DeleteSoil_currentlyUsed, currentlyused_caption, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            string caption = SoilPropertyRes.DeleteSoil_caption;
            if (MessageBox.Show(SoilPropertyRes.DeleteSoil_confirmation, caption, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                // The index is taken before removal so the selection can move to whichever soil
                // slides into the same slot. Deleting index 0 of three selects the new first soil;
                // deleting index 2 of three leaves Count 2, which is not above 2, so the last soil
                // (index 1) is selected.
                int index = this.SoilTOList.IndexOf(this.SoilTO);
                this.SoilTOList.Remove(this.SoilTO);

                // if it is the last one, set this.SoilTO = null;
                if (this.SoilTOList.Count == 0)
                    this.SoilTO = null;
                else
                    this.SoilTO = this.SoilTOList.Count > index ? this.SoilTOList[index] : this.SoilTOList[this.SoilTOList.Count - 1];
            }


            // Runs even when the user answered No.
            UpdateColumnCanUserNavigate();
        }

        public RelayCommand WriteSoilsCommand
        {
            get { return _writeSoilsCommand ?? (_writeSoilsCommand = new RelayCommand(ExecuteWriteSoilsCommand)); }
        }

        /// <summary>
        /// Writes every soil in the dialog to a soil catalogue XML file, starting from the path the
        /// model service reports.
        /// </summary>
        void ExecuteWriteSoilsCommand()
        {
            string TMPpathcatalogue = "";

            TMPpathcatalogue = ServiceLocator.MainModelService.GetSoilDBKey();

            //chiedi il nome del file esterno per scriverci i terreni.
            bool boolapertura = false;
            // With no stored catalogue path, the save dialog opens directly; otherwise the user is
            // first asked whether to change it.
            if (TMPpathcatalogue == null | TMPpathcatalogue == string.Empty) boolapertura = true;
            if (boolapertura == false)
            {
                string messaggio = "";
                messaggio = "current db " + TMPpathcatalogue;
                boolapertura = MessageBox.Show("change?", messaggio, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes ? true : false;
            }

            if (boolapertura)
            {
                SaveFileDialog openFileDialog = new SaveFileDialog();
                openFileDialog.InitialDirectory = "";
                openFileDialog.FileName = "UserSoils";
                openFileDialog.DefaultExt = "xml";
                openFileDialog.Filter = "Project archives |*.xml";

                // If the save dialog is cancelled, the path stays as it was: an existing catalogue
                // is still written to, while an empty path means nothing is written.
                if (openFileDialog.ShowDialog() == true) // open with or overwrite
                {
                    TMPpathcatalogue = openFileDialog.FileName;

                }
            }


            if (!string.IsNullOrEmpty(TMPpathcatalogue))
            {

                List<Soil> TMPlistamo = new List<Soil>();
                // The whole current list is converted to model objects and written, not only the
                // selected soil.
                TMPlistamo = SoilTO.CreateMOList(this.SoilTOList.ToList<SoilTO>());
                ServiceLocator.MainModelService.WriteSoilsCatalogueFile(TMPpathcatalogue, TMPlistamo);
            }
        }

        public RelayCommand SelectSoilsFromFileCommand
        {
            get { return _selectSoilsFromFileCommand ?? (_selectSoilsFromFileCommand = new RelayCommand(ExecuteSelectSoilsFromFileCommand)); }
        }

        /// <summary>
        /// Appends soils read from a chosen XML file to the list; nothing already in the list is
        /// replaced or removed.
        /// </summary>
        void ExecuteSelectSoilsFromFileCommand()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.InitialDirectory = "";
            openFileDialog.FileName = "";
            openFileDialog.DefaultExt = "xml";
            openFileDialog.Filter = "Project archives |*.xml";

            string TMPpath = string.Empty;
            if (openFileDialog.ShowDialog() == true)
            {
                TMPpath = openFileDialog.FileName;
            }

            // A cancelled dialog leaves the path empty, so nothing is read and column navigation
            // is not refreshed.
            if (TMPpath != string.Empty)
            {
                List<Soil> listamoletti = new List<Soil>();


                listamoletti = ServiceLocator.MainModelService.ReadSoilListfromFile(TMPpath);
                // A null or empty result adds nothing, but column navigation is still refreshed.
                if (listamoletti != null)
                {
                    if (listamoletti.Count > 0)
                    {
                        foreach (Soil aSoil in listamoletti)
                        {
                            // no needed to call a method, soil cannot be modified but only select, so ignore chck on id, just add the soil to the grid
                            SoilTO aTO = new SoilTO(GuidGenerator.GenerateNewGuid());
                            // The TO built just above is replaced, so each added soil is exactly
                            // what CreateTO builds from the file soil.
                            aTO = TransferObject.SoilTO.CreateTO(aSoil);
                            SoilTOList.Add(aTO);
                        }
                    }
                }
                UpdateColumnCanUserNavigate();
            }
        }


        public RelayCommand UserDBCommand
        {
            get { return _userDBCommand ?? (_userDBCommand = new RelayCommand(ExecuteUserDBCommand)); }
        }

        void ExecuteUserDBCommand()
        {
            logger.Debug("ExecuteUserDBCommand");
            // The user DB view receives the same SoilTOList instance the grid shows and opens
            // modally, so this command returns only when that view closes.
            UI.View.SoilDBView userDBView = new UI.View.SoilDBView(this.SoilTOList);
            userDBView.ShowDialog();
        }


        public RelayCommand PurgeSoilsCommand
        {
            get { return _purgeSoilsCommand ?? (_purgeSoilsCommand = new RelayCommand(ExecutePurgeSoilsCommand)); }
        }

        /// <summary>
        /// Removes every soil the project does not use, after one confirmation; it does nothing
        /// when the dialog serves a wizard.
        /// </summary>
        void ExecutePurgeSoilsCommand()
        {
            if (this._usedbywizards)
                return;
            bool note = false;

            string currentlyused_caption = SoilPropertyRes.DeleteSoil_caption;
            if (MessageBox.Show(ActionRes.PurgeListConfirmation, currentlyused_caption, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                // Each pass removes at most one unused soil and then breaks out, because changing
                // the list inside the foreach would invalidate the enumerator. Passes repeat until
                // one finds nothing to remove. For [A used, B unused, C unused], pass 1 removes B,
                // pass 2 removes C, and pass 3 finds none and stops.
                do
                {
                    note = false;
                    foreach (SoilTO aSoil in this.SoilTOList)
                    {
                        if (ModelAnalyzer.IsCurrentlyUsed(aSoil, ServiceLocator.MainModelService.GetProject()) == false)
                        {
                            int index = this.SoilTOList.IndexOf(aSoil);
                            this.SoilTOList.Remove(aSoil);

                            note = true;
                            break;
                        }
                    }
                } while (note == true);
                // After purging, the selection moves to the last remaining soil, or to null when
                // none is left.
                if (this.SoilTOList.Count == 0)
                    this.SoilTO = null;
                else
                    this.SoilTO = this.SoilTOList[this.SoilTOList.Count - 1];
                // Column navigation is refreshed only when the purge was confirmed.
                UpdateColumnCanUserNavigate();
            }

        }
    }
}
