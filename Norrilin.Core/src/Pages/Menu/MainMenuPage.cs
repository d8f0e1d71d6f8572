/*
 * A menu page that displays a MainMenuView and binds it to a MainMenuViewModel built from
 * connectivity and navigation services resolved from the IoC container. Dispose releases the
 * content first and then the binding context.
 */
using System;

using Autofac;
using Norrilin.Core.Extensions;
using Norrilin.Core.Services;
using Xamarin.Forms;

namespace Norrilin.Core.Pages.Menu
{
    public class MainMenuPage : ContentPage, IDisposable
    {
        public MainMenuPage()
        {
            Icon = "hamburger_icon";
            Title = "Menu";
            Content = new MainMenuView();

            var connectivityService = IoC.Container.Resolve<IConnectivityService>();
            var navigationService = IoC.Container.Resolve<INavigationService>();
            BindingContext = new MainMenuViewModel(connectivityService, navigationService);
        }

        public void Dispose()
        {
            this.DisposeContent();
            this.DisposeBindingContext();
        }
    }
}
