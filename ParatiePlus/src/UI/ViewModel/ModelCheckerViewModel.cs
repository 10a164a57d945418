/*
 * Runs the model checker on the current project and shows the outcome as a plain text report in
 * the view's CheckLog box. Init builds the report from a header, one line per issue, and a summary
 * counting issues at each of four levels. The View setter must be called before Init or either
 * command, since all of them use _view. The Ok and Cancel commands both just close the view.
 */
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModelChecker;
using System;
using System.Collections.Generic;
using System.Windows;

namespace ParatiePlus.UI.ViewModel
{
    public class ModelCheckerViewModel : MvvmlightCompatViewModel
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(ModelCheckerViewModel));

        private List<ModelCheckIssue> issues;
        private ModelCheckerView _view;
        private CommunityToolkit.Mvvm.Input.RelayCommand _OkCommand;
        private CommunityToolkit.Mvvm.Input.RelayCommand _CancelCommand;

        /// <summary>
        /// The constructor and finalizer only write creation and collection traces to the console.
        /// </summary>
        public ModelCheckerViewModel()
        {
            Console.WriteLine("******************* CONSTR ModelCheckerViewModel()");
        }

        ~ModelCheckerViewModel()
        {
            Console.WriteLine("******************* DESTR ModelCheckerViewModel()");
        }

        public void Init()
        {
            try
            {
                // If CheckModel throws, an error box is shown and Init returns before writing
                // anything to CheckLog.
                issues = ModelChecker.CheckModel(ServiceLocator.MainModelService.GetProject());
            }
            catch (Exception)
            {
                string captionError = GlobalRes.ModelChecker;
                MessageBox.Show(GlobalRes.ErrorModelChecker, captionError, MessageBoxButton.OK, MessageBoxImage.Error);
                return;  //per evitare che venga aperta la finestra se abbiamo questo errore
            }

            string mex = string.Empty;
            mex = ModelCheckerRes.CheckAnalysisStratigraphy;
            mex += "\r\n";

            // With no issues, the diagnosis text follows the header and the summary shows four
            // zero counts.
            if (issues.Count == 0) mex += ModelCheckerRes.ModelDiagnosis;

            int nError = 0;        //errori bloccanti
            int nCriticalError = 0; //errori critici (correggibili senza warning);
            int nTip = 0;         //suggerimenti
            int nWarning = 0;      //avvertimenti

            // Each issue becomes one line such as "Warning:   object: description". When the
            // issue's Tag is a Soil, the line is extended with "; ", the localized soil name label
            // and the soil's Name.
            foreach (ModelCheckIssue issue in issues)
            {
                mex += issue.Level.ToString();
                mex += ":   ";
                mex += issue.ObjectDescription.ToString();
                mex += ": ";
                mex += issue.Description.ToString();

                if (issue.Tag is Soil)
                {
                    mex += "; ";
                    mex += SoilPropertyRes.SoilName;
                    mex += ": ";
                    mex += (issue.Tag as Soil).Name;
                }

                // Only these four levels are counted. An issue at any other level still gets its
                // line but adds to no total.
                switch (issue.Level)
                {
                    case IssueLevelEnum.Error:
                        nError++;
                        break;

                    case IssueLevelEnum.CriticalError:
                        nCriticalError++;
                        break;

                    case IssueLevelEnum.Tip:
                        nTip++;
                        break;

                    case IssueLevelEnum.Warning:
                        nWarning++;
                        break;
                }
                mex += "\r\n";
            }

            mex += "\r\n";
            mex += "\r\n";
            mex += "______________________________________________";
            mex += "\r\n";
            mex += "\r\n";
            mex += ModelCheckerRes.Summary;
            mex += "\r\n";
            mex += "\r\n";
            mex += "   " + ModelCheckerRes.nError + ":    " + nError.ToString();
            mex += "\r\n";
            mex += "   " + ModelCheckerRes.nCriticalError + ":    " + nCriticalError.ToString();
            mex += "\r\n";
            mex += "   " + ModelCheckerRes.nTip + ":  " + nTip.ToString();
            mex += "\r\n";
            mex += "   " + ModelCheckerRes.nWarning + ":  " + nWarning.ToString();
            mex += "\r\n";

            // Overwrites any earlier report text in the box.
            _view.CheckLog.Text = mex;
        }

        public ModelCheckerView View
        {
            set { _view = value; }
        }

        // Ok
        public CommunityToolkit.Mvvm.Input.RelayCommand OkCommand
        {
            get
            {
                // Each command is created on first access, and the same instance is returned
                // afterwards.
                return _OkCommand
                    ?? (_OkCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(ExecuteOkCommand));
            }
        }

        /// <summary>
        /// Ok and Cancel behave identically here: each logs its name and closes the view.
        /// </summary>
        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");
            _view.Close();
        }

        // Cancel
        public CommunityToolkit.Mvvm.Input.RelayCommand CancelCommand
        {
            get
            {
                return _CancelCommand
                    ?? (_CancelCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(ExecuteCancelCommand));
            }
        }

        private void ExecuteCancelCommand()
        {
            logger.Debug("ExecuteCancelCommand");
            _view.Close();
        }
    }
}
