/*
 * A modal dialog for picking a date range: the start comes from the left calendar and the end from
 * the right one, at most 30 days after the start and never after today. Selecting a start,
 * selecting an end and each preset button all recompute the start, maxEnd and end with the same
 * clamping. They then call ApplyRightCalendarLimits to restrict and black out the right calendar,
 * and SetRange to write both selections. Programmatic writes are wrapped in _isSyncing so the
 * change handlers ignore them. OK passes the range to the injected async check and closes with
 * DialogResult true only when it returns true.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using WpfCalendar = System.Windows.Controls.Calendar;



namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Interaction logic for TokboDateRangeDialog.xaml
    /// </summary>
    public partial class TokboDateRangeDialog : Window
    {
        /// <summary>
        /// These start as today, follow every SetRange call, and are set once more after a
        /// successful OK check.
        /// </summary>
        public DateTime FromDate { get; private set; }
        public DateTime ToDate { get; private set; }

        /// <summary>
        /// These are the right calendar's header arrows, found in its template after Loaded; until
        /// then they are null and UpdateRightCalendarNavigationButtons does nothing.
        /// </summary>
        private System.Windows.Controls.Button _rightPrevButton;
        private System.Windows.Controls.Button _rightNextButton;

        /// <summary>
        /// This is the check supplied to the constructor; it receives the start and end, and true
        /// means the dialog may close.
        /// </summary>
        private readonly Func<DateTime, DateTime, Task<bool>> _runAsync;
        /// <summary>
        /// This holds the length of the last preset (7 or 30). It is null before any preset and
        /// after a manual end selection, in which case a new start falls back to 30 days.
        /// </summary>
        private int? _activePresetDays;
        /// <summary>
        /// This is set around programmatic calendar changes so the selection and display-date
        /// handlers return at once instead of reacting to their own writes.
        /// </summary>
        private bool _isSyncing = false;

        /// <summary>
        /// The end may be start plus 30 days, so a full range spans 31 calendar days and the day
        /// count shows 30.
        /// </summary>
        private const int MaxRangeDays = 30;
        /// <summary>
        /// The invariant culture is used for the yyyy-MM-dd texts and the day count.
        /// </summary>
        private static readonly System.Globalization.CultureInfo ItCulture =
            System.Globalization.CultureInfo.InvariantCulture;

        /// <summary>
        /// This is read again on every access rather than stored.
        /// </summary>
        private static DateTime TodayDate => DateTime.Today;

        /// <summary>
        /// Depth-first search that returns the first descendant of type T, checking each child
        /// before its subtree; the parent itself is not tested, and null is returned when nothing
        /// matches.
        /// </summary>
        private static T FindChild<T>(DependencyObject parent) where T : DependencyObject
        {
            if (parent == null)
                return null;

            int childCount = VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i < childCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);

                if (child is T typedChild)
                    return typedChild;

                T foundChild = FindChild<T>(child);
                if (foundChild != null)
                    return foundChild;
            }

            return null;
        }

        // Hooks the right calendar's header arrow buttons.
        // They are lazy-enabled/disabled so the user cannot move outside
        // the selected 30-day end window.
        private void HookRightCalendarNavigationButtons()
        {
            // The template is applied first so that the CalendarItem and its header buttons exist
            // in the visual tree.
            RightCalendar.ApplyTemplate();

            CalendarItem calendarItem =
                FindChild<CalendarItem>(RightCalendar);

            if (calendarItem == null)
                return;

            // PART_PreviousButton and PART_NextButton are the template part names of the
            // CalendarItem's arrows.
            _rightPrevButton =
                calendarItem.Template.FindName("PART_PreviousButton", calendarItem) as System.Windows.Controls.Button;

            _rightNextButton =
                calendarItem.Template.FindName("PART_NextButton", calendarItem) as System.Windows.Controls.Button;

            UpdateRightCalendarNavigationButtons();
        }

        // The right calendar can only move horizontally inside the allowed end window:
        // first day = selectedStart, last day = min(selectedStart + 30 days, today).
        private void UpdateRightCalendarNavigationButtons()
        {
            if (_rightPrevButton == null || _rightNextButton == null)
                return;

            // Without a start there is no window to move in, so both arrows are disabled.
            if (!LeftCalendar.SelectedDate.HasValue)
            {
                _rightPrevButton.IsEnabled = false;
                _rightNextButton.IsEnabled = false;
                return;
            }

            DateTime start = LeftCalendar.SelectedDate.Value.Date;

            if (start > TodayDate)
                start = TodayDate;

            DateTime maxEnd =
                start.AddDays(MaxRangeDays).Date;

            if (maxEnd > TodayDate)
                maxEnd = TodayDate;

            // Months are compared by their first day. For example, if the start is on the 20th and
            // maxEnd falls in the next month, Prev is off and Next is on while the start's month
            // is shown.
            DateTime firstMonth =
                new DateTime(start.Year, start.Month, 1);

            DateTime lastMonth =
                new DateTime(maxEnd.Year, maxEnd.Month, 1);

            DateTime currentMonth =
                new DateTime(RightCalendar.DisplayDate.Year, RightCalendar.DisplayDate.Month, 1);

            _rightPrevButton.IsEnabled = currentMonth > firstMonth;
            _rightNextButton.IsEnabled = currentMonth < lastMonth;
        }

        // After mouse up, remove the calendar's strong mouse capture so
        // WPF cannot continue dragging the selected range with the mouse.
        // It does not resize the user's window; it only releases the capture.
        private void ReleaseCalendarMouseCapture()
        {
            // The release is queued at Input priority so it runs after the calendar has handled
            // the current click, and it then drops whatever still holds the mouse.
            Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    if (Mouse.Captured != null)
                        Mouse.Capture(null);
                }),
                System.Windows.Threading.DispatcherPriority.Input);
        }

        public TokboDateRangeDialog(Func<DateTime, DateTime, Task<bool>> runAsync)
        {
            InitializeComponent();

            _runAsync = runAsync;

            // No day after today can be shown on either calendar.
            LeftCalendar.DisplayDateEnd = TodayDate;
            RightCalendar.DisplayDateEnd = TodayDate;
            ClearRightCalendarLimits();

            FromDate = TodayDate;
            ToDate = TodayDate;

            // Both selections are cleared under _isSyncing so the handlers stay silent; the dialog
            // opens with nothing selected and with the presets and OK disabled until a start is
            // picked.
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
            LeftCalendar.PreviewMouseDoubleClick += Calendar_DayButtonDoubleClick;
            RightCalendar.PreviewMouseDoubleClick += Calendar_DayButtonDoubleClick;
            // The arrow buttons can only be found once the template's visual tree exists, which is
            // after Loaded.
            Loaded += (_, __) => HookRightCalendarNavigationButtons();
        }

        // Left calendar selects the start date. The right selectable end is limited
        // to start + 30 days, or to today for shorter dates near today.
        private void LeftCalendar_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_isSyncing)
                return;

            // Clearing the start resets the right calendar, the texts and the arrows, and disables
            // everything that needs a start.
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
                start = TodayDate;

            Preset7Btn.IsEnabled = true;
            Preset30Btn.IsEnabled = true;

            // The last preset length is kept for a new start; for example, after the 7-day preset,
            // a new start gets start plus 7 as its end if that is not past maxEnd.
            int presetDays = _activePresetDays ?? MaxRangeDays;

            if (presetDays > MaxRangeDays)
                presetDays = MaxRangeDays;

            DateTime maxEnd =
                start.AddDays(MaxRangeDays).Date;

            if (maxEnd > TodayDate)
                maxEnd = TodayDate;

            // Example: with the start 10 days before today and a length of 30, the end would fall
            // 20 days in the future, so it is clamped to maxEnd, which is today, giving a 10-day
            // range.
            DateTime end = start.AddDays(presetDays).Date;

            if (end > maxEnd)
                end = maxEnd;

            if (end < start)
                end = start;

            // The limits are set before SetRange so that the end lies inside the right calendar's
            // allowed days when it is selected.
            ApplyRightCalendarLimits(start, maxEnd);
            SetRange(start, end);
            // The right calendar is moved to show the month of the new end.
            RightCalendar.DisplayDate = new DateTime(end.Year, end.Month, 1);

            OkBtn.IsEnabled = true;

            RefreshDateTexts();
            UpdateRightCalendarNavigationButtons();
            ReleaseCalendarMouseCapture();
        }

        // Right calendar only confirms the end date inside the allowed 30-day window.
        private void RightCalendar_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_isSyncing)
                return;

            // A cleared end, or an end without a start, is ignored.
            if (!RightCalendar.SelectedDate.HasValue)
                return;

            if (!LeftCalendar.SelectedDate.HasValue)
                return;

            DateTime start = LeftCalendar.SelectedDate.Value.Date;

            if (start > TodayDate)
                start = TodayDate;

            DateTime maxEnd =
                start.AddDays(MaxRangeDays).Date;

            if (maxEnd > TodayDate)
                maxEnd = TodayDate;

            // A picked end past start plus 30 days or past today is pulled back, and one before
            // the start is moved up to the start.
            DateTime end = RightCalendar.SelectedDate.Value.Date;

            if (end > maxEnd)
                end = maxEnd;

            if (end > TodayDate)
                end = TodayDate;

            if (end < start)
                end = start;

            // A manual end drops the preset, so the next start change uses the 30-day default.
            _activePresetDays = null;
            ApplyRightCalendarLimits(start, maxEnd);
            SetRange(start, end);

            RightCalendar.DisplayDate = new DateTime(end.Year, end.Month, 1);

            RefreshDateTexts();
            UpdateRightCalendarNavigationButtons();
            ReleaseCalendarMouseCapture();
        }

        // Preset button predetermined, fixed for 7
        private void Preset7Days_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!Preset7Btn.IsEnabled)
                return;

            // Any mouse capture, such as one left by a calendar, is released, and the press is
            // marked handled so the preset is applied on mouse down.
            Mouse.Capture(null);
            e.Handled = true;
            ApplyPreset(7);
        }

        // Preset button predetermined, fixed for 30
        private void Preset30Days_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!Preset30Btn.IsEnabled)
                return;

            Mouse.Capture(null);
            e.Handled = true;
            ApplyPreset(MaxRangeDays);
        }

        // Applies a preset with hard limits: max 30 days and no future dates.
        private void ApplyPreset(int days)
        {
            // Without a start a preset has nothing to measure from and does nothing.
            if (!LeftCalendar.SelectedDate.HasValue)
                return;

            if (days > MaxRangeDays)
                days = MaxRangeDays;

            // The length is remembered so that a later change of start keeps it.
            _activePresetDays = days;
            DateTime start = LeftCalendar.SelectedDate.Value.Date;

            if (start > TodayDate)
                start = TodayDate;

            DateTime maxEnd =
                start.AddDays(MaxRangeDays).Date;

            if (maxEnd > TodayDate)
                maxEnd = TodayDate;

            DateTime end = start.AddDays(days).Date;

            if (end > maxEnd)
                end = maxEnd;

            if (end < start)
                end = start;

            ApplyRightCalendarLimits(start, maxEnd);
            SetRange(start, end);

            RightCalendar.DisplayDate = new DateTime(end.Year, end.Month, 1);

            RefreshDateTexts();
            UpdateRightCalendarNavigationButtons();
        }

        // Checks API data availability before closing the dialog.
        private async void Ok_Click(object sender, RoutedEventArgs e)
        {
            // A message is shown if no start is selected.
            if (!LeftCalendar.SelectedDate.HasValue)
            {
                MessageBox.Show("Select a start date.");
                return;
            }

            DateTime from = LeftCalendar.SelectedDate.Value.Date;

            if (from > TodayDate)
                from = TodayDate;

            DateTime maxEnd =
                from.AddDays(MaxRangeDays).Date;

            if (maxEnd > TodayDate)
                maxEnd = TodayDate;

            // If no end is selected, the longest allowed end, maxEnd, is used.
            DateTime to =
                RightCalendar.SelectedDate?.Date ?? maxEnd;

            if (to > maxEnd)
                to = maxEnd;

            if (to > TodayDate)
                to = TodayDate;

            if (to < from)
                to = from;

            // The clamped range is written back to the calendars before the check runs.
            SetRange(from, to);

            // Input is disabled and the overlay shown while the check is awaited.
            SetBusy(true);

            try
            {
                // On true, the dialog closes without clearing the busy state; on false or an
                // exception, the controls are re-enabled and the dialog stays open.
                bool ok = await _runAsync(from, to);

                if (!ok)
                {
                    SetBusy(false);
                    MessageBox.Show("There are no available virtual bolts for this substructure.");
                    return;
                }

                FromDate = from;
                ToDate = to;
                DialogResult = true;
            }
            catch (Exception ex)
            {
                SetBusy(false);
                MessageBox.Show(ex.ToString(), "Tokbo Telemetry Error");
            }
        }
        // Cancel button closes the dialog without data change
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Unbusy re-enables OK and Cancel unconditionally, but the presets only when a start is
        /// selected.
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
        /// Both ends are cut to whole days, and an inverted range adds nothing.
        /// </summary>
        private static void AddBlackoutSafe(WpfCalendar cal, DateTime from, DateTime to)
        {
            from = from.Date;
            to = to.Date;

            if (to < from) return;

            cal.BlackoutDates.Add(new CalendarDateRange(from, to));
        }
        // Removes manual date limits from the right calendar.
        private void ClearRightCalendarLimits()
        {
            // The selection, blackouts and display start are removed under _isSyncing, leaving
            // only today as the last displayable day.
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
        /// The arrows change DisplayDate, so their enabled state is recomputed for the new month.
        /// </summary>
        private void RightCalendar_DisplayDateChanged(object sender, CalendarDateChangedEventArgs e)
        {
            if (_isSyncing)
                return;

            UpdateRightCalendarNavigationButtons();
        }

        // The right calendar can never select dates outside start..maxEnd.
        // Days outside start/maxEnd are explicitly greyed out and disabled.
        private void ApplyRightCalendarLimits(DateTime start, DateTime maxEnd)
        {
            start = start.Date;
            maxEnd = maxEnd.Date;

            // Reversed bounds are swapped so that start is not after maxEnd.
            if (maxEnd < start)
            {
                DateTime tmp = maxEnd;
                maxEnd = start;
                start = tmp;
            }

            DateTime firstMonth =
                new DateTime(start.Year, start.Month, 1);

            // A previous end is kept only if it still lies within start..maxEnd; it is reselected
            // after the limits change.
            DateTime? previousSelection = RightCalendar.SelectedDate;

            if (previousSelection.HasValue &&
                (previousSelection.Value.Date < start ||
                 previousSelection.Value.Date > maxEnd))
            {
                previousSelection = null;
            }

            try
            {
                _isSyncing = true;

                // The selection is cleared first so that the new blackouts and display range are
                // not set over a selected day.
                RightCalendar.SelectedDate = null;
                RightCalendar.BlackoutDates.Clear();
                // The calendar can show from the first day of the start's month up to maxEnd.
                RightCalendar.DisplayDateStart = firstMonth;
                RightCalendar.DisplayDateEnd = maxEnd;

                // Days of the start's month before the start are blacked out; for example, a start
                // on the 12th blacks out the 1st to the 11th.
                if (start > firstMonth)
                {
                    AddBlackoutSafe(
                        RightCalendar,
                        firstMonth,
                        start.AddDays(-1));
                }

                // Despite its name, this is the last day of maxEnd's month; the days after maxEnd
                // up to that day are blacked out.
                DateTime lastMonth =
                    new DateTime(maxEnd.Year, maxEnd.Month, DateTime.DaysInMonth(maxEnd.Year, maxEnd.Month));

                if (maxEnd < lastMonth)
                {
                    AddBlackoutSafe(
                        RightCalendar,
                        maxEnd.AddDays(1),
                        lastMonth);
                }

                if (previousSelection.HasValue)
                {
                    RightCalendar.SelectedDate =
                        previousSelection.Value.Date;
                }

                // If the shown month lies outside the window, the start's month is shown instead.
                if (RightCalendar.DisplayDate < firstMonth ||
                    RightCalendar.DisplayDate > maxEnd)
                {
                    RightCalendar.DisplayDate =
                        new DateTime(start.Year, start.Month, 1);
                }
            }
            finally
            {
                _isSyncing = false;
            }
        }

        private void SetRange(DateTime start, DateTime end)
        {
            start = start.Date;
            end = end.Date;

            if (end < start)
                end = start;

            // Both selections are written under _isSyncing, so the SelectedDatesChanged handlers
            // ignore them; FromDate and ToDate are updated afterwards.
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

            FromDate = start;
            ToDate = end;
        }

        private void RefreshDateTexts()
        {
            // The text elements are looked up by name, and any that are missing are skipped
            // through the null-conditional calls.
            var fromText = FindName("FromText") as TextBox;
            var toText = FindName("ToText") as TextBox;
            var daysText = FindName("DaysText") as TextBlock;

            if (!LeftCalendar.SelectedDate.HasValue)
            {
                fromText?.SetCurrentValue(TextBox.TextProperty, "");
                toText?.SetCurrentValue(TextBox.TextProperty, "");
                daysText?.SetCurrentValue(TextBlock.TextProperty, "");
                return;
            }

            DateTime start = LeftCalendar.SelectedDate.Value.Date;

            // Without an end, the start is used, so the day count is 0.
            DateTime end =
                RightCalendar.SelectedDate?.Date ?? start;

            if (end < start)
                end = start;

            fromText?.SetCurrentValue(TextBox.TextProperty, start.ToString("yyyy-MM-dd", ItCulture));
            toText?.SetCurrentValue(TextBox.TextProperty, end.ToString("yyyy-MM-dd", ItCulture));

            // The count is the difference in days, not the number of days in the range; the 7-day
            // preset shows 7.
            int days = (end - start).Days;
            daysText?.SetCurrentValue(TextBlock.TextProperty, days.ToString(ItCulture));
        }

        /// <summary>
        /// Double clicks on either calendar are marked handled during the preview, so the calendars
        /// do not act on them.
        /// </summary>
        private void Calendar_DayButtonDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
    }
}
