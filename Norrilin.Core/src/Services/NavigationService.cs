/*
 * Navigates in the navigation page that the app shows on top: the newest modal stack, else the
 * detail of the master-detail page, else the main page. A modal page gets a navigation page of its
 * own, so it can push further pages; popping its last page closes it. ResetStack closes the modals,
 * puts a new stack in the detail and closes the side menu.
 */
using Norrilin.Core.Pages.Bases;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Norrilin.Core.Services
{
    public class NavigationService : INavigationService
    {
        private static Page MainPage => Application.Current.MainPage;

        private static INavigation Navigation =>
            (MainPage.Navigation.ModalStack.LastOrDefault() ?? (MainPage as MasterDetailPage)?.Detail ?? MainPage).Navigation;

        public IReadOnlyList<Page> NavigationStack => Navigation.NavigationStack;

        public Task Push(Page page, bool animated = true, bool isModal = false)
        {
            if (isModal)
                return MainPage.Navigation.PushModalAsync(new MasterDetailNavigationPage(page), animated);
            return Navigation.PushAsync(page, animated);
        }

        public async Task<Page> Pop(bool animated = true)
        {
            if (MainPage.Navigation.ModalStack.Count > 0 && Navigation.NavigationStack.Count <= 1)
                return await MainPage.Navigation.PopModalAsync(animated);
            return await Navigation.PopAsync(animated);
        }

        public Task PopToRoot(bool animated = true)
        {
            return Navigation.PopToRootAsync(animated);
        }

        public void ResetStack(Page page)
        {
            while (MainPage.Navigation.ModalStack.Count > 0)
                MainPage.Navigation.PopModalAsync(false);

            if (MainPage is MasterDetailPage masterDetail)
            {
                masterDetail.Detail = new MasterDetailNavigationPage(page);
                masterDetail.IsPresented = false;
            }
            else
            {
                Application.Current.MainPage = new MasterDetailNavigationPage(page);
            }
        }
    }
}
