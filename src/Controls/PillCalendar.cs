/*
 * Draws a month calendar of 42 day cells under a title row that holds the month name and previous
 * and next buttons. The six weeks begin on a Sunday, and each cell is coloured from a set of
 * bindable colour properties. The constructor builds the title and the 42 cells once. The first
 * LayoutChanged then applies the title colours, adds the week-day header and fills in dates and
 * status; later work only rewrites the existing cells. CurrentDate selects the month, and
 * GridStartDate turns it into the date of cell 0, which UpdateCalendarDates, UpdateCalendarStatus
 * and the DayTapCommand setter all share. Host code supplies per-day records through SetStatus and
 * date ranges through SetEvents, and the month buttons call OnMonthChanged so the host can reload
 * them.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace Ralsarex.ZalviDex.Controls
{ 

    /// <summary>
    /// A ContentView whose Content is a two-row grid, with the title on top and the calendar below.
    /// Cells are reused across months: navigation changes only their text, colours and tap
    /// parameters and never creates new ones.
    /// </summary>
    public class PillCalendar : Xamarin.Forms.ContentView
    {

        /// <summary>
        /// Every colour property here uses BindingMode.OneTime, so a binding supplies its value
        /// once. The title colours and WeekDayForeground are read only on the first layout, so
        /// later changes never reach the title or header views. The day colours are read again on
        /// each UpdateCalendarDates or UpdateCalendarStatus run.
        /// </summary>
        public static Xamarin.Forms.BindableProperty TitleBackgroundProperty = Xamarin.Forms.BindableProperty.Create(
              propertyName: "TitleBackground",
              returnType: typeof(Xamarin.Forms.Color),
              declaringType: typeof(PillCalendar),
              defaultValue: Xamarin.Forms.Color.Transparent,
              defaultBindingMode: Xamarin.Forms.BindingMode.OneTime);

        public static Xamarin.Forms.BindableProperty TitleForegroundProperty = Xamarin.Forms.BindableProperty.Create(
             propertyName: "TitleForeground",
             returnType: typeof(Xamarin.Forms.Color),
             declaringType: typeof(PillCalendar),
             defaultValue: Xamarin.Forms.Color.Transparent,
             defaultBindingMode: Xamarin.Forms.BindingMode.OneTime);

        /// <summary>
        /// Text colour for dates in leading and trailing cells that belong to the previous or next
        /// month; UpdateDate chooses it by comparing only the Month number.
        /// </summary>
        public static Xamarin.Forms.BindableProperty OutMonthDayForegroundProperty = Xamarin.Forms.BindableProperty.Create(
           propertyName: "OutMonthDayForeground",
           returnType: typeof(Xamarin.Forms.Color),
           declaringType: typeof(PillCalendar),
           defaultValue: Xamarin.Forms.Color.Gray,
           defaultBindingMode: Xamarin.Forms.BindingMode.OneTime);

        /// <summary>
        /// Border for every cell except the one showing today. CreateDateFrames uses the value
        /// present at construction, and UpdateCalendarDates reapplies the current value on each
        /// run.
        /// </summary>
        public static Xamarin.Forms.BindableProperty BorderColorProperty = Xamarin.Forms.BindableProperty.Create(
           propertyName: "BorderColor",
           returnType: typeof(Xamarin.Forms.Color),
           declaringType: typeof(PillCalendar),
           defaultValue: Xamarin.Forms.Color.Transparent,
           defaultBindingMode: Xamarin.Forms.BindingMode.OneTime);

        /// <summary>
        /// Used instead of BorderColor for the cell whose date equals DateTime.Today, whether that
        /// cell is inside the shown month or in a leading or trailing week.
        /// </summary>
        public static Xamarin.Forms.BindableProperty MarkedDayBorderProperty = Xamarin.Forms.BindableProperty.Create(
           propertyName: "MarkedDayBorder",
           returnType: typeof(Xamarin.Forms.Color),
           declaringType: typeof(PillCalendar),
           defaultValue: Xamarin.Forms.Color.Transparent,
           defaultBindingMode: Xamarin.Forms.BindingMode.OneTime);

        /// <summary>
        /// Background of a cell's inner grid when the day has a status record with any field other
        /// than None, or when the day falls inside an event range.
        /// </summary>
        public static Xamarin.Forms.BindableProperty MarkedDayBackgroundProperty = Xamarin.Forms.BindableProperty.Create(
        propertyName: "MarkedDayBackground",
        returnType: typeof(Xamarin.Forms.Color),
        declaringType: typeof(PillCalendar),
        defaultValue: Xamarin.Forms.Color.Transparent,
        defaultBindingMode: Xamarin.Forms.BindingMode.OneTime);

        /// <summary>
        /// Used in two places: as each cell's Frame background, set at construction and again on
        /// the first UpdateCalendarDates, and as the inner grid background that UpdateStatus
        /// restores on unmarked days.
        /// </summary>
        public static Xamarin.Forms.BindableProperty DayBackgroundProperty = Xamarin.Forms.BindableProperty.Create(
        propertyName: "DayBackground",
        returnType: typeof(Xamarin.Forms.Color),
        declaringType: typeof(PillCalendar),
        defaultValue: Xamarin.Forms.Color.Transparent,
        defaultBindingMode: Xamarin.Forms.BindingMode.OneTime);

        public static Xamarin.Forms.BindableProperty DayForegroundProperty = Xamarin.Forms.BindableProperty.Create(
             propertyName: "DayForeground",
             returnType: typeof(Xamarin.Forms.Color),
             declaringType: typeof(PillCalendar),
             defaultValue: Xamarin.Forms.Color.Black,
             defaultBindingMode: Xamarin.Forms.BindingMode.OneTime);

        public static Xamarin.Forms.BindableProperty WeekDayForegroundProperty = Xamarin.Forms.BindableProperty.Create(
         propertyName: "WeekDayForeground",
         returnType: typeof(Xamarin.Forms.Color),
         declaringType: typeof(PillCalendar),
         defaultValue: Xamarin.Forms.Color.Black,
         defaultBindingMode: Xamarin.Forms.BindingMode.OneTime);

        /// <summary>
        /// Any date inside the month to show; only its year and month, plus its time of day through
        /// GridStartDate, affect the grid. The DateTime.Now default is evaluated once, when the
        /// static field is initialized.
        /// </summary>
        public static Xamarin.Forms.BindableProperty CurrentDateProperty = Xamarin.Forms.BindableProperty.Create(
        propertyName: "CurrentDateProperty",
        returnType: typeof(DateTime),
        declaringType: typeof(PillCalendar),
        defaultValue: DateTime.Now,
        defaultBindingMode: Xamarin.Forms.BindingMode.OneTime);

        /// <summary>
        /// Backing field for DayTapCommand. The setter also copies it into each cell's
        /// TapGestureRecognizer, so it must be replaced through that setter.
        /// </summary>
        Xamarin.Forms.Command<DateTime> dayTapCommand;

        /// <summary>
        /// False until the first LayoutChanged has drawn the header and the cells. It stops later
        /// layouts from adding the week-day labels again, and it lets UpdateCalendarDates reset
        /// Frame backgrounds only on that first run.
        /// </summary>
        bool firstPainted = false;
        Xamarin.Forms.Grid calendarGrid;
        /// <summary>
        /// The 42 cell frames in grid order: index i sits in column i % 7 and row 1 + i / 7, and
        /// shows GridStartDate plus i days.
        /// </summary>
        Xamarin.Forms.Frame[] DateFrames;
        Xamarin.Forms.Label MonthTitle;
        /// <summary>
        /// Set by CreateTitle; the constructor's local variable of the same name refers to the same
        /// grid.
        /// </summary>
        Xamarin.Forms.Grid TitleGrid;
        Xamarin.Forms.Button PreviousButton;
        Xamarin.Forms.Button NextButton;

        /// <summary>
        /// Called after a month button has changed CurrentDate and redrawn the dates, so a host can
        /// read SelectedMonth and SelectedYear and pass new data to SetStatus or SetEvents. A null
        /// value is skipped.
        /// </summary>
        public Action OnMonthChanged { get; set; }

        public Xamarin.Forms.Color TitleBackground
        {
            get { return (Xamarin.Forms.Color)GetValue(TitleBackgroundProperty); }
            set
            {
                // The explicit OnPropertyChanged raises a notification under the property name on
                // every assignment, even when SetValue found the value unchanged.
                SetValue(TitleBackgroundProperty, value);
                OnPropertyChanged("TitleBackground");
            }
        }

        public Xamarin.Forms.Color TitleForeground
        {
            get { return (Xamarin.Forms.Color)GetValue(TitleForegroundProperty); }
            set
            {
                SetValue(TitleForegroundProperty, value);
                OnPropertyChanged("TitleForeground");
            }
        }

        public Xamarin.Forms.Color OutMonthDayForeground
        {
            get { return (Xamarin.Forms.Color)GetValue(OutMonthDayForegroundProperty); }
            set
            {
                SetValue(OutMonthDayForegroundProperty, value);
                OnPropertyChanged("OutMonthDayForeground");
            }
        }

        public Xamarin.Forms.Color BorderColor
        {
            get { return (Xamarin.Forms.Color)GetValue(BorderColorProperty); }
            set
            {
                SetValue(BorderColorProperty, value);
                OnPropertyChanged("BorderColor");
            }
        }


        public Xamarin.Forms.Color MarkedDayBorder
        {
            get { return (Xamarin.Forms.Color)GetValue(MarkedDayBorderProperty); }
            set
            {
                SetValue(MarkedDayBorderProperty, value);
                OnPropertyChanged("MarkedDayBorder");
            }
        }

        public Xamarin.Forms.Color MarkedDayBackground
        {
            get { return (Xamarin.Forms.Color)GetValue(MarkedDayBackgroundProperty); }
            set
            {
                SetValue(MarkedDayBackgroundProperty, value);
                OnPropertyChanged("MarkedDayBackground");
            }
        }

        public Xamarin.Forms.Color DayBackground
        {
            get { return (Xamarin.Forms.Color)GetValue(DayBackgroundProperty); }
            set
            {
                SetValue(DayBackgroundProperty, value);
                OnPropertyChanged("DayBackground");
            }
        }

        public Xamarin.Forms.Color DayForeground
        {
            get { return (Xamarin.Forms.Color)GetValue(DayForegroundProperty); }
            set
            {
                SetValue(DayForegroundProperty, value);
                OnPropertyChanged("DayForeground");
            }
        }

        public Xamarin.Forms.Color WeekDayForeground
        {
            get { return (Xamarin.Forms.Color)GetValue(WeekDayForegroundProperty); }
            set
            {
                SetValue(WeekDayForegroundProperty, value);
                OnPropertyChanged("WeekDayForeground");
            }
        }

        public DateTime CurrentDate
        {
            get { return (DateTime)GetValue(CurrentDateProperty); }
            set
            {
                // Setting this does not redraw the cells. Within this class, only GoToNextMonth
                // and GoToPreviousMonth follow a change with UpdateCalendarDates, and the first
                // layout reads the value for the initial grid.
                SetValue(CurrentDateProperty, value);
                OnPropertyChanged("CurrentDate");
            }
        }

        /// <summary>
        /// Both arrays start empty rather than null, so the first layout's UpdateCalendarStatus
        /// finds no records and leaves every cell unmarked. SetStatus and SetEvents replace them
        /// whole.
        /// </summary>
        PillCalendarDay[] dayStatus = new PillCalendarDay[] { };
        AgendaEvent[] dayEvents = new AgendaEvent[] { };

        /// <summary>
        /// Builds the title and the calendar grid with its 42 empty cells. Colours, week-day
        /// labels, dates and status are applied on the first layout, so properties assigned after
        /// construction are in place when they are read.
        /// </summary>
        public PillCalendar()
        {

            Xamarin.Forms.Grid MainGrid = new Xamarin.Forms.Grid
            {
                VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand,
                HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand
            };

            // Row 0 sizes itself to the title, and row 1 takes the rest. Row 1 is the only Star
            // row, so its weight of 100 only makes it fill the remaining space.
            MainGrid.RowDefinitions.Add(new Xamarin.Forms.RowDefinition { Height = new Xamarin.Forms.GridLength(0, Xamarin.Forms.GridUnitType.Auto) });
            MainGrid.RowDefinitions.Add(new Xamarin.Forms.RowDefinition { Height = new Xamarin.Forms.GridLength(100, Xamarin.Forms.GridUnitType.Star) });

            Xamarin.Forms.Grid TitleGrid = CreateTitle();
            // CreateCalendarGrid also fills DateFrames, so the cells exist before any layout and
            // SetStatus, SetEvents or DayTapCommand can be used straight away.
            calendarGrid = CreateCalendarGrid();

            Xamarin.Forms.Grid.SetRow(TitleGrid, 0);
            Xamarin.Forms.Grid.SetRow(calendarGrid, 1);

            MainGrid.Children.Add(TitleGrid);
            MainGrid.Children.Add(calendarGrid);

            Content = MainGrid;

            // Every layout pass raises this event, but firstPainted limits the handler's work to
            // the first pass.
            this.LayoutChanged += PillCalendar_LayoutChanged;
        }

        void PillCalendar_LayoutChanged(object sender, EventArgs e)
        {
            if (firstPainted) return;

            // The title views get their colours here rather than in CreateTitle because the
            // bindable values are not yet assigned at construction.
            TitleGrid.BackgroundColor = TitleBackground;
            MonthTitle.TextColor = TitleForeground;
            PreviousButton.TextColor = TitleForeground;
            NextButton.TextColor = TitleForeground;



            // Order matters here. UpdateCalendarDates sets the date labels and hides every status
            // image, and UpdateCalendarStatus then shows the images and marks backgrounds; the
            // reverse order would leave every cell bare. firstPainted is set last so
            // UpdateCalendarDates still resets Frame backgrounds during this pass.
            DrawWeekDaysHeader(calendarGrid);
            UpdateCalendarDates();
            UpdateCalendarStatus();
            firstPainted = true;
        }

        /// <summary>
        /// Lays out three columns: the previous button, a fixed 120-unit month label and the next
        /// button, with the two button columns sharing the remaining width equally. It assigns the
        /// TitleGrid, PreviousButton, NextButton and MonthTitle fields that the first layout
        /// colours.
        /// </summary>
        Xamarin.Forms.Grid CreateTitle()
        {
            TitleGrid = new Xamarin.Forms.Grid();

            TitleGrid.ColumnDefinitions.Add(new Xamarin.Forms.ColumnDefinition { Width = new Xamarin.Forms.GridLength(1, Xamarin.Forms.GridUnitType.Star) });
            TitleGrid.ColumnDefinitions.Add(new Xamarin.Forms.ColumnDefinition { Width = new Xamarin.Forms.GridLength(120, Xamarin.Forms.GridUnitType.Absolute) });
            TitleGrid.ColumnDefinitions.Add(new Xamarin.Forms.ColumnDefinition { Width = new Xamarin.Forms.GridLength(1, Xamarin.Forms.GridUnitType.Star) });

            // The button text is one character drawn with the font from the FAFont application
            // resource. The cast requires that resource to be an OnPlatform<string>; a resource of
            // another type throws InvalidCastException and a missing key throws
            // KeyNotFoundException, both during construction.
            PreviousButton = new Xamarin.Forms.Button { Text = "\uF053", HorizontalOptions = Xamarin.Forms.LayoutOptions.Fill };
            PreviousButton.FontFamily = (Xamarin.Forms.OnPlatform<string>)Xamarin.Forms.Application.Current.Resources["FAFont"];
            PreviousButton.Clicked += GoToPreviousMonth;
            Xamarin.Forms.Grid.SetColumn(PreviousButton, 0);

            NextButton = new Xamarin.Forms.Button { Text = "\uF054", HorizontalOptions = Xamarin.Forms.LayoutOptions.Fill };
            NextButton.FontFamily = (Xamarin.Forms.OnPlatform<string>)Xamarin.Forms.Application.Current.Resources["FAFont"];
            NextButton.Clicked += GoToNextMonth;
            Xamarin.Forms.Grid.SetColumn(NextButton, 2);

            // Month name label. UpdateCalendarDates sets its text and the first layout sets its
            // colour. Its font comes from the BoldFont resource under the same cast rule as the
            // buttons.
            MonthTitle = new Xamarin.Forms.Label
            {
                FontSize = 18,
                HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand,
                VerticalOptions = Xamarin.Forms.LayoutOptions.Center,
                HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                Margin = new Xamarin.Forms.Thickness(0, 4, 0, 8)
            };
            MonthTitle.FontFamily = (Xamarin.Forms.OnPlatform<string>)Xamarin.Forms.Application.Current.Resources["BoldFont"];
            Xamarin.Forms.Grid.SetColumn(MonthTitle, 1);

            TitleGrid.Children.Add(PreviousButton);
            TitleGrid.Children.Add(MonthTitle);
            TitleGrid.Children.Add(NextButton);

            return TitleGrid;
        }

        /// <summary>
        /// Creates seven equal columns, one per week day, and seven rows. The 42 cells fill rows 1
        /// to 6, and the one-unit spacing leaves a gap between neighbouring cells.
        /// </summary>
        Xamarin.Forms.Grid CreateCalendarGrid()
        {
            Xamarin.Forms.Grid calendarGrid = new Xamarin.Forms.Grid
            {
                VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand,
                HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand,
                ColumnSpacing = 1,
                RowSpacing = 1
            };

            for (int i = 0; i <= 6; i++)
                calendarGrid.ColumnDefinitions.Add(new Xamarin.Forms.ColumnDefinition { Width = new Xamarin.Forms.GridLength(1, Xamarin.Forms.GridUnitType.Star) });

            // There are seven rows: row 0 is sized Auto for the week-day labels, and rows 1 to 6
            // share the remaining height equally.
            for (int i = 0; i <= 6; i++)
            {
                Xamarin.Forms.GridUnitType rowSize = Xamarin.Forms.GridUnitType.Star;

                if (i == 0)
                    rowSize = Xamarin.Forms.GridUnitType.Auto;

                calendarGrid.RowDefinitions.Add(new Xamarin.Forms.RowDefinition { Height = new Xamarin.Forms.GridLength(1, rowSize) });
            }

            // The cells are added now, but the week-day labels for row 0 are added only on the
            // first layout, so they come after all 42 frames in Children.
            CreateDateFrames(calendarGrid);

            return calendarGrid;

        }

        /// <summary>
        /// Adds seven new labels to row 0 on every call, so it must run only once; the firstPainted
        /// guard in the layout handler ensures this.
        /// </summary>
        void DrawWeekDaysHeader(Xamarin.Forms.Grid calendarGrid)
        {
            // Index 0 is Sunday, which matches DayOfWeek numbering and the Sunday start of
            // GridStartDate, so column i holds days whose DayOfWeek value is i.
            string[] diasSemana = new string[] { "dom", "seg", "ter", "qua", "qui", "sex", "sáb" };

            for (int i = 0; i <= 6; i++)
            {
                var dayLabel = new Xamarin.Forms.Label
                {
                    Text = diasSemana[i],
                    TextColor = WeekDayForeground,
                    HorizontalOptions = Xamarin.Forms.LayoutOptions.Center,
                    VerticalOptions = Xamarin.Forms.LayoutOptions.Center,
                    Margin = new Xamarin.Forms.Thickness(4)
                };

                Xamarin.Forms.Grid.SetColumn(dayLabel, i);
                Xamarin.Forms.Grid.SetRow(dayLabel, 0);

                calendarGrid.Children.Add(dayLabel);
            }
        }

        /// <summary>
        /// Builds each cell as a Frame holding a grid whose child order is a contract: 0 is the
        /// symptom image, 1 the date label, 2 the flow image and 3 the mood image. UpdateDate and
        /// the three Update*Status methods fetch children by these indexes with as-casts.
        /// Reordering or inserting children yields null there and then a NullReferenceException
        /// when the result is used.
        /// </summary>
        void CreateDateFrames(Xamarin.Forms.Grid calendarGrid)
        {
            DateFrames = new Xamarin.Forms.Frame[42];

            for (int i = 0; i < 42; i++)
            {
                Xamarin.Forms.Grid dayContent = new Xamarin.Forms.Grid
                {
                    RowSpacing = 0
                };

                // The rows split the cell 60/40. The flow and mood icons sit in the lower 40
                // percent, while the symptom image and the date label span both rows.
                dayContent.RowDefinitions.Add(new Xamarin.Forms.RowDefinition { Height = new Xamarin.Forms.GridLength(.6, Xamarin.Forms.GridUnitType.Star) });
                dayContent.RowDefinitions.Add(new Xamarin.Forms.RowDefinition { Height = new Xamarin.Forms.GridLength(.4, Xamarin.Forms.GridUnitType.Star) });

                // Faint picture at 30 percent opacity behind the date, filled by
                // UpdateObservationStatus.
                Xamarin.Forms.Image backgroundSymptomImage = new Xamarin.Forms.Image
                {
                    HorizontalOptions = Xamarin.Forms.LayoutOptions.Center,
                    VerticalOptions = Xamarin.Forms.LayoutOptions.Center,
                    Aspect = Xamarin.Forms.Aspect.AspectFit,
                    Opacity = .3,
                    Margin = new Xamarin.Forms.Thickness(6)
                };

                Xamarin.Forms.Grid.SetRow(backgroundSymptomImage, 0);
                Xamarin.Forms.Grid.SetRowSpan(backgroundSymptomImage, 2);
                dayContent.Children.Add(backgroundSymptomImage);

                // Day number in the top-left corner. It is added after the symptom image, so it is
                // drawn above it.
                Xamarin.Forms.Label dateLabel = new Xamarin.Forms.Label
                {
                    HorizontalOptions = Xamarin.Forms.LayoutOptions.Start,
                    VerticalOptions = Xamarin.Forms.LayoutOptions.Start,
                    FontSize = 12,
                    Margin = new Xamarin.Forms.Thickness(3),
                    FontAttributes = Xamarin.Forms.FontAttributes.Bold
                };

                Xamarin.Forms.Grid.SetRow(dateLabel, 0);
                Xamarin.Forms.Grid.SetRowSpan(dateLabel, 2);
                dayContent.Children.Add(dateLabel);

                // Flow icon in the bottom-left corner of row 1, filled by UpdateFlowStatus.
                Xamarin.Forms.Image flowStatusImage = new Xamarin.Forms.Image
                {
                    HorizontalOptions = Xamarin.Forms.LayoutOptions.Start,
                    VerticalOptions = Xamarin.Forms.LayoutOptions.End,
                    Aspect = Xamarin.Forms.Aspect.AspectFit,
                    Margin = new Xamarin.Forms.Thickness(0)
                };

                Xamarin.Forms.Grid.SetRow(flowStatusImage, 1);
                dayContent.Children.Add(flowStatusImage);

                // Mood icon in the bottom-right corner of row 1, filled by UpdateMoodStatus.
                Xamarin.Forms.Image moodStatusImage = new Xamarin.Forms.Image
                {
                    HorizontalOptions = Xamarin.Forms.LayoutOptions.End,
                    VerticalOptions = Xamarin.Forms.LayoutOptions.End,
                    Aspect = Xamarin.Forms.Aspect.AspectFit,
                    Margin = new Xamarin.Forms.Thickness(0)
                };

                Xamarin.Forms.Grid.SetRow(moodStatusImage, 1);
                dayContent.Children.Add(moodStatusImage);


                // Frames get no shadow on iOS and a shadow on every other platform.
                bool HasShadow = true;
                if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS) HasShadow = false;

                // These colours are the property values at construction time, usually the
                // defaults. The first UpdateCalendarDates reapplies DayBackground, and every run
                // reapplies the border.
                DateFrames[i] = new Xamarin.Forms.Frame
                {
                    BorderColor = BorderColor,
                    Padding = new Xamarin.Forms.Thickness(0),
                    BackgroundColor = DayBackground,
                    HasShadow = HasShadow
                };
                DateFrames[i].Content = dayContent;

                // Each frame gets one recognizer with no command yet. UpdateCalendarDates and the
                // DayTapCommand setter both expect to find it at GestureRecognizers[0].
                DateFrames[i].GestureRecognizers.Add(new Xamarin.Forms.TapGestureRecognizer());

                // Example: cell 9 goes to column 2, row 2, the third day of the second week; cell
                // 41 goes to column 6, row 6.
                Xamarin.Forms.Grid.SetColumn(DateFrames[i], i % 7);
                Xamarin.Forms.Grid.SetRow(DateFrames[i], 1 + (i / 7));
                calendarGrid.Children.Add(DateFrames[i]);
            }
        }

        /// <summary>
        /// The 42 cells begin on the Sunday of the week that holds the 1st of CurrentDate's month.
        /// For example, if the 1st is a Wednesday, DayOfWeek is 3 and the first cell is three days
        /// earlier. 42 cells are six full weeks.
        /// </summary>
        DateTime GridStartDate
        {
            get
            {
                // Subtracting Day - 1 days gives the 1st of the month while keeping CurrentDate's
                // time of day; from the 17th, for example, this is AddDays(-16). That time of day
                // carries into every cell date and every tap parameter.
                var firstOfMonth = CurrentDate.AddDays(1 - CurrentDate.Day);
                return firstOfMonth.AddDays(-(int)firstOfMonth.DayOfWeek);
            }
        }

        /// <summary>
        /// Rewrites every cell for the month in CurrentDate: the day number's text and colour, the
        /// border for today and the tap parameter, then sets the title to the month name. Through
        /// UpdateDate it hides all status images and does not restore them. After month navigation,
        /// icons stay hidden until SetStatus or SetEvents runs UpdateCalendarStatus.
        /// </summary>
        void UpdateCalendarDates()
        {
            DateTime initialDate = GridStartDate;

            for (int i = 0; i < 42; i++)
            {
                var thisDate = initialDate.AddDays(i);

                // Only the first run paints the Frame background, so a DayBackground assigned
                // after construction still reaches the frames.
                if (!firstPainted) DateFrames[i].BackgroundColor = DayBackground;


                // Both sides are compared without their time, so CurrentDate's time of day does
                // not change which cell counts as today.
                Xamarin.Forms.Color dayFrameBorderColor = (DateTime.Today == thisDate.Date) ? MarkedDayBorder : BorderColor;
                DateFrames[i].BorderColor = dayFrameBorderColor;
                UpdateDate(DateFrames[i], thisDate);

                // With the as-cast, the parameter is left unchanged if index 0 holds some other
                // recognizer. This method sets only CommandParameter; Command is set by
                // DayTapCommand.
                var tgr = DateFrames[i].GestureRecognizers[0] as Xamarin.Forms.TapGestureRecognizer;
                if (tgr != null) tgr.CommandParameter = thisDate;
            }

            // MMMM gives the full month name in the current culture. The year is not shown; hosts
            // read it through SelectedYear.
            MonthTitle.Text = CurrentDate.ToString("MMMM");
        }

        /// <summary>
        /// Shows status icons and mark backgrounds for all 42 cells from dayStatus and dayEvents.
        /// It runs on the first layout and from SetStatus and SetEvents, but not from month
        /// navigation.
        /// </summary>
        void UpdateCalendarStatus()
        {
            // The same start as UpdateCalendarDates and the DayTapCommand setter, so a cell's
            // icons, its label and its tap parameter refer to the same day.
            var initialDate = GridStartDate;

            for (int i = 0; i < 42; i++)
            {
                UpdateStatus(DateFrames[i], initialDate.AddDays(i));
                // UpdateEvents runs after UpdateStatus and marks the background of event days;
                // other days keep what UpdateStatus chose.
                UpdateEvents(DateFrames[i], initialDate.AddDays(i));
            }

        }

        /// <summary>
        /// Resets a cell for a new date: sets the date text, picks the in-month or out-of-month
        /// colour and hides all three status images, so icons from the previous month do not remain
        /// on a reused cell.
        /// </summary>
        void UpdateDate(Xamarin.Forms.Frame frame, DateTime date)
        {
            Xamarin.Forms.Image backgroundSymptomImage = ((Xamarin.Forms.Grid)frame.Content).Children[0] as Xamarin.Forms.Image;
            Xamarin.Forms.Label dateLabel = ((Xamarin.Forms.Grid)frame.Content).Children[1] as Xamarin.Forms.Label;
            Xamarin.Forms.Image flowStatusImage = ((Xamarin.Forms.Grid)frame.Content).Children[2] as Xamarin.Forms.Image;
            Xamarin.Forms.Image moodStatusImage = ((Xamarin.Forms.Grid)frame.Content).Children[3] as Xamarin.Forms.Image;

            // Only the month number is compared, not the year. The grid spans three consecutive
            // months at most, so no day from another year can share CurrentDate's month.
            if (date.Month == CurrentDate.Month)
            {
                dateLabel.TextColor = DayForeground;
            }
            else
            {
                dateLabel.TextColor = OutMonthDayForeground;

            }

            dateLabel.Text = date.Day.ToString();

            moodStatusImage.IsVisible = false;
            backgroundSymptomImage.IsVisible = false;
            flowStatusImage.IsVisible = false;
        }

        /// <summary>
        /// Refreshes the three status images from the record for this date and sets the inner grid
        /// background on every call. Days whose records SetStatus has since removed therefore lose
        /// their mark, unless UpdateEvents marks them again.
        /// </summary>
        void UpdateStatus(Xamarin.Forms.Frame frame, DateTime date)
        {
            // Time is ignored on both sides of the match. SingleOrDefault throws
            // InvalidOperationException if two records fall on the same calendar day, so the array
            // passed to SetStatus must hold at most one record per day. No match yields null,
            // which each Update*Status method treats as hiding its image.
            PillCalendarDay currentStatus = dayStatus.SingleOrDefault(s => s.Date.Date == date.Date);

            UpdateFlowStatus(frame, currentStatus);
            UpdateMoodStatus(frame, currentStatus);
            UpdateObservationStatus(frame, currentStatus);

            // A record whose fields are all None counts as unmarked, the same as having no
            // record.
            if (currentStatus != null && (currentStatus.Mood != MoodStatus.None || currentStatus.Flow != FlowStatus.None || currentStatus.Observation != ObservationsStatus.None))
            {
                ((Xamarin.Forms.Grid)frame.Content).BackgroundColor = MarkedDayBackground;

            }
            else
            {
                ((Xamarin.Forms.Grid)frame.Content).BackgroundColor = DayBackground;
            }

        }

        /// <summary>
        /// Handles the flow image in child 2: Low, Moderate and High each pick their own file and
        /// show it, while None, any other value or a null record hides it.
        /// </summary>
        void UpdateFlowStatus(Xamarin.Forms.Frame frame, PillCalendarDay status)
        {
            Xamarin.Forms.Image flowStatusImage = ((Xamarin.Forms.Grid)frame.Content).Children[2] as Xamarin.Forms.Image;

            if (status == null)
            {
                flowStatusImage.IsVisible = false;
                return;
            }


            switch (status.Flow)
            {

                case FlowStatus.Low:
                    flowStatusImage.Source = "flow_Low.png";
                    flowStatusImage.IsVisible = true;
                    break;


                case FlowStatus.Moderate:
                    flowStatusImage.Source = "flow_Moderate.png";
                    flowStatusImage.IsVisible = true;
                    break;


                case FlowStatus.High:
                    flowStatusImage.Source = "flow_High.png";
                    flowStatusImage.IsVisible = true;

                    break;

                default:
                    flowStatusImage.IsVisible = false;
                    break;
            }
        }

        /// <summary>
        /// Handles the mood image in child 3: six moods map to their own files, and any other
        /// value, or no record, hides the image.
        /// </summary>
        void UpdateMoodStatus(Xamarin.Forms.Frame frame, PillCalendarDay status)
        {
            Xamarin.Forms.Image moodStatusImage = ((Xamarin.Forms.Grid)frame.Content).Children[3] as Xamarin.Forms.Image;

            if (status == null)
            {
                moodStatusImage.IsVisible = false;
                return;
            }


            switch (status.Mood)
            {

                case MoodStatus.Happy_Willing:
                    moodStatusImage.Source = "mood_Happy.png";
                    moodStatusImage.IsVisible = true;
                    break;


                case MoodStatus.Sad:
                    moodStatusImage.Source = "mood_Sad.png";
                    moodStatusImage.IsVisible = true;
                    break;


                case MoodStatus.Libidinous:
                    moodStatusImage.Source = "mood_Libidinous.png";
                    moodStatusImage.IsVisible = true;

                    break;

                case MoodStatus.Forgotten:
                    moodStatusImage.Source = "mood_Forgotten.png";
                    moodStatusImage.IsVisible = true;
                    break;


                case MoodStatus.Stressed_Tense:
                    moodStatusImage.Source = "mood_Stressed.png";
                    moodStatusImage.IsVisible = true;
                    break;


                case MoodStatus.Exhausted_Sleepy:
                    moodStatusImage.Source = "mood_Exhausted.png";
                    moodStatusImage.IsVisible = true;

                    break;



                default:
                    moodStatusImage.IsVisible = false;
                    break;
            }

        }

        /// <summary>
        /// Handles the symptom image in child 0. Each observation sets a light and a dark file
        /// through SetOnAppTheme, so the picture follows the app theme without being reset; other
        /// values, or no record, hide it.
        /// </summary>
        void UpdateObservationStatus(Xamarin.Forms.Frame frame, PillCalendarDay status)
        {
            Xamarin.Forms.Image backgroundImageStatus = ((Xamarin.Forms.Grid)frame.Content).Children[0] as Xamarin.Forms.Image;

            if (status == null)
            {
                backgroundImageStatus.IsVisible = false;
                return;
            }


            switch (status.Observation)
            {

                case ObservationsStatus.Headache:
                    backgroundImageStatus.SetOnAppTheme(Xamarin.Forms.Image.SourceProperty, (Xamarin.Forms.FileImageSource)"symptom_Headache.png", (Xamarin.Forms.FileImageSource)"symptom_Headache_dark.png");
                    backgroundImageStatus.IsVisible = true;
                    break;

                case ObservationsStatus.Irregular_Appetite:
                    backgroundImageStatus.SetOnAppTheme(Xamarin.Forms.Image.SourceProperty, (Xamarin.Forms.FileImageSource)"symptom_Irregular_Appetite.png", (Xamarin.Forms.FileImageSource)"symptom_Irregular_Appetite_dark.png");
                    backgroundImageStatus.IsVisible = true;
                    break;

                case ObservationsStatus.Sleepy:
                    backgroundImageStatus.SetOnAppTheme(Xamarin.Forms.Image.SourceProperty, (Xamarin.Forms.FileImageSource)"symptom_Sleepy.png", (Xamarin.Forms.FileImageSource)"symptom_Sleepy_dark.png");
                    backgroundImageStatus.IsVisible = true;
                    break;


                case ObservationsStatus.Acne:
                    backgroundImageStatus.SetOnAppTheme(Xamarin.Forms.Image.SourceProperty, (Xamarin.Forms.FileImageSource)"symptom_Acne.png", (Xamarin.Forms.FileImageSource)"symptom_Acne_dark.png");
                    backgroundImageStatus.IsVisible = true;

                    break;

                case ObservationsStatus.Weight_Gain:
                    backgroundImageStatus.SetOnAppTheme(Xamarin.Forms.Image.SourceProperty, (Xamarin.Forms.FileImageSource)"symptom_Weight_Gain.png", (Xamarin.Forms.FileImageSource)"symptom_Weight_Gain_dark.png");
                    backgroundImageStatus.IsVisible = true;
                    break;

                case ObservationsStatus.Breast_Tenderness:
                    backgroundImageStatus.SetOnAppTheme(Xamarin.Forms.Image.SourceProperty, (Xamarin.Forms.FileImageSource)"symptom_Breast_Tenderness.png", (Xamarin.Forms.FileImageSource)"symptom_Breast_Tenderness_dark.png");
                    backgroundImageStatus.IsVisible = true;
                    break;

                case ObservationsStatus.Cramps:
                    backgroundImageStatus.SetOnAppTheme(Xamarin.Forms.Image.SourceProperty, (Xamarin.Forms.FileImageSource)"symptom_Cramps.png", (Xamarin.Forms.FileImageSource)"symptom_Cramps_dark.png");
                    backgroundImageStatus.IsVisible = true;
                    break;


                case ObservationsStatus.Nausea:
                    backgroundImageStatus.SetOnAppTheme(Xamarin.Forms.Image.SourceProperty, (Xamarin.Forms.FileImageSource)"symptom_Nausea.png", (Xamarin.Forms.FileImageSource)"symptom_Nausea_dark.png");
                    backgroundImageStatus.IsVisible = true;

                    break;

                case ObservationsStatus.Constipation:
                    backgroundImageStatus.SetOnAppTheme(Xamarin.Forms.Image.SourceProperty, (Xamarin.Forms.FileImageSource)"symptom_Constipation.png", (Xamarin.Forms.FileImageSource)"symptom_Constipation_dark.png");
                    backgroundImageStatus.IsVisible = true;
                    break;


                default:
                    backgroundImageStatus.IsVisible = false;
                    break;
            }

        }


        /// <summary>
        /// Marks a cell's inner grid when its date lies within any event's range, comparing dates
        /// without time and including both StartDate and EndDate. For example, an event from the
        /// 3rd to the 5th marks the 3rd, 4th and 5th. It only sets the mark and never clears it,
        /// relying on UpdateStatus having just reset the background.
        /// </summary>
        void UpdateEvents(Xamarin.Forms.Frame frame, DateTime date)
        {
            // An event whose EndDate is earlier than its StartDate matches no date.
            var currentEvents = dayEvents.FirstOrDefault(s => date.Date >= s.StartDate.Date && date.Date <= s.EndDate.Date);

            if (currentEvents != null)
            {
                ((Xamarin.Forms.Grid)frame.Content).BackgroundColor = MarkedDayBackground;

            }

        }

        void GoToNextMonth(object sender, System.EventArgs e)
        {
            // AddMonths clamps the day to the target month, so 31 January becomes 28 or 29
            // February and stays inside the intended month.
            CurrentDate = CurrentDate.AddMonths(1);
            // Only the dates are redrawn here; status icons stay hidden until the host sends data
            // again.
            UpdateCalendarDates();

            // Runs after the redraw, so the callback already sees the new SelectedMonth and
            // SelectedYear.
            if (this.OnMonthChanged != null)
                this.OnMonthChanged();
        }

        void GoToPreviousMonth(object sender, System.EventArgs e)
        {
            // Mirror of GoToNextMonth, moving one month back; 31 March, for example, becomes 28 or
            // 29 February.
            CurrentDate = CurrentDate.AddMonths(-1);
            UpdateCalendarDates();

            if (this.OnMonthChanged != null)
                this.OnMonthChanged();
        }

        /// <summary>
        /// Month number from 1 to 12 of CurrentDate; SelectedYear below gives its year. Hosts read
        /// these when OnMonthChanged fires.
        /// </summary>
        public int SelectedMonth
        {
            get { return CurrentDate.Month; }
        }

        public int SelectedYear
        {
            get { return CurrentDate.Year; }
        }

        /// <summary>
        /// Assigning the command wires it into every cell's recognizer. Tapping a cell then
        /// executes it with that cell's DateTime, which includes CurrentDate's time of day. The
        /// command stays in place across month changes, because UpdateCalendarDates rewrites only
        /// the parameters.
        /// </summary>
        public Xamarin.Forms.Command<DateTime> DayTapCommand
        {
            get { return dayTapCommand; }
            set
            {
                dayTapCommand = value;
                // The tap parameter for each cell is recomputed here because the command can be
                // assigned before any layout has happened, from the same start as
                // UpdateCalendarDates.
                DateTime initialDate = GridStartDate;

                for (int i = 0; i < 42; i++)
                {
                    ((Xamarin.Forms.TapGestureRecognizer)DateFrames[i].GestureRecognizers[0]).Command = dayTapCommand;
                    ((Xamarin.Forms.TapGestureRecognizer)DateFrames[i].GestureRecognizers[0]).CommandParameter = initialDate.AddDays(i);
                }
            }
        }

        /// <summary>
        /// Replaces all per-day records and refreshes icons and backgrounds at once, even before
        /// the first layout, since the cells exist from construction. The array reference is
        /// stored, so later edits to its elements appear only on the next refresh. A null array
        /// makes the refresh throw ArgumentNullException from SingleOrDefault.
        /// </summary>
        public void SetStatus(PillCalendarDay[] status)
        {
            this.dayStatus = status;
            this.UpdateCalendarStatus();
        }

        /// <summary>
        /// Replaces the event ranges and reruns the whole status refresh, which redraws the status
        /// icons too. A null array throws ArgumentNullException from FirstOrDefault.
        /// </summary>
        public void SetEvents(AgendaEvent[] events)
        {
            this.dayEvents = events;
            this.UpdateCalendarStatus();
        }
    }
}
