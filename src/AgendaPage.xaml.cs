/*
 * Shows one of three views in DynamicPageView (the month agenda, a monthly report or a yearly
 * report) and swaps it whenever the picker selection changes. StartDate follows the month the
 * agenda view reports through MONTH_CHANGED messages. Each newly built view starts from that date,
 * so the reports cover the month or year the user last viewed.
 */
using System;
using Ralsarex.ZalviDex.Extensions;
using Ralsarex.ZalviDex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ralsarex.ZalviDex 
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class AgendaPage : ContentPage
    {
        public DateTime StartDate;
        public AgendaPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetHasBackButton(this, false);

            Model = new AgendaPageModel();

            StartDate = DateTime.Now;

            pckMode.Items.Add(ZalviDex.Resources.Agenda);
            pckMode.Items.Add(ZalviDex.Resources.Agenda_Report);
            pckMode.Items.Add(ZalviDex.Resources.Agenda_Year_Report);
            // The index is set before the handler is attached, so this initial selection does not
            // fire it; the agenda view is added by hand just below instead.
            pckMode.SelectedIndex = 0;
            pckMode.SelectedIndexChanged += PckMode_SelectedIndexChanged;

            DynamicPageView.Children.Clear();
            DynamicPageView.Children.Add(new AgendaView(StartDate));

            // Keeps StartDate in step with the agenda view's month, so a later switch to a report
            // opens on that month.
            MessagingCenter.Subscribe<AgendaView, DateTime>(this, Messages.MONTH_CHANGED,
                async (sender, arg) =>
                {
                    StartDate = arg;
                });
        }

        public AgendaPageModel Model
        {
            get { return BindingContext as AgendaPageModel; }
            set { BindingContext = value; }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // If a report was showing, this change raises SelectedIndexChanged, which rebuilds the
            // agenda view from StartDate.
            pckMode.SelectedIndex = 0;
        }

        private void PckMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Modes are matched by their case-insensitive display text rather than by index.
            string item = pckMode.Items[pckMode.SelectedIndex];

            if (item.ToUpper() == ZalviDex.Resources.Agenda.ToUpper())
            {
                lblMode.Text = "\uf073";
                DynamicPageView.Children.Clear();
                DynamicPageView.Children.Add(new AgendaView(StartDate));
            }
            else if (item.ToUpper() == ZalviDex.Resources.Agenda_Report.ToUpper())
            {
                lblMode.Text = "\uf200";
                // A StartDate in mid-March becomes March 1 of the same year.
                DateTime startDate = new DateTime(StartDate.Year, StartDate.Month, 1);
                DynamicPageView.Children.Clear();
                DynamicPageView.Children.Add(new AgendaReportView(startDate, false));

            }
            else if (item.ToUpper() == ZalviDex.Resources.Agenda_Year_Report.ToUpper())
            {
                lblMode.Text = "\uf200";
                // The true flag passed below selects the yearly report, which starts on January 1
                // of StartDate's year.
                DateTime startDate = new DateTime(StartDate.Year, 1, 1);
                DynamicPageView.Children.Clear();
                DynamicPageView.Children.Add(new AgendaReportView(startDate, true));
            }
        }
    }
}
