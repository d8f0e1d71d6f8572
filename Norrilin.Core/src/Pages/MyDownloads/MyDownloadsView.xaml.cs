/*
 * A page titled "My Downloads" whose binding context is a MyDownloadsViewModel. That view model is
 * built from the documents, navigation and dialog services resolved from the IoC container.
 * Dispose releases the binding context through an extension method.
 */
using System;

using Autofac;
using Norrilin.Core.Extensions;
using Norrilin.Core.Pages.MyDocuments;
using Norrilin.Core.Services;
using Norrilin.Core.Services.Documents;
using Xamarin.Forms;

namespace Norrilin.Core.Pages.MyDownloads
{
    public partial class MyDownloadsView : ContentPage, IDisposable
    {
        public MyDownloadsView()
        {
            InitializeComponent();
            Title = "My Downloads";

            var documentsService = IoC.Container.Resolve<IDocumentsService>();
            var navigationService = IoC.Container.Resolve<INavigationService>();
            var dialogService = IoC.Container.Resolve<Acr.UserDialogs.IUserDialogs>();
            // Constructing the view model starts its initialization, so loading begins as soon as
            // this page is created.
            BindingContext = new MyDownloadsViewModel(documentsService, navigationService, dialogService);
        }

        public void Dispose()
        {
            this.DisposeBindingContext();
        }
    }
}
