/*
 * Backs a dialog for editing a top line part, a polyline of X/Z points whose first and last X must
 * stay where they were. Init copies the part into a transfer object, records its end X values and
 * fills a display collection of points. The dialog's commands then insert, delete or paste points
 * in that transfer object, and each change is followed by a re-sort by X, removal of duplicates
 * and a property-changed notification. OK and Apply check the points and hand the transfer object
 * to the command manager as a modify action, while OK and Cancel close the view. The commands read
 * the grid selection and buttons straight from View, so View must be set before any command runs.
 */
using System;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;
using System.Collections.Generic;


using ParatiePlus.Command;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlus.UI.Converter;
using ParatiePlus.UI.View;

using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

using log4net;
using Clipper2Lib;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Windows.Controls;
using System.Windows.Data;
using GuiLabs.Undo;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using ParatiePlusLocalization;



namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// View model for the top line part property dialog; the commands shown here edit
    /// TopLinePartTO, and the model is only reached through the action that ApplyModification
    /// registers.
    /// </summary>
    public class TopLinePartPropertyViewModel : MvvmlightCompatViewModel
    {
        private static readonly ILog logger =
            LogManager.GetLogger(typeof(TopLinePartPropertyViewModel));
        /// <summary>
        /// X of the first point as it stood when Init ran; CheckIfCanCommit rejects any point list
        /// whose first X differs from this exact value.
        /// </summary>
        private double leftEdge;
        /// <summary>
        /// X of the last point as it stood when Init ran; CheckIfCanCommit requires the last point
        /// of the edited list to keep exactly this X.
        /// </summary>
        private double rightEdge;

        public TopLinePartPropertyViewModel()
        {
            Console.WriteLine("******************* CONSTR TopLinePartPropertyViewModel()");

        }
        ~TopLinePartPropertyViewModel()
        {
            Console.WriteLine("******************* DESTR TopLinePartPropertyViewModel()");
            TopLinePartTO = null;
        }

        /// <summary>
        /// A null part leaves every property unset. Otherwise Stage is taken from the application's
        /// current stage, and DesignSection is that stage's parent, or null when there is no
        /// current stage.
        /// </summary>
        public void Init(TopLinePart topLinePart)
        {
            if (topLinePart != null)
            {
                Stage = ServiceLocator.ApplicationService.CurrentStage;
                DesignSection = ServiceLocator.ApplicationService.CurrentStage == null ? null : ServiceLocator.ApplicationService.CurrentStage.Parent;


                // Every later command edits this transfer object, not the TopLinePart passed in.
                TopLinePartTO = TopLinePartTO.CreateTO(topLinePart);

                if (TopLinePartTO.PointTOs != null)
                {
                    // Each point's X and Z values are copied into a MyPoint, so later edits to
                    // PointTOs on the transfer object do not change this collection.
                    var pointList = new ObservableCollection<MyPoint>();
                    foreach (PointXZ pXZ in TopLinePartTO.PointTOs)
                    {
                        pointList.Add(new MyPoint(pXZ.X.Value.Value, pXZ.Z.Value.Value));
                    }
                    PointTOs = pointList;
                }

                // The edges come from the first and last entries in stored order, with no sorting
                // first; for points (0,5),(10,3),(20,4) leftEdge is 0 and rightEdge is 20.
                leftEdge = TopLinePartTO.PointTOs[0].X.Value.Value;
                rightEdge = TopLinePartTO.PointTOs[TopLinePartTO.PointTOs.Count - 1].X.Value.Value;
            }
        }


        /// <summary>
        /// The commands read PointGrid, InsertUpButton and InsertDownButton from this view; Close
        /// sets it back to null.
        /// </summary>
        public TopLinePartPropertyView View
        {
            get { return _view; }
            set { _view = value; }
        }
        private TopLinePartPropertyView _view;

        /// <summary>
        /// The <see cref="Stage" /> property's name.
        /// </summary>
        public const string StagePropertyName = "Stage";

        private Stage _stage;

        /// <summary>
        /// Sets and gets the Stage property.
        /// </summary>
        public Stage Stage
        {
            get
            {
                return _stage;
            }
            set
            {
                Set<Stage>(StagePropertyName, ref _stage, value);
            }
        }

        /// <summary>
        /// The <see cref="DesignSection" /> property's name.
        /// </summary>
        public const string DesignSectionPropertyName = "DesignSection";

        private DesignSection _designSection;

        /// <summary>
        /// Sets and gets the DesignSection property.
        /// </summary>
        public DesignSection DesignSection
        {
            get
            {
                return _designSection;
            }
            set
            {
                Set<DesignSection>(DesignSectionPropertyName, ref _designSection, value);
            }
        }

        /// <summary>
        /// The <see cref="Point" /> property's name.
        /// </summary>
        public const string PointPropertyName = "Point";

        /// <summary>
        /// The commands treat this as the point selected in the grid. A null value means nothing is
        /// selected, and the add commands then insert a point at the centre of the design section
        /// instead.
        /// </summary>
        private PointXZ _point;

        /// <summary>
        /// Sets and gets the Point property.
        /// </summary>
        public PointXZ Point
        {
            get
            {
                return _point;
            }
            set
            {
                Set<PointXZ>(PointPropertyName, ref _point, value);
            }
        }

        /// <summary>
        /// The <see cref="TopLinePartTO" /> property's name.
        /// </summary>
        public const string _topLinePartTOPropertyName = "TopLinePartTO";

        private TopLinePartTO _topLinePartTO;

        /// <summary>
        /// Sets and gets the TopLinePartTO property.
        /// </summary>
        public TopLinePartTO TopLinePartTO
        {
            get
            {
                return _topLinePartTO;
            }
            set
            {
                Set<TopLinePartTO>(_topLinePartTOPropertyName, ref _topLinePartTO, value);
            }
        }

        /// <summary>
        /// The <see cref="PointTOs" /> property's name.
        /// </summary>
        public const string _pointTOsPropertyName = "PointTOs";

        private ObservableCollection<MyPoint> _pointTOs;

        /// <summary>
        /// Sets and gets the PointTOs property.
        /// </summary>
        public ObservableCollection<MyPoint> PointTOs
        {
            get
            {
                return _pointTOs;
            }
            set
            {
                Set<ObservableCollection<MyPoint>>(_pointTOsPropertyName, ref _pointTOs, value);
            }
        }


        #region commands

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

        /// <summary>
        /// Closes only when ApplyModification returns true; when the points fail the check, the
        /// error box is shown and the dialog stays open for correction.
        /// </summary>
        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");
            if (ApplyModification())
            {
                Close();
            }
        }

        private RelayCommand _applyCommand;

        /// <summary>
        /// Gets the ApplyCommand.
        /// </summary>
        public RelayCommand ApplyCommand
        {
            get
            {
                return _applyCommand
                    ?? (_applyCommand = new RelayCommand(ExecuteApplyCommand));
            }
        }

        /// <summary>
        /// Same check and commit as OK, but the dialog stays open whatever the result.
        /// </summary>
        private void ExecuteApplyCommand()
        {
            logger.Debug("ExecuteApplyCommand");
           ApplyModification();
        }

        private RelayCommand _cancelCommand;

        /// <summary>
        /// Gets the CancelCommand.
        /// </summary>
        public RelayCommand CancelCommand
        {
            get
            {
                return _cancelCommand
                    ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand));
            }
        }

        private void ExecuteCancelCommand()
        {
            logger.Debug("ExecuteCancelCommand");
            Close();
        }

        /// <summary>
        /// After this _view is null, so the commands that use the view cannot run again until View
        /// is assigned.
        /// </summary>
        public void Close()
        {
            this.View.Close();
            this.View = null;
        }

        private RelayCommand _addPointUpCommand;

        /// <summary>
        /// Gets the AddPointUpCommand.
        /// </summary>
        public RelayCommand AddPointUpCommand
        {
            get
            {
                return _addPointUpCommand
                    ?? (_addPointUpCommand = new RelayCommand(ExecuteAddPointUpCommand));
            }
        }

        /// <summary>
        /// Inserts a point just before the selected row, then restores the selection and refreshes
        /// the enabled state of both insert buttons.
        /// </summary>
        private void ExecuteAddPointUpCommand()
        {
            if (TopLinePartTO.PointTOs == null)
            {
                TopLinePartTO.PointTOs = new List<PointXZ>();
            }

            if (Point != null)
            {
                int indiceSelected = _view.PointGrid.SelectedIndex;
                // The first row has no point before it to interpolate with, so the command does
                // nothing.
                if (indiceSelected == 0)
                {
                    return;
                }

                // One metre expressed in the current unit of measure, used as the offset when
                // there is no neighbour to take a midpoint with.
                double delta = ServiceLocator.ApplicationService.MeterUnitToCurrentUom.Value.Value;
                if (indiceSelected != -1)
                {
                    PointXZ insertPoint = new PointXZ();
                    if (indiceSelected - 1 < 0)
                    {
                        insertPoint =
                            new PointXZ(TopLinePartTO.PointTOs[indiceSelected].X.Value.Value - delta,
                                            TopLinePartTO.PointTOs[indiceSelected].Z.Value.Value);
                    }
                    else
                    {
                        // Midpoint of the selected point and the one before it; with (0,10) before
                        // and (10,6) selected, the new point is (5,8).
                        insertPoint =
                            new PointXZ(TopLinePartTO.PointTOs[indiceSelected - 1].X.Value.Value +
                                            (TopLinePartTO.PointTOs[indiceSelected].X.Value.Value - TopLinePartTO.PointTOs[indiceSelected - 1].X.Value.Value) / 2,
                                            TopLinePartTO.PointTOs[indiceSelected - 1].Z.Value.Value +
                                            (TopLinePartTO.PointTOs[indiceSelected].Z.Value.Value - TopLinePartTO.PointTOs[indiceSelected - 1].Z.Value.Value) / 2);

                    }
                    // Inserting at the selected index pushes the selected point down one row, so
                    // the new point takes its place in the grid.
                    TopLinePartTO.PointTOs.Insert(indiceSelected, insertPoint);
                }
                // A midpoint lies between its sorted neighbours, so sorting keeps it at the
                // inserted index unless deduplication removes it.
                RearrangePointList();
                RaisePropertyChanged(_topLinePartTOPropertyName);
                // Selecting the same index again selects the newly inserted point.
                _view.PointGrid.SelectedIndex = indiceSelected;
            }
            else
            {
                // With nothing selected, the new point sits at the centre of the current design
                // section's bounds; for X 0 to 40 and Z -20 to 0 it is (20,-10).
                PointXZ insertPoint =
                            new PointXZ(ServiceLocator.ApplicationService.CurrentStage.Parent.XMin.Value.Value +
                                            (ServiceLocator.ApplicationService.CurrentStage.Parent.XMax.Value.Value - ServiceLocator.ApplicationService.CurrentStage.Parent.XMin.Value.Value) / 2,
                                        ServiceLocator.ApplicationService.CurrentStage.Parent.ZMin.Value.Value +
                                            (ServiceLocator.ApplicationService.CurrentStage.Parent.ZMax.Value.Value - ServiceLocator.ApplicationService.CurrentStage.Parent.ZMin.Value.Value) / 2);
                TopLinePartTO.PointTOs.Insert(0, insertPoint);
                RearrangePointList();
                RaisePropertyChanged(_topLinePartTOPropertyName);
                _view.PointGrid.SelectedIndex = 0;


            }
            // Setting IsEnabled directly, as the delete command does, removes the binding on that
            // property, so the binding to Point through NullIsEnabledConverter is created again
            // when it is missing.
            var bindingExpressions = _view.InsertDownButton.GetBindingExpression(Button.IsEnabledProperty);
            if (bindingExpressions == null)
            {
                _view.InsertDownButton.SetBinding(Button.IsEnabledProperty,
                    new Binding(PointPropertyName) { Converter = new NullIsEnabledConverter() });
                bindingExpressions = _view.InsertDownButton.GetBindingExpression(Button.IsEnabledProperty);
            }
            // Forces the button state to be recomputed from Point now, after the selection changed
            // above.
            bindingExpressions.UpdateTarget();

            bindingExpressions = _view.InsertUpButton.GetBindingExpression(Button.IsEnabledProperty);
            if (bindingExpressions == null)
            {
                _view.InsertUpButton.SetBinding(Button.IsEnabledProperty,
                    new Binding(PointPropertyName) { Converter = new NullIsEnabledConverter() });
                bindingExpressions = _view.InsertUpButton.GetBindingExpression(Button.IsEnabledProperty);
            }
            bindingExpressions.UpdateTarget();
        }


        private RelayCommand _addPointDownCommand;

        /// <summary>
        /// Gets the AddPointDownCommand.
        /// </summary>
        public RelayCommand AddPointDownCommand
        {
            get
            {
                return _addPointDownCommand
                    ?? (_addPointDownCommand = new RelayCommand(ExecuteAddPointDownCommand));
            }
        }

        /// <summary>
        /// Mirror of the up command: inserts a point just after the selected row and selects it.
        /// </summary>
        private void ExecuteAddPointDownCommand()
        {
            if (TopLinePartTO.PointTOs == null)
            {
                TopLinePartTO.PointTOs = new List<PointXZ>();
            }

            if (Point != null)
            {
                int indiceSelected = _view.PointGrid.SelectedIndex;
                // The last row has no point after it, so the command does nothing.
                if (indiceSelected == _view.PointGrid.Items.Count - 1)
                {
                    return;
                }

                double delta = ServiceLocator.ApplicationService.MeterUnitToCurrentUom.Value.Value;
                if (indiceSelected != -1)
                {
                    PointXZ insertPoint = new PointXZ();
                    // With no following point, the new point is placed one metre in current units
                    // to the right of the selected one, at the same Z.
                    if (indiceSelected + 1 >= TopLinePartTO.PointTOs.Count)
                    {
                        insertPoint =
                            new PointXZ(TopLinePartTO.PointTOs[indiceSelected].X.Value.Value + delta,
                                            TopLinePartTO.PointTOs[indiceSelected].Z.Value.Value);
                    }
                    else
                    {
                        // Midpoint of the selected point and the next one; with (10,6) selected
                        // and (20,2) next, the new point is (15,4).
                        insertPoint =
                            new PointXZ(TopLinePartTO.PointTOs[indiceSelected].X.Value.Value +
                                            (TopLinePartTO.PointTOs[indiceSelected + 1].X.Value.Value - TopLinePartTO.PointTOs[indiceSelected].X.Value.Value) / 2,
                                            TopLinePartTO.PointTOs[indiceSelected].Z.Value.Value +
                                            (TopLinePartTO.PointTOs[indiceSelected + 1].Z.Value.Value - TopLinePartTO.PointTOs[indiceSelected].Z.Value.Value) / 2);
                    }
                    // Inserted after the selected point, which stays at its row while the new
                    // point takes the next one.
                    TopLinePartTO.PointTOs.Insert(indiceSelected + 1, insertPoint);
                }
                RearrangePointList();
                RaisePropertyChanged(_topLinePartTOPropertyName);
                _view.PointGrid.SelectedIndex = indiceSelected + 1;
            }
            else
            {
                // Same centre-of-section point as in the up command, inserted at the top of the
                // list.
                PointXZ insertPoint =
                            new PointXZ(ServiceLocator.ApplicationService.CurrentStage.Parent.XMin.Value.Value +
                                            (ServiceLocator.ApplicationService.CurrentStage.Parent.XMax.Value.Value - ServiceLocator.ApplicationService.CurrentStage.Parent.XMin.Value.Value) / 2,
                                        ServiceLocator.ApplicationService.CurrentStage.Parent.ZMin.Value.Value +
                                            (ServiceLocator.ApplicationService.CurrentStage.Parent.ZMax.Value.Value - ServiceLocator.ApplicationService.CurrentStage.Parent.ZMin.Value.Value) / 2);
                TopLinePartTO.PointTOs.Insert(0, insertPoint);
                RearrangePointList();
                RaisePropertyChanged(_topLinePartTOPropertyName);
                _view.PointGrid.SelectedIndex = 0;


            }
            var bindingExpressions = _view.InsertDownButton.GetBindingExpression(Button.IsEnabledProperty);
            if (bindingExpressions == null)
            {
                _view.InsertDownButton.SetBinding(Button.IsEnabledProperty,
                    new Binding(PointPropertyName) { Converter = new NullIsEnabledConverter() });
                bindingExpressions = _view.InsertDownButton.GetBindingExpression(Button.IsEnabledProperty);
            }
            bindingExpressions.UpdateTarget();

            bindingExpressions = _view.InsertUpButton.GetBindingExpression(Button.IsEnabledProperty);
            if (bindingExpressions == null)
            {
                _view.InsertUpButton.SetBinding(Button.IsEnabledProperty,
                    new Binding(PointPropertyName) { Converter = new NullIsEnabledConverter() });
                bindingExpressions = _view.InsertUpButton.GetBindingExpression(Button.IsEnabledProperty);
            }
            bindingExpressions.UpdateTarget();
        }

        private RelayCommand _deletePointCommand;

        /// <summary>
        /// Gets the DeletePointCommand.
        /// </summary>
        public RelayCommand DeletePointCommand
        {
            get
            {
                return _deletePointCommand
                    ?? (_deletePointCommand = new RelayCommand(ExecuteDeletePointCommand));
            }
        }

        /// <summary>
        /// Removes the selected point, keeps the same row index selected and resets the insert
        /// buttons.
        /// </summary>
        private void ExecuteDeletePointCommand()
        {
            if (Point != null)
            {
                int indiceSelected = _view.PointGrid.SelectedIndex;
                if 	(indiceSelected != -1)
                {
                   // Removes the object held in Point from the list; when Point is not found in
                   // the list, nothing is removed.
                   TopLinePartTO.PointTOs.Remove(Point);
                }
                RearrangePointList();
                RaisePropertyChanged(_topLinePartTOPropertyName);
                // Keeping the same row index moves the selection to the point that followed the
                // deleted one; with no selection the first row is chosen.
                _view.PointGrid.SelectedIndex = indiceSelected != -1 ? indiceSelected : 0;
                // With zero or two points left, both insert buttons are switched on directly,
                // which drops their bindings to Point; the other branch and both add commands put
                // those bindings back when they find them missing.
                if (TopLinePartTO.PointTOs == null || TopLinePartTO.PointTOs.Count == 0 || TopLinePartTO.PointTOs.Count == 2)
                {
                    _view.InsertUpButton.IsEnabled = _view.InsertDownButton.IsEnabled = true;
                }
                else
                {
                    var bindingExpressions = _view.InsertDownButton.GetBindingExpression(Button.IsEnabledProperty);
                    if (bindingExpressions == null)
                    {
                        _view.InsertDownButton.SetBinding(Button.IsEnabledProperty,
                            new Binding(PointPropertyName) { Converter = new NullIsEnabledConverter() });
                        bindingExpressions = _view.InsertDownButton.GetBindingExpression(Button.IsEnabledProperty);
                    }
                    bindingExpressions.UpdateTarget();

                    bindingExpressions = _view.InsertUpButton.GetBindingExpression(Button.IsEnabledProperty);
                    if (bindingExpressions == null)
                    {
                        _view.InsertUpButton.SetBinding(Button.IsEnabledProperty,
                            new Binding(PointPropertyName) { Converter = new NullIsEnabledConverter() });
                        bindingExpressions = _view.InsertUpButton.GetBindingExpression(Button.IsEnabledProperty);
                    }
                    bindingExpressions.UpdateTarget();
                }
            }
        }

        private RelayCommand _pointPasteCommand;

        /// <summary>
        /// Gets the pointPasteCommand.
        /// </summary>
        public RelayCommand PointPasteCommand
        {
            get
            {
                return _pointPasteCommand
                    ?? (_pointPasteCommand = new RelayCommand(ExecutePointPasteCommand));
            }
        }

        private void ExecutePointPasteCommand()
        {
            PastePointListFromClipboard();
        }
        
        #endregion
        
        /// <summary>
        /// Riordina i punti in modo tale che le x siano in ordine crescente e rimuove i punti duplicati.
        /// </summary>
        private void RearrangePointList()
        {
 
                // OrderBy is a stable sort, so points with equal X keep their relative order
                // before duplicates are removed; ToList puts a new list in place of the old one.
                TopLinePartTO.PointTOs = (TopLinePartTO.PointTOs.OrderBy(pXZ => pXZ.X.Value.Value)).ToList();            

                // The list returned by GeometryUtil.RemoveDuplicatePoint replaces the sorted list.
                TopLinePartTO.PointTOs = GeometryUtil.RemoveDuplicatePoint(TopLinePartTO.PointTOs);

            RaisePropertyChanged(_topLinePartTOPropertyName);
        }

        /// <summary>
        /// Sorts and deduplicates first, so the checks see the list in the same order it would be
        /// committed in.
        /// </summary>
        private bool ApplyModification()
        {
            RearrangePointList();
            if (CheckIfCanCommit())
            {
                // The active surface surcharges of the current stage are checked against the new
                // top line before anything is committed.
                var surfaceSurchargeList =
                        ParatiePlus.Util.ServiceLocator.SurfaceSurchargeService.
                        GetAllActiveSurfaceSurchargesByStage(ServiceLocator.ApplicationService.CurrentStage);
                // When CheckLoadOnTopLinePart returns true, only a warning is shown and no action
                // is registered, yet the method still returns true, so OK closes the dialog.
                if (ParatiePlusModelAnalyzer.ModelAnalyzer.CheckLoadOnTopLinePart(TopLinePartTO.PointTOs, surfaceSurchargeList))
                {
                    MessageBox.Show(SurchargesPropertyRes.WhenLoweredSurfaceMessagge,
                        SurchargesPropertyRes.Warning,
                                    MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                else
                {
                    // The edited transfer object goes to CommandManager wrapped in a
                    // ModifyTopLinePartTOAction; this method itself makes no change to the model.
                    CommandManager.RegisterActionRequest(new ModifyTopLinePartTOAction(TopLinePartTO));
                }
                return true;
            }
            else
            {
                // Returning false here keeps the dialog open after OK.
                var caption =  TopLinePartPropertyRes.WrongPoints_Caption;
                MessageBox.Show(TopLinePartPropertyRes.WrongPoints_Message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
        }
        /// <summary>
        /// Accepts the list only when it has at least one point, its first and last X exactly equal
        /// the edges recorded in Init, and every point has non-null X and Z whose values are set.
        /// With edges 0 and 20, pasting a point at X -5 puts that point first after sorting, so the
        /// check fails.
        /// </summary>
        private bool CheckIfCanCommit()
        {
            if (TopLinePartTO.PointTOs.Count == 0)
            {
                return false;
            }

            if (TopLinePartTO.PointTOs[0].X.Value.Value != leftEdge
                || TopLinePartTO.PointTOs[TopLinePartTO.PointTOs.Count-1].X.Value.Value != rightEdge)
            {
                return false;
            }

            foreach (PointXZ p in TopLinePartTO.PointTOs)
            {
                if (p.X != null && p.Z != null)
                {
                    if (!p.X.Value.HasValue
                        || !p.Z.Value.HasValue)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Reads tab-separated X and Z rows from the clipboard and adds them to the point list; a
        /// parsing error on any row aborts the whole paste with an error box.
        /// </summary>
        private void PastePointListFromClipboard()
        {
            try
            {
                string[] lines = Clipboard.GetText().Split('\n');
                if (TopLinePartTO.PointTOs != null)
                {
                    // Insertion starts at the selected point, or at the top when Point is not in
                    // the list.
                    int indiceInserimento = TopLinePartTO.PointTOs.IndexOf(Point);
                    if (indiceInserimento < 0) indiceInserimento = 0;
                    {
                        int maxNumCols = 0;
                        List<PointXZ> pointList = new List<PointXZ>();
                        foreach (string line in lines)
                        {
                            string[] values = line.Split('\t');
                            maxNumCols = Math.Max(maxNumCols, values.Length);
                            // Rows with fewer than two columns, such as a trailing empty row, are
                            // skipped; columns after the second are ignored.
                            if (values.Length >= 2)
                            {
                                string valX = values[0];
                                string valZ = values[1];
                                double pX = Convert.ToDouble(valX);
                                double pZ = Convert.ToDouble(valZ);

                                PointXZ pXZ =
                                    new PointXZ(pX, pZ);
                                pointList.Add(pXZ);
                            }
                        }
                        // The column error is shown, but the loop below still runs; with fewer
                        // than two columns in every row, pointList is empty and nothing is
                        // inserted.
                        if (maxNumCols < 2)
                        {
                            string caption = SystemErrorsRes.ClipboardPasteError_Caption;
                            MessageBox.Show(SystemErrorsRes.ClipboardTooFewColumns_Error, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                        foreach (PointXZ pXZ in pointList)
                        {
                            // The list is sorted after each insert, so the final order follows X,
                            // not the clipboard row order.
                            TopLinePartTO.PointTOs.Insert(indiceInserimento, pXZ);
                            RearrangePointList();
                            RaisePropertyChanged(_topLinePartTOPropertyName);
                            indiceInserimento++;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Only the exception message is logged; the user sees a generic paste error.
                logger.Debug(e.Message);
                string caption = SystemErrorsRes.ClipboardPasteError_Caption;
                MessageBox.Show(SystemErrorsRes.ClipboardPasteError_Message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

    }

        /// <summary>
        /// Holds one X/Z pair copied from a PointXZ; Init builds the PointTOs display collection
        /// from these.
        /// </summary>
        public class MyPoint{
                public MyPoint()
                {
                }
                public MyPoint(double x, double z)
                {
                    X = x;
                    Z = z;
                }

                double X { get; set; }
                double Z { get; set; }
        }


    }
