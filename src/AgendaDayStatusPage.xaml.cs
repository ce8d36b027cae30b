/*
 * Lets the user enter or edit one day's mood, flow, sex and symptom records through an
 * AgendaDayStatusViewModel that is also the page's binding context. Each category is a grid of
 * image buttons with one overlay image that marks the chosen cell. When editing, the constructor
 * turns the stored enum values into grid cells and places each marker. Clicks then move a marker
 * to the clicked button's cell. Cell (0,0), or column 0 for flow, hides the marker, except for
 * sex, whose marker always shows.
 */
using System;
using Ralsarex.ZalviDex.Controls;
using Ralsarex.ZalviDex.ViewModels;
using Xamarin.Forms;
using Ralsarex.ZalviDex.Services;

namespace Ralsarex.ZalviDex
{
    public partial class AgendaDayStatusPage : ContentPage
    {
        /// <summary>
        /// Model and BindingContext are the same object; reading Model yields null if the binding
        /// context holds anything of another type.
        /// </summary>
        public AgendaDayStatusViewModel Model
        {
            get { return BindingContext as AgendaDayStatusViewModel; }
            set { BindingContext = value; }
        }

        /// <summary>
        /// New day
        /// </summary>
        public AgendaDayStatusPage(DateTime day)
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetHasBackButton(this, false);

            // No SetSelected calls follow here, so the marker images keep the state loaded by
            // InitializeComponent.
            Model = new AgendaDayStatusViewModel(Navigation, day);
        }

        /// <summary>
        /// Edit a day
        /// </summary>
        public AgendaDayStatusPage(PillCalendarDay dayStatus)
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetHasBackButton(this, false);

            Model = new AgendaDayStatusViewModel(Navigation, dayStatus);

            // These calls must follow the Model assignment, because each one reads Model.DayStatus
            // to place its marker.
            SetSelectedMood();
            SetSelectedFlow();
            SetSelectedSex();
            SetSelectedSymptom();
        }

        private void MoodImageButton_Clicked(object sender, EventArgs e)
        {
            var imageButton = sender as ImageButton;
            if (sender == null)
            {
                return;
            }

            // The clicked button's own grid cell becomes the marker's cell, so the grid layout
            // decides which value each button stands for; these handlers move only the marker and
            // write nothing to Model.
            int column = Grid.GetColumn(imageButton);
            int row = Grid.GetRow(imageButton);

            SetSelectedMood(column, row);
        }

        private void FlowImageButton_Clicked(object sender, EventArgs e)
        {
            var imageButton = sender as ImageButton;
            if (sender == null)
            {
                return;
            }

            int column = Grid.GetColumn(imageButton);

            SetSelectedFlow(column);
        }

        private void SexImageButton_Clicked(object sender, EventArgs e)
        {
            var imageButton = sender as ImageButton;
            if (sender == null)
            {
                return;
            }

            int column = Grid.GetColumn(imageButton);
            
            SetSelectedSex(column);
        }

        private void SymptomImageButton_Clicked(object sender, EventArgs e)
        {
            var imageButton = sender as ImageButton;
            if (sender == null)
            {
                return;
            }

            var column = Grid.GetColumn(imageButton);
            var row = Grid.GetRow(imageButton);

            SetSelectedSymptom(column, row);
        }

        private void SetSelectedMood()
        {
            if (Model.DayStatus == null)
            {
                return;
            }

            // Moods are laid out four to a row: value 6 gives column 2, row 1, while value 0 maps
            // to (0,0) and hides the marker.
            int column = ((int)Model.DayStatus.Mood % 4);
            int row = ((int)Model.DayStatus.Mood / 4);

            SetSelectedMood(column, row);
        }

        private void SetSelectedFlow()
        {
            if (Model.DayStatus == null)
            {
                return;
            }
            int column = ((int)Model.DayStatus.Flow);
            SetSelectedFlow(column);
        }

        private void SetSelectedSex()
        {
            if (Model.DayStatus == null)
            {
                return;
            }
            // HadSex true selects column 1 and false selects column 0.
            int column = Model.DayStatus.HadSex ? 1 : 0;
            SetSelectedSex(column);
        }

        private void SetSelectedSymptom()
        {
            if (Model.DayStatus == null)
            {
                return;
            }
            // Symptoms are laid out five to a row: value 7 gives column 2, row 1.
            int column = ((int)Model.DayStatus.Observation % 5);
            int row = ((int)Model.DayStatus.Observation / 5);

            SetSelectedSymptom(column, row);
        }

        private void SetSelectedMood(int column, int row)
        {
            // Cell (0,0) is taken as no selection, so the marker is hidden instead of moved.
            if (column == 0 && row == 0)
            {
                selectedMoodImage.IsVisible = false;
                return;
            }

            Grid.SetColumn(selectedMoodImage, column);
            Grid.SetRow(selectedMoodImage, row);
            selectedMoodImage.IsVisible = true;
        }

        private void SetSelectedFlow(int column)
        {
            if (column == 0)
            {
                selectedFlowImage.IsVisible = false;
            }
            else
            {
                Grid.SetColumn(selectedFlowImage, column);
                selectedFlowImage.IsVisible = true;
            }

            // The message depends on the global cycle phase and the Flow stored in
            // Model.DayStatus, not on the column passed in.
            if ((CycleService.Instance.Phase == CyclePhases.FLEXIABLE) && Model.DayStatus.Flow != FlowStatus.None)
            {
                flowMessage.IsVisible = true;
            }
            else
            {
                flowMessage.IsVisible = false;
            }
        }

        private void SetSelectedSex(int column)
        {
            // Unlike the other categories, column 0 still shows the marker.
            Grid.SetColumn(selectedSexImage, column);
            selectedSexImage.IsVisible = true;
        }

        private void SetSelectedSymptom(int column, int row)
        {
            if (column == 0 && row == 0)
            {
                selectedSymptomImage.IsVisible = false;
                return;
            }

            Grid.SetColumn(selectedSymptomImage, column);
            Grid.SetRow(selectedSymptomImage, row);
            selectedSymptomImage.IsVisible = true;
        }
    }
}
