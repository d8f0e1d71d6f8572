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

        public HomeMenuItemViewModel(HomeMenuItemDTOModel viewModel, INavigationService navigationService, bool isEnabled = true)
        {
            Title = viewModel.Title.ToReadOnlyReactiveProperty();
            Text = viewModel.Text.ToReadOnlyReactiveProperty();
            ImageSource = viewModel.ImageSource.ToReadOnlyReactiveProperty();
            BtnTitle = viewModel.ButtonTitle.ToReadOnlyReactiveProperty();
            IsOfflineAvailable = new ReactiveProperty<bool>(viewModel.IsOfflineAvailable.Value);
            IsEnabled = new ReactiveProperty<bool>();
            SetEnabled(isEnabled);

            TappedCommand = new ReactiveCommand();
            this._tappedSubscription = this.TappedCommand.Subscribe((x) =>
              {
                  if (viewModel.SetAsRootPage)
                  {
                      Application.Current.MainPage = new MasterDetailNavigationPage(viewModel.CreatePage());
                  }
                  else
                  {
                      navigationService.ResetStack(viewModel.CreatePage());
                  }

                  if (viewModel.OnCalled != null)
                  {
                      viewModel.OnCalled();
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
            Text?.Dispose();
            BtnTitle?.Dispose();
            IsEnabled?.Dispose();
            IsOfflineAvailable?.Dispose();
            _tappedSubscription?.Dispose();
        }
    }
}
