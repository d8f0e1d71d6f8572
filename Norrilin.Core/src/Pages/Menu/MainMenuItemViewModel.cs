/*
 * Wraps one MenuItemModel for the menu. Title and image become read-only reactive properties,
 * offline availability is copied once, and SetEnabled computes the enabled state from it. A tap
 * runs the item's OnCalled callback and then shows a freshly created page. That page either
 * replaces the application's MainPage inside a new MasterDetailNavigationPage or resets the
 * navigation stack, depending on SetAsRootPage. Dispose releases the properties and the tap
 * subscription.
 */
using System;
using Reactive.Bindings;
using Norrilin.Core.Model.Menu;
using System.Reactive.Linq;
using Xamarin.Forms;
using Norrilin.Core.Pages.Bases;
using Norrilin.Core.Services;

namespace Norrilin.Core.Pages.Menu
{
    public class MainMenuItemViewModel : IDisposable
    {
        private readonly IDisposable _tappedSubscription;

        public IReadOnlyReactiveProperty<string> ImageSource { get; }

        public IReadOnlyReactiveProperty<string> Title { get; }
        public IReactiveProperty<bool> IsEnabled { get; }
        public IReactiveProperty<bool> IsOfflineAvailable { get; }

        public ReactiveCommand Tapped { get; }

        public MainMenuItemViewModel(MenuItemModel menuItem,
                                     INavigationService navigationService,
                                     bool isEnabled=true)
        {
            Title = menuItem.Title.ToReadOnlyReactiveProperty<string>();
            // The value is copied once, so later changes to menuItem.IsOfflineAvailable are not
            // seen here.
            IsOfflineAvailable = new ReactiveProperty<bool>(menuItem.IsOfflineAvailable.Value);
            IsEnabled = new ReactiveProperty<bool>();
            // This must follow the IsOfflineAvailable assignment, because SetEnabled reads it.
            SetEnabled(isEnabled);
            ImageSource = menuItem.ImageSource.ToReadOnlyReactiveProperty<string>();

            Tapped = new ReactiveCommand();
            _tappedSubscription = Tapped.Subscribe((x) =>
            {
                // The callback runs before the target page is created, so any work it does
                // synchronously is finished before navigation.
                menuItem.OnCalled?.Invoke();
                if (menuItem.SetAsRootPage)
                {
                    Xamarin.Forms.Application.Current.MainPage = new MasterDetailNavigationPage(menuItem.CreatePage());
                }
                else
                {
                    navigationService.ResetStack(menuItem.CreatePage());
                }
            });
        }

        public void SetEnabled(bool enabled)
        {
            // Offline-available items stay enabled regardless of the argument: enabled=false with
            // offline=true gives true, and false with false gives false.
            IsEnabled.Value = enabled || IsOfflineAvailable.Value;
        }

        public void Dispose()
        {
            ImageSource?.Dispose();
            Title?.Dispose();
            IsEnabled?.Dispose();
            _tappedSubscription?.Dispose();
            Tapped?.Dispose();
        }
    }
}
