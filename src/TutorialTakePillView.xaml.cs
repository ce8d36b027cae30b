/*
 * Adds one preview pill to the blister layout once the blister has a measured width. The
 * constructor starts a 200 ms polling loop, and a flag stops the pill being added twice.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Ralsarex.ZalviDex.Services;
using Ralsarex.ZalviDex.ViewModels;

namespace Ralsarex.ZalviDex
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TutorialTakePillView : ContentView
	{
		bool pillSetted;

		public TutorialTakePillView ()
		{
			InitializeComponent ();

			SetPill ();
		}

		async void SetPill ()
		{
			if (pillSetted)
				return;

			// Before layout the width is not positive, so it retries after a delay; being async
			// void, the constructor doesn't wait for this.
			if (blisterView.Width <= 0) {
				await Task.Delay (200);
				SetPill ();
				return;
			}

			PillView pill = new PillView {
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Start
			};

			var vm = new PillDayViewModel (new PillDay {
				Status = PillStatus.NOT_TAKEN_YET,
				DayStatus = DayStatus.NORMAL,
				Date = CalendarService.Now
			}) {
				View = pill
			};

			pill.BindingContext = vm;

			// Width is capped at 640 before dividing: a 460-wide blister gives 40, so margins of
			// 52 left and 44 top.
			double pillWidth = System.Math.Min (640, blisterView.Width) / 11.5;

			pill.WidthRequest = pillWidth;
			pill.HeightRequest = pillWidth;
			pill.Margin = new Thickness (pillWidth * 1.3,
				pillWidth * 1.1,
				0,
				0);
			
			vm.IsPreviewTake = true;

			Grid.SetRow (pill, 0);
			blisterLayout.Children.Add (pill);
			pillSetted = true;
		}
	}
}
