/*
 * Draws a centered horizontal row of indicator images for a carousel. A change to any of the six
 * bindable properties clears the row and rebuilds ItemsCount images. The image at Position shows
 * SelectedIndicator and the others show UnselectedIndicator. Each image has its own tap recognizer
 * that reports its index through OnPositionTap. That action is read at tap time, so it can be set
 * or replaced after the row is built.
 */
using System;
using Xamarin.Forms;

namespace Ralsarex.ZalviDex
{
    /// <summary>
    /// A row of ItemsCount images, SelectedIndicator at Position and UnselectedIndicator elsewhere;
    /// tapping one hands its position to OnPositionTap.
    /// </summary>
    public class CarouselIndicators : StackLayout
    {
        /// <summary>
        /// Position is not checked against ItemsCount, so a value outside 0 to ItemsCount-1 leaves
        /// every image unselected.
        /// </summary>
        public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(int), typeof(CarouselIndicators), 0, propertyChanged: Redraw);
        /// <summary>
        /// A count of zero or less leaves the row empty, because the loop in Redraw never runs.
        /// </summary>
        public static readonly BindableProperty ItemsCountProperty = BindableProperty.Create(nameof(ItemsCount), typeof(int), typeof(CarouselIndicators), 0, propertyChanged: Redraw);
        public static readonly BindableProperty SelectedIndicatorProperty = BindableProperty.Create(nameof(SelectedIndicator), typeof(string), typeof(CarouselIndicators), "", propertyChanged: Redraw);
        public static readonly BindableProperty UnselectedIndicatorProperty = BindableProperty.Create(nameof(UnselectedIndicator), typeof(string), typeof(CarouselIndicators), "", propertyChanged: Redraw);
        public static readonly BindableProperty IndicatorWidthProperty = BindableProperty.Create(nameof(IndicatorWidth), typeof(double), typeof(CarouselIndicators), 0.0, propertyChanged: Redraw);
        public static readonly BindableProperty IndicatorHeightProperty = BindableProperty.Create(nameof(IndicatorHeight), typeof(double), typeof(CarouselIndicators), 0.0, propertyChanged: Redraw);

        public CarouselIndicators()
        {
            Orientation = StackOrientation.Horizontal;
            HorizontalOptions = LayoutOptions.Center;
            // A spacing of zero places the images edge to edge, so any gap has to come from the
            // width and height requests.
            Spacing = 0;
        }

        public Action<int> OnPositionTap { get; set; }

        public int Position { get => (int)GetValue(PositionProperty); set => SetValue(PositionProperty, value); }
        public int ItemsCount { get => (int)GetValue(ItemsCountProperty); set => SetValue(ItemsCountProperty, value); }
        public string SelectedIndicator { get => (string)GetValue(SelectedIndicatorProperty); set => SetValue(SelectedIndicatorProperty, value); }
        public string UnselectedIndicator { get => (string)GetValue(UnselectedIndicatorProperty); set => SetValue(UnselectedIndicatorProperty, value); }
        public double IndicatorWidth { get => (double)GetValue(IndicatorWidthProperty); set => SetValue(IndicatorWidthProperty, value); }
        public double IndicatorHeight { get => (double)GetValue(IndicatorHeightProperty); set => SetValue(IndicatorHeightProperty, value); }

        /// <summary>
        /// Redraw runs once for each property change, so setting all six properties builds the row
        /// six times. Only the last build, made after every value is in place, remains.
        /// </summary>
        static void Redraw(BindableObject bindable, object oldValue, object newValue)
        {
            var indicators = (CarouselIndicators)bindable;
            indicators.Children.Clear();
            for (int i = 0; i < indicators.ItemsCount; i++)
            {
                // The loop variable is copied so that each tap handler captures its own index. For
                // example, with three items, tapping the middle image passes 1.
                var position = i;
                var image = new Image
                {
                    Source = i == indicators.Position ? indicators.SelectedIndicator : indicators.UnselectedIndicator,
                    WidthRequest = indicators.IndicatorWidth,
                    HeightRequest = indicators.IndicatorHeight
                };
                var tap = new TapGestureRecognizer();
                // A null OnPositionTap makes the tap do nothing.
                tap.Tapped += (s, e) => indicators.OnPositionTap?.Invoke(position);
                image.GestureRecognizers.Add(tap);
                indicators.Children.Add(image);
            }
        }
    }
}
