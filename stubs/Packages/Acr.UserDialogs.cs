// Stand-in for the Acr.UserDialogs package: only the dialog calls the app makes. Alerts and
// confirmations go to Xamarin.Forms' Page.DisplayAlert; the loading indicator is just a title
// kept in LoadingTitle, so a host can show it.
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        void ShowLoading(string title = null);
        void HideLoading();
        IDisposable Alert(string message, string title = null, string okText = null);
        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null);
    }

    public class UserDialogs : IUserDialogs
    {
        public static IUserDialogs Instance { get; } = new UserDialogs();

        /// <summary>The title of the loading indicator being shown, or null when it is hidden.</summary>
        public string LoadingTitle { get; private set; }

        public void ShowLoading(string title = null)
        {
            LoadingTitle = title ?? "Loading...";
        }

        public void HideLoading()
        {
            LoadingTitle = null;
        }

        public IDisposable Alert(string message, string title = null, string okText = null)
        {
            Device.BeginInvokeOnMainThread(() =>
                Application.Current?.MainPage?.DisplayAlert(title, message, okText ?? "Ok"));
            return new Nothing();
        }

        public async Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null)
        {
            var page = Application.Current?.MainPage;
            if (page == null)
                return false;
            return await page.DisplayAlert(title, message, okText ?? "Ok", cancelText ?? "Cancel");
        }

        // DisplayAlert cannot be closed from code, so disposing an alert does nothing.
        class Nothing : IDisposable
        {
            public void Dispose() { }
        }
    }
}
