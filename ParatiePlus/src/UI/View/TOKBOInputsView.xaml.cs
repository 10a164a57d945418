/*
 * Drives a pair of calendars that pick a start day and an end day, where neither day is after
 * today and the end is at most 30 days after the start, then hands the range to the view model to
 * build telemetry JSON and open a graph. The left calendar sets the start. A change there, a
 * right-calendar pick or a preset button each recomputes the cap as the earlier of start plus 30
 * days and today. Each then fences the right calendar with display bounds and blackouts, writes
 * both selections through SetRange, and refreshes the text fields and month arrows. Writing a
 * selection in code raises the same SelectedDatesChanged handlers, so each such write sets
 * _isSyncing and the handlers return early. The right calendar's arrows are found only once the
 * window has loaded; before that, arrow updates do nothing.
 */
using ParatiePlus.TransferObject;
using ParatiePlus.UI.ViewModel;
using System;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace ParatiePlus.UI.View
{
	public partial class TOKBOInputsView : Window
	{
		/// <summary>
		/// This is the invariant culture, so the yyyy-MM-dd texts and day count
		/// never vary with the user's regional settings.
		/// </summary>
		private static readonly CultureInfo FixedCulture = CultureInfo.InvariantCulture;

		/// <summary>
		/// Month arrows taken from the right calendar's template in
		/// HookRightCalendarNavigationButtons. They stay null until the window has loaded or if the
		/// template lacks them, and arrow updates are then skipped.
		/// </summary>
		private Button _rightPrevButton;
		private Button _rightNextButton;

		/// <summary>
		/// Longest allowed span in days from start to end, and also the length used by the 30-day
		/// preset.
		/// </summary>
		private const int MaxRangeDays = 30;
		/// <summary>
		/// Length of the last preset chosen, which a later start change reuses for the default end.
		/// A manual end pick resets it to null, so the full cap applies again.
		/// </summary>
		private int? _activePresetDays;
		/// <summary>
		/// True while code writes calendar selections or limits, so the selection and display
		/// handlers ignore the events those writes raise.
		/// </summary>
		private bool _isSyncing = false;

		private static DateTime TodayDate => DateTime.Today;

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// Done on Loaded because the calendar's visual template may not exist yet in the
			// constructor.
			HookRightCalendarNavigationButtons();
		}

		public TOKBOInputsView(TieBackTO tieBackTO)
        {
            InitializeComponent();
            DataContext = new TOKBOInputsViewModel(tieBackTO);

			// Neither calendar can display days after today.
			LeftCalendar.DisplayDateEnd = TodayDate;
			RightCalendar.DisplayDateEnd = TodayDate;

			ClearRightCalendarLimits();

			// The selection is cleared under the sync guard, so no handler runs before setup ends.
			// With no start, the presets and OK stay disabled.
			try
			{
				_isSyncing = true;
				LeftCalendar.SelectedDate = null;
				RightCalendar.SelectedDate = null;
			}
			finally
			{
				_isSyncing = false;
			}

			Preset7Btn.IsEnabled = false;
			Preset30Btn.IsEnabled = false;
			OkBtn.IsEnabled = false;

			RefreshDateTexts();

			// Disabilita il doppio click sui giorni visualizzati
			LeftCalendar.PreviewMouseDoubleClick += Calendar_DayButtonDoubleClick;
			RightCalendar.PreviewMouseDoubleClick += Calendar_DayButtonDoubleClick;
		}

		public void ConfigureSubstructure(string substructureId)
		{
		}

		/// <summary>
		/// Depth-first walk of the visual tree that returns the first descendant of type T, testing
		/// each child before descending into it. It returns null for a null parent or when nothing
		/// matches.
		/// </summary>
		private static T FindChild<T>(DependencyObject parent) where T : DependencyObject
		{
			if (parent == null)
			{
				return null;
			}

			int childCount = VisualTreeHelper.GetChildrenCount(parent);

			for (int i = 0; i < childCount; i++)
			{
				DependencyObject child = VisualTreeHelper.GetChild(parent, i);

				if (child is T typedChild)
				{
					return typedChild;
				}

				T result = FindChild<T>(child);

				if (result != null)
				{
					return result;
				}
			}

			return null;
		}

		private void HookRightCalendarNavigationButtons()
		{
			// Forces the template to build so the CalendarItem and its named arrow parts can be
			// found.
			RightCalendar.ApplyTemplate();

			CalendarItem item = FindChild<CalendarItem>(RightCalendar);

			if (item == null)
				return;

			_rightPrevButton =
				item.Template.FindName("PART_PreviousButton", item) as Button;

			_rightNextButton =
				item.Template.FindName("PART_NextButton", item) as Button;

			UpdateRightCalendarNavigationButtons();
		}

		/// <summary>
		/// Enables each arrow only while the displayed month lies strictly inside the months from
		/// start to the capped end. Example: start on the 20th, today 40 days later; the cap falls
		/// in the next month, so on the start month only Next is enabled and on the next month only
		/// Previous.
		/// </summary>
		private void UpdateRightCalendarNavigationButtons()
		{
			if (_rightPrevButton == null ||
				_rightNextButton == null)
			{
				return;
			}

			if (!LeftCalendar.SelectedDate.HasValue)
			{
				_rightPrevButton.IsEnabled = false;
				_rightNextButton.IsEnabled = false;
				return;
			}

			DateTime start = LeftCalendar.SelectedDate.Value.Date;

			// A start after today is pulled back to today, and every handler below repeats this
			// clamp.
			if (start > TodayDate)
			{
				start = TodayDate;
			}

			// The cap is the earlier of start plus MaxRangeDays and today.
			DateTime maxEnd = start.AddDays(MaxRangeDays).Date;

			if (maxEnd > TodayDate)
			{
				maxEnd = TodayDate;
			}

			DateTime minMonth =
				new DateTime(
					start.Year,
					start.Month,
					1);

			DateTime maxMonth =
				new DateTime(
					maxEnd.Year,
					maxEnd.Month,
					1);

			// Months are compared by their first day, so the day part of DisplayDate has no
			// effect.
			DateTime display =
				new DateTime(
					RightCalendar.DisplayDate.Year,
					RightCalendar.DisplayDate.Month,
					1);

			_rightPrevButton.IsEnabled = display > minMonth;
			_rightNextButton.IsEnabled = display < maxMonth;
		}

		/// <summary>
		/// Queued at Input priority so it runs after the current click has been processed, then
		/// releases whatever element still holds mouse capture.
		/// </summary>
		private void ReleaseCalendarMouseCapture()
		{
			Dispatcher.BeginInvoke(new Action(() =>
			{
				if (Mouse.Captured != null)
				{
					Mouse.Capture(null);
				}
			}), System.Windows.Threading.DispatcherPriority.Input);
		}

		/// <summary>
		/// Locks the calendars and buttons and shows the overlay while busy. On release, OK and
		/// Cancel come back, and the presets return only if a start is selected.
		/// </summary>
		private void SetBusy(bool busy)
		{
			LeftCalendar.IsEnabled = !busy;
			RightCalendar.IsEnabled = !busy;
			OkBtn.IsEnabled = !busy;
			CancelBtn.IsEnabled = !busy;

			Preset7Btn.IsEnabled = !busy && LeftCalendar.SelectedDate.HasValue;
			Preset30Btn.IsEnabled = !busy && LeftCalendar.SelectedDate.HasValue;

			BusyOverlay.Visibility = busy ? Visibility.Visible : Visibility.Collapsed;
		}

		/// <summary>
		/// Start changed: recompute the cap and default end, fence the right calendar, select both
		/// ends and page to the end's month. An empty start instead disables presets and OK and
		/// resets the right calendar.
		/// </summary>
		private void LeftCalendar_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
		{
			if (_isSyncing)
				return;

			if (!LeftCalendar.SelectedDate.HasValue)
			{
				Preset7Btn.IsEnabled = false;
				Preset30Btn.IsEnabled = false;
				OkBtn.IsEnabled = false;

				ClearRightCalendarLimits();
				RefreshDateTexts();
				UpdateRightCalendarNavigationButtons();
				ReleaseCalendarMouseCapture();

				return;
			}

			DateTime start = LeftCalendar.SelectedDate.Value.Date;

			if (start > TodayDate)
			{
				start = TodayDate;
			}

			Preset7Btn.IsEnabled = true;
			Preset30Btn.IsEnabled = true;

			// The default span is the last preset, or the full 30 days when none is active.
			// Example: after preset 7, a start moved to 3 days before today gives start+7 past the
			// cap, so the end becomes today, a 3-day range.
			int targetDays = _activePresetDays ?? MaxRangeDays;

			if (targetDays > MaxRangeDays)
			{
				targetDays = MaxRangeDays;
			}

			DateTime maxEnd = start.AddDays(MaxRangeDays).Date;

			if (maxEnd > TodayDate)
			{
				maxEnd = TodayDate;
			}

			DateTime defaultEnd = start.AddDays(targetDays).Date;

			if (defaultEnd > maxEnd)
			{
				defaultEnd = maxEnd;
			}

			// Guard that keeps the range from ever being reversed.
			if (defaultEnd < start)
			{
				defaultEnd = start;
			}

			// The limits go first so the end that SetRange selects lies inside the new display
			// bounds.
			ApplyRightCalendarLimits(start, maxEnd);
			SetRange(start, defaultEnd);

			RightCalendar.DisplayDate =
				new DateTime(
					defaultEnd.Year,
					defaultEnd.Month,
					1);

			OkBtn.IsEnabled = true;
			RefreshDateTexts();
			UpdateRightCalendarNavigationButtons();
			ReleaseCalendarMouseCapture();
		}

		/// <summary>
		/// Manual end pick: the chosen day is clamped into the span from start to cap, both ends
		/// are reselected with the fences rebuilt, and the preset is forgotten.
		/// </summary>
		private void RightCalendar_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
		{
			if (_isSyncing)
				return;

			if (!RightCalendar.SelectedDate.HasValue)
				return;

			if (!LeftCalendar.SelectedDate.HasValue)
				return;

			DateTime start = LeftCalendar.SelectedDate.Value.Date;

			if (start > TodayDate)
			{
				start = TodayDate;
			}

			DateTime maxEnd = start.AddDays(MaxRangeDays).Date;

			if (maxEnd > TodayDate)
			{
				maxEnd = TodayDate;
			}

			DateTime end = RightCalendar.SelectedDate.Value.Date;

			if (end > maxEnd)
			{
				end = maxEnd;
			}

			if (end > TodayDate)
			{
				end = TodayDate;
			}

			if (end < start)
			{
				end = start;
			}

			_activePresetDays = null;

			ApplyRightCalendarLimits(start, maxEnd);
			SetRange(start, end);

			RightCalendar.DisplayDate =
				new DateTime(
					end.Year,
					end.Month,
					1);

			RefreshDateTexts();
			UpdateRightCalendarNavigationButtons();
			ReleaseCalendarMouseCapture();
		}
		/// <summary>
		/// Paging the right calendar only refreshes the arrows; DisplayDate writes made under the
		/// guard are ignored.
		/// </summary>
		private void RightCalendar_DisplayDateChanged(object sender, CalendarDateChangedEventArgs e)
		{
			if (_isSyncing)
				return;

			UpdateRightCalendarNavigationButtons();
		}

		private void Preset7Days_Click(object sender, RoutedEventArgs e)
		{
			ApplyPreset(7);
		}

		private void Preset30Days_Click(object sender, RoutedEventArgs e)
		{
			ApplyPreset(MaxRangeDays);
		}

		/// <summary>
		/// Sets the end to start plus days, capped at the earlier of start+30 and today, and
		/// remembers the length for later start changes. Example: 7 with a start 10 days ago gives
		/// a 7-day range; with a start 2 days ago the end is today, giving 2 days.
		/// </summary>
		private void ApplyPreset(int days)
		{
			if (!LeftCalendar.SelectedDate.HasValue)
				return;

			if (days > MaxRangeDays)
			{
				days = MaxRangeDays;
			}

			_activePresetDays = days;

			DateTime start = LeftCalendar.SelectedDate.Value.Date;

			if (start > TodayDate)
			{
				start = TodayDate;
			}

			DateTime maxEnd = start.AddDays(MaxRangeDays).Date;

			if (maxEnd > TodayDate)
			{
				maxEnd = TodayDate;
			}

			DateTime defaultEnd = start.AddDays(days).Date;

			if (defaultEnd > maxEnd)
			{
				defaultEnd = maxEnd;
			}

			if (defaultEnd < start)
			{
				defaultEnd = start;
			}

			ApplyRightCalendarLimits(start, maxEnd);
			SetRange(start, defaultEnd);

			RightCalendar.DisplayDate =
				new DateTime(
					defaultEnd.Year,
					defaultEnd.Month,
					1);

			RefreshDateTexts();
			UpdateRightCalendarNavigationButtons();
		}

		/// <summary>
		/// Recomputes the clamped range as the other handlers do, then requests the telemetry JSON
		/// with the window locked. Empty JSON or a failed graph open shows a warning and keeps the
		/// dialog open. Success sets DialogResult to true and closes, while an exception unlocks
		/// the window and shows its full text.
		/// </summary>
		private async void Ok_Click(object sender, RoutedEventArgs e)
		{
			if (!(DataContext is TOKBOInputsViewModel vm))
				return;

			if (!LeftCalendar.SelectedDate.HasValue)
			{
				MessageBox.Show(
					"Seleziona una data di inizio.",
					"Avviso",
					MessageBoxButton.OK,
					MessageBoxImage.Warning);

				return;
			}

			DateTime start = LeftCalendar.SelectedDate.Value.Date;

			if (start > TodayDate)
			{
				start = TodayDate;
			}

			DateTime maxEnd = start.AddDays(MaxRangeDays).Date;

			if (maxEnd > TodayDate)
			{
				maxEnd = TodayDate;
			}

			// With no end picked, the widest allowed range is used.
			DateTime end = (RightCalendar.SelectedDate ?? maxEnd).Date;

			if (end > maxEnd)
			{
				end = maxEnd;
			}

			if (end > TodayDate)
			{
				end = TodayDate;
			}

			if (end < start)
			{
				end = start;
			}

			SetRange(start, end);

			SetBusy(true);

			try
			{
				string jsonResult =
					await vm.PrepareTelemetryJsonAsync(start, end);

				// Unlocks before any message box, so the window is usable whatever follows.
				SetBusy(false);

				if (string.IsNullOrWhiteSpace(jsonResult))
				{
					MessageBox.Show(
						"Non è stato possibile preparare la telemetria TOKBO.",
						"TOKBO",
						MessageBoxButton.OK,
						MessageBoxImage.Warning);

					return;
				}

				if (!vm.OpenGraph(jsonResult, this))
				{
					MessageBox.Show(
						"Non è stato possibile aprire il grafico TOKBO.",
						"TOKBO",
						MessageBoxButton.OK,
						MessageBoxImage.Warning);

					return;
				}

				DialogResult = true;
				Close();
			}
			catch (Exception ex)
			{
				SetBusy(false);

				MessageBox.Show(
					ex.ToString(),
					"Tokbo Telemetry Error",
					MessageBoxButton.OK,
					MessageBoxImage.Error);
			}
		}

		private void Cancel_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Evita crash se end < from (succede spesso in navigazione), 
		/// e tronca il giorno per evitare fuori-range.
		/// </summary>
		private static void AddBlackoutSafe(System.Windows.Controls.Calendar cal, DateTime from, DateTime to)
		{
			from = from.Date;
			to = to.Date;

			if (to < from)
				return; // range invalido => non aggiungo blackout

			cal.BlackoutDates.Add(new CalendarDateRange(from, to));
		}

		/// <summary>
		/// Returns the right calendar to its open state: no selection, no blackouts, no lower
		/// display bound and an upper bound of today. This runs under the guard, so clearing the
		/// selection triggers no handler.
		/// </summary>
		private void ClearRightCalendarLimits()
		{
			try
			{
				_isSyncing = true;

				RightCalendar.SelectedDate = null;
				RightCalendar.BlackoutDates.Clear();

				RightCalendar.DisplayDateStart = null;
				RightCalendar.DisplayDateEnd = TodayDate;
			}
			finally
			{
				_isSyncing = false;
			}

			UpdateRightCalendarNavigationButtons();
		}

		/// <summary>
		/// Confines the right calendar to the days from start to maxEnd and puts back a still-valid
		/// earlier selection. Example: start on the 20th and maxEnd on the 5th of the next month;
		/// the display spans both months, with the 1st to 19th and the 6th to month end blacked
		/// out.
		/// </summary>
		private void ApplyRightCalendarLimits(DateTime start, DateTime maxEnd)
		{
			start = start.Date;
			maxEnd = maxEnd.Date;

			// Arguments given in the wrong order are swapped into order.
			if (maxEnd < start)
			{
				var tmp = maxEnd;
				maxEnd = start;
				start = tmp;
			}

			DateTime displayStart = new DateTime(start.Year, start.Month, 1);

			DateTime? selectedBefore = RightCalendar.SelectedDate;

			// Se la selezione è fuori range, va ripulita prima di impostare limiti/blackout
			if (selectedBefore.HasValue &&
				(selectedBefore.Value.Date < start || selectedBefore.Value.Date > maxEnd))
			{
				selectedBefore = null;
			}

			try
			{
				_isSyncing = true;

				// The selection is cleared first because the WPF Calendar rejects a blackout range
				// that covers the selected day.
				RightCalendar.SelectedDate = null;
				RightCalendar.BlackoutDates.Clear();

				RightCalendar.DisplayDateStart = displayStart;
				RightCalendar.DisplayDateEnd = maxEnd;

				// Blackout prima di start (nel mese del range)
				if (start > displayStart)
				{
					AddBlackoutSafe(RightCalendar,
						displayStart,
						start.AddDays(-1));
				}

				// Blackout dopo maxEnd (nel mese di maxEnd, fino a fine mese come prima)
				DateTime endOfMonth = new DateTime(
					maxEnd.Year,
					maxEnd.Month,
					DateTime.DaysInMonth(maxEnd.Year, maxEnd.Month));

				if (maxEnd < endOfMonth)
				{
					AddBlackoutSafe(RightCalendar,
						maxEnd.AddDays(1),
						endOfMonth);
				}

				// Ripristino selezione valida (se c'era)
				if (selectedBefore.HasValue)
				{
					RightCalendar.SelectedDate = selectedBefore.Value.Date;
				}

				// Mantieni la pagina visualizzata coerente col range (evita “DisplayDate invalid”)
				if (RightCalendar.DisplayDate < displayStart || RightCalendar.DisplayDate > maxEnd)
				{
					RightCalendar.DisplayDate = new DateTime(start.Year, start.Month, 1);
				}
			}
			finally
			{
				_isSyncing = false;
			}
		}

		/// <summary>
		/// Writes both selections under the guard, so neither handler fires. An end before start
		/// becomes start.
		/// </summary>
		private void SetRange(DateTime start, DateTime end)
		{
			start = start.Date;
			end = end.Date;

			if (end < start)
				end = start;

			try
			{
				_isSyncing = true;

				LeftCalendar.SelectedDate = start;

				RightCalendar.SelectedDate = null;
				RightCalendar.SelectedDate = end;
			}
			finally
			{
				_isSyncing = false;
			}
		}

		/// <summary>
		/// Fills the From, To and day-count fields, looked up by name so any missing field is
		/// skipped. SetCurrentValue leaves bindings on them intact. The count is end minus start,
		/// so a same-day range shows 0 and start+7 shows 7.
		/// </summary>
		private void RefreshDateTexts()
		{
			TextBox fromText = FindName("FromText") as TextBox;
			TextBox toText = FindName("ToText") as TextBox;
			TextBlock daysText = FindName("DaysText") as TextBlock;

			if (!LeftCalendar.SelectedDate.HasValue)
			{
				fromText?.SetCurrentValue(TextBox.TextProperty, "");
				toText?.SetCurrentValue(TextBox.TextProperty, "");
				daysText?.SetCurrentValue(TextBlock.TextProperty, "");
				return;
			}

			DateTime start = LeftCalendar.SelectedDate.Value.Date;
			// With no end picked, the end reads as the start.
			DateTime end = (RightCalendar.SelectedDate ?? start).Date;

			if (end < start)
				end = start;

			fromText?.SetCurrentValue(TextBox.TextProperty, start.ToString("yyyy-MM-dd", FixedCulture));
			toText?.SetCurrentValue(TextBox.TextProperty, end.ToString("yyyy-MM-dd", FixedCulture));

			int days = (end - start).Days;
			daysText?.SetCurrentValue(TextBlock.TextProperty, days.ToString(FixedCulture));
		}

		private void Calendar_DayButtonDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// Every double click on either calendar is marked handled here, so it goes no further.
			e.Handled = true;
		}
	}
}
