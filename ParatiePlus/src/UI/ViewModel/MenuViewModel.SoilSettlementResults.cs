/*
 * Adds the soil-result and surface-settlement ribbon commands to the menu view model. Each command
 * is a RelayCommand that is built on first read and then cached in its backing field. Each toggle
 * command flips a checkbox on View, copies the new state into RememberedResults, and then writes
 * it to ServiceLocator.ApplicationService, with only the switch-on path gated by
 * AddResultsCounter. The three settlement-method toggles also call ExecuteSurfaceSettlementEval
 * with their method, which goes through the left and right walls of Stage.Parent and asks
 * AnalysisService for each wall's settlement values. The other commands open either the
 * analysis-property dialog on its settlement tab or a summary text window for the current design
 * assumption, and only when AddResultsCounter returns true.
 */
using System;

using CommunityToolkit.Mvvm.Input;

using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using ParatiePlus.Util;
using ParatiePlus.UI.Component.View;
using ParatieAnalysis;
using ParatiePlusLocalization;

using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Linq;

using ParatiePlus.Service.Engine;
using ParatiePlusModel.Model.ModelObject;
using ActiproSoftware.Windows;
using System.Xml.Linq;
using ParatiePlus.UI.Component;
using System.Windows.Controls.Primitives;
using ParatiePlus.Service.Core.Impl;
using ParatiePlus.UI.View;

namespace ParatiePlus.UI.ViewModel {
    /// <summary>
    /// Defines the <see cref="MenuViewModel" />
    /// </summary>
    public partial class MenuViewModel : MvvmlightCompatViewModel {

		/// <summary>
		/// The first read creates the command and stores it in _showResultSoilSuPCommand, and later
		/// reads return that stored instance.
		/// </summary>
		public RelayCommand ShowResultSoilSuPCommand => _showResultSoilSuPCommand ?? (_showResultSoilSuPCommand = new RelayCommand(ExecuteShowResultSoilSuPCommand));
		private void ExecuteShowResultSoilSuPCommand()
		{
			// IsChecked is a nullable bool, and the .Value read on the next line needs it to hold
			// true or false rather than null.
			this.View.ShowResultSoilSuP.IsChecked = !this.View.ShowResultSoilSuP.IsChecked;
			// RememberedResults holds the view-side copy of the flag and is set before the service call, so it
			// reflects the checkbox even when the service update below is skipped.
			RememberedResults._viewShowResultSoilSuP = this.View.ShowResultSoilSuP.IsChecked.Value;
			// The short-circuit matters: AddResultsCounter is called only when switching on;
			// switching off always updates the service. If the counter call returns false while
			// switching on, the checkbox and RememberedResults stay checked but the service flag keeps its old
			// value, so the two can disagree.
			if ((RememberedResults._viewShowResultSoilSuP && ServiceLocator.ApplicationService.AddResultsCounter()) || (!RememberedResults._viewShowResultSoilSuP))
				ServiceLocator.ApplicationService.ShowResultSoilSuP = this.View.ShowResultSoilSuP.IsChecked.Value;
		}

