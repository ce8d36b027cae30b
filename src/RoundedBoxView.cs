/*
 * A BoxView that adds two bindable properties: an outline color, Stroke, which defaults to
 * Color.Default, and its thickness, StrokeThickness, which defaults to zero. The class only stores
 * these values; nothing shown here draws them.
 */
using Xamarin.Forms;

namespace Ralsarex.ZalviDex
{
    /// <summary>
    /// A box with rounded corners and an outline, drawn behind each blister.
    /// </summary>
    public class RoundedBoxView : BoxView
    {
        public static readonly BindableProperty StrokeProperty = BindableProperty.Create(nameof(Stroke), typeof(Color), typeof(RoundedBoxView), Color.Default);
        public static readonly BindableProperty StrokeThicknessProperty = BindableProperty.Create(nameof(StrokeThickness), typeof(double), typeof(RoundedBoxView), 0.0);

        public Color Stroke
        {
            get => (Color)GetValue(StrokeProperty);
            set => SetValue(StrokeProperty, value);
        }

        public double StrokeThickness
        {
            get => (double)GetValue(StrokeThicknessProperty);
            set => SetValue(StrokeThicknessProperty, value);
        }
    }
}
