/*
 * View model for a dialog that edits one point of a soil layer inside a stratigraphy. Init records
 * the layer, the point's position in the layer's point list and an editable copy of the point in
 * PointTO, and the view binds to PointTO and IsEdge. The Ok and Apply commands run
 * CheckIfCanCommit and, only if it passes, hand a ModifySoilLayerPointAction to the
 * CommandManager. Ok then closes the view, while Cancel closes it without applying anything. View
 * must be assigned before Ok or Cancel runs, and the constructor registers for stage messages
 * until EventsUnregistration is called.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ParatiePlus.Command;
using ParatiePlus.Event;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Point = ParatiePlusModel.Model.PointXZ;

namespace ParatiePlus.UI.ViewModel
{
    public class SoilLayerPointPropertyViewModel : MvvmlightCompatViewModel
    {
        #region private field

        private ParatiePlusModel.Model.ModelObject.SoilLayer soilLayer;

        private Stratigraphy stratigraphy;
        /// <summary>
        /// Stays -1 until Init looks the edited point up in the layer's point list.
        /// </summary>
        private int index = -1;
        private Point oldPoint;
        private SoilLayerPointPropertyView _view;
        #endregion

        #region public property

        public const string PointTOPropertyName = "PointTO";
        private Point _pointTO = new Point();

        public const string IsEdgePropertyName = "IsEdge";
        private bool _isEdge;

        #endregion

        #region public method

        public SoilLayerPointPropertyViewModel()
        {
            Console.WriteLine("******************* CONSTR SoilLayerPointPropertyViewModel()");

            EventsRegistration();
        }

        ~SoilLayerPointPropertyViewModel()
        {
            Console.WriteLine("******************* DESTR SoilLayerPointPropertyViewModel()");
        }

        /// <summary>
        /// PointTO is a copy, so edits made in the dialog do not touch the layer's point until the
        /// action is applied. For a non-lens layer with 4 points, index 0 or 3 marks the point as
        /// an edge. Lens points are never flagged, which matches the closed ring that
        /// IsPointAccettable checks.
        /// </summary>
        public void Init(Stratigraphy stratigraphy, SoilLayer soilLayer, Point point)
        {
            this.soilLayer = soilLayer;
            this.stratigraphy = stratigraphy;

            PointTO = new Point(point);

            oldPoint = new Point(point);
            index = this.soilLayer.Points.IndexOf(point);

            if (this.soilLayer.SoilLayerType != SoilLayerTypeEnum.LENS)
            {
                if (index == 0 || index == this.soilLayer.Points.Count - 1)
                {
                    IsEdge = true;
                    RaisePropertyChanged(IsEdgePropertyName);
                }
            }
        }

        public SoilLayerPointPropertyView View
        {
            get => _view;
            set { _view = value; }
        }
        #endregion

        #region property

        public Point PointTO
        {
            get { return _pointTO; }
            set
            {
                Set(PointTOPropertyName, ref _pointTO, value);
            }
        }

        public bool IsEdge
        {
            get { return _isEdge; }
            set
            {
                Set(IsEdgePropertyName, ref _isEdge, value);
            }
        }

        #endregion

        #region private method

        private void EventsRegistration()
        {
            // The weak messenger does not keep this view model alive, but StageEventHandler is
            // still called until EventsUnregistration runs or the object is collected.
            WeakReferenceMessenger.Default.Register<Event<Stage>>(this, StageEventHandler);
        }

        public void EventsUnregistration()
        {
            WeakReferenceMessenger.Default.Unregister<Event<Stage>>(this);
        }

        /// <summary>
        /// Only SET_CURRENT is handled, and it only writes a debug line; other event types are
        /// ignored.
        /// </summary>
        private void StageEventHandler(object recipient, Event<Stage> e)
        {
            switch (e.Type)
            {
                case EventType.SET_CURRENT:
                    logger.Debug("EVENT RCV - Stage - SET_CURRENT ...............DesignSectionPropertyViewModel " + this.GetHashCode());

                    break;
            }
        }
        #endregion

        #region command 

        /// <summary>
        /// A single logger is shared by all instances.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(SoilLayerPointPropertyViewModel));

        private RelayCommand _okCommand;

        public RelayCommand OkCommand
        {
            get
            {
                // The command is created on first access and reused afterwards; ApplyCommand and
                // CancelCommand follow the same pattern.
                return _okCommand
                    ?? (_okCommand = new RelayCommand(
                        ExecuteOkCommand));
            }
        }
        /// <summary>
        /// If validation fails, a message box has already been shown and the dialog stays open so
        /// the user can correct the values.
        /// </summary>
        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");
            if (CheckIfCanCommit())
            {
                ApplyModification();
                _view.Close();
            }
        }

        private RelayCommand _applyCommand;

        public RelayCommand ApplyCommand
        {
            get
            {
                return _applyCommand
                    ?? (_applyCommand = new RelayCommand(
                        ExecuteApplyCommand));
            }
        }
        /// <summary>
        /// Unlike Ok, the dialog stays open, and each successful Apply registers a new action for
        /// the same index.
        /// </summary>
        private void ExecuteApplyCommand()
        {
            logger.Debug("ExecuteApplyCommand");

            if (CheckIfCanCommit())
            {
                ApplyModification();
            }
        }

        private RelayCommand _cancelCommand;

        public RelayCommand CancelCommand
        {
            get
            {
                return _cancelCommand
                    ?? (_cancelCommand = new RelayCommand(
                        ExecuteCancelCommand));
            }
        }
        /// <summary>
        /// PointTO is discarded, and the layer is unchanged unless an earlier Apply already
        /// registered an action.
        /// </summary>
        private void ExecuteCancelCommand()
        {
            logger.Debug("ExecuteCancelCommand");
            _view.Close();
            _view = null;
        }

        #endregion

        #region private command method

        /// <summary>
        /// The change goes through the CommandManager as an action carrying the point's index and
        /// new coordinates, rather than writing into soilLayer directly.
        /// </summary>
        private void ApplyModification()
        {
            CommandManager.RegisterActionRequest(
                new ModifySoilLayerPointAction(stratigraphy, soilLayer,
                index, PointTO)
                    );
        }

        /// <summary>
        /// Three checks run in order, and the first one that fails shows its message and returns
        /// false. For an interior point of a polyline, X must stay between the neighbours' X
        /// values, bounds included. For example, with neighbours at X 2 and 6, X 6 passes and X 7
        /// is rejected. The first and last points of a polyline get no X check.
        /// </summary>
        private bool CheckIfCanCommit()
        {
            if (soilLayer.SoilLayerType == SoilLayerTypeEnum.POLYLINE && index > 0 && index < soilLayer.Points.Count - 1)
            {
                Point p1 = soilLayer.Points[index - 1];
                Point p2 = soilLayer.Points[index + 1];

                if (PointTO.X < p1.X || PointTO.X > p2.X)
                {
                    System.Windows.MessageBox.Show(SoilLayerPointPropertyRes.WrongPoints_Message,
                        SoilLayerPointPropertyRes.WrongPoints_Caption);
                    return false;

                }
            }

            // A lens is rejected if the moved point makes any two non-adjacent edges of its
            // outline intersect.
            if (soilLayer.SoilLayerType == SoilLayerTypeEnum.LENS)
            {
                if (!IsPointAccettable(PointTO, index))
                {
                    System.Windows.MessageBox.Show(SoilLayerPointPropertyRes.WrongLens_Message,
                        SoilLayerPointPropertyRes.WrongPoints_Caption);
                    return false;
                }
            }


            // Applies to every layer type: Z must lie within the current stage's parent
            // ZMin..ZMax, bounds included.
            if (PointTO.Z > ServiceLocator.ApplicationService.CurrentStage.Parent.ZMax ||
                PointTO.Z < ServiceLocator.ApplicationService.CurrentStage.Parent.ZMin)
            {
                System.Windows.MessageBox.Show(SoilLayerPointPropertyRes.WrongExtension_Message,
                    SoilLayerPointPropertyRes.WrongPoints_Caption);
                return false;
            }

            return true;
        }


        /// <summary>
        /// Treats the points as a closed polygon, where edge k joins point k to point k+1 and the
        /// last edge wraps back to point 0. Every edge is tested against every edge that does not
        /// share a vertex with it, so the work grows with the square of the point count.
        /// </summary>
        private bool IsPointAccettable(Point movingPoint, int indexInPointList)

        {
            bool result = true;
            List<Point> tmpPointList = new List<Point>(soilLayer.Points);

            // Only the temporary list gets the moved point, built from its raw X and Z numbers, so
            // the layer's own list is left as it was.
            tmpPointList[indexInPointList] = new Point(movingPoint.X.Value.Value, movingPoint.Z.Value.Value);

            for (int i = 0; i < tmpPointList.Count; i++)
            {
                bool foundIntersection = false;
                Point s1Point1 = tmpPointList[i];
                Point s1Point2 = null;
                if (i + 1 == tmpPointList.Count)
                {
                    s1Point2 = tmpPointList[0];
                }
                else
                {
                    s1Point2 = tmpPointList[i + 1];
                }
                for (int j = 0; j < tmpPointList.Count; j++)
                {
                    int prev, next;
                    if (j + 1 == tmpPointList.Count)
                    {
                        next = 0;
                    }
                    else
                    {
                        next = j + 1;
                    }
                    if (j - 1 < 0)
                    {
                        prev = tmpPointList.Count - 1;
                    }
                    else
                    {
                        prev = j - 1;
                    }
                    // Skips edge i itself and the two edges that touch it at a shared vertex. With
                    // 4 points, for example, edge 0 (p0–p1) is compared only with edge 2 (p2–p3).
                    if (j != i && next != i && prev != i)
                    {
                        Point s2Point1 = tmpPointList[j];
                        Point s2Point2 = null;
                        if (j + 1 == tmpPointList.Count)
                        {
                            s2Point2 = tmpPointList[0];
                        }
                        else
                        {
                            s2Point2 = tmpPointList[j + 1];
                        }

                        // A non-null result from IntersectTwoSegments is counted as a crossing.
                        Point intersection = GeometryUtil.IntersectTwoSegments(s1Point1, s1Point2,
                            s2Point1, s2Point2);

                        if (intersection != null)
                        {
                            foundIntersection = true;
                            break;
                        }

                    }


                }

                // The outer loop stops at the first crossing, because a single crossing is enough
                // to reject the point.
                if (foundIntersection)
                {
                    result = false;
                    break;
                }
            }

            return result;
        }

        #endregion
    }
}
