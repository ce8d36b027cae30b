/*
 * Builds a tutorial caption view and tints its five caption boxes orange, or purple when the
 * shared cycle service reports the FLEXIABLE phase.
 */
using Ralsarex.ZalviDex.Extensions;
using Ralsarex.ZalviDex.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ralsarex.ZalviDex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TutorialCaptionView : ContentView
    {
        public TutorialCaptionView()
        {
            InitializeComponent();

            // Runs after InitializeComponent because the cap1 to cap5 elements it colors exist
            // only once the XAML is loaded.
            SetCaptionColors();
            }

        /// <summary>
        /// Sets the caption box background colors.
        /// </summary>
        private void SetCaptionColors()
        {
            Color color = Color.Orange;
            CycleService cycleService = CycleService.Instance;
            // A null instance keeps the default orange instead of failing.
            if (cycleService != null)
            {
                if (cycleService.Phase == CyclePhases.FLEXIABLE)
                {
                    color = Color.Purple;
                }

            }

            cap1.BackgroundColor = color;
            cap2.BackgroundColor = color;
            cap3.BackgroundColor = color;
            cap4.BackgroundColor = color;
            cap5.BackgroundColor = color;

        }


        }
}
