/*
 * Makes a circular point handle whose colours show its state: one normal fill for free points and
 * another for the rest, the over brushes while hovered and the drag brushes while dragged.
 * SetNormalBrush and SetDragBrush switch the colours together with DraggingMode. Recalculate reads
 * that flag and, while dragging, shows a tooltip element beside the circle on the overlay canvas,
 * hiding it otherwise. Subclasses supply the tooltip by overriding CreateToolTipBox and
 * UpdateToolTipBox.
 */
using ParatiePlus.Drawing.Util;
using ParatiePlusModel.Model;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ParatiePlus.Drawing.Figure
{
    public abstract class BasePointHandle : CircleFigureSimple, IEditHandleFigure
    {
        // ATTRIBUTES
        protected bool IsFreePoint;

        /// <summary>
        /// Created by InitBrush; MouseLeaveHandler compares Shape.Fill with OverFillBrush by
        /// reference, so replacing OverFillBrush while hovered changes that check.
        /// </summary>
        public Brush NormalFillBrush;
        public Brush NormalStrokeBrush;
        public Brush OverFillBrush;
        public Brush OverStrokeBrush;
        public Brush DragFillBrush;
        public Brush DragStrokeBrush;


        /// <summary>
        /// Created on the first Recalculate while dragging, and hidden rather than removed when
        /// dragging ends.
        /// </summary>
        protected UIElement ToolTipBox;

        protected bool DraggingMode;
        protected bool ShowToolTipBox;

        // Canvas per mostrare i pannelli di testo per l'editing dei punti
        protected Canvas OverlayedInfoCanvas;



        // CONSTRUCTORS
        public BasePointHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, bool isFreePoint, PointXZ centerP)
                               : base(geometryInfo, canvas, centerP)
        {
            // IsFreePoint must be set before InitEditHandleFigure, because InitBrush reads it to
            // choose the normal fill; the overlay canvas and flags set afterwards are not used
            // during initialisation.
            IsFreePoint = isFreePoint;
            // CenterP was already passed to the base constructor; it is assigned again here before
            // InitEditHandleFigure runs.
            CenterP = centerP;

            InitEditHandleFigure();

            OverlayedInfoCanvas = overlayedInfoCanvas;


            DraggingMode = false;

            ShowToolTipBox = true;
        }


        public BasePointHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, bool isFreePoint, PointXZ centerP, double? radiusS)
                               : base(geometryInfo, canvas, centerP, radiusS)
        {
            IsFreePoint = isFreePoint;
            CenterP = centerP;

            InitEditHandleFigure();

            OverlayedInfoCanvas = overlayedInfoCanvas;

            DraggingMode = false;

            ShowToolTipBox = true;
        }






        /***************
         ** METHODS *
         ***************/


        public void InitEditHandleFigure()
        {
            InitBrush();
            InitShape();
            // Only enter and leave are hooked; dragging is driven by calls to SetDragBrush and
            // SetNormalBrush.
            InitMouseEventHandler();
        }


        public void InitShape()
        {
            Shape.Fill = NormalFillBrush;
            Shape.Stroke = NormalStrokeBrush;
        }


        public void InitBrush()
        {
            if (IsFreePoint)
            {
                NormalFillBrush = new SolidColorBrush(Colors.White);
                NormalStrokeBrush = new SolidColorBrush(Colors.Black);
            }
            else
            {
                NormalFillBrush = new SolidColorBrush(Colors.Gray);
                NormalStrokeBrush = new SolidColorBrush(Colors.Black);
            }

            OverFillBrush = new SolidColorBrush(Color.FromRgb(255, 172, 0));
            OverStrokeBrush = new SolidColorBrush(Colors.Black);

            DragFillBrush = new SolidColorBrush(Color.FromRgb(255, 128, 0));
            DragStrokeBrush = new SolidColorBrush(Colors.Black);
        }


        public void InitMouseEventHandler()
        {
            Shape.MouseEnter += MouseEnterHandler;
            Shape.MouseLeave += MouseLeaveHandler;
        }


        public void MouseEnterHandler(object sender, MouseEventArgs e)
        {
            Shape.Fill = OverFillBrush;
            Shape.Stroke = OverStrokeBrush;
        }


        public void MouseLeaveHandler(object sender, MouseEventArgs e)
        {
            // Restores the normal look only while the hover fill is still showing, so leaving the
            // circle during a drag keeps the drag colours.
            if (Shape.Fill == OverFillBrush)
            {
                SetNormalBrush();
            }
        }


        public void SetNormalBrush()
        {
            Shape.Fill = NormalFillBrush;
            Shape.Stroke = NormalStrokeBrush;
            // Clearing DraggingMode here makes the next Recalculate hide the tooltip.
            DraggingMode = false;
        }


        public void SetDragBrush()
        {
            Shape.Fill = DragFillBrush;
            Shape.Stroke = DragStrokeBrush;
            DraggingMode = true;
        }






        /***************
        ** OVERRIDE    *
        ***************/

        public override void Recalculate()
        {
            // esegui Recalculate di CircleFigureSimple
            base.Recalculate();

            // aggiornamento del pannello del TOOLBOX
            if ((DraggingMode) && (ShowToolTipBox))
            {
                // CreateToolTipBox in this class only adds an element that already exists. A
                // subclass with ShowToolTipBox set must therefore assign ToolTipBox in its
                // override, or Canvas.SetLeft below receives a null element and throws.
                if (ToolTipBox == null)
                {
                    CreateToolTipBox();
                }

                // Places the tooltip 10 units right of and below the Shape's canvas Left and Top,
                // and refreshes its content on every recalculation while dragging.
                Canvas.SetLeft(ToolTipBox, Canvas.GetLeft(Shape) + 10);
                Canvas.SetTop(ToolTipBox, Canvas.GetTop(Shape) + 10);

                ToolTipBox.Visibility = System.Windows.Visibility.Visible;

                UpdateToolTipBox();
            }
            else
            {
                if (ToolTipBox != null)
                {
                    ToolTipBox.Visibility = System.Windows.Visibility.Hidden;
                }
            }
        }


        /// <summary>
        /// Deallocazione delle risorse di questo oggetto (da chiamare in Stage quando viene cancellato questo oggetto).
        /// </summary>
        override public void Destroy()
        {
            // deallocazione delle eventuali risorse di ToolTipBox:
            // viene cancellato tutto il contenuto di OverlayedInfoCanvas
            if (OverlayedInfoCanvas != null)
            {
                // Removes every child of the overlay canvas, not only this handle's tooltip, and
                // drops the reference so a second call does nothing.
                OverlayedInfoCanvas.Children.RemoveRange(0, OverlayedInfoCanvas.Children.Count);
                OverlayedInfoCanvas = null;
            }
        }



        /// <summary>
        /// Creazione il TOOLTIP.
        /// </summary>
        virtual protected void CreateToolTipBox()
        {
            if (ToolTipBox != null)
            {
                // Hidden before it is added, so it shows only once Recalculate positions it and
                // makes it visible.
                ToolTipBox.Visibility = System.Windows.Visibility.Hidden;

                // aggiunta del pannello di testo
                OverlayedInfoCanvas.Children.Add(ToolTipBox);
            }
        }

        /// <summary>
        /// Aggiornamento del TOOLTIP.
        /// </summary>
        virtual protected void UpdateToolTipBox()
        {
            // per le classi derivate creare il toolTipBox
        }
    }
}
