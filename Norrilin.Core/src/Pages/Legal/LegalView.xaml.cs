/*
 * Builds the legal information page. It resolves legal data, navigation and dialog services from
 * the Autofac container and passes them to a new view model that becomes the binding context;
 * disposing the page disposes that view model.
 */
using System;
namespace Norrilin.Core.Pages.Legal
{
    using Autofac;
    using Acr.UserDialogs;
    using Norrilin.Core.Services;
    using Norrilin.Core.Services.Legal;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LegalView : ContentPage, IDisposable
    {
        private LegalViewModel ViewModel;

        public LegalView()
        {
            this.InitializeComponent();
            this.Title = "Legal Information";
            var legalDataService = IoC.Container.Resolve<ILegalDataService>();
            var navigationService = IoC.Container.Resolve<INavigationService>();
            var dialogService = IoC.Container.Resolve<IUserDialogs>();
            // The page keeps this view model in a field because Dispose needs it.
            this.ViewModel = new LegalViewModel(legalDataService, navigationService, dialogService);

            this.BindingContext = this.ViewModel;
        }

        public void Dispose()
        {
            this.ViewModel?.Dispose();
        }
    }
}
