/*
 * Runs the last thermal calculator step. On initialization it requests the calculation for the
 * search model and shows the returned HTML graph as a WebView source. When the page forwards an
 * intercepted link, SavePdf rebuilds a search request from that link's query and asks for a PDF.
 * It then downloads the PDF through the documents service and opens a preview.
 * GeneratedPdfDocument and PdfFilePath carry the result from SavePdf to ShowPdf, so OpenPdf shows
 * something only after a save has succeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using Acr.UserDialogs;
using Autofac;
using Norrilin.Core.Model.Bases;
using Norrilin.Core.Model.Documents;
using Norrilin.Core.Model.Messages;
using Norrilin.Core.Model.ThermalCalculator;
using Norrilin.Core.Pages.Bases;
using Norrilin.Core.Pages.Documents;
using Norrilin.Core.Pages.Home;
using Norrilin.Core.Services;
using Norrilin.Core.Services.Documents;
using Norrilin.Core.Services.ThermalCalculator;
using Reactive.Bindings;
using Xamarin.Forms;

namespace Norrilin.Core.Pages.ThermalCalculator
{
    public class ThermalCalculatorGraphViewModel : BaseViewModel
    {

        private readonly IDisposable _savePdfCommandSubscription;
        private readonly IDisposable _openPdfCommandSubscription;
        private readonly IDisposable _goHomeCommandSubscription;
        private readonly TCSearchDTOModel _searchDTOModel;
        private readonly INavigationService _navigationService;
        private readonly IThermalCalculatorSearchService _searchService;
        private readonly IDocumentsService _documentsService;
        private readonly IUserDialogs _dialogsService;
        /// <summary>
        /// Starts false and becomes true only after a PDF has been downloaded.
        /// </summary>
        public IReactiveProperty<bool> IsPdfGenerated { get; }
        public IReactiveProperty<WebViewSource> GraphHtmlSource { get; }
        public ReactiveCommand SavePdfCommand { get; }
        public ReactiveCommand OpenPdfCommand { get; }
        public ReactiveCommand GoHomeCommand { get; }
        /// <summary>
        /// Set by SavePdf when the PDF request returns an item, and kept so the preview can be
        /// reopened later.
        /// </summary>
        DocumentItemModel GeneratedPdfDocument { set; get; }
        string PdfFilePath { set; get; }


        public ThermalCalculatorGraphViewModel(TCSearchDTOModel searchDTOModel, IThermalCalculatorSearchService searchService, IDocumentsService documentsService, INavigationService navigationService, IUserDialogs dialogsService)
        {
            _searchDTOModel = searchDTOModel;
            _navigationService = navigationService;
            _searchService = searchService;
            _documentsService = documentsService;
            _dialogsService = dialogsService;
            this.SavePdfCommand = new ReactiveCommand();
            _savePdfCommandSubscription = this.SavePdfCommand.Subscribe(SavePdf);
            this.OpenPdfCommand = new ReactiveCommand();
            _openPdfCommandSubscription = this.OpenPdfCommand.Subscribe(OpenPdf);
            this.GoHomeCommand = new ReactiveCommand();
            _goHomeCommandSubscription = this.GoHomeCommand.Subscribe(GoHome);
            GraphHtmlSource = new ReactiveProperty<WebViewSource>();
            IsPdfGenerated = new ReactiveProperty<bool>(false);
            AnalyticsTitle.Value = "Thermal Calculator Step 3";
            InitializeAsync();
        }

        /// <summary>
        /// Declared async void, so executing SavePdfCommand does not wait for the save to finish.
        /// </summary>
        async void SavePdf(object url)
        {
            var uri = new Uri(url.ToString());
            var queryParameters = HttpUtility.ParseQueryString(uri.Query);

            var searchModel = new TCSearchDTOModel()
            {
                ProjectName = queryParameters["project_name"],
                WallsType = queryParameters["walls_type"],
                OutsideSurface = queryParameters["outside_surface"],
                InsideCondition = queryParameters["inside_condition"],
                InsideTemperature = queryParameters["inside_temp"],
                OutsideTemperature = queryParameters["outside_temp"],
                Chart = queryParameters["chart"],
                Version = 2
            };
            // The three list parameters are comma separated and matched by position. With
            // commercialcode[] "A,B", installationMethod[] "m1,m2" and thickness[] "50,80", the
            // loop builds two materials, (A, m1, 50) and (B, m2, 80). The count comes from the
            // commercial codes, so the other two lists need at least as many entries or the
            // indexing throws.
            var commercialCodes = queryParameters["commercialcode[]"].Split(',');
            var installationMethods = queryParameters["installationMethod[]"].Split(',');
            var thicknesses = queryParameters["thickness[]"].Split(',');
            var materials = new List<TCMaterialSearchDTOModel>();
            
            for (var i = 0; i < commercialCodes.Count(); i++)
            {
                materials.Add(new TCMaterialSearchDTOModel { CommercialCode = commercialCodes[i], InstallationMethod = installationMethods[i], Thickness = thicknesses[i] });
            }
            searchModel.Materials = materials;

            _dialogsService.ShowLoading("Saving pdf...");
            var searchResponse = await _searchService.GetPdf(searchModel, 1, 100,CancellationToken);
            // Only the first returned item is used. A failed or empty response just hides the
            // loading dialog.
            if (searchResponse.IsSuccess && searchResponse.Data != null && searchResponse.Data.Count() > 0)
            {
                var item = searchResponse.Data.ElementAt(0);
                GeneratedPdfDocument = new DocumentItemModel()
                {
                    DocumentId = item.Id,
                    Title = searchModel.ProjectName,
                    Category = "Thermal Calculation",
                    StoredDocumentType = Utility.Enums.StoredDocumentType.ThermalCalculation,
                    Pdfs = new List<DocumentItemFileModel>()
                    {
                        new DocumentItemFileModel()
                        {
                            // The item's server path is appended to a fixed host prefix to form
                            // the download URL.
                            Url = "https://docs.example" + item.Path,
                            LanguageCode = "en",
                            Language = "English"
                        }
                    }
                };
                // Progress and completion are broadcast through MessagingCenter as DownloadMessage
                // notifications, so other listeners can follow the download.
                var downResponse = await _documentsService.DownloadDocument(GeneratedPdfDocument, "en", (obj) => { MessagingCenter.Send(new DownloadMessage(), DownloadMessage.DownloadProgress, obj); },
                                                                            (obj) => { MessagingCenter.Send(new DownloadMessage(), DownloadMessage.DownloadCompleted, obj); });
                if (downResponse.IsSuccess)
                {
                    // The stored path is looked up with the same document and language code that
                    // were used for the download.
                    PdfFilePath = _documentsService.GetStoredDocumentPath(GeneratedPdfDocument, "en");
                    IsPdfGenerated.Value = true;
                    await ShowPdf();
                }
            }
            _dialogsService.HideLoading();

        }

        /// <summary>
        /// Replaces the whole navigation stack with a new home page, so back navigation cannot
        /// return to the calculator pages.
        /// </summary>
        void GoHome()
        {
            _navigationService.ResetStack(new HomeView());
        }

        async void OpenPdf()
        {
            await ShowPdf();
        }

        /// <summary>
        /// Needs both a document and a stored path, and does nothing when either is missing.
        /// </summary>
        async Task ShowPdf()
        {
            if (this.GeneratedPdfDocument != null && PdfFilePath != null)
            {
                await _navigationService.Push(new DocumentPreviewView(PdfFilePath, this.GeneratedPdfDocument.Title), isModal: true);
            }
        }

        public override async Task OnInitializedAsync()
        {
            await RefreshData();

        }

        public async Task RefreshData()
        {

            // On success, the first data element is taken as the graph's HTML.
            var response = await _searchService.GetCalculation(_searchDTOModel, 0, 100, CancellationToken);
            if (response.IsSuccess)
            {
                var graphHtml = response.Data.ElementAt(0);
                var source = new HtmlWebViewSource();
                var baseUrlService = IoC.Container.Resolve<IBaseUrlService>();
                // The base URL from IBaseUrlService lets relative references inside the HTML
                // resolve. If the request fails, GraphHtmlSource keeps its previous value.
                source.BaseUrl = baseUrlService.Get();
                source.Html = graphHtml;
                this.GraphHtmlSource.Value=source;
            }
        }

        /// <summary>
        /// Calls the base Dispose first, then releases the properties and the three command
        /// subscriptions.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            this.IsPdfGenerated?.Dispose();
            this.GraphHtmlSource?.Dispose();
            _savePdfCommandSubscription?.Dispose();
            _openPdfCommandSubscription?.Dispose();
            _goHomeCommandSubscription?.Dispose();
        }

    }
}
