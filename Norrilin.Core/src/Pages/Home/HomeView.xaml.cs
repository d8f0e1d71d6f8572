/*
 * Sets up the home page by resolving connectivity, menu item and navigation services from the
 * Autofac container and binding a new HomeViewModel built from them.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Norrilin.Core.Pages.Home
{
    using Autofac;
    using Core.Extensions;
    using Core.Services;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeView : ContentPage, IDisposable
    {
        public HomeView()
        {
            InitializeComponent();

            var connectivityService = IoC.Container.Resolve<IConnectivityService>();
            var menuItemService = IoC.Container.Resolve<IHomeMenuItemService>();
            var navigationService = IoC.Container.Resolve<INavigationService>();

            this.BindingContext = new HomeViewModel(connectivityService, menuItemService, navigationService);
        }

        public void Dispose()
        {
            // The view model is held only as the binding context, so its release goes through this
            // extension rather than through a field.
            this.DisposeBindingContext();
        }
    }
}
