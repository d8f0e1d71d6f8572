/*
 * Loads legal documents from the legal data service into a collection and shows the selected one
 * as HTML in a web view. Selecting a document, either through SelectedDocument or after the load,
 * rebuilds SelectedLegalDocumentHtmlSource from its content. The base URL for that source is
 * resolved from the IoC container on every rebuild.
 */
using System;
using System.Linq;
using Autofac;
using Reactive.Bindings;
using Acr.UserDialogs;
using System.Threading.Tasks;
using Norrilin.Core.Services;
using Norrilin.Core.Extensions;
using Norrilin.Core.Pages.Bases;
using Norrilin.Core.Services.Legal;
using Xamarin.Forms;
using Norrilin.Core.Model.Legal;

namespace Norrilin.Core.Pages.Legal
{
    public class LegalViewModel : BaseViewModel
    {
        private readonly ILegalDataService _legalDataService;
        private readonly INavigationService _navigationService;
        private readonly IUserDialogs _dialogsService;

        public IReactiveProperty<WebViewSource> SelectedLegalDocumentHtmlSource { get; }
        public ReactiveCollection<LegalItemModel> LegalDocuments { get; set; }
        public IReactiveProperty<LegalItemModel> SelectedDocument { get; }

        public LegalViewModel(ILegalDataService legalDataService,
                              INavigationService navigationService,
                              IUserDialogs dialogsService)
        {
            _legalDataService = legalDataService;
            _navigationService = navigationService;
            _dialogsService = dialogsService;

            LegalDocuments = new ReactiveCollection<LegalItemModel>();
            SelectedLegalDocumentHtmlSource = new ReactiveProperty<WebViewSource>();
            SelectedDocument = new ReactiveProperty<LegalItemModel>();

            // ReactiveProperty calls a new subscriber with its current value, so this first runs
            // with null and produces an empty body.
            SelectedDocument.Subscribe(item =>
            {
                SelectedDocument.Value = item;

                InitializeSelectedLegalDocumentHtml(SelectedDocument.Value?.Content);
            });

            AnalyticsTitle.Value = "Legal";
            InitializeAsync();
        }

        public override async Task OnInitializedAsync()
        {
            await RefreshData();
        }

        public async Task RefreshData()
        {
            _dialogsService.ShowLoading("Loading data...");

            // Only one request is made, with arguments 0 and 10; if it fails or returns no items,
            // the collection stays empty and nothing is selected, but the loading dialog is still
            // hidden.
            var responseResult = await _legalDataService.GetItemList(0, 10, CancellationToken);
            if (responseResult.IsSuccess && responseResult.Data != null && responseResult.Data.Count() > 0)
            {
                LegalDocuments.AddRangeOnScheduler(responseResult.Data);
                // The first document becomes the selection, and assigning SelectedDocument also
                // triggers the subscription above, which builds the HTML source again.
                InitializeSelectedLegalDocumentHtml(responseResult.Data.ElementAt(0).Content);
                SelectedDocument.Value = responseResult.Data.ElementAt(0);
            }

            _dialogsService.HideLoading();
        }

        private void InitializeSelectedLegalDocumentHtml(string html)
        {
            var sourceHtml = new HtmlWebViewSource();
            var baseUrlService = IoC.Container.Resolve<IBaseUrlService>();
            sourceHtml.BaseUrl = baseUrlService.Get();
            // The content string is placed between fixed html and body tags; null content
            // concatenates as empty, giving an empty body.
            sourceHtml.Html = "<html><head></head><body>" + html + "</body></html>";

            SelectedLegalDocumentHtmlSource.Value = sourceHtml;
        }

        public override void Dispose()
        {
            SelectedLegalDocumentHtmlSource?.Dispose();
            LegalDocuments?.Dispose();
        }
    }
}
