/*
 * Loads the purchase offers for the buy detail page as soon as the view model is built, and
 * exposes them with a loading flag through change-notifying properties. Loading only runs with
 * internet access. When offers are missing, empty or unreachable, an alert is shown and a new
 * BuyPage is pushed onto the navigation stack.
 */
using Ralsarex.ZalviDex.Services;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Ralsarex.ZalviDex.ViewModels
{
    public class BuyDetailViewModel : BaseViewModel, INotifyPropertyChanged
    {
        private INavigation navigation;
        private ProductService productService;
        public ObservableCollection<Offers> offers;
        private bool isLoading;
        public ObservableCollection<Offers> Offers { get { return offers; } set { offers = value; NotifyPropertyChanged("Offers"); } }
        public bool IsLoading { get { return isLoading; } set { isLoading = value; NotifyPropertyChanged("IsLoading"); } }

        public BuyDetailViewModel(INavigation navigation)
        {
            this.navigation = navigation;
            productService = new ProductService();
            // LoadProductAsync is async void, so the constructor returns before the offers arrive
            // and does not catch any exception it raises.
            LoadProductAsync();
        }

        public void Loading(bool visible)
        {
            IsLoading = visible;
        }

        /// <summary>
        /// Turns the spinner off, then waits for the alert to be dismissed before pushing BuyPage.
        /// </summary>
        private async void ShowError(string message)
        {
            Loading(false);
            await Application.Current.MainPage.DisplayAlert(Resources.ValidateCRM_Title, message, Resources.ok);
            await navigation.PushAsync(new BuyPage());
        }


        public async void LoadProductAsync()
        {
            Loading(true);
            // Connectivity is checked once, before the request; without internet no product
            // request is made at all.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var products = await productService.GetProduct();
                if (products != null && products.Offers != null)
                {
                    // The spinner is turned off here on the success path, and by ShowError on
                    // every error branch.
                    Loading(false);

                    this.Offers = new ObservableCollection<Offers>(products.Offers);
                    // An empty but non-null offer list still counts as an error, and Offers
                    // already holds the empty collection when the alert shows.
                    if (Offers.Count == 0)
                    {
                        ShowError(Resources.Products_Empty);
                    }

                }
                else
                {
                    ShowError(Resources.Products_Error);
                }
            }
            else
            {
                ShowError(Resources.ValidateCRM_InternetConnection);
            }

        }

    }
}
