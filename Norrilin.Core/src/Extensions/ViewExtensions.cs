/*
 * Helpers the views use to tear themselves down: dispose the binding context, the content or the
 * children where they are disposable, and turn a sequence into an ObservableCollection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Norrilin.Core.Extensions
{
    public static class ViewExtensions
    {
        public static void DisposeBindingContext(this BindableObject bindable)
        {
            (bindable.BindingContext as IDisposable)?.Dispose();
        }

        public static void DisposeContent(this ContentPage page)
        {
            (page.Content as IDisposable)?.Dispose();
        }

        public static void DisposeChildren(this Layout<View> layout)
        {
            layout.DisposeChildren<View>();
        }

        public static void DisposeChildren<T>(this Layout<T> layout) where T : View
        {
            foreach (var child in layout.Children)
                (child as IDisposable)?.Dispose();
        }

        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> items)
        {
            return new ObservableCollection<T>(items);
        }
    }
}
