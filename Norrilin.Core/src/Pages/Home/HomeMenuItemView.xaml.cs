/*
 * Shows one home menu entry as a cell that fades to 0.3 opacity while its view model's IsEnabled
 * is false. The view model is read from the binding context when the cell gets a parent. Opacity
 * is set at that point and follows later IsEnabled changes through a handler, which Dispose
 * detaches.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Norrilin.Core.Pages.Home
{
    using Core.Extensions;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeMenuItemView : ViewCell, IDisposable
    {
        private HomeMenuItemViewModel ViewModel;

        public HomeMenuItemView()
        {
            this.InitializeComponent();
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();

            if (!(ViewModel is null))
            {
                this.ViewModel.IsEnabled.PropertyChanged -= IsEnabledProperty_Changed;
            }

            // If the context is not a HomeMenuItemViewModel, ViewModel becomes null and the
            // opacity stays at its default.
            this.ViewModel = this.BindingContext as HomeMenuItemViewModel;

            if (!(ViewModel is null))
            {
                StackLayoutContainer.Opacity = this.ViewModel.IsEnabled.Value ? 1 : 0.3;

                this.ViewModel.IsEnabled.PropertyChanged += IsEnabledProperty_Changed;
            }
        }

        private void IsEnabledProperty_Changed(object sender, PropertyChangedEventArgs e)
        {
            StackLayoutContainer.Opacity = (sender as Reactive.Bindings.IReactiveProperty<bool>).Value ? 1 : 0.3;
        }

        public void Dispose()
        {
            if (!(ViewModel is null))
            {
                this.ViewModel.IsEnabled.PropertyChanged -= IsEnabledProperty_Changed;
            }

            this.ViewModel?.Dispose();
            this.DisposeBindingContext();
        }
    }
}
