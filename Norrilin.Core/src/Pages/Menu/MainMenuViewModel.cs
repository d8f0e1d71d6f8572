/*
 * Builds the side menu from a fixed list of eight MenuItemModels. Each entry is wrapped in a
 * MainMenuItemViewModel seeded with the connectivity state at construction time. Home and Legal
 * commands reset the navigation stack to their pages. The platform connectivity event feeds each
 * change into HasNetworkConnection and into every item's SetEnabled, so items that are not
 * offline-available are disabled while offline. Dispose detaches the event handler and releases
 * the subscriptions and properties.
 */
using Autofac;
using Norrilin.Core.Pages.Bases;
using Norrilin.Core.Pages.Contacts;
using Norrilin.Core.Pages.Documents;
using Norrilin.Core.Pages.Home;
using Norrilin.Core.Pages.Legal;
using Norrilin.Core.Pages.Login;
using Norrilin.Core.Pages.MyDownloads;
using Norrilin.Core.Pages.Products;
using Norrilin.Core.Pages.Profile;
using Norrilin.Core.Pages.ThermalCalculator;
using Norrilin.Core.Pages.Videos;
using Norrilin.Core.Services;
using Norrilin.Core.Model.Menu;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Reactive.Bindings;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Norrilin.Core.Pages.Main;
using System;
using Norrilin.Core.Services.Data;

namespace Norrilin.Core.Pages.Menu
{
    public class MainMenuViewModel : BaseViewModel, IDisposable
    {
        private IDisposable _goHomeCommandSubscription;
        private IDisposable _goLegalCommandSubscription;

        public ReactiveCollection<MainMenuItemViewModel> MenuItems { get; }

        public IReactiveProperty<bool> HasNetworkConnection { get; }
        public ReactiveCommand GoHomeCommand { get; }
        public ReactiveCommand GoLegalCommand { get; }

        private readonly INavigationService _navigationService;

        public MainMenuViewModel(IConnectivityService connectivityService, INavigationService navigationService)
        {
            _navigationService = navigationService;

            // The initial value comes from IConnectivityService, while later updates come from the
            // CrossConnectivity event in Connectivity_Changed.
            HasNetworkConnection = new ReactiveProperty<bool>(connectivityService.IsOnline);

            var readOnlyMenuItems = new List<MenuItemModel> {
                new MenuItemModel("My Downloads".ToUpper(), "icon_my_documents", true, () => new MyDownloadsView()),
                new MenuItemModel("Documents".ToUpper(), "icon_documents", false, () => new DocumentsView()),
                new MenuItemModel("Videos".ToUpper(), "icon_video", false, () => new VideosView()),
                new MenuItemModel("Product Search".ToUpper(), "icon_products", false, () => new ProductsView()),
                new MenuItemModel("Thermal Calculator".ToUpper(), "icon_calculator", false, () => new ThermalCalculatorConditionView()),
                new MenuItemModel("Contact Us".ToUpper(), "icon_contacts", false, () => new ContactsView()),
                new MenuItemModel("My Profile".ToUpper(), "icon_profile", false, ()=>new MyProfileView()),
                new MenuItemModel("Logout".ToUpper(), "icon_logout", false, () => new LoginView(), true, async () => {
                    // These services are resolved when the logout callback runs, not when the menu
                    // is built.
                    var userSettings = IoC.Container.Resolve<IUserSettings>();
                    var profileDataService = IoC.Container.Resolve<IProfileDataService>();
                    // RemoveUser runs only after Logout completes; if Logout throws, the stored
                    // user is not removed.
                    await profileDataService.Logout(CancellationToken);
                    userSettings.RemoveUser();
                })
            };

            // Every item receives the current connection state as isEnabled. If the app starts
            // offline, only offline-available items begin enabled.
            var menuItemsToAdd = readOnlyMenuItems.Select((x) => new MainMenuItemViewModel(x, navigationService, HasNetworkConnection.Value)).ToList();

            MenuItems = new ReactiveCollection<MainMenuItemViewModel>();
            MenuItems.AddRangeOnScheduler(menuItemsToAdd);

            GoHomeCommand = new ReactiveCommand();
            _goHomeCommandSubscription = GoHomeCommand.Subscribe(GoHome);

            GoLegalCommand = new ReactiveCommand();
            _goLegalCommandSubscription = GoLegalCommand.Subscribe(GoLegal);

            // This static event holds a reference to this view model until Dispose removes the
            // handler.
            CrossConnectivity.Current.ConnectivityChanged += Connectivity_Changed;
        }

        private void GoHome()
        {
            _navigationService.ResetStack(new HomeView());
        }

        private void GoLegal()
        {
            _navigationService.ResetStack(new LegalView());
        }

        /// <summary>
        /// The body contains no await, so it runs to completion on the thread that raised the
        /// event.
        /// </summary>
        private async void Connectivity_Changed(object sender, ConnectivityChangedEventArgs e)
        {
            HasNetworkConnection.Value = e.IsConnected;
            foreach(var item in MenuItems)
            {
                // The same connection flag goes to every item; SetEnabled keeps offline-available
                // items enabled either way.
                item.SetEnabled(e.IsConnected);
            }
        }

        public override void Dispose()
        {
            CrossConnectivity.Current.ConnectivityChanged -= Connectivity_Changed;
            HasNetworkConnection?.Dispose();
            MenuItems?.Dispose();
            _goHomeCommandSubscription?.Dispose();
            _goLegalCommandSubscription?.Dispose();
        }
    }
}
