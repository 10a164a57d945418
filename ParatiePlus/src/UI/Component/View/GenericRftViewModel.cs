/*
 * Drives a read-only rich text window. It holds a title, a message and optional header and warning
 * lists, rebuilds the FlowDocument shown in the view when a font choice changes, and offers print,
 * copy and close commands. SetView must run before anything uses the view, because RefreshRtf,
 * PrintCommand and CopyCommand all reach into the view's richTextBox1. The four font flags pick a
 * size class and FsizeFont adds a relative scale; every setter triggers a refresh. A refresh does
 * nothing until both title and message are set, which keeps the constructor's Init away from the
 * still-null view.
 */
using System;
using System.Collections.Generic;
using System.Windows.Documents;
using log4net;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ParatiePlus.Util;

namespace ParatiePlus.UI.Component.View
{
    class GenericRftViewModel : ObservableRecipient
    {
        #region Static Members
        private static readonly ILog logger = LogManager.GetLogger(typeof(GenericRftViewModel));
        #endregion

        #region Private Members
        private GenericRtfView _view;
        #endregion

        #region Const definition
        /// <summary>
        /// Property names passed to SetProperty, so the change notifications carry these names.
        /// </summary>
        public const string FsizeFontPropertyName = "FsizeFont";
        public const string LargeFontPropertyName = "LargeFont";
        public const string RegularFontPropertyName = "RegularFont";
        public const string SmallFontPropertyName = "SmallFont";
        public const string VerySmallFontPropertyName = "VerySmallFont";
        #endregion

        #region Private Fields
        private double _fsizeFont;
        private bool _largeFont;
        private bool _regularFont;
        private bool _smallFont;
        private bool _verySmallFont;

        private string _title;
        private string _msg;
        private List<string> _hds;
        private List<string> _warn;
        #endregion

        #region Commands
        private RelayCommand _printCommand;
        private RelayCommand _copyCommand;
        private RelayCommand _okCommand;
        #endregion

        #region Constructors
        public GenericRftViewModel()
        {
            Init();

            Console.WriteLine("******************* CONSTR GenericRftViewModel()");
        }
        /// <summary>
        /// The finalizer only writes a console line when the instance is collected.
        /// </summary>
        ~GenericRftViewModel()
        {
            Console.WriteLine("******************* DESTR GenericRftViewModel()");
        }
        /// <summary>
        /// Sets the regular size and resets FsizeFont to 5. Each setter also refreshes, so once a
        /// message is present one call rebuilds the document several times.
        /// </summary>
        private void Init()
        {
            LargeFont = false;
            RegularFont = true;
            SmallFont = false;
            VerySmallFont = false;
            FsizeFont = 5;
        }
        #endregion

        #region Services
        /// <summary>
        /// set view & msg
        /// </summary>
        public void SetView(GenericRtfView view, string title, string msg, List<string> hds = null, List<string> warn = null)
        {
            _view = view;

            _title = title;
            _msg = msg;

            // A null list keeps whatever list an earlier call stored instead of clearing it.
            if (hds != null) _hds = hds;
            if (warn != null) _warn = warn;

            RefreshRtf();

            _view.Title = _title;
            // Runs after the first refresh, so the document is rebuilt again at regular size with
            // a scale of 1, dropping any font choice made earlier.
            Init();
        }
        #endregion

        #region Properties
        // ..UI elements
        public GenericRtfView View { set { _view = value; } }

        public double FsizeFont
        {
            get
            {
                return _fsizeFont;
            }
            set
            {
                SetProperty(ref _fsizeFont, value, FsizeFontPropertyName);
                RefreshRtf();
            }
        }
        public bool LargeFont
        {
            get { return _largeFont; }
            set
            {
                // The third argument is ObservableRecipient's broadcast flag, and here it is the
                // value before the change. A PropertyChangedMessage is therefore sent only when
                // the flag was previously true.
                base.SetProperty(ref _largeFont, value, LargeFont, LargeFontPropertyName);
                // Any flag change resets the scale to 5, which is a factor of 1. Setting FsizeFont
                // already refreshes, and the field is written again before a second refresh.
                FsizeFont = 5;
                _fsizeFont = 5;
                RefreshRtf();
            }
        }
        public bool RegularFont
        {
            get { return _regularFont; }
            set
            {
                base.SetProperty(ref _regularFont, value, RegularFont, RegularFontPropertyName);
                FsizeFont = 5;
                _fsizeFont = 5;
                RefreshRtf();
            }
        }
        public bool SmallFont
        {
            get { return _smallFont; }
            set
            {
                base.SetProperty(ref _smallFont, value, SmallFont, SmallFontPropertyName);
                FsizeFont = 5;
                _fsizeFont = 5;
                RefreshRtf();
            }
        }
        public bool VerySmallFont
        {
            get { return _verySmallFont; }
            set
            {
                base.SetProperty(ref _verySmallFont, value, VerySmallFont, VerySmallFontPropertyName);
                FsizeFont = 5;
                _fsizeFont = 5;
                RefreshRtf();
            }
        }
        #endregion

        #region Commands
        public RelayCommand PrintCommand
        {
            get { return _printCommand ?? (_printCommand = new RelayCommand(ExecutePrintCommand)); }
        }
        private void ExecutePrintCommand()
        {
            logger.Debug("ExecutePrintCommand");

            ParatiePlus.Util.ServiceLocator.ApplicationService.PrintDocument(_view.richTextBox1);
        }

        public RelayCommand CopyCommand
        {
            get { return _copyCommand ?? (_copyCommand = new RelayCommand(ExecuteCopyCommand, () => true)); }
        }
        private void ExecuteCopyCommand()
        {
            logger.Debug("ExecuteCopyCommand");

            _view.richTextBox1.SelectAll();
            _view.richTextBox1.Copy();
        }

        public RelayCommand OkCommand
        {
            get { return _okCommand ?? (_okCommand = new RelayCommand(ExecuteOkCommand, () => true)); }
        }
        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");

            // Clears the view reference after closing, so Print and Copy need a new SetView or
            // View before they can run again.
            _view.Close();
            _view = null;
        }
        #endregion

        #region Composite Commands
        /// <summary>
        /// 1 chiama ricarica
        /// </summary>
        private void RefreshRtf()
        {
            int size = 0;
            // Flags are tested in a fixed order, and no setter clears the others, so the first
            // true flag wins: large 0, regular 1, small 2, very small 3. With none true the size
            // stays 0.
            if (_largeFont)
            {
                size = 0;
            }
            else if (_regularFont)
            {
                size = 1;
            }
            else if (_smallFont)
            {
                size = 2;
            }
            else if (_verySmallFont)
            {
                size = 3;
            }

            // FsizeFont 5 gives 1.0, and each step adds or removes a tenth, so 7 gives 1.2 and 3
            // gives 0.8.
            double fsize = 1 + (_fsizeFont - 5) * 0.1;

            if (_msg != null && _title != null)
            {
                // A new FlowDocument is built on every refresh and replaces the previous one.
                // ApplicationService.Enrichflowdoc receives it together with the size class, the
                // scale, the title, the message and the lists.
                FlowDocument doc = new FlowDocument();
                doc.LineHeight = 3;
                ParatiePlus.Util.ServiceLocator.ApplicationService.Enrichflowdoc(doc, size, fsize, _title, _msg, _hds, _warn);
                _view.richTextBox1.Document = doc;
                _view.richTextBox1.ScrollToHome();
            }
        }
        #endregion
    }
}
