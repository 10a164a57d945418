/*
 * Attaches a WPF drag-and-drop gesture to one element and routes each phase to callbacks supplied
 * by the caller. Init stores the callbacks and subscribes to the element's preview mouse events. A
 * left-button press records a start point, and any later mouse move with the button still held
 * starts the drag. StartDrag calls the start callback, attaches cursor feedback plus drag-over and
 * drop handlers, and runs DoDragDrop, which does not return until the drag ends. It then detaches
 * those handlers and calls the finished callback.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ParatiePlus.TransferObject;

namespace ParatiePlus.Drawing.Util
{
    public class DragAndDrop
    {
        /// <summary>
        /// Source is only passed to StartDragInit, while SourceShape is both the element watched
        /// for mouse input and the payload of the drag.
        /// </summary>
        private object Source;
        private FrameworkElement SourceShape;
        private Canvas CanvasForDropEvent;
        private Func<object, MouseEventArgs, bool> StartDragInit;
        private Func<object, DragEventArgs, bool> DragOver;
        private Func<object, DragEventArgs, bool> Drop;
        private Func<bool> DragAndDropFinished;
        private Cursor DragCursor;
        /// <summary>
        /// True only while DoDragDrop is running inside StartDrag, so mouse moves during that time
        /// cannot start a nested drag.
        /// </summary>
        private bool IsDragging;


        private Point _startPoint;

        public DragAndDrop() { }

        /// <summary>
        /// Nothing reacts to the mouse until this runs, because the only subscriptions to
        /// SourceShape's mouse events are made here.
        /// </summary>
        public void Init(object source,
                         FrameworkElement sourceShape,
                         Canvas canvasForDropEvent,
                         Func<object, MouseEventArgs, bool> startDragInit,
                         Func<object, DragEventArgs, bool> dragOver,
                         Func<object, DragEventArgs, bool> drop,
                         Func<bool> dragAndDropFinished,
                         Cursor dragCursor)
        {
            this.Source = source;
            this.SourceShape = sourceShape;
            this.CanvasForDropEvent = canvasForDropEvent;
            this.StartDragInit = startDragInit;
            this.DragOver = dragOver;
            this.Drop = drop;
            this.DragAndDropFinished = dragAndDropFinished;
            this.DragCursor = dragCursor;
            SourceShape.PreviewMouseLeftButtonDown += DragSource_PreviewMouseLeftButtonDown;
            SourceShape.PreviewMouseMove += DragSource_PreviewMouseMove;
        }


        void DragSource_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _startPoint = e.GetPosition(null);
        }

        void DragSource_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // No distance threshold is checked, so the first move with the left button held starts
            // the drag.
            if ((e.LeftButton == MouseButtonState.Pressed) && (!IsDragging))
            {
                Point position = e.GetPosition(null);
                StartDrag(e);
            }
        }

        private void StartDrag(MouseEventArgs e)
        {
            // Start the drag-and-drop operation with the source 
            StartDragInit(Source, e);
            // Inform the Drag source that feedback is required.
            GiveFeedbackEventHandler feedbackhandler = new GiveFeedbackEventHandler(DragSource_GiveFeedback);
            // The handler is kept in a local so that the same delegate instance can be
            // unsubscribed once DoDragDrop returns.
            SourceShape.GiveFeedback += feedbackhandler;
            // Drag Over event handler
            CanvasForDropEvent.DragOver += DragOverHandler;
            // Drop event handler
            CanvasForDropEvent.Drop += DropHandler;
            IsDragging = true;
            // The payload is keyed by the shape's runtime type, so a drop target has to ask
            // GetData for that same type.
            DataObject dataObj = new DataObject(SourceShape.GetType(), SourceShape);
            DragDrop.DoDragDrop(SourceShape, dataObj, DragDropEffects.Copy|DragDropEffects.Move|DragDropEffects.Scroll);
            CanvasForDropEvent.Drop -= DropHandler;
            CanvasForDropEvent.DragOver -= DragOverHandler;
            SourceShape.GiveFeedback -= feedbackhandler;
            IsDragging = false;
            // Runs after a drop and also after a cancelled drag or a drop elsewhere.
            DragAndDropFinished();
        }

        void DragSource_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            Mouse.SetCursor(DragCursor);
            // Turning off the default cursors and marking the event handled keeps WPF from
            // replacing DragCursor on each feedback event.
            e.UseDefaultCursors = false;
            e.Handled = true;
        }
        void DragOverHandler(object sender, DragEventArgs e)
        {
            DragOver(sender, e);
        }
        void DropHandler(object sender, DragEventArgs e)
        {
            Drop(sender, e);
        }
    }
}
