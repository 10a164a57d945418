/*
 * Adds the result and verification commands to the menu view model. Each command property creates
 * its RelayCommand on first read and keeps it in a backing field, so later reads return the same
 * instance. The handlers come in two shapes. One-shot actions open a summary dialog, the XY plot
 * window, the RC domain window or the tieback table; all except the XY plots run only when
 * ApplicationService.AddResultsCounter() returns true. Toggles flip a menu item's check, record it
 * in RememberedResults and push it to ApplicationService; switching on must pass
 * AddResultsCounter, while switching off never calls it.
 */
using ParatiePlus.Service.Core;
using ParatiePlus.Service.Core.Impl;
using ParatiePlus.UI.Component.View;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ParatiePlus.UI.ViewModel
{
    public partial class MenuViewModel : MvvmlightCompatViewModel
    {
        /// <summary>
        /// The null-coalescing assignment builds the command only on the first get. Every later get
        /// returns the cached instance in _showResultSummaryforAllDAcommands, and all the
        /// properties below follow this pattern.
        /// </summary>
        public CommunityToolkit.Mvvm.Input.RelayCommand ShowResultSummaryforAllDAcommands
        {
            get
            {
                return _showResultSummaryforAllDAcommands ?? (_showResultSummaryforAllDAcommands = new CommunityToolkit.Mvvm.Input.RelayCommand(ExecuteShowResultSummaryforAllDAcommands));
            }
        }

        /// <summary>
        /// Shows one combined summary for the stage's parent design section. The call passes null
        /// where the next method passes a specific design assumption.
        /// </summary>
        private void ExecuteShowResultSummaryforAllDAcommands()
        {
            // AddResultsCounter acts as the gate. When it returns false nothing in the block runs,
            // and the menu item's check state is not reset either.
            if (ServiceLocator.ApplicationService.AddResultsCounter())
            {
                // The menu item is unchecked straight away, so it works as a push button and not
                // as a persistent toggle.
                View.ShowSummaryTableForAllDA.IsChecked = false;
                // The header and warning lists are fetched separately from the summary text and
                // passed alongside it to the dialog.
                List<string> header = ServiceLocator.SummaryService.GetHeaderList();
                List<string> warning = ServiceLocator.SummaryService.GetWarningList();
                GenericTextWindowBox.ShowDialog("Summary for all Design assumptions", ServiceLocator.SummaryService.GetSummaryText(Stage.Parent, null), true, header, warning);
            }
        }

        public CommunityToolkit.Mvvm.Input.RelayCommand ShowResultSummaryforAllDAPlusSummarycommands
        {
            get
            {
                return _showResultSummaryforAllDAPlusSummarycommands ?? (_showResultSummaryforAllDAPlusSummarycommands = new CommunityToolkit.Mvvm.Input.RelayCommand(ExecuteShowResultSummaryforAllDAPlusSummarycommands));
            }
        }

        /// <summary>
        /// Builds one report out of three passes over the active design assumptions. The first pass
        /// finds the longest name, the second writes a heading and a table listing each assumption,
        /// and the third appends each assumption's own summary. A combined summary is added at the
        /// end only when more than one assumption is active.
        /// </summary>
        private void ExecuteShowResultSummaryforAllDAPlusSummarycommands()
        {
            if (ServiceLocator.ApplicationService.AddResultsCounter())
            {
                View.ShowSummaryTableForAllDAandSummary.IsChecked = false;
                // An empty str means no active assumption has been reached yet, and the heading is
                // written only then. If no assumption is active, str stays empty and n stays 0, so
                // the dialog receives an empty string.
                String str = "";
                // n counts the active assumptions listed in the table, and l holds the longest
                // active name, used for column padding.
                int n = 0;
                int l = 0;
                // Only active assumptions count towards l. For example, active names "SLE" and
                // "STR-A1" give l = 6.
                foreach (DesignAssumption da in Stage.Parent.DesignAssumptionList)
                    if (da.IsActive)
                        l = Math.Max(l, da.Name.Length);

                foreach (DesignAssumption da in Stage.Parent.DesignAssumptionList)
                {
                    if (da.IsActive)
                    {
                        // After the first active assumption the heading starts with a non-empty
                        // date string, so this branch runs at most once per call.
                        if (str == "")
                        {
                            str = DateTime.Now.ToLongDateString() + "\t" + DateTime.Now.ToLongTimeString();
                            ProjectInfo prjInfo = ServiceLocator.MainModelService.GetProjectInfo();
                            str += "\n\n" + prjInfo.Name;
                            // When PreparedBy is null the "By" line is left out. Description is
                            // appended unconditionally, and C# string concatenation turns a null
                            // into empty text.
                            if (prjInfo.PreparedBy != null)
                                str += "\nBy " + prjInfo.PreparedBy;
                            str += "\n" + prjInfo.Description;
                            // The heading names the design section from Stage.Parent, the same
                            // object whose DesignAssumptionList is being iterated.
                            str += "\n\nDESIGN SECTION <" + Stage.Parent.Name + ">";
                            str = str + "\n\nSummary will be issued for the following Design assumptions\n";
                        }
                        // The type column shows the assumption's LimitState, except that nominal
                        // assumptions show "n.a".
                        String dt = da.LimitState.ToString();
                        if (da.IsNominal)
                            dt = "n.a";
                        // PadRight(l + 2) allows for the two angle brackets around the name, so
                        // the TYPE columns line up. With l = 6, "<SLE>" is padded to 8 characters,
                        // the same width as "<STR-A1>".
                        str = str + "\t" + ("<" + da.Name + ">").PadRight(l + 2) + "\t   TYPE: <" + dt + ">\n";
                        // n is incremented only here, once for each active assumption that gets a
                        // row in the table.
                        n++;
                    }
                }

                // Third pass: each active assumption's summary follows a form-feed character and
                // ends with a newline, in list order.
                foreach (DesignAssumption da in Stage.Parent.DesignAssumptionList)
                    if (da.IsActive)
                        str = str + "\f" + ServiceLocator.SummaryService.GetSummaryText(Stage.Parent, da) + "\n";

                // With one active assumption only its individual summary appears. With two or
                // more, the combined summary (null assumption) is appended after a further form
                // feed.
                if (n > 1)
                    str = str + "\f" + ServiceLocator.SummaryService.GetSummaryText(Stage.Parent, null);

                List<string> header = ServiceLocator.SummaryService.GetHeaderList();
                List<string> warning = ServiceLocator.SummaryService.GetWarningList();
                // The dialog gets the assembled text, not a direct service result, together with
                // freshly fetched header and warning lists.
                GenericTextWindowBox.ShowDialog("Summary for all Active Design assumptions", str, true, header, warning);
            }
        }

        public CommunityToolkit.Mvvm.Input.RelayCommand ShowXYPlotsCommand
        {
            get
            {
                return _showXYPlotsCommand ?? (_showXYPlotsCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(ExecuteShowXYPlotsCommand));
            }
        }

        /// <summary>
        /// No AddResultsCounter gate is used here. The menu item is unchecked and a new XYplotsView
        /// is opened modelessly with Show, so several windows can be open at once.
        /// </summary>
        private void ExecuteShowXYPlotsCommand()
        {
            View.ShowResultXYPlots.IsChecked = false;
            new XYplotsView().Show();
        }

        public CommunityToolkit.Mvvm.Input.RelayCommand ShowResultThrustSummaryCommand
        {
            get
            {
                return _showResultThrustSummaryCommand ?? (_showResultThrustSummaryCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(ExecuteShowResultThrustSummaryCommand));
            }
        }

        private void ExecuteShowResultThrustSummaryCommand()
        {
            // The menu item's own check state is flipped first, and both RememberedResults and ApplicationService
            // are set from that new value.
            View.ShowResultThrustSummary.IsChecked = !View.ShowResultThrustSummary.IsChecked;
            // RememberedResults records the choice, whether or not ApplicationService accepts it below.
            RememberedResults._viewShowResultThrustSummary = View.ShowResultThrustSummary.IsChecked.Value;
            // Because of short-circuit evaluation, AddResultsCounter is called only when the new
            // state is checked. Turning off always reaches ApplicationService. Turning on reaches
            // it only if the counter call returns true; otherwise the service keeps its old value
            // while the menu item and RememberedResults stay checked, since this handler has no
            // re-sync step.
            if ((RememberedResults._viewShowResultThrustSummary && ServiceLocator.ApplicationService.AddResultsCounter()) || RememberedResults._viewShowResultThrustSummary == false)
                ServiceLocator.ApplicationService.ShowResultThrustSummary = View.ShowResultThrustSummary.IsChecked.Value;
        }

        public CommunityToolkit.Mvvm.Input.RelayCommand ShowResultTSFMoment
        {
            get
            {
                return _showResultTSFMoment ?? (_showResultTSFMoment = new CommunityToolkit.Mvvm.Input.RelayCommand(ExecuteShowResultTSFMomentCommand));
            }
        }

        private void ExecuteShowResultTSFMomentCommand()
        {
            // Same flip, record and gated-push sequence as the thrust summary, applied to the TSF
            // moment display.
            View.ShowResultTSFMoment.IsChecked = !View.ShowResultTSFMoment.IsChecked;
            RememberedResults._viewShowResultTSFMoment = View.ShowResultTSFMoment.IsChecked.Value;
            if ((RememberedResults._viewShowResultTSFMoment && ServiceLocator.ApplicationService.AddResultsCounter()) || RememberedResults._viewShowResultTSFMoment == false)
                ServiceLocator.ApplicationService.ShowResultTSFMoment = View.ShowResultTSFMoment.IsChecked.Value;
        }

        public CommunityToolkit.Mvvm.Input.RelayCommand ShowResultTSFConcrete
        {
            get
            {
                return _showResultTSFConcrete ?? (_showResultTSFConcrete = new CommunityToolkit.Mvvm.Input.RelayCommand(ExecuteShowResultTSFConcreteCommand));
            }
        }

        private void ExecuteShowResultTSFConcreteCommand()
        {
            // Same sequence for the TSF concrete display. A refused switch-on leaves the menu
            // check and the service flag different.
            View.ShowResultTSFConcrete.IsChecked = !View.ShowResultTSFConcrete.IsChecked;
            RememberedResults._viewShowResultTSFConcrete = View.ShowResultTSFConcrete.IsChecked.Value;
            if ((RememberedResults._viewShowResultTSFConcrete && ServiceLocator.ApplicationService.AddResultsCounter()) || RememberedResults._viewShowResultTSFConcrete == false)
                ServiceLocator.ApplicationService.ShowResultTSFConcrete = View.ShowResultTSFConcrete.IsChecked.Value;
        }

        public CommunityToolkit.Mvvm.Input.RelayCommand ShowResultTSFRebar
        {
            get
            {
                return _showResultTSFRebar ?? (_showResultTSFRebar = new CommunityToolkit.Mvvm.Input.RelayCommand(ExecuteShowResultTSFRebarCommand));
            }
        }

        private void ExecuteShowResultTSFRebarCommand()
        {
            // Same sequence for the TSF rebar display.
            View.ShowResultTSFRebar.IsChecked = !View.ShowResultTSFRebar.IsChecked;
            RememberedResults._viewShowResultTSFRebar = View.ShowResultTSFRebar.IsChecked.Value;
            if ((RememberedResults._viewShowResultTSFRebar && ServiceLocator.ApplicationService.AddResultsCounter()) || RememberedResults._viewShowResultTSFRebar == false)
                ServiceLocator.ApplicationService.ShowResultTSFRebar = View.ShowResultTSFRebar.IsChecked.Value;
        }

        public CommunityToolkit.Mvvm.Input.RelayCommand ShowResultTSFShear
        {
            get
            {
                return _showResultTSFShear ?? (_showResultTSFShear = new CommunityToolkit.Mvvm.Input.RelayCommand(ExecuteShowResultTSFShearCommand));
            }
        }

        private void ExecuteShowResultTSFShearCommand()
        {
            // Same sequence for the TSF shear display.
            View.ShowResultTSFShear.IsChecked = !View.ShowResultTSFShear.IsChecked;
            RememberedResults._viewShowResultTSFShear = View.ShowResultTSFShear.IsChecked.Value;
            if ((RememberedResults._viewShowResultTSFShear && ServiceLocator.ApplicationService.AddResultsCounter()) || RememberedResults._viewShowResultTSFShear == false)
                ServiceLocator.ApplicationService.ShowResultTSFShear = View.ShowResultTSFShear.IsChecked.Value;
        }

        public CommunityToolkit.Mvvm.Input.RelayCommand ShowResultCrackWidth
        {
            get
            {
                return _showResultCrackWidth ?? (_showResultCrackWidth = new CommunityToolkit.Mvvm.Input.RelayCommand(ExecuteShowResultCrackWidthCommand));
            }
        }

        private void ExecuteShowResultCrackWidthCommand()
        {
            // Same sequence for the crack width display.
            View.ShowResultCrackWidth.IsChecked = !View.ShowResultCrackWidth.IsChecked;
            RememberedResults._viewShowResultCrackWidth = View.ShowResultCrackWidth.IsChecked.Value;
            if ((RememberedResults._viewShowResultCrackWidth && ServiceLocator.ApplicationService.AddResultsCounter()) || RememberedResults._viewShowResultCrackWidth == false)
                ServiceLocator.ApplicationService.ShowResultCrackWidth = View.ShowResultCrackWidth.IsChecked.Value;
        }

        public CommunityToolkit.Mvvm.Input.RelayCommand ShowResultCaverCapacityCommand
        {
            get
            {
                return _showResultCaverCapacityCommand ?? (_showResultCaverCapacityCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(ExecuteShowResultCaverCapacityCommand));
            }
        }

        private void ExecuteShowResultCaverCapacityCommand()
        {
            // Same sequence for ShowResultCaverCapacity. The names are kept as they appear on the
            // view and the service.
            View.ShowResultCaverCapacity.IsChecked = !View.ShowResultCaverCapacity.IsChecked;
            RememberedResults._viewShowResultCaverCapacity = View.ShowResultCaverCapacity.IsChecked.Value;
            if ((RememberedResults._viewShowResultCaverCapacity && ServiceLocator.ApplicationService.AddResultsCounter()) || RememberedResults._viewShowResultCaverCapacity == false)
                ServiceLocator.ApplicationService.ShowResultCaverCapacity = View.ShowResultCaverCapacity.IsChecked.Value;
        }

        public CommunityToolkit.Mvvm.Input.RelayCommand ShowResultRCDomainsCommand
        {
            get
            {
                return _showResultRCDomainsCommand ?? (_showResultRCDomainsCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(ExecuteShowResultRCDomainsCommand));
            }
        }

        private void ExecuteShowResultRCDomainsCommand()
        {
            // Only when the counter call succeeds, a ConcreteDomainView is created with a null
            // argument and shown modelessly. Each call opens a new window.
            if (ServiceLocator.ApplicationService.AddResultsCounter())
            {
                ConcreteDomainView view = new ConcreteDomainView(null);
                view.Show();
            }
        }

        public CommunityToolkit.Mvvm.Input.RelayCommand ShowResultRatioMomentCommand
        {
            get
            {
                return _showResultRatioMomentCommand ?? (_showResultRatioMomentCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(ExecuteShowResultRatioMomentCommand));
            }
        }

        private void ExecuteShowResultRatioMomentCommand()
        {
            View.ShowResultRatioMoment.IsChecked = !View.ShowResultRatioMoment.IsChecked;
            RememberedResults._viewShowResultRatioMoment = View.ShowResultRatioMoment.IsChecked.Value;
            // The flip, record and gated push match the toggles above; the extra step below is
            // what sets this handler apart.
            if ((RememberedResults._viewShowResultRatioMoment && ServiceLocator.ApplicationService.AddResultsCounter()) || RememberedResults._viewShowResultRatioMoment == false)
                ServiceLocator.ApplicationService.ShowResultRatioMoment = View.ShowResultRatioMoment.IsChecked.Value;

            // The menu check is re-read from ApplicationService, so a refused switch-on puts the
            // item back to unchecked. For example, unchecked goes to checked, AddResultsCounter
            // returns false, the service stays false and the item returns to false.
            // RememberedResults._viewShowResultRatioMoment still holds true.
            View.ShowResultRatioMoment.IsChecked = ServiceLocator.ApplicationService.ShowResultRatioMoment;
        }

        public CommunityToolkit.Mvvm.Input.RelayCommand ShowResultRatioShearCommand
        {
            get
            {
                return _showResultRatioShearCommand ?? (_showResultRatioShearCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(ExecuteShowResultRatioShearCommand));
            }
        }

        private void ExecuteShowResultRatioShearCommand()
        {
            View.ShowResultRatioShear.IsChecked = !View.ShowResultRatioShear.IsChecked;
            RememberedResults._viewShowResultRatioShear = View.ShowResultRatioShear.IsChecked.Value;
            if ((RememberedResults._viewShowResultRatioShear && ServiceLocator.ApplicationService.AddResultsCounter()) || RememberedResults._viewShowResultRatioShear == false)
                ServiceLocator.ApplicationService.ShowResultRatioShear = View.ShowResultRatioShear.IsChecked.Value;

            // Same re-sync as the moment ratio: the service value decides the final check state of
            // the shear ratio menu item.
            View.ShowResultRatioShear.IsChecked = ServiceLocator.ApplicationService.ShowResultRatioShear;
        }

        public CommunityToolkit.Mvvm.Input.RelayCommand ShowResultStlwCapacityCommand
        {
            get
            {
                // The capacity command is bound to a handler named
                // ExecuteShowResultStlwMomentCommand, and that handler sets
                // ShowResultSteelworldCapacity.
                return _showResultStlwCapacityCommand ?? (_showResultStlwCapacityCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(ExecuteShowResultStlwMomentCommand));
            }
        }

        private void ExecuteShowResultStlwMomentCommand()
        {
            View.ShowResultStlwCapacity.IsChecked = !View.ShowResultStlwCapacity.IsChecked;
            RememberedResults._viewShowResultStlwCapacity = View.ShowResultStlwCapacity.IsChecked.Value;

            // The view-side name ShowResultStlwCapacity maps onto the service property
            // ShowResultSteelworldCapacity.
            if ((RememberedResults._viewShowResultStlwCapacity && ServiceLocator.ApplicationService.AddResultsCounter()) || RememberedResults._viewShowResultStlwCapacity == false)
                ServiceLocator.ApplicationService.ShowResultSteelworldCapacity = View.ShowResultStlwCapacity.IsChecked.Value;

            // The menu check is re-synced from ShowResultSteelworldCapacity, as in the two ratio
            // handlers.
            View.ShowResultStlwCapacity.IsChecked = ServiceLocator.ApplicationService.ShowResultSteelworldCapacity;
        }

        public CommunityToolkit.Mvvm.Input.RelayCommand ShowResultSpanBucklingRatioCommand
        {
            get
            {
                return _showResultSpanBucklingRatioCommand ?? (_showResultSpanBucklingRatioCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(ExecuteShowResultSpanBucklingRatioCommand));
            }
        }

        private void ExecuteShowResultSpanBucklingRatioCommand()
        {
            View.ShowSpanBucklingResultRatio.IsChecked = !View.ShowSpanBucklingResultRatio.IsChecked;
            RememberedResults._viewShowSpanBucklingResultRatio = View.ShowSpanBucklingResultRatio.IsChecked.Value;
            // The span buckling toggle writes to ShowSpanBucklingResultRatioSum, whose name
            // differs from the menu item's. No re-sync follows.
            if ((RememberedResults._viewShowSpanBucklingResultRatio && ServiceLocator.ApplicationService.AddResultsCounter()) || RememberedResults._viewShowSpanBucklingResultRatio == false)
                ServiceLocator.ApplicationService.ShowSpanBucklingResultRatioSum = View.ShowSpanBucklingResultRatio.IsChecked.Value;
        }

        public CommunityToolkit.Mvvm.Input.RelayCommand ShowResultSpanLateralBucklingRatioCommand
        {
            get
            {
                return _showResultSpanLateralBucklingRatioCommand ?? (_showResultSpanLateralBucklingRatioCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(ExecuteShowResultSpanLateralBucklingRatioCommand));
            }
        }

        private void ExecuteShowResultSpanLateralBucklingRatioCommand()
        {
            View.ShowSpanLateralBucklingResultRatio.IsChecked = !View.ShowSpanLateralBucklingResultRatio.IsChecked;
            RememberedResults._viewShowSpanLateralBucklingResultRatio = View.ShowSpanLateralBucklingResultRatio.IsChecked.Value;
            // The lateral buckling toggle writes to ShowSpanLateralBucklingResultRatioSum. Like
            // the span buckling toggle, it does not read the service value back.
            if ((RememberedResults._viewShowSpanLateralBucklingResultRatio && ServiceLocator.ApplicationService.AddResultsCounter()) || RememberedResults._viewShowSpanLateralBucklingResultRatio == false)
                ServiceLocator.ApplicationService.ShowSpanLateralBucklingResultRatioSum = View.ShowSpanLateralBucklingResultRatio.IsChecked.Value;
        }

        public CommunityToolkit.Mvvm.Input.RelayCommand ShowTiebackVerificationCommand
        {
            get
            {
                return _showTiebackVerificationCommand ?? (_showTiebackVerificationCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(ExecuteShowTiebackVerificationCommand));
            }
        }

        /// <summary>
        /// Unlike the summary commands, this handler reads the stage and design assumption from
        /// ApplicationService's current selection and not from Stage.
        /// </summary>
        private void ExecuteShowTiebackVerificationCommand()
        {
            // The counter call runs before the safety code is checked, so it happens even when the
            // section turns out to have no tieback code.
            if (ServiceLocator.ApplicationService.AddResultsCounter())
            {
                DesignSection ds = ServiceLocator.ApplicationService.CurrentStage.Parent;
                DesignAssumption da = ServiceLocator.ApplicationService.CurrentDesignAssumption;
                // When the section's TiebackSafetyCode is NONE, no results are requested and no
                // window opens.
                if (ds.DesignProperty.TiebackSafetyCode != TiebackSafetyCode.NONE)
                {
                    // The tieback safety results for the current section and assumption are
                    // computed or fetched, and only their TiebackSafetyList is passed to the view,
                    // which is then shown modally.
                    TiebackVerificationView view = new TiebackVerificationView(ServiceLocator.VerificationService.GetTiebackSafetyResults(ds, da).TiebackSafetyList);
                    view.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Created once and cached in _showStructuralElementVerificationCommand, like every other
        /// command property here.
        /// </summary>
        public CommunityToolkit.Mvvm.Input.RelayCommand ShowStructuralElementVerificationCommand
        {
            get
            {
                return _showStructuralElementVerificationCommand ?? (_showStructuralElementVerificationCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(ExecuteShowStructuralElementVerificationCommand));
            }
        }
    }
}
