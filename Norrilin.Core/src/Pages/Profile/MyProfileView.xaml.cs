/*
 * Builds the profile page: it sets the tab title and icon, resolves four services from the IoC
 * container, and makes a new MyProfileViewModel the binding context.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Autofac;

using Acr.UserDialogs;

using Norrilin.Core.Services;
using Norrilin.Core.Services.Data;

using Norrilin.Core.Extensions;

namespace Norrilin.Core.Pages.Profile
{
    public partial class MyProfileView : ContentPage, IDisposable
    {
        public MyProfileView()
        {
            InitializeComponent();

            Title = "My Profile";
            // Title and Icon are what a hosting tabbed page shows for this page.
            Icon = new FileImageSource { File = "ic_avatar.png" };

			var navService = IoC.Container.Resolve<INavigationService>();
			var userData = IoC.Container.Resolve<IUserDataService>();
			var userDialogs = IoC.Container.Resolve<IUserDialogs>();
            var profileDataService = IoC.Container.Resolve<IProfileDataService>();

            MyProfileViewModel vm = new MyProfileViewModel(navService, userData, userDialogs, profileDataService);

            // The view model lives only in BindingContext, not in a field, so Dispose can reach it
            // only through the extension call.
            BindingContext = vm;
        }

        /************************************************************************
         * 
         * Cleanup
         * 
         ************************************************************************/

        /// <summary>
        /// Handles cleanup
        /// </summary>
        public void Dispose()
        {
            this.DisposeBindingContext();
        }
    }
}