		public RelayCommand ShowResultSoilAppcoheACommand => _showResultSoilAppcoheACommand ?? (_showResultSoilAppcoheACommand = new RelayCommand(ExecuteShowResultSoilAppcoheACommand));
		/// <summary>
		/// Same order as the SuP toggle: the View checkbox first, RememberedResults second, and the
		/// ApplicationService flag last.
		/// </summary>
		private void ExecuteShowResultSoilAppcoheACommand() {
			this.View.ShowResultSoilAppcoheA.IsChecked = !this.View.ShowResultSoilAppcoheA.IsChecked;
			RememberedResults._viewShowResultSoilAppcoheA = this.View.ShowResultSoilAppcoheA.IsChecked.Value;
			// Example: going from unchecked to checked gives true, so AddResultsCounter is asked;
			// going from checked to unchecked gives false, so the second operand writes false to
			// the service without calling the counter.
			if ((RememberedResults._viewShowResultSoilAppcoheA && ServiceLocator.ApplicationService.AddResultsCounter()) || (!RememberedResults._viewShowResultSoilAppcoheA))
				ServiceLocator.ApplicationService.ShowResultSoilAppcoheA = this.View.ShowResultSoilAppcoheA.IsChecked.Value;
		}
		public RelayCommand ShowResultSoilAppcohePCommand => _showResultSoilAppcohePCommand ?? (_showResultSoilAppcohePCommand = new RelayCommand(ExecuteShowResultSoilAppcohePCommand));
		private void ExecuteShowResultSoilAppcohePCommand() {
			this.View.ShowResultSoilAppcoheP.IsChecked = !this.View.ShowResultSoilAppcoheP.IsChecked;
			RememberedResults._viewShowResultSoilAppcoheP = this.View.ShowResultSoilAppcoheP.IsChecked.Value;
			if ((RememberedResults._viewShowResultSoilAppcoheP && ServiceLocator.ApplicationService.AddResultsCounter()) || (!RememberedResults._viewShowResultSoilAppcoheP))
				ServiceLocator.ApplicationService.ShowResultSoilAppcoheP = this.View.ShowResultSoilAppcoheP.IsChecked.Value;
		}
		/// <summary>
		/// The commands from here through ShowResultSoilPeqCommand repeat the SuP pattern, each
		/// with its own backing field, View checkbox, RememberedResults field and
		/// ApplicationService property of the same suffix.
		/// </summary>
		public RelayCommand ShowResultSoilZtauCommand => _showResultSoilZtauCommand ?? (_showResultSoilZtauCommand = new RelayCommand(ExecuteShowResultSoilZtauCommand));
		private void ExecuteShowResultSoilZtauCommand() {
			this.View.ShowResultSoilZtau.IsChecked = !this.View.ShowResultSoilZtau.IsChecked;
			RememberedResults._viewShowResultSoilZtau = this.View.ShowResultSoilZtau.IsChecked.Value;
			if ((RememberedResults._viewShowResultSoilZtau && ServiceLocator.ApplicationService.AddResultsCounter()) || (!RememberedResults._viewShowResultSoilZtau))
				ServiceLocator.ApplicationService.ShowResultSoilZtau = this.View.ShowResultSoilZtau.IsChecked.Value;

		}
		public RelayCommand ShowResultSoilEvcCommand => _showResultSoilEvcCommand ?? (_showResultSoilEvcCommand = new RelayCommand(ExecuteShowResultSoilEvcCommand));
		private void ExecuteShowResultSoilEvcCommand() {
			this.View.ShowResultSoilEvc.IsChecked = !this.View.ShowResultSoilEvc.IsChecked;
			RememberedResults._viewShowResultSoilEvc = this.View.ShowResultSoilEvc.IsChecked.Value;
			if ((RememberedResults._viewShowResultSoilEvc && ServiceLocator.ApplicationService.AddResultsCounter()) || (!RememberedResults._viewShowResultSoilEvc))
				ServiceLocator.ApplicationService.ShowResultSoilEvc = this.View.ShowResultSoilEvc.IsChecked.Value;

		}
		public RelayCommand ShowResultSoilEurCommand => _showResultSoilEurCommand ?? (_showResultSoilEurCommand = new RelayCommand(ExecuteShowResultSoilEurCommand));
		private void ExecuteShowResultSoilEurCommand() {
			this.View.ShowResultSoilEur.IsChecked = !this.View.ShowResultSoilEur.IsChecked;
			RememberedResults._viewShowResultSoilEur = this.View.ShowResultSoilEur.IsChecked.Value;
			if ((RememberedResults._viewShowResultSoilEur && ServiceLocator.ApplicationService.AddResultsCounter()) || (!RememberedResults._viewShowResultSoilEur))
				ServiceLocator.ApplicationService.ShowResultSoilEur = this.View.ShowResultSoilEur.IsChecked.Value;

		}
		/// <summary>
		/// Kvc, Kur, Eu and Ku each write to their own service property, so toggling one leaves the
		/// flags of the others unchanged.
		/// </summary>
		public RelayCommand ShowResultSoilKvcCommand => _showResultSoilKvcCommand ?? (_showResultSoilKvcCommand = new RelayCommand(ExecuteShowResultSoilKvcCommand));
		private void ExecuteShowResultSoilKvcCommand() {
			this.View.ShowResultSoilKvc.IsChecked = !this.View.ShowResultSoilKvc.IsChecked;
			RememberedResults._viewShowResultSoilKvc = this.View.ShowResultSoilKvc.IsChecked.Value;
			if ((RememberedResults._viewShowResultSoilKvc && ServiceLocator.ApplicationService.AddResultsCounter()) || (!RememberedResults._viewShowResultSoilKvc))
				ServiceLocator.ApplicationService.ShowResultSoilKvc = this.View.ShowResultSoilKvc.IsChecked.Value;

		}
		public RelayCommand ShowResultSoilKurCommand => _showResultSoilKurCommand ?? (_showResultSoilKurCommand = new RelayCommand(ExecuteShowResultSoilKurCommand));
		private void ExecuteShowResultSoilKurCommand() {
			this.View.ShowResultSoilKur.IsChecked = !this.View.ShowResultSoilKur.IsChecked;
			RememberedResults._viewShowResultSoilKur = this.View.ShowResultSoilKur.IsChecked.Value;
			if ((RememberedResults._viewShowResultSoilKur && ServiceLocator.ApplicationService.AddResultsCounter()) || (!RememberedResults._viewShowResultSoilKur))
				ServiceLocator.ApplicationService.ShowResultSoilKur = this.View.ShowResultSoilKur.IsChecked.Value;

		}
		public RelayCommand ShowResultSoilEuCommand => _showResultSoilEuCommand ?? (_showResultSoilEuCommand = new RelayCommand(ExecuteShowResultSoilEuCommand));
		private void ExecuteShowResultSoilEuCommand() {
			this.View.ShowResultSoilEu.IsChecked = !this.View.ShowResultSoilEu.IsChecked;
			RememberedResults._viewShowResultSoilEu = this.View.ShowResultSoilEu.IsChecked.Value;
			if ((RememberedResults._viewShowResultSoilEu && ServiceLocator.ApplicationService.AddResultsCounter()) || (!RememberedResults._viewShowResultSoilEu))
				ServiceLocator.ApplicationService.ShowResultSoilEu = this.View.ShowResultSoilEu.IsChecked.Value;

		}
		public RelayCommand ShowResultSoilKuCommand => _showResultSoilKuCommand ?? (_showResultSoilKuCommand = new RelayCommand(ExecuteShowResultSoilKuCommand));
		private void ExecuteShowResultSoilKuCommand() {
			this.View.ShowResultSoilKu.IsChecked = !this.View.ShowResultSoilKu.IsChecked;
			RememberedResults._viewShowResultSoilKu = this.View.ShowResultSoilKu.IsChecked.Value;
			if ((RememberedResults._viewShowResultSoilKu && ServiceLocator.ApplicationService.AddResultsCounter()) || (!RememberedResults._viewShowResultSoilKu))
				ServiceLocator.ApplicationService.ShowResultSoilKu = this.View.ShowResultSoilKu.IsChecked.Value;

		}

