/*
 * A Xamarin.Forms top bar showing a title label, a back button and a background image picked from
 * the cycle phase and the app theme. Phase and Title are two-way bindable properties: a Phase
 * change re-runs Refresh, and a Title change is copied to the label. Refresh reads the phase from
 * the shared CycleService instance, not from this view's own Phase value. The back handler pops a
 * modal or a normal page unless the app blocks it.
 */
using System;
using Ralsarex.ZalviDex.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ralsarex.ZalviDex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TopBarView : ContentView
    {
        #region Dependency Handling
        /// <summary>
        /// Defaults to MANDATORY; the default value does not raise the change callback, so the
        /// constructor calls Refresh itself.
        /// </summary>
        public static readonly BindableProperty PhaseProperty =
            BindableProperty.Create("Phase", typeof(CyclePhases), typeof(TopBarView), CyclePhases.MANDATORY, BindingMode.TwoWay, propertyChanged: PhasePropertyChanged);

        public CyclePhases Phase
        {
            get { return (CyclePhases)GetValue(PhaseProperty); }
            set { SetValue(PhaseProperty, value); }
        }

        private static void PhasePropertyChanged(BindableObject obj, object oldValue, object newValue)
        {
            var instance = (TopBarView)obj;
            instance.Refresh();
        }

        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create("Title", typeof(String), typeof(TopBarView), null, BindingMode.TwoWay, propertyChanged: TitlePropertyChanged);

        private static void TitlePropertyChanged(BindableObject obj, object oldValue, object newValue)
        {
            var instance = (TopBarView)obj;
            // Setting Title here stores the same value again, which raises no further change, and
            // copies it to the label. A null new value clears the label.
            instance.Title = (string)newValue;
        }

        public bool IsModal { get; set; }
        #endregion

        private CycleService cycleService;

        /// <summary>
        /// Static, so all instances share these images; every constructor loads them again.
        /// </summary>
        private static ImageSource MandatoryBG;
        private static ImageSource FlexiableBG;

        public TopBarView()
        {
            InitializeComponent();
            cycleService = CycleService.Instance;

            MandatoryBG = ImageSource.FromFile("topMandatory.png");
            FlexiableBG = ImageSource.FromFile("topFlexiable.png");

            if (Device.RuntimePlatform == Device.iOS)
            {
                // Gives the first grid row 20 units on iOS and collapses it to 0 on other
                // platforms.
                row0.Height = new GridLength(20);
            }
            else
            {
                row0.Height = new GridLength(0);
            }
            
            Refresh();
        }

        public ImageSource BGImage
        {
            get{

                // In dark theme the image is removed, and Refresh paints the orange resource
                // colour instead.
                if(Xamarin.Forms.Application.Current.RequestedTheme == OSAppTheme.Dark){
                    return null;
                }

                if(cycleService == null){
                    return MandatoryBG;
                }
                // For example, a FLEXIABLE service phase gives the flexible image and any other
                // phase gives the mandatory one.
                if(cycleService.Phase == CyclePhases.FLEXIABLE){
                    return FlexiableBG;
                }
                return MandatoryBG;
            }
        }

        public void NavigateBack(Object sender, EventArgs e){
            // When the app sets BlockBackButton, the tap does nothing.
            if(((App)App.Current).BlockBackButton){
                return;
            }
            if (IsModal){
                // The pop is started but not awaited.
                base.Navigation.PopModalAsync();
                return;
            }
			base.Navigation.PopAsync();
        }

        public bool IsBackButtonVisible{
            get{ return backButton.IsVisible;}
            set{ backButton.IsVisible = value;}
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set
            {
                SetValue(TitleProperty, value);
                // Only this setter writes the label, so bound changes reach it through
                // TitlePropertyChanged.
                lblTitle.Text = value;
            }
        }

        void Refresh()
        {
            topBackground.Source = BGImage;

            if(Xamarin.Forms.Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
				topBackground.BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["DarkOrangeColor"];
            }
            else
            {
                topBackground.BackgroundColor = Color.Transparent;   
            }
        }
    }
}
