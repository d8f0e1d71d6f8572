/*
 * Carries one side-menu entry with a bindable title, image and offline flag. It also holds a
 * factory for the page it opens, a flag for whether that page becomes the navigation root, and an
 * optional callback. Dispose releases the three reactive properties and leaves the delegates as
 * they are.
 */
using System;
using Reactive.Bindings;
using Xamarin.Forms;

namespace Norrilin.Core.Model.Menu
{
    public class MenuItemModel : IDisposable
    {
        public IReactiveProperty<string> ImageSource { get; }
        public IReactiveProperty<string> Title { get; }
        public IReactiveProperty<bool> IsOfflineAvailable { get; }
        public Func<Page> CreatePage { get; }
        public bool SetAsRootPage { get; }
        public Action OnCalled { get; }

        /// <summary>
        /// The optional arguments default to pushing the page normally, with no callback.
        /// </summary>
        public MenuItemModel(string title, string imageSource, bool isOfflineAvailable, Func<Page> createPage, bool setAsRootPage = false, Action onCalled = null)
        {
            Title = new ReactiveProperty<string>(title, ReactivePropertyMode.Default);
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
            IsOfflineAvailable?.Dispose();
        }
    }
}