		public RelayCommand ShowResultSoilPeqCommand => _showResultSoilPeqCommand ?? (_showResultSoilPeqCommand = new RelayCommand(ExecuteShowResultSoilPeqCommand));
		/// <summary>
		/// Peq closes the soil toggles and follows the same gate as the rest.
		/// </summary>
		private void ExecuteShowResultSoilPeqCommand() {
			this.View.ShowResultSoilPeq.IsChecked = !this.View.ShowResultSoilPeq.IsChecked;
			RememberedResults._viewShowResultSoilPeq = this.View.ShowResultSoilPeq.IsChecked.Value;
			if ((RememberedResults._viewShowResultSoilPeq && ServiceLocator.ApplicationService.AddResultsCounter()) || (!RememberedResults._viewShowResultSoilPeq))
				ServiceLocator.ApplicationService.ShowResultSoilPeq = this.View.ShowResultSoilPeq.IsChecked.Value;

		}
		

		/// <summary>
		/// This command has no checkbox to flip and writes no RememberedResults field; it only
		/// opens a dialog.
		/// </summary>
		public RelayCommand ShowSurfaceSettlementEvalCommandSettings => _ShowSurfaceSettlementEvalCommandSettings ?? (_ShowSurfaceSettlementEvalCommandSettings = new RelayCommand(ExecuteShowSurfaceSettlementEvalCommandSettings));
		private void ExecuteShowSurfaceSettlementEvalCommandSettings()
		{
			// When AddResultsCounter returns false the command does nothing: no dialog is created
			// and no tab is chosen.
			if (ServiceLocator.ApplicationService.AddResultsCounter())
			{

				// A new AnalysisPropertyView is made on each run, so tab selection and edits in an
				// earlier run do not carry over into this one.
				var apv = new AnalysisPropertyView();

				// Selects the first tab whose header text contains the localized
				// settlement-options title. Contains also matches headers that carry extra text.
				// If no tab matches, the dialog opens on whatever tab it selects by default.
				foreach (TabItem t in apv.TbAnalysisPropertiesParameters.Items)
					if (t.Header.ToString().Contains(AnalysisPropertyRes.TabSettlementOptions))
					{
						apv.TbAnalysisPropertiesParameters.SelectedItem = t;
						break;
					}
				// ShowDialog blocks until the user closes the window, so Destroy runs only after
				// the dialog is dismissed.
				apv.ShowDialog();
				apv.Destroy();
			}
		}
		public RelayCommand ShowSurfaceSettlementEvalCommandPPLUS => _ShowSurfaceSettlementEvalCommandPPLUS ?? (_ShowSurfaceSettlementEvalCommandPPLUS = new RelayCommand(ExecuteShowSurfaceSettlementEvalCommandPPLUS));
		private void ExecuteShowSurfaceSettlementEvalCommandPPLUS()
		{
			// This follows the soil-toggle order, but the gated block holds two steps, so
			// switching off also runs the evaluation.
			this.View.ShowSurfaceSettlementEvalpplus.IsChecked = !this.View.ShowSurfaceSettlementEvalpplus.IsChecked;
			RememberedResults._viewShowSurfaceSettlementEvalpplus = this.View.ShowSurfaceSettlementEvalpplus.IsChecked.Value;
			if ((RememberedResults._viewShowSurfaceSettlementEvalpplus && ServiceLocator.ApplicationService.AddResultsCounter()) || (!RememberedResults._viewShowSurfaceSettlementEvalpplus))
			{
				ServiceLocator.ApplicationService.ShowResultSettlementPPLUS = this.View.ShowSurfaceSettlementEvalpplus.IsChecked.Value;
				// Runs on both switch-on and switch-off, with the method fixed to PPLUS_NOVA.
				ExecuteSurfaceSettlementEval(SettlementEstimEnum.PPLUS_NOVA);
			}
		}
		public RelayCommand ShowSurfaceSettlementEvalCommandBooneWestland => _ShowSurfaceSettlementEvalCommandBooneWestland ?? (_ShowSurfaceSettlementEvalCommandBooneWestland = new RelayCommand(ExecuteShowSurfaceSettlementEvalCommandBooneWestland));
		private void ExecuteShowSurfaceSettlementEvalCommandBooneWestland()
		{
			this.View.ShowSurfaceSettlementEvalBooneWestland.IsChecked = !this.View.ShowSurfaceSettlementEvalBooneWestland.IsChecked;
			// Boone-Westland uses the same gate; its service flag is
			// ShowResultSettlementBooneWestland and its method is BOONE_WESTLAND.
			RememberedResults._viewShowSurfaceSettlementEvalBooneWestland = this.View.ShowSurfaceSettlementEvalBooneWestland.IsChecked.Value;
			if ((RememberedResults._viewShowSurfaceSettlementEvalBooneWestland && ServiceLocator.ApplicationService.AddResultsCounter()) || (!RememberedResults._viewShowSurfaceSettlementEvalBooneWestland))
			{
				ServiceLocator.ApplicationService.ShowResultSettlementBooneWestland = this.View.ShowSurfaceSettlementEvalBooneWestland.IsChecked.Value;
				// Called only after the service flag has been written, so both steps run or
				// neither does.
				ExecuteSurfaceSettlementEval(SettlementEstimEnum.BOONE_WESTLAND);
			}
		}
		public RelayCommand ShowSurfaceSettlementEvalCommandKJHH => _ShowSurfaceSettlementEvalCommandKJHH ?? (_ShowSurfaceSettlementEvalCommandKJHH = new RelayCommand(ExecuteShowSurfaceSettlementEvalCommandKJHH));
		private void ExecuteShowSurfaceSettlementEvalCommandKJHH()
		{
			this.View.ShowSurfaceSettlementEvalKJHH.IsChecked = !this.View.ShowSurfaceSettlementEvalKJHH.IsChecked;
			// KJHH uses the same gate and writes ShowResultSettlementKJHH before running the
			// evaluation.
			RememberedResults._viewShowSurfaceSettlementEvalKJHH = this.View.ShowSurfaceSettlementEvalKJHH.IsChecked.Value;
			if ((RememberedResults._viewShowSurfaceSettlementEvalKJHH && ServiceLocator.ApplicationService.AddResultsCounter()) || (!RememberedResults._viewShowSurfaceSettlementEvalKJHH))
			{
				ServiceLocator.ApplicationService.ShowResultSettlementKJHH = this.View.ShowSurfaceSettlementEvalKJHH.IsChecked.Value;
				ExecuteSurfaceSettlementEval(SettlementEstimEnum.KJHH);
			}
		}

