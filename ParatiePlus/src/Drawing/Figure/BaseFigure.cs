/*
 * Provides the shared selection, hover and painting behaviour of canvas figures. The constructor
 * registers with WeakReferenceMessenger for CurrentSelection events. On each SET_CURRENT event, a
 * registered figure compares the selected model object with its own, or compares itself when it
 * has none, and sets Selected, whose setter repaints. Handlers hooked by EnableMouseEventHandler
 * set Over on hover and, in SELECTION state, turn clicks into a new CurrentSelection or a
 * DoubleClick call. RepaintWithBrushes derives each shape's fill, stroke and thickness from the
 * main values, the optional per-shape lists and the Selected, Active and Over flags.
 */
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Event;
using ParatiePlus.Service.Core.Impl;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.Figure
{
    /// <summary>
    /// A subclass sets ShapeList, optionally MouseEventShape, and the canvases, then calls
    /// AddShapeListToCanvas, RepaintWithBrushes and EnableMouseEventHandler, as AxisymmFigure does;
    /// each of these does nothing for a null list, shape or canvas.
    /// </summary>
    public abstract class BaseFigure
    {
        private static readonly ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        // ATTRIBUTES
        private bool _selected;
        private bool _over;


        // ABSTRACT METHODS
        public abstract void Recalculate();


        // CONSTRUCTORS
        public BaseFigure()
        {
            // Registration happens here, so a figure receives selection events from construction
            // until Destroy, even before its shapes exist; the resulting repaint is harmless then
            // because RepaintWithBrushes checks ShapeList for null.
            EventsRegistration();

            Brush = new SolidColorBrush(Color.FromRgb(200, 200, 200));

            StrokeBrush = new SolidColorBrush(Color.FromRgb(32, 32, 32));

            Active = true;

            StrokeThicknessOriginal = 1;
        }

        /// <summary>
        /// Only unregisters from selection messages; the shapes stay on their canvases unless the
        /// caller removes them.
        /// </summary>
        public void Destroy()
        {
            EventsUnregistration();
        }






        /***************
         ** PROPERTIES *
         ***************/

        public GeometryInfo GeometryInfo { get; set; }


        public Canvas Canvas { get; set; }
        /// <summary>
        /// Receives MouseEventShape in AddShapeListToCanvas, so the hit shape can sit on a
        /// different canvas from the visible shapes.
        /// </summary>
        public Canvas SensitiveCanvas { get; set; }


        /// <summary>
        /// Model object that this figure represents.
        /// </summary>
        public BaseModelObject ModelObject { get; set; }



        /// <summary>
        /// List of shapes of this figure. If RepaintWithBrushes is called then the normal brush of the all the shapes is the main one, 
        /// unless a value is in the BrushList, 
        /// in this case the normal brush of the shape is taken form the BrushList.
        /// </summary>
        public List<Shape> ShapeList { get; set; }

        /// <summary>
        /// When set, this shape alone receives the mouse handlers and the shapes in ShapeList get
        /// none; RepaintWithBrushes never touches it.
        /// </summary>
        public Shape MouseEventShape { get; set; }



        ///******************
        /// MAIN BRUSH LISTS
        ///******************/

        /// 
        /// <summary>
        /// Main brush of the shapes.
        /// It is used when BrushList is empty.
        /// </summary>
        public Brush Brush { get; set; }

        /// <summary>
        /// Main stroke brush of the shapes.
        /// It is used when StrokeBrushList is empty.
        /// </summary>
        public Brush StrokeBrush { get; set; }

        /// <summary>
        /// Main stroke thickness of the shapes.
        /// It is used when StrokeThicknessOriginalList is empty.
        /// </summary>
        public double StrokeThicknessOriginal { get; set; }



        ///*******************
        /// EXTRA BRUSH LISTS
        ///*******************/

        /// <summary>
        /// Extra brush of each shape.
        /// If this list is empty the Brush attribute will be used; 
        /// shapes beyond the end of the list take its last value.
        /// </summary>
        public List<Brush> BrushList { get; set; }

        /// <summary>
        /// Extra stroke brush of each shape.
        /// If this list is empty the StrokeBrush attribute will be used; 
        /// shapes beyond the end of the list take its last value.
        /// </summary>
        public List<Brush> StrokeBrushList { get; set; }

        /// <summary>
        /// Extra stroke thickness of each shape.
        /// If this list is empty the StrokeThicknessOriginal attribute will be used; 
        /// shapes beyond the end of the list take its last value.
        /// </summary>
        public List<double> StrokeThicknessOriginalList { get; set; }




        /// <summary>
        /// Get or set property "selected" (if set call RepaintWithBrushes).
        /// </summary>
        public bool Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                bool oldValue;

                // True only for a true-to-false change, computed before _selected is overwritten;
                // Unselect runs after the repaint, so an override sees the unselected look already
                // applied. Assigning the same value again neither repaints nor calls Unselect.
                oldValue = _selected && !value;

                if (_selected != value)
                {
                    _selected = value;
                    RepaintWithBrushes();
                }


                if (oldValue)
                {
                    Unselect();
                }
            }
        }


        /// <summary>
        /// Get or set property "over" (if set call RepaintWithBrushes).
        /// </summary>
        public bool Over
        {
            get
            {
                return _over;
            }
            set
            {
                // Unlike Selected, every assignment repaints, even when the value is unchanged.
                _over = value;
                RepaintWithBrushes();
            }
        }


        /// <summary>
        /// When false, RepaintWithBrushes dashes every shape and, unless it is selected, dims it
        /// with a half-transparent opacity mask.
        /// </summary>
        public bool Active { get; set; }


        /***************
         ** METHODS    *
         ***************/

        //**************************
        //** REGISTRATION FOR EVENTS
        //**************************

        private void EventsRegistration()
        {
            WeakReferenceMessenger.Default.Register<object, Event<CurrentSelection>>(this, (recipient, e) =>
            {
                CurrentSelectionEventHandler(recipient, e);
            });
        }

        private void EventsUnregistration()
        {
            WeakReferenceMessenger.Default.Unregister<Event<CurrentSelection>>(this);
        }


        private void CurrentSelectionEventHandler(object recipient, Event<CurrentSelection> e)
        {

            // Only SET_CURRENT events change selection. A figure that does not match is set
            // unselected, so one new selection clears the previous one on every other registered
            // figure.
            if (e.Type == EventType.SET_CURRENT)
            {
                if ((e.Target != null) && (e.Target is CurrentSelection))
                {
                    if (ModelObject != null)
                    {
                        if (ModelObject.Equals(e.Target.ModelObject))
                        {
                            logger.Debug("EVENT RCV - CurrentSelection - SET_CURRENT (ModelObject " + ModelObject.GetType().Name + " Id:" + ModelObject.Id.ToString() + " <-- selected)");
                            Selected = true;
                        }
                        else
                        {
                            logger.Debug("EVENT RCV - CurrentSelection - SET_CURRENT (ModelObject " + ModelObject.GetType().Name + " Id:" + ModelObject.Id.ToString() + ")");
                            Selected = false;
                        }
                    }
                    else // sto usando un generic object
                    {
                        // With no model object, the figure is compared by Equals with the
                        // selection's GenericObject; SingleClick passes the figure itself as the
                        // second CurrentSelection argument in this case.
                        if (this.Equals(e.Target.GenericObject))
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







        //********************************
        //** HANDLING MOUSE EVENT
        //********************************
        public void EnableMouseEventHandler()
        {
            // MouseEventShape takes priority over ShapeList. Each call adds the handlers again, so
            // a second call makes every event run each handler twice.
            if (MouseEventShape != null)
            {
                MouseEventShape.MouseEnter += MouseEnter;
                MouseEventShape.MouseLeave += MouseLeave;
                MouseEventShape.MouseDown += MouseDown;
                MouseEventShape.MouseUp += MouseUp;
            }
            else
            {
                if (ShapeList != null)
                {
                    for (int k = 0; k < ShapeList.Count; k++)
                    {
                        ShapeList[k].MouseEnter += MouseEnter;
                        ShapeList[k].MouseLeave += MouseLeave;
                        ShapeList[k].MouseDown += MouseDown;
                        ShapeList[k].MouseUp += MouseUp;
                    }
                }
            }
        }


        /// <summary>
        /// Hover highlighting only starts in SELECTION state, while MouseLeave clears Over in any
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
            // WPF raises MouseDown with ClickCount 1 and then 2 for a double-click, so SingleClick
            // selects the figure before DoubleClick runs. A left or right press selects, only a
            // left double-click calls DoubleClick, and ClickCount 3 or more does nothing.
            if (e.ClickCount == 1)
            {
                if (e.LeftButton == MouseButtonState.Pressed || e.RightButton == MouseButtonState.Pressed)
                {
                    if (ServiceLocator.ApplicationService.State == StateEnum.SELECTION)
                    {
                        SingleClick();
                    }
                }
            }
            else
            {
                if (e.ClickCount == 2 && e.LeftButton == MouseButtonState.Pressed && ServiceLocator.ApplicationService.State == StateEnum.SELECTION)
                {
                    DoubleClick();
                }
            }
        }


        protected virtual void MouseUp(object sender, MouseButtonEventArgs e)
        {
        }


        /// <summary>
        /// Replaces the application's current selection: by ModelObject when the figure has one,
        /// otherwise with a null model object and the figure itself.
        /// </summary>
        protected virtual void SingleClick()
        {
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


        protected virtual void Unselect()
        {
        }




        //**********************
        //** BRUSH
        //**********************
        public virtual void RepaintWithBrushes()
        {
            // For each shape the main values come first and a non-empty per-shape list overrides
            // them; an index past a list's end reuses its last entry, so BrushList = [A, B] with
            // four shapes gives fills A, B, B, B. The Selected, Active and Over adjustments are
            // then layered on in that order.
            if (ShapeList != null)
            {
                for (int k = 0; k < ShapeList.Count; k++)
                {
                    Brush normalBrush = Brush;
                    Brush normalStrokeBrush = StrokeBrush;
                    double normalStrokeThicknessOriginal = StrokeThicknessOriginal;


                    // Extra brush list if existing.
                    if ((BrushList != null) && (BrushList.Count > 0))
                    {
                        if (k < BrushList.Count)
                        {
                            normalBrush = BrushList[k];
                        }
                        else
                        {
                            normalBrush = BrushList[BrushList.Count - 1];
                        }
                    }
                    if ((StrokeBrushList != null) && (StrokeBrushList.Count > 0))
                    {
                        if (k < StrokeBrushList.Count)
                        {
                            normalStrokeBrush = StrokeBrushList[k];
                        }
                        else
                        {
                            normalStrokeBrush = StrokeBrushList[StrokeBrushList.Count - 1];
                        }
                    }
                    if ((StrokeThicknessOriginalList != null) && (StrokeThicknessOriginalList.Count > 0))
                    {
                        if (k < StrokeThicknessOriginalList.Count)
                        {
                            normalStrokeThicknessOriginal = StrokeThicknessOriginalList[k];
                        }
                        else
                        {
                            normalStrokeThicknessOriginal = StrokeThicknessOriginalList[StrokeThicknessOriginalList.Count - 1];
                        }
                    }



                    // Setting of values
                    ShapeList[k].Fill = normalBrush;
                    ShapeList[k].Stroke = normalStrokeBrush;
                    ShapeList[k].StrokeThickness = normalStrokeThicknessOriginal;
                    ShapeList[k].OpacityMask = null;


                    if (Selected == true)
                    {
                        // Fill is set to the normal brush right before HighLightShape, so the
                        // highlight always brightens the normal colour once instead of brightening
                        // an already highlighted fill on each repaint.
                        ShapeList[k].Fill = normalBrush;
                        HighLightShape(ShapeList[k]);
                        ShapeList[k].Stroke = new SolidColorBrush(Color.FromRgb(255, 128, 0));
                        // Thickness grows only on undashed shapes. A 1-unit undashed shape becomes
                        // 2 when selected and 3 when it is also hovered, because the Over branch
                        // adds another 1.
                        if (ShapeList[k].StrokeDashArray == null)
                        {
                            ShapeList[k].StrokeThickness = ShapeList[k].StrokeThickness + 1;
                        }
                    }

                    if (Active == false)
                    {
                        if (Selected == false)
                        {
                            // Alpha 128 makes inactive, unselected shapes about half transparent;
                            // selected inactive shapes stay opaque but still get the 8-6 dash.
                            ShapeList[k].OpacityMask = new SolidColorBrush(Color.FromArgb(128, 0, 0, 0));
                        }
                        else
                        {
                            ShapeList[k].OpacityMask = null;
                        }

                        ShapeList[k].StrokeDashArray = new DoubleCollection
                        {
                            8,
                            6
                        };
                    }

                    if (Over == true)
                    {
                        // Applied last, so the hover stroke replaces the selection stroke on a
                        // shape that is both selected and hovered.
                        ShapeList[k].Stroke = new SolidColorBrush(Color.FromRgb(255, 172, 0));
                        if (ShapeList[k].StrokeDashArray == null)
                        {
                            ShapeList[k].StrokeThickness = ShapeList[k].StrokeThickness + 1;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// WPF allows an element only one parent panel, so calling this again without first
        /// removing the shapes throws.
        /// </summary>
        public void AddShapeListToCanvas()
        {
            if (Canvas != null)
            {
                if (ShapeList != null)
                {
                    for (int k = 0; k < ShapeList.Count; k++)
                    {
                        Canvas.Children.Add(ShapeList[k]);
                    }
                }
            }

            if (SensitiveCanvas != null)
            {
                if (MouseEventShape != null)
                {
                    SensitiveCanvas.Children.Add(MouseEventShape);
                }
            }
        }


        /// <summary>
        /// Only ever sets Selected to true, and only when both sides have a model object with the
        /// same Id; it never clears a selection and does nothing for a selection made by
        /// GenericObject.
        /// </summary>
        public void CheckSelected()
        {
            if ((ServiceLocator.ApplicationService.CurrentSelection != null) && (ServiceLocator.ApplicationService.CurrentSelection.ModelObject != null))
            {
                if ((ModelObject != null) && (ServiceLocator.ApplicationService.CurrentSelection.ModelObject.Id == ModelObject.Id))
                {
                    Selected = true;
                }
            }
        }

        private void HighLightShape(Shape s)
        {
            // Solid fills are replaced by a brightened copy. DrawingBrush fills are cloned so the
            // brightening edits a copy rather than the brush the shape was given. Other brush
            // types and a null fill stay as they are.
            if (s.Fill is SolidColorBrush)
            {
                s.Fill = CreateHighlightedBrush(s.Fill as SolidColorBrush);
            }
            else
            {
                if (s.Fill is DrawingBrush)
                {
                    Brush highlightedBrush = s.Fill.Clone();

                    if ((highlightedBrush as DrawingBrush).Drawing != null && (highlightedBrush as DrawingBrush).Drawing is DrawingGroup)
                    {
                        // Only direct GeometryDrawing children of a top-level DrawingGroup that
                        // have solid brushes are brightened; nested groups keep their colours.
                        foreach (var child in ((highlightedBrush as DrawingBrush).Drawing as DrawingGroup).Children)
                        {
                            if (child is GeometryDrawing && (child as GeometryDrawing).Brush is SolidColorBrush)
                            {
                                (child as GeometryDrawing).Brush = CreateHighlightedBrush((child as GeometryDrawing).Brush as SolidColorBrush);

                            }
                        }
                    }

                    s.Fill = highlightedBrush;
                }
            }

        }

        private SolidColorBrush CreateHighlightedBrush(SolidColorBrush toBeHightlightedBrush)
        {
            int delta = 10;
            byte r;
            byte g;
            byte b;

            // Adds 10 to each channel and clamps at 255, keeping alpha: (200, 200, 200) becomes
            // (210, 210, 210), while a channel of 250 becomes 255 because 250 exceeds 245.
            r = (toBeHightlightedBrush.Color.R <= (255 - delta)) ? (byte)(toBeHightlightedBrush.Color.R + delta) : (byte)255;
            g = (toBeHightlightedBrush.Color.G <= (255 - delta)) ? (byte)(toBeHightlightedBrush.Color.G + delta) : (byte)255;
            b = (toBeHightlightedBrush.Color.B <= (255 - delta)) ? (byte)(toBeHightlightedBrush.Color.B + delta) : (byte)255;


            return new SolidColorBrush(Color.FromArgb(toBeHightlightedBrush.Color.A, r, g, b));
        }
    }
}
