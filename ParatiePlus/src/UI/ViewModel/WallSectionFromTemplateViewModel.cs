/*
 * Offers a set of wall-section templates to a picker dialog. Each template command builds a new
 * GeneralSectionTO with a section layout, default materials from the main model service, and
 * dimensions scaled to the project's unit system, then hands it to a callback supplied by the
 * caller. Assigning View runs Init, which stores the length of one metre in project units in _lf.
 * Every template multiplies that factor by metre values, so the view must be set before any
 * template runs, or all lengths come out as zero. The callback must be registered through
 * SetSectionChoosenCallBack before a template command fires, and commands are created on first
 * access and then reused.
 */
using CommunityToolkit.Mvvm.Input;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Text;
using System.Windows;

namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// Holds no section state between clicks, only the unit factor and the callback, so each
    /// template command yields an independent transfer object that this class does not keep.
    /// </summary>
    public class WallSectionFromTemplateViewModel : MvvmlightCompatViewModel
    {
        /// <summary>
        /// Assigned through the View property; Close dereferences it, so calling Close before a
        /// view is assigned throws NullReferenceException.
        /// </summary>
        private WallSectionFromTemplateView _view = null;
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(WallSectionFromTemplateViewModel));
        private RelayCommand _cancelCommand;
        /// <summary>
        /// Number of project length units in one metre, computed in Init. It stays 0 until Init
        /// runs, and every template length is _lf times a value in metres, so a template fired
        /// before View is set would carry zero lengths.
        /// </summary>
        private double _lf;
        /// <summary>
        /// Backing fields for the template commands. Each stays null until its property is first
        /// read; after that the same RelayCommand instance is returned on every read.
        /// </summary>
        private RelayCommand _solidCommand;
        private RelayCommand _solidOCommand;
        private RelayCommand _solidICommand;
        private RelayCommand _solidCCommand;
        private RelayCommand _solidCCCommand;
        private RelayCommand _solidTshapeCommand;
        private RelayCommand _tangentCommand;
        private RelayCommand _tangentOCommand;
        private RelayCommand _tangentICommand;
        private RelayCommand _tangentCCommand;
        private RelayCommand _tangentCCCommand;
        private RelayCommand _secantCommand;
        private RelayCommand _secantOCommand;
        private RelayCommand _secantICommand;
        private RelayCommand _secantCCommand;
        private RelayCommand _secantCCCommand;
        private RelayCommand _laggingConcreteCommand;
        private RelayCommand _laggingOCommand;
        private RelayCommand _laggingICommand;
        private RelayCommand _laggingCCommand;
        private RelayCommand _laggingCCCommand;
        /// <summary>
        /// Receiver of every built section. The template commands invoke it without a null check,
        /// so it must be registered through SetSectionChoosenCallBack before the view can trigger
        /// any of them.
        /// </summary>
        private Action<GeneralSectionTO> _sectionChoosenCallBack;

        public WallSectionFromTemplateViewModel()
        {
        }

        public void EventsUnregistration()
        {
        }

        /// <summary>
        /// Only the setter triggers Init. Assigning a view, or assigning again after the project's
        /// unit system has changed, refreshes _lf, while reading the property never does.
        /// </summary>
        public WallSectionFromTemplateView View
        {
            get { return _view; }
            set { _view = value; Init(); }
        }

        /// <summary>
        /// Converts a length of 1 from the metre-kilonewton-second system into the current
        /// project's unit system, so _lf holds how many project length units make one metre. For
        /// example, if the conversion yields 1000, ExecuteSolidCommand's _lf * 0.6 gives 600, which
        /// matches the 600mm noted beside it. Requires a current project from MainModelService.
        /// </summary>
        public void Init()
        {
            double? value = UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, ServiceLocator.MainModelService.GetProject().ProjectUom);
            // Passes the converted number through a PhysicalLength and reads its Value back.
            // Reading value.Value here throws InvalidOperationException if Convert returned null,
            // so the rest of Init never runs in that case.
            value = new PhysicalLength(value.Value).Value;
            // Cached for all templates. A later change to the project's unit system is not picked
            // up until View is assigned again.
            _lf = value.Value;
        }

        /// <summary>
        /// Built on first read and reused afterwards. The ?? keeps a binding that reads the
        /// property repeatedly from receiving a new command object each time.
        /// </summary>
        public RelayCommand CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand));
            }
        }

        /// <summary>
        /// Cancelling only closes the view. The callback is not invoked, so the caller receives no
        /// section.
        /// </summary>
        private void ExecuteCancelCommand()
        {
            Close();
        }

        /// <summary>
        /// None of the template commands calls this; they only invoke the callback. Closing after a
        /// choice is therefore left to the callback's owner or to CancelCommand.
        /// </summary>
        public void Close()
        {
            View.Destroy();
        }

        /// <summary>
        /// Bound from the view. Like every template property below, it creates its command once and
        /// returns the same instance afterwards.
        /// </summary>
        public RelayCommand SolidCommand
        {
            get
            {
                return _solidCommand ?? (_solidCommand = new RelayCommand(ExecuteSolidCommand));
            }
        }
        /// <summary>
        /// Plain solid concrete wall with no steel profile. Only the concrete material, a 0.6 m
        /// thickness and the rebar material are filled in, so SteelSectionType and the steel
        /// dimensions keep whatever GeneralSectionTO starts with.
        /// </summary>
        private void ExecuteSolidCommand()
        {
            // Each template starts from a new transfer object tied to the project's unit system,
            // so the object and the _lf-scaled lengths assigned below refer to the same units.
            GeneralSectionTO generalSectionTO = new(ServiceLocator.MainModelService.GetProject().ProjectUom);
            // A new id on every click, so picking the same template twice yields two distinct
            // sections rather than one shared object.
            generalSectionTO.Id = GuidGenerator.GenerateNewGuid();
            // Every template in this class, including the lagging variants that set no concrete
            // section, uses SOLID_OR_PILES as the wall type. The variants differ in
            // ConcreteSectionType, SteelSectionType, HasLagging and the dimensions.
            generalSectionTO.SectionType = WallSectionTypeEnum.SOLID_OR_PILES;// Concrete Wall
            generalSectionTO.Name = "Solid";
            generalSectionTO.ConcreteSectionType = ConcreteSectionTypeEnum.Solid;// Solid Concrete

            // Default materials are fetched from the main model service at click time, so the
            // section gets whatever defaults the model reports at that moment.
            generalSectionTO.ConcreteMaterial = ServiceLocator.MainModelService.GetDefaultConcreteMaterial();
            generalSectionTO.ConcreteThickness = new PhysicalLength(_lf * 0.6);//600mm
            generalSectionTO.SteelRebarMaterial = ServiceLocator.MainModelService.GetDefaultSteelRebarMaterial();

            // Hands the finished object to the registered receiver. With no receiver set this
            // throws NullReferenceException after the object has been fully built, and the object
            // is not kept here either way.
            _sectionChoosenCallBack(generalSectionTO);
        }
        
        public RelayCommand SolidOCommand
        {
            get
            {
                return _solidOCommand ?? (_solidOCommand = new RelayCommand(ExecuteSolidOCommand));
            }
        }
        private void ExecuteSolidOCommand()
        {
            GeneralSectionTO generalSectionTO = new(ServiceLocator.MainModelService.GetProject().ProjectUom);
            generalSectionTO.Id = GuidGenerator.GenerateNewGuid();
            generalSectionTO.SectionType = WallSectionTypeEnum.SOLID_OR_PILES;// Concrete Wall
            generalSectionTO.Name = "Solid with O";
            generalSectionTO.ConcreteSectionType = ConcreteSectionTypeEnum.Solid;// Solid Concrete
            generalSectionTO.ConcreteMaterial = ServiceLocator.MainModelService.GetDefaultConcreteMaterial();
            generalSectionTO.ConcreteThickness = new PhysicalLength(_lf * 0.6);//600mm
            generalSectionTO.SteelSectionType = SteelSectionTypeEnum.O;// O Profile
            generalSectionTO.SteelRebarMaterial = ServiceLocator.MainModelService.GetDefaultSteelRebarMaterial();
            // Worked example: with _lf = 1000, this spacing and the two O dimensions below come
            // out as 800, 500 and 10 project units.
            generalSectionTO.SteelSpacing = new PhysicalLength(_lf * 0.8);//800mm
            generalSectionTO.SteelODiameter = new PhysicalLength(_lf * 0.5);//500mm
            generalSectionTO.SteelOThickness = new PhysicalLength(_lf * 0.01);//10mm
            generalSectionTO.SteelMaterial = ServiceLocator.MainModelService.GetDefaultSteelMaterial();
            
            _sectionChoosenCallBack(generalSectionTO);
        }
        public RelayCommand SolidICommand
        {
            get
            {
                return _solidICommand ?? (_solidICommand = new RelayCommand(ExecuteSolidICommand));
            }
        }

        private void ExecuteSolidICommand()
        {
            GeneralSectionTO generalSectionTO = new(ServiceLocator.MainModelService.GetProject().ProjectUom);
            generalSectionTO.Id = GuidGenerator.GenerateNewGuid();
            generalSectionTO.SectionType = WallSectionTypeEnum.SOLID_OR_PILES;// Concrete Wall
            generalSectionTO.Name = "Solid with I";
            generalSectionTO.ConcreteSectionType = ConcreteSectionTypeEnum.Solid;// Solid Concrete
            generalSectionTO.ConcreteMaterial = ServiceLocator.MainModelService.GetDefaultConcreteMaterial();
            generalSectionTO.ConcreteThickness = new PhysicalLength(_lf * 0.6);//600mm
            generalSectionTO.SteelSectionType = SteelSectionTypeEnum.I; // I Profile
            generalSectionTO.SteelRebarMaterial =ServiceLocator.MainModelService.GetDefaultSteelRebarMaterial();
            // The catalogue is queried on every click, so the template always uses whatever the
            // section service currently returns for that code.
            generalSectionTO.SteelSection = GetDefaultSteelIProfile();
            generalSectionTO.SteelSpacing = new PhysicalLength(_lf * 0.8);//800mm
            generalSectionTO.SteelMaterial = ServiceLocator.MainModelService.GetDefaultSteelMaterial();
            
            _sectionChoosenCallBack(generalSectionTO);
        }

        public RelayCommand SolidCCommand
        {
            get
            {
                return _solidCCommand ?? (_solidCCommand = new RelayCommand(ExecuteSolidCCommand));
            }
        }

        private void ExecuteSolidCCommand()
        {
            GeneralSectionTO generalSectionTO = new(ServiceLocator.MainModelService.GetProject().ProjectUom);
            generalSectionTO.Id = GuidGenerator.GenerateNewGuid();
            generalSectionTO.SectionType = WallSectionTypeEnum.SOLID_OR_PILES;// Concrete Wall
            generalSectionTO.Name = "Solid with C";
            generalSectionTO.ConcreteSectionType = ConcreteSectionTypeEnum.Solid;// Solid Concrete
            generalSectionTO.ConcreteMaterial = ServiceLocator.MainModelService.GetDefaultConcreteMaterial();
            generalSectionTO.ConcreteThickness = new PhysicalLength(_lf * 0.6);//600mm
            generalSectionTO.SteelSectionType = SteelSectionTypeEnum.C;//C Profile
            generalSectionTO.SteelRebarMaterial = ServiceLocator.MainModelService.GetDefaultSteelRebarMaterial();
            generalSectionTO.SteelSection = GetDefaultSteelCProfile();
            generalSectionTO.SteelSpacing = new PhysicalLength(_lf * 0.8);//800mm
            generalSectionTO.SteelMaterial = ServiceLocator.MainModelService.GetDefaultSteelMaterial();
            generalSectionTO.SteelSpacing = new PhysicalLength(_lf * 0.8);//800mm
            generalSectionTO.ConcreteThickness = new PhysicalLength(_lf * 0.6);//600mm
            
            _sectionChoosenCallBack(generalSectionTO);
        }

        public RelayCommand SolidCCCommand
        {
            get
            {
                return _solidCCCommand ?? (_solidCCCommand = new RelayCommand(ExecuteSolidCCCommand));
            }
        }

        /// <summary>
        /// Uses the same C catalogue profile as the C template. Only the CC steel section type
        /// distinguishes the two.
        /// </summary>
        private void ExecuteSolidCCCommand()
        {
            GeneralSectionTO generalSectionTO = new(ServiceLocator.MainModelService.GetProject().ProjectUom);
            generalSectionTO.Id = GuidGenerator.GenerateNewGuid();
            generalSectionTO.SectionType = WallSectionTypeEnum.SOLID_OR_PILES;// Concrete Wall
            generalSectionTO.Name = "Solid with CC";
            generalSectionTO.ConcreteSectionType = ConcreteSectionTypeEnum.Solid;// Solid Concrete
            generalSectionTO.ConcreteMaterial = ServiceLocator.MainModelService.GetDefaultConcreteMaterial();
            generalSectionTO.ConcreteThickness = new PhysicalLength(_lf * 0.6);//600mm
            generalSectionTO.SteelSectionType = SteelSectionTypeEnum.CC;//CC Profile
            generalSectionTO.SteelRebarMaterial = ServiceLocator.MainModelService.GetDefaultSteelRebarMaterial();
            generalSectionTO.SteelSection = GetDefaultSteelCProfile();
            generalSectionTO.SteelSpacing = new PhysicalLength(_lf * 0.8);//800mm
            generalSectionTO.SteelMaterial = ServiceLocator.MainModelService.GetDefaultSteelMaterial();
            
            _sectionChoosenCallBack(generalSectionTO);
        }
        public RelayCommand SolidTshapeCommand
        {
            get
            {
                return _solidTshapeCommand ?? (_solidTshapeCommand = new RelayCommand(ExecuteSolidTshapeCommand));
            }
        }

        /// <summary>
        /// T-shaped diaphragm wall. Instead of a single thickness it sets a 2.5 m repeat spacing, a
        /// 0.8 m front thickness, a 1.7 m web length and a 0.8 m web thickness, and it adds no
        /// steel profile or steel material.
        /// </summary>
        private void ExecuteSolidTshapeCommand()
        {
            GeneralSectionTO generalSectionTO = new(ServiceLocator.MainModelService.GetProject().ProjectUom);
            generalSectionTO.Id = GuidGenerator.GenerateNewGuid();
            generalSectionTO.SectionType = WallSectionTypeEnum.SOLID_OR_PILES;// Concrete Wall
            generalSectionTO.Name = "T diaphragms";
            generalSectionTO.ConcreteSectionType = ConcreteSectionTypeEnum.Tshape;
            generalSectionTO.ConcreteMaterial = ServiceLocator.MainModelService.GetDefaultConcreteMaterial();
            generalSectionTO.ConcreteTSpacing = new PhysicalLength (_lf * 2.5);//2500mm
            generalSectionTO.ConcreteFrontThickness = new PhysicalLength (_lf * 0.8);//800mm
            generalSectionTO.ConcreteWebLength = new PhysicalLength (_lf * 1.7);//1700mm
            generalSectionTO.ConcreteWebThickness = new PhysicalLength (_lf * 0.8);//800mm
            generalSectionTO.SteelRebarMaterial = ServiceLocator.MainModelService.GetDefaultSteelRebarMaterial();
            
            _sectionChoosenCallBack(generalSectionTO);
        }

        public RelayCommand TangentCommand
        {
            get
            {
                return _tangentCommand ?? (_tangentCommand = new RelayCommand(ExecuteTangentCommand));
            }
        }

        /// <summary>
        /// Concrete pile row whose diameter equals its centre spacing, both 0.6 m. The secant
        /// templates keep the same 0.6 m diameter but use a 0.8 m spacing. No steel section is set
        /// here.
        /// </summary>
        private void ExecuteTangentCommand()
        {
            GeneralSectionTO generalSectionTO = new(ServiceLocator.MainModelService.GetProject().ProjectUom);
            generalSectionTO.Id = GuidGenerator.GenerateNewGuid();
            generalSectionTO.SectionType = WallSectionTypeEnum.SOLID_OR_PILES;// Concrete Wall
            generalSectionTO.Name = "Tangent";
            generalSectionTO.ConcreteSectionType = ConcreteSectionTypeEnum.Tangent;// Cylinders
            generalSectionTO.ConcreteMaterial = ServiceLocator.MainModelService.GetDefaultConcreteMaterial();
            generalSectionTO.ConcreteDiameter =new PhysicalLength(_lf * 0.6);//600mm
            generalSectionTO.ConcreteSpacing = new PhysicalLength(_lf * 0.6);//600mm
            generalSectionTO.SteelRebarMaterial = ServiceLocator.MainModelService.GetDefaultSteelRebarMaterial();

            _sectionChoosenCallBack(generalSectionTO);
        }
        public RelayCommand TangentOCommand
        {
            get
            {
                return _tangentOCommand ?? (_tangentOCommand = new RelayCommand(ExecuteTangentOCommand));
            }
        }

        /// <summary>
        /// Tangent pile row with an O steel tube of 0.4 m diameter and 0.01 m wall, one tube per
        /// 0.6 m, the same as the pile spacing. SolidO instead uses a 0.5 m tube at 0.8 m spacing.
        /// </summary>
        private void ExecuteTangentOCommand()
        {
            GeneralSectionTO generalSectionTO = new(ServiceLocator.MainModelService.GetProject().ProjectUom);
            generalSectionTO.Id = GuidGenerator.GenerateNewGuid();
            generalSectionTO.SectionType = WallSectionTypeEnum.SOLID_OR_PILES;// Concrete Wall
            generalSectionTO.Name = "Tangent with O";
            generalSectionTO.ConcreteSectionType = ConcreteSectionTypeEnum.Tangent;// Cylinders
            generalSectionTO.ConcreteMaterial = ServiceLocator.MainModelService.GetDefaultConcreteMaterial();
            generalSectionTO.ConcreteDiameter = new PhysicalLength(_lf * 0.6);//600mm
            generalSectionTO.ConcreteSpacing = new PhysicalLength(_lf *0.6);//600mm
            generalSectionTO.SteelSectionType = SteelSectionTypeEnum.O;// O Profile
            generalSectionTO.SteelRebarMaterial = ServiceLocator.MainModelService.GetDefaultSteelRebarMaterial();
            generalSectionTO.SteelSpacing = new PhysicalLength(_lf *0.6);//600mm
            generalSectionTO.SteelODiameter = new PhysicalLength(_lf * 0.4);//400mm
            generalSectionTO.SteelOThickness = new PhysicalLength(_lf * 0.01);//10mm
            generalSectionTO.SteelMaterial = ServiceLocator.MainModelService.GetDefaultSteelMaterial();
            
            _sectionChoosenCallBack(generalSectionTO);
        }
        public RelayCommand TangentICommand
        {
            get
            {
                return _tangentICommand ?? (_tangentICommand = new RelayCommand(ExecuteTangentICommand));
            }
        }

        private void ExecuteTangentICommand()
        {
            GeneralSectionTO generalSectionTO = new(ServiceLocator.MainModelService.GetProject().ProjectUom);
            generalSectionTO.Id = GuidGenerator.GenerateNewGuid();
            generalSectionTO.SectionType = WallSectionTypeEnum.SOLID_OR_PILES;// Concrete Wall
            generalSectionTO.Name = "Tangent with I";
            generalSectionTO.ConcreteSectionType = ConcreteSectionTypeEnum.Tangent;// Cylinders
            generalSectionTO.ConcreteMaterial = ServiceLocator.MainModelService.GetDefaultConcreteMaterial();
            generalSectionTO.ConcreteDiameter = new PhysicalLength(_lf * 0.6);//600mm
            generalSectionTO.ConcreteSpacing = new PhysicalLength(_lf*0.6);//600mm
            generalSectionTO.SteelSectionType = SteelSectionTypeEnum.I; // I Profile
            generalSectionTO.SteelRebarMaterial = ServiceLocator.MainModelService.GetDefaultSteelRebarMaterial();
            generalSectionTO.SteelSpacing = new PhysicalLength(_lf *0.6);//600mm
            generalSectionTO.SteelSection = GetDefaultSteelIProfile();
            generalSectionTO.SteelMaterial = ServiceLocator.MainModelService.GetDefaultSteelMaterial();
            
            _sectionChoosenCallBack(generalSectionTO);
        }

        public RelayCommand TangentCCommand
        {
            get
            {
                return _tangentCCommand ?? (_tangentCCommand = new RelayCommand(ExecuteTangentCCommand));
            }
        }
        /// <summary>
        /// Tangent pile row with the catalogue C profile, placed at the 0.6 m pile spacing.
        /// </summary>
        private void ExecuteTangentCCommand()
        {
            GeneralSectionTO generalSectionTO = new(ServiceLocator.MainModelService.GetProject().ProjectUom);
            generalSectionTO.Id = GuidGenerator.GenerateNewGuid();
            generalSectionTO.SectionType = WallSectionTypeEnum.SOLID_OR_PILES;// Concrete Wall
            generalSectionTO.Name = "Tangent with C";
            generalSectionTO.ConcreteSectionType = ConcreteSectionTypeEnum.Tangent;// Cylinders
            generalSectionTO.ConcreteMaterial = ServiceLocator.MainModelService.GetDefaultConcreteMaterial();
            generalSectionTO.ConcreteDiameter = new PhysicalLength(_lf * 0.6);//600mm
            generalSectionTO.ConcreteSpacing = new PhysicalLength(_lf *0.6);//600mm
            generalSectionTO.SteelSectionType = SteelSectionTypeEnum.C; // C Profile
            generalSectionTO.SteelRebarMaterial = ServiceLocator.MainModelService.GetDefaultSteelRebarMaterial();
            generalSectionTO.SteelSpacing = new PhysicalLength(_lf *0.6);//600mm
            generalSectionTO.SteelSection = GetDefaultSteelCProfile();
            generalSectionTO.SteelMaterial = ServiceLocator.MainModelService.GetDefaultSteelMaterial();
            
            _sectionChoosenCallBack(generalSectionTO);
        }
        public RelayCommand TangentCCCommand
        {
            get
            {
                return _tangentCCCommand ?? (_tangentCCCommand = new RelayCommand(ExecuteTangentCCCommand));
            }
        }

        /// <summary>
        /// Same concrete and steel fields as the tangent C template, including the C section type
        /// and the C catalogue profile. Only the name differs from that template.
        /// </summary>
        private void ExecuteTangentCCCommand()
        {
            GeneralSectionTO generalSectionTO = new(ServiceLocator.MainModelService.GetProject().ProjectUom);
            generalSectionTO.Id = GuidGenerator.GenerateNewGuid();
            generalSectionTO.SectionType = WallSectionTypeEnum.SOLID_OR_PILES;// Concrete Wall
            generalSectionTO.Name = "Tangent with CC";
            generalSectionTO.ConcreteSectionType = ConcreteSectionTypeEnum.Tangent;// Cylinders
            generalSectionTO.ConcreteMaterial = ServiceLocator.MainModelService.GetDefaultConcreteMaterial();
            generalSectionTO.ConcreteDiameter = new PhysicalLength(_lf * 0.6);//600mm
            generalSectionTO.ConcreteSpacing = new PhysicalLength(_lf *0.6);//600mm
            generalSectionTO.SteelSectionType = SteelSectionTypeEnum.C; // C Profile
            generalSectionTO.SteelRebarMaterial = ServiceLocator.MainModelService.GetDefaultSteelRebarMaterial();
            generalSectionTO.SteelSpacing = new PhysicalLength(_lf *0.6);//600mm
            generalSectionTO.SteelSection = GetDefaultSteelCProfile();
            generalSectionTO.SteelMaterial = ServiceLocator.MainModelService.GetDefaultSteelMaterial();
            
            _sectionChoosenCallBack(generalSectionTO);
        }

        public RelayCommand SecantCommand
        {
            get
            {
                return _secantCommand ?? (_secantCommand = new RelayCommand(ExecuteSecantCommand));
            }
        }
        /// <summary>
        /// Secant pile row with 0.6 m diameter and 0.8 m spacing. A steel material is assigned, but
        /// no SteelSectionType and no profile or tube dimensions, so the steel side carries only
        /// material data.
        /// </summary>
        private void ExecuteSecantCommand()
        {
            GeneralSectionTO generalSectionTO = new(ServiceLocator.MainModelService.GetProject().ProjectUom);
            generalSectionTO.Id = GuidGenerator.GenerateNewGuid();
            generalSectionTO.SectionType = WallSectionTypeEnum.SOLID_OR_PILES;// Concrete Wall
            generalSectionTO.Name = "Secant";
            generalSectionTO.ConcreteSectionType = ConcreteSectionTypeEnum.Secant;// Open Cylinders
            generalSectionTO.ConcreteMaterial = ServiceLocator.MainModelService.GetDefaultConcreteMaterial();
            generalSectionTO.ConcreteDiameter =new PhysicalLength(_lf * 0.6);//600mm
            generalSectionTO.ConcreteSpacing = new PhysicalLength(_lf*0.8); ;//800mm
            generalSectionTO.SteelMaterial = ServiceLocator.MainModelService.GetDefaultSteelMaterial();
            generalSectionTO.SteelRebarMaterial = ServiceLocator.MainModelService.GetDefaultSteelRebarMaterial();

            _sectionChoosenCallBack(generalSectionTO);
        }
        
        public RelayCommand SecantOCommand
        {
            get
            {
                return _secantOCommand ?? (_secantOCommand = new RelayCommand(ExecuteSecantOCommand));
            }
        }

        /// <summary>
        /// Secant pile row with O tubes of 0.4 m diameter and 0.01 m wall. The steel spacing
        /// matches the 0.8 m pile spacing, so with _lf = 1000 both come out as 800.
        /// </summary>
        private void ExecuteSecantOCommand()
        {
            GeneralSectionTO generalSectionTO = new(ServiceLocator.MainModelService.GetProject().ProjectUom);
            generalSectionTO.Id = GuidGenerator.GenerateNewGuid();
            generalSectionTO.SectionType = WallSectionTypeEnum.SOLID_OR_PILES;// Concrete Wall
            generalSectionTO.Name = "Secant with O";
            generalSectionTO.ConcreteSectionType = ConcreteSectionTypeEnum.Secant;// Open Cylinders
            generalSectionTO.ConcreteMaterial = ServiceLocator.MainModelService.GetDefaultConcreteMaterial();
            generalSectionTO.ConcreteDiameter = new PhysicalLength(_lf * 0.6);//600mm
            generalSectionTO.ConcreteSpacing = new PhysicalLength(_lf*0.8);//800mm
            generalSectionTO.SteelSectionType = SteelSectionTypeEnum.O;// O Profile
            generalSectionTO.SteelRebarMaterial = ServiceLocator.MainModelService.GetDefaultSteelRebarMaterial();
            generalSectionTO.SteelSpacing = new PhysicalLength(_lf * 0.8);//800mm
            generalSectionTO.SteelODiameter = new PhysicalLength(_lf * 0.4);//400mm
            generalSectionTO.SteelOThickness = new PhysicalLength(_lf * 0.01);//10mm
            generalSectionTO.SteelMaterial = ServiceLocator.MainModelService.GetDefaultSteelMaterial();
            
            _sectionChoosenCallBack(generalSectionTO);
        }

        public RelayCommand SecantICommand
        {
            get
            {
                return _secantICommand ?? (_secantICommand = new RelayCommand(ExecuteSecantICommand));
            }
        }

        private void ExecuteSecantICommand()
        {
            GeneralSectionTO generalSectionTO = new(ServiceLocator.MainModelService.GetProject().ProjectUom);
            generalSectionTO.Id = GuidGenerator.GenerateNewGuid();
            generalSectionTO.SectionType = WallSectionTypeEnum.SOLID_OR_PILES;// Concrete Wall
            generalSectionTO.Name = "Secant with I";
            generalSectionTO.ConcreteSectionType = ConcreteSectionTypeEnum.Secant;// Open Cylinders
            generalSectionTO.ConcreteMaterial = ServiceLocator.MainModelService.GetDefaultConcreteMaterial();
            generalSectionTO.ConcreteDiameter = new PhysicalLength(_lf * 0.6);//600mm
            generalSectionTO.ConcreteSpacing = new PhysicalLength(_lf*0.8);//800mm
            generalSectionTO.SteelSectionType = SteelSectionTypeEnum.I; // I Profile
            generalSectionTO.SteelRebarMaterial = ServiceLocator.MainModelService.GetDefaultSteelRebarMaterial();
            generalSectionTO.SteelSpacing = new PhysicalLength(_lf *0.8);//800mm
            generalSectionTO.SteelSection = GetDefaultSteelIProfile();
            generalSectionTO.SteelMaterial = ServiceLocator.MainModelService.GetDefaultSteelMaterial();
            
            _sectionChoosenCallBack(generalSectionTO);
        }

        public RelayCommand SecantCCommand
        {
            get
            {
                return _secantCCommand ?? (_secantCCommand = new RelayCommand(ExecuteSecantCCommand));
            }
        }

        /// <summary>
        /// Secant pile row with the catalogue C profile, placed at the 0.8 m pile spacing.
        /// </summary>
        private void ExecuteSecantCCommand()
        {
            GeneralSectionTO generalSectionTO = new(ServiceLocator.MainModelService.GetProject().ProjectUom);
            generalSectionTO.Id = GuidGenerator.GenerateNewGuid();
            generalSectionTO.SectionType = WallSectionTypeEnum.SOLID_OR_PILES;// Concrete Wall
            generalSectionTO.Name = "Secant with C";
            generalSectionTO.ConcreteSectionType = ConcreteSectionTypeEnum.Secant;// Open Cylinders
            generalSectionTO.ConcreteMaterial = ServiceLocator.MainModelService.GetDefaultConcreteMaterial();
            generalSectionTO.ConcreteDiameter = new PhysicalLength(_lf * 0.6);//600mm
            generalSectionTO.ConcreteSpacing = new PhysicalLength(_lf*0.8);//800mm
            generalSectionTO.SteelSectionType = SteelSectionTypeEnum.C; // C Profile
            generalSectionTO.SteelRebarMaterial = ServiceLocator.MainModelService.GetDefaultSteelRebarMaterial();
            generalSectionTO.SteelSpacing = new PhysicalLength(_lf *0.8);//800mm
            generalSectionTO.SteelSection = GetDefaultSteelCProfile();
            generalSectionTO.SteelMaterial = ServiceLocator.MainModelService.GetDefaultSteelMaterial();
            
            _sectionChoosenCallBack(generalSectionTO);
        }

        public RelayCommand SecantCCCommand
        {
            get
            {
                return _secantCCCommand ?? (_secantCCCommand = new RelayCommand(ExecuteSecantCCCommand));
            }
        }

        /// <summary>
        /// Same concrete and steel fields as the secant C template, C section type and C catalogue
        /// profile included. Only the name differs from that template.
        /// </summary>
        private void ExecuteSecantCCCommand()
        {
            GeneralSectionTO generalSectionTO = new(ServiceLocator.MainModelService.GetProject().ProjectUom);
            generalSectionTO.Id = GuidGenerator.GenerateNewGuid();
            generalSectionTO.SectionType = WallSectionTypeEnum.SOLID_OR_PILES;// Concrete Wall
            generalSectionTO.Name = "Secant with CC";
            generalSectionTO.ConcreteSectionType = ConcreteSectionTypeEnum.Secant;// Open Cylinders
            generalSectionTO.ConcreteMaterial = ServiceLocator.MainModelService.GetDefaultConcreteMaterial();
            generalSectionTO.ConcreteDiameter =new PhysicalLength(_lf * 0.6);//600mm
            generalSectionTO.ConcreteSpacing = new PhysicalLength(_lf*0.8);//800mm
            generalSectionTO.SteelSectionType = SteelSectionTypeEnum.C; // C Profile
            generalSectionTO.SteelRebarMaterial = ServiceLocator.MainModelService.GetDefaultSteelRebarMaterial();
            generalSectionTO.SteelSpacing =new PhysicalLength( _lf *0.8);//800mm
            generalSectionTO.SteelSection = GetDefaultSteelCProfile();
            generalSectionTO.SteelMaterial = ServiceLocator.MainModelService.GetDefaultSteelMaterial();
            
            _sectionChoosenCallBack(generalSectionTO);
        }

        public RelayCommand LaggingConcreteCommand
        {
            get
            {
                return _laggingConcreteCommand ?? (_laggingConcreteCommand = new RelayCommand(ExecuteLaggingConcreteCommand));
            }
        }

        /// <summary>
        /// Concrete member of the lagging family. It uses the Tangent concrete type with 0.6 m
        /// piles at 0.8 m spacing and turns lagging on with a 0.02 m thickness. It is the only
        /// lagging template that fills concrete fields, and it sets no steel section type.
        /// </summary>
        private void ExecuteLaggingConcreteCommand()
        {
            GeneralSectionTO generalSectionTO = new(ServiceLocator.MainModelService.GetProject().ProjectUom);
            generalSectionTO.Id = GuidGenerator.GenerateNewGuid();
            generalSectionTO.SectionType = WallSectionTypeEnum.SOLID_OR_PILES;// Concrete Wall
            generalSectionTO.Name = "Lagging";
            generalSectionTO.ConcreteSectionType = ConcreteSectionTypeEnum.Tangent;// Cylinders
            generalSectionTO.ConcreteMaterial = ServiceLocator.MainModelService.GetDefaultConcreteMaterial();
            generalSectionTO.ConcreteDiameter = new PhysicalLength(_lf * 0.6);//600mm
            generalSectionTO.ConcreteSpacing = new PhysicalLength(_lf*0.8);//800mm
            generalSectionTO.HasLagging = true;
            // Worked example: with _lf = 1000 the lagging is 20 project units thick, the same
            // value every lagging template uses.
            generalSectionTO.LaggingThickness =new PhysicalLength( _lf * 0.02);//20mm
            generalSectionTO.SteelMaterial = ServiceLocator.MainModelService.GetDefaultSteelMaterial();
            generalSectionTO.SteelRebarMaterial = ServiceLocator.MainModelService.GetDefaultSteelRebarMaterial();

            _sectionChoosenCallBack(generalSectionTO);
        }

        public RelayCommand LaggingOCommand
        {
            get
            {
                return _laggingOCommand ?? (_laggingOCommand = new RelayCommand(ExecuteLaggingOCommand));
            }
        }

        /// <summary>
        /// Steel-only lagging wall. ConcreteSectionType is None and no concrete material or
        /// dimensions are set; the section is O tubes of 0.4 m diameter and 0.01 m wall every 0.8
        /// m, plus 0.02 m lagging.
        /// </summary>
        private void ExecuteLaggingOCommand()
        {
            GeneralSectionTO generalSectionTO = new(ServiceLocator.MainModelService.GetProject().ProjectUom);
            generalSectionTO.Id = GuidGenerator.GenerateNewGuid();
            generalSectionTO.SectionType = WallSectionTypeEnum.SOLID_OR_PILES;// Concrete Wall
            generalSectionTO.Name = "Lagging with O";
            generalSectionTO.ConcreteSectionType = ConcreteSectionTypeEnum.None;
            generalSectionTO.SteelSectionType = SteelSectionTypeEnum.O;// O Profile
            // Rebar material is assigned here as in every other template, even though this section
            // has no concrete type.
            generalSectionTO.SteelRebarMaterial = ServiceLocator.MainModelService.GetDefaultSteelRebarMaterial();
            generalSectionTO.SteelSpacing = new PhysicalLength(_lf *0.8);//800mm
            generalSectionTO.SteelODiameter = new PhysicalLength(_lf * 0.4);//400mm
            generalSectionTO.SteelOThickness = new PhysicalLength(_lf * 0.01);//10mm
            generalSectionTO.SteelMaterial = ServiceLocator.MainModelService.GetDefaultSteelMaterial();
            generalSectionTO.HasLagging = true;
            generalSectionTO.LaggingThickness = new PhysicalLength(_lf * 0.02);//20mm
            
            _sectionChoosenCallBack(generalSectionTO);
        }
        public RelayCommand LaggingICommand
        {
            get
            {
                return _laggingICommand ?? (_laggingICommand = new RelayCommand(ExecuteLaggingICommand));
            }
        }

        private void ExecuteLaggingICommand()
        {
            GeneralSectionTO generalSectionTO = new(ServiceLocator.MainModelService.GetProject().ProjectUom);
            generalSectionTO.Id = GuidGenerator.GenerateNewGuid();
            generalSectionTO.SectionType = WallSectionTypeEnum.SOLID_OR_PILES;// Concrete Wall
            generalSectionTO.Name = "Lagging with I";
            generalSectionTO.ConcreteSectionType = ConcreteSectionTypeEnum.None;
            generalSectionTO.SteelSectionType = SteelSectionTypeEnum.I;// I Profile
            generalSectionTO.SteelRebarMaterial = ServiceLocator.MainModelService.GetDefaultSteelRebarMaterial();
            generalSectionTO.SteelSpacing = new PhysicalLength(_lf *0.8);//800mm
            generalSectionTO.SteelSection = GetDefaultSteelIProfile();
            generalSectionTO.SteelMaterial = ServiceLocator.MainModelService.GetDefaultSteelMaterial();
            generalSectionTO.HasLagging = true;
            generalSectionTO.LaggingThickness =new PhysicalLength( _lf * 0.02);//20mm

            _sectionChoosenCallBack(generalSectionTO);
        }

        public RelayCommand LaggingCCommand
        {
            get
            {
                return _laggingCCommand ?? (_laggingCCommand = new RelayCommand(ExecuteLaggingCCommand));
            }
        }

        /// <summary>
        /// Steel-only lagging wall using the catalogue C profile every 0.8 m with 0.02 m lagging.
        /// It sets no concrete material or dimensions.
        /// </summary>
        private void ExecuteLaggingCCommand()
        {
            GeneralSectionTO generalSectionTO = new(ServiceLocator.MainModelService.GetProject().ProjectUom);
            generalSectionTO.Id = GuidGenerator.GenerateNewGuid();
            generalSectionTO.SectionType = WallSectionTypeEnum.SOLID_OR_PILES;// Concrete Wall
            generalSectionTO.Name = "Lagging with C";
            generalSectionTO.ConcreteSectionType = ConcreteSectionTypeEnum.None;
            generalSectionTO.SteelSectionType = SteelSectionTypeEnum.C;// C Profile
            generalSectionTO.SteelRebarMaterial = ServiceLocator.MainModelService.GetDefaultSteelRebarMaterial();
            generalSectionTO.SteelSpacing = new PhysicalLength(_lf * 0.8);//800mm
            generalSectionTO.SteelSection = GetDefaultSteelCProfile();
            generalSectionTO.HasLagging = true;
            generalSectionTO.LaggingThickness =new PhysicalLength(_lf * 0.02);//20mm
            generalSectionTO.SteelMaterial = ServiceLocator.MainModelService.GetDefaultSteelMaterial();
            
            _sectionChoosenCallBack(generalSectionTO);
        }

        public RelayCommand LaggingCCCommand
        {
            get
            {
                return _laggingCCCommand ?? (_laggingCCCommand = new RelayCommand(ExecuteLaggingCCCommand));
            }
        }

        /// <summary>
        /// Same fields as the lagging C template, C section type and C catalogue profile included.
        /// Only the name differs from that template.
        /// </summary>
        private void ExecuteLaggingCCCommand()
        {
            GeneralSectionTO generalSectionTO = new(ServiceLocator.MainModelService.GetProject().ProjectUom);
            generalSectionTO.Id = GuidGenerator.GenerateNewGuid();
            generalSectionTO.SectionType = WallSectionTypeEnum.SOLID_OR_PILES;// Concrete Wall
            generalSectionTO.Name = "Lagging with CC";
            generalSectionTO.ConcreteSectionType = ConcreteSectionTypeEnum.None;
            generalSectionTO.SteelSectionType = SteelSectionTypeEnum.C;// C Profile
            generalSectionTO.SteelRebarMaterial = ServiceLocator.MainModelService.GetDefaultSteelRebarMaterial();
            generalSectionTO.SteelSpacing = new PhysicalLength(_lf *0.8);//800mm
            generalSectionTO.SteelSection = GetDefaultSteelCProfile();
            generalSectionTO.HasLagging = true;
            generalSectionTO.LaggingThickness =new PhysicalLength( _lf * 0.02);//20mm
            generalSectionTO.SteelMaterial = ServiceLocator.MainModelService.GetDefaultSteelMaterial();
            
            _sectionChoosenCallBack(generalSectionTO);
        }
        /// <summary>
        /// Registers the single receiver of template results. A later call replaces the earlier
        /// receiver, and passing null makes the next template command throw once its object is
        /// built.
        /// </summary>
        public void SetSectionChoosenCallBack(Action<GeneralSectionTO> callback)
        {
            _sectionChoosenCallBack = callback;
        }

        /// <summary>
        /// Looks up a catalogue beam section by its profile code through SectionService. What comes
        /// back for an unknown code is decided by that service, and the templates assign the result
        /// as returned.
        /// </summary>
        private BeamSection GetDefaultSteelIProfile()
        {
            return ServiceLocator.SectionService.GetBeamSectionByCode("HE 300A");
        }

        /// <summary>
        /// Same catalogue lookup as GetDefaultSteelIProfile, with a different code. It is shared by
        /// all the C and CC templates, so changing the code here changes every one of them.
        /// </summary>
        private BeamSection GetDefaultSteelCProfile()
        {
            return ServiceLocator.SectionService.GetBeamSectionByCode("UPN 200");
        }
    }
}