		/// <summary>
		/// Collects the settlement points of each enabled wall into a text block. It reads the
		/// walls from Stage.Parent, and reads the stage and design assumption from
		/// ApplicationService. The default method applies only when a caller leaves it out; the
		/// three toggles above each pass their own method.
		/// </summary>
		void ExecuteSurfaceSettlementEval(SettlementEstimEnum method = SettlementEstimEnum.PPLUS_NOVA)
		{
			string rText = string.Empty;
			// w = 0 takes WallLeft and w = 1 takes WallRight. A null or disabled wall is skipped,
			// so with only the left wall enabled, exactly one wall is queried.
			for (int w = 0; w < 2; w++)
			{
				Wall witem = (w < 1) ? Stage.Parent.WallLeft : Stage.Parent.WallRight;
				if (witem == null || !witem.IsEnabled)
					continue;

				var part = ServiceLocator.ApplicationService.CurrentStage.Parent;
				Stage stage = ServiceLocator.ApplicationService.CurrentStage;
				DesignAssumption da = ServiceLocator.ApplicationService.CurrentDesignAssumption;

				// The query takes the wall, the current stage, the current design assumption and
				// the chosen settlement method.
				List<CoordinateValuePair> list = ServiceLocator.AnalysisService.GetSettlementResults(witem, stage, da, method);
				// A null list adds nothing for that wall, not even its WALL header line.
				if(list != null)
				{
					// Each wall block starts on a new line with the wall name in angle brackets,
					// and its point lines follow.
					rText += $"\nWALL <{witem.Name}>";
					foreach (var data in list)
					{
						// Each point adds one line with X and Value rounded to three decimals,
						// separated by a space and a tab. For example, X = 1.23456 and Value =
						// -0.0123456 give 1.235 and -0.012.
						rText += $"\n{Math.Round(data.X, 3)} \t{Math.Round(data.Value, 3)}";
					}
				}
			}
                        var sList = new List<string>() { "WALL" };
		}

