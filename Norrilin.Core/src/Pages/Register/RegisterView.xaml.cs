/*
 * Builds the registration page: the constructor resolves navigation, user data, dialog and
 * analytics services from the shared IoC container. It passes them to a new RegisterViewModel,
 * which becomes the binding context and is also kept in a field. Taps on the terms link go to that
 * view model, and Dispose tears both down.
 */
using System;

using Autofac;

using Acr.UserDialogs;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Norrilin.Core.Services;
using Norrilin.Core.Services.Data;

using Norrilin.Core.Extensions;

namespace Norrilin.Core.Pages.Register
{
    public partial class RegisterView : ContentPage, IDisposable
    {
        /// <summary>
        /// Kept apart from BindingContext so the tap handler and Dispose reach the view model as
        /// its own type, without a cast.
        /// </summary>
        RegisterViewModel ViewModel;

        public RegisterView()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            var navService = IoC.Container.Resolve<INavigationService>();
            var userData = IoC.Container.Resolve<IUserDataService>();
            var userDialogs = IoC.Container.Resolve<IUserDialogs>();
            var analyticsService = IoC.Container.Resolve<IAnalyticsDataService>();

            // Built after InitializeComponent, so bindings declared in XAML resolve against it
            // once BindingContext is set.
            ViewModel = new RegisterViewModel(navService, userData, userDialogs, analyticsService);

            BindingContext = ViewModel;
        }

        /************************************************************************
         * 
         * Event handlers
         * 
         ************************************************************************/

        /// <summary>
        /// Handles the OnTapped event of the links
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        public void OnTermsLinkTapped(object sender, EventArgs e)
        {
            // The handler only forwards the tap to the view model's command.
            ViewModel.GoLegalCommand.Execute();
        }

        /// <summary>
        /// Handles cleanup
        /// </summary>
        public void Dispose()
        {
            this.DisposeBindingContext();

            // Runs after the binding-context extension call. The null-conditional makes this a
            // no-op when the field is unset.
            ViewModel?.Dispose();
        }
    }
}
