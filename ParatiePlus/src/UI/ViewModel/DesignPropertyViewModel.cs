/*
 * Backs a dialog for editing a design section's design properties. Init takes the parent
 * DesignSection of the application's current stage and wraps its DesignProperty in a
 * DesignPropertyTO that the view binds to. It also adds an overlay canvas to the view's main
 * container. Each "calculate" button opens a two-row pick list on that canvas; choosing a row
 * writes a preset coefficient into the transfer object, refreshes the matching text box and
 * empties the canvas. The Update*Parameters methods fill groups of factors from a combo index. OK
 * and Apply hand the transfer object to CommandManager and run an optional callback, and View must
 * be set before Init or any command runs.
 */
using ActiproSoftware.Windows;
using ActiproSoftware.Windows.Controls.Docking;
using CommunityToolkit.Mvvm.Input;
using log4net;
using ParatiePlus.Command;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.Component.View;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Printing.Interop;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Shapes;
using Application = System.Windows.Application;
using Point = System.Windows.Point;
using IOPath = System.IO.Path;

namespace ParatiePlus.UI.ViewModel
{
    public class DesignPropertyViewModel : MvvmlightCompatViewModel
    {
        #region "functions"

        private static readonly ILog logger = LogManager.GetLogger(typeof(DesignPropertyViewModel));

        #region constructor and initialization functions
        public DesignPropertyViewModel()
        {
            Console.WriteLine("******************* CONSTR DesignPropertyViewModel()");
        }

        /// <summary>
        /// Finalizer that only writes a trace line to the console, which shows when the garbage
        /// collector reclaims an instance.
        /// </summary>
        ~DesignPropertyViewModel()
        {
            Console.WriteLine("******************* DESTR DesignPropertyViewModel()");
        }

        /// <summary>
        /// Needs View to be set first, because the last step adds the canvas to
        /// _view.MainContainer. If there is no current stage, or the stage has no parent,
        /// DesignPropertyTO keeps its previous value, which is null on a fresh instance.
        /// </summary>
        public void Init()
        {
            DesignSection modelObject = ServiceLocator.ApplicationService.CurrentStage?.Parent;
            if (null != modelObject)
            {
                logger.Debug("initializing for properties: " + modelObject);

                // When the section has no DesignProperty yet, a new one built with a freshly
                // generated GUID is wrapped instead.
                DesignPropertyTO designPropertyTO = DesignPropertyTO.CreateTO(modelObject.DesignProperty ?? new DesignProperty(GuidGenerator.GenerateNewGuid()));

                // Assigning through the property rather than the field lets Set raise change
                // notification, so the view's bindings pick up the new object.
                DesignPropertyTO = designPropertyTO;
            }

            // The canvas sits in row 0, column 0 of the main container and hosts the pick lists
            // opened by the calculate commands. Each selection handler empties it again.
            RelationListCanvas = new Canvas();
            Grid.SetColumn(RelationListCanvas, 0);
            Grid.SetRow(RelationListCanvas, 0);
            _view.MainContainer.Children.Add(RelationListCanvas);
        }
        #endregion



        /// <summary>
        /// Public field with no change notification; the selection handlers clear its children
        /// directly.
        /// </summary>
        public Canvas RelationListCanvas;


        private DesignPropertyView _view;
        /// <summary>
        /// Plain getter and setter with no notification. Init and every command dereference _view,
        /// so the view has to be assigned before they run.
        /// </summary>
        public DesignPropertyView View
        {
            get
            {
                return _view;
            }

            set
            {
                _view = value ;
            }
        }

        #region "OkCommand"
        private RelayCommand _okCommand;

        /// <summary>
        /// Created lazily on first read; later reads return the same RelayCommand instance. The
        /// other command properties below follow the same pattern.
        /// </summary>
        public RelayCommand OkCommand
        {
            get
            {
                return _okCommand ?? (_okCommand = new RelayCommand(ExecuteOkCommand));
            }
        }

        /// <summary>
        /// Applies the edits first and then closes the view. Unlike Cancel, it leaves _view set.
        /// </summary>
        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");
            ApplyModification();
            _view.Close();
        }
        #endregion

        #region "ApplyCommand"
        private RelayCommand _applyCommand;

