/*
 * A menu row cell that shows full opacity while its item view model is enabled and 0.3 while it is
 * disabled. When the parent is set, the cell detaches from the previous view model's IsEnabled
 * change event, takes the new binding context, applies its current state and subscribes. Dispose
 * detaches the handler and then disposes the view model and the binding context.
 */
using System;

using Norrilin.Core.Extensions;
using Xamarin.Forms;

namespace Norrilin.Core.Pages.Menu
{
    public partial class MainMenuItemView : ViewCell, IDisposable
    {
        private MainMenuItemViewModel ViewModel;
        public MainMenuItemView()
        {
            InitializeComponent();
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            
            // Detaching from the old model first means a reused cell with a new binding context
            // stops reacting to a model it no longer shows.
            if (ViewModel != null)
            {
                ViewModel.IsEnabled.PropertyChanged -= IsEnabledProperty_Changed;
            }
            ViewModel = BindingContext as MainMenuItemViewModel;
            if (ViewModel != null)
            {
                StackLayoutContainer.Opacity = ViewModel.IsEnabled.Value ? 1 : 0.3;
                ViewModel.IsEnabled.PropertyChanged += IsEnabledProperty_Changed;
            }
        }

        private void IsEnabledProperty_Changed(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The cast holds because this handler is only attached to IsEnabled, which is an
            // IReactiveProperty<bool>.
            StackLayoutContainer.Opacity = ((Reactive.Bindings.IReactiveProperty<bool>)sender).Value ? 1 : 0.3;
        }

        public void Dispose()
        {
            if (ViewModel != null)
            {
                ViewModel.IsEnabled.PropertyChanged -= IsEnabledProperty_Changed;
            }
            ViewModel?.Dispose();
            this.DisposeBindingContext();
        }
    }
}
