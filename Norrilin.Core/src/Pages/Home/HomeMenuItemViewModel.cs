/*
 * Wraps one home menu entry for binding: it copies the entry's texts into read-only reactive
 * properties, works out whether the entry can be used, and opens its page when tapped. The tap
 * handler closes over the menu item and navigation service passed to the constructor, and Dispose
 * releases the properties and that subscription.
 */
using System;
using Reactive.Bindings;
using Norrilin.Core.Services;
using Xamarin.Forms;
using Norrilin.Core.Pages.Bases;
using Norrilin.Core.Model.Home;

namespace Norrilin.Core.Pages.Home
{
    public class HomeMenuItemViewModel : IDisposable
    {
        private readonly IDisposable _tappedSubscription;

        public IReadOnlyReactiveProperty<string> ImageSource { get; }
        public IReadOnlyReactiveProperty<string> Title { get; }
        public IReadOnlyReactiveProperty<string> Text { get; }
        public IReadOnlyReactiveProperty<string> BtnTitle { get; }
        public IReactiveProperty<bool> IsEnabled { get; }
        public IReactiveProperty<bool> IsOfflineAvailable { get; }
        public ReactiveCommand TappedCommand { get; }

        public HomeMenuItemViewModel(HomeMenuItemDTOModel menuItem, INavigationService navigationService, bool isEnabled = true)
        {
            Title = menuItem.Title.ToReadOnlyReactiveProperty();
            Text = menuItem.Text.ToReadOnlyReactiveProperty();
            ImageSource = menuItem.ImageSource.ToReadOnlyReactiveProperty();
            BtnTitle = menuItem.ButtonTitle.ToReadOnlyReactiveProperty();
            // Only the current value is copied, so later changes to the source's offline flag do
            // not reach this item.
            IsOfflineAvailable = new ReactiveProperty<bool>(menuItem.IsOfflineAvailable.Value);
            IsEnabled = new ReactiveProperty<bool>();
            // This call must come after the IsOfflineAvailable assignment, because SetEnabled
            // reads it.
            SetEnabled(isEnabled);

            TappedCommand = new ReactiveCommand();
            this._tappedSubscription = this.TappedCommand.Subscribe((x) =>
              {
                  // A root-page item replaces the whole application main page with a new
                  // master-detail page, and any other item resets the navigation stack to its
                  // page; OnCalled, if set, runs after navigation in both cases.
                  if (menuItem.SetAsRootPage)
                  {
                      Application.Current.MainPage = new MasterDetailNavigationPage(menuItem.CreatePage());
                  }
                  else
                  {
                      navigationService.ResetStack(menuItem.CreatePage());
                  }

                  if (menuItem.OnCalled != null)
                  {
                      menuItem.OnCalled();
                  }
              });
        }

        public void SetEnabled(bool enabled)
        {
            // Offline-available items stay enabled regardless of the argument, so enabled false
            // with IsOfflineAvailable true gives true, and only false with false gives false.
            IsEnabled.Value = enabled || IsOfflineAvailable.Value;
        }

        public void Dispose()
        {
            ImageSource?.Dispose();
            Title?.Dispose();
            Text?.Dispose();
            BtnTitle?.Dispose();
            IsEnabled?.Dispose();
            IsOfflineAvailable?.Dispose();
            _tappedSubscription?.Dispose();
        }
    }
}
