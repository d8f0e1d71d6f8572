/*
 * Builds the forgot-password page with its navigation bar hidden. It resolves navigation, user
 * data and dialog services from the Autofac container for a new ForgotPasswordViewModel, which
 * becomes the binding context.
 */
using System;
namespace Norrilin.Core.Pages.ForgotPassword
{
    using Autofac;
    using Acr.UserDialogs;
    using Norrilin.Core.Extensions;
    using Norrilin.Core.Services;
    using Norrilin.Core.Services.Data;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotPasswordView : ContentPage, IDisposable
    {
        public ForgotPasswordView()
        {
            InitializeComponent();
            // This is an attached property read by a hosting NavigationPage, so it only has an
            // effect when the page is shown inside one.
            NavigationPage.SetHasNavigationBar(this, false);
            var navigationService = IoC.Container.Resolve<INavigationService>();
            var dataService = IoC.Container.Resolve<IUserDataService>();
            var dialogService = IoC.Container.Resolve<IUserDialogs>();
            var viewModel = new ForgotPasswordViewModel(navigationService, dataService, dialogService);

            BindingContext = viewModel;
        }

        public void Dispose()
        {
            this.DisposeBindingContext();
        }
    }
}
