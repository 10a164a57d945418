/*
 * Base for figures drawn as a list of WPF shapes that react to hover, clicks and the
 * application-wide current selection. The constructor subscribes to CurrentSelection messages
 * through WeakReferenceMessenger, and Destroy removes that subscription. A single click in
 * selection state stores a new CurrentSelection holding either the model object or the figure
 * itself. The message handler sets Selected by comparing against those same two values. The
 * Selected and Over setters call RepaintWithBrushes, which rebuilds the stroke colour, thickness,
 * dash and opacity of every shape from Selected, Active and Over; callers set ShapeList,
 * MouseEventShape and the canvases, then call AddShapeListToCanvas and EnableMouseEventHandler.
 */
using CommunityToolkit.Mvvm.Messaging;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Event;
using ParatiePlus.Service;
using ParatiePlus.Service.Core.Impl;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.Figure
{
    public abstract class BaseSlopeStabilityPolylineFigure
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(BaseSlopeStabilityPolylineFigure));

        /// <summary>
        /// Ogni figura deve implementare il suo metodo di ricalcolo per l'aggiornamento in base
        /// alla scala e all'offset di visualizzazione
        /// </summary>
        public abstract void Recalculate();



        /// <summary>
        /// Costruttore
        /// </summary>
        public BaseSlopeStabilityPolylineFigure()
        {
            // Registration happens in the constructor, so every figure listens for selection
            // changes until Destroy is called.
            EventsRegistration();

            Brush = new SolidColorBrush(Color.FromRgb(200, 200, 200));
            StrokeBrush = new SolidColorBrush(Color.FromRgb(32, 32, 32));

            Active = true;

            // RepaintWithBrushes resets each shape to this thickness before adding the selection
            // and hover increments.
            StrokeThicknessOriginal = 1;
        }


        /// <summary>
        /// Distruzione della figura
        /// </summary>
        public void Destroy()
        {
            EventsUnregistration();
        }



        #region Accessor

        /// <summary>
        /// Campo informazioni di passaggio per il ricalcolo delle figure
        /// </summary>
        public GeometryInfo GeometryInfo { get; set; }

        /// <summary>
        /// Riferimento al canvas sul quale è visualizzata la figura
        /// </summary>
        public Canvas Canvas { get; set; }

        /// <summary>
        /// Riferimento al canvas sensibile alle azioni del mouse
        /// </summary>
        public Canvas SensitiveCanvas { get; set; }

        /// <summary>
        /// Riferimento all'ogggetto modello
        /// </summary>
        public BaseModelObject ModelObject { get; set; }

        /// <summary>
        /// Gruppo di geometrie visuali
        /// </summary>
        public List<Shape> ShapeList { get; set; }

        /// <summary>
        /// When set, this single shape receives the mouse handlers instead of the shapes in
        /// ShapeList, and AddShapeListToCanvas places it on SensitiveCanvas.
        /// </summary>
        public Shape MouseEventShape { get; set; }

        /// <summary>
        /// Colore attivo della figura
        /// </summary>
        public Brush Brush { get; set; }

        /// <summary>
        /// Colore attivo del contorno della figura
        /// </summary>
        public Brush StrokeBrush { get; set; }

        /// <summary>
        /// Spessore originale del contorno della figura
        /// </summary>
        public double StrokeThicknessOriginal { get; set; }


        private bool _selected;
        public bool Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                // True only on a change from selected to not selected, so Unselect runs once per
                // deselection, after the repaint, and not when Selected is set false again.
                bool toUnselect = _selected && !value;

                _selected = value;

                RepaintWithBrushes();
                if (toUnselect)
                {
                    Unselect();
                }
            }
        }
        private bool _over;
        public bool Over
        {
            get
            {
                return _over;
            }
            set
            {
                _over = value;

                // Every assignment repaints, even when the value does not change.
                RepaintWithBrushes();
            }
        }



        /// <summary>
        /// Active is read only by RepaintWithBrushes; setting it does not repaint, so a change
        /// shows on the next repaint.
        /// </summary>
        public bool Active { get; set; }

        #endregion // Accessor









        #region Events Handlers

        private void EventsRegistration()
        {
            // Registrazione di tutti gli eventi
            WeakReferenceMessenger.Default.Register<Event<CurrentSelection>>(this, CurrentSelectionEventHandler);
        }

        private void EventsUnregistration()
        {
            // De-Registrazione di tutti gli eventi
            WeakReferenceMessenger.Default.Unregister<Event<CurrentSelection>>(this);
        }

        private void CurrentSelectionEventHandler(object recipient, Event<CurrentSelection> e)
        {
            // Only SET_CURRENT messages change the selection; other event types are ignored.
            if (e.Type == EventType.SET_CURRENT)
            {
                if (e.Target != null
                    && e.Target is CurrentSelection)
                {
                    // Figures with a model object compare it with the selected model object via
                    // Equals; figures without one compare themselves with GenericObject, which is
                    // what SingleClick stores when ModelObject is null.
                    if (ModelObject != null)
                    {
                        if (ModelObject.Equals(e.Target.ModelObject))
                        {
                            Selected = true;
                        }
                        else
                        {
                            // Every non-matching figure receiving the message is deselected, so a
                            // new selection clears the previous one on all listening figures.
                            Selected = false;
                        }
                    }
                    else
                    {
                        object genericObject = e.Target.GenericObject;
                        if (this.Equals(genericObject))
                        {
                            logger.Debug("EVENT RCV - CurrentSelection - SET_CURRENT (GenericObject " + this.GetType().Name + " " + this.ToString() + " <-- selected)");
                            Selected = true;
                        }
                        else
                        {
                            logger.Debug("EVENT RCV - CurrentSelection - SET_CURRENT (GenericObject " + this.GetType().Name + " " + this.ToString() + ")");
                            Selected = false;
                        }
                    }
                }
            }
        }

        #endregion Events Handlers



        #region Mouse Event Handler

        public void EnableMouseEventHandler()
        {
            // Each call adds another subscription; calling it twice makes each event run its
            // handler twice.
            if (MouseEventShape != null)
            {
                // la shape che gestisce i mouse event è una unica
                MouseEventShape.MouseEnter += new MouseEventHandler(MouseEnter);
                MouseEventShape.MouseLeave += new MouseEventHandler(MouseLeave);
                MouseEventShape.MouseDown += new MouseButtonEventHandler(MouseDown);
            }
            else if (ShapeList != null)
            {
                // l'handler viene assegnato a tutte le shape
                for (int i = 0; i < ShapeList.Count; i++)
                {
                    ShapeList[i].MouseEnter += new MouseEventHandler(MouseEnter);
                    ShapeList[i].MouseLeave += new MouseEventHandler(MouseLeave);
                    ShapeList[i].MouseDown += new MouseButtonEventHandler(MouseDown);
                }
            }
        }



        /// <summary>
        /// Hover highlighting only happens in SELECTION state, while MouseLeave clears Over in any
        /// state.
        /// </summary>
        protected virtual void MouseEnter(object sender, MouseEventArgs e)
        {
            if (ServiceLocator.ApplicationService.State == StateEnum.SELECTION)
            {
                Over = true;
            }
        }

        protected virtual void MouseLeave(object sender, MouseEventArgs e)
        {
            Over = false;
        }

        protected virtual void MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A single click with the left or right button selects; a double click reacts to the
            // left button only; both require SELECTION state. Click counts above two are ignored.
            if (e.ClickCount == 1)
            {
                if (e.LeftButton == MouseButtonState.Pressed
                    || e.RightButton == MouseButtonState.Pressed)
                {
                    if (ServiceLocator.ApplicationService.State == StateEnum.SELECTION)
                    {
                        SingleClick();
                    }
                }
            }
            else if (e.ClickCount == 2)
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    if (ServiceLocator.ApplicationService.State == StateEnum.SELECTION)
                    {
                        DoubleClick();
                    }
                }
            }
        }

        protected virtual void SingleClick()
        {
            // The stored selection carries either the model object or, when there is none, this
            // figure as GenericObject: the two values the selection handler compares against.
            if (ModelObject != null)
            {
                ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(ModelObject);
            }
            else
            {
                ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(null, this);
            }
        }

        protected virtual void DoubleClick()
        {
            logger.Debug("--------------- DoubleClick of the BaseFigure class (the BASE one).");
        }

        #endregion // Mouse Event Handler








        #region Private Methods

        /// <summary>
        /// Hook run by the Selected setter after a deselection; empty here.
        /// </summary>
        protected virtual void Unselect()
        {
        }

        public virtual void RepaintWithBrushes()
        {
            if (ShapeList != null)
            {
                for (int i = 0; i < ShapeList.Count; i++)
                {
                    // Each repaint first restores the base stroke, thickness and opacity, so
                    // earlier selection or hover styling does not accumulate.
                    ShapeList[i].Stroke = StrokeBrush;
                    ShapeList[i].StrokeThickness = StrokeThicknessOriginal;
                    ShapeList[i].OpacityMask = null;

                    // Solid shapes get one extra unit of thickness when selected; dashed shapes
                    // keep their width.
                    if (Selected)
                    {
                        ShapeList[i].Stroke = new SolidColorBrush(Color.FromRgb(255, 128, 0));
                        if (ShapeList[i].StrokeDashArray == null)
                        {
                            ShapeList[i].StrokeThickness += 1;
                        }
                    }

                    // Inactive figures are drawn dashed and half transparent through an alpha 128
                    // mask, unless selected, in which case only the dash is applied.
                    if (!Active)
                    {
                        if (!Selected)
                        {
                            ShapeList[i].OpacityMask = new SolidColorBrush(Color.FromArgb(128, 0, 0, 0));
                        }
                        else
                        {
                            ShapeList[i].OpacityMask = null;
                        }

                        // The dash array is not cleared by later repaints, so once a shape is
                        // dashed the selection and hover thickness increments no longer apply to
                        // it.
                        ShapeList[i].StrokeDashArray = new DoubleCollection() { 8, 6 };
                    }

                    // Hover colour overrides the selection colour. Example: a solid, active shape
                    // with StrokeThicknessOriginal 1 that is both selected and hovered ends at
                    // thickness 3; if inactive, it is dashed before this check and ends at 2.
                    if (Over)
                    {
                        ShapeList[i].Stroke = new SolidColorBrush(Color.FromRgb(255, 172, 0));
                        if (ShapeList[i].StrokeDashArray == null)
                        {
                            ShapeList[i].StrokeThickness += 1;
                        }
                    }
                }
            }
        }


        public void AddShapeListToCanvas()
        {
            if (Canvas != null
                && ShapeList != null)
            {
                for (int i = 0; i < ShapeList.Count; i++)
                {
                    // WPF rejects adding an element that already has a parent, so this is called
                    // once per figure.
                    Canvas.Children.Add(ShapeList[i]);
                }
            }

            if (SensitiveCanvas != null
                && MouseEventShape != null)
            {
                SensitiveCanvas.Children.Add(MouseEventShape);
            }
        }

        public void CheckSelected()
        {
            // Matches by Id rather than Equals, and only ever sets Selected to true; a figure that
            // does not match is left as it was.
            if (ServiceLocator.ApplicationService.CurrentSelection != null
                && ServiceLocator.ApplicationService.CurrentSelection.ModelObject != null
                && ModelObject != null
                && ServiceLocator.ApplicationService.CurrentSelection.ModelObject.Id == ModelObject.Id)
            {
                Selected = true;
            }
        }

        private void HighLightShape(Shape s)
        {
        }



        #endregion // Private Methods
    }
}
