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

            // Selection was cleared just above, so this check protects against the reentrant call
            // with a null item.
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
