/*
 * Shows a horizontal row of BlisterView items, one per BlisterViewModel in Blisters, inside a
 * StackLayout that is the scroll view's only content. Assigning Blisters rebuilds the row, and for
 * an ObservableCollection it subscribes to changes so that later adds, removes and resets update
 * the row in place. SelectedIndex and SelectedBlister are two-way bindable, and each sets the
 * other after a 300 ms delay. The round trip ends once both agree, since setting a bindable
 * property to its current value raises no change. Changing EditMode pushes the mode into every
 * blister view model.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using Ralsarex.ZalviDex.ViewModels;
using Xamarin.Forms;

namespace Ralsarex.ZalviDex
{
    public class BlisterCarousel : ScrollView
    {
        private readonly StackLayout _stack;
        /// <summary>
        /// Fixed at 10 and copied into the stack's spacing in the constructor.
        /// </summary>
        public readonly int Spacing = 10;

        public BlisterCarousel()
        {
            Orientation = ScrollOrientation.Horizontal;
            _stack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = this.Spacing,
            };
            Content = _stack;
        }

        public static readonly BindableProperty EditModeProperty = BindableProperty.Create(nameof(EditMode), typeof(PillEditModes), typeof(BlisterCarousel), propertyChanged: (BindableObject bindableObject, object oldValue, object newValue) =>
        {
            
            BlisterCarousel bc = (BlisterCarousel)bindableObject;
            bc.EditModeChanged();
        });
        public static readonly BindableProperty BlisterWidthProperty = BindableProperty.Create(nameof(BlisterWidth), typeof(int), typeof(BlisterCarousel), defaultValue: 250);

        /// <summary>
        /// The handler is removed from the previous collection here, before BlistersChanged
        /// attaches it to the new one, so a replaced collection no longer drives this view.
        /// </summary>
        public static readonly BindableProperty BlistersProperty = BindableProperty.Create(nameof(Blisters), typeof(IList<BlisterViewModel>), typeof(BlisterCarousel), propertyChanged: (BindableObject bindableObject, object oldValue, object newValue) =>
        {
            BlisterCarousel bc = (BlisterCarousel)bindableObject;
            if (oldValue is System.Collections.ObjectModel.ObservableCollection<BlisterViewModel> oldBlisters)
                oldBlisters.CollectionChanged -= bc.Blisters_CollectionChanged;
            bc.BlistersChanged();
        });

        /// <summary>
        /// Two-way by default, so an index set here flows back to the binding source; each change
        /// schedules UpdateSelectedItem.
        /// </summary>
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(BlisterCarousel), defaultValue: 0, defaultBindingMode: BindingMode.TwoWay, propertyChanged:
            async (bindable, oldValue, newValue) =>
            {
                // Updating Selection
                await (bindable as BlisterCarousel).UpdateSelectedItem();
            });

        public static readonly BindableProperty SelectedBlisterProperty = BindableProperty.Create(nameof(SelectedBlister), typeof(BlisterViewModel), typeof(BlisterCarousel), defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: async (bindable, oldValue, newValue) =>
            {
                await (bindable as BlisterCarousel).UpdateSelectedIndex();
            });

        public IList<BlisterViewModel> Blisters 
        { 
            get => (IList<BlisterViewModel>)GetValue(BlistersProperty); 
            set => SetValue(BlistersProperty, value); 
        }

        public BlisterViewModel SelectedBlister 
        { 
            get => GetValue(SelectedBlisterProperty) as BlisterViewModel;
            set => SetValue(SelectedBlisterProperty, value); 
        }

        public int SelectedIndex 
        { 
            get => (int)GetValue(SelectedIndexProperty); 
            set => SetValue(SelectedIndexProperty, value); 
        }
        public int BlisterWidth { 
            get => (int)GetValue(BlisterWidthProperty); 
            set => SetValue(BlisterWidthProperty, value); 
        }

        public PillEditModes EditMode
        {
            get => (PillEditModes)GetValue(EditModeProperty);
            set => SetValue(EditModeProperty, value);
        }


        /// <summary>
        /// After 300 ms, maps the index to a blister, or to null when it is out of range: with
        /// three blisters, index 2 gives the third and index 3 or -1 gives null.
        /// </summary>
        private async Task UpdateSelectedItem()
        {
            await Task.Delay(300);
            this.SelectedBlister = SelectedIndex > -1 && SelectedIndex < Blisters.Count ? Blisters.ElementAt(SelectedIndex) : null;
        }

        /// <summary>
        /// Skips the update when the selected blister is this view's own BindingContext; otherwise
        /// IndexOf yields -1 for null or for a blister not in the list, and UpdateSelectedItem maps
        /// that back to null.
        /// </summary>
        private async Task UpdateSelectedIndex()
        {
            await Task.Delay(300);
            if (this.SelectedBlister == this.BindingContext)
                return;
            this.SelectedIndex = Blisters.ToList().IndexOf(this.SelectedBlister);
        }

        /// <summary>
        /// Appends at the end and selects the new blister, so rebuilding three blisters leaves the
        /// third selected and, 300 ms later, SelectedIndex at 2.
        /// </summary>
        public void AddBlister(BlisterViewModel blister)
        {
            var bv = new BlisterView
            {
                Blister = blister,
            };
            _stack.Children.Add(bv);
            SelectedBlister = blister;
        }

        private void EditModeChanged()
        {
            // Visits the view models from the highest BlisterNumber down.
            foreach (var blister in Blisters.OrderByDescending(b => b.BlisterNumber))
            {
                blister.SetEditMode(this.EditMode);
            }
        }

        private void BlistersChanged()
        {
            // Removing before adding keeps one handler when the same collection is assigned again.
            // A collection assigned earlier lost its handler when it was replaced.
            if(Blisters is System.Collections.ObjectModel.ObservableCollection<BlisterViewModel> observableBlisters)
            {
                observableBlisters.CollectionChanged -= Blisters_CollectionChanged;
                observableBlisters.CollectionChanged += Blisters_CollectionChanged;
            }
            // Clearing first keeps the row free of duplicates when the same list is assigned
            // again.
            _stack.Children.Clear();
            foreach (var blister in Blisters)
            {
                AddBlister(blister);
            }
        }

        private void Blisters_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A reset clears the views and moves the selection back to the first index. Replace
            // and Move rebuild every view in the list's order.
            if(e.Action == NotifyCollectionChangedAction.Reset)
            {
                _stack.Children.Clear();
                // With an empty list this selects null after the delay; if the index was already
                // 0, no change fires and the selection stays as it was.
                SelectedIndex = 0;
            }
            if (e.Action == NotifyCollectionChangedAction.Replace || e.Action == NotifyCollectionChangedAction.Move)
                BlistersChanged();
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                if (e.NewItems != null)
                    foreach (var item in e.NewItems)
                    {
                        // New items are appended at the end whatever their position in the list,
                        // and each one becomes the selection in turn.
                        AddBlister(item as BlisterViewModel);
                    }
            }
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                if (e.OldItems != null)
                    foreach (var item in e.OldItems)
                    {
                        RemoveBlister(item as BlisterViewModel);
                    }
            }


        }

        private void RemoveBlister(BlisterViewModel blister)
        {
            // Finds the view holding this exact view model; a blister with no view is ignored.
            var bv = _stack.Children.SingleOrDefault(c => (c as BlisterView).Blister == blister);
            if (bv == null)
                return;
            _stack.Children.Remove(bv);
        }
    }
}