        public RelayCommand ApplyCommand
        {
            get
            {
                return _applyCommand ?? (_applyCommand = new RelayCommand(ExecuteApplyCommand));
            }
        }

        /// <summary>
        /// Applies without closing, so the dialog stays open for further edits.
        /// </summary>
        private void ExecuteApplyCommand()
        {
            logger.Debug("ExecuteApplyCommand");
            ApplyModification();
        }
        #endregion

        #region "CancelCommand"
        private RelayCommand _cancelCommand;

        public RelayCommand CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand));
            }
        }

        /// <summary>
        /// Closes without applying anything. Because _view is cleared afterwards, View must be
        /// assigned again before this instance's view-dependent members are used.
        /// </summary>
        private void ExecuteCancelCommand()
        {
            logger.Debug("ExecuteCancelCommand");
            _view.Close();
            _view = null;
        }
        #endregion

        /// <summary>
        /// Wraps the current DesignPropertyTO in a ModifyDesignPropertyTOAction and registers it
        /// with CommandManager, then invokes the callback given to SetCallBack, if there is one.
        /// </summary>
        private void ApplyModification()
        {
            CommandManager.RegisterActionRequest(new ModifyDesignPropertyTOAction(DesignPropertyTO));
            if(_callBack != null )
            {
                _callBack();
            }
        }

        #region "Relation List Command"

        private RelayCommand _calculateKtCommand;
        public RelayCommand CalculateKtCommand
        {
            get
            {
                return _calculateKtCommand ?? (_calculateKtCommand = new RelayCommand(ExecuteCalculateKtCommand));
            }
        }
        /// <summary>
        /// Builds two labelled rows whose order must match the indices in
        /// KtCalculation_SelectionChanged: row 0 maps to 0.4 and row 1 to 0.6. The list is anchored
        /// to the Kt button and drawn on RelationListCanvas, and only its list box is kept so the
        /// selection handler can be attached.
        /// </summary>
        private void ExecuteCalculateKtCommand()
        {
            logger.Debug("ExecuteCalculateKtCommand");
            ObservableCollection<SoilEstimateRelation2Row> relations = new ObservableCollection<SoilEstimateRelation2Row>();

            SoilEstimateRelation2Row row = new SoilEstimateRelation2Row(DesignPropertyRes.LongDurationLoads + "\t 0.4", null, string.Empty);
            relations.Add(row);

            row = new SoilEstimateRelation2Row(DesignPropertyRes.ShortDurationLoads + "\t 0.6", null, string.Empty);
            relations.Add(row);

            // The object initializer sets RelationsListItemsSource before RelationsListBox is
            // read, so the list box is obtained after its rows have been supplied.
            var st = new RelationsListForSoilEstimate(_view.Button_CalculateKt, RelationListCanvas, 235)
            { RelationsListItemsSource = relations.ToList() }.RelationsListBox;

            st.SelectionChanged += KtCalculation_SelectionChanged;
        }
        /// <summary>
        /// Reads the selected index from the sender. Any index other than 0 or 1, such as -1 when
        /// nothing is selected, leaves CrackWidthKt unchanged. The text box is then refreshed from
        /// the source explicitly, and every child of the canvas is removed, which takes the pick
        /// list off screen.
        /// </summary>
        void KtCalculation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch ((sender as Selector).SelectedIndex)
            {
                case 0:
                    DesignPropertyTO.CrackWidthKt = 0.4;
                    break;
                case 1:
                    DesignPropertyTO.CrackWidthKt = 0.6;
                    break;
            }
            _view.CrackWidthKt.GetBindingExpression(TextBox.TextProperty).UpdateTarget();

            RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
        }

        private RelayCommand _calculateK1Command;
        public RelayCommand CalculateK1Command
        {
            get
            {
                return _calculateK1Command ?? (_calculateK1Command = new RelayCommand(ExecuteCalculateK1Command));
            }
        }
        /// <summary>
        /// Same pattern as the Kt command, for the rebar coefficient: row 0 maps to 0.8 and row 1
        /// to 1.6 in K1Calculation_SelectionChanged.
        /// </summary>
        private void ExecuteCalculateK1Command()
        {
            logger.Debug("ExecuteCalculateK1Command");
            ObservableCollection<SoilEstimateRelation2Row> relations = new ObservableCollection<SoilEstimateRelation2Row>();

            SoilEstimateRelation2Row row = new SoilEstimateRelation2Row(DesignPropertyRes.CorrugatedRebars + "\t 0.8", null, string.Empty);
            relations.Add(row);

            row = new SoilEstimateRelation2Row(DesignPropertyRes.SmoothRebars + "\t\t\t 1.6", null, string.Empty);
            relations.Add(row);

            var st = new RelationsListForSoilEstimate(_view.Button_CalculateK1, RelationListCanvas, 235)
            { RelationsListItemsSource = relations.ToList() }.RelationsListBox;

            st.SelectionChanged += K1Calculation_SelectionChanged;
        }

        /// <summary>
        /// Writes CrackWidthK1 for index 0 or 1 only, pushes the value to its text box and clears
        /// the canvas.
        /// </summary>
        void K1Calculation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch ((sender as Selector).SelectedIndex)
            {
                case 0:
                    DesignPropertyTO.CrackWidthK1 = 0.8;
                    break;
                case 1:
                    DesignPropertyTO.CrackWidthK1 = 1.6;
                    break;
            }
            _view.CrackWidthK1.GetBindingExpression(TextBox.TextProperty).UpdateTarget();

            RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
        }




        private RelayCommand _calculateFactorFckRareCommand;
        public RelayCommand CalculateFactorFckRareCommand
        {
            get
            {
                return _calculateFactorFckRareCommand ?? (_calculateFactorFckRareCommand = new RelayCommand(ExecuteCalculateFactorFckRareCommand));
            }
        }
        /// <summary>
        /// The row labels here are literal strings rather than localized resources. Their order
        /// must match FactorFckRareCalculation_SelectionChanged: row 0 maps to 0.45 and row 1 to
        /// 0.40.
        /// </summary>
        private void ExecuteCalculateFactorFckRareCommand()
        {
            logger.Debug("ExecuteCalculateFactorFckRareCommand");
            ObservableCollection<SoilEstimateRelation2Row> relations = new ObservableCollection<SoilEstimateRelation2Row>();

            SoilEstimateRelation2Row row = new SoilEstimateRelation2Row("0.45  NTC", null, string.Empty);
            relations.Add(row);

            row = new SoilEstimateRelation2Row("0.40  MdP Italferr", null, string.Empty);
            relations.Add(row);

            var st = new RelationsListForSoilEstimate(_view.Button_CalculateFactorFckRare, RelationListCanvas, 235)
            { RelationsListItemsSource = relations.ToList() }.RelationsListBox;

            st.SelectionChanged += FactorFckRareCalculation_SelectionChanged;
        }

        /// <summary>
        /// Index 0 sets factorFckRare to 0.45 and index 1 sets it to 0.40; any other index leaves
        /// it unchanged before the binding refresh and the canvas clear.
        /// </summary>
        void FactorFckRareCalculation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch ((sender as Selector).SelectedIndex)
            {
                case 0:
                    DesignPropertyTO.factorFckRare = 0.45;
                    break;
                case 1:
                    DesignPropertyTO.factorFckRare = 0.40;
                    break;
            }
            _view.FactorFckRare.GetBindingExpression(TextBox.TextProperty).UpdateTarget();

            RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
        }






        private RelayCommand _calculateFactorFckFrequentCommand;
        public RelayCommand CalculateFactorFckFrequentCommand
        {
            get
            {
                return _calculateFactorFckFrequentCommand ?? (_calculateFactorFckFrequentCommand = new RelayCommand(ExecuteCalculateFactorFckFrequentCommand));
            }
        }
        /// <summary>
        /// Row order must match FactorFckFrequentCalculation_SelectionChanged: row 0 maps to 0.60
        /// and row 1 to 0.55.
        /// </summary>
        private void ExecuteCalculateFactorFckFrequentCommand()
        {
            logger.Debug("ExecuteCalculateFactorFckFrequentCommand");
            ObservableCollection<SoilEstimateRelation2Row> relations = new ObservableCollection<SoilEstimateRelation2Row>();
            SoilEstimateRelation2Row row = new SoilEstimateRelation2Row("0.60  NTC", null, string.Empty);
            relations.Add(row);

            row = new SoilEstimateRelation2Row("0.55  MdP Italferr", null, string.Empty);
            relations.Add(row);

            var st = new RelationsListForSoilEstimate(_view.Button_CalculateFactorFckFrequent, RelationListCanvas, 235)
            { RelationsListItemsSource = relations.ToList() }.RelationsListBox;

            st.SelectionChanged += FactorFckFrequentCalculation_SelectionChanged;
        }

        /// <summary>
        /// Writes factorFckFrequent for index 0 or 1, then refreshes the FactorFckFrequent text box
        /// and removes the pick list.
        /// </summary>
        void FactorFckFrequentCalculation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch ((sender as Selector).SelectedIndex)
            {
                case 0:
                    DesignPropertyTO.factorFckFrequent = 0.6;
                    break;
                case 1:
                    DesignPropertyTO.factorFckFrequent = 0.55;
                    break;
            }
            _view.FactorFckFrequent.GetBindingExpression(TextBox.TextProperty).UpdateTarget();

            RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
        }




        private RelayCommand _calculateFactorFakCommand;
        public RelayCommand CalculateFactorFakCommand
        {
            get
            {
                return _calculateFactorFakCommand ?? (_calculateFactorFakCommand = new RelayCommand(ExecuteCalculateFactorFakCommand));
            }
        }
        /// <summary>
        /// Row order must match FactorFakCalculation_SelectionChanged: row 0 maps to 0.80 and row 1
        /// to 0.75.
        /// </summary>
        private void ExecuteCalculateFactorFakCommand()
        {
            logger.Debug("ExecuteCalculateFactorFakCommand");
            ObservableCollection<SoilEstimateRelation2Row> relations = new ObservableCollection<SoilEstimateRelation2Row>();
            SoilEstimateRelation2Row row = new SoilEstimateRelation2Row("0.80  NTC", null, string.Empty);
            relations.Add(row);

            row = new SoilEstimateRelation2Row("0.75  MdP Italferr", null, string.Empty);
            relations.Add(row);

            var st = new RelationsListForSoilEstimate(_view.Button_CalculateFactorFak, RelationListCanvas, 235)
            { RelationsListItemsSource = relations.ToList() }.RelationsListBox;

            st.SelectionChanged += FactorFakCalculation_SelectionChanged;
        }

        /// <summary>
        /// Writes factorFak for index 0 or 1, then refreshes the FactorFak text box and clears the
        /// canvas.
        /// </summary>
        void FactorFakCalculation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch ((sender as Selector).SelectedIndex)
            {
                case 0:
                    DesignPropertyTO.factorFak = 0.8;
                    break;
                case 1:
                    DesignPropertyTO.factorFak = 0.75;
                    break;
            }
            _view.FactorFak.GetBindingExpression(TextBox.TextProperty).UpdateTarget();

            RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
        }

        #endregion


        /// <summary>
        /// Replaces any earlier callback. Passing null means ApplyModification runs no callback.
        /// </summary>
        public void SetCallBack(System.Action callback)
        {
            _callBack = callback;
        }

        /// <summary>
        /// Worked example: index 2 sets Xsi_a3 to 1.8, gammaS to 1.15, CustomStrFactor to 1 and
        /// TiebackSafetyFactor to 1.35. Index 0, or any value outside 0 to 3, changes nothing, but
        /// the notification is still raised.
        /// </summary>
        public void UpdateVerificationParameters(int index)
        {
            //0	null
            //1	SLE
            //2	SLU STR
            //3	SLU GEO


            switch (index)
            {
                case 1:     // SLE
                    DesignPropertyTO.TiebackSafetyFactor = 1D;
                    DesignPropertyTO.CustomStrFactor = 1D;
                    DesignPropertyTO.Xsi_a3 = 1D;
                    DesignPropertyTO.gammaS = 1.15 ;
                    break;
                case 2:     //SLU STR
                    DesignPropertyTO.Xsi_a3 = 1.8;
                    DesignPropertyTO.gammaS = 1.15;
                    DesignPropertyTO.CustomStrFactor = 1D;
                    DesignPropertyTO.TiebackSafetyFactor = 1.35;
                    break;
                case 3:     //SLU GEO
                    DesignPropertyTO.Xsi_a3 = 1D;
                    DesignPropertyTO.gammaS = 1.66;
                    DesignPropertyTO.CustomStrFactor = 1D;
                    DesignPropertyTO.TiebackSafetyFactor = 2.5;
                    break;
                case 0:    //null
                    break;
            }

            // The notification names the whole DesignPropertyTO, so every binding that goes
            // through it re-reads its sub-properties.
            RaisePropertyChanged(DesignPropertyTOPropertyName);
        }

        /// <summary>
        /// Indices 1 and 2 both load the same gamma values, 1.05, 1.05 and 1.25. Index 3 sets all
        /// three to zero, and index 0 or any unknown index leaves them as they are.
        /// </summary>
        public void UpdateSteelParameters(int index)
        {
            //0	null
            //1	auto 1
            //2	auto 2
            //3	custom

            switch (index)
            {
                case 1:     //auto 1
                case 2:     //auto 2
                    DesignPropertyTO.gammaM0 = 1.05;
                    DesignPropertyTO.gammaM1 = 1.05;
                    DesignPropertyTO.gammaM2 = 1.25;
                    break;
                case 3:     //custom
                    DesignPropertyTO.gammaM0 = 0;
                    DesignPropertyTO.gammaM1 = 0;
                    DesignPropertyTO.gammaM2 = 0;
                    break;
                case 0:    //null
                    break;
            }
            RaisePropertyChanged(DesignPropertyTOPropertyName);
        }

        /// <summary>
        /// Indices 1 and 2 load identical concrete values. Index 3 zeroes every field except epscu,
        /// which is set to 0.003.
        /// </summary>
        public void UpdateConcreteParameters(int index)
        {
            //0	null
            //1	auto 1
            //2	auto 2
            //3	custom

            switch (index)
            {
                case 1:     //auto 1
                case 2:     //auto 2
                    DesignPropertyTO.ca_gammaS = 1.15; 
                    DesignPropertyTO.gammaC = 1.5; 
                    DesignPropertyTO.epscc = 0.002; 
                    DesignPropertyTO.epscu = 0.0035; 
                    DesignPropertyTO.epssu = 0.0675; 
                    DesignPropertyTO.alfacc = 0.85;
                    DesignPropertyTO.beta = 0.8;
                    break;
                case 3:     //custom
                    DesignPropertyTO.ca_gammaS = 0;
                    DesignPropertyTO.gammaC = 0;
                    DesignPropertyTO.epscc = 0;
                    DesignPropertyTO.epscu = 0.003;
                    DesignPropertyTO.epssu = 0;
                    DesignPropertyTO.alfacc = 0;
                    DesignPropertyTO.beta = 0;
                    break;
                case 0:    //null
                    break;
            }
            RaisePropertyChanged(DesignPropertyTOPropertyName);
        }

        /// <summary>
        /// tmpDesignPropertyTO refers to the same object as _designPropertyTO, so the three
        /// assignments leave the values as they were. The call's visible effect is the change
        /// notification for DesignPropertyTO.
        /// </summary>
        public void UpdateParameters()
        {
            var tmpDesignPropertyTO = _designPropertyTO;
            _designPropertyTO.TiebackSafetyFactor = tmpDesignPropertyTO.TiebackSafetyFactor;
            _designPropertyTO.Xsi_a3 = tmpDesignPropertyTO.Xsi_a3;
            _designPropertyTO.gammaS = tmpDesignPropertyTO.gammaS;
            RaisePropertyChanged(DesignPropertyTOPropertyName);
        }
        #endregion


        #region "variables"
        /// <summary>
        /// Set through SetCallBack and invoked by ApplyModification after the modify action is
        /// registered.
        /// </summary>
        private System.Action _callBack;

        /// <summary>
        /// The <see cref="DesignPropertyTO" /> property's name.
        /// </summary>
        public const string DesignPropertyTOPropertyName = "DesignPropertyTO";

        private DesignPropertyTO _designPropertyTO;
        /// <summary>
        /// The setter passes DesignPropertyTOPropertyName to Set, the same name the Update methods
        /// raise, so bindings refresh in both cases.
        /// </summary>
        public DesignPropertyTO DesignPropertyTO
        {
            get
            {
                return _designPropertyTO;
            }

            set
            {
                Set(DesignPropertyTOPropertyName, ref _designPropertyTO, value);
            }
        }


        #endregion
    }
}
