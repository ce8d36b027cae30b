/*
 * Shows a blister pack as a grid of pill cells, seven per row across four rows, with seven weekday
 * labels. Setting the Blister property drives everything: its change callback makes the view model
 * the binding context, rebuilds the pill cells and gives the view model a reference back to this
 * view. Each pill cell is bound to its PillDayViewModel and passes taps on to the blister's
 * PillTappedAction. The weekday labels start at the first pill's date and are shifted forward
 * while a pause is under way.
 */
using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Ralsarex.ZalviDex.ViewModels;
using Ralsarex.ZalviDex.Services;

namespace Ralsarex.ZalviDex
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class BlisterView : ContentView
    {
        /// <summary>
        /// Bindable property with a one-way binding and a null default; every change of value runs
        /// BlisterPropertyChanged.
        /// </summary>
        public static readonly BindableProperty BlisterProperty =
            BindableProperty.Create(
                nameof(Blister),
                typeof (BlisterViewModel),
                typeof (BlisterView),
                null,
                BindingMode.OneWay,
                null,
                BlisterPropertyChanged);

        public BlisterViewModel Blister
        {
            get => (BlisterViewModel) GetValue(BlisterProperty);
            set => SetValue(BlisterProperty, value);
        }

        /// <summary>
        /// The order matters: the binding context is set first, then BindPills reads Blister.Pills,
        /// and only then is the view model linked back to this view.
        /// </summary>
        private static void BlisterPropertyChanged
            (BindableObject obj, object oldValue, object newValue)
        {
            (obj as BlisterView).BindingContext = newValue;
            (obj as BlisterView).BindPills();

            (newValue as BlisterViewModel).View = obj as BlisterView;
        }

        public BlisterView ()
        {
            InitializeComponent ();

            CreateGrid();
        }

        /// <summary>
        /// Builds a fixed grid of 7 columns by 4 rows, which gives 28 cells with one column per
        /// weekday.
        /// </summary>
        void CreateGrid()
        {
            for (int i = 0; i < 7; i++)
            {
                ColumnDefinition column = new ColumnDefinition();
                grid.ColumnDefinitions.Add(column);
            }
            for (int i = 0; i < 4; i++)
            {
                RowDefinition row = new RowDefinition();
                grid.RowDefinitions.Add(row);
            }
        }

        /// <summary>
        /// Fills the grid row by row, with i as the column and j as the row. For example, the tenth
        /// pill (index 9) lands in column 2 of row 1.
        /// </summary>
        private void BindPills()
        {
            // The pills of a blister set before are removed first.
            grid.Children.Clear();
            int i = 0;
            int j = 0;
            foreach(PillDayViewModel pill in Blister.Pills)
            {
                var newPill = new PillView();
                pill.View = newPill;
                newPill.BindingContext = pill;

                TapGestureRecognizer tgr = new TapGestureRecognizer();
                tgr.Tapped += PillOnTapped;
                newPill.GestureRecognizers.Add(tgr);

                Grid.SetColumn(newPill, i);
                Grid.SetRow(newPill, j);
                grid.Children.Add(newPill);

                i++;
                if (i == 7 )
                {
                    i = 0;
                    j++;
                }

                newPill.ResetBlink();
            }

            RefreshWeekDaysLabels();
        }

        /// <summary>
        /// The sender is the PillView the recognizer was added to, and its binding context is the
        /// pill view model that BindPills set.
        /// </summary>
        private void PillOnTapped(object sender, EventArgs eventArgs)
        {
            var pill = sender as PillView;
            Blister.PillTappedAction.Invoke(pill.BindingContext as PillDayViewModel);
        }

        public void RefreshWeekDaysLabels()
        {
            DateTime firstDay = Blister.FirstPill.PillDay.Date;

            // Caso esteja no ultimo dia da pausa, as labels dos dias tem que ser atualizadas
            var lastPauseStartPillOfCurrentPackage = Blister.Pills
                .LastOrDefault(p => p.IsPauseStart);
            if (lastPauseStartPillOfCurrentPackage != null)
            {
                // This is the number of days since the pause started, minus one, kept within 0 to
                // 4. If the pause starts on the 1st and today is the 4th, the result is 2, so the
                // labels begin two days after the first pill. If today is the 20th, the result is
                // 18, which is clamped to 4.
                var actualPauseDay = (CalendarService.Today.Subtract(lastPauseStartPillOfCurrentPackage.PillDay.Date).Days) - 1;
                
                if (actualPauseDay > 4)
                    actualPauseDay = 4;
                
                if (actualPauseDay < 0)
                    actualPauseDay = 0;
                
                firstDay = firstDay.AddDays(actualPauseDay);
            }

            SetWeekDaysLabels(firstDay);
        }

        void SetWeekDaysLabels(DateTime firstDay)
        {
            lbl1.Text = GetDayLabel(firstDay);
            lbl2.Text = GetDayLabel(firstDay.AddDays(1));
            lbl3.Text = GetDayLabel(firstDay.AddDays(2));
            lbl4.Text = GetDayLabel(firstDay.AddDays(3));
            lbl5.Text = GetDayLabel(firstDay.AddDays(4));
            lbl6.Text = GetDayLabel(firstDay.AddDays(5));
            lbl7.Text = GetDayLabel(firstDay.AddDays(6));
        }

        /// <summary>
        /// Takes the Brazilian Portuguese day name, upper-cases it and keeps three letters, so
        /// Monday ("segunda-feira") becomes "SEG".
        /// </summary>
        private string GetDayLabel(DateTime day)
        {
            return new CultureInfo("pt-br").DateTimeFormat.GetDayName(day.DayOfWeek).ToUpper().Substring(0,3);
        }
    }
}
