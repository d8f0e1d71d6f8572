/*
 * The Xamarin.Forms application that the host starts once it has built the container. It starts
 * analytics and shows the login page, or the home page when a user is stored.
 */
using Autofac;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Norrilin.Core.Pages.Bases;
using Norrilin.Core.Pages.Login;
using Norrilin.Core.Pages.Menu;
using Norrilin.Core.Services;
using Xamarin.Forms;

namespace Norrilin.Core
{
    public class App : Application
    {
        public App()
        {
            AppCenter.Start(Utilities.Constants.AppCenterAppSecret, typeof(Analytics));

            var user = IoC.Container.Resolve<IUserSettings>().GetUser();
            MainPage = string.IsNullOrEmpty(user?.Email)
                ? (Page)new MasterDetailNavigationPage(new LoginView())
                : new MasterDetailWrapper();
        }
    }
}
