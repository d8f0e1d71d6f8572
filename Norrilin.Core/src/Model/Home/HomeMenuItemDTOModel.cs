/*
 * Carries one home-screen entry: a bindable title, image, body text, button caption and offline
 * flag. It also holds a factory that builds the target page, a flag for whether that page replaces
 * the navigation root, and an optional callback. The owner must call Dispose to release the five
 * reactive properties.
 */
using System;
using Reactive.Bindings;
using Xamarin.Forms;

namespace Norrilin.Core.Model.Home
{
    public class HomeMenuItemDTOModel : IDisposable
    {
        public IReactiveProperty<string> ImageSource { get; }
        public IReactiveProperty<string> Title { get; }
        public IReactiveProperty<bool> IsOfflineAvailable { get; }
        public IReactiveProperty<string> Text { get; }
        public IReactiveProperty<string> ButtonTitle { get; }
        public Func<Page> CreatePage { get; }
        public bool SetAsRootPage { get; }
        public Action OnCalled { get; }

        public HomeMenuItemDTOModel(string title, string imageSource, string text, string buttonTitle, bool isOfflineAvailable, Func<Page> createPage, bool setAsRootPage = false, Action onCalled = null)
        {
            // Default mode notifies subscribers only when the value actually changes, and it
            // replays the current value to each new subscriber.
            Title = new ReactiveProperty<string>(title, ReactivePropertyMode.Default);
            Text = new ReactiveProperty<string>(text, ReactivePropertyMode.Default);
            ButtonTitle = new ReactiveProperty<string>(buttonTitle, ReactivePropertyMode.Default);
            ImageSource = new ReactiveProperty<string>(imageSource, ReactivePropertyMode.Default);
            IsOfflineAvailable = new ReactiveProperty<bool>(isOfflineAvailable, ReactivePropertyMode.Default);
            CreatePage = createPage;
            SetAsRootPage = setAsRootPage;
            OnCalled = onCalled;
        }

        public void Dispose()
        {
            ImageSource?.Dispose();
            Title?.Dispose();
            Text?.Dispose();
            IsOfflineAvailable?.Dispose();
            ButtonTitle?.Dispose();
        }
    }
}
