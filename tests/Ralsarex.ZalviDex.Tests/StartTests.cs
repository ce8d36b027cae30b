/*
 * Xunit tests drive the app from launch through the terms and tutorial screens, using the
 * statically imported PhoneUser helpers to reset data, start, tap labels and check the current
 * Page; each test begins from FreshData or StartAfterFirstRun, so none relies on another's state.
 */
using Ralsarex.ZalviDex.Services;
using Xunit;
using static Ralsarex.ZalviDex.Tests.PhoneUser;

namespace Ralsarex.ZalviDex.Tests
{
    /// <summary>Start, terms of use, tutorial.</summary>
    public class StartTests
    {
        [Fact]
        public void StartShowsTermsUntilAcceptedThenTheMainPage()
        {
            FreshData();
            Start();
            Assert.IsType<TermsOfUsePage>(Page);

            // Accepting through the service instead of tapping proves the stored acceptance alone
            // decides what the next Start opens.
            Run(() => new TermsOfUseService().AcceptTerm());
            Start();
            Assert.IsType<MainPage>(Page);
        }

        [Fact]
        public void AcceptingTheTermsLeadsToTheTutorialAndIsNotAskedAgain()
        {
            FreshData();
            Start();
            See("Ao tocar em Aceito, você concorda com estes termos.");

            Tap("[Aceito]");

            Assert.IsType<TutorialPage>(Page);
            // Back from the tutorial stays there, so the terms page isn't reachable again.
            Back();
            Assert.IsType<TutorialPage>(Page);
            Start();
            Assert.IsType<MainPage>(Page);
        }

        [Fact]
        public void TutorialWalksItsTwelvePagesThenGoesToSettingsOnFirstRun()
        {
            FreshData();
            Start();
            Tap("[Aceito]");
            See("Seja bem-vinda!");

            // Welcome is page one; eleven taps reach the twelfth and last page.
            for (int i = 0; i < 11; i++)
                Tap("[Avançar]");

            See("Agora vamos primeiro configurar a hora");
            Assert.False(Shows("[Avançar]"));
            Tap("[OK, entendi]");
            Assert.IsType<SettingsPage>(Page);
            See("[Configurar meu ciclo]");
        }

        [Fact]
        public void TutorialIndicatorJumpsToAPageAndLaterRunsGoBack()
        {
            StartAfterFirstRun();
            Run(() => ((MainPage)Page).Navigation.PushAsync(new TutorialPage(0)));
            // The second argument picks which circle is tapped; it lands on the last page, as the
            // next check shows.
            Tap("(circle1.png)", 11);

            See("Agora vamos primeiro configurar a hora");
            // After the first run, finishing the tutorial returns to MainPage instead of settings.
            Tap("[OK, entendi]");
            Assert.IsType<MainPage>(Page);
        }
    }
}
