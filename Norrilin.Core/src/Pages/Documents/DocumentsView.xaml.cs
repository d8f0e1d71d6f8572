/*
 * Resolves four services from the static container, passes them to a new view model bound as the
 * page's context, and has Dispose hand that context to an extension for release.
 */
using System;
using Autofac;
using Acr.UserDialogs;
using Norrilin.Core.Extensions;
using Norrilin.Core.Services;
using Norrilin.Core.Services.Documents;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Norrilin.Core.Pages.Documents
{
    public partial class DocumentsView : ContentPage, IDisposable
    {
        public DocumentsView()
        {
            // Runs first so the XAML-declared elements exist before Title and BindingContext are
            // set.
            InitializeComponent();
            Title = "Documents";

            var documentsService = IoC.Container.Resolve<IDocumentsService>();
            var documentsSearchFiltersService = IoC.Container.Resolve<IDocumentsSearchFiltersService>();
            var navigationService = IoC.Container.Resolve<INavigationService>();
            var userDialogs = IoC.Container.Resolve<IUserDialogs>();

            BindingContext = new DocumentsViewModel(documentsService, documentsSearchFiltersService, navigationService, userDialogs);
        }
        
        public void Dispose()
        {
            // Dispose never clears BindingContext itself.
            this.DisposeBindingContext();
        }
    }
}
