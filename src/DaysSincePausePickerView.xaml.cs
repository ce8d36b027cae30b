/*
 * Builds a picker of answers to how many days ago a pause was made, and maps the chosen label back
 * to a number. FillDaysSincePauseCombo fills the picker items and a label-to-number dictionary in
 * the same order, so it must run before any selection is read. The selection handler and
 * DaysSincePause both find the number through the selected label's text. Negative numbers mark
 * answers that are not a day, and DidMakePause treats these as no pause.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Ralsarex.ZalviDex.Services;

namespace Ralsarex.ZalviDex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DaysSincePausePickerView : ContentView
    {
        /// <summary>
        /// Negated, this is the value of the "Select" placeholder; as a positive number it is the
        /// first day count in the loop, because 1 and 2 are taken by Today and Yesterday.
        /// </summary>
        private const int NOTHING_SELECTED = 3;

        public DaysSincePausePickerView()
        {
            InitializeComponent();
            HasNeverPauseOption = true;
            LimitDaysToCycleStart = false;
        }

        public bool LimitDaysToCycleStart
        {
            get;
            set;
        }

        public bool HasRemovePauseOption
        {
            get;
            set;
        }

        public bool HasNeverPauseOption
        {
            get;
            set;
        }

        /// <summary>
        /// Keys are the displayed labels, so every label added must be distinct or Add throws.
        /// </summary>
        private Dictionary<string, int> _daysSincePauseList = new Dictionary<string, int>();
        public void FillDaysSincePauseCombo()
        {
            // This bounds the day entries when LimitDaysToCycleStart is off; when it is on, the
            // value is replaced by the days elapsed since a cycle date.
            int daysElapsedSinceStart = 119;

            _daysSincePauseList.Clear();
            daysSincePausePicker.Items.Clear();

            if (LimitDaysToCycleStart)
            {
                PillDay startDate = CycleService.Instance.GetStartBeforeLastPause();

                if (startDate != null)
                {
                    DateTime startDateAfterBreak = startDate.Date.AddDays(24);
                    daysElapsedSinceStart = CalendarService.Today.Subtract(startDateAfterBreak).Days;
                }
                else
                {
                    PillDay firstMenstrationDayCycleData = CycleService.Instance.GetOldestPill();
                    daysElapsedSinceStart = CalendarService.Today.Subtract(firstMenstrationDayCycleData.Date).Days;
                }
            }

            _daysSincePauseList.Add(Ralsarex.ZalviDex.Resources.Select, -NOTHING_SELECTED);
            daysSincePausePicker.Items.Add(Ralsarex.ZalviDex.Resources.Select);

            if (HasNeverPauseOption)
            {
                _daysSincePauseList.Add(Ralsarex.ZalviDex.Resources.IhaveNeverMadePause, -1);
                daysSincePausePicker.Items.Add(Ralsarex.ZalviDex.Resources.IhaveNeverMadePause);
            }

            if (HasRemovePauseOption)
            {
                _daysSincePauseList.Add(Ralsarex.ZalviDex.Resources.RemoveLastPause, -1);
                daysSincePausePicker.Items.Add(Ralsarex.ZalviDex.Resources.RemoveLastPause);
            }
            if (!LimitDaysToCycleStart)
            {
                _daysSincePauseList.Add(Ralsarex.ZalviDex.Resources.IdontKnow, -2);
                daysSincePausePicker.Items.Add(Ralsarex.ZalviDex.Resources.IdontKnow);
            }

            // A negative count adds no day entries at all.
            if (daysElapsedSinceStart >= 0)
            {
                _daysSincePauseList.Add(Ralsarex.ZalviDex.Resources.Today, 1);
                daysSincePausePicker.Items.Add(Ralsarex.ZalviDex.Resources.Today);
            }

            if (daysElapsedSinceStart >= 1)
            {
                _daysSincePauseList.Add(Ralsarex.ZalviDex.Resources.Yesterday, 2);
                daysSincePausePicker.Items.Add(Ralsarex.ZalviDex.Resources.Yesterday);
            }

            // Each entry's value equals its day count, and the last one is daysElapsedSinceStart +
            // 1; for example, a count of 3 gives Today (1), Yesterday (2), and entries for 3 and 4
            // days ago.
            for (int i = NOTHING_SELECTED; i <= (daysElapsedSinceStart + 1); i++)
            {
                string text = String.Format(Ralsarex.ZalviDex.Resources.N_days_ago, i);

                _daysSincePauseList.Add(text, i);
                daysSincePausePicker.Items.Add(text);
            }

            // Index 0 is the placeholder, so IsSelected stays false until the user picks an
            // answer.
            daysSincePausePicker.SelectedIndex = 0;
            daysSincePausePicker.SelectedIndexChanged += DaysSincePausePicker_SelectedIndexChanged;
        }

        public Picker Picker
        {
            get { return daysSincePausePicker; }
        }

        public bool DidMakePause
        {
            get;
            private set;
        }

        private void DaysSincePausePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!IsSelected)
                return;

            // True only for day entries, whose values are 1 or more; the -1 and -2 answers give
            // false, and the placeholder leaves the previous value unchanged.
            DidMakePause = DaysSincePause >= 0;
        }

        public bool IsSelected
        {
            get { return daysSincePausePicker.SelectedIndex > 0; }
        }

        public int DaysSincePause
        {
            // This needs a valid SelectedIndex; at index 0 it returns -NOTHING_SELECTED.
            get { return _daysSincePauseList[daysSincePausePicker.Items[daysSincePausePicker.SelectedIndex]]; }
        }
    }
}
