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

        public MainMenuItemViewModel(MenuItemModel viewModel,
                                     INavigationService navigationService,
                                     bool isEnabled=true)
        {
            Title = viewModel.Title.ToReadOnlyReactiveProperty<string>();
            IsOfflineAvailable = new ReactiveProperty<bool>(viewModel.IsOfflineAvailable.Value);
            IsEnabled = new ReactiveProperty<bool>();
            SetEnabled(isEnabled);
            ImageSource = viewModel.ImageSource.ToReadOnlyReactiveProperty<string>();

            Tapped = new ReactiveCommand();
            _tappedSubscription = Tapped.Subscribe((x) =>
            {
                viewModel.OnCalled?.Invoke();
                if (viewModel.SetAsRootPage)
                {
                    Xamarin.Forms.Application.Current.MainPage = new MasterDetailNavigationPage(viewModel.CreatePage());
                }
                else
                {
                    navigationService.ResetStack(viewModel.CreatePage());
                }
            });
        }

        public void SetEnabled(bool enabled)
        {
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
