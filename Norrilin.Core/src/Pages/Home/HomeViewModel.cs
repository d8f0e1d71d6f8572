/*
 * Drives the home screen: it builds a view model for each entry from the menu item service,
 * exposes one active flag per button, and navigates to a fixed screen for each button id. Network
 * state starts from the connectivity service and is then kept current through the static
 * CrossConnectivity event. That event updates HasNetworkConnection, the button flags and every
 * menu item's enabled state. Dispose detaches the event and disposes the flags, the menu items and
 * the command.
 */
using System;
using System.Linq;
using Reactive.Bindings;
using Norrilin.Core.Services;
using Norrilin.Core.Extensions;
using Norrilin.Core.Pages.Bases;
using Norrilin.Core.Pages.Videos;
using Norrilin.Core.Pages.Products;
using Norrilin.Core.Pages.Documents;
using Norrilin.Core.Pages.Contacts;
using System.Collections.ObjectModel;
using Norrilin.Core.Pages.MyDownloads;
using Plugin.Connectivity.Abstractions;
using Norrilin.Core.Pages.ThermalCalculator;
using Plugin.Connectivity;
using Xamarin.Forms;

namespace Norrilin.Core.Pages.Home
{
    public class HomeViewModel : BaseViewModel
    {
        private readonly IHomeMenuItemService _menuItemService;
        private readonly INavigationService _navigationService;
        private readonly IDisposable _goToScreenCommandSubscription;
        
        public ObservableCollection<HomeMenuItemViewModel> HomeMenuItems { get; }
        public IReactiveProperty<bool> HasNetworkConnection { get; }
        public IReactiveProperty<bool> BtnMyDownloadsActive { get; }
        public IReactiveProperty<bool> BtnDocumentsActive { get; }
        public IReactiveProperty<bool> BtnVideosActive { get; }
        public IReactiveProperty<bool> BtnProductSearchActive { get; }
        public IReactiveProperty<bool> BtnThermalCalculatorActive { get; }
        public IReactiveProperty<bool> BtnContactUsActive { get; }
        public ReactiveCommand GoToScreenCommand { get; }

        public HomeViewModel(IConnectivityService connectivityService, IHomeMenuItemService menuItemService, INavigationService navigationService)
        {
            _menuItemService = menuItemService;
            _navigationService = navigationService;

            // All flags start true; SetButtonsActiveState then overwrites every flag except
            // BtnMyDownloadsActive, which nothing in this class changes afterwards.
            BtnMyDownloadsActive = new ReactiveProperty<bool>(true);
            BtnDocumentsActive = new ReactiveProperty<bool>(true);
            BtnVideosActive = new ReactiveProperty<bool>(true);
            BtnProductSearchActive = new ReactiveProperty<bool>(true);
            BtnThermalCalculatorActive = new ReactiveProperty<bool>(true);
            BtnContactUsActive = new ReactiveProperty<bool>(true);

            HasNetworkConnection = new ReactiveProperty<bool>(connectivityService.IsOnline);
            // This runs before HomeMenuItems exists, which is why SetButtonsActiveState checks it
            // for null; the items get their first state from the constructor argument below
            // instead.
            SetButtonsActiveState(connectivityService.IsOnline);

            // The handler sits on a static event, so it stays attached and keeps this instance
            // reachable until Dispose removes it.
            CrossConnectivity.Current.ConnectivityChanged += Connectivity_Changed;

            // ToList materializes the sequence once, so each HomeMenuItemViewModel is created a
            // single time and the collection holds those same instances.
            HomeMenuItems = _menuItemService.MenuItems.Select(x => new HomeMenuItemViewModel(x, _navigationService, HasNetworkConnection.Value)).ToList().ToObservableCollection();

            GoToScreenCommand = new ReactiveCommand();
            _goToScreenCommandSubscription = GoToScreenCommand.Subscribe(GoToScreen);

            AnalyticsTitle.Value = "Home";
            InitializeAsync();
        }

        private void GoToScreen(object input)
        {
            // The command parameter is converted to a 16-bit integer and cast to
            // HomeMenuButtonType, so a string parameter "3" becomes 3; values matching no case
            // fall to default and do nothing.
            var buttonId = Convert.ToInt16(input);

            switch ((HomeMenuButtonType)buttonId)
            {
                // Each button resets the navigation stack to a new instance of its view rather
                // than pushing onto the current stack.
                case HomeMenuButtonType.MyDownloads:
                    _navigationService.ResetStack(new MyDownloadsView());
                    break;
                case HomeMenuButtonType.Documents:
                    _navigationService.ResetStack(new DocumentsView());
                    break;
                case HomeMenuButtonType.Videos:
                    _navigationService.ResetStack(new VideosView());
                    break;
                case HomeMenuButtonType.ProductSearch:
                    _navigationService.ResetStack(new ProductsView());
                    break;
                case HomeMenuButtonType.ThermalCalculator:
                    _navigationService.ResetStack(new ThermalCalculatorConditionView());
                    break;
                case HomeMenuButtonType.ContactUs:
                    _navigationService.ResetStack(new ContactsView());
                    break;
                default:
                    break;
            }
        }

        private async void Connectivity_Changed(object sender, ConnectivityChangedEventArgs e)
        {
            // HasNetworkConnection must be set first, because SetButtonsActiveState reads it when
            // updating the menu items.
            HasNetworkConnection.Value = e.IsConnected;
            SetButtonsActiveState(e.IsConnected);
        }

        private void SetButtonsActiveState(bool state)
        {
            BtnDocumentsActive.Value = state;
            BtnVideosActive.Value = state;
            BtnProductSearchActive.Value = state;
            BtnThermalCalculatorActive.Value = state;
            BtnContactUsActive.Value = state;

            if (HomeMenuItems != null && HomeMenuItems.Count() > 0)
            {
                foreach (var item in HomeMenuItems)
                {
                    // Items take HasNetworkConnection.Value rather than the state argument; the
                    // two are equal in both callers.
                    item.SetEnabled(HasNetworkConnection.Value);
                }
            }
        }

        public override void Dispose()
        {
            HasNetworkConnection?.Dispose();
            BtnMyDownloadsActive?.Dispose();
            BtnDocumentsActive?.Dispose();
            BtnVideosActive?.Dispose();
            BtnProductSearchActive?.Dispose();
            BtnThermalCalculatorActive?.Dispose();
            BtnContactUsActive?.Dispose();
            // Removing the handler stops connectivity events from reaching a disposed instance.
            CrossConnectivity.Current.ConnectivityChanged -= Connectivity_Changed;
            foreach (var item in HomeMenuItems)
            {
                item.Dispose();
            }
            _goToScreenCommandSubscription?.Dispose();
            GoToScreenCommand?.Dispose();
            base.Dispose();
        }
    }
}