		/// <summary>
		/// Defines the ShowResultSummaryforThisDAcommand
		/// </summary>
		public RelayCommand ShowResultSummaryforThisDAcommand => _showResultSummaryforThisDAcommand ?? (_showResultSummaryforThisDAcommand = new RelayCommand(ExecuteShowResultSummaryforThisDAcommand));
                /// <summary>
                /// Gated by AddResultsCounter like the other commands; when the counter returns
                /// false, the checkbox and the window are both left untouched.
                /// </summary>
                private void ExecuteShowResultSummaryforThisDAcommand()
                {
                        if (ServiceLocator.ApplicationService.AddResultsCounter())
                        {
                                // Clears the ShowSummaryTableForThisDA checkbox before the window
                                // opens, so it does not stay checked once the summary is shown.
                                this.View.ShowSummaryTableForThisDA.IsChecked = false;
                                // A current design assumption is needed here, because its Name
                                // goes into the window title.
                                DesignAssumption currentDA = ServiceLocator.ApplicationService.CurrentDesignAssumption;
                                // The header and warning lists from SummaryService are passed to
                                // the window along with the summary text.
                                var header = ServiceLocator.SummaryService.GetHeaderList();
                                var warnings = ServiceLocator.SummaryService.GetWarningList();
                                // The summary text is built for Stage.Parent under the current
                                // design assumption, and the title wraps that assumption's name in
                                // angle brackets.
                                GenericTextWindowBox.ShowDialog($"Summary for DA <{currentDA.Name}>", ServiceLocator.SummaryService.GetSummaryText(Stage.Parent, currentDA), true, header, warnings);
                        }
                }

    }
}
