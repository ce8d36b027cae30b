/*
 * BuyPage gates the offers page behind a CRM number and a state that AutenticadorService must
 * validate. A validated pair is stored under DOCTOR_CRM and DOCTOR_UF, and once both are stored
 * the doctor panel is hidden and the buy button goes straight on. LoadData shows or hides that
 * panel and fills the state picker, on construction and on each APP_RESUMED message. Validation
 * needs internet, a non-empty CRM and a state other than the first placeholder entry.
 */
using Ralsarex.ZalviDex.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Ralsarex.ZalviDex
{
    public partial class BuyPage : ContentPage
    {
        TermsOfUseService termsOfUseService;
        AutenticadorService autenticadorService;
        protected IKeyValueStorage keyValueStorageService;
        /// <summary>
        /// The picker lists these values in the dictionary's enumeration order. ValidateCRMAsync
        /// maps the picked index back with ElementAt, so both rely on that order and on "XX"
        /// staying at index 0.
        /// </summary>
        System.Collections.Generic.Dictionary<string, string> states;

        public BuyPage()
        {
            termsOfUseService = new TermsOfUseService();

            states = new System.Collections.Generic.Dictionary<string, string>()
            {
                {"XX", "Selecione" },
                { "AC", "Acre" },
                { "AL", "Alagoas" },
                { "AP", "Amapá" },
                { "AM", "Amazonas" },
                { "BA", "Bahia" },
                { "CE", "Ceará" },
                { "DF", "Distrito Federal" },
                { "ES", "Espírito Santo" },
                { "GO", "Goiás" },
                { "MA", "Maranhão" },
                { "MT", "Mato Grosso" },
                { "MS", "Mato Grosso do Sul" },
                { "MG", "Minas Gerais" },
                { "PA", "Pará" },
                { "PB", "Paraíba" },
                { "PR", "Paraná" },
                { "PE", "Pernambuco" },
                { "PI", "Piauí" },
                { "RJ", "Rio de Janeiro" },
                { "RN", "Rio Grande do Norte" },
                { "RS", "Rio Grande do Sul" },
                { "RO", "Rondônia" },
                { "RR", "Roraima" },
                { "SC", "Santa Catarina" },
                { "SP", "São Paulo" },
                { "SE", "Sergipe" },
                { "TO", "Tocantins"}
            };

            // Must run before LoadData and the button hookup, which use elements created from the
            // XAML.
            InitializeComponent();

            autenticadorService = new AutenticadorService();
            // Resolved before LoadData, which reads the stored CRM and state through it.
            keyValueStorageService = DependencyService.Get<IKeyValueStorage>();

            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetHasBackButton(this, false);

            LoadData();

            buyButton.Clicked += async (object sender, EventArgs args) =>
            {
                await ValidateCRMAsync();
            };

            // Reloading on resume hides or shows the panel to match stored credentials and resets
            // the picker to the placeholder.
            MessagingCenter.Subscribe<Application>(this, Messages.APP_RESUMED, (s) => {
                LoadData();
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            termsOfUseService.TrackView("BuyPage");
        }

        void LoadData()
        {
            if(CanSkipCRMValidation())
            {
                doctorPanel.IsVisible = false;
            } 
            else 
            { 
                doctorPanel.IsVisible = true;

                // Cleared first so repeated loads do not add the states twice.
                ufPicker.Items.Clear();

                foreach (var uf in states.Values)
                {
                    ufPicker.Items.Add(uf);
                }

                ufPicker.SelectedIndex = 0;
            }
        }

        bool CanSkipCRMValidation()
        {
            // Both stored values must be non-empty; one alone still shows the panel.
            return !string.IsNullOrEmpty(keyValueStorageService.GetString("DOCTOR_CRM", "")) && !string.IsNullOrEmpty(keyValueStorageService.GetString("DOCTOR_UF", ""));
        }
        private void CRMText_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Empty text is always accepted, so the field can be cleared.
            if (string.IsNullOrEmpty(e.NewTextValue))
                return;

            if(e.NewTextValue.Contains(".") || e.NewTextValue.Contains(","))
            {
                ((Entry)sender).Text = e.OldTextValue;
            }

            double crmNumber;
            // Anything double.TryParse rejects is reverted to the previous text. For example,
            // "12a" goes back to "12", and setting Text raises TextChanged again with that valid
            // value.
            if (!double.TryParse(e.NewTextValue, out crmNumber))
                ((Entry)sender).Text = e.OldTextValue;
        }

        private async Task ValidateCRMAsync()
        {
            if(CanSkipCRMValidation())
            { 
                await OpenLinkAsync();
                return;
            }

            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                // Index 0 is the "XX" placeholder, so a state must be picked.
                if (!string.IsNullOrEmpty(CRMText.Text) && ufPicker.SelectedIndex != 0)
                {
                    string CRM = CRMText.Text;
                    string UF = states.ElementAt(ufPicker.SelectedIndex).Key;

                    if (await autenticadorService.ValidateCRM(UF, CRM))
                    {
                        // The pair is stored only after a successful check, which makes later
                        // CanSkipCRMValidation calls pass.
                        keyValueStorageService.SetString("DOCTOR_CRM", CRM);
                        keyValueStorageService.SetString("DOCTOR_UF", UF);

                        await OpenLinkAsync();
                    }
                    else
                        await DisplayAlert(ZalviDex.Resources.ValidateCRM_Title, ZalviDex.Resources.ValidateCRM_Error, ZalviDex.Resources.ok);
                }
                else
                    await DisplayAlert(ZalviDex.Resources.ValidateCRM_Title, ZalviDex.Resources.ValidateCRM_Text, ZalviDex.Resources.ok);
            }
            else   
                await DisplayAlert(ZalviDex.Resources.ValidateCRM_Title, ZalviDex.Resources.ValidateCRM_InternetConnection, ZalviDex.Resources.ok);
        }

        private async Task OpenLinkAsync()
        {
            // Pushes the offers page onto the navigation stack; no link is opened here.
            await Navigation.PushAsync(new BuyDetailPage());
        }
    }
}
