/*
 * Drives the information, backup and buy screens through PhoneUser, with the buy pages sent to
 * local HTTP servers named by environment variables. Servers picks a free loopback port, sets
 * AUTENTICADOR_URL and PRODUCT_URL to it and, when given a data folder, starts Servers.Program
 * there; with no folder nothing answers on that port. DataWithOffers builds a private data folder
 * when a test needs its own offers, and Dispose stops the server after each test. Browser openings
 * and tracking are checked in the text Printed gathers.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Ralsarex.ZalviDex.Services;
using Xunit;
using static Ralsarex.ZalviDex.Tests.PhoneUser;

namespace Ralsarex.ZalviDex.Tests
{
    /// <summary>Information, backup and buying, with the stand-in servers.</summary>
    public class InformationAndBuyTests : IDisposable
    {
        /// <summary>
        /// Listener started by Servers for this test; null when no data folder was given or after a
        /// test stops it itself.
        /// </summary>
        HttpListener server;

        static int FreePort()
        {
            // Port 0 lets the system pick a free loopback port; the probe is stopped so
            // HttpListener can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>Points the app at the stand-in servers, answering from the data folder (none: down).</summary>
        void Servers(string dataFolder = null)
        {
            var port = FreePort();
            if (dataFolder != null)
                server = global::Servers.Program.Start(port, dataFolder);
            // The registration URL has no trailing slash and the product URL ends in /product/,
            // matching the /CFM/{UF}/{CRM} and /product/{code} routes of Servers.Program.
            Environment.SetEnvironmentVariable("AUTENTICADOR_URL", $"http://127.0.0.1:{port}");
            Environment.SetEnvironmentVariable("PRODUCT_URL", $"http://127.0.0.1:{port}/product/");
        }

        static string Data => Path.Combine(AppContext.BaseDirectory, "data");

        static string DataWithOffers(string offers)
        {
            // A new folder per call under the temp path keeps each test's offers apart and leaves
            // the shared data folder untouched.
            var folder = Path.Combine(Path.GetTempPath(), "zalvidex-servers", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // The doctors stay those of the shared data; only offers.json changes.
            File.Copy(Path.Combine(Data, "doctors.json"), Path.Combine(folder, "doctors.json"));
            File.WriteAllText(Path.Combine(folder, "offers.json"), offers);
            return folder;
        }

        /// <summary>
        /// xUnit makes a new instance for each test and disposes it afterwards, so each test's
        /// server stops with that test.
        /// </summary>
        public void Dispose() => server?.Stop();

        static void OpenBuyPage(bool doctorKnown = false)
        {
            StartWithCycle(5);
            if (doctorKnown)
                Run(() => { DependencyService().SetString("DOCTOR_CRM", "123456"); DependencyService().SetString("DOCTOR_UF", "SP"); });
            Tap("[☰]");
            Tap("[Serviços]");
            See("Ralsarex para você");
            Tap("[Comprar]");
            Assert.IsType<BuyPage>(Page);
        }

        [Fact]
        public void InformationLinksOpenTheBrowserAndPagesShowTheirText()
        {
            StartWithCycle(5);
            Tap("[☰]");
            Tap("[Informações]");

            // The links show up in the printed text as "navegador abre" followed by the address.
            Assert.Contains("navegador abre https://www.pharma-company.example/pt/imprint/", Printed(() => Tap("[Expediente]")));
            Assert.Contains("navegador abre https://www.pharma-company.example/fale-conosco/", Printed(() => Tap("[Fale conosco]")));
            Tap("[Termos de uso]");
            See("Os dados que você registra ficam guardados apenas neste celular.");
            // Opened from the menu, the terms have no [Aceito] button.
            Assert.False(Shows("[Aceito]"));
            Back();
            Tap("[Política de privacidade]");
            See("ficam guardadas apenas neste celular");
        }

        [Fact]
        public void DataPrivacySwitchStopsAndRestartsTracking()
        {
            StartWithCycle(5);
            Tap("[☰]");
            Tap("[Informações]");
            Tap("[Privacidade de dados]");
            Toggle("chave: ligada");

            // After the switch that read "ligada" is flipped, leaving and opening pages prints no
            // tracking lines.
            var printed = Printed(() => { Back(); Tap("[Política de privacidade]"); Back(); });
            Assert.DoesNotContain("tracking", printed);

            Tap("[Privacidade de dados]");
            Toggle("chave: desligada");
            // Flipped back, leaving the page prints a tracking line for InformationPage.
            Assert.Contains("tracking: tela InformationPage", Printed(() => Back()));
        }

        [Fact]
        public void ProductInformationOpensInTheBrowserAndBackupShowsItsSteps()
        {
            StartWithCycle(5);
            Tap("[☰]");
            Assert.Contains("navegador abre https://consultas.anvisa.gov.br/", Printed(() => Tap("[Bula]")));
            // Opening the leaflet link keeps the app on MainPage.
            Assert.IsType<MainPage>(Page);

            Tap("[☰]");
            Tap("[Backup]");
            See("Seus dados ficam guardados apenas neste celular.");
            // The Android steps stay hidden until their entry is tapped.
            Assert.False(Shows("Configurações > Sistema > Backup"));
            Tap("Android (Google Drive)");
            See("Configurações > Sistema > Backup");
        }

        [Fact]
        public void AValidDoctorOpensTheOffersAndIsNotAskedAgain()
        {
            Servers(Data);
            OpenBuyPage();
            Type("entrada:", "123456");
            // CRM 123456 with the state at index 25 of the list is a doctor in data/doctors.json.
            Pick("lista: Selecione", 25);
            Tap("[Continuar]");

            Assert.IsType<BuyDetailPage>(Page);
            // The first offer shows a price and a loyalty price; the second has only a price, so
            // its line ends there.
            See("• Farmácia Central | Preço | R$ 59,90 | Preço fidelidade | R$ 52,50");
            See("• Drogaria Bairro | Preço | R$ 61,40");
            Assert.False(Shows("Drogaria Bairro | Preço | R$ 61,40 | Preço fidelidade"));
            // Tapping an offer opens that pharmacy's page in the browser.
            Assert.Contains("navegador abre https://drogaria-bairro.example/produto", Printed(() => Tap("• Drogaria Bairro")));

            Back();
            Back();
            // Back on the services page the doctor is remembered: Comprar shows no CRM entry and
            // Continuar goes straight to the offers.
            Tap("[Comprar]");
            Assert.False(Shows("entrada:"));
            Tap("[Continuar]");
            Assert.IsType<BuyDetailPage>(Page);
        }

        [Fact]
        public void EmptyOrUnknownDoctorIsRefused()
        {
            Servers(Data);
            OpenBuyPage();
            // No CRM and no state, then a CRM without a state: both bring the same request to fill
            // in both.
            Tap("[Continuar]");
            See("Informe o CRM e o estado do seu médico.");
            Answer("OK");

            Type("entrada:", "123456");
            Tap("[Continuar]");
            See("Informe o CRM e o estado do seu médico.");
            Answer("OK");

            // CRM 123456 with the state at index 19 is not in doctors.json, so the registration
            // service answers 404.
            Pick("lista: Selecione", 19);
            Tap("[Continuar]");
            See("CRM não encontrado. Verifique o número e o estado.");
            Answer("OK");

            // Typing "12.5" leaves the entry at its earlier digits, 123456.
            Type("entrada:", "12.5");
            See("entrada: 123456_");
            Type("entrada:", "111111");
            // The list now reads Rio de Janeiro from the last pick; another CRM and state are
            // still not found, and the page stays.
            Pick("lista: Rio de Janeiro", 13);
            Tap("[Continuar]");
            See("CRM não encontrado.");
            Answer("OK");
            Assert.IsType<BuyPage>(Page);
        }

        [Fact]
        public void RegistrationServerDownRefusesTheDoctor()
        {
            // No listener: a failed registration call reads the same as an unknown doctor.
            Servers();
            OpenBuyPage();
            Type("entrada:", "123456");
            Pick("lista: Selecione", 25);
            Tap("[Continuar]");
            See("CRM não encontrado.");
        }

        [Fact]
        public void NoOffersIsToldAndLeadsBackToTheBuyPage()
        {
            // The app's product has an empty offer list here, which answers 200 with nothing to
            // show, unlike the 404 in the next test.
            Servers(DataWithOffers("{\"7891106914178\": []}"));
            OpenBuyPage(doctorKnown: true);
            Tap("[Continuar]");

            See("Nenhuma oferta disponível no momento.");
            Answer("OK");
            Assert.IsType<BuyPage>(Page);
        }

        [Fact]
        public void UnknownProductOrServerDownIsAnError()
        {
            // Offers exist only under code "1", so the app's product is unknown and the server
            // answers 404.
            Servers(DataWithOffers("{\"1\": []}"));
            OpenBuyPage(doctorKnown: true);
            Tap("[Continuar]");
            See("Não foi possível carregar as ofertas.");
            Answer("OK");

            // Stopped and set to null so Dispose does not stop it again; with no server the same
            // error shows.
            server.Stop();
            server = null;
            Tap("[Continuar]");
            See("Não foi possível carregar as ofertas.");
        }

        /// <summary>
        /// The key-value storage registered with Xamarin.Forms' DependencyService, used to preset
        /// the doctor.
        /// </summary>
        static IKeyValueStorage DependencyService() => Xamarin.Forms.DependencyService.Get<IKeyValueStorage>();
    }
}
