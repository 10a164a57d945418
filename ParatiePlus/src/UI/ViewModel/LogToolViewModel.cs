/*
 * Drives the log panel: it keeps colour maps and the sets of enabled log types and levels, mirrors
 * those sets into the view's check boxes, and registers itself with LogService as the ILogView
 * that WriteLog forwards entries through. Assigning View starts everything: the field is stored,
 * Init runs, and messenger registrations for language-change requests and ClearLogMessage are
 * dropped and renewed. Clear may be called from any thread and runs ClearCommand on the UI
 * dispatcher.
 */
using CommunityToolkit.Mvvm.Messaging;
using SolreNix;
using log4net;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlusLocalization;
using ParatieAnalysis.Utils;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;

namespace ParatiePlus.UI.ViewModel
{
    public class LogToolViewModel : MvvmlightCompatViewModel, ILogView
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(LogToolViewModel));
        /// <summary>
        /// Assigned through the View setter; Init, the commands, CheckChecked and WriteLog all use
        /// it, so none of them should run before a view is set.
        /// </summary>
        private LogToolView _view;
        private const string LocalizedResourcePropertyName = "LocalizedResource";
        /// <summary>
        /// Replaced with a new MenuRes when a language-change request arrives; bindings to
        /// LocalizedResource read whichever instance is current.
        /// </summary>
        private MenuRes _localizedResource = new MenuRes();

        private CommunityToolkit.Mvvm.Input.RelayCommand _filterLogCommand;
        private CommunityToolkit.Mvvm.Input.RelayCommand _clearCommand;


        // Parameters
        public Dictionary<LogType, Brush> ForegroundByLogType { get; set; }
        public Dictionary<LogLevel, Brush> BackgroundByLogLevel { get; set; }
        /// <summary>
        /// These two sets are the filter state: Init fills them with defaults and CheckChecked
        /// keeps them in step with the check boxes; a set holds each value once, so repeated Add
        /// calls change nothing.
        /// </summary>
        public HashSet<LogType> EnabledLogType { get; set; }
        public HashSet<LogLevel> EnabledLogLevel { get; set; }

        public MenuRes LocalizedResource
        {
            get
            {
                return _localizedResource;
            }

            set
            {
                Set(LocalizedResourcePropertyName, ref _localizedResource, value);
            }
        }

        public LogToolViewModel()
        {
        }
        
        /// <summary>
        /// I eventi che sublet deve gestire
        /// </summary>
        public void EventsRegistration()
        {
            //**REGIONREF: view_analysis_registrazione_eventi
            WeakReferenceMessenger.Default.Register<Event<UserRequestTO>>(this, (r, e) => { this.UserRequestTOEventHandler(r, e); });
            // kw matches the messenger's handler shape of recipient plus message, so each
            // ClearLogMessage ends in Clear.
            WeakReferenceMessenger.Default.Register<ClearLogMessage>(this, kw);

            //**ENDREGIONREF: view_analysis_registrazione_eventi
        }

        /// <summary>
        /// Unregistra gli eventi
        /// </summary>
        public void EventsUnregistration()
        {
            //**REGIONREF: unregister_event
            WeakReferenceMessenger.Default.Unregister<Event<UserRequestTO>>(this);
            WeakReferenceMessenger.Default.Unregister<ClearLogMessage>(this);
            //**ENDREGIONREF: unregister_event
        }
        public LogToolView View
        {
            get
            {
                return _view;
            }

            set
            {
                // Stored before Init because Init reads the View property to set the check boxes.
                _view = value;
                Init();
                // Any earlier registration is dropped first; the messenger allows one registration
                // per message type per recipient.
                EventsUnregistration();
                EventsRegistration();
            }
        }

        public void Init()
        {

            // Fresh collections on each call, so assigning a new view resets colours and filters
            // to these defaults.
            ForegroundByLogType = new Dictionary<LogType, Brush>();
            ForegroundByLogType.Add(LogType.SYSTEM, Brushes.Gray);
            ForegroundByLogType.Add(LogType.ANALYSIS, Brushes.DarkBlue);

            BackgroundByLogLevel = new Dictionary<LogLevel, Brush>();
            BackgroundByLogLevel.Add(LogLevel.ERROR, Brushes.PeachPuff);
            BackgroundByLogLevel.Add(LogLevel.INFO, Brushes.Beige);
            BackgroundByLogLevel.Add(LogLevel.DEBUG, Brushes.LightGoldenrodYellow);

            EnabledLogType = new HashSet<LogType>();
            EnabledLogType.Add(LogType.SYSTEM);
            EnabledLogType.Add(LogType.ANALYSIS);

            // DEBUG is left out, so below the ShowLevelDebug box starts unchecked.
            EnabledLogLevel = new HashSet<LogLevel>();
            EnabledLogLevel.Add(LogLevel.ERROR);
            EnabledLogLevel.Add(LogLevel.INFO);

            View.ShowTypeSystem.IsChecked = EnabledLogType.Contains(LogType.SYSTEM);
            View.ShowTypeAnalysis.IsChecked = EnabledLogType.Contains(LogType.ANALYSIS);
            View.ShowLevelError.IsChecked = EnabledLogLevel.Contains(LogLevel.ERROR);
            View.ShowLevelInfo.IsChecked = EnabledLogLevel.Contains(LogLevel.INFO);
            View.ShowLevelDebug.IsChecked = EnabledLogLevel.Contains(LogLevel.DEBUG);

            // Passes this instance to LogService only after the sets and check boxes are in place.
            LogService.Instance.RegisterView(this);
        }

        public CommunityToolkit.Mvvm.Input.RelayCommand FilterLogCommand
        {
            get
            {
                return _filterLogCommand ?? (_filterLogCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(ExecuteFilterLogCommand));
            }
        }

        private void ExecuteFilterLogCommand()
        {
            // The check boxes are read only when this command runs, so the sets lag behind the
            // boxes until it does.
            CheckChecked();
        }

        public CommunityToolkit.Mvvm.Input.RelayCommand ClearCommand
        {
            get
            {
                return _clearCommand ?? (_clearCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(ExecuteClearCommand));
            }
        }

        private void ExecuteClearCommand()
        {
            // Touches the view's document, so it has to run on the UI thread; Clear takes care of
            // that for other callers.
            View.Document.Blocks.Clear();
        }

        /// <summary>
        /// Pulisce in modo thread-safe la casella di testo del logger.
        /// Usa il comando ClearCommand: se la view è collegata e il comando può essere eseguito,
        /// la logica sulla UI viene delegata al Dispatcher della UI.
        /// </summary>

        public void Clear()
        {
            try
            {
                // if no app/dispatcher, call command on caller thread (best-effort)
                if (Application.Current?.Dispatcher == null)
                {
                    // With no application dispatcher the command runs on the calling thread; a
                    // RelayCommand built without a predicate reports CanExecute as true.
                    if (ClearCommand?.CanExecute(null) == true)
                    {
                        ClearCommand.Execute(null);
                    }
                    return;
                }

                // If CheckAccess shows the caller owns the dispatcher's thread the command runs at
                // once; otherwise BeginInvoke queues it and Clear returns before the document is
                // cleared.
                var dispatcher = Application.Current.Dispatcher;

                // already on UI thread
                if (dispatcher.CheckAccess())
                {
                    if (ClearCommand?.CanExecute(null) == true)
                    {
                        ClearCommand.Execute(null);
                    }
                }
                else
                {
                    // marshal to UI thread and execute command there
                    dispatcher.BeginInvoke(new Action(() =>
                    {
                        // The queued action runs later on the UI thread, out of reach of the outer
                        // catch, so it catches and logs its own exceptions.
                        try
                        {
                            if (ClearCommand?.CanExecute(null) == true)
                            {
                                ClearCommand.Execute(null);
                            }
                        }
                        catch (Exception ex)
                        {
                            // log but don't throw from background/UI callback
                            logger.Error("Errore eseguendo Clear() sul Dispatcher", ex);
                        }
                    }), System.Windows.Threading.DispatcherPriority.Normal);
                }
            }
            catch (Exception ex)
            {
                // ensure Clear never throws to callers
                logger.Error("Errore in Clear()", ex);
            }
        }


        #region LogView Implementation

        // Implementa l'interfaccia ILogView, delegando la scrittura alla View sottostante.
        public void WriteLog(LogType logType, string message, LogLevel logLevel)
        {
            // Passes type, message and level straight to the view without consulting the enabled
            // sets here.
            _view.WriteLog(logType, message, logLevel);
        }

        #endregion

        #region Private Members

        private void CheckChecked()
        {
            // Each box is read through IsChecked.Value, so every box must hold true or false, not
            // null, when the filter command runs; a checked box adds its value, an unchecked one
            // removes it.
            if (View.ShowTypeSystem.IsChecked.Value)
            {
                EnabledLogType.Add(LogType.SYSTEM);
            }
            else
            {
                EnabledLogType.Remove(LogType.SYSTEM);
            }

            if (View.ShowTypeAnalysis.IsChecked.Value)
            {
                EnabledLogType.Add(LogType.ANALYSIS);
            }
            else
            {
                EnabledLogType.Remove(LogType.ANALYSIS);
            }

            if (View.ShowLevelError.IsChecked.Value)
            {
                EnabledLogLevel.Add(LogLevel.ERROR);
            }
            else
            {
                EnabledLogLevel.Remove(LogLevel.ERROR);
            }

            if (View.ShowLevelInfo.IsChecked.Value)
            {
                EnabledLogLevel.Add(LogLevel.INFO);
            }
            else
            {
                EnabledLogLevel.Remove(LogLevel.INFO);
            }

            if (View.ShowLevelDebug.IsChecked.Value)
            {
                EnabledLogLevel.Add(LogLevel.DEBUG);
            }
            else
            {
                EnabledLogLevel.Remove(LogLevel.DEBUG);
            }
        }

        /// <summary>
        /// Gestisce gli eventi di tipo UserRequestTO
        /// </summary>
        /// <param name="recipient"></param>
        /// <param name="e"></param>
        private void UserRequestTOEventHandler(object recipient, Event<UserRequestTO> e)
        {
            //**REGIONREF: attachmodel_change_language
            if ((e.Type == EventType.MODIFY) && (e.Target.UserRequestType == UserRequestTypeEnum.LANGUAGE_CHANGE))
            {
                // Only a MODIFY event whose request is a language change replaces the resource;
                // any other UserRequestTO event is ignored.
                LocalizedResource = new MenuRes();
            }
            //**ENDREGIONREF: attachmodel_change_language
        }

        private void kw(object r, ClearLogMessage m)
        {
            // The message content is not used; receiving it is enough to trigger the thread-aware
            // Clear.
            Clear();
        }

        #endregion
    }
}
