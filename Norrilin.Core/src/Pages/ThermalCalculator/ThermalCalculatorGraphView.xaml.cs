/*
 * Hosts the graph step page. It resolves the services from the container, builds the graph view
 * model from the search model and makes it the binding context. It also watches WebView
 * navigation, so links in the rendered graph trigger PDF saving instead of leaving the page.
 */
using System;
using Autofac;
using Norrilin.Core.Extensions;
using Norrilin.Core.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Norrilin.Core.Model.ThermalCalculator;

namespace Norrilin.Core.Pages.ThermalCalculator
{
    public partial class ThermalCalculatorGraphView : ContentPage, IDisposable
    {
        ThermalCalculatorGraphViewModel ViewModel;
        public ThermalCalculatorGraphView(TCSearchDTOModel searchDTOModel)
        {
            InitializeComponent();
            Title = "Thermal Calculator";


            var navigationService = IoC.Container.Resolve<INavigationService>();
            var documentsService = IoC.Container.Resolve<Services.Documents.IDocumentsService>();
            var thermalCalculatorcalculationService = IoC.Container.Resolve<Services.ThermalCalculator.IThermalCalculatorSearchService>();
            var dialogsService = IoC.Container.Resolve<Acr.UserDialogs.IUserDialogs>();
            ViewModel = new ThermalCalculatorGraphViewModel(searchDTOModel,thermalCalculatorcalculationService,documentsService, navigationService, dialogsService);


            BindingContext = ViewModel;
            // Any URL containing "app:" anywhere is passed whole to SavePdfCommand, which reads
            // its query string. The navigation is then cancelled, so the WebView stays on the
            // graph.
            Browser.Navigating += (sender, e) =>
            {
                if (e.Url.Contains("app:"))
                {
                    ViewModel.SavePdfCommand.Execute(e.Url);
                    e.Cancel = true;
                }
            };
        }

        public void Dispose()
        {
            ViewModel?.Dispose();
            this.DisposeContent();
            this.DisposeBindingContext();
        }

       
    }
}
