/*
 * Backs a test window that exercises unit conversion and opens several standalone views. The
 * constructor fills the list of three unit systems, builds a template Soil and a sample length.
 * The conversion command switches the application-wide Environment.CurrentUomSystem, then
 * reassigns Soil so bindings pick up a new instance. The remaining commands each open a window: a
 * graph, a rectangular rebar property view and the wall section catalog, the last after creating a
 * default project.
 */
using CommunityToolkit.Mvvm.Input;
using log4net;
using Microsoft.Extensions.DependencyInjection;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.Generic;
using netDxf;
using netDxf.Entities;
using ParatiePlus.Command;
using System.Windows.Media;


namespace ParatiePlus.UI.ViewModel
{
    public class TestViewModel : MvvmlightCompatViewModel
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(TestViewModel));

        /// <summary>
        /// The template is built once in the constructor and passed to CloneSoil on every
        /// conversion. Soil is therefore replaced by a new instance each time, not modified in
        /// place.
        /// </summary>
        private Soil? _MODEL_SOIL;

        public TestViewModel()
        {
            // UomSystemCurrent is not set here, so it holds the enum's default value until the
            // view changes it.
            UomSystemList = new List<UomSystemEnum>();
            UomSystemList.Add(UomSystemEnum.CM_KN_S_K);
            UomSystemList.Add(UomSystemEnum.M_KN_S_K);
            UomSystemList.Add(UomSystemEnum.FT_KIPS_S_F);

            _MODEL_SOIL = new Soil();
            Soil = CloneSoil(_MODEL_SOIL);

            // A fixed sample length whose inner value LogConverterTestCommand prints to the
            // console.
            ConverterTest = new PhysicalLength(12.3);
        }

        #region Converter Test
        /// <summary>
        /// Holds the global unit system as it was just before the most recent conversion command,
        /// and is overwritten on each run.
        /// </summary>
        UomSystemEnum _uomSystemOld;

        #region PhysicalLength
        /// <summary>
        /// The <see cref="ConverterTest" /> property's name.
        /// </summary>
        public const string ConverterTestPropertyName = "ConverterTest";

        private PhysicalLength _converterTest;

        /// <summary>
        /// Gets the converterTest.
        /// </summary>
        public PhysicalLength ConverterTest
        {
            get
            {
                return _converterTest;
            }

            set
            {
                Set(ConverterTestPropertyName, ref _converterTest, value, true);
            }
        }
        #endregion PhysicalLength

        #region Soil
        /// <summary>
        /// The <see cref="Soil" /> property's name.
        /// </summary>
        public const string SoilPropertyName = "Soil";

        private Soil _soil;

        /// <summary>
        /// Gets the soil.
        /// </summary>
        public Soil Soil
        {
            get
            {
                return _soil;
            }

            set
            {
                Set(SoilPropertyName, ref _soil, value, true);
            }
        }

        #region UomSystemEnum
        /// <summary>
        /// The <see cref="UomSystemList" /> property's name.
        /// </summary>
        public const string UomSystemListPropertyName = "UomSystemList";

        /// <summary>
        /// Because this is a plain List, later Add or Remove calls raise no change notification.
        /// The view sees new contents only when a new list is assigned through the setter.
        /// </summary>
        private List<UomSystemEnum> _uomSystemList;

        /// <summary>
        /// Gets the unit system list.
        /// </summary>
        public List<UomSystemEnum> UomSystemList
        {
            get
            {
                return _uomSystemList;
            }

            set
            {
                Set(UomSystemListPropertyName, ref _uomSystemList, value, true);
            }
        }

        /// <summary>
        /// The <see cref="UomSystemCurrent" /> property's name.
        /// </summary>
        public const string UomSystemCurrentPropertyName = "UomSystemCurrent";

        private UomSystemEnum _uomSystemCurrent;

        /// <summary>
        /// Gets the current unit system.
        /// </summary>
        public UomSystemEnum UomSystemCurrent
        {
            get
            {
                return _uomSystemCurrent;
            }

            set
            {
                Set(UomSystemCurrentPropertyName, ref _uomSystemCurrent, value, true);
            }
        }
        #endregion
        #endregion

        #region UomConvCommand
        private RelayCommand? _uomConvCommand;
        public RelayCommand UomConvCommand
        {
            get
            {
                return _uomConvCommand
                    ?? (_uomConvCommand = new RelayCommand(ExecuteUomConvCommand));
            }
        }

        private void ExecuteUomConvCommand()
        {
            // The previous global setting is captured before it is overwritten.
            _uomSystemOld = ParatiePlusModel.Model.Environment.CurrentUomSystem;

            // This switch is global: every reader of Environment.CurrentUomSystem sees the new
            // system, not just this window. Soil is then reassigned so that its setter notifies
            // the view.
            ParatiePlusModel.Model.Environment.CurrentUomSystem = UomSystemCurrent;

            // true test case
            Soil  = CloneSoil(_MODEL_SOIL!);
        }
        #endregion

        #region CloneSoil
        private Soil CloneSoil(Soil original)
        {
            return new Soil();
        }
        #endregion


        #endregion Converter Test

        #region GRAPH
        private RelayCommand? _GraphCommand;
        public RelayCommand GraphCommand
        {
            get
            {
                return _GraphCommand
                    ?? (_GraphCommand = new RelayCommand(ExecuteGraphCommand));
            }
        }

        private void ExecuteGraphCommand()
        {
                // Each click opens a new, independent window. Show is modeless, so several can be
                // open at once.
                GraphView graph = new GraphView();
                graph.Show();
          
        }
        #endregion

        #region LogConverterTest
        private RelayCommand? _LogConverterTestCommand;
        public RelayCommand LogConverterTestCommand
        {
            get
            {
                return _LogConverterTestCommand
                    ?? (_LogConverterTestCommand = new RelayCommand(ExecuteLogConverterTestCommand));
            }
        }

        private void ExecuteLogConverterTestCommand()
        {
            // The double Value unwraps the physical quantity down to the number that is written to
            // the console.
            Console.WriteLine(ConverterTest.Value.Value);
           
        }
        #endregion LogConverterTest



        #region Geometry RC-section property (ReinfLongitRectPropertyView)
        private RelayCommand? _ReinfLongitRectCommand;
        public RelayCommand ReinfLongitRectCommand
        {
            get
            {
                return _ReinfLongitRectCommand
                    ?? (_ReinfLongitRectCommand = new RelayCommand(ExecuteReinfLongitRectCommand));
            }
        }

        private void ExecuteReinfLongitRectCommand()
        {
            // The cast on null selects the constructor overload that takes a Rebar, so the view
            // opens with no rebar supplied.
            ReinfLongitRectPropertyView modify = new ReinfLongitRectPropertyView((Rebar)null);
            modify.Show();
        }
        #endregion



        #region Geometry RC-section property (ReinfLongitCirclePropertyView)
        private RelayCommand? _ReinfLongitCircleCommand;
        public RelayCommand ReinfLongitCircleCommand
        {
            get
            {
                return _ReinfLongitCircleCommand
                    ?? (_ReinfLongitCircleCommand = new RelayCommand(ExecuteReinfLongitCircleCommand));
            }
        }

        private void ExecuteReinfLongitCircleCommand()
        {

        }
        #endregion



        #region WallSectionCatalog
        private RelayCommand? _WallSectionCommand;
        public RelayCommand WallSectionCommand
        {
            get
            {
                return _WallSectionCommand
                    ?? (_WallSectionCommand = new RelayCommand(ExecuteWallSectionCommand));
            }
        }

        private void ExecuteWallSectionCommand()
        {
            // A default project is created on every click, before the catalog window is built.
            ServiceLocator.MainModelService.CreateDefaultProject(false);
            WallSectionCatalogView f = new WallSectionCatalogView(null);
            // GetRequiredService throws if WallSectionCatalogViewModel is not registered. The view
            // model gets its View before Show, so it already holds the window when the window
            // first appears.
            ServiceLocator.Provider.GetRequiredService<WallSectionCatalogViewModel>().View = f;
            f.Show();
        }
        #endregion WallSectionCatalog

    }

}
