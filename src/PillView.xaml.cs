/*
 * Makes the pill image of a view fade out and in when its binding context is a day view model.
 * ResetBlink compares the model's IsPreviewTake flag with the isBlinking field, then starts or
 * stops the animation so the two agree. BlinkPill sets the flag before its Android-only wait, so a
 * StopBlink during that wait clears it and the start is dropped. StopBlink aborts the animation by
 * the shared name "blink" and restores full opacity.
 */
using Ralsarex.ZalviDex.ViewModels;
using System;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ralsarex.ZalviDex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PillView : ContentView
    {
        /// <summary>
        /// Null when the binding context is another type; ResetBlink and BlinkPill return early
        /// then.
        /// </summary>
        PillDayViewModel Model { get { return BindingContext as PillDayViewModel; } }
        bool isBlinking;

        public PillView()
        {
            InitializeComponent();
        }

        public void ResetBlink()
        {
            if (Model == null)
                return;

            if (Model.IsPreviewTake && !isBlinking)
                BlinkPill();

            if (!Model.IsPreviewTake && isBlinking)
                StopBlink();
        }

        public async void BlinkPill()
        {
            if (Model == null)
                return;

            var blink = new Animation();

            var blinkFadeOut = new Animation(f => pillImage.Opacity = f, 1, 0, Easing.Linear);
            var blinkFadeIn = new Animation(f => pillImage.Opacity = f, 0, 1, Easing.Linear);

            // The fade-out fills the first half and the fade-in the second, so with the 1500 ms
            // length each half lasts 750 ms.
            blink.Add(0.0, 0.5, blinkFadeOut);
            blink.Add(0.5, 1, blinkFadeIn);

            isBlinking = true;

            if (Device.RuntimePlatform == Device.Android)
                await Task.Delay(800);

            // StopBlink during the wait cleared the flag: the blink is not started.
            if (!isBlinking)
                return;

            // Runs at a 16 ms frame rate and repeats while the last callback returns true, which
            // it always does, until StopBlink aborts it. Before each repeat, reflection resets a
            // private field on both child animations so they play again.
            blink.Commit(this, "blink", 16, 1500, Easing.Linear, (v, d) =>
            {
                // workaround for https://bugzilla.xamarin.com/show_bug.cgi?id=28762
                typeof(Animation).GetTypeInfo().GetDeclaredField("_finishedTriggered").SetValue(blinkFadeOut, false);
                typeof(Animation).GetTypeInfo().GetDeclaredField("_finishedTriggered").SetValue(blinkFadeIn, false);
            }, ()=> { return true; });
        }

        public void StopBlink()
        {
            this.AbortAnimation("blink");
            // Aborting can leave the image part-faded, so opacity is set back to 1.
            pillImage.Opacity = 1.0;
            isBlinking = false;
        }
    }
}
