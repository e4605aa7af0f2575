/*
 * Watches a CollectionView's scrolling and, when the user scrolls downward with the last item
 * visible, executes the SelectCommand of the view's UserProductsViewModel binding context. Event
 * handlers are hooked up on attach and removed on detach.
 */
using DORVAREN.ViewModels.Modules.VM_UserProducts;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace DORVAREN.Behaviours
{
    public class ScrollviewBehariour : Behavior<CollectionView>
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command",
                                                                     typeof(ICommand),
                                                                     typeof(ScrollviewBehariour),
                                                                     null,
                                                                     BindingMode.OneWay);

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        protected override void OnAttachedTo(CollectionView bindable)
        {
            base.OnAttachedTo(bindable);
            // Subscribed here and removed in OnDetachingFrom, so the view only drives the command
            // while the behaviour is attached.
            bindable.Scrolled += BindableOnScrolled;
            bindable.BindingContextChanged += BindableOnBindingContextChanged;

        }

        private void BindableOnBindingContextChanged(object sender, EventArgs e)
        {
           
        }

        private void BindableOnScrolled(object sender, ItemsViewScrolledEventArgs e)
        {
            // With 20 items, the check below passes once LastVisibleItemIndex reaches 19 and
            // VerticalDelta is positive. Every Scrolled event meeting that test runs the command
            // again.
            var listView = (CollectionView)sender;

            // Fires while moving downward once the last item is in view, that is, at the end of
            // the list.
            if(e.VerticalDelta > 0 && e.LastVisibleItemIndex >= ((System.Collections.ICollection)listView.ItemsSource).Count - 1)
            {
                // A binding context of any other type leaves the scroll without effect.
                if ((sender as CollectionView)?.BindingContext is UserProductsViewModel val)
                {
                    val.SelectCommand.Execute(null);
                }

            }
        }

        protected override void OnDetachingFrom(CollectionView bindable)
        {
            base.OnDetachingFrom(bindable);
            // Must mirror the subscriptions in OnAttachedTo.
            bindable.Scrolled -= BindableOnScrolled;
            bindable.BindingContextChanged -= BindableOnBindingContextChanged;
        }
    }
}
