using System;
using Xamarin.Forms;
using Ralsarex.ZalviDex.ViewModels;
using Ralsarex.ZalviDex.Services;

namespace Ralsarex.ZalviDex
{
    public partial class BuyDetailPage : ContentPage
    {
        TermsOfUseService termsOfUseService = new TermsOfUseService();

        public BuyDetailPage()
        {
			InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetHasBackButton(this, false);

            BindingContext = new BuyDetailViewModel(Navigation);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            termsOfUseService.TrackView("BuyDetailPage");
        }

        void ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;

            // Xamarin.Forms applies the clearing above only after this selection's change is done,
            // so the tapped item is still selected here; the call that the clearing makes next
            // comes with no item and opens nothing.
            if (lstProducts.SelectedItem != null)
            {
                Offers offer = (Offers)e.SelectedItem;
                if (offer != null && !string.IsNullOrWhiteSpace(offer.Url))
                {
                    Device.OpenUri(new Uri(offer.Url));
                }
            }
        }
    }
}
