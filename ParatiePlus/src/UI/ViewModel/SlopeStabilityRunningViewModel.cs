/*
 * Keeps the running-analysis window open until the slope stability analysis reports its end. The
 * constructor subscribes to slope stability analysis events on the weak-reference messenger, and
 * the handler closes the view on a finish event, with or without errors. The finalizer removes the
 * subscription.
 */
using System;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.Util;
using ParatiePlusModelAnalyzer;
using System.Windows.Threading;
using Stage = ParatiePlusModel.Model.ModelObject.Stage;
using Microsoft.Web.WebView2.Wpf;
using ParatiePlus.UI.View;
using System.Net.Http;
using System.Text.Json;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace ParatiePlus.UI.ViewModel
{
    class SlopeStabilityRunningViewModel : ObservableRecipient
    {          
        public SlopeStabilityRunningViewModel()
        {
            EventsRegistration();
            Console.WriteLine("******************* CONSTR SlopeStabilityRunningViewModel()");
        }        

        ~SlopeStabilityRunningViewModel()
        {
            EventsUnregistration();
            Console.WriteLine("******************* DESTR SlopeStabilityRunningViewModel()");
        }

        public void Init()
        {
        }

        public new SlopeStabilityRunningView View { 
            set
            {
                _view = value;                
            }
        }

        private SlopeStabilityRunningView _view = null;

        private void EventsRegistration()
        {            
            // The weak-reference messenger does not keep this instance alive, so registering does
            // not stop the instance from being collected, and the finalizer can still run.
            WeakReferenceMessenger.Default.Register<SlopeStabilityAnalysisEvent<SlopeStabilityAnalysisMessageTO>>(this, SlopeStabilityEventHandler);            
        }

        private void EventsUnregistration()
        {          
            WeakReferenceMessenger.Default.Unregister<SlopeStabilityAnalysisEvent<SlopeStabilityAnalysisMessageTO>>(this);
        }


        private void SlopeStabilityEventHandler(object recipient, SlopeStabilityAnalysisEvent<SlopeStabilityAnalysisMessageTO> e)
        {
            SlopeStabilityAnalysisEventType type = e.Type;

            // Only the two finish types act, and every other event type is ignored. The view must
            // be assigned before a finish event arrives, because it is closed without a null
            // check.
            switch (type)
            {               
                case SlopeStabilityAnalysisEventType.FINISH:
                case SlopeStabilityAnalysisEventType.FINISH_WITH_ERRORS:
                    _view.Close();
                    break;                
            }
        }
    }
}
