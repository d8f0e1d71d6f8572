/*
 * The root master-detail page. The master is a MainMenuPage with a light background, given a
 * 20-unit top inset on iOS only. The detail starts as a MasterDetailNavigationPage over HomeView.
 * Whenever the menu is shown or hidden, the keyboard helper from the container hides the keyboard.
 */
using Autofac;
using Norrilin.Core.Helpers;
using Norrilin.Core.Pages.Bases;
using Norrilin.Core.Pages.Home;
using Xamarin.Forms;

namespace Norrilin.Core.Pages.Menu
{
    public class MasterDetailWrapper : MasterDetailPage
    {
        public MasterDetailWrapper()
        {
            var mainMenuPage = new MainMenuPage
            {
                BackgroundColor = Color.FromHex("#f7f8fa")
            };

            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    mainMenuPage.Padding = new Thickness(0, 20, 0, 0);
                    break;
            }

            Title = "Norrilin";
            Master = mainMenuPage;
            Detail = new MasterDetailNavigationPage(new HomeView());

            IsPresentedChanged +=
                (sender, e) =>
                {
                    // The helper is resolved on each toggle rather than once in the constructor.
                    var keyboardHelper = IoC.Container.Resolve<IKeyboardHelper>();
                    keyboardHelper.HideKeyboard();
                };
        }
    }
}
