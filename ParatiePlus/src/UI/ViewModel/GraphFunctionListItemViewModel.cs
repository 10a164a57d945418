/*
 * Backs one entry in a list of graph functions, mirroring a GraphFunction's name, colour and unit
 * and showing its value at the mouse position. Items coordinate through WeakReferenceMessenger:
 * checking an entry broadcasts SET_CURRENT with its function, and every registered entry,
 * including the sender, either highlights itself or dims itself depending on whether that function
 * is its own. MODIFY events carrying mouse screen coordinates make each entry ask GraphViewModel
 * for its own function's Y at that point, so GraphViewModel must be assigned before such events
 * arrive.
 */
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using GuiLabs.Undo;

using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using log4net;
using ActiproSoftware.Windows.Controls;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;

namespace ParatiePlus.UI.ViewModel
{
    public class GraphFunctionListItemViewModel : MvvmlightCompatViewModel
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(GraphFunctionListItemViewModel));

        /// <summary>
        /// Used only when a MODIFY value event arrives, to turn screen coordinates into a Y value
        /// on this item's function.
        /// </summary>
        public GraphViewModel GraphViewModel
        {
            get;
            set;
        }

        public const string FunctionPropertyName = "Function";
        /// <summary>
        /// Placeholder function until a real one is assigned. The Name, Color and Uom fields keep
        /// their own defaults until the Function setter copies values across.
        /// </summary>
        private GraphFunction _function = new GraphFunction("NAME", Colors.Black, null, "", true);

        public const string NamePropertyName = "Name";
        private string _name = "Function name";

        public const string ValuePropertyName = "Value";
        private double _value;

        public const string UomPropertyName = "Uom";
        private string _uom = "Uom";

        public const string ColorPropertyName = "Color";
        private Color _color = Colors.Black;

        public const string BrushPropertyName = "Brush";
        private SolidColorBrush _brush = new SolidColorBrush(Colors.Black);

        public const string AcceptVisibilityPropertyName = "AcceptVisibility";
        private Visibility _acceptVisibility = Visibility.Hidden;

        public const string OpacityMaskPropertyName = "OpacityMask";
        /// <summary>
        /// Shared static brushes that differ only in alpha. ON (alpha 170) dims the entry and OFF
        /// (alpha 255) shows it fully opaque, and entries start dimmed.
        /// </summary>
        static public SolidColorBrush OPACITY_ON = new SolidColorBrush(Color.FromArgb(170, 0, 0, 0));
        static public SolidColorBrush OPACITY_OFF = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
        private SolidColorBrush _opacityMask = OPACITY_ON;

        public GraphFunctionListItemViewModel()
        {
            // Registration happens in the constructor, and the messenger holds the item only
            // weakly, so registering does not keep the item alive.
            this.EventsRegistration();
        }

        public GraphFunction Function
        {
            get
            {
                return this._function;
            }
            set
            {
                this.Set<GraphFunction>(FunctionPropertyName, ref this._function, value, true);
                // After the function is stored, its name, colour and unit are copied into the
                // bound properties; setting Color also rebuilds Brush.
                this.Name = this._function.Name;
                this.Color = this._function.Color;
                this.Uom = this._function.Uom;
            }
        }

        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                this.Set<string>(NamePropertyName, ref this._name, value, true);
            }
        }

        public double Value
        {
            get
            {
                return this._value;
            }
            set
            {
                this.Set<double>(ValuePropertyName, ref this._value, value, true);
            }
        }

        public string Uom
        {
            get
            {
                return this._uom;
            }
            set
            {
                this.Set<string>(UomPropertyName, ref this._uom, value, true);
            }
        }

        public Color Color
        {
            get
            {
                return this._color;
            }
            set
            {
                this.Set<Color>(ColorPropertyName, ref this._color, value, true);
                // A new brush is built on every colour change, so Brush always follows Color.
                this.Brush = new SolidColorBrush(this.Color);
            }
        }

        public SolidColorBrush Brush
        {
            get
            {
                return this._brush;
            }
            set
            {
                this.Set<SolidColorBrush>(BrushPropertyName, ref this._brush, value, true);
            }
        }
        public Visibility AcceptVisibility
        {
            get
            {
                return this._acceptVisibility;
            }
            set
            {
                this.Set<Visibility>(AcceptVisibilityPropertyName, ref this._acceptVisibility, value, true);
            }
        }

        public SolidColorBrush OpacityMask
        {
            get
            {
                return this._opacityMask;
            }
            set
            {
                this.Set<SolidColorBrush>(OpacityMaskPropertyName, ref this._opacityMask, value, true);

            }
        }

        #region checkedCommand
        private RelayCommand _checkedCommand;
        public RelayCommand CheckedCommand
        {
            get
            {
                if (this._checkedCommand == null)
                {
                    this._checkedCommand = new RelayCommand(this.ExecuteCheckedCommand);
                }
                return this._checkedCommand;
            }
        }
        /// <summary>
        /// The sender is registered for this same message type, so it receives its own broadcast
        /// and highlights itself through GraphFunctionEventHandler.
        /// </summary>
        private void ExecuteCheckedCommand()
        {
            logger.Debug("EVENT SND - GraphFunction - SET_CURRENT");
            WeakReferenceMessenger.Default.Send(new Event<GraphFunction>(EventType.SET_CURRENT, this._function));
        }

        /// <summary>
        /// Lets code outside a command binding trigger the same selection broadcast.
        /// </summary>
        public void ExecuteCheckedCommandPublic()
        {
            this.ExecuteCheckedCommand();
        }
        #endregion checkedCommand

        #region Event management 

        private void EventsRegistration()
        {
            WeakReferenceMessenger.Default.Register<Event<GraphFunction>>(this, new MessageHandler<object, Event<GraphFunction>>(GraphFunctionEventHandler));
            WeakReferenceMessenger.Default.Register<Event<GraphFunctionValue>>(this, new MessageHandler<object, Event<GraphFunctionValue>>(GraphFunctionValueEventHandler));
        }

        private void GraphFunctionEventHandler(object recipient, Event<GraphFunction> e)
        {
            if (e.Type == EventType.SET_CURRENT)
            {
                logger.Debug("EVENT RCV - GraphFunction - SET_CURRENT");
                // Only the entry whose function matches the broadcast target by == shows the
                // accept marker and becomes fully opaque; all others hide the marker and dim.
                if (e.Target == this._function)
                {
                    this.AcceptVisibility = Visibility.Visible;
                    this.OpacityMask = OPACITY_OFF;
                }
                else
                {
                    this.AcceptVisibility = Visibility.Hidden;
                    this.OpacityMask = OPACITY_ON;
                }
            }
            else
            {
                logger.Debug("EVENT RCV - GraphFunction - Unknown case");
            }
        }

        private void GraphFunctionValueEventHandler(object recipient, Event<GraphFunctionValue> e)
        {
            // Event types other than MODIFY are ignored. Every entry computes its own function's Y
            // at the same screen point, so all values update together.
            if (e.Type == EventType.MODIFY)
            {
                this.Value = this.GraphViewModel.GetYOnFunctionByMouse(this._function, e.Target.ScreenX, e.Target.ScreenY);
            }
        }

        #endregion
    }
}
