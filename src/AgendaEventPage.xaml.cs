/*
 * Shows agenda events for editing or viewing, built either from a day or from a set of existing
 * events. Both constructors hide the navigation bar, fill the duration picker, then set a view
 * model as the binding context. Tapping a list item switches the model to that event, and each
 * appearance passes a page key to the terms-of-use service.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Ralsarex.ZalviDex.Services;

namespace Ralsarex.ZalviDex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AgendaEventPage : ContentPage
    {
        TermsOfUseService termsOfUseService = new TermsOfUseService();

        public AgendaEventPage(DateTime day)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetHasBackButton(this, false);

            FillDurationCombo();

            this.Model = new ViewModels.AgendaEventViewModel(this.Navigation, day);
        }

        public AgendaEventPage(AgendaEvent[] agendaEvents)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetHasBackButton(this, false);

            FillDurationCombo();

            this.Model = new ViewModels.AgendaEventViewModel(this.Navigation, agendaEvents);
        }

        /// <summary>
        /// Returns null when the binding context is not an AgendaEventViewModel.
        /// </summary>
        public ViewModels.AgendaEventViewModel Model
        {
            get { return this.BindingContext as ViewModels.AgendaEventViewModel; }
            set { this.BindingContext = value; }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            this.termsOfUseService.TrackView("DetalheEvento");
        }

        /// <summary>
        /// Picker index equals days minus one: index 0 is one day, index 29 is thirty days.
        /// </summary>
        private void FillDurationCombo()
        {
            this.durationPicker.Items.Add(Ralsarex.ZalviDex.Resources.one_day);

            for (int i = 2; i <= 30; i++)
            {
                string text = string.Format(Ralsarex.ZalviDex.Resources.N_days, i);
                this.durationPicker.Items.Add(text);
            }
        }

        void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as Ralsarex.ZalviDex.AgendaEvent;
            // Taps on items that are not AgendaEvent are ignored.
            if (item == null)
                return;

            this.Model.ChangeEvent(item);
        }
    }
}
