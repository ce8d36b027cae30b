// Stand-in for CarouselView.FormsPlugin (not served by NuGet here): a view that shows the item at
// Position (a view item as it is, any other through ItemTemplate) and raises PositionSelected when
// Position changes.
using System;
using System.Collections;
using System.Linq;
using Xamarin.Forms;

namespace CarouselView.FormsPlugin.Abstractions
{
    public class PositionSelectedEventArgs : EventArgs
    {
        public int NewValue { get; set; }
    }

    public class CarouselViewControl : ContentView
    {
        public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(int), typeof(CarouselViewControl), 0,
            propertyChanged: (b, o, n) => ((CarouselViewControl)b).ShowPosition(true));

        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselViewControl), null,
            propertyChanged: (b, o, n) => ((CarouselViewControl)b).ShowPosition(false));

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CarouselViewControl), null,
            propertyChanged: (b, o, n) => ((CarouselViewControl)b).ShowPosition(false));

        public event EventHandler<PositionSelectedEventArgs> PositionSelected;

        public int Position
        {
            get => (int)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        /// <summary>
        /// Only the item at Position is built and shown as Content, with no neighbouring items and
        /// no swiping, unlike the plugin's native carousel, which lets the user swipe between its
        /// items.
        /// </summary>
        void ShowPosition(bool selected)
        {
            var items = ItemsSource?.Cast<object>().ToList();
            if (items == null || Position < 0 || Position >= items.Count)
                return;

            var item = items[Position];
            // Items that are views are shown as they are; others through the template.
            var view = item as View ?? ItemTemplate?.CreateContent() as View;
            if (view != null && view != item)
                view.BindingContext = item;
            Content = view;

            if (selected)
                PositionSelected?.Invoke(this, new PositionSelectedEventArgs { NewValue = Position });
        }
    }
}
