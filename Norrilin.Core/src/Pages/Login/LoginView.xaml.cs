/*
 * Sign-in page that hides the navigation bar, builds its view model from five container-resolved
 * services and disposes that view model on disposal.
 */
using System;
using Autofac;
using Norrilin.Core.Extensions;
using Xamarin.Forms;

namespace Norrilin.Core.Pages.Login
{
    public partial class LoginView : ContentPage, IDisposable
    {
        public LoginView()
        {
            InitializeComponent();

            // The bar is hidden for this page only, so other pages in the same NavigationPage keep
            // theirs.
            NavigationPage.SetHasNavigationBar(this, false);

            // IoC.Container must be built before this page is constructed.
            var nav = IoC.Container.Resolve<Services.INavigationService>();
            var userData = IoC.Container.Resolve<Services.Data.IUserDataService>();
            var dialog = IoC.Container.Resolve<Acr.UserDialogs.IUserDialogs>();
            var settings = IoC.Container.Resolve<Services.IUserSettings>();
            var analyticsService = IoC.Container.Resolve<Services.Data.IAnalyticsDataService>();
            var vm = new LoginViewModel(nav, userData, dialog, settings, analyticsService);
            BindingContext = vm;
        }

        public void Dispose()
        {
            this.DisposeBindingContext();
        }
    }
}
